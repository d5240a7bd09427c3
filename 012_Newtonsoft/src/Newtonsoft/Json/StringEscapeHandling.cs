/*
 * Lists three string escaping modes: default, non-ASCII characters, or HTML characters.
 */
namespace Newtonsoft.Json
{
    public enum StringEscapeHandling
    {
        Default,

        EscapeNonAscii,

        EscapeHtml
    }
}
