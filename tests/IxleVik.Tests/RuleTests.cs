/*
 * Checks the rules beneath the jobs in JobTests, each in its own TempStore: how record files are
 * numbered, when a write updates instead of adding, that an empty value does not cut a record
 * short, which products WriteProduct refuses, and how PrivaNia's reinstall and uninstall choose
 * records. Results are read through a new ProductManager or through the store's file list.
 */
using System;
using System.IO;
using Xunit;

namespace IxleVik.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: record file names, updates in place, what is read back,
    /// what may not be written, and which records PrivaNia replaces or removes.
    /// </summary>
    public class RuleTests : IDisposable
    {
        private readonly TempStore store = new TempStore();

        public void Dispose()
        {
            store.Dispose();
        }

        [Fact]
        public void SameAppAndRootWrittenTwiceByOneManagerStaysOneRecord()
        {
            string root = store.MakeInstallDir("AppA");
            ProductManager manager = new ProductManager();
            Product first = manager.CreateProduct("AppA", false);
            first.SetAttribute("InstallRoot", root);
            first.SetAttribute("Version", "1.0");
            manager.WriteProduct(first);

            // Same manager, same app and root, but a new Product: still one record, now holding
            // 2.0.
            Product second = manager.CreateProduct("AppA", false);
            second.SetAttribute("InstallRoot", root);
            second.SetAttribute("Version", "2.0");
            manager.WriteProduct(second);

            Assert.Equal(new[] { "AppA_01.appinfo" }, store.RegistrationFiles());
            ProductCollection found = new ProductManager().FindAllAppInstallations("AppA");
            Assert.Equal(1, found.Count());
            Assert.Equal("2.0", found.FirstProduct().GetAttribute("Version"));
        }

        [Fact]
        public void AppWhoseIdBeginsAnotherAppsIdGetsItsOwnNumbers()
        {
            ProductManager manager = new ProductManager();
            JobTests.Register(manager, "Tax2019", store.MakeInstallDir("T2019"), "2019", null);
            JobTests.Register(manager, "Tax", store.MakeInstallDir("T1"), "2020", null);
            JobTests.Register(manager, "Tax", store.MakeInstallDir("T2"), "2021", null);

            // Ordinal sort puts Tax2019_01 before Tax_01 because '2' sorts before '_'; Tax numbers
            // from 01, undisturbed by a file whose name also starts with Tax.
            Assert.Equal(new[] { "Tax2019_01.appinfo", "Tax_01.appinfo", "Tax_02.appinfo" }, store.RegistrationFiles());
        }

        [Fact]
        public void EmptyValueKeepsTheAttributesWrittenAfterIt()
        {
            string installDir = store.MakeInstallDir("NoName");
            // An empty Name is written and read back as an empty string, with the attributes after
            // it intact.
            Assert.Equal("0", PrivaNia.PrivaNia.InstallProduct("ProdE", "", "prode.exe", installDir, "0"));

            Product read = new ProductManager().FindAllAppInstallations("ProdE").FirstProduct();
            Assert.Equal("", read.GetAttribute("Name"));
            Assert.Equal(installDir, read.GetAttribute("InstallRoot"));
            Assert.Equal("prode.exe", read.GetAttribute("CmdLine"));

            // A record read back without its InstallRoot would stop every later install.
            Assert.Equal("0", PrivaNia.PrivaNia.InstallProduct("ProdF", "Product F", "prodf.exe", store.MakeInstallDir("F"), "0"));
        }

        [Fact]
        public void ProductThatMayNotBeWrittenLeavesTheStoreUnchanged()
        {
            ProductManager manager = new ProductManager();
            Product noRoot = manager.CreateProduct("AppA", false);
            noRoot.SetAttribute("Version", "1.0");
            // A product without InstallRoot is not written, and WriteProduct returns 0 instead of
            // throwing.
            Assert.Equal(0, manager.WriteProduct(noRoot));

            Product menuWithoutCommand = manager.CreateProduct("AppB", false);
            menuWithoutCommand.SetAttribute("InstallRoot", store.MakeInstallDir("B"));
            menuWithoutCommand.SetAttribute("MenuName", "App B");
            menuWithoutCommand.SetAttribute("CmdLine", "");
            // A MenuName with an empty CmdLine throws instead, with this exact message.
            Exception refused = Assert.ThrowsAny<Exception>(() => manager.WriteProduct(menuWithoutCommand));
            Assert.Equal("All required Attributes for the MenuItem are not defined.", refused.Message);

            // Neither refusal left a file or a record behind.
            Assert.Empty(store.RegistrationFiles());
            Assert.Equal(0, new ProductManager().FindAllAppInstallations("AppA;AppB").Count());
        }

        [Fact]
        public void PrivaNiaReinstallUpdatesAndUninstallRemovesOnlyTheSameName()
        {
            string dir1 = store.MakeInstallDir("X1");
            string dir2 = store.MakeInstallDir("X2");
            Assert.Equal("0", PrivaNia.PrivaNia.InstallProduct("ProdX", "Product X", "old.exe", dir1, "0"));
            // Same id and same folder: the record is updated in place, which the later CmdLine of
            // new.exe shows.
            Assert.Equal("0", PrivaNia.PrivaNia.InstallProduct("ProdX", "Product X", "new.exe", dir1, "0"));
            // A second folder adds ProdX_02.
            Assert.Equal("0", PrivaNia.PrivaNia.InstallProduct("ProdX", "Product X", "new.exe", dir2, "0"));

            Assert.Equal(new[] { "ProdX_01.appinfo", "ProdX_02.appinfo" }, store.RegistrationFiles());
            Assert.Equal("new.exe", new ProductManager().FindInstallation("ProdX", dir1).GetAttribute("CmdLine"));

            // Uninstall compares the product name case-sensitively, so "product x" removes neither
            // record.
            Assert.Equal("0", PrivaNia.PrivaNia.UninstallProduct("ProdX", "product x", "0"));
            Assert.Equal(2, store.RegistrationFiles().Length);

            // The exact name removes both records, the one for dir1 and the one for dir2.
            Assert.Equal("0", PrivaNia.PrivaNia.UninstallProduct("ProdX", "Product X", "0"));
            Assert.Empty(store.RegistrationFiles());
        }
    }
}
