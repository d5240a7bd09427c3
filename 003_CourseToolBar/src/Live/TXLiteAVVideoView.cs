using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ManageLiteAV;

namespace CourseToolBar.Live
{
    /// <summary>
    /// The area a user's video is shown in. It registers itself with the cloud object as the render
    /// callback for the user's video (the local one, or the remote one for the user id); each frame it
    /// is handed is written into a bitmap shown in the area, fitted or filled as RenderMode says. Until
    /// a frame comes the area is black.
    /// </summary>
    public class TXLiteAVVideoView : Border, ITRTCVideoRenderCallback
    {
        public string UserId { get; private set; }
        public TRTCVideoFillMode RenderMode { get; private set; } = TRTCVideoFillMode.TRTCVideoFillMode_Fit;

        private bool _local;
        private readonly Image _image = new Image();
        private WriteableBitmap _bitmap;

        public TXLiteAVVideoView()
        {
            Background = Brushes.Black;
            // Fill crops the frame to the area.
            ClipToBounds = true;
            Child = _image;
        }

        public bool RegEngine(string userId, TRTCVideoStreamType streamType, ITRTCCloud engine, bool local = false)
        {
            UserId = userId;
            _local = local;
            if (local)
            {
                engine?.setLocalVideoRenderCallback(TRTCVideoPixelFormat.TRTCVideoPixelFormat_BGRA32, TRTCVideoBufferType.TRTCVideoBufferType_Buffer, this);
            }
            else
            {
                engine?.setRemoteVideoRenderCallback(userId, TRTCVideoPixelFormat.TRTCVideoPixelFormat_BGRA32, TRTCVideoBufferType.TRTCVideoBufferType_Buffer, this);
            }
            return engine != null;
        }

        public void RemoveEngine(ITRTCCloud engine)
        {
            if (_local)
            {
                engine.setLocalVideoRenderCallback(TRTCVideoPixelFormat.TRTCVideoPixelFormat_BGRA32, TRTCVideoBufferType.TRTCVideoBufferType_Buffer, null);
            }
            else
            {
                engine.setRemoteVideoRenderCallback(UserId, TRTCVideoPixelFormat.TRTCVideoPixelFormat_BGRA32, TRTCVideoBufferType.TRTCVideoBufferType_Buffer, null);
            }
            UserId = null;
        }

        public void SetRenderMode(TRTCVideoFillMode renderMode)
        {
            RenderMode = renderMode;
            _image.Stretch = renderMode == TRTCVideoFillMode.TRTCVideoFillMode_Fill ? Stretch.UniformToFill : Stretch.Uniform;
        }

        // Frames come on an SDK thread: the frame's pixels are copied and drawn on the view's thread.
        public void onRenderVideoFrame(string userId, TRTCVideoStreamType streamType, TRTCVideoFrame frame)
        {
            int width = (int)frame.width;
            int height = (int)frame.height;
            byte[] data = (byte[])frame.data.Clone();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_bitmap == null || _bitmap.PixelWidth != width || _bitmap.PixelHeight != height)
                {
                    _bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
                    _image.Source = _bitmap;
                }
                _bitmap.WritePixels(new Int32Rect(0, 0, width, height), data, width * 4, 0);
            }));
        }
    }
}
