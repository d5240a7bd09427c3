/*
 * Lists three reactions to a reference loop: error, ignore or serialize.
 */
namespace Newtonsoft.Json
{
    public enum ReferenceLoopHandling
    {
        Error = 0,

        Ignore = 1,

        Serialize = 2
    }
}
