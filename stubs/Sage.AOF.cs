// Stand-in for the application framework's session and working set (Sage.AOF), which can't be had
// here: an in-memory store of named values, one per WorkingSet and one for the whole process.
using System.Collections.Generic;

namespace Sage.AOF
{
    /// <summary>
    /// A user's session with the application.
    /// </summary>
    public interface ISession
    {
    }

    public static class Constants
    {
        /// <summary>
        /// The working set key under which the session is kept.
        /// </summary>
        public const string Session = "Session";
    }

    public enum WorkingSetScope
    {
        Instance,
        Process
    }

    /// <summary>
    /// Named values: Instance values belong to this WorkingSet, Process values to the whole process.
    /// </summary>
    public class WorkingSet
    {
        private static readonly Dictionary<string, object> processValues = new Dictionary<string, object>();
        private readonly Dictionary<string, object> instanceValues = new Dictionary<string, object>();

        public void AddValue(string key, object value)
        {
            AddValue(key, value, WorkingSetScope.Instance);
        }

        public void AddValue(string key, object value, WorkingSetScope scope)
        {
            Values(scope)[key] = value;
        }

        public bool Contains(string key, WorkingSetScope scope)
        {
            return Values(scope).ContainsKey(key);
        }

        public object GetValue(string key, WorkingSetScope scope)
        {
            object value;
            Values(scope).TryGetValue(key, out value);
            return value;
        }

        private Dictionary<string, object> Values(WorkingSetScope scope)
        {
            return scope == WorkingSetScope.Process ? processValues : instanceValues;
        }
    }
}
