using System;

namespace HadBoardApi.HadBoardExceptions
{
    /// <summary>
    /// An error reported by a board or its driver; the driver's error code and detail are part of the message.
    /// </summary>
    [Serializable]
    public class BoardApiException : Exception
    {
        public BoardApiException()
        {
        }

        public BoardApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public BoardApiException(string message, int errorCode, string detail)
            : base(string.Format("{0} {1} (error {2})", message, detail, errorCode))
        {
        }
    }

    /// <summary>
    /// The board cannot be reached: none found, not found any more, or not answering.
    /// </summary>
    [Serializable]
    public class BoardConnectionException : BoardApiException
    {
        public BoardConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public BoardConnectionException(string message, int errorCode, string detail)
            : base(message, errorCode, detail)
        {
        }
    }

    /// <summary>
    /// An SPI transfer was asked for before the SPI interface was initialized.
    /// </summary>
    [Serializable]
    public class SpiInitRequiredException : BoardApiException
    {
        public SpiInitRequiredException()
            : base("SPI initialization required: call SpiInitInterface first.", null)
        {
        }

        public SpiInitRequiredException(string message, int errorCode, string detail)
            : base(message, errorCode, detail)
        {
        }
    }
}
