/*
 * Chooses whether line information is skipped or loaded when reading into LINQ to JSON.
 */
namespace Newtonsoft.Json.Linq
{
    public enum LineInfoHandling
    {
        Ignore,

        Load
    }
}
