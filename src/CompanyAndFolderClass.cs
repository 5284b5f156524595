/*
 * Wraps one DataRow from the company and data folder listing and exposes its columns as typed
 * properties. Each getter reads the row at call time and each setter writes straight into it, so
 * changes show up in the source DataTable and nothing is cached here.
 */
using System;
using System.Data;
using Sage.Business.CRE.Internal;

namespace Sage.Business.CRE
{
    public class CompanyAndFolderClass
    {
        /// <summary>
        /// Held by reference: the wrapper and the table share the same row object.
        /// </summary>
        private DataRow _row;

        public CompanyAndFolderClass(DataRow sourceRow)
        {
            _row = sourceRow;
        }

        public string CompanyId
        {
            // Read through ToString, so a DBNull value comes back as an empty string instead of
            // throwing.
            get { return _row[Constants.CompanyId].ToString(); }
            set { _row[Constants.CompanyId] = value; }
        }

        public string CompanyName
        {
            get { return _row[Constants.CompanyName].ToString(); }
            set { _row[Constants.CompanyName] = value; }
        }

        public string CompanyDatabaseName
        {
            get { return _row[Constants.CompanyDatabaseName].ToString(); }
            set { _row[Constants.CompanyDatabaseName] = value; }
        }

        public string DataFolderId
        {
            get { return _row[Constants.DataFolderId].ToString(); }
            set { _row[Constants.DataFolderId] = value; }
        }

        public string DataFolderPath
        {
            get { return _row[Constants.DataFolderPath].ToString(); }
            set { _row[Constants.DataFolderPath] = value; }
        }

        public string DataFolderDescription
        {
            get { return _row[Constants.DataFolderDescription].ToString(); }
            set { _row[Constants.DataFolderDescription] = value; }
        }

        public int DataFolderType
        {
            // Convert.ToInt32 throws on a DBNull value, unlike the string getters, which return an
            // empty string.
            get { return Convert.ToInt32(_row[Constants.DataFolderType]); }
            set { _row[Constants.DataFolderType] = value; }
        }

        public bool Hide
        {
            // Convert.ToBoolean also throws on DBNull, so the Hide column must hold a value before
            // this is read.
            get { return Convert.ToBoolean(_row[Constants.Hide]); }
            set { _row[Constants.Hide] = value; }
        }
    }
}
