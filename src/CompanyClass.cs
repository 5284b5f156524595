/*
 * Typed view over one company row, reading and writing its id, name and database name columns
 * directly in the row it holds by reference.
 */
using System;
using System.Data;
using Sage.Business.CRE.Internal;

namespace Sage.Business.CRE
{
    class CompanyClass
    {
        private DataRow _row;

        public CompanyClass(DataRow sourceRow)
        {
            _row = sourceRow;
        }

        public long CompanyId
        {
            // Unlike CompanyAndFolderClass, the id is read as a 64-bit number, so a DBNull or
            // non-numeric value throws.
            get { return Convert.ToInt64(_row[Constants.CompanyId]); }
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
    }
}
