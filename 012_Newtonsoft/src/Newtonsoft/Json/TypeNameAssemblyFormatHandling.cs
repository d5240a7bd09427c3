/*
 * Chooses whether assembly names are written in simple or full form.
 */
namespace Newtonsoft.Json
{
    public enum TypeNameAssemblyFormatHandling
    {
        Simple = 0,

        Full = 1
    }
}
