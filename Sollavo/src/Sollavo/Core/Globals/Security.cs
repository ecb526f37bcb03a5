/*
 * Turns strings into Base64 DES ciphertext and back, using a key read from app settings or company
 * settings, and answers permission checks for the current user. The static IsAllowed overloads
 * funnel into the internal one, which grants super admins, module admins and unlimited module
 * users and otherwise asks the Permissions class. The nested Permission class remembers one module
 * and business object key across calls and keeps each result it computes in a per-instance list,
 * so its setters and the module-setting overload change what later checks use.
 */
using System;
using System.Net.Mail;
using System.Text;
using System.Security.Cryptography;
using System.Configuration;
using System.IO;
using System.Web;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.My;
using System.Collections.Generic;
using SOLLAVO.Core.Apps;
using SOLLAVO.Core.Cache;

namespace SOLLAVO.Core.Globals
{
    /// <summary>
    /// Summary description for Security
    /// </summary>
    public class Security
    {
        public static string EncryptString(string originalString)
        {
            if (String.IsNullOrEmpty(originalString))
            {
                throw new ArgumentNullException("The string which needs to be encrypted can not be null.");
            }

            // The same ASCII bytes serve as both DES key and IV, and DES takes an 8-byte key, so a
            // configured key whose ASCII length is not 8 makes CreateEncryptor throw; decryption
            // must use the same bytes.
            byte[] key = Encoding.ASCII.GetBytes(Security.GetEncryptionKey());
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(key, key),
                CryptoStreamMode.Write);
            StreamWriter writer = new StreamWriter(cryptoStream);
            writer.Write(originalString);
            writer.Flush();
            // FlushFinalBlock writes the padded last block; without it the final bytes would never
            // reach the memory stream and decryption would fail.
            cryptoStream.FlushFinalBlock();
            writer.Flush();
            // GetBuffer returns the whole underlying array, which can be longer than the data
            // written, so the encoding is limited to Length.
            return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        }

