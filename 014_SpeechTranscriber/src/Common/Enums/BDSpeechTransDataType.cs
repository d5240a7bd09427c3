/*
 * Names the kinds GetDataType returns, with None for unrecognised text.
 */
namespace SpeechTranscriber.Common.Enums
{
     public enum BDSpeechTransDataType
    {
        None=0,
        MidText=1,
        FinText=2,
        Heartbeat=3
    }
}
