/*
 * Registers and unregisters an application as a product record under a vendor "Registration"
 * folder in either the shared or the per-user application data directory. Each method returns "0"
 * on success, or the message of any exception it catches. InstallProduct looks for an existing
 * installation before creating one. UninstallProduct walks every installation found for the app id
 * and removes those whose Name matches.
 */
using System;
using System.IO;
using System.Collections.Generic;
using IxleVik;

namespace IxleVik.PrivaNia
{
    public class PrivaNia
    {
        public static string InstallProduct(string AppId, string AppName, string AppExe, string InstallDir, string AllUsers)
        {
            try
            {
                bool ForAllUsers = true;
                string BaseDirProgramData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                string BaseDirUserData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string BaseDir;

                // Only the exact string "1" selects all users; null, empty or "true" fall back to
                // per-user data.
                if (AllUsers != "1") { ForAllUsers = false; }
                BaseDir = ((ForAllUsers) ? BaseDirProgramData : BaseDirUserData);
                BaseDir = Path.Combine(BaseDir, "Example Vendor", "Registration");
                // An existing folder is left as is; it is created only when missing.
                if (!Directory.Exists(BaseDir))
                {
                    Directory.CreateDirectory(BaseDir);
                }
                ProductManager ProdMgr = new ProductManager();
                Product ProductInstallation = ProdMgr.FindInstallation(AppId, BaseDir);
                // When the app id is already registered, its name, install root and command line
                // are not updated, yet "0" is still returned.
                if (ProductInstallation == null)
                {
                    ProductInstallation = ProdMgr.CreateProduct(AppId, ForAllUsers);
                    ProductInstallation.SetAttribute("Name", AppName);
                    ProductInstallation.SetAttribute("InstallRoot", InstallDir);
                    ProductInstallation.SetAttribute("CmdLine", AppExe);
                    ProdMgr.WriteProduct (ProductInstallation);
                    return "0";
                }
                else
                {
                    return "0";
                }
            }
            catch (Exception ex)
            {
                // Failures are returned as text rather than thrown, so callers must compare the
                // result with "0".
                return ex.Message;
            }
        }

        public static string UninstallProduct(string AppId, string AppName, string AllUsers)
        {
            try
            {
                bool ForAllUsers = true;
                string BaseDirProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string BaseDirUserData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string BaseDir;

                if (AllUsers != "1") { ForAllUsers = false; }
                BaseDir = ((ForAllUsers) ? BaseDirProgramData : BaseDirUserData);

                BaseDir = Path.Combine(BaseDir, "Example Vendor", "Registration");

                ProductManager ProdMgr = new ProductManager();
                // The lookup is by app id alone; the name filter is applied in the loop below.
                ProductCollection coll = ProdMgr.FindAllAppInstallations(AppId);
                Product ProductInstallation = coll.FirstProduct();
                while (ProductInstallation != null)
                {
                    // The comparison is exact, so a name differing only in case is kept; when
                    // nothing matches, nothing is removed and "0" is still returned.
                    if (ProductInstallation.GetAttribute("Name") == AppName)
                        ProdMgr.Remove(ProductInstallation);
                    ProductInstallation = coll.NextProduct();
                }
                return "0";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

    }
}
