/*
 * Lists the auto, reuse and replace modes for existing objects, numbered zero to two.
 */
namespace Newtonsoft.Json
{
    public enum ObjectCreationHandling
    {
        Auto = 0,

        Reuse = 1,

        Replace = 2
    }
}
