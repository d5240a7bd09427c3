using System;

namespace GalvaTor.Common.Utils.Exception
{
    /// <summary>
    /// An exception that carries a numeric code from ExceptionDefine along with its message.
    /// </summary>
    public class BoardException : System.Exception
    {
        public BoardException(System.Exception exception)
            : base(exception.Message, exception)
        {
            // Wrapping without a code marks the exception as UnknowEx (-9999).
            ExceptionId = ExceptionDefine.UnknowEx.Key;
        }

        /// <summary>
        /// The code-only form has an empty message and no inner exception.
        /// </summary>
        public BoardException(int exceptionId)
            : this(exceptionId, "", null)
        {
        }

        /// <summary>
        /// exception must not be null, because the message is taken from it.
        /// </summary>
        public BoardException(int exceptionId, System.Exception exception)
            : base(exception.Message, exception)
        {
            ExceptionId = exceptionId;
        }

        public BoardException(int exceptionId, string message, System.Exception exception)
            : base(message, exception)
        {
            ExceptionId = exceptionId;
        }

        public int ExceptionId { get; private set; }
    }
}
