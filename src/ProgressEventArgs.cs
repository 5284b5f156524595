using System;

namespace Sage.Business.CRE
{
    /// <summary>
    /// A progress message and its percentage, -1 when it is not known.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string message, int percentage)
        {
            Message = message;
            Percentage = percentage;
        }

        public string Message { get; private set; }

        public int Percentage { get; private set; }
    }
}
