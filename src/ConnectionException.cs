using System;

namespace Sage.Data.CRE
{
    /// <summary>
    /// The exception that is thrown when a company connection can't be made.
    /// </summary>
    public class ConnectionException : Exception
    {
        public ConnectionException()
        {
        }

        public ConnectionException(string message)
            : base(message)
        {
        }

        public ConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
