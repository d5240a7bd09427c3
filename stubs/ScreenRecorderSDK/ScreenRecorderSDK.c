/*
 * Stand-in for SDK\ScreenRecorderSDK.dll, the native screen recorder (it can't be had here): it
 * records no video. Init and Create give a handle; start, stop, pause and microphone succeed and
 * answer through the registered message callback with the handle, the call's message type and a
 * line of text.
 */

typedef void (*RecordMessageCallBack)(int handle, int type, const char *data);

struct RecordParams { int x, y, width, height, video_quality, audio_type, enable_microphone; };

enum { MSG_STARTED = 1, MSG_STOPPED = 2, MSG_PAUSE = 3, MSG_MICROPHONE = 4 };

static RecordMessageCallBack message_callback;
static int last_handle;

static int answer(int handle, int type, const char *data)
{
    if (message_callback) message_callback(handle, type, data);
    return 0;
}

int InitScreenRecordSDK(void) { return 0; }

int SetRecordMessageCallBack(RecordMessageCallBack callBack)
{
    message_callback = callBack;
    return 0;
}

int CreateScreenRecordTask(void) { return ++last_handle; }

int StartScreenRecordTask(int handle, struct RecordParams param)
{
    return answer(handle, MSG_STARTED, param.enable_microphone ? "recording, microphone on" : "recording, microphone off");
}

int StopScreenRecordTask(int handle) { return answer(handle, MSG_STOPPED, "stopped"); }

int SetScreenRecordPauseState(int handle, int isPause) { return answer(handle, MSG_PAUSE, isPause ? "paused" : "recording"); }

int SetScreenRecordMicrophoneState(int handle, int isOpen) { return answer(handle, MSG_MICROPHONE, isOpen ? "microphone on" : "microphone off"); }
