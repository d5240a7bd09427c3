using System;

namespace Ebook.Infrastructure.Player.Entity
{
    /// <summary>
    /// Keeps the message and inner exception in private properties; the inner exception is also
    /// passed to the base constructor.
    /// </summary>
    public class EbookPlayerException : Exception
    {
        private string ErrorInfo { set; get; }
        /// <summary>
        /// Hides Exception.InnerException within this class; the base property holds the same value.
        /// </summary>
        private Exception InnerException { set; get; }

        public EbookPlayerException()
        {
        }

        public EbookPlayerException(string msg)
            : base(msg)
        {
            ErrorInfo = msg;
        }

        public EbookPlayerException(string msg, Exception innerException) :
            base(msg, innerException)
        {
            InnerException = innerException;
            ErrorInfo = msg;
        }

    }

    /// <summary>
    /// 页面展现形式发生改变
    /// </summary>
    public class EbookPlayerViewModeChanged : EventArgs
    {
        public EbookPlayerViewModeChanged(ViewMode viewMode)
        {
            ViewMode = viewMode;
        }
        public ViewMode ViewMode { get; }
    }

    /// <summary>
    /// 当前播放音频类型已改变
    /// </summary>
    public class EbookPlayerAudioStateChanged : EventArgs
    {
        /// <summary>
        /// Raised with both the audio type and the player state, so a handler gets them together.
        /// </summary>
        public EbookPlayerAudioStateChanged(AudioType currentAudioType, PlayerState currentPlayerState)
        {
            CurrentAudioType = currentAudioType;
            CurrentPlayerState = currentPlayerState;
        }

        public AudioType CurrentAudioType { get; }

        public PlayerState CurrentPlayerState { get; }
    }

    /// <summary>
    /// 当前页码已发生改变
    /// </summary>
    public class EbookPlayerPagenoChanged:EventArgs
    {
        public EbookPlayerPagenoChanged(int pageno)
        {
            CurrentPageno = pageno;
        }
        public int CurrentPageno { get; }
    }

    /// <summary>
    /// 全局热区可见性发生改变
    /// </summary>
    public class EbookPlayerAllHotspotVisibleChanged : EventArgs
    {
        public EbookPlayerAllHotspotVisibleChanged(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; }
    }

    /// <summary>
    /// 错误发生
    /// </summary>
    public class EbookPlayerErrorEvent : EventArgs
    {
        /// <summary>
        /// Message is stored separately from the exception, so either may be given alone.
        /// </summary>
        public EbookPlayerErrorEvent(ErrorType errorType, Exception exception,string message)
        {
            ErrorType = errorType;
            Exception = exception;
            Message = message;
        }

        /// <summary>
        /// Lets handlers choose a response by category without inspecting the exception.
        /// </summary>
        public ErrorType ErrorType { get; }

        public Exception Exception { get; }

        public string Message { get; }
    }

}
