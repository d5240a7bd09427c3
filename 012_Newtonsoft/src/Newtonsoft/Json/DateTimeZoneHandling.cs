/*
 * Lists four explicitly numbered time-zone options, zero to three: Local, Utc, Unspecified and
 * RoundtripKind.
 */
namespace Newtonsoft.Json
{
    public enum DateTimeZoneHandling
    {
        Local = 0,

        Utc = 1,

        Unspecified = 2,

        RoundtripKind = 3
    }
}
