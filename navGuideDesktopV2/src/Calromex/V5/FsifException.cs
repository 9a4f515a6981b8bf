/*
 * Defines an exception whose Message is the constructor's text prefixed with "CoreFSIF: ", or a
 * fixed general text when no message is given.
 */
using System;

namespace Calromex.V5
{
    public class FsifException : Exception
    {
        private string msg;

        public override string Message
        {
            get
            {
                return msg;
            }
        }

        public FsifException()
        {
            msg = "CoreFSIF: General exception";
        }

        public FsifException(string message)
        {
            msg = "CoreFSIF: " + message;
        }
    }
}
