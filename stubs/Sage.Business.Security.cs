// Stand-in for the security service (Sage.Business.Security), which can't be had here. Users, roles,
// role members and whether authentication is required are kept in one XML file, named by the
// environment variable SECURITY_STORE and read each time it is used; unset or missing, the store is
// empty and requires no authentication. Changes are saved back to that file.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sage.Business.AOF;

namespace Sage.Business.Security
{
    internal class SecurityStore : IEntityService
    {
        private string _path;

        internal XElement Root { get; private set; }

        internal static SecurityStore Load()
        {
            SecurityStore store = new SecurityStore();
            store._path = Environment.GetEnvironmentVariable("SECURITY_STORE");
            bool exists = !string.IsNullOrEmpty(store._path) && File.Exists(store._path);
            store.Root = exists ? XElement.Load(store._path) : new XElement("SecurityStore");
            return store;
        }

        internal void Save()
        {
            if (!string.IsNullOrEmpty(_path))
            {
                Root.Save(_path);
            }
        }

        /// <summary>
        /// The User or Role element of that name, compared case-insensitively, or null.
        /// </summary>
        internal XElement Find(string kind, string name)
        {
            return Root.Elements(kind).FirstOrDefault(e => string.Equals((string)e.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase));
        }

        internal static string IdOf(XElement element)
        {
            return element == null ? "" : (string)element.Attribute("Id");
        }

        internal bool HasMember(string roleId, string userId)
        {
            return Root.Elements("Role").Any(r => (string)r.Attribute("Id") == roleId
                && r.Elements("Member").Any(m => (string)m.Attribute("UserId") == userId));
        }
    }

    public class PasswordAuthentication
    {
        public bool AuthenticationRequired()
        {
            return (bool?)SecurityStore.Load().Root.Attribute("AuthenticationRequired") ?? false;
        }
    }

    public static class SecurityServices
    {
        public static bool UserIsRoleMember(string userName, string roleName)
        {
            SecurityStore store = SecurityStore.Load();
            return store.HasMember(SecurityStore.IdOf(store.Find("Role", roleName)), SecurityStore.IdOf(store.Find("User", userName)));
        }
    }

    public class UserClass
    {
        public string UserName { get; set; }

        public string LinkedDatabaseUser { get; set; }

        public static string GetIdFromName(IEntityService entityService, string userName)
        {
            return SecurityStore.IdOf(((SecurityStore)entityService).Find("User", userName));
        }

        /// <summary>
        /// Takes the values of a row of UserServices.GetUsers.
        /// </summary>
        public void LoadValues(DataRow row)
        {
            UserName = row["UserName"].ToString();
            LinkedDatabaseUser = row["LinkedDatabaseUser"].ToString();
        }
    }

    public class UserServices
    {
        public IEntityService EntityService { get; set; }

        /// <summary>
        /// The name of the user that RetrieveUser looks for.
        /// </summary>
        public string UserIdentifier { get; set; }

        /// <summary>
        /// The user that RetrieveUser found, or null.
        /// </summary>
        public UserClass CachedUserClass { get; private set; }

        public void RetrieveUser()
        {
            CachedUserClass = null;
            foreach (DataRow row in GetUsers(EntityService).Rows)
            {
                if (string.Equals(row["UserName"].ToString(), UserIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    CachedUserClass = new UserClass();
                    CachedUserClass.LoadValues(row);
                }
            }
        }

        /// <summary>
        /// A table of the users: UserId, UserName and LinkedDatabaseUser.
        /// </summary>
        public static DataTable GetUsers(IEntityService entityService)
        {
            DataTable users = new DataTable();
            users.Columns.Add("UserId");
            users.Columns.Add("UserName");
            users.Columns.Add("LinkedDatabaseUser");
            foreach (XElement user in ((SecurityStore)entityService).Root.Elements("User"))
            {
                users.Rows.Add((string)user.Attribute("Id"), (string)user.Attribute("Name"), (string)user.Attribute("LinkedDatabaseUser"));
            }
            return users;
        }
    }

    public static class RoleClass
    {
        public static string GetIdFromName(IEntityService entityService, string roleName)
        {
            return SecurityStore.IdOf(((SecurityStore)entityService).Find("Role", roleName));
        }
    }

    /// <summary>
    /// The members of the roles: a role is the parent, a user the child.
    /// </summary>
    public class RoleUserRelationClass
    {
        private SecurityStore _store;

        public void SetEntityService(IEntityService entityService)
        {
            _store = (SecurityStore)entityService;
        }

        /// <summary>
        /// A table of the role's members: RoleId and UserId.
        /// </summary>
        public DataTable GetAssociations(string roleId)
        {
            DataTable associations = new DataTable();
            associations.Columns.Add("RoleId");
            associations.Columns.Add(ChildColumnName());
            foreach (XElement role in _store.Root.Elements("Role").Where(r => (string)r.Attribute("Id") == roleId))
            {
                foreach (XElement member in role.Elements("Member"))
                {
                    associations.Rows.Add(roleId, (string)member.Attribute("UserId"));
                }
            }
            return associations;
        }

        public string ChildColumnName()
        {
            return "UserId";
        }

        public bool AssociationExists(string roleId, string userId)
        {
            return _store.HasMember(roleId, userId);
        }
    }

    /// <summary>
    /// The members of the role that a RoleServices holds.
    /// </summary>
    public class RoleUserRelations
    {
        private XElement _role;

        internal RoleUserRelations(XElement role)
        {
            _role = role;
        }

        public bool AssociationExistsById(string userId)
        {
            return _role.Elements("Member").Any(m => (string)m.Attribute("UserId") == userId);
        }

        public void AddAssociationById(string userId)
        {
            _role.Add(new XElement("Member", new XAttribute("UserId", userId)));
        }
    }

    /// <summary>
    /// Loads, creates, renames and deletes the role named RoleIdentifier; Save writes the changes.
    /// </summary>
    public class RoleServices
    {
        private XElement _role;

        public IEntityService EntityService { get; set; }

        public string RoleIdentifier { get; set; }

        /// <summary>
        /// The members of the retrieved or created role.
        /// </summary>
        public RoleUserRelations RoleUsersRelations { get; private set; }

        /// <summary>
        /// Loads the role; false when there is none of that name.
        /// </summary>
        public bool RetrieveRole()
        {
            SetRole(((SecurityStore)EntityService).Find("Role", RoleIdentifier));
            return _role != null;
        }

        public void CreateRole()
        {
            SetRole(new XElement("Role", new XAttribute("Id", Guid.NewGuid().ToString("N")), new XAttribute("Name", RoleIdentifier)));
            ((SecurityStore)EntityService).Root.Add(_role);
        }

        public void RenameRole(string newName)
        {
            _role.SetAttributeValue("Name", newName);
            RoleIdentifier = newName;
        }

        public void DeleteRole()
        {
            _role.Remove();
            SetRole(null);
        }

        public void Save()
        {
            ((SecurityStore)EntityService).Save();
        }

        private void SetRole(XElement role)
        {
            _role = role;
            RoleUsersRelations = role == null ? null : new RoleUserRelations(role);
        }
    }
}
