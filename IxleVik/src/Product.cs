/*
 * Holds one application's registration as an application name plus a dictionary of string
 * attributes keyed in lowercase, and reads and writes it as an XML file of Attr elements under an
 * ApplicationInstance root. ReadProduct loads the file into AppName and the dictionary and marks
 * it for overwriting. WriteProduct validates the InstallRoot and menu attributes and creates
 * missing folders. When the record has never been read or written, WriteProduct also picks a new
 * numbered .appinfo name in the configuration directory. The all-users flag follows the file path
 * and decides which configuration directory that name lands in.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

namespace IxleVik
{
    [Guid("C0687A1C-9CCD-11DE-A711-391456D89593"),
        ComVisible(true),
        Serializable]
    public class Product : IProduct
    {
        /// <summary>
        /// Attribute names used by the file format; apart from ApplicationName, which maps to the
        /// AppName field, they are lowercased before dictionary lookups.
        /// </summary>
        internal const string ApplicationName = "AppName";
        internal const string InstallRoot     = "InstallRoot";
        internal const string MenuName        = "MenuName";
        internal const string CmdLine         = "CmdLine";

        /// <summary>
        /// Values keyed by lowercased name; a key appears at most once because SetAttribute removes
        /// an old entry before adding.
        /// </summary>
        private Dictionary<string, string> moAttributes;
        /// <summary>
        /// For a product made by ProductManager.CreateProduct this starts as the configuration
        /// directory plus the bare application name, which SetFileName replaces with a numbered
        /// .appinfo path on the first write.
        /// </summary>
        private string                     msFilePath;
        /// <summary>
        /// True when the file sits under the shared configuration directory; recomputed whenever
        /// the file path is assigned.
        /// </summary>
        private bool                       mbAllUsers;
        /// <summary>
        /// Set once the file has been read or written, so later writes reuse the same path instead
        /// of allocating a new numbered name.
        /// </summary>
        private bool                       _OverWriteFile = false;

        /// <summary>
        /// Kept outside the attribute dictionary and written as the first Attr element, under the
        /// name AppName.
        /// </summary>
        internal string                    _AppName;
        internal string AppName
        {
            get { return _AppName; }
            set { _AppName = value; }
        }
        internal bool OverWriteFile
        {
            get { return this._OverWriteFile; }
            set { this._OverWriteFile = value; }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetLongPathName([MarshalAs(UnmanagedType.LPTStr)]string path, 
            [MarshalAs(UnmanagedType.LPTStr)]StringBuilder longPath, int longPathLength);

        /// <summary>
        /// The long form of a path, into a buffer of 255 characters or as many as the long form needs.
        /// </summary>
        internal static string LongPathName(string path)
        {
            StringBuilder sb = new StringBuilder(255);
            // GetLongPathName returns the needed length, including the terminator, when the buffer
            // is too small, and the call is repeated with that size; a zero return leaves the
            // buffer empty, giving an empty string.
            int iLen = GetLongPathName(path, sb, sb.Capacity);
            if (iLen > sb.Capacity)
            {
                sb = new StringBuilder(iLen);
                GetLongPathName(path, sb, sb.Capacity);
            }
            return sb.ToString();
        }

        public Product(bool bAllUsers)
        {
            this.mbAllUsers = bAllUsers;
            this.moAttributes = new Dictionary<string, string>();
        }

        public static bool operator ==(Product a, Product b)
        {
            bool bMatch;

            // Two null references are equal. Otherwise the Name and InstallPath attributes must
            // both match case-sensitively; a missing attribute reads as null, and null matches
            // only null.
            if (object.ReferenceEquals(b, null))
                bMatch = object.ReferenceEquals(a, null);
            else
            {
                bMatch = (String.Compare(a.GetAttribute("Name"), b.GetAttribute("Name")) == 0);
                bMatch = (bMatch && String.Compare(a.GetAttribute("InstallPath"), b.GetAttribute("InstallPath")) == 0);
            }
            return bMatch;
        }

        public override bool Equals(object b)
        {
            // Casts the argument to Product and defers to the == operator.
            return (this == (Product)b);
        }

        public static bool operator !=(Product a, Product b)
        {
            return !(a == b);
        }

        /// <summary>
        /// A missing file leaves the product unchanged and still returns true; read errors are
        /// rethrown wrapped with the path.
        /// </summary>
        internal bool ReadProduct(string filepath)
        {
            XmlTextReader oReader;
            string        sNodeName = "";
            string        sVal;

            // An empty argument keeps the path already assigned, as ProductManager does after
            // setting FilePath; a non-empty one replaces it and recomputes the all-users flag.
            if (filepath != "")
            {
                this.msFilePath = filepath;
                this.CheckIfAllUsers();
            }

            if (File.Exists(this.msFilePath))
            {
                try
                {
                    // A zero-length file is deleted instead of parsed, and the product stays
                    // unmarked for overwriting.
                    if (File.ReadAllText(this.msFilePath).Length == 0)
                        File.Delete(this.msFilePath);
                    else
                    {
                        oReader = new XmlTextReader(this.msFilePath);
                        // With no resolver, external DTDs and entities referenced by the file are
                        // not fetched.
                        oReader.XmlResolver = null;
                        while (oReader.Read())
                        {
                            if (oReader.NodeType == XmlNodeType.Element)
                            {
                                sVal = "";
                                // Only Attr elements count; the ApplicationInstance root is passed
                                // over. Example: <Attr name="InstallRoot">C:\App</Attr> yields
                                // name InstallRoot and value C:\App.
                                if (oReader.Name == "Attr")
                                {
                                    if (oReader.MoveToAttribute("name"))
                                        sNodeName = oReader.Value;
    
                                    // Returns from the name attribute to the element so
                                    // IsEmptyElement can be tested; an empty <Attr name="x"/>
                                    // keeps the value empty and the reader is not advanced.
                                    oReader.MoveToElement();
                                    if (!oReader.IsEmptyElement)
                                        oReader.Read();
                                    if (oReader.NodeType == XmlNodeType.Text)
                                    {
                                        sVal = oReader.Value;
                                        oReader.Read();
                                    }

                                    // Names other than AppName go through SetAttribute, so they
                                    // are lowercased, and an InstallRoot value is expanded to long
                                    // form or rejected when empty.
                                    if (String.Compare(sNodeName, Product.ApplicationName) == 0)
                                        this.AppName = sVal;
                                    else
                                        this.SetAttribute(sNodeName, sVal);
                                }
                            }
                        }
                        oReader.Close();
                        // Marks the file as this product's own so WriteProduct rewrites it in
                        // place.
                        this.OverWriteFile = true;
                    }
                }
                catch (Exception oEx)
                {
                    throw new Exception("Unable to read registration file " + this.msFilePath + ": " + oEx.Message, oEx);
                }
            }
            return true;
        }

        internal void WriteProduct()
        {
            XmlWriter oWriter;
            string sInstallPath = "";
            string sApplicationName = "";

            // Validation runs before any folder is created or file written, so an invalid product
            // leaves the disk unchanged.
            this.ValidateProductForWriting();

            // The parent of the file path is the folder that will hold the file; every missing
            // level down from the root is created.
            EnsureDirectoryExists(new DirectoryInfo(this.msFilePath).Parent);

            // Only a product never read or written gets a new numbered name, so after this call
            // the path may name a different file.
            if (!this.OverWriteFile)
                this.SetFileName();

            try
            {
                // Looks up the lowercased key because SetAttribute stores keys lowercased.
                if (!this.moAttributes.TryGetValue(InstallRoot.ToLower(), out sInstallPath))
                    throw new Exception("Installation Path has not been given to the product registration object.");

                oWriter = new XmlTextWriter(this.msFilePath, new System.Text.UTF8Encoding());
                oWriter.WriteStartDocument();
                oWriter.WriteComment("Registration for the TelroVo Applicaton: " + sApplicationName);

                oWriter.WriteStartElement("ApplicationInstance");

                oWriter.WriteStartElement("Attr");
                oWriter.WriteAttributeString("name", Product.ApplicationName);
                // Appending an empty string turns a null value into empty element text.
                oWriter.WriteValue(this.AppName +"");
                oWriter.WriteEndElement();

                // Attributes follow the AppName element under their lowercased keys.
                foreach(string sKey in this.moAttributes.Keys)
                {
                    oWriter.WriteStartElement("Attr");
                    oWriter.WriteAttributeString("name", sKey);
                    oWriter.WriteValue(this.moAttributes[sKey]+"");
                    oWriter.WriteEndElement();
                }

                oWriter.WriteEndElement();

                oWriter.WriteEndDocument();

                oWriter.Flush();
                oWriter.Close();
                // Later writes reuse this path.
                this.OverWriteFile = true;
            }
            catch (Exception oEx)
            {
                throw new Exception("Unable to write registration file " + this.msFilePath + ": " + oEx.Message, oEx);
            }
        }

        public bool HasAttribute(string sAttribute)
        {
            string sTemp = "";
            // Case-insensitive, because the name is lowercased to match the stored keys.
            return this.moAttributes.TryGetValue(sAttribute.ToLower(), out sTemp);
        }

        /// <summary>
        /// Passes when there is no MenuName key. When MenuName is non-empty and a CmdLine key
        /// exists, CmdLine must be non-empty; an absent CmdLine is not required. Example: MenuName
        /// Tools with CmdLine empty throws, while MenuName Tools without CmdLine passes.
        /// </summary>
        private void ValidateMenuItem()
        {
            bool    bValidDefinition = false;
            string  sTemp;

            if (this.moAttributes.ContainsKey(MenuName.ToLower()))
            {
                if (this.moAttributes.TryGetValue(MenuName.ToLower(), out sTemp))
                {
                    bValidDefinition = sTemp != null;
                    if (bValidDefinition && sTemp.Length > 0)
                    {
                        if (this.moAttributes.TryGetValue(CmdLine.ToLower(), out sTemp))
                        {
                            bValidDefinition = sTemp != null;
                            if (bValidDefinition)
                                bValidDefinition = sTemp.Length > 0;
                        }
                    }
                }
            }
            else
                bValidDefinition = true;

            if (!bValidDefinition)
                throw new Exception("All required Attributes for the MenuItem are not defined.");
        }

        public string GetAttribute(string sAttribute)
        {
            string sTemp = "";

            // AppName in any case returns the name field rather than a dictionary entry; an
            // unknown name gives null, since TryGetValue leaves the out value at its default.
            if (String.Compare(Product.ApplicationName.ToLower(), sAttribute, true) == 0)
                sTemp = this.AppName;
            else
                this.moAttributes.TryGetValue(sAttribute.ToLower(), out sTemp);
            return sTemp;
        }

        /// <summary>
        /// InstallRoot, matched in any case, must be non-empty and is expanded from short 8.3 form
        /// into a buffer of at least 255 characters. A later value replaces an earlier one under the same
        /// lowercased key.
        /// </summary>
        public void SetAttribute(string sAttribute, string val)
        {
            if (String.Compare(sAttribute, Product.InstallRoot, true) == 0)
            {
                if (val == "")
                    throw new Exception("The 'InstallRoot' attribute value must be given a value.");

                val = LongPathName(val);
            }

            // Lowercasing here is what makes HasAttribute and GetAttribute case-insensitive.
            sAttribute = sAttribute.ToLower();

            if (this.moAttributes.ContainsKey(sAttribute))
                this.moAttributes.Remove(sAttribute);

            this.moAttributes.Add(sAttribute, val);
        }

        public int Count()
        {
            return this.moAttributes.Count;
        }

        /// <summary>
        /// AttributeName and AttributeValue walk the keys in the same enumeration order, so while
        /// the dictionary is unchanged an index pairs a name with its value; an index outside 0 to
        /// Count minus 1 gives an empty string.
        /// </summary>
        public string AttributeName(int iIndex)
        {
            int iCounter = 0;
            foreach (string sKey in this.moAttributes.Keys)
            {
                if (iCounter == iIndex)
                    return sKey;
                iCounter++;
            }
            return "";
        }

        public string AttributeValue(int iIndex)
        {
            int iCounter = 0;
            foreach (string sKey in this.moAttributes.Keys)
            {
                if (iCounter == iIndex)
                    return this.moAttributes[sKey];
                iCounter++;
            }
            return "";
        }

        public string FilePath
        {
            get {
                return this.msFilePath;
            }
            set {
                // Assigning the path also recomputes whether the product belongs to all users.
                this.msFilePath = value;
                this.CheckIfAllUsers();
            }
        }

        /// <summary>
        /// Copies each attribute of the other product through SetAttribute, overwriting shared keys
        /// and keeping keys the other lacks; AppName and file path stay as they are. Always returns
        /// 0.
        /// </summary>
        internal int Update(Product pProduct)
        {
            foreach(string sAttr in pProduct.moAttributes.Keys)
            {
                this.SetAttribute(sAttr, pProduct.GetAttribute(sAttr));
            }
            return 0;
        }

        private void CheckIfAllUsers()
        {
            // True when the path begins with the shared configuration directory, compared
            // case-sensitively.
            this.mbAllUsers = this.msFilePath.StartsWith(ProductManager.ConfigurationDirectory(true));
        }

        private void EnsureDirectoryExists(DirectoryInfo dirInfo)
        {
            // Recurses to the root first so folders are created top-down.
            if (dirInfo.Parent != null) EnsureDirectoryExists(dirInfo.Parent);
            if (!dirInfo.Exists) dirInfo.Create();
        }


        /// <summary>
        /// Requires an InstallRoot entry whose value is not the empty string.
        /// </summary>
        private void ValidateInstallRoot()
        {
            bool bDefined = false;

            if (this.moAttributes.ContainsKey(InstallRoot.ToLower()))
                bDefined = this.moAttributes[InstallRoot.ToLower()] != "";

            if (!bDefined)
                throw new Exception("Unable to write a product that does not have an 'InstallRoot' attribute defined.");
        }

        private void ValidateProductForWriting()
        {
            this.ValidateInstallRoot();
            this.ValidateMenuItem();
        }

        /// <summary>
        /// Derives a free name from the current file name and the numbered files already in this
        /// product's configuration directory; the path stays unchanged when it is empty or that
        /// directory does not exist.
        /// </summary>
        private void SetFileName()
        {
            int iFileIndex = 1;
            int iCurrFileIndex;
            string[] sFiles;
            string sDirectory = ProductManager.ConfigurationDirectory(this.mbAllUsers);
            string sFileName;


            if (this.msFilePath != "")
            {
                sFileName = Path.GetFileName(this.msFilePath);

                if (Directory.Exists(sDirectory))
                {
                    // Matches the base file name followed by an underscore; a suffix that does not
                    // parse as an integer aborts with a wrapped exception.
                    sFiles = Directory.GetFiles(sDirectory, sFileName + "_*.appinfo");

                    try
                    {
                        foreach (string sFile in sFiles)
                        {
                            // The new index is one past the highest found, or 1 when none exist.
                            // Example: with SampleTest_01 and SampleTest_03 present the index
                            // becomes 4, giving SampleTest_04.appinfo.
                            iCurrFileIndex = int.Parse(Path.GetFileNameWithoutExtension(sFile).Substring(sFileName.Length + 1));
                            if (iCurrFileIndex >= iFileIndex)
                                iFileIndex = iCurrFileIndex + 1;
                        }
                    }
                    catch (Exception Ex)
                    {
                        throw new Exception("Unable to determine new file name for registration object.", Ex);
                    }

                    // The index is padded to at least two digits, so 4 becomes 04 and 100 stays
                    // 100; the directory already ends with a separator.
                    this.msFilePath = sDirectory + sFileName + "_" + String.Format("{0:00}", iFileIndex) + ".appinfo";
                }
            }
        }
    }
}
