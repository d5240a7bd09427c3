/*
 * Gives the outcome of a parse: none, success, overflow or invalid input.
 */
namespace Newtonsoft.Json.Utilities
{
    internal enum ParseResult
    {
        None,
        Success,
        Overflow,
        Invalid
    }
}
