/*
 * Exercises IxleVik's record store through ProductManager, Product, ProductCollection and the
 * PrivaNia entry points, each test inside a fresh TempStore whose per-user folders are redirected.
 * Records are written with CreateProduct, SetAttribute and WriteProduct and then read back through
 * a new ProductManager, so the assertions see what reached the disk, while RegistrationFiles shows
 * the record file names. Two tests run the built program under mono as a separate process.
 * Register is the shared helper that RuleTests also calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace IxleVik.Tests
{
    /// <summary>
    /// IxleVik's jobs, each through the program's own classes as a caller would use them.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance per test, so every test starts with empty redirected folders;
        /// Dispose restores the variables and deletes them.
        /// </summary>
        private readonly TempStore store = new TempStore();

        public void Dispose()
        {
            store.Dispose();
        }

        [Fact]
        public void MonoRunsStartupMainToItsEnd()
        {
            // Starts the assembly that holds ProductManager, quoted so that a path with spaces
            // stays one argument.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + typeof(ProductManager).Assembly.Location + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The child process gets the temporary folders explicitly, so it uses the same store
            // the test wrote.
            psi.EnvironmentVariables["XDG_DATA_HOME"] = store.DataHome;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = store.ConfigHome;

            using (Process p = Process.Start(psi))
            {
                // Both streams are gathered so that a failing exit code is reported with
                // everything the program printed.
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "IxleVik.exe did not end");
                Assert.True(p.ExitCode == 0, "exit code " + p.ExitCode + ": " + output);
            }
        }

        [Fact]
        public void RegisteredProductIsReadBackAndUpdatedInPlace()
        {
            string root = store.MakeInstallDir("AppA");
            ProductManager manager = new ProductManager();
            Product product = manager.CreateProduct("AppA", false);
            product.SetAttribute("InstallRoot", root);
            product.SetAttribute("Version", "1.0");
            manager.WriteProduct(product);

            // A record file is named after the app id with a two-digit number, starting at 01.
            Assert.Equal(new[] { "AppA_01.appinfo" }, store.RegistrationFiles());

            // A new manager reads the disk afresh, so nothing kept by the first one can satisfy
            // the asserts.
            ProductManager reread = new ProductManager();
            Assert.Equal(1, reread.FindAllAppInstallations("AppA").Count());
            Product found = reread.FindAllAppInstallations("AppA").FirstProduct();
            Assert.Equal("AppA", found.GetAttribute("AppName"));
            Assert.Equal(root, found.GetAttribute("InstallRoot"));
            // Written as Version and read as version: attribute names match without regard to
            // case.
            Assert.Equal("1.0", found.GetAttribute("version"));

            // Same app and root from a different manager: the existing record is updated, and no
            // AppA_02 appears.
            Product again = reread.CreateProduct("AppA", false);
            again.SetAttribute("InstallRoot", root);
            again.SetAttribute("Version", "2.0");
            reread.WriteProduct(again);

            Assert.Equal(new[] { "AppA_01.appinfo" }, store.RegistrationFiles());
            ProductManager third = new ProductManager();
            Assert.Equal(1, third.FindAllAppInstallations("AppA").Count());
            Assert.Equal("2.0", third.FindInstallation("AppA", root).GetAttribute("Version"));
        }

        [Fact]
        public void FindsListsAndRemovesInstallations()
        {
            string rootA1 = store.MakeInstallDir("A2010");
            string rootA2 = store.MakeInstallDir("A2009");
            string rootB = store.MakeInstallDir("B");
            ProductManager manager = new ProductManager();
            Register(manager, "AppA", rootA1, "2010", "App A");
            Register(manager, "AppA", rootA2, "2009", "App A");
            Register(manager, "AppB", rootB, "2010", "App B");
            Register(manager, "AppC", store.MakeInstallDir("C"), "2010", null);

            manager = new ProductManager();
            // Several app ids go in one string separated by semicolons; two AppA roots plus one
            // AppB give 3.
            Assert.Equal(3, manager.FindAllAppInstallations("AppA;AppB").Count());
            Assert.Equal(1, manager.FindAllAppInstallations("AppC").Count());

            Product a2009 = manager.FindInstallation("AppA", rootA2);
            Assert.Equal("2009", a2009.GetAttribute("year"));
            // A lookup needs both the app id and the root to match; AppB was never at rootA2.
            Assert.Null(manager.FindInstallation("AppB", rootA2));

            // AppC has no MenuName; AppA's newest is 2010 although 2009 comes later in path order.
            ProductCollection menu = manager.GetMenuList();
            Assert.Equal(2, menu.Count());
            Assert.Equal(rootA1, menu.GetProduct(0).GetAttribute("InstallRoot"));
            Assert.Equal("AppB", menu.GetProduct(1).GetAttribute("AppName"));

            // Remove returns 0 here; the 2009 record, written second, was AppA_02, and its file
            // goes while AppA_01 keeps its number.
            Assert.Equal(0, manager.Remove(a2009));
            Assert.Null(manager.FindInstallation("AppA", rootA2));
            Assert.Equal(new[] { "AppA_01.appinfo", "AppB_01.appinfo", "AppC_01.appinfo" }, store.RegistrationFiles());
            Assert.Equal(1, new ProductManager().FindAllAppInstallations("AppA").Count());
        }

        [Fact]
        public void PrivaNiaInstallsAndUninstallsAsAnInstallerCallsIt()
        {
            string installDir = store.MakeInstallDir("Product X");

            // InstallProduct reports success as the string "0" and failure as a message text.
            Assert.Equal("0", PrivaNia.PrivaNia.InstallProduct("ProdX", "Product X", "prodx.exe", installDir, "0"));
            Product installed = new ProductManager().FindInstallation("ProdX", installDir);
            Assert.Equal("Product X", installed.GetAttribute("Name"));
            Assert.Equal("prodx.exe", installed.GetAttribute("CmdLine"));

            // A root folder that does not exist is refused with the same message as a product that
            // has no InstallRoot at all.
            string missing = Path.Combine(store.Root, "not-there");
            Assert.Equal("Unable to write a product that does not have an 'InstallRoot' attribute defined.",
                PrivaNia.PrivaNia.InstallProduct("ProdY", "Product Y", "prody.exe", missing, "0"));

            Assert.Equal("0", PrivaNia.PrivaNia.UninstallProduct("ProdX", "Product X", "0"));
            Assert.Equal(0, new ProductManager().FindAllAppInstallations("ProdX;ProdY").Count());
            Assert.Empty(store.RegistrationFiles());
        }

        [Fact]
        public void MonoRunsStartupMainToItsEndWithARegistrationInTheStore()
        {
            // Runs the program again, this time with a store that already holds one record.
            Register(new ProductManager(), "AppA", store.MakeInstallDir("AppA"), "2010", null);
            MonoRunsStartupMainToItsEnd();
        }

        [Fact]
        public void InstallRootLongerThan255CharactersIsKeptAndFoundAgain()
        {
            // Three 100-character segments under the temporary install folder make a path well
            // over 255 characters.
            string root = store.MakeInstallDir(Path.Combine(new string('a', 100), new string('b', 100), new string('c', 100)));
            ProductManager manager = new ProductManager();
            Register(manager, "AppL", root, "2010", null);
            // The second write with the same root updates the one record, so year reads 2011
            // afterwards.
            Register(manager, "AppL", root, "2011", null);

            Assert.Equal(new[] { "AppL_01.appinfo" }, store.RegistrationFiles());
            Product found = new ProductManager().FindInstallation("AppL", root);
            Assert.Equal(root, found.GetAttribute("InstallRoot"));
            Assert.Equal("2011", found.GetAttribute("year"));
        }

        /// <summary>
        /// Writes one record per call; MenuName is always set together with CmdLine, since a
        /// MenuName with an empty CmdLine is refused.
        /// </summary>
        internal static void Register(ProductManager manager, string app, string root, string year, string menuName)
        {
            Product product = manager.CreateProduct(app, false);
            product.SetAttribute("InstallRoot", root);
            product.SetAttribute("year", year);
            if (menuName != null)
            {
                product.SetAttribute("MenuName", menuName);
                product.SetAttribute("CmdLine", app + ".exe");
            }
            manager.WriteProduct(product);
        }
    }
}
