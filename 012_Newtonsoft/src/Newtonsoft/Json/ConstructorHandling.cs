/*
 * Lists two constructor choices: the default rules, or also allowing a non-public default
 * constructor.
 */
namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    {
        Default,

        AllowNonPublicDefaultConstructor
    }
}
