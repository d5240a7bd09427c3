/*
 * Lists four barrage colours; White is the default value zero.
 */
namespace SpeechTranscriber
{
    public enum BarrageColor
    {
        White,
        Red,
        Green,
        Blue
    }
}
