/*
 * Keeps the companies and their data folders in SQLite. Each public method builds a statement with
 * named parameters and hands it to Query or Execute. Those go through Open, which makes a new
 * connection and creates the tables when missing before each statement runs, so an empty or absent
 * file works from the first call. The command and its connection are disposed after every call, so
 * nothing is shared between calls except the file itself.
 */
using System;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Sage.Business.CRE.Internal
{
    /// <summary>
    /// The company list: the companies and their data folders, kept in the SQLite database file that
    /// the setting COMPANY_LIST_DATABASE names (CompanyList.db in the working folder when unset).
    /// Names and paths compare case-insensitively.
    /// </summary>
    internal static class CompanyListManager
    {
        /// <summary>
        /// Selects folders by their Hide flag in GetDataFolders; All skips the filter.
        /// </summary>
        internal enum HiddenState
        {
            Visible,
            Hidden,
            All
        }

        /// <summary>
        /// UNIQUE with NOCASE makes "Contoso" and "contoso" clash as names, and the same holds for
        /// paths. DataFolder.CompanyId has no foreign key, so a folder row can outlive its company.
        /// </summary>
        private const string Schema =
            "CREATE TABLE IF NOT EXISTS Company (CompanyId INTEGER PRIMARY KEY, CompanyName TEXT NOT NULL UNIQUE COLLATE NOCASE, CompanyDatabaseName TEXT);" +
            "CREATE TABLE IF NOT EXISTS DataFolder (DataFolderId INTEGER PRIMARY KEY, CompanyId INTEGER, DataFolderPath TEXT NOT NULL UNIQUE COLLATE NOCASE, " +
            "DataFolderDescription TEXT, DataFolderType INTEGER, Hide BOOLEAN NOT NULL DEFAULT 0);";

        // Outer join: a folder whose company is gone comes back with empty company columns.
        private const string SelectDataFolders =
            "SELECT c.CompanyId, c.CompanyName, c.CompanyDatabaseName, f.DataFolderId, f.DataFolderPath, f.DataFolderDescription, f.DataFolderType, f.Hide " +
            "FROM DataFolder f LEFT JOIN Company c ON c.CompanyId = f.CompanyId ";

        /// <summary>
        /// The trailing space lets a WHERE clause be appended directly.
        /// </summary>
        private const string SelectCompanies = "SELECT CompanyId, CompanyName, CompanyDatabaseName FROM Company ";

        public static DataTable GetDataFolders(HiddenState state)
        {
            // All binds NULL, so "@Hide IS NULL" passes every row. Hidden binds true, which SQLite
            // stores as 1, and matches Hide = 1. Visible binds false and matches Hide = 0.
            object hide = state == HiddenState.All ? null : (object)(state == HiddenState.Hidden);
            return Query(SelectDataFolders + "WHERE @Hide IS NULL OR f.Hide = @Hide", Parameter("@Hide", hide));
        }

        public static DataTable GetDataFolder(string path)
        {
            // The path is matched as given, ignoring only case; it isn't normalized here, so
            // "C:\Data\X\" won't find "C:\Data\X".
            return Query(SelectDataFolders + "WHERE f.DataFolderPath = @DataFolderPath", Parameter("@DataFolderPath", path));
        }

        /// <summary>
        /// The company's folders, hidden ones included.
        /// </summary>
        public static DataTable GetDataFoldersForCompany(string companyId)
        {
            // The id arrives as text, but the INTEGER column's affinity converts it for the
            // comparison, so "3" matches company 3.
            return Query(SelectDataFolders + "WHERE f.CompanyId = @CompanyId", Parameter("@CompanyId", companyId));
        }

        public static DataTable GetCompanies()
        {
            return Query(SelectCompanies);
        }

        public static DataTable GetCompany(string companyName)
        {
            // NOCASE lets "northwind" find "Northwind".
            return Query(SelectCompanies + "WHERE CompanyName = @CompanyName", Parameter("@CompanyName", companyName));
        }

        /// <summary>
        /// The full path without a trailing separator, so that equivalent spellings match one entry.
        /// </summary>
        public static string NormalizePath(string path)
        {
            // Relative paths resolve against the current directory and ".." is collapsed.
            // "C:\Data\Northwind\" becomes "C:\Data\Northwind", while a root such as "C:\" keeps
            // its separator.
            return Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
        }

        /// <summary>
        /// Adds the company when it isn't listed, then the folder for it, visible.
        /// </summary>
        public static void AddNewCompanyAndPath(string companyName, string path, string description, int type)
        {
            // INSERT OR IGNORE reuses an existing company, matched case-insensitively, and the
            // SELECT then fetches its id for the folder. A path already listed breaks UNIQUE and
            // throws, but a company row added by the first statement stays. CompanyDatabaseName is
            // left null.
            Execute("INSERT OR IGNORE INTO Company (CompanyName) VALUES (@CompanyName);" +
                "INSERT INTO DataFolder (CompanyId, DataFolderPath, DataFolderDescription, DataFolderType, Hide) " +
                "SELECT CompanyId, @DataFolderPath, @DataFolderDescription, @DataFolderType, 0 FROM Company WHERE CompanyName = @CompanyName",
                Parameter("@CompanyName", companyName), Parameter("@DataFolderPath", path),
                Parameter("@DataFolderDescription", description), Parameter("@DataFolderType", type));
        }

        /// <summary>
        /// Renames the company that owns the folder.
        /// </summary>
        public static void RenameCompany(string originalName, string newName, string path)
        {
            // The owner check makes the rename touch at most one row. Renaming to a name another
            // company holds breaks UNIQUE and throws SqliteException before the count is checked.
            int renamed = Execute("UPDATE Company SET CompanyName = @CompanyName WHERE CompanyName = @OriginalCompanyName " +
                "AND CompanyId IN (SELECT CompanyId FROM DataFolder WHERE DataFolderPath = @DataFolderPath)",
                Parameter("@CompanyName", newName), Parameter("@OriginalCompanyName", originalName), Parameter("@DataFolderPath", path));
            if (renamed == 0)
            {
                throw new CompanyDatabaseException("No company named '" + originalName + "' owns the data folder '" + path + "'.");
            }
        }

        public static void UpdateDataFolderDescription(string path, string description)
        {
            int updated = Execute("UPDATE DataFolder SET DataFolderDescription = @DataFolderDescription WHERE DataFolderPath = @DataFolderPath",
                Parameter("@DataFolderDescription", description), Parameter("@DataFolderPath", path));
            if (updated == 0)
            {
                throw new CompanyDatabaseException("No data folder has the path '" + path + "'.");
            }
        }

        public static void HideDataFolder(string path, bool hide)
        {
            // No row count is checked, so an unlisted path changes nothing and raises nothing.
            Execute("UPDATE DataFolder SET Hide = @Hide WHERE DataFolderPath = @DataFolderPath",
                Parameter("@Hide", hide), Parameter("@DataFolderPath", path));
        }

        public static void RemoveDataFolderPath(string path)
        {
            // Only the folder row goes; the company stays listed even when this was its last
            // folder.
            Execute("DELETE FROM DataFolder WHERE DataFolderPath = @DataFolderPath", Parameter("@DataFolderPath", path));
        }

        /// <summary>
        /// A connection, not yet open, to the database that the setting names.
        /// </summary>
        internal static SqliteConnection CreateConnection()
        {
            string path = Environment.GetEnvironmentVariable("COMPANY_LIST_DATABASE");
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            // When the setting is unset or empty, the relative name resolves against the process's
            // current directory, so the file used depends on where the program runs.
            builder.DataSource = string.IsNullOrEmpty(path) ? "CompanyList.db" : path;
            return new SqliteConnection(builder.ToString());
        }

        private static SqliteCommand Open(string sql, SqliteParameter[] parameters)
        {
            SqliteConnection connection = CreateConnection();
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            // Running the schema on every open is harmless because of IF NOT EXISTS, and it
            // guarantees the tables exist for the statement that follows.
            command.CommandText = Schema;
            command.ExecuteNonQuery();
            command.CommandText = sql;
            command.Parameters.AddRange(parameters);
            // The caller owns both the command and its connection; Query and Execute dispose both.
            return command;
        }

        /// <summary>
        /// Hide comes back as a bool column; the other columns keep the values that SQLite holds.
        /// </summary>
        private static DataTable Query(string sql, params SqliteParameter[] parameters)
        {
            DataTable table = new DataTable();
            using (SqliteCommand command = Open(sql, parameters))
            using (command.Connection)
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Column names come from the SELECT, so they match Constants; NULL values
                    // arrive as DBNull.
                    table.Columns.Add(reader.GetName(i), reader.GetName(i) == Constants.Hide ? typeof(bool) : typeof(object));
                }
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
            return table;
        }

        private static int Execute(string sql, params SqliteParameter[] parameters)
        {
            using (SqliteCommand command = Open(sql, parameters))
            using (command.Connection)
            {
                return command.ExecuteNonQuery();
            }
        }

        private static SqliteParameter Parameter(string name, object value)
        {
            // SQL NULL needs DBNull.Value rather than null, and GetDataFolders relies on this to
            // bind NULL for All.
            return new SqliteParameter(name, value ?? DBNull.Value);
        }
    }
}
