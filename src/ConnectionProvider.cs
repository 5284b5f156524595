using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;
using Sage.Business.CRE;
using Sage.Business.CRE.Internal;

namespace Sage.Data.CRE
{
    /// <summary>
    /// Makes and tests a session's connections. The company list's SQLite database stands in for
    /// both the system and the core database.
    /// </summary>
    public static class ConnectionProvider
    {
        /// <summary>
        /// Sets the ids of the session's company and data folder; each is "" when it isn't listed.
        /// </summary>
        public static void GetCompanyInfo(CRESession session)
        {
            DataTable company = CompanyListManager.GetCompany(session.Company);
            session.CompanyId = company.Rows.Count > 0 ? company.Rows[0][Constants.CompanyId].ToString() : "";
            DataTable folder = CompanyListManager.GetDataFolder(session.CompanyDataFolder);
            bool listed = folder.Rows.Count > 0 && session.CompanyId != "" && folder.Rows[0][Constants.CompanyId].ToString() == session.CompanyId;
            session.CompanyDataFolderId = listed ? folder.Rows[0][Constants.DataFolderId].ToString() : "";
        }

        public static void EstablishCompanyConnections(CRESession session)
        {
            session.CompanyConnection = string.IsNullOrEmpty(session.CompanyDataFolderId) ? null : session.CompanyDataFolder;
        }

        public static void EstablishSystemConnection(CRESession session)
        {
            session.SystemConnection = CompanyListManager.CreateConnection();
        }

        public static void EstablishCoreConnection(CRESession session)
        {
            session.CoreConnection = CompanyListManager.CreateConnection();
        }

        /// <summary>
        /// Opens each connection that the session holds.
        /// </summary>
        public static void TestConnections(CRESession session)
        {
            if (session.CompanyConnection == null || !Directory.Exists(session.CompanyConnection))
            {
                throw new ConnectionException(CompanyManagementResources.CantConnectToCompanyDataFolder);
            }
            foreach (SqliteConnection connection in new SqliteConnection[] { session.SystemConnection, session.CoreConnection })
            {
                if (connection == null)
                {
                    continue;
                }
                try
                {
                    connection.Open();
                    connection.Close();
                }
                catch (SqliteException ex)
                {
                    throw new ConnectionException(ex.Message, ex);
                }
            }
        }
    }
}
