/*
 * Exercises how the company management service publishes a company connection into the process
 * session and then validates it. Each test first registers companies with AddCompanyAndPath,
 * because the ids expected in the session are the ones GetCompanyId and GetPathId return for those
 * names. The session is then read back through CurrentSession. The first test keeps one session
 * object across two publishes and expects both publishes to show up on that same instance.
 */
using System.IO;
using Microsoft.Data.Sqlite;
using Sage.Data.CRE;
using Xunit;

namespace Sage.Business.CRE.Tests
{
    public class CompanyConnectionTests : TestEnvironment
    {
        [Fact]
        public void PublishCompanyConnectionFillsTheProcessSession()
        {
            // Authentication is switched on so the accessible lists below depend on the published
            // user: admin sees both folders, and clerk, who is in no role, sees none.
            WriteStore(true);
            string a = Folder("a");
            string b = Folder("b");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            Service.AddCompanyAndPath("Beta", b, "", 0);

            Service.PublishCompanyConnection("Acme", a, "admin", "secret");
            CRESession session = CurrentSession;
            // The session is expected to hold the credentials, the names and the two ids looked up
            // from the company list.
            Assert.Equal(new[] { "admin", "secret", "Acme", a, Service.GetCompanyId("Acme"), Service.GetPathId(a) },
                new[] { session.UserName, session.Password, session.Company, session.CompanyDataFolder, session.CompanyId, session.CompanyDataFolderId });
            Assert.Equal(new[] { a, b }, Paths(new CompanyManagementService().GetAllAccessibleCompaniesAndFolders()));

            // The session fetched above is checked again, so this publish is expected to overwrite
            // that same object.
            Service.PublishCompanyConnection("Beta", b, "clerk", "");
            // The connection string comes out as the data folder path itself.
            Assert.Equal(new[] { Service.GetCompanyId("Beta"), Service.GetPathId(b), b },
                new[] { session.CompanyId, session.CompanyDataFolderId, session.CompanyConnection });
            Assert.Empty(new CompanyManagementService().GetAllAccessibleCompaniesAndFolders().Rows);
        }

        [Fact]
        public void PublishingAnUnreachableCompanyFailsOnlyWhenValidated()
        {
            string a = Folder("a");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            // The list entry stays, but the folder is no longer on disk.
            Directory.Delete(a);

            // With the default validation, publishing throws and the exception is also logged to
            // standard error, which Log captures.
            ConnectionException failure = Assert.Throws<ConnectionException>(() => Service.PublishCompanyConnection("Acme", a, "admin", ""));
            Assert.Equal("Can't connect to company's data folder", failure.Message);
            Assert.Contains(nameof(ConnectionException), Log.ToString());
            // Zeta is not in the list, so publishing it fails even though its folder exists.
            Assert.Throws<ConnectionException>(() => Service.PublishCompanyConnection("Zeta", Folder("z"), "admin", ""));
            // The trailing false skips validation, so nothing throws, and the unlisted company
            // leaves CompanyId empty rather than null.
            Service.PublishCompanyConnection("Zeta", a, "admin", "", false);
            Assert.Equal("", CurrentSession.CompanyId);
        }

        [Fact]
        public void ValidateCompanyConnectionsOpensEachConnection()
        {
            string a = Folder("a");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            Service.PublishCompanyConnection("Acme", a, "admin", "", false);
            CRESession session = CurrentSession;

            Service.ValidateCompanyConnections(session);
            // The database file sits in a folder that does not exist, so opening it fails and the
            // SqliteException is expected as the inner exception.
            session.SystemConnection = new SqliteConnection("Data Source=" + Path.Combine(Root, "missing", "system.db"));
            ConnectionException failure = Assert.Throws<ConnectionException>(() => Service.ValidateCompanyConnections(session));
            Assert.IsType<SqliteException>(failure.InnerException);
        }
    }
}
