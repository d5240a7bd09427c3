/*
 * Chooses left or right alignment for a padded template property.
 */
namespace Serilog.Parsing
{
    public enum AlignmentDirection
    {
        Left,
        Right
    }
}
