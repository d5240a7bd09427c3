/*
 * Chooses whether null values are included or ignored, numbered zero and one.
 */
namespace Newtonsoft.Json
{
    public enum NullValueHandling
    {
        Include = 0,

        Ignore = 1
    }
}
