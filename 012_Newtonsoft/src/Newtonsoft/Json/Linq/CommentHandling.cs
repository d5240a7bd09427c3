/*
 * Chooses whether comments are skipped or loaded when reading into LINQ to JSON.
 */
namespace Newtonsoft.Json.Linq
{
    public enum CommentHandling
    {
        Ignore,

        Load
    }
}
