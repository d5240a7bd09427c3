/*
 * Lists two ways to write dates: ISO format or the Microsoft date format.
 */
namespace Newtonsoft.Json
{
    public enum DateFormatHandling
    {
        IsoDateFormat,

        MicrosoftDateFormat
    }
}
