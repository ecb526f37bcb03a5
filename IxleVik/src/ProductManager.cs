/*
 * Loads every .appinfo registration from the shared directory, then the per-user one, into a list
 * keyed and sorted by file path, and answers queries over it. CreateProduct only builds an unsaved
 * Product. WriteProduct either saves a record as a new file and adds it to the list, or merges it
 * into an existing registration with the same application name and install root. GetMenuList
 * reduces the list to one record per application name, preferring the later year attribute, and
 * keeps those with a menu name. ConfigurationDirectory supplies both directory paths to this class
 * and to Product.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;


namespace IxleVik
{
    [Guid("6C92F94E-9CCD-11DE-A8A6-B41056D89593"),
        ComVisible(true),
        Serializable]
    public class ProductManager : IProductManager
    {
        #region IProductManager Members
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetLongPathName([MarshalAs(UnmanagedType.LPTStr)]string path,
            [MarshalAs(UnmanagedType.LPTStr)]StringBuilder longPath, int longPathLength);

        /// <summary>
        /// Keyed by full file path, so a file is never loaded twice and iteration runs in path
        /// order.
        /// </summary>
        private SortedList moCollection;

        public ProductManager()
        {
            this.moCollection = new SortedList();
            // The shared directory is read first; a directory that does not exist is skipped.
            this.ReadProductInformation(ConfigurationDirectory(true));
            this.ReadProductInformation(ConfigurationDirectory(false));
        }

        public ProductCollection FindAllAppInstallations(string sAppNameFilter)
        {
            ProductCollection oCollection;
            Product           oProduct;

            int iCounter;
            string[] sNameFilter = null;

            // The filter is a semicolon-separated list of exact, case-sensitive application names;
            // an empty filter returns every registration, in file-path order. Example:
            // FormulaOne;SomethingElse keeps only products named one of those two.
            if (sAppNameFilter != "")
            {
                sNameFilter = sAppNameFilter.Split(char.Parse(";"));
            }

            oCollection = new ProductCollection();
            for (iCounter = 0; iCounter < this.moCollection.Count; iCounter++)
            {
                oProduct = (Product) this.moCollection.GetByIndex(iCounter);

                if (sAppNameFilter != "")
                {
                    foreach(string sc in sNameFilter)
                    {
                        if (oProduct.AppName == sc)
                            oCollection.AddProduct(oProduct);
                    }
                }
                else
                     oCollection.AddProduct(oProduct);
            }

            return oCollection;
        }

        public Product FindInstallation(string sAppName, string sRootPath)
        {
            bool bMatchingAppName;
            bool bMatchingRootPath;
            string sInstallRootPath;
            // The name must match exactly, while the root path is expanded to long form and
            // compared with the stored InstallRoot ignoring case; SetAttribute stored that value
            // in long form too. The first match in path order is returned, or null.
            string sLongRootPath = Product.LongPathName(sRootPath).ToUpper();

            foreach (DictionaryEntry de in this.moCollection)
            {
                Product oProduct = (Product) de.Value;

                bMatchingAppName    = String.Compare(sAppName, oProduct.AppName) == 0;

                sInstallRootPath = oProduct.GetAttribute(Product.InstallRoot).ToUpper();
                bMatchingRootPath  = String.Compare(sLongRootPath, sInstallRootPath.ToUpper()) == 0;

                if (bMatchingAppName)
                {
                    if (bMatchingRootPath)
                        return oProduct;
                }

            }
            return null;
        }

        public Product CreateProduct(string sAppName, bool bAllUsers)
        {
            string sFilePath;
            Product oProduct;

            // The path is the configuration directory plus the bare application name; the first
            // write turns it into a numbered .appinfo file, and the product is not in the list
            // until it is passed to WriteProduct.
            sFilePath = ProductManager.ConfigurationDirectory(bAllUsers) + sAppName;
            oProduct = new Product(bAllUsers);
            oProduct.AppName = sAppName;
            oProduct.FilePath = sFilePath;
            return oProduct;
        }

        public int RegistrationCount()
        {
            return this.moCollection.Count;
        }

        public int WriteProduct(Product oProduct)
        {
            Product oCheckProduct;
            // Nothing is written without InstallRoot. Returns 0 whenever it completes; write
            // failures surface as exceptions.
            if (oProduct.HasAttribute(Product.InstallRoot))
            {
                oCheckProduct = this.FindInstallation(oProduct.AppName, oProduct.GetAttribute(Product.InstallRoot));
                if (oCheckProduct == null)
                {
                    oProduct.WriteProduct();
                    // Added under the path chosen while writing, which is the numbered file name.
                    this.moCollection.Add(oProduct.FilePath, oProduct);
                }
                else
                {
                    // The existing registration absorbs the new attributes and is rewritten in its
                    // own file, so the same name and root never get a second file.
                    oCheckProduct.Update(oProduct);
                    oCheckProduct.WriteProduct();
                }
            }
            return 0;
        }

        private void ReadProductInformation(string sourceDir)
        {
            if (Directory.Exists(sourceDir))
            {
                string[] files = Directory.GetFiles(sourceDir, "*.appinfo");
                Product oProduct;

                foreach (string currFile in files)
                {
                    if (!this.moCollection.ContainsKey(currFile))
                    {
                        // Setting FilePath on the next line recomputes the all-users flag from the
                        // path prefix, replacing the value passed here.
                        oProduct = new Product(Directory.GetParent(currFile).FullName == ProductManager.ConfigurationDirectory(true));
                        oProduct.FilePath = currFile;
                        // The empty argument makes ReadProduct use the path just assigned; a read
                        // failure propagates out of the constructor.
                        oProduct.ReadProduct("");
                        this.moCollection.Add(currFile, oProduct);
                    }
                }
            }
        }

        public int Remove(Product prod)
        {
            // A registration is dropped from the list and its file deleted only when its path is a
            // key; an unknown path does nothing. Returns 0 in both cases and -1 when any step
            // throws.
            try
            {
                if(this.moCollection.ContainsKey(prod.FilePath))
                {
                    this.moCollection.Remove(prod.FilePath);
                    File.Delete(prod.FilePath);
                }
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public ProductCollection GetMenuList()
        {
            // One product per application name, in name order, keeping those with a MenuName
            // attribute in any case.
            ProductCollection oProductList = new ProductCollection();
            SortedList oList = GetLatestInstallations();
            Product prod;

            foreach (DictionaryEntry de in oList)
            {
                prod = (Product)de.Value;
                if (prod.HasAttribute("MenuName"))
                    oProductList.AddProduct(prod);
            }
            return oProductList;
        }

        private SortedList GetLatestInstallations()
        {
            SortedList oProductList;
            Product oProduct;

            // Returns null if building the list throws.
            try
            {
                oProductList = new SortedList();
                foreach (DictionaryEntry de in this.moCollection)
                {
                    oProduct = (Product)de.Value;

                    this.AddProductToSortedList(oProductList, oProduct);
                }
                return oProductList;
            }
            catch
            {
                return null;
            }
        }

        private void AddProductToSortedList(SortedList oList, Product oProduct)
        {
            // Keyed by AppName. On a repeated name the product with the greater year string wins
            // when both have one; listed 2009 against new 2010 keeps the 2010 product. If only the
            // new product has a year, its attributes are copied into the listed one, changing that
            // Product as held in the main list too.
            if (!oList.ContainsKey(oProduct.AppName))
                oList.Add(oProduct.AppName, oProduct);
            else
            {
                Product oListedProduct;
                oListedProduct = (Product)oList[oProduct.AppName];
                if (oListedProduct.HasAttribute("year") && oProduct.HasAttribute("year"))
                {
                    if (oListedProduct.GetAttribute("year").CompareTo(oProduct.GetAttribute("year")) < 0)
                    {
                        oList.Remove(oProduct.AppName);
                        oList.Add(oProduct.AppName, oProduct);
                    }
                }
                else if (oProduct.HasAttribute("year"))
                    oListedProduct.Update(oProduct);
            }
        }

        internal static string ConfigurationDirectory(bool bAllUsers)
        {
            string sUserConfiguration;
            string sSharedConfiguration;

            // Both paths end with a separator so a file name can be appended directly; per-user
            // data sits under local application data, shared data under common application data.
            sUserConfiguration = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\TelroVo\Registration\";
            sSharedConfiguration = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelroVo\Registration\";

            return bAllUsers ? sSharedConfiguration : sUserConfiguration;
        }

        #endregion
    }
}
