// Stand-in for the framework's diagnostics (Sage.Diagnostics), which can't be had here. There is no
// event log on this machine, so logged exceptions go to standard error.
using System;

namespace Sage.Diagnostics
{
    public static class ArgumentValidator
    {
        public static void ValidateNonNullReference(object value, string name, string method)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name, "A null " + name + " was passed to " + method + ".");
            }
        }

        public static void ValidateNonEmptyString(string value, string name, string method)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("An empty " + name + " was passed to " + method + ".", name);
            }
        }
    }

    public static class EventLogger
    {
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}
