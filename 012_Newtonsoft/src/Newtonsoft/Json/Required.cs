/*
 * Lists four requirement levels for a member value, numbered zero to three.
 */
namespace Newtonsoft.Json
{
    public enum Required
    {
        Default = 0,

        AllowNull = 1,

        Always = 2,

        DisallowNull = 3
    }
}
