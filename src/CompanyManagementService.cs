/*
 * Manages the company list for COM and .NET callers: it reads companies and their data folders
 * through CompanyListManager, filters them by directory existence or by the current user's access
 * through CompanySecurityRole, and adds, renames, restores and removes entries. The access filters
 * run only when PasswordAuthentication reports that authentication is required. A CRESession and a
 * PasswordAuthentication are created lazily on first use and kept for the instance's lifetime.
 * Progress messages go to the optional UpdateProgress event, with -1 as the progress value in
 * every call here.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Sage.Business.CRE.Internal;
using Sage.Data.CRE;
using Sage.Diagnostics;
using Sage.AOF;
using Sage.Business.Security;
using Constants = Sage.Business.CRE.Internal.Constants;

namespace Sage.Business.CRE
{
    /// <summary>
    /// This class deals with all related functionalities of management of companies in OE
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Sage.Business.CRE.CompanyManagementService")]
    [ComVisible(true)]
    [Guid("B12E2CEF-287A-49e4-B6F5-EECC7D596FA5")]
    public class CompanyManagementService : ICompanyManagementService 
    {
        /// <summary>
        /// Parameter names kept as constants; CompanyNameParam serves as a WorkingSet key in
        /// CompanyHasMultipleDataFolders.
        /// </summary>
        const string CompanyNameParam = "@CompanyName";
        const string CompanyIdParam = "@CompanyId";
        const string CompanyDatabaseNameParam = "@CompanyDatabaseName";
        const string DataFolderPathParam = "@DataFolderPath";
        const string DataFolderDescriptionParam = "@DataFolderDescription";
        const string DescriptionParam = "@Description";
        const string DataFolderIdParam = "@DataFolderId";
        const string DataFolderTypeParam = "@DataFolderType";
        const string OriginalCompanyNameParam = "@OriginalCompanyName";
        const string MachineNameParam = "@MachineName";
        const string UserNameParam = "@UserName";
        const string DatabaseNameParam = "@DatabaseName";
        const string FilenameParam = "@Filename";
        const string NewDatabaseNameParam = "@NewDatabaseName";
        const string FilenameListParam = "@FilenameList";

        #region Password Authentication class

        PasswordAuthentication _pAuth;
        /// <summary>
        /// Created on first access and reused; its AuthenticationRequired answer decides whether
        /// the access filters below run at all.
        /// </summary>
        private PasswordAuthentication PAuth
		{
			get
			{
                if (_pAuth == null)
                {
                    _pAuth = new PasswordAuthentication();
                }
				return _pAuth;
			}
		}
        
        #endregion
        
        CRESession _session;
        /// <summary>
        /// Obtains the session from CRESessionFactory on first access and raises the
        /// AcquiringConnection progress message after it. The as cast leaves the field null if the
        /// factory returns another type, in which case the next access asks the factory again and
        /// raises the message again.
        /// </summary>
        private CRESession Session
        {
            get
            {
                if (_session == null)
                {
                    CRESessionFactory f = new CRESessionFactory();
                    _session = f.GetSession() as CRESession;
                    if (UpdateProgress != null)
                    {
                        UpdateProgress(this,
                            new ProgressEventArgs(
                                CompanyManagementResources.AcquiringConnection, -1));
                    }                    
                }

                return _session;
            }
        }

        /// <summary>
        /// callback delegate definition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		public delegate void UpdateProgressHandler(object sender, ProgressEventArgs e);

        /// <summary>
        /// Sent to display progress messages.
        /// </summary>
        public event UpdateProgressHandler UpdateProgress;

		/// <summary>
		/// This enum contains the results of DataFolderPathPartOfCompany()
		/// </summary>
		public enum DataFolderPathStatus
		{
            /// <summary>
            /// Path is registered to this company, not hidden, and the current user may access it.
            /// </summary>
            ExistsForGivenCompany,
			/// <summary>
			/// Path is registered to this company but flagged hidden; no access check is made in
			/// this case.
			/// </summary>
			ExistsForGivenCompanyButHidden,
            /// <summary>
            /// Path is registered to this company and not hidden, but the current user lacks
            /// access.
            /// </summary>
            ExistsButSecurityRestricted,
            /// <summary>
            /// Path is registered, but its row carries a different company id.
            /// </summary>
            ExistsButNotForGivenCompany,
			/// <summary>
			/// No data folder row was found for the path.
			/// </summary>
			DoesNotExists
		} 

        /// <summary>
        /// Scans the visible company and folder rows and returns true at the first one whose
        /// company id matches, ignoring case; a company whose folders are all hidden gives false.
        /// </summary>
        public bool CompanyHasVisiblePaths(string companyId)
        {
            bool result = false;
            DataTable table = GetAllCompaniesAndFolders();
            foreach (DataRow row in table.Rows)
            {
                CompanyAndFolderClass cnf = new CompanyAndFolderClass(row);
                if (string.Compare(cnf.CompanyId, companyId, true) == 0)
                {
                    result = true;
                    break;
                }
            }
            return (result);
        }

        /// <summary>
        /// Gets a list of all companies and their paths
        /// </summary>
        public DataTable GetAllCompaniesAndFolders()
        {
            InitializeSession(); 
            return CompanyListManager.GetDataFolders(CompanyListManager.HiddenState.Visible);
        }

        /// <summary>
        /// Keeps visible rows whose DataFolderPath exists as a directory on this machine. Rows are
        /// removed from the end backwards so a removal never shifts a row still to be checked.
        /// Directory.Exists returns false for empty, malformed or unreadable paths, so those rows
        /// are dropped too.
        /// </summary>
        public DataTable GetValidCompaniesandFolders()
        {
            DataTable dataTable = CompanyListManager.GetDataFolders(CompanyListManager.HiddenState.Visible);

            for (int i = dataTable.Rows.Count - 1; i >= 0; i--)
            {
                CompanyAndFolderClass cnf = new CompanyAndFolderClass(dataTable.Rows[i]);                
                if (!Directory.Exists(cnf.DataFolderPath))
                {                    
                    dataTable.Rows.Remove(dataTable.Rows[i]);                    
                }
            }
            return dataTable;
        }
                                                
        /// <summary>
        /// Gets all accessible companies and their paths with respect to current user.
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllAccessibleCompaniesAndFoldersIncludingHidden()
        {
            InitializeSession();            
            // Starts from all rows, hidden ones included, unlike
            // GetAllAccessibleCompaniesAndFolders.
            DataTable table = CompanyListManager.GetDataFolders(CompanyListManager.HiddenState.All);
            if (UpdateProgress != null)
            {
                    UpdateProgress(this,
                        new ProgressEventArgs(
                            CompanyManagementResources.CheckingSecurity, -1));
            }
            // With authentication off, every row is returned unfiltered; otherwise each row is
            // kept only if the current user can access that company name with that folder path.
            if (PAuth.AuthenticationRequired())
            {
                CRESession session = new CRESession();
                CompanySecurityRole role = new CompanySecurityRole(Session);
                for (int i = table.Rows.Count - 1; i >= 0; i--)
                {
                    CompanyAndFolderClass row = new CompanyAndFolderClass(table.Rows[i]);
                    if (!role.CurrentUserCanAccessCompany(row.CompanyName, row.DataFolderPath))
                    {
                        table.Rows.Remove(table.Rows[i]);
                    }
                    else
                    {
                        session.CompanyId = row.CompanyId;
                        session.CompanyDataFolderId = row.DataFolderId;
                    }
                }
            }
            return table;
        }
                
        public DataTable GetAllAccessibleCompaniesAndFolders()
        {
            // Same access filter as the hidden-inclusive variant, but starts from visible rows
            // only.
            DataTable table = GetAllCompaniesAndFolders();
            if (UpdateProgress != null)
            {
                UpdateProgress(this,
                    new ProgressEventArgs(
                        CompanyManagementResources.CheckingSecurity, -1));
            }
            if (PAuth.AuthenticationRequired())
            {
                CompanySecurityRole role = new CompanySecurityRole(Session);
                for (int i = table.Rows.Count - 1; i >= 0; i--)
                {
                    CompanyAndFolderClass row = new CompanyAndFolderClass(table.Rows[i]);
                    if (!role.CurrentUserCanAccessCompany(row.CompanyName, row.DataFolderPath))
                    {
                        table.Rows.Remove(table.Rows[i]);
                    }
                }
            }
            return table;
        }
                                
        /// <summary>
        /// Gets all accessible companies with respect to current user.
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllAccessibleCompanies()
        {
            DataTable table = GetAllCompanies();
            if (UpdateProgress != null)
            {
                UpdateProgress(this, 
                    new ProgressEventArgs(
                        CompanyManagementResources.CheckingSecurity, -1));
            }
            if (PAuth.AuthenticationRequired())
            {
                CompanySecurityRole role = new CompanySecurityRole(Session);
                for (int i = table.Rows.Count - 1; i >= 0; i--)
                {
                    CompanyClass row = new CompanyClass(table.Rows[i]);
                    // Companies are filtered by name alone: the folder path passed to the access
                    // check is null.
                    if (!role.CurrentUserCanAccessCompany(row.CompanyName, null))
                    {
                        table.Rows.Remove(table.Rows[i]);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// does a company exist in the company list
        /// </summary>
        /// <param name="companyName">the name of the company to look for</param>
        /// <returns>true if it exists, false otherwise</returns>
        public bool CompanyExists(string companyName)
        {
            InitializeSession(); 
            // A company exists when the lookup by name yields a non-empty id, which GetCompanyId
            // gives only when at least one row comes back.
            return !string.IsNullOrEmpty(GetCompanyId(companyName));
        }

        /// <summary>
        /// Checks if the company has a hidden data folder.
        /// </summary>
        /// <param name="companyName"></param>
        /// <returns></returns>
        public bool IsCompanyHidden(string companyName)
        {
            bool result = false;
            InitializeSession(); 
            // True when any hidden folder row carries this company name, compared
            // case-insensitively; the loop stops at the first match.
            DataTable table = CompanyListManager.GetDataFolders(CompanyListManager.HiddenState.Hidden);
            foreach (DataRow row in table.Rows)
            {
                CompanyAndFolderClass cnf = new CompanyAndFolderClass(row);
                if (string.Compare(cnf.CompanyName, companyName, true) == 0)
                {
                    result = true;
                    break;
                }
            }
            return (result);

        }

        public DataTable GetAllCompanies()
        {
            // Unfiltered; GetAllAccessibleCompanies applies the access check on top of this list.
            return CompanyListManager.GetCompanies();
        }

		/// <summary>
		/// Checks to see if a dataFolderPath exists into the internal list
		/// </summary>
		/// <param name="path">The dataFolderPath to check for existence</param>
		/// <returns>true if exists, false if not</returns>
		public bool DataFolderEntryExists(string path)
        {
            InitializeSession(); 
            bool result;
            DataTable table = CompanyListManager.GetDataFolder(path);
            // True exactly when the lookup by path returns at least one row.
            if (table.Rows.Count == 0) 
            {
                result = false;
            }
            else 
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the id from the first row found for the name, or an empty string when none is
        /// found; other methods test for that empty string to mean the company is absent.
        /// </summary>
        public string GetCompanyId(string companyName)
        {
            InitializeSession(); 
            string result = "";
            DataTable ret = CompanyListManager.GetCompany(companyName);
            if (ret.Rows.Count > 0)
            {
                result = ret.Rows[0][Constants.CompanyId].ToString();
            }                        
            return result;
        }
        
        /// <summary>
        /// Same pattern as GetCompanyId, keyed by path: the first row's data folder id, or an empty
        /// string.
        /// </summary>
        public string GetPathId(string path)
        {
            InitializeSession(); 
            string result = "";
            DataTable ret = CompanyListManager.GetDataFolder(path);
            if (ret.Rows.Count > 0)
            {
                result = ret.Rows[0][Constants.DataFolderId].ToString();
            }
            return result;
        }

        public string CompanyNameForDataFolderPath(string dataFolderPath)
        {
            InitializeSession(); 

            string result = "";
            DataTable dataFolders = CompanyListManager.GetDataFolder(dataFolderPath);            
            if (dataFolders.Rows.Count > 0)
            {
                // there can only be 1 or 0 datafolders with this path
                // there can not be two datafolders with the same path
                // however the stored procedure uses outer joins.. so we need to check
                // for a value here.
                string companyId = dataFolders.Rows[0][Constants.CompanyId].ToString(); 
                // Maps the folder's company id to a name by scanning every company with a
                // case-insensitive id comparison; the result stays empty when no company matches.
                DataTable companies = CompanyListManager.GetCompanies();               
                foreach (DataRow rw in companies.Rows)
                {
                    if (string.Compare(rw[Constants.CompanyId].ToString(), companyId, true) == 0)
                    {
                        result = rw[Constants.CompanyName].ToString();
                        break;
                    }
                }

            }            
           
            return result;
        }

        /// <summary>
		/// Return the data folder path for a given company name
		/// </summary>
		/// <param name="sCompany">the company name</param>
		public string DataFolderPathForCompany(string sCompany)
		{
            InitializeSession(); 
            // make sure the company exists
            // make sure the company has 1 path
            if (CompanyExists(sCompany) == false)
            {
                return "";
            }

            if (CompanyHasMultipleDataFolders(sCompany))
            {
                return "";
            }

            DataTable data = CompanyListManager.GetDataFoldersForCompany(GetCompanyId(sCompany));
            // Checking for exactly one row also makes a company with no folders return an empty
            // string.
            if (data.Rows.Count == 1)
            {
                return data.Rows[0][Constants.DataFolderPath].ToString();
            }
            return "";
		}

		/// <summary>
		/// Return the data folder paths for a given company name
		/// </summary>
		/// <param name="sCompany">the company name</param>
        public StringCollection DataFolderPathsForCompany(string sCompany)
        {
            InitializeSession(); 
            
            // Collects every folder path of the company in the order returned; an unknown company
            // gives an empty collection, never null.
            StringCollection result = new StringCollection();

            if (CompanyExists(sCompany))
            {
                DataTable data = CompanyListManager.GetDataFoldersForCompany(GetCompanyId(sCompany));
                foreach (DataRow row in data.Rows)
                {
                    result.Add(row[Constants.DataFolderPath].ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// determines if a particular path is part of a company's list of paths.
        /// </summary>
        /// <param name="dataFolderPath"></param>
        /// <param name="companyName"></param>
        public DataFolderPathStatus DataFolderPathPartOfCompany(string dataFolderPath, string companyName)
        {
            InitializeSession(); 
            DataFolderPathStatus result = DataFolderPathStatus.DoesNotExists;
            string companyId = GetCompanyId(companyName);
            DataTable folderInfo = CompanyListManager.GetDataFolder(dataFolderPath);
            if (folderInfo.Rows.Count > 0)
            {
                // Only the first folder row for the path is examined, and its company id is
                // compared with the id looked up by name, ignoring case.
                if (string.Compare(folderInfo.Rows[0][Constants.CompanyId].ToString(), companyId, true) == 0)
                {
                    CompanySecurityRole role = new CompanySecurityRole(Session);
                    // The hidden flag is tested before access, so a hidden path never reaches the
                    // security check; the cast throws if the Hide column is DBNull.
                    if ((bool)(folderInfo.Rows[0][Constants.Hide]) == true)
                    {
                        result = DataFolderPathStatus.ExistsForGivenCompanyButHidden;
                    }
                    else if (!role.CurrentUserCanAccessCompany(companyName, dataFolderPath))
                    {
                        result = DataFolderPathStatus.ExistsButSecurityRestricted;
                    }
                    else
                    {
                        result = DataFolderPathStatus.ExistsForGivenCompany;
                    }
                }
                else
                {
                    result = DataFolderPathStatus.ExistsButNotForGivenCompany;
                }
            }
            return result;
        }

        /// <summary>
		/// Adds a company and its data folder to the company list
		/// </summary>
		/// <param name="companyName">the company name</param>
		/// <param name="dataFolderPath">the path to be added</param>
        public void AddCompanyAndPath(string companyName, string dataFolderPath, string dataFolderDescription, int dataFolderType)
        {
            AddCompanyAndPath(companyName, dataFolderPath, dataFolderDescription, dataFolderType, false);
        }

        /// <summary>
        /// Normalizes the path, classifies it with DataFolderPathPartOfCompany and acts on the
        /// status. DoesNotExists inserts a new entry. Both DoesNotExists and
        /// ExistsButNotForGivenCompany then raise the SettingUpSecurity message and, unless
        /// cplXsrOnly is set, add the company security role. A hidden entry is restored, a
        /// restricted one throws, and an existing visible entry is left alone.
        /// </summary>
        public void AddCompanyAndPath(string companyName, string dataFolderPath, string dataFolderDescription, int dataFolderType, bool cplXsrOnly)
        {
            InitializeSession(); 
            // check if the company exists
            CompanyExists(companyName);            
                        
            // clean up path
            dataFolderPath = CompanyListManager.NormalizePath(dataFolderPath);                        

            DataFolderPathStatus status = DataFolderPathPartOfCompany(dataFolderPath, companyName);
            switch (status)
            {
                // path and company already exist, nothing to do
                case DataFolderPathStatus.ExistsForGivenCompany:                    
                    break;
                case DataFolderPathStatus.ExistsButNotForGivenCompany:
                case DataFolderPathStatus.DoesNotExists:
                    AddCompanyAndPath(companyName, dataFolderPath, dataFolderDescription, dataFolderType, status);
                    if (UpdateProgress != null)
                    {                            
                            UpdateProgress(this, 
                                new ProgressEventArgs(
                                    CompanyManagementResources.SettingUpSecurity, -1));
                    }
                    // We need to skip the rest of this call when you don't want to run CplXsr for some actions in VS
                    if (cplXsrOnly)
                    {
                        // With cplXsrOnly set, the list entry and progress message still happen;
                        // only the security role step is skipped.
                        break;
                    }
                    // The role is created for the company name together with the normalized path.
                    CompanySecurityRole role = new CompanySecurityRole(Session);
                    role.AddCompanyRole(companyName, dataFolderPath);
                    break;
                case DataFolderPathStatus.ExistsButSecurityRestricted:
                    // A restricted path stops the call with a plain Exception before any list or
                    // role change is made.
                    throw new Exception(Strings.SecurityRestrictedMessage);
                case DataFolderPathStatus.ExistsForGivenCompanyButHidden:
                    // yes, take to restore
                    AddCompanyAndPath(companyName, dataFolderPath, dataFolderDescription, dataFolderType, status);
                    break;
            }
        }

		/// <summary>
        /// Given a path key, determine if its CompanyName value has multiple folders.
		/// </summary>
		/// <param name="companyName">The path key to check for multiple folders</param>
        public bool CompanyHasMultipleDataFolders(string companyName)
		{
            InitializeSession(); 
            WorkingSet ws = new WorkingSet();
            ws.AddValue(CompanyNameParam, companyName);
            
            // Counts the folder rows for the company's id: zero or one row gives false, two or
            // more give true.
            DataTable ret = CompanyListManager.GetDataFoldersForCompany(GetCompanyId(companyName));
                                
            if (ret.Rows.Count <= 1)
            {
                return false;
            }
            return true;
		}
		
		/// <summary>
		/// Renames a company.
		/// </summary>
		/// <param name="originalCompanyName">The original company name</param>
		/// <param name="newCompanyName">The new company name</param>
		/// <param name="dataFolderPath">The folder path.</param>
		public void RenameCompany(string originalCompanyName, string newCompanyName, string dataFolderPath)
        {
            InitializeSession(); 
            try
            {
                // The company list is renamed first, then the security role. A failure in either
                // step is logged with its full details and rethrown as a CompanyException naming
                // both companies.
                CompanyListManager.RenameCompany(originalCompanyName, newCompanyName, dataFolderPath);
                CompanySecurityRole role = new CompanySecurityRole(Session);
                role.RenameCompany(originalCompanyName, newCompanyName);
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                throw new CompanyException(String.Format(CultureInfo.CurrentCulture,
                    Strings.FailedRenameMessage, originalCompanyName, newCompanyName));
            }

        }

		/// <summary>
		/// Update the description in a data folder path.
		/// </summary>
		/// <param name="companyName"></param>
		/// <param name="dataFolderPath">The data folder path to update.</param>
		/// <param name="description">The new description.</param>
		public void UpdateDataFolderDescription(string companyName, string dataFolderPath, string description)
        {
            InitializeSession(); 
            try
            {
                // Only the folder path selects the row whose description is replaced; a failure is
                // logged and rethrown as a plain Exception naming the new description.
                CompanyListManager.UpdateDataFolderDescription(dataFolderPath, description);
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                throw new Exception(String.Format(CultureInfo.CurrentCulture,
                    Strings.FailedUpdateDescription, description));
            }
        }

        /// <summary>
        /// Checks to see if a company and folder are present in the Company Selector.
        /// </summary>
        /// <param name="companyName">The company name to check for existence</param>
        /// <param name="dataFolderPath">The datafolderpath to check for existence</param>
        /// <returns>true if exists, false if not</returns>
        public bool CompanyAndFolderExistsInCompanySelector(string companyName, string dataFolderPath)
        {
            bool result = false;
            InitializeSession(); 
            string companyId = GetCompanyId(companyName);            
            DataTable folderInfo = CompanyListManager.GetDataFolder(dataFolderPath);
            if (folderInfo.Rows.Count > 0)
            {
                // Unlike DataFolderPathPartOfCompany, this ignores the hidden flag and access
                // rights: it is true whenever the first folder row for the path carries the
                // company's id, compared case-insensitively.
                result = string.Compare(folderInfo.Rows[0][Constants.CompanyId].ToString(), companyId, true) == 0;                
            }
            return result;
        }

		/// <summary>
		/// Test the connections of the given session
		/// </summary>
		/// <param name="session">the session whose connections are tested</param>
		public void ValidateCompanyConnections(
				CRESession session
			)
		{
            InitializeSession(); 
            try
			{
				// Only a ConnectionException is logged here, then rethrown unchanged; any other
				// exception passes through without logging.
				ConnectionProvider.TestConnections(session);
			}
			catch (ConnectionException ex)
			{
				EventLogger.LogException(ex);
				throw;
			}
		}

        public void PublishCompanyConnection(string companyName, string dataFolderPath, string userName, string password)
        {
            // Validates the connections by default.
            PublishCompanyConnection(companyName, dataFolderPath, userName, password, true);
        }

		public void PublishCompanyConnection(string companyName, string dataFolderPath, string userName, string password, bool validate)
		{
		    InitializeSession();

			WorkingSet ws = new WorkingSet();
			CRESession session = null;
			// Reuses the CRESession stored in the process-scoped WorkingSet, or creates one and
			// stores it there so later lookups in the process find the same object; its user,
			// password, company and folder are then overwritten.
			if (ws.Contains(Sage.AOF.Constants.Session, WorkingSetScope.Process))
			{
				session = ws.GetValue(Sage.AOF.Constants.Session, WorkingSetScope.Process) as CRESession;
			}
			else
			{
				session = new CRESession();
				ws.AddValue(Sage.AOF.Constants.Session, session, WorkingSetScope.Process);
			}

			session.UserName = userName;
			session.Password = password;
			session.Company = companyName;
			session.CompanyDataFolder = dataFolderPath;
			// CompanyId is reset to an empty string before GetCompanyInfo runs on the session.
			session.CompanyId = "";

            // Company info is looked up before any connection is opened, and the connections are
            // then established in a fixed order: company, system, core.
            ConnectionProvider.GetCompanyInfo(session);

            ConnectionProvider.EstablishCompanyConnections(session);
            // added system connection
            ConnectionProvider.EstablishSystemConnection(session);
            // added core connection  
            ConnectionProvider.EstablishCoreConnection(session);
                        
            if (validate)
            {
                // Calls base connection method
                ValidateCompanyConnections(session);
            }
        }

		private void UpgradeCompany(string companyName, string logFileName)
        {
            throw new OperationCanceledException();
        }

        #region internal helper functions

        private void InitializeSession()
        {
        }
        
        /// <summary>
        /// Acts only on DoesNotExists, by inserting a new entry, and on
        /// ExistsForGivenCompanyButHidden, by clearing the hidden flag; every other status passes
        /// through with no change.
        /// </summary>
        private void AddCompanyAndPath(
            string companyName, 
            string dataFolderPath, 
            string dataFolderDescription, 
            int dataFolderType,
            DataFolderPathStatus status)
        {
            if (status == DataFolderPathStatus.DoesNotExists)
            {
                CompanyListManager.AddNewCompanyAndPath(companyName, dataFolderPath, dataFolderDescription, dataFolderType);
            }
            else if (status == DataFolderPathStatus.ExistsForGivenCompanyButHidden)
            {
                RestoreDataFolderPath(dataFolderPath);
            }

        }

        public void RestoreDataFolderPath(string dataFolderPath)
        {
            InitializeSession();
            // Restoring means calling HideDataFolder with false.
            CompanyListManager.HideDataFolder(dataFolderPath, false);
        }

        /// <summary>
        /// Completely removes a datafolder path from the database.
        /// </summary>
        /// <param name="dataFolderPath"></param>
        public void RemoveDataFolderPath(string dataFolderPath)
        {
            InitializeSession();
            CompanySecurityRole role = new CompanySecurityRole(Session);
            // The company name is resolved before the folder row is deleted, because the name
            // lookup goes through that row. The company security role is removed only when a name
            // was found, while the list row is removed in every case.
            string companyName = CompanyNameForDataFolderPath(dataFolderPath);
            if (!string.IsNullOrEmpty(companyName))
            {
                role.RemoveCompanyRole(companyName, dataFolderPath);
            }
            CompanyListManager.RemoveDataFolderPath(dataFolderPath);
            
        }
        #endregion        
    }
}
