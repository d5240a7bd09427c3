/*
 * Stand-in for SWHidApi.dll, the USB answer-clicker receiver's library (a device that can't be
 * had here): the receiver with no USB receiver attached. It holds only the entry points that
 * RFIDManager calls. No receiver is ever found and opening one fails; every other call succeeds
 * and does nothing, so the tray takes its own no-receiver path.
 */

int SWHid_GetUsbCount(void) { return 0; }

int SWHid_GetUsbInfo(unsigned short index, unsigned char *info) { return 0; }

int SWHid_OpenDevice(unsigned short index) { return 0; }

void SWHid_CloseDevice(void) { }

int SWHid_GetDeviceSystemInfo(unsigned char *info) { return 1; }

int SWHid_StartRead(void) { return 1; }

int SWHid_StopRead(void) { return 1; }

int SWHid_ReadDeviceParam(unsigned char *type, unsigned char *param, unsigned char length)
{
    *type = 0;
    return 1;
}

int SWHid_SetDeviceParam(unsigned char type, unsigned char *param, unsigned char length) { return 1; }

int SWHid_ReadWhiteList(unsigned char *list, unsigned short *count)
{
    *count = 0;
    return 1;
}

int SWHid_DeleteAllWhiteList(void) { return 1; }

int SWHid_WriteWhiteList(unsigned char *list, unsigned short count) { return 1; }

int SWHid_InitCallBack(void) { return 1; }

int SWHid_ReleaseCallBack(void) { return 1; }

int SWHid_StartRecvThread(void) { return 1; }

int SWHid_SetCallbackAddrWithJsonNoSort(void (*callback)(int msg, int param1, const char *param2)) { return 1; }
