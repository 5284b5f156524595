/*
 * Exposes the company management operations to COM under a fixed interface Guid, so clients bind
 * by that identity. Because COM calls through the interface's method order, inserting, removing or
 * reordering members changes the layout that existing clients were built against. Overloads such
 * as AddCompanyAndPath and PublishCompanyConnection are exported to COM under distinct decorated
 * names.
 */
using System.Collections.Specialized;
using System.Data;
using System.Runtime.InteropServices;
using Sage.Data.CRE;

namespace Sage.Business.CRE
{
    /// <summary>
    /// The COM interface of CompanyManagementService: its public methods.
    /// </summary>
    [ComVisible(true)]
    [Guid("5C1D3E0A-7B2F-4E61-9A8D-2F4B6C0E9D13")]
    public interface ICompanyManagementService
    {
        bool CompanyHasVisiblePaths(string companyId);
        DataTable GetAllCompaniesAndFolders();
        DataTable GetValidCompaniesandFolders();
        DataTable GetAllAccessibleCompaniesAndFoldersIncludingHidden();
        DataTable GetAllAccessibleCompaniesAndFolders();
        DataTable GetAllAccessibleCompanies();
        bool CompanyExists(string companyName);
        bool IsCompanyHidden(string companyName);
        DataTable GetAllCompanies();
        bool DataFolderEntryExists(string path);
        string GetCompanyId(string companyName);
        string GetPathId(string path);
        string CompanyNameForDataFolderPath(string dataFolderPath);
        string DataFolderPathForCompany(string sCompany);
        StringCollection DataFolderPathsForCompany(string sCompany);
        /// <summary>
        /// The return type is nested in the CompanyManagementService class, so this interface
        /// depends on that class.
        /// </summary>
        CompanyManagementService.DataFolderPathStatus DataFolderPathPartOfCompany(string dataFolderPath, string companyName);
        void AddCompanyAndPath(string companyName, string dataFolderPath, string dataFolderDescription, int dataFolderType);
        void AddCompanyAndPath(string companyName, string dataFolderPath, string dataFolderDescription, int dataFolderType, bool cplXsrOnly);
        bool CompanyHasMultipleDataFolders(string companyName);
        void RenameCompany(string originalCompanyName, string newCompanyName, string dataFolderPath);
        void UpdateDataFolderDescription(string companyName, string dataFolderPath, string description);
        bool CompanyAndFolderExistsInCompanySelector(string companyName, string dataFolderPath);
        /// <summary>
        /// Takes the concrete CRESession, not ISession, so a caller needs that type.
        /// </summary>
        void ValidateCompanyConnections(CRESession session);
        void PublishCompanyConnection(string companyName, string dataFolderPath, string userName, string password);
        void PublishCompanyConnection(string companyName, string dataFolderPath, string userName, string password, bool validate);
        void RestoreDataFolderPath(string dataFolderPath);
        void RemoveDataFolderPath(string dataFolderPath);
    }
}
