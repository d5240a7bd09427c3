/*
 * Chooses the output layout: no extra whitespace, or indented.
 */
namespace Newtonsoft.Json
{
    public enum Formatting
    {
        None,

        Indented
    }
}
