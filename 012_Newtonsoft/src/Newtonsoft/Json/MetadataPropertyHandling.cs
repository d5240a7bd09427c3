/*
 * Lists three options for metadata properties: default, read ahead, or ignore.
 */
namespace Newtonsoft.Json
{
    public enum MetadataPropertyHandling
    {
        Default,

        ReadAhead,

        Ignore
    }
}
