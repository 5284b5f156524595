/*
 * Gives each test its own temporary folder. It points the company list database and the security
 * store at files in that folder through environment variables, and redirects standard error into
 * Log so logged exceptions can be asserted on. xUnit makes a new instance for each test, so every
 * test starts with an empty list and no store file until it calls WriteStore. Dispose restores
 * standard error and deletes the folder. The helpers create folders, pull data folder paths out of
 * result tables, and read or add roles in the XML store.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sage.Business.CRE.Internal;
using Sage.Data.CRE;
using Xunit;

// The settings and the process session are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sage.Business.CRE.Tests
{
    /// <summary>
    /// Points both settings at fresh files in a temporary folder, and catches what is logged.
    /// </summary>
    public abstract class TestEnvironment : IDisposable
    {
        /// <summary>
        /// Each instance gets its own uniquely named folder, so tests never see each other's files.
        /// </summary>
        protected readonly string Root = Directory.CreateTempSubdirectory("cre-test-").FullName;
        protected readonly CompanyManagementService Service = new CompanyManagementService();
        protected readonly StringWriter Log = new StringWriter();
        /// <summary>
        /// Kept so Dispose can put standard error back after Log has replaced it.
        /// </summary>
        private readonly TextWriter _error = Console.Error;

        protected TestEnvironment()
        {
            Environment.SetEnvironmentVariable("COMPANY_LIST_DATABASE", Path.Combine(Root, "list.db"));
            Environment.SetEnvironmentVariable("SECURITY_STORE", StorePath);
            Console.SetError(Log);
        }

        private string StorePath
        {
            get { return Path.Combine(Root, "store.xml"); }
        }

        protected static CRESession CurrentSession
        {
            // A new factory is made on every read, and the tests treat what it returns as the one
            // process-wide session.
            get { return (CRESession)new CRESessionFactory().GetSession(); }
        }

        protected string Folder(string name)
        {
            // CreateDirectory also succeeds when the folder already exists, and FullName gives the
            // absolute path that the tests compare with the listed paths.
            return Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
        }

        protected static string[] Paths(DataTable table)
        {
            // Returns the DataFolderPath value of each row as a string, in row order.
            return table.Rows.Cast<DataRow>().Select(r => r[Constants.DataFolderPath].ToString()).ToArray();
        }

        /// <summary>
        /// admin is an application administrator, secadmin a security administrator, member and
        /// clerk are in no role.
        /// </summary>
        protected void WriteStore(bool authenticationRequired)
        {
            // bool.ToString gives "True" or "False", so it is lowercased to write "true" or
            // "false".
            File.WriteAllText(StorePath, "<SecurityStore AuthenticationRequired='" + authenticationRequired.ToString().ToLowerInvariant() + "'>"
                + "<User Id='1' Name='admin' /><User Id='2' Name='secadmin' /><User Id='3' Name='member' /><User Id='4' Name='clerk' />"
                + "<Role Id='1' Name='Application Administrators'><Member UserId='1' /></Role>"
                + "<Role Id='2' Name='Security Administrators'><Member UserId='2' /></Role></SecurityStore>");
        }

        /// <summary>
        /// The user ids of the role's members, or null when there is no such role.
        /// </summary>
        protected string[] Members(string roleName)
        {
            XElement role = Role(XElement.Load(StorePath), roleName);
            // Returns null when the role is missing but an empty array when the role has no
            // members, which lets the tests tell the two apart.
            return role == null ? null : role.Elements("Member").Select(m => (string)m.Attribute("UserId")).ToArray();
        }

        protected void AddMember(string roleName, string userId)
        {
            XElement store = XElement.Load(StorePath);
            if (Role(store, roleName) == null)
            {
                // A role made here uses its name as its Id as well.
                store.Add(new XElement("Role", new XAttribute("Id", roleName), new XAttribute("Name", roleName)));
            }
            // The role is looked up again because it may have just been added above.
            Role(store, roleName).Add(new XElement("Member", new XAttribute("UserId", userId)));
            store.Save(StorePath);
        }

        private static XElement Role(XElement store, string roleName)
        {
            // Returns the first role whose name matches exactly, with case counting.
            return store.Elements("Role").FirstOrDefault(r => (string)r.Attribute("Name") == roleName);
        }

        public void Dispose()
        {
            Console.SetError(_error);
            // The recursive delete removes the list database, the store and every test folder.
            Directory.Delete(Root, true);
        }
    }
}
