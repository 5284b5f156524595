using System;

namespace Sage.Business.CRE
{
    /// <summary>
    /// The exception that is thrown by CR general operations.
    /// </summary>
    public class CompanyDatabaseException : Exception
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public CompanyDatabaseException()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public CompanyDatabaseException(string message)
            : base(message)
        {
        }
    }
}
