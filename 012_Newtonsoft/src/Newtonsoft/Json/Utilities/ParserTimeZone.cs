/*
 * Records the time zone a parsed date carried: unspecified, UTC, or local west or east of UTC.
 */
namespace Newtonsoft.Json.Utilities
{
    internal enum ParserTimeZone
    {
        Unspecified,
        Utc,
        LocalWestOfUtc,
        LocalEastOfUtc
    }
}
