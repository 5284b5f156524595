/*
 * Names the company list's columns for indexing result rows by name.
 */
namespace Sage.Business.CRE.Internal
{
    /// <summary>
    /// The column names of the company list.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Each value must equal a column name in the schema and SELECTs; Query also compares
        /// reader names with Hide to type that column bool.
        /// </summary>
        public const string CompanyId = "CompanyId";
        public const string CompanyName = "CompanyName";
        public const string CompanyDatabaseName = "CompanyDatabaseName";
        public const string DataFolderId = "DataFolderId";
        public const string DataFolderPath = "DataFolderPath";
        public const string DataFolderDescription = "DataFolderDescription";
        public const string DataFolderType = "DataFolderType";
        public const string Hide = "Hide";
    }
}
