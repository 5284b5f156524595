using System;

namespace Sage.Business.CRE
{
    /// <summary>
    /// The exception that is thrown by CR general operations.
    /// </summary>
    public class CompanyException : Exception
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public CompanyException()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public CompanyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public CompanyException(string message, Exception innerException)
            : base(message, innerException)
        {

        }


    }
}
