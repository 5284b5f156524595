/*
 * Answers and maintains membership in the application and security administrator roles. A static
 * check asks SecurityServices whether a user belongs to either role, and static helpers copy every
 * user of a named role into the role-user relation held by a RoleServices instance. Instance
 * methods build a fresh entity service from the ISession given to the constructor, resolve role
 * and user names to ids and look up role-user associations. RefreshRole walks every user row only
 * when it is given one of the two administrator role names.
 */
using System.Data;
using Sage.AOF;
using Sage.Business.AOF;
using Sage.Business.Security;
using Sage.Diagnostics;

namespace Sage.Business.CRE
{
    /// <summary>
    /// Handles the application and security administrator roles.
    /// </summary>
    public class AdministratorRole
    {
        /// <summary>
        /// Set only by the constructor; every instance method builds its entity service from it.
        /// </summary>
        private ISession _iSession;

        /// <summary>
        /// Read from SecurityConstants on every access; RoleClass.GetIdFromName turns this name
        /// into the role id used for association lookups.
        /// </summary>
        internal static string ApplicationAdministratorRoleName
        {
            get { return Sage.ActivitySecurity.STO.SecurityConstants.ApplicationAdministratorRole; }
        }

        internal static string SecurityAdministratorRoleName
        {
            get { return Sage.ActivitySecurity.STO.SecurityConstants.SecurityAdministratorRole; }
        }

        /// <summary>
        /// Loads the user record through UserServices and returns its linked database user, or an
        /// empty string when RetrieveUser left no cached user.
        /// </summary>
        private string SageUserToDatabaseUser(string sUserName)
        {
            UserServices userServices = new UserServices();
            userServices.EntityService = EntityServiceFactory.Create(_iSession);
            userServices.UserIdentifier = sUserName;
            userServices.RetrieveUser();
            if (userServices.CachedUserClass != null)
            {
                return userServices.CachedUserClass.LinkedDatabaseUser;
            }
            return "";
        }

        public AdministratorRole(ISession iSession)
        {
            _iSession = iSession;
        }

        /// <summary>
        /// True when the user belongs to either administrator role; the security administrator
        /// check runs only if the application administrator check returns false.
        /// </summary>
        public static bool UserIsAdministrator(string sUserName)
        {
            return SecurityServices.UserIsRoleMember(sUserName, ApplicationAdministratorRoleName)
                || SecurityServices.UserIsRoleMember(sUserName, SecurityAdministratorRoleName);
        }

        /// <summary>
        /// Application administrators are copied first, then security administrators; a user in
        /// both roles ends up in the relation once, because each add is guarded by an existence
        /// check.
        /// </summary>
        public static void AddAdministratorRoleUsersToCompanyRole(RoleServices rs)
        {
            AddRoleUsersToCompanyRole(ApplicationAdministratorRoleName, rs);
            AddRoleUsersToCompanyRole(SecurityAdministratorRoleName, rs);
        }

        /// <summary>
        /// Reads the named role's user associations by role id and adds each user id to
        /// rs.RoleUsersRelations unless it is already there, so repeated calls create no
        /// duplicates. Both rs and its entity service are validated first because the relation and
        /// the id lookup both depend on that entity service.
        /// </summary>
        public static void AddRoleUsersToCompanyRole(string sRoleName, RoleServices rs)
        {
            ArgumentValidator.ValidateNonNullReference(rs, "role services", "AddRoleUsersToCompanyRole");
            ArgumentValidator.ValidateNonNullReference(rs.EntityService, "entity service", "AddRoleUsersToCompanyRole");

            RoleUserRelationClass relation = new RoleUserRelationClass();
            relation.SetEntityService(rs.EntityService);
            DataTable associations = relation.GetAssociations(RoleClass.GetIdFromName(rs.EntityService, sRoleName));
            // The user id sits in the relation's child column, whose name is asked from the
            // relation rather than written here.
            string childColumn = relation.ChildColumnName();
            string userId;
            foreach (DataRow row in associations.Rows)
            {
                userId = row[childColumn].ToString();
                if (!rs.RoleUsersRelations.AssociationExistsById(userId))
                {
                    rs.RoleUsersRelations.AddAssociationById(userId);
                }
            }
        }

        /// <summary>
        /// Rejects an empty user name, resolves both administrator role ids and the user id through
        /// a new entity service, then looks up the user's association with the application
        /// administrator role and, only when that is absent, with the security administrator role.
        /// </summary>
        public void RefreshUser(string sUserName)
        {
            ArgumentValidator.ValidateNonEmptyString(sUserName, "user name", "ApplicationAdministratorRole");
            IEntityService entityService = EntityServiceFactory.Create(_iSession);
            RoleUserRelationClass relation = new RoleUserRelationClass();
            relation.SetEntityService(entityService);
            string applicationAdminRoleId = RoleClass.GetIdFromName(entityService, ApplicationAdministratorRoleName);
            string securityAdminRoleId = RoleClass.GetIdFromName(entityService, SecurityAdministratorRoleName);
            string userId = UserClass.GetIdFromName(entityService, sUserName);
            if (!relation.AssociationExists(applicationAdminRoleId, userId))
            {
                relation.AssociationExists(securityAdminRoleId, userId);
            }
        }

        public void RefreshRole(string sRoleName)
        {
            ArgumentValidator.ValidateNonEmptyString(sRoleName, "role name", "ApplicationAdministratorRole");
            // Names are compared case-sensitively with Equals; any other role name returns without
            // work. For an administrator role, each user row is loaded into a UserClass and passed
            // by name to RefreshUser.
            if (sRoleName.Equals(ApplicationAdministratorRoleName) || sRoleName.Equals(SecurityAdministratorRoleName))
            {
                DataTable users = UserServices.GetUsers(EntityServiceFactory.Create(_iSession));
                UserClass user;
                foreach (DataRow row in users.Rows)
                {
                    user = new UserClass();
                    user.LoadValues(row);
                    RefreshUser(user.UserName);
                }
            }
        }
    }
}
