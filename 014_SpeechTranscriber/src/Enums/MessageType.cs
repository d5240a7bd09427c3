/*
 * Numbers the notification kinds from 1 to 5, so no kind has the default value zero.
 */
namespace SpeechTranscriber.Enums
{
    public enum MessageType
    {
        //语音识别失败
        TransError=1,

        //开始识别失败
        StartWorkFailed=2,

        //添加录音设备
        AddMicrophoneDevice=3,

        //移除录音设备
        RemoveMicrophoneDevice=4,

        FatalError=5,
    }
}
