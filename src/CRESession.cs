using Microsoft.Data.Sqlite;
using Sage.AOF;

namespace Sage.Data.CRE
{
    /// <summary>
    /// A user's session with one company data folder, and the connections made for it.
    /// </summary>
    public class CRESession : ISession
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string Company { get; set; }

        public string CompanyDataFolder { get; set; }

        public string CompanyId { get; set; }

        public string CompanyDataFolderId { get; set; }

        /// <summary>
        /// The company's connection: its data folder, or null when that isn't listed for it.
        /// </summary>
        public string CompanyConnection { get; set; }

        public SqliteConnection SystemConnection { get; set; }

        public SqliteConnection CoreConnection { get; set; }
    }

    public class CRESessionFactory
    {
        /// <summary>
        /// The process-wide session, created and registered when there is none.
        /// </summary>
        public ISession GetSession()
        {
            WorkingSet ws = new WorkingSet();
            if (!ws.Contains(Sage.AOF.Constants.Session, WorkingSetScope.Process))
            {
                ws.AddValue(Sage.AOF.Constants.Session, new CRESession(), WorkingSetScope.Process);
            }
            return ws.GetValue(Sage.AOF.Constants.Session, WorkingSetScope.Process) as ISession;
        }
    }
}
