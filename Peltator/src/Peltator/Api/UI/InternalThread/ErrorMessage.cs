using System;

namespace Peltator.Api.UI.InternalThread
{
    /// <summary>
    /// Art einer Meldung.
    /// </summary>
    public enum MessageInfo
    {
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// Meldung, die ein Import an seinen Aufrufer zurückgibt; leer, solange nichts gesetzt ist.
    /// </summary>
    public class ErrorMessage
    {
        public string Message { get; private set; }
        public MessageInfo Info { get; private set; }
        public Exception Exception { get; private set; }

        /// <summary>
        /// Setzt eine Fehlermeldung mit der auslösenden Ausnahme.
        /// </summary>
        public void SetErrorMessage(string message, Exception exception)
        {
            Message = message;
            Info = MessageInfo.Error;
            Exception = exception;
        }
    }
}
