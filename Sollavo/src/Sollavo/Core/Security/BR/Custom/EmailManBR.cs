/*
 * Sends account emails to a user found by email address, matched case-insensitively by lowering
 * both sides. SendPasswordForget fills a per-language HTML file from disk with the user's names,
 * decrypted password, application name and request host, then mails it. SendPasswordReset may
 * first raise an integration event for API requests. It then either mails a reset link backed by a
 * key file in the temp folder, or stores and mails a four-character code. Both hand delivery to
 * Mail.SendMail and report send failures through EventLog rather than through the return value.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SOLLAVO.Core.Net;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR.Resources;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Web;
using SOLLAVO.Core.Resources;
using SOLLAVO.Core.Globals;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Security.BR.Custom;

namespace SOLLAVO.Core.Security.BR.Custom
{
    /// <summary>
    /// Derives from InstanceClass, so callers reach one shared object through EmailManBR.Instance.
    /// </summary>
    public class EmailManBR : InstanceClass<EmailManBR>
    {

        /// <summary>
        /// Returns false when the template file for the current UI language is missing or no user
        /// has the email. Otherwise it returns true, even when sending failed and
        /// EventLog.Exception returned false.
        /// </summary>
        public bool SendPasswordForget(String email, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            bool res = false;
            // The null-conditional chain yields null when there is no context; String.Format then
            // inserts an empty string, so the path begins at \Resources.
            String applicationPath = contextRequest?.CurrentContext?.ApplicationPath; 

            String messageTemplate = "";
            // Example: with UI culture es-MX the file read is
            // <applicationPath>\Resources\HTML\ES\PasswordForget.htm; only the upper-cased
            // language part of the culture is used.
            string fileDir = String.Format("{0}\\Resources\\HTML\\{1}\\PasswordForget.htm", applicationPath, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpper());
            if (System.IO.File.Exists(fileDir))
            {
                var userMain = secUsersBR.Instance.GetBy(p => p.Email.ToLower() == email.ToLower()).FirstOrDefault();
                if (userMain != null)
                {
                    messageTemplate = System.IO.File.ReadAllText(fileDir);

                    // The greeting name prefers FirstName and falls back to UserName; the login
                    // shown prefers UserName and falls back to Email.
                    String to = userMain.UserName;
                    if (!String.IsNullOrEmpty(userMain.FirstName))
                        to = userMain.FirstName;
                    String username = "";
                    if (!String.IsNullOrEmpty(userMain.UserName))
                        username = userMain.UserName;
                    else
                        username = userMain.Email;
                    String company = SOLLAVO.Core.My.Configuration.ApplicationName;
                    // Needs contextRequest and its HttpContext; the link always uses http with the
                    // incoming host, including the port when the request has one.
                    String url = "http://" + contextRequest.HttpContext.Request.Host.Value;
                    // The stored password is decrypted so its plain value can be placed in
                    // {password}.
                    String password = SOLLAVO.Core.Globals.Security.DecryptString(userMain.Password);
                    // Replacements are literal and case-sensitive; a placeholder spelled
                    // differently in the file stays in the mail unchanged.
                    messageTemplate = messageTemplate.Replace("{user}", to).Replace("{username}", username).Replace("{password}", password).Replace("{companyname}", company).Replace("{companyurl}", url);

                    try
                    {
                        Mail.SendMail(email, AccountMessages.PASSWORD_REMEMBER, messageTemplate, contextRequest, null);
                    }
                    catch (Exception ex)
                    {
                        // When EventLog.Exception returns true the failure is wrapped and
                        // rethrown; otherwise it is swallowed and res is still set to true.
                        if (EventLog.Exception(ex))
                            throw new Exception("The email can not send", ex);
                    }
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// exists tells the caller whether a user with that email was found; the boolean result
        /// does not separate that case, since an unknown email also returns true.
        /// </summary>
        public bool SendPasswordReset(String email, out bool exists, String moduleKey, String ReturnUrl, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            bool res = false;
            String applicationPath = contextRequest?.CurrentContext?.ApplicationPath; 
            Object tmp = null;
            string messageTemplate=null;
            Object param = contextRequest.GetParam("from-api");
            // fromAPI chooses between two flows: a reset link plus key file for normal requests,
            // or an emailed code for API requests.
            bool fromAPI = contextRequest.IsApiRequest;       
            String code = null;

            // Unlike SendPasswordForget, this lookup passes contextRequest on to GetBy.
            var userMain = secUsersBR.Instance.GetBy(p => p.Email.ToLower() == email.ToLower(), contextRequest).FirstOrDefault();
            if(userMain == null)
            {
                exists = false;
                return true;
            }
            if (fromAPI == true)
            {
                // Evento para integración
                SOLLAVO.Core.Security.BR.UserLoginEventArgs e = new SOLLAVO.Core.Security.BR.UserLoginEventArgs();
                e.Username = userMain.UserName;
                e.Password = userMain.Password;
                e.ContextRequest = contextRequest;
                e.AppNameKey = moduleKey;
                e.User = userMain;
                SOLLAVO.Core.Apps.Integration.CallMethod(moduleKey, ".BR", ".IntegrationAppsBR", "OnPasswordRecoveryEvent", e);
                // The handler's ContextRequest is read back, so params it sets, such as
                // prevent-email or messageTemplate, affect the steps below.
                contextRequest = e.ContextRequest;
            }

            // prevent-email must hold a bool when present, or the cast throws; when it is true no
            // code or key is created and exists is set to true.
            tmp = contextRequest.GetParam("prevent-email");
            if (tmp == null || (bool)tmp == false)
            {
                // An explicit messageTemplate param overrides both built-in views.
                if (contextRequest.GetParam("messageTemplate") != null)
                    messageTemplate = (String)contextRequest.GetParam("messageTemplate");
                else if (fromAPI == false)
                    messageTemplate = Content.GetContentAutoLang("SOLLAVOCoreSecurity", "Views/Templates/ResetPassword", contextRequest);
                else
                    messageTemplate = Content.GetContentAutoLang("SOLLAVOCoreSecurity", "Views/Templates/ResetPasswordAPI", contextRequest);


                var userrecord = userMain;
                if (userrecord != null)
                {
                    if (fromAPI == true)
                    {
                        // Example: a GUID 3f2a9c10-... loses its dashes and the code becomes 3f2a.
                        // It is saved on the user through UpdateAgile, which is given only the
                        // EmailCodeVerirication property.
                        code = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 4);
                        userrecord.EmailCodeVerirication = code;
                        secUsersBR.Instance.UpdateAgile(userrecord, secUser.PropertyNames.EmailCodeVerirication);
                    }
                    exists = true;
                    String to = userrecord.UserName;
                    if (!String.IsNullOrEmpty(userrecord.FirstName))
                        to = userrecord.FirstName;
                    String username = "";

                    if (!String.IsNullOrEmpty(userrecord.UserName))
                        username = userrecord.UserName;
                    else
                        username = userrecord.Email;

                    String key = null;
                    if (fromAPI == false)
                    {
                        string sep = "&";
                        String company = SOLLAVO.Core.My.Configuration.PlatformName;
                        String url = @Urls.GetHome(contextRequest);

                        // The random key is the only link between the URL and the user; the file
                        // written below maps it to GuidUser.
                        key = Guid.NewGuid().ToString();
                        String resetUrl = url + "/Go/ResetPassword/" + key;
                        if (!string.IsNullOrEmpty(moduleKey))
                            resetUrl += "?overrideModule=" + moduleKey;

                        if (!string.IsNullOrEmpty(ReturnUrl))
                        {
                            // Example: with moduleKey crm and ReturnUrl /a?b=1 the link ends in
                            // /Go/ResetPassword/<key>?overrideModule=crm&ReturnUrl=%2fa%3fb%3d1.
                            // Without moduleKey the separator becomes ?.
                            if (!resetUrl.Contains("?"))
                                sep = "?";
                            resetUrl += sep + "ReturnUrl=" + System.Web.HttpUtility.UrlEncode(ReturnUrl);
                        }

                        // code is null on this path, and String.Replace with a null value removes
                        // every {CODE} from the template.
                        messageTemplate = messageTemplate.Replace("{CODE}", code);
                        messageTemplate = messageTemplate.Replace(MessageTokens.TO_USER, to).Replace(MessageTokens.COMPANY, company).Replace(MessageTokens.APPURL, url);
                        messageTemplate = messageTemplate.Replace(MessageTokens.URLRESETPASSWORD, resetUrl);
                    }
                    else
                    {
                        // The API mail gets only the code and greeting name; no URL or company
                        // tokens are replaced.
                        messageTemplate = messageTemplate.Replace("{CODE}", code);
                        messageTemplate = messageTemplate.Replace(MessageTokens.TO_USER, to);
                    }

                    try
                    {
                        if (fromAPI == false)
                        {
                            // The key file is written before the mail is sent, so it remains even
                            // if sending fails; its content is the user's GuidUser as text.
                            var file = SOLLAVO.Core.Web.Utils.GetLocalApplicationPath("~/temp", contextRequest) + @"\" + key + ".PasswordReset.txt";
                            System.IO.File.Create(file).Close();
                            System.IO.File.AppendAllText(file, userrecord.GuidUser.ToString());
                        }

                        Mail.SendMail(email, AccountMessages.PASSWORD_REMEMBER, messageTemplate, contextRequest, null);

                    }
                    catch (Exception ex)
                    {
                        // Any failure, from the file or the mail, is logged and swallowed, and res
                        // is still set to true.
                        EventLog.Exception(ex, contextRequest);
                    }
                    res = true;
                }
                else
                {
                    exists = false;
                }
                return res;
            }
            else
            {
                exists = true;
                return true;
            }
        }
    }
}
