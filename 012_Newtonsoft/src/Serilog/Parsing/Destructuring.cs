/*
 * Chooses how a template property captures a value: default, stringify or destructure.
 */
namespace Serilog.Parsing
{
    public enum Destructuring
    {
        Default,
        Stringify,
        Destructure
    }
}
