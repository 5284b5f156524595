/*
 * Checks the company list kept in the temporary list database. It covers which folders each
 * listing returns, the lookups by company name and by folder path, and how adding, renaming,
 * describing, hiding, restoring and removing entries change the list. Each test registers
 * companies with AddCompanyAndPath, then sets up its case by hiding entries directly through
 * CompanyListManager.HideDataFolder or by deleting folders from disk. Failures are checked both by
 * the exception thrown and by the exception type written to Log.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Sage.Business.CRE.Internal;
using Xunit;
using Status = Sage.Business.CRE.CompanyManagementService.DataFolderPathStatus;

namespace Sage.Business.CRE.Tests
{
    public class CompanyListTests : TestEnvironment
    {
        [Fact]
        public void ListsHoldVisibleFoldersAndTheValidOnesThoseOnDisk()
        {
            string acme = Folder("acme");
            string gone = Folder("gone");
            string hidden = Folder("hidden");
            // Type 1 and the description are read back from the first row below.
            Service.AddCompanyAndPath("Acme", acme, "Acme's books", 1);
            Service.AddCompanyAndPath("Gone", gone, "", 0);
            // A second folder for Acme, hidden so that it drops out of GetAllCompaniesAndFolders.
            Service.AddCompanyAndPath("Acme", hidden, "", 0);
            CompanyListManager.HideDataFolder(hidden, true);
            // The entry for gone stays listed, but the folder is no longer on disk.
            Directory.Delete(gone);

            DataTable folders = Service.GetAllCompaniesAndFolders();
            // The hidden folder is left out, while the one missing from disk is still listed.
            Assert.Equal(new[] { acme, gone }, Paths(folders));
            CompanyAndFolderClass first = new CompanyAndFolderClass(folders.Rows[0]);
            // The type comes back as the int 1, and Hide is false for a visible row.
            Assert.Equal(new object[] { "Acme", "Acme's books", 1, false }, new object[] { first.CompanyName, first.DataFolderDescription, first.DataFolderType, first.Hide });
            // Each company appears once, even though Acme has two folders.
            Assert.Equal(new[] { "Acme", "Gone" }, Service.GetAllCompanies().Rows.Cast<DataRow>().Select(r => new CompanyClass(r).CompanyName));
            // A valid folder must be both visible and present on disk, so only acme remains.
            Assert.Equal(new[] { acme }, Paths(Service.GetValidCompaniesandFolders()));
        }

        [Fact]
        public void LookupsFindCompaniesAndFolders()
        {
            string a1 = Folder("a1");
            string a2 = Folder("a2");
            string b = Folder("b");
            Service.AddCompanyAndPath("Acme", a1, "", 0);
            Service.AddCompanyAndPath("Beta", b, "", 0);

            // Company names match without regard to case.
            Assert.True(Service.CompanyExists("ACME"));
            Assert.False(Service.CompanyExists("Zeta"));
            // Lookups for an unknown company or an unlisted folder return an empty string rather
            // than throwing.
            Assert.Equal("", Service.GetCompanyId("Zeta"));
            Assert.NotEqual(Service.GetPathId(a1), Service.GetPathId(b));
            // a2 exists on disk but is not listed yet, so it has no id.
            Assert.Equal("", Service.GetPathId(a2));
            Assert.Equal("Acme", Service.CompanyNameForDataFolderPath(a1));
            Assert.Equal("", Service.CompanyNameForDataFolderPath(a2));
            Assert.True(Service.DataFolderEntryExists(a1));
            Assert.False(Service.DataFolderEntryExists(a2));
            Assert.True(Service.CompanyAndFolderExistsInCompanySelector("Acme", a1));
            Assert.False(Service.CompanyAndFolderExistsInCompanySelector("Beta", a1));
            Assert.Equal(a1, Service.DataFolderPathForCompany("Acme"));
            Assert.Equal(new[] { a1 }, Service.DataFolderPathsForCompany("Acme").Cast<string>());
            Assert.Empty(Service.DataFolderPathsForCompany("Zeta"));
            Assert.False(Service.CompanyHasMultipleDataFolders("Acme"));

            Service.AddCompanyAndPath("Acme", a2, "", 0);
            // Once Acme has a second folder, the single-path lookup returns an empty string, while
            // the plural lookup below returns both folders in the order they were added.
            Assert.Equal("", Service.DataFolderPathForCompany("Acme"));
            Assert.Equal(new[] { a1, a2 }, Service.DataFolderPathsForCompany("Acme").Cast<string>());
            Assert.True(Service.CompanyHasMultipleDataFolders("Acme"));

            // Hiding Beta's only folder leaves it with no visible paths, so Beta counts as hidden;
            // the check with "beta" shows that this lookup also ignores case.
            CompanyListManager.HideDataFolder(b, true);
            Assert.True(Service.CompanyHasVisiblePaths(Service.GetCompanyId("Acme")));
            Assert.False(Service.CompanyHasVisiblePaths(Service.GetCompanyId("Beta")));
            Assert.False(Service.IsCompanyHidden("Acme"));
            Assert.True(Service.IsCompanyHidden("beta"));
        }

        [Fact]
        public void DataFolderPathPartOfCompanyTellsWhoseFolderItIs()
        {
            string a = Folder("a");
            string b = Folder("b");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            Service.AddCompanyAndPath("Beta", b, "", 0);

            // c is on disk but not listed, b is listed for Beta, and a is listed for Acme, so each
            // call yields a different status.
            Assert.Equal(Status.DoesNotExists, Service.DataFolderPathPartOfCompany(Folder("c"), "Acme"));
            Assert.Equal(Status.ExistsButNotForGivenCompany, Service.DataFolderPathPartOfCompany(b, "Acme"));
            Assert.Equal(Status.ExistsForGivenCompany, Service.DataFolderPathPartOfCompany(a, "Acme"));
            CompanyListManager.HideDataFolder(a, true);
            Assert.Equal(Status.ExistsForGivenCompanyButHidden, Service.DataFolderPathPartOfCompany(a, "Acme"));
        }

        [Fact]
        public void AddCompanyAndPathAddsEachFolderOnceAndRestoresHiddenOnes()
        {
            string a1 = Folder("a1");
            string a2 = Folder("a2");
            // The trailing separator is expected to be dropped, because the listing below returns
            // a1 without it.
            Service.AddCompanyAndPath("Acme", a1 + Path.DirectorySeparatorChar, "first", 0);
            Service.AddCompanyAndPath("Acme", a2, "second", 0);
            // Adding a listed folder again adds no row and keeps the description "first".
            Service.AddCompanyAndPath("Acme", a1, "again", 0);
            CompanyListManager.HideDataFolder(a2, true);
            // Adding a hidden folder again makes it visible but keeps its old description
            // "second".
            Service.AddCompanyAndPath("Acme", a2, "restored", 0);

            DataTable folders = Service.GetAllCompaniesAndFolders();
            Assert.Equal(new[] { a1, a2 }, Paths(folders));
            Assert.Equal(new[] { "first", "second" }, folders.Rows.Cast<DataRow>().Select(r => r[Constants.DataFolderDescription]));
            Assert.Single(Service.GetAllCompanies().Rows);
        }

        [Fact]
        public void RenameCompanyRenamesTheFoldersOwnerOnly()
        {
            string a = Folder("a");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            Service.AddCompanyAndPath("Beta", Folder("b"), "", 0);

            Service.RenameCompany("Acme", "Apex", a);
            Assert.Equal("Apex", Service.CompanyNameForDataFolderPath(a));

            // Beta does not own folder a, so the rename fails with a CompanyException that names
            // both companies, a CompanyDatabaseException is logged, and Beta keeps its name.
            CompanyException failure = Assert.Throws<CompanyException>(() => Service.RenameCompany("Beta", "Gamma", a));
            Assert.Contains("'Beta'", failure.Message);
            Assert.Contains("'Gamma'", failure.Message);
            Assert.Contains(nameof(CompanyDatabaseException), Log.ToString());
            Assert.True(Service.CompanyExists("Beta"));
        }

        [Fact]
        public void UpdateDataFolderDescriptionChangesAListedFolderOnly()
        {
            string a = Folder("a");
            Service.AddCompanyAndPath("Acme", a, "old", 0);

            Service.UpdateDataFolderDescription("Acme", a, "new");
            Assert.Equal("new", new CompanyAndFolderClass(Service.GetAllCompaniesAndFolders().Rows[0]).DataFolderDescription);

            // Assert.Throws matches the exact type, so the failure must be a plain Exception; its
            // message carries the new description for the unlisted folder.
            Exception failure = Assert.Throws<Exception>(() => Service.UpdateDataFolderDescription("Acme", Folder("x"), "lost"));
            Assert.Contains("'lost'", failure.Message);
            Assert.Contains(nameof(CompanyDatabaseException), Log.ToString());
        }

        [Fact]
        public void RestoreShowsAHiddenFolderAndRemoveDeletesIt()
        {
            string a = Folder("a");
            Service.AddCompanyAndPath("Acme", a, "", 0);
            CompanyListManager.HideDataFolder(a, true);

            // Restoring clears the hidden flag, so the folder is listed again; removing it
            // afterwards deletes the entry altogether.
            Service.RestoreDataFolderPath(a);
            Assert.Equal(new[] { a }, Paths(Service.GetAllCompaniesAndFolders()));
            Service.RemoveDataFolderPath(a);
            Assert.False(Service.DataFolderEntryExists(a));
        }
    }
}
