using Sage.Business.AOF;
using Sage.Business.Security;
using Sage.Data.CRE;

namespace Sage.Business.CRE
{
    /// <summary>
    /// The security roles of the companies: one role for each company data folder, named
    /// "companyName [dataFolderPath]", whose members may open that folder.
    /// </summary>
    public class CompanySecurityRole
    {
        private CRESession _session;

        public CompanySecurityRole(CRESession session)
        {
            _session = session;
        }

        internal static string RoleName(string companyName, string dataFolderPath)
        {
            return companyName + " [" + dataFolderPath + "]";
        }

        /// <summary>
        /// True when no authentication is required, for an administrator, and for a member of the
        /// folder's role; with a null folder path, of the role of any of the company's folders.
        /// </summary>
        public bool CurrentUserCanAccessCompany(string companyName, string dataFolderPath)
        {
            if (!new PasswordAuthentication().AuthenticationRequired() || AdministratorRole.UserIsAdministrator(_session.UserName))
            {
                return true;
            }
            if (dataFolderPath != null)
            {
                return SecurityServices.UserIsRoleMember(_session.UserName, RoleName(companyName, dataFolderPath));
            }
            foreach (string path in new CompanyManagementService().DataFolderPathsForCompany(companyName))
            {
                if (SecurityServices.UserIsRoleMember(_session.UserName, RoleName(companyName, path)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the folder's role when it is missing and brings the administrators into it.
        /// </summary>
        public void AddCompanyRole(string companyName, string dataFolderPath)
        {
            RoleServices rs = Role(companyName, dataFolderPath);
            if (!rs.RetrieveRole())
            {
                rs.CreateRole();
            }
            AdministratorRole.AddAdministratorRoleUsersToCompanyRole(rs);
            rs.Save();
        }

        /// <summary>
        /// Renames the roles of the company's folders; the company list holds the new name already.
        /// </summary>
        public void RenameCompany(string originalCompanyName, string newCompanyName)
        {
            foreach (string path in new CompanyManagementService().DataFolderPathsForCompany(newCompanyName))
            {
                RoleServices rs = Role(originalCompanyName, path);
                if (rs.RetrieveRole())
                {
                    rs.RenameRole(RoleName(newCompanyName, path));
                    rs.Save();
                }
            }
        }

        public void RemoveCompanyRole(string companyName, string dataFolderPath)
        {
            RoleServices rs = Role(companyName, dataFolderPath);
            if (rs.RetrieveRole())
            {
                rs.DeleteRole();
                rs.Save();
            }
        }

        private RoleServices Role(string companyName, string dataFolderPath)
        {
            RoleServices rs = new RoleServices();
            rs.EntityService = EntityServiceFactory.Create(_session);
            rs.RoleIdentifier = RoleName(companyName, dataFolderPath);
            return rs;
        }
    }
}
