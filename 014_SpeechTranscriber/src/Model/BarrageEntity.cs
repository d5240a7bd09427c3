/*
 * Declares a callback that takes only the sender and returns nothing.
 */
namespace SpeechTranscriber.Model
{
    public delegate void TimeoutCaller(object sender);   
}
