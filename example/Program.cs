/*
 * Runs the company list and its security roles end to end against throwaway files. It points both
 * stores at a new temporary folder and adds two companies. It publishes Northwind's connection for
 * an administrator and for a plain user, listing what is accessible after each. It then renames
 * Contoso, changes Northwind's description and removes Contoso's folder, lists what remains, and
 * deletes the folder.
 */
using System;
using System.Data;
using System.IO;
using Sage.Business.CRE;

namespace Example
{
    /// <summary>
    /// Lists two companies in a fresh temporary folder, looks at them as the administrator and as a
    /// plain user of the sample security store, then renames, describes and removes.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // A fresh GUID-named folder keeps runs apart, so the list database and the store never
            // carry entries from an earlier run.
            string folder = Path.Combine(Path.GetTempPath(), "cre-example-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Set before any call below, because CompanyListManager reads COMPANY_LIST_DATABASE on
            // every connection and the security store reads SECURITY_STORE on every load.
            Environment.SetEnvironmentVariable("COMPANY_LIST_DATABASE", Path.Combine(folder, "CompanyList.db"));
            Environment.SetEnvironmentVariable("SECURITY_STORE", Path.Combine(folder, "SecurityStore.xml"));
            // File.Copy throws when the target exists; the folder was just created, so it can't.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "SampleSecurityStore.xml"), Path.Combine(folder, "SecurityStore.xml"));
            string northwind = Directory.CreateDirectory(Path.Combine(folder, "Northwind")).FullName;
            string contoso = Directory.CreateDirectory(Path.Combine(folder, "Contoso")).FullName;

            CompanyManagementService service = new CompanyManagementService();
            service.UpdateProgress += delegate(object sender, ProgressEventArgs e)
            {
                Console.WriteLine("  progress: " + e.Message);
            };
            Console.WriteLine("Adding Northwind and Contoso");
            service.AddCompanyAndPath("Northwind", northwind, "Northwind's books", 0);
            service.AddCompanyAndPath("Contoso", contoso, "Contoso's books", 0);

            foreach (string user in new string[] { "admin", "clerk" })
            {
                service.PublishCompanyConnection("Northwind", northwind, user, "");
                Console.WriteLine("Companies that " + user + " may open:");
                Print(service.GetAllAccessibleCompaniesAndFolders());
            }

            service.RenameCompany("Contoso", "Contoso Ltd", contoso);
            Console.WriteLine("Renamed Contoso; its folder belongs to " + service.CompanyNameForDataFolderPath(contoso));
            service.UpdateDataFolderDescription("Northwind", northwind, "Northwind's ledgers");
            service.RemoveDataFolderPath(contoso);
            Console.WriteLine("Changed Northwind's description and removed Contoso's folder; the list:");
            Print(service.GetAllCompaniesAndFolders());
            // The recursive delete takes the list database, the store copy and both company
            // folders with it.
            Directory.Delete(folder, true);
        }

        private static void Print(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                CompanyAndFolderClass entry = new CompanyAndFolderClass(row);
                Console.WriteLine("  " + entry.CompanyName + " | " + entry.DataFolderPath + " | " + entry.DataFolderDescription);
            }
        }
    }
}
