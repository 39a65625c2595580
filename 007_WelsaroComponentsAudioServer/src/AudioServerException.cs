/*
 * Exception that keeps its own message and the underlying error in separate properties; when no
 * inner error is given, SystemException holds a plain Exception carrying the same message.
 */
using System;

namespace Welsaro.Components.AudioServer
{
    public class AudioServerException : Exception
    {
        
        public AudioServerException(string message)
        {
            AudioServerExceptionMessage = message;
            this.SystemException = new Exception(message);
        }

        public AudioServerException(string message, Exception ex)
        {
            AudioServerExceptionMessage = message;
            this.SystemException = ex;
        }


        public string AudioServerExceptionMessage { get; set; }
        public Exception SystemException { get; set; }
    }
}
