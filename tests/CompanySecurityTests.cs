/*
 * Checks how the company list works with the XML security store that TestEnvironment writes. It
 * covers which folders and companies each user may see, when a folder counts as restricted, how
 * adding, renaming and removing a folder create, rename and drop its role, and how
 * AdministratorRole finds and copies administrators. Access to a folder goes through a role named
 * as the company name followed by the folder path in square brackets, which the tests build with
 * AddMember and read with Members. The current user is switched by setting UserName on the process
 * session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Sage.ActivitySecurity.STO;
using Sage.Business.AOF;
using Sage.Business.CRE.Internal;
using Sage.Business.Security;
using Xunit;

namespace Sage.Business.CRE.Tests
{
    public class CompanySecurityTests : TestEnvironment
    {
        [Fact]
        public void AccessibleListsHoldWhatTheCurrentUserMayOpen()
        {
            WriteStore(true);
            string a = Folder("a");
            string a2 = Folder("a2");
            string b = Folder("b");
            string hidden = Folder("hidden");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            Service.AddCompanyAndPath("Acme", a2, "", 0);
            Service.AddCompanyAndPath("Beta", b, "", 0);
            Service.AddCompanyAndPath("Beta", hidden, "", 0);
            CompanyListManager.HideDataFolder(hidden, true);
            // member gets the role for a only; Acme's second folder a2 has no role yet.
            AddMember("Acme [" + a + "]", "3");

            CurrentSession.UserName = "admin";
            // admin is an application administrator and sees every visible folder; the
            // IncludingHidden list adds the hidden one.
            Assert.Equal(new[] { a, a2, b }, Paths(Service.GetAllAccessibleCompaniesAndFolders()));
            Assert.Equal(new[] { a, a2, b, hidden }, Paths(Service.GetAllAccessibleCompaniesAndFoldersIncludingHidden()));
            Assert.Equal(2, Service.GetAllAccessibleCompanies().Rows.Count);

            CurrentSession.UserName = "member";
            // member sees only a, and Acme is the only company listed, so a company is listed only
            // when the user can open one of its folders.
            Assert.Equal(new[] { a }, Paths(Service.GetAllAccessibleCompaniesAndFolders()));
            Assert.Equal(new[] { a }, Paths(Service.GetAllAccessibleCompaniesAndFoldersIncludingHidden()));
            DataTable companies = Service.GetAllAccessibleCompanies();
            Assert.Single(companies.Rows);
            Assert.Equal("Acme", companies.Rows[0][Constants.CompanyName]);

            CurrentSession.UserName = "clerk";
            Assert.Empty(Service.GetAllAccessibleCompaniesAndFolders().Rows);
            Assert.Empty(Service.GetAllAccessibleCompaniesAndFoldersIncludingHidden().Rows);
            Assert.Empty(Service.GetAllAccessibleCompanies().Rows);

            // With authentication off, the current user, still clerk, sees the same lists as
            // admin.
            WriteStore(false);
            Assert.Equal(new[] { a, a2, b }, Paths(Service.GetAllAccessibleCompaniesAndFolders()));
            Assert.Equal(new[] { a, a2, b, hidden }, Paths(Service.GetAllAccessibleCompaniesAndFoldersIncludingHidden()));
            Assert.Equal(2, Service.GetAllAccessibleCompanies().Rows.Count);
        }

        [Fact]
        public void AFolderOutsideTheUsersRolesIsRestricted()
        {
            WriteStore(true);
            string a = Folder("a");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            CurrentSession.UserName = "clerk";

            // The folder is listed, but clerk is not in its role, so its status is restricted
            // rather than existing for Acme.
            Assert.Equal(CompanyManagementService.DataFolderPathStatus.ExistsButSecurityRestricted, Service.DataFolderPathPartOfCompany(a, "Acme"));
            // Adding the same folder again as clerk is refused with a plain Exception carrying the
            // security message.
            Exception refusal = Assert.Throws<Exception>(() => Service.AddCompanyAndPath("Acme", a, "", 0));
            Assert.Equal(Strings.SecurityRestrictedMessage, refusal.Message);
        }

        [Fact]
        public void AddCompanyAndPathMakesTheFoldersRoleWithTheAdministrators()
        {
            WriteStore(true);
            string a = Folder("a");
            string b = Folder("b");
            string c = Folder("c");
            // Beta's role exists beforehand and already holds user 1.
            AddMember("Beta [" + b + "]", "1");
            CompanyManagementService service = new CompanyManagementService();
            List<string> messages = new List<string>();
            service.UpdateProgress += delegate(object sender, ProgressEventArgs e)
            {
                messages.Add(e.Message);
            };

            service.AddCompanyAndPath("Acme", a, "", 0);
            // One add reports exactly these two progress messages, in this order.
            Assert.Equal(new[] { "Setting up company security", "Acquiring Connection" }, messages);
            // The new role holds the application administrator 1 and the security administrator 2.
            Assert.Equal(new[] { "1", "2" }, Members("Acme [" + a + "]"));
            service.AddCompanyAndPath("Beta", b, "", 0);
            // The existing role ends with 1 and 2, and user 1 is not added a second time.
            Assert.Equal(new[] { "1", "2" }, Members("Beta [" + b + "]"));
            // The trailing true adds the list entry but creates no role for the folder.
            service.AddCompanyAndPath("Gamma", c, "", 0, true);
            Assert.True(service.DataFolderEntryExists(c));
            Assert.Null(Members("Gamma [" + c + "]"));
        }

        [Fact]
        public void RolesFollowRenameAndGoWithTheFolder()
        {
            WriteStore(true);
            string a = Folder("a");
            Service.AddCompanyAndPath("Acme", a, "", 0);

            // The rename replaces the old role with one under the new name that has the same
            // members.
            Service.RenameCompany("Acme", "Apex", a);
            Assert.Null(Members("Acme [" + a + "]"));
            Assert.Equal(new[] { "1", "2" }, Members("Apex [" + a + "]"));
            // Removing the folder drops its role from the store.
            Service.RemoveDataFolderPath(a);
            Assert.Null(Members("Apex [" + a + "]"));
        }

        [Fact]
        public void AdministratorRoleFindsAndCopiesTheAdministrators()
        {
            WriteStore(true);
            // Members of the security administrator role count as administrators too; clerk, who
            // is in no role, does not.
            Assert.True(AdministratorRole.UserIsAdministrator("admin"));
            Assert.True(AdministratorRole.UserIsAdministrator("secadmin"));
            Assert.False(AdministratorRole.UserIsAdministrator("clerk"));

            RoleServices rs = new RoleServices();
            rs.EntityService = EntityServiceFactory.Create(CurrentSession);
            rs.RoleIdentifier = "Clerks";
            rs.CreateRole();
            // Copies the security administrators (user 2) into Clerks; the change reaches the
            // store only on Save.
            AdministratorRole.AddRoleUsersToCompanyRole(SecurityConstants.SecurityAdministratorRole, rs);
            rs.Save();
            Assert.Equal(new[] { "2" }, Members("Clerks"));
            Assert.Throws<ArgumentNullException>(() => AdministratorRole.AddRoleUsersToCompanyRole(SecurityConstants.SecurityAdministratorRole, null));

            AdministratorRole role = new AdministratorRole(CurrentSession);
            role.RefreshRole(SecurityConstants.ApplicationAdministratorRole);
            role.RefreshUser("admin");
            // Empty role or user names are rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => role.RefreshRole(""));
            Assert.Throws<ArgumentException>(() => role.RefreshUser(""));
        }
    }
}