        public static string DecryptString(string cryptedString)
        {
            if (String.IsNullOrEmpty(cryptedString))
            {
                throw new ArgumentNullException("The string which needs to be decrypted can not be null.");
            }

            byte[] key = Encoding.ASCII.GetBytes(Security.GetEncryptionKey());
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] buffer = Convert.FromBase64String(cryptedString);
            MemoryStream memoryStream = new MemoryStream(buffer);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(key, key),
                CryptoStreamMode.Read);
            StreamReader reader = new StreamReader(cryptoStream);
            // StreamWriter and StreamReader both default to UTF-8 here, so the text written by
            // EncryptString round-trips unchanged.
            return reader.ReadToEnd();
        }

        public static string GetEncryptionKey() {
            string EncriptionKey = null;
            // A non-empty EncryptionKey app setting wins; otherwise the company setting is read,
            // with the given default applied when it is absent.
            if (string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["EncryptionKey"]))
                EncriptionKey = (string)SOLLAVO.Core.Configuration.CompanyAppSettings.GetValue("EncriptionKey", "SOLLAVOCoreSecurity", new Guid("59A9D643-C110-4247-9490-693CFD223F99"), "string", "CHANGEME",false);
            else
                EncriptionKey = System.Configuration.ConfigurationManager.AppSettings["EncryptionKey"];
            return EncriptionKey;
        }


        /// <summary>
        /// Grants every basic action without looking at it.
        /// </summary>
        public static bool IsAllowed(BasicActions basicAction)
        {
            return true;
        }

        public static bool IsAllowed(string customAction, ContextRequest context)
        {
            return IsAllowed(null, customAction, context);
        }

        public static bool IsAllowed(string moduleKey, string customAction, ContextRequest context)
        {
            return IsAllowed(moduleKey, null, customAction, context);
        }

        public static bool IsAllowed(string moduleKey, string businessObjectKey, string customAction, ContextRequest contextRequest)
        {

            // Checks the user of the current context, not a user passed by the caller.
            return IsAllowed(My.Context.CurrentContext.User, moduleKey, businessObjectKey, customAction, contextRequest);
        }

        public static bool UseEncyptedKey
        {
            get
            {
                return true;
            }
        }

        public static bool IsAllowed()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The answer depends only on whether the request has an HttpContext; basicAction and
        /// formKey are not consulted.
        /// </summary>
        public static bool IsAllowed(BasicActions basicAction, string formKey, ContextRequest context)
        {
            if (context.HttpContext != null)
            {
                return true;
            }
            return false;
        }

        public void GetPermissions()
        {
        }

        /// <summary>
        /// Without a company in context, only super admins skip the detailed check; with a company,
        /// being module admin or an unlimited module user for that company also grants access
        /// before Permissions is asked.
        /// </summary>
        internal static bool IsAllowed(secUser userInfo, string ModuleKey, string businessObjectKey, string permissionKey, ContextRequest contextRequest)
        {
            bool _isAllowed = false;
            secCompany _companyInfo = null;

            if (Context.CurrentContext != null && Context.CurrentContext.Company != null)
            {
                _companyInfo = Context.CurrentContext.Company;
            }

            if (ModuleKey == "SOLLAVOCoreSecurity" && Context.CurrentContext.IsSuperAdmin())
            {
                _isAllowed = true;
            }


            if (_companyInfo == null)
            {
                if (Context.CurrentContext.IsSuperAdmin())
                    _isAllowed = true;
                else
                    _isAllowed = new Permissions().IsAllowed(userInfo, ModuleKey, businessObjectKey, permissionKey);
            }
            else
            {
                bool superAdmin = Context.CurrentContext.IsSuperAdmin();
                bool moduleAdmin = Context.CurrentContext.IsModuleAdmin(ModuleKey, _companyInfo, contextRequest);
                //Em algumas ocasiões modulos muito utilizados pelo sistema, alguns de proprietário do sistema precisam deste acesso, por isso estou criando este sistema
                bool isModuleUserUnlimited = Context.CurrentContext.IsModuleUserUnlimited(ModuleKey, _companyInfo, contextRequest);

                if (superAdmin || moduleAdmin || isModuleUserUnlimited)
                {
                    _isAllowed = true;
                }
                else
                    _isAllowed = new Permissions().IsAllowed(userInfo, ModuleKey, businessObjectKey, permissionKey);

            }
            return _isAllowed;
        }

        /// <summary>
        /// Holds one module and business object key between calls, so a caller can set them once
        /// and then check several permission keys against them.
        /// </summary>
        public class Permission
        {
            public string ModuleKey
            {
                get;
                set;
            }

            public string ObjectBusinessKey
            {
                get;
                set;
            }

            public string PermissionKey
            {
                get;
                set;
            }

            public bool Allowed
            {
                get;
                set;

            }

            public bool IsAllowed(ContextRequest context)
            {
                return this.IsAllowed(this.PermissionKey, context);
            }

            public void SetModuleKey(string moduleKey)
            {
                this.ModuleKey = moduleKey;
            }

            public bool IsAllowed(string permissionKey, ContextRequest context)
            {
                return this.IsAllowed(permissionKey, this.ObjectBusinessKey, context);
            }

            /// <summary>
            /// Overwrites the instance's ModuleKey, which stays in effect for every later call on
            /// this instance.
            /// </summary>
            public bool IsAllowed(string permissionKey, string objectBusinessKey, string moduleKey, ContextRequest context)
            {
                this.ModuleKey = moduleKey;
                return this.IsAllowed(permissionKey, objectBusinessKey, context);
            }

            /// <summary>
            /// Results computed by this instance, looked up by permission key and business object
            /// key; entries are only added, never removed.
            /// </summary>
            List<Permission> Permissions = new List<Permission>();
            public bool IsAllowed(string permissionKey, string objectBusinessKey, ContextRequest contextRequest)
            {
                bool isAllowed = false;

                // With no current user the answer is false and nothing is recorded.
                if (Context.CurrentContext.User != null)
                {
                    // The requested permission key becomes the instance's PermissionKey and is
                    // stored with any new cached entry.
                    this.PermissionKey = permissionKey;

                    // The lookup compares both keys ignoring case under the current culture, so
                    // "Edit" and "edit" hit the same entry.
                    Permission _permission = this.Permissions.Find(p => string.Equals(p.PermissionKey, permissionKey, StringComparison.CurrentCultureIgnoreCase) && string.Equals(p.ObjectBusinessKey, objectBusinessKey, StringComparison.CurrentCultureIgnoreCase));

                    // A null or empty business object key keeps the one set earlier, and that
                    // earlier key is what the check and the cache entry below use.
                    if (objectBusinessKey != null && objectBusinessKey != "")
                    {
                        this.ObjectBusinessKey = objectBusinessKey;
                    }

                    if (_permission == null)
                    {
                        // With both keys set, the check is scoped to the business object; with
                        // only a module key it covers the whole module; with no module key nothing
                        // is checked or stored and the result stays false.
                        if (!string.IsNullOrEmpty(this.ModuleKey) && !string.IsNullOrEmpty(this.ObjectBusinessKey))
                        {
                            isAllowed = SOLLAVO.Core.Globals.Security.IsAllowed(Context.CurrentContext.User, this.ModuleKey, this.ObjectBusinessKey, permissionKey, contextRequest);
                            Permissions.Add(new Permission() { ModuleKey = this.ModuleKey, ObjectBusinessKey = this.ObjectBusinessKey, PermissionKey = this.PermissionKey, Allowed = isAllowed });
                        }
                        else if (!string.IsNullOrEmpty(this.ModuleKey))
                        {
                            isAllowed = SOLLAVO.Core.Globals.Security.IsAllowed(Context.CurrentContext.User, this.ModuleKey, null, permissionKey, contextRequest);
                            Permissions.Add(new Permission() { ModuleKey = this.ModuleKey, PermissionKey = this.PermissionKey, Allowed = isAllowed });
                        }

                    }
                    else
                        isAllowed = _permission.Allowed;



                }

                return isAllowed;


            }


        }

        public enum MembershipStatus
        {
            DuplicateEmail,
            DuplicateUserName,
            Success
        }
    }
}
