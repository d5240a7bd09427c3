/*
 * Lists four explicitly numbered array merge modes: concat, union, replace and merge.
 */
namespace Newtonsoft.Json.Linq
{
    public enum MergeArrayHandling
    {
        Concat = 0,

        Union = 1,

        Replace = 2,

        Merge = 3
    }
}
