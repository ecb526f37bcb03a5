/*
 * Sends HTML e-mail over SMTP, reading server, port, credentials, SSL and default sender from
 * company application settings. There are two routes. SendMessageAsync and the calendar overload
 * of SendMailAsync run SendMailInSeperateThread on the thread pool, which wraps the message in a
 * container template with a footer from GetGlobalFooter and logs any failure. The SendMail
 * overloads and the four-argument SendMailAsync all funnel into the seven-parameter SendMail,
 * which also consults module sender settings and, for a calendar event, adds an iCalendar
 * invitation. The class keeps no fields, so each send builds its own SmtpClient and MailMessage.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Web;
using System.Threading.Tasks;
using System.Net.Mail;
using System.Net.Mime;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Net
{
    public class Mail
    {
        /// <summary>
        /// Returns true for any string MailAddress can parse, including the display-name form with
        /// the address in angle brackets, so a true result does not mean the input is a bare
        /// address.
        /// </summary>
        public static bool IsEmailValid(string email)
        {
            try
            {
                // Only the parse result matters; the constructor throws FormatException on a
                // malformed address, which is turned into false. A null or empty input throws an
                // ArgumentException, which is also turned into false.
                var addr = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
        private delegate void AsyncMethodCaller(string toEmail, string subject, string message, CalendarEvent calendarEvent, SOLLAVO.Core.My.ContextRequest contextRequest, string moduleKey = null);

        /// <summary>
        /// Queues the send on the thread pool and returns at once; the caller gets no result, and
        /// failures are only written to the event log by SendMailInSeperateThread.
        /// </summary>
        public void SendMessageAsync(string toEmail, string subject, string message, CalendarEvent calendarEvent, SOLLAVO.Core.My.ContextRequest contextRequest, string moduleKey = null)
        {
            Task.Run(() =>
            {
                SendMailInSeperateThread(toEmail, subject, message, calendarEvent, contextRequest, moduleKey);
            });
        }

        /// <summary>
        /// Builds the footer HTML inserted into the mail container. With a module key it loads the
        /// app footer template and fills the app name, slogan and home URL from the module record;
        /// without one it loads the generic footer, which gets no app name. Both fill the platform
        /// name, slogan, account and contact URLs. Returns null when the template content is null.
        /// </summary>
        private static string GetGlobalFooter(string moduleKey, My.ContextRequest contextRequest)
        {
            string footerComplete = "";
            if (!string.IsNullOrEmpty(moduleKey))
            {
                
                SOLLAVO.Core.Security.BusinessObjects.secModule module = null;
                // This key also matches the second module key; FirstOrDefault takes whichever
                // matching record GetBy returns first, and that record's Name and Slogan go into
                // the footer.
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    module = SOLLAVO.Core.Security.BR.secModulesBR.Instance.GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey== "VelvoBexFrameworkSecurity",contextRequest).FirstOrDefault();
                }
                else
                {
                    module = SOLLAVO.Core.Security.BR.secModulesBR.Instance.GetBy(p => p.ModuleKey == moduleKey, contextRequest).FirstOrDefault();
                }
                // The template is read from the SOLLAVOCoreSecurity content whatever the module
                // key is; only the filled-in values depend on the module.
                footerComplete = SOLLAVO.Core.Resources.Content.GetContent("SOLLAVOCoreSecurity", "Views/Templates/GlobalFooterApp_ES.html", contextRequest);
                if (footerComplete != null)
                {
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.APPNAME, module.Name);
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.APPURL, SOLLAVO.Core.Web.Urls.GetHome());

                    // When the slogan is empty, the APPNAMESLOGAN token is not replaced and stays
                    // in the returned footer text.
                    if (!string.IsNullOrEmpty(module.Slogan))
                        footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.APPNAMESLOGAN, module.Slogan);

                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.PLATFORMNAME, SOLLAVO.Core.My.Configuration.PlatformName);
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.PLATFORMNAMESLOGAN, SOLLAVO.Core.My.Configuration.PlatformSlogan);
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.URLMYACCOUT, SOLLAVO.Core.Web.Urls.GetMyAccount());
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.URLCONTACTUS, SOLLAVO.Core.Web.Urls.GetContactUs());
                }
            }
            else
            {
                footerComplete = SOLLAVO.Core.Resources.Content.GetContent("SOLLAVOCoreSecurity", "Views/Templates/GlobalFooter_ES.html", contextRequest);
                if (footerComplete != null)
                {
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.PLATFORMNAME, SOLLAVO.Core.My.Configuration.PlatformName);
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.PLATFORMNAMESLOGAN, SOLLAVO.Core.My.Configuration.PlatformSlogan);
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.URLMYACCOUT, SOLLAVO.Core.Web.Urls.GetMyAccount());
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.URLCONTACTUS, SOLLAVO.Core.Web.Urls.GetContactUs());
                    footerComplete = footerComplete.Replace(SOLLAVO.Core.Security.BR.MessageTokens.APPURL, SOLLAVO.Core.Web.Urls.GetHome());
                }
            }
            return footerComplete;
        }

        /// <summary>
        /// Does the whole send inside one try block, so a bad setting, an unparsable address or an
        /// SMTP error is logged through EventLog.Exception and never reaches the code that queued
        /// it. Here the calendar event only decides the sender; no invitation is built on this
        /// route.
        /// </summary>
        private void SendMailInSeperateThread(string toEmail, string subject, string message, CalendarEvent calendarEvent, SOLLAVO.Core.My.ContextRequest contextRequest, string moduleKey = null)
        {
            try
            {
                

                // Logged before any setting is read, so the attempt is recorded even when
                // configuration or sending fails later.
                My.EventLog.Action("SendMailInSeperateThread, " + toEmail, null, contextRequest);
                #region get mail server config
                string SMTPServerName = null;
                string SMTPPort = null;
                string SMTPUser = null;
                string SMTPPassword = null;
                string SMTPFromName = null;
                string SMTPFromEmail = null;

                string configbhSmtpSSLEnabled = null;


                bool SMTPSSLEnabled = true;
                if (configbhSmtpSSLEnabled!=null)
                    SMTPSSLEnabled = Convert.ToBoolean(configbhSmtpSSLEnabled);


                // Each SMTP value comes from the company settings under the SOLLAVOCoreSecurity
                // key, with the same identifier as the other SMTP values.
                if (SMTPServerName == null)
                    SMTPServerName = (string)Configuration.CompanyAppSettings.GetValue("SMTPServer", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "smtp.sendgrid.net", false);

                if (SMTPPort == null)
                    SMTPPort = (string)Configuration.CompanyAppSettings.GetValue("SMTPPort", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "587", false);

                if (SMTPUser == null)
                    SMTPUser = (string)Configuration.CompanyAppSettings.GetValue("SMTPUser", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "email-used-in-sendgrid@azure.com", false);

                if (SMTPPassword == null)
                    SMTPPassword = (string)Configuration.CompanyAppSettings.GetValue("SMTPPassword", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "P@ssw0rd", false);

                if (SMTPFromName == null)
                    SMTPFromName = (string)Configuration.CompanyAppSettings.GetValue("SMTPFromName", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "System contact", false);

                if (SMTPFromEmail == null)
                    SMTPFromEmail = (string)Configuration.CompanyAppSettings.GetValue("SMTPFromEmail", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "no-reply@nomail.com", false);

                if (configbhSmtpSSLEnabled == null)
                    SMTPSSLEnabled = (bool)Configuration.CompanyAppSettings.GetValue("SMTPSSLEnabled", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "bool", true, false);
                #endregion
                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(SMTPServerName);
                // int.Parse throws FormatException for a non-numeric port setting; here that lands
                // in the outer catch and is only logged.
                smtpClient.Port = int.Parse(SMTPPort);
                NetworkCredential SMTPUserInfo = new NetworkCredential(SMTPUser, SMTPPassword);

                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                MailAddress fromAddress = null;


                // Sender precedence: a calendar organizer wins; otherwise the default from address
                // and name are used, unless the request's company has both CustomDomain and Name
                // set. Example: with CustomDomain set, Name "Shop" and CustomEmailSender empty,
                // the sender is SMTPFromEmail with display name "Shop"; with CustomEmailSender
                // filled, that address is used instead.
                if (SMTPFromEmail != null || (calendarEvent != null && calendarEvent.Orgaizer != null))
                {
                    if (calendarEvent != null && calendarEvent.Orgaizer != null)
                    {
                        fromAddress = new MailAddress(calendarEvent.Orgaizer.Email, calendarEvent.Orgaizer.DisplayName);
                    }
                    else
                    {
                        if (contextRequest != null && contextRequest.Company != null)
                        {
                            fromAddress = new MailAddress(SMTPFromEmail, SMTPFromName);
                            string customMailsender = SMTPFromEmail;


                            if (!string.IsNullOrEmpty(contextRequest.Company.CustomEmailSender))
                            {
                                customMailsender = contextRequest.Company.CustomEmailSender;
                            }

                            // CustomEmailSender has no effect on its own; it is only used when
                            // CustomDomain and Name are both non-empty.
                            if (!string.IsNullOrEmpty(contextRequest.Company.CustomDomain) && !string.IsNullOrEmpty(contextRequest.Company.Name))
                            {
                                fromAddress = new MailAddress(customMailsender, contextRequest.Company.Name);
                            }
                        }


                        else
                        {
                            fromAddress = new MailAddress(SMTPFromEmail, SMTPFromName);
                        }
                    }
                }
                else
                {
                    fromAddress = new MailAddress(SMTPFromEmail, SMTPFromName);

                    if (contextRequest != null && contextRequest.Company != null)
                    {
                        string customMailsender = SMTPFromEmail;

                        if (!string.IsNullOrEmpty(contextRequest.Company.CustomEmailSender))
                        {
                            customMailsender = contextRequest.Company.CustomEmailSender;
                        }

                        if (!string.IsNullOrEmpty(contextRequest.Company.CustomDomain) && !string.IsNullOrEmpty(contextRequest.Company.Name))
                        {
                            fromAddress = new MailAddress(customMailsender, contextRequest.Company.Name);
                        }
                    }
                }

                // An invalid recipient makes MailAddress throw here, before anything is sent, and
                // the outer catch logs it.
                MailAddress toAddress = new MailAddress(toEmail);
                // Text with no angle brackets is HTML-decoded, so encoded plain text such as
                // "&amp;" becomes "&" before it is put into the HTML template.
                if (!message.Contains("<") && !message.Contains(">"))
                {
                    message = HttpUtility.HtmlDecode(message);
                }
                MailMessage mail = new MailMessage(fromAddress, toAddress);

                // UseDefaultCredentials is set to false before Credentials is assigned, because
                // setting UseDefaultCredentials on SmtpClient replaces Credentials; reversing the
                // order would drop the configured login.
                smtpClient.UseDefaultCredentials = false;

                //Integrate global email container
                string containerResource = SOLLAVO.Core.Resources.Content.GetContent("SOLLAVOCoreSecurity", "Views/Templates/ContainerTemplate_ES.html", contextRequest);
                // The container template receives the message in {MESSAGE_BODY} and the footer
                // pieces in the FOOTER tokens; when the template is null or empty these
                // replacements are skipped.
                if (!string.IsNullOrEmpty(containerResource))
                {
                    containerResource = containerResource.Replace("{MESSAGE_BODY}", message);

                    // Companies with a custom domain get an empty footer; all others get the
                    // global footer.
                    if (contextRequest != null && contextRequest.Company != null && !string.IsNullOrEmpty(contextRequest.Company.CustomDomain))
                    {
                        containerResource = containerResource.Replace("{FOOTER_TEXT}", "");
                    }
                    else
                    {
                        // GetGlobalFooter may return null; String.Replace treats a null
                        // replacement as empty, so the token is removed instead of throwing.
                        containerResource = containerResource.Replace("{FOOTER_TEXT}", GetGlobalFooter(moduleKey, contextRequest));
                    }

                    // The footer image address is fixed, and its link points to the platform home
                    // URL.
                    containerResource = containerResource.Replace("{FOOTER_IMG_URL}", "https://assets.example/resources/platform-icon-grey-transparent-w150.png");
                    containerResource = containerResource.Replace("{FOOTER_IMG_LINK}", SOLLAVO.Core.Web.Urls.GetHome());
                }
                message = containerResource;

                mail.Body = message;



                // Every mail on this route is sent as HTML, even when the message was plain text.
                mail.IsBodyHtml = true;

                // SSL follows the SMTPSSLEnabled company setting read above.
                smtpClient.EnableSsl = SMTPSSLEnabled;
                mail.Subject = subject;
                smtpClient.Credentials = SMTPUserInfo;

                // Send blocks this pool thread until the server accepts or rejects the message; a
                // rejection throws into the outer catch.
                smtpClient.Send(mail);
                mail.Dispose();

                
            }
            catch (Exception ex)
            {
                My.EventLog.Exception(ex, contextRequest);
            }
        }

        /// <summary>
        /// With a null first argument and a null calendar, this resolves to the seven-parameter
        /// SendMail, so the message is sent without the container template or footer. Exceptions
        /// that SendMail lets out stay inside the queued task and are not seen by the caller.
        /// </summary>
        public static void SendMailAsync(string toEmail, string subject, string message, SOLLAVO.Core.My.ContextRequest contextRequest )
        {
            Task.Run(() =>
            {
                Mail.SendMail(null, toEmail, subject, message, contextRequest, null);
            });
        }

        /// <summary>
        /// Unlike the overload above, this goes through SendMessageAsync, so the message is wrapped
        /// in the container template and the calendar event only sets the sender; no invitation is
        /// produced.
        /// </summary>
        public static void SendMailAsync(string toEmail, string subject, string message, CalendarEvent calendarEvent, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            Mail mail = new Mail();

            mail.SendMessageAsync(toEmail, subject, message, calendarEvent, contextRequest);
        }
        /// <summary>
        /// Takes the request from My.Context.CurrentContext, so a current context must exist when
        /// this is called.
        /// </summary>
        public static void SendMail(string toEmail, string subject, string message, string moduleKey)
        {
            Mail.SendMail(toEmail, subject, message, My.Context.CurrentContext.ContextRequest, moduleKey);
        }

        /// <summary>
        /// Sends without a calendar event and without an explicit sender.
        /// </summary>
        public static void SendMail(string toEmail, string subject, string message, SOLLAVO.Core.My.ContextRequest contextRequest, string moduleKey=null)
        {
            SendMail(toEmail, subject, message, contextRequest, null, moduleKey);
        }

        /// <summary>
        /// Passes a null fromEmail, so the sender comes from the organizer, the module settings or
        /// the company settings.
        /// </summary>
        public static void SendMail(string toEmail, string subject, string message, SOLLAVO.Core.My.ContextRequest contextRequest, CalendarEvent calendarEvent, string moduleKey=null)
        {
            SendMail(null, toEmail, subject, message, contextRequest, calendarEvent, moduleKey);
        }
        /// <summary>
        /// Synchronous main send. Only the final send is guarded: a failure while reading settings,
        /// parsing the port, building addresses or writing the calendar file propagates to the
        /// caller. When calendarEvent is set, the mail carries an HTML view and an iCalendar view
        /// instead of a plain body.
        /// </summary>
        public static void SendMail(string fromEmail, string toEmail, string subject, string message, SOLLAVO.Core.My.ContextRequest contextRequest, CalendarEvent calendarEvent, string moduleKey=null)
        {

            string mailProvider = "";


            if (mailProvider != "sendgrid")
            {
                // Logs the attempt with the recipient before any setting is read.
                My.EventLog.Action("sendmail smtp, " + toEmail, null, contextRequest);

                #region get mail server config
                string SMTPServerName = null;
                string SMTPPort = null;
                string SMTPUser = null;
                string SMTPPassword = null;
                string SMTPFromName = null;
                string SMTPFromEmail = null;

                string configbhSmtpSSLEnabled = null; 


                bool SMTPSSLEnabled = true;
                if (configbhSmtpSSLEnabled!=null)
                    SMTPSSLEnabled = Convert.ToBoolean(configbhSmtpSSLEnabled);


                if (SMTPServerName == null)
                    SMTPServerName = (string)Configuration.CompanyAppSettings.GetValue("SMTPServer", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "smtp.sendgrid.net", false);

                if (SMTPPort == null)
                    SMTPPort = (string)Configuration.CompanyAppSettings.GetValue("SMTPPort", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "587", false);

                if (SMTPUser == null)
                    SMTPUser = (string)Configuration.CompanyAppSettings.GetValue("SMTPUser", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "email-used-in-sendgrid@azure.com", false);

                if (SMTPPassword == null)
                    SMTPPassword = (string)Configuration.CompanyAppSettings.GetValue("SMTPPassword", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "P@ssw0rd", false);
                #endregion

                // Sender name lookup: first the email-from-name setting of the request's module,
                // then the company SMTPFromName setting when that is null or empty. Example: if
                // the module setting returns an empty string, string.IsNullOrEmpty passes the
                // lookup on to the company setting.
                if (SMTPFromName == null)
                {
                    //Search sender name in module settings
                    if (contextRequest != null && contextRequest.Module != null)
                    {
                        string customValue = (string)Configuration.ModuleAppSettings.GetValue("email-from-name", contextRequest.Module.ModuleKey, "String", null, false);
                        if (customValue != null)
                        {
                            SMTPFromName = customValue;
                        }
                    }
                    
                    if (string.IsNullOrEmpty(SMTPFromName))
                    {
                        SMTPFromName = (string)Configuration.CompanyAppSettings.GetValue("SMTPFromName", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "System contact", false);
                    }
                }
                    

                // The sender address follows the same two-step lookup, using the email-from module
                // setting.
                if (SMTPFromEmail == null)
                {
                    //Search sender email in module settings
                    if (contextRequest != null && contextRequest.Module != null)
                    {
                        string customValue = (string)Configuration.ModuleAppSettings.GetValue("email-from", contextRequest.Module.ModuleKey, "String", null, false);
                        if (customValue != null)
                        {
                            SMTPFromEmail = customValue;
                        }
                    }

                    if (string.IsNullOrEmpty(SMTPFromEmail))
                    {
                        SMTPFromEmail = (string)Configuration.CompanyAppSettings.GetValue("SMTPFromEmail", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "string", "no-reply@nomail.com", false);
                    }
                    
                }
                    

                if (configbhSmtpSSLEnabled == null)
                    SMTPSSLEnabled = (bool)Configuration.CompanyAppSettings.GetValue("SMTPSSLEnabled", "SOLLAVOCoreSecurity", Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"), "bool", true, false);

                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(SMTPServerName);
                // A non-numeric port makes int.Parse throw here, outside the inner try, so the
                // caller sees the FormatException.
                smtpClient.Port = int.Parse(SMTPPort);
                NetworkCredential SMTPUserInfo = new NetworkCredential(SMTPUser, SMTPPassword);

                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                MailAddress fromAddress = null;


                // Sender precedence on this route: organizer, then fromEmail, then the configured
                // sender with the company override. An explicit fromEmail is used as both the
                // address and the display name.
                if (fromEmail!=null || (calendarEvent != null && calendarEvent.Orgaizer != null))
                {
                    if (calendarEvent != null && calendarEvent.Orgaizer != null)
                    {
                        fromAddress = new MailAddress(calendarEvent.Orgaizer.Email, calendarEvent.Orgaizer.DisplayName);
                    }
                    else
                    {
                        fromAddress = new MailAddress(fromEmail, fromEmail);
                    }
                        
                }
                else
                {
                    // Same company override as in SendMailInSeperateThread: the company name
                    // becomes the display name only when CustomDomain and Name are both set.
                    fromAddress = new MailAddress(SMTPFromEmail, SMTPFromName);
                    if (contextRequest != null && contextRequest.Company != null)
                    {
                        string customMailsender = SMTPFromEmail;

                        if (!string.IsNullOrEmpty(contextRequest.Company.CustomEmailSender))
                        {
                            customMailsender = contextRequest.Company.CustomEmailSender;
                        }

                        if (!string.IsNullOrEmpty(contextRequest.Company.CustomDomain) && !string.IsNullOrEmpty(contextRequest.Company.Name))
                        {
                            fromAddress = new MailAddress(customMailsender, contextRequest.Company.Name);
                        }
                    }
                }

                MailAddress toAddress = new MailAddress(toEmail);
                // Decoding happens before the calendar block, so the decoded text also reaches the
                // HTML alternate view and X-ALT-DESC, not only the body.
                if (!message.Contains("<") && !message.Contains(">"))
                {
                    message = HttpUtility.HtmlDecode(message);
                }
                MailMessage mail = new MailMessage(fromAddress, toAddress);


                smtpClient.UseDefaultCredentials = false;
                // A calendar mail gets no Body; its content travels only in the alternate views
                // added below.
                if (calendarEvent == null)
                {

                    mail.Body = message;

                    mail.IsBodyHtml = true;

                }

                smtpClient.EnableSsl = SMTPSSLEnabled;
                mail.Subject = subject;
                smtpClient.Credentials = SMTPUserInfo;


                Attachment attachmentEmail = null;
                string icsFile = null;
                // Builds an iCalendar invitation line by line. Start and End must have values:
                // .Value on a null one throws InvalidOperationException, which escapes the inner
                // try and reaches the caller.
                if (calendarEvent != null)
                {
                    StringBuilder sCalendar = new StringBuilder();
                    sCalendar.AppendLine("BEGIN:VCALENDAR");
                    sCalendar.AppendLine("PRODID:-//Microsoft Corporation//Outlook 14.0 MIMEDIR//EN");
                    sCalendar.AppendLine("VERSION:2.0");

                    // METHOD:CANCEL asks the receiving calendar to drop the event, and
                    // METHOD:REQUEST asks it to add or update the event.
                    if (calendarEvent.Canceled)
                    {
                        sCalendar.AppendLine("METHOD:CANCEL");
                    }
                    else
                    {
                        sCalendar.AppendLine("METHOD:REQUEST");
                    }
                        

                    sCalendar.AppendLine("X-MS-OLK-FORCEINSPECTOROPEN:TRUE");
                    sCalendar.AppendLine("BEGIN:VEVENT");
                    // Writes one ATTENDEE line per entry in Attendants, each asking for a reply
                    // through RSVP=TRUE; Attendants must not be null.
                    foreach (var user in calendarEvent.Attendants)
                    {
                        sCalendar.AppendLine("ATTENDEE;ROLE=REQ-PARTICIPANT;CN=\"" + user.DisplayName + "\";RSVP=TRUE:MAILTO:" + user.Email);
                    }


                    // The Organizators list takes priority; the single Orgaizer is written only
                    // when the list is empty, and with neither there is no ORGANIZER line.
                    // Organizators must not be null.
                    if (calendarEvent.Organizators.Count>0){
                        foreach (var user in calendarEvent.Organizators)
                        {
                            sCalendar.AppendLine("ORGANIZER;CN=\"" + user.DisplayName + "\":MAILTO:" + user.Email);
                        }
                    }
                    else if (calendarEvent.Orgaizer != null)
                    {
                        sCalendar.AppendLine("ORGANIZER;CN=\"" + calendarEvent.Orgaizer.DisplayName + "\":MAILTO:" + calendarEvent.Orgaizer.Email);
                    }
                    

                    sCalendar.AppendLine("CLASS:PUBLIC");
                    // All times use the pattern yyyyMMdd\THHmmss\Z with a literal T and Z and no
                    // time zone conversion, so Start, End and FrequencyTo are expected in UTC; for
                    // 09:05:07 the time part reads T090507Z.
                    sCalendar.AppendLine("CREATED:" + DateTime.UtcNow.ToString("yyyyMMdd\\THHmmss\\Z"));
                    // Cancelling a single occurrence (Canceled set, CandeledAllItems not set) adds
                    // a RECURRENCE-ID built from Start, so the client removes only that
                    // occurrence; without it the cancellation applies to the whole event with this
                    // UID.
                    if (!calendarEvent.CandeledAllItems && calendarEvent.Canceled)
                    {
                        sCalendar.AppendLine("RECURRENCE-ID;VALUE=DATE-TIME:" + calendarEvent.Start.Value.ToString("yyyyMMdd\\THHmmss\\Z")); //to generate uniq IDs for each recurring event
                    }
                        
                    // Line breaks become the two-character \n escape, keeping the description on
                    // one content line.
                    if (calendarEvent.Description != null)
                    {
                        sCalendar.AppendLine("DESCRIPTION:" + calendarEvent.Description.Replace(Environment.NewLine, "\\n"));
                    }
                        
                    sCalendar.AppendLine("DTEND:" + calendarEvent.End.Value.ToString("yyyyMMdd\\THHmmss\\Z"));
                    sCalendar.AppendLine("DTSTAMP:" + DateTime.UtcNow.ToString("yyyyMMdd\\THHmmss\\Z"));
                    // A repeat rule is added only when SimpleFrequency has a value. Day names come
                    // from the en-US culture whatever the thread culture is. For a Start on a
                    // Tuesday, Biweekly with FrequencyTo set gives
                    // RRULE:FREQ=WEEKLY;INTERVAL=2;BYDAY=Tu;UNTIL= followed by the formatted end.
                    if (calendarEvent.SimpleFrequency.HasValue)
                    {
                        System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
                        string until = "";
                        if (calendarEvent.FrequencyTo.HasValue)
                        {
                            until = ";UNTIL=" + calendarEvent.FrequencyTo.Value.ToString("yyyyMMdd\\THHmmss\\Z");
                        }
                        switch (calendarEvent.SimpleFrequency.Value)
                        {

                            case FrequencyTypes.Monthly:
                                break;
                            case FrequencyTypes.Weekley:
                                sCalendar.AppendLine("RRULE:FREQ=WEEKLY;BYDAY=" + dateTimeFormatInfo.GetShortestDayName(calendarEvent.Start.Value.DayOfWeek) + until);
                                break;
                            case FrequencyTypes.Daily:
                                sCalendar.AppendLine("RRULE:FREQ=DAILY;INTERVAL=1" + until);
                                break;
                            case FrequencyTypes.Biweekly:
                                sCalendar.AppendLine("RRULE:FREQ=WEEKLY;INTERVAL=2;BYDAY=" + dateTimeFormatInfo.GetShortestDayName(calendarEvent.Start.Value.DayOfWeek) + until);
                                break;
                            default:
                                break;
                        }
                    }
                    sCalendar.AppendLine("LAST-MODIFIED:" + DateTime.UtcNow.ToString("yyyyMMdd\\THHmmss\\Z"));
                    // IDEvent is the UID; keeping it the same across sends lets clients match
                    // updates and cancellations to the invitation they already received.
                    sCalendar.AppendLine("UID:" + calendarEvent.IDEvent);
                    sCalendar.AppendLine("DTSTART:" + calendarEvent.Start.Value.ToString("yyyyMMdd\\THHmmss\\Z"));
                    sCalendar.AppendLine("DTEND:" + calendarEvent.End.Value.ToString("yyyyMMdd\\THHmmss\\Z"));
                    sCalendar.AppendLine("LOCATION:" + calendarEvent.Location);
                    sCalendar.AppendLine("ACTION:DISPLAY");

                    // The HTML message is also embedded as the HTML description, with line breaks
                    // removed so it fits on a single content line.
                    sCalendar.AppendLine("X-ALT-DESC;FMTTYPE=text/html:" + message.Replace(Environment.NewLine, ""));

                    sCalendar.AppendLine("PRIORITY:5");
                    // SEQUENCE comes from Change; receiving clients treat a higher sequence for
                    // the same UID as a newer version of the event.
                    sCalendar.AppendLine("SEQUENCE:" + calendarEvent.Change.ToString());
                    sCalendar.AppendLine("SUMMARY:" + subject);
                    sCalendar.AppendLine("TRANSP:OPAQUE");

                    sCalendar.AppendLine("X-MICROSOFT-CDO-BUSYSTATUS:BUSY");
                    sCalendar.AppendLine("X-MICROSOFT-CDO-IMPORTANCE:1");
                    sCalendar.AppendLine("X-MICROSOFT-DISALLOW-COUNTER:FALSE");
                    sCalendar.AppendLine("X-MS-OLK-AUTOFILLLOCATION:FALSE");
                    sCalendar.AppendLine("X-MS-OLK-CONFTYPE:0");

                    sCalendar.AppendLine("BEGIN:VALARM");
                    // The alarm fires 60 minutes before the event starts.
                    sCalendar.AppendLine("TRIGGER:-PT60M");
                    sCalendar.AppendLine("END:VALARM");

                    if (calendarEvent.Canceled)
                        sCalendar.AppendLine("STATUS:CANCELLED");

                    sCalendar.AppendLine("END:VEVENT");
                    sCalendar.AppendLine("END:VCALENDAR");


                    // The calendar file goes to the Temp folder under the application path, so
                    // contextRequest must be non-null for calendar mails; a new Guid name keeps
                    // concurrent sends from overwriting each other's file.
                    string pathTempFile = contextRequest.CurrentContext.ApplicationPath + "Temp";
                    string fileNameRandom = Guid.NewGuid().ToString();
                    icsFile = pathTempFile + "\\" + fileNameRandom + ".ics";
                    System.IO.File.WriteAllText(icsFile, sCalendar.ToString());


                    //This is to support outlook calendar
                    AlternateView avCal = AlternateView.CreateAlternateViewFromString(message, new System.Net.Mime.ContentType("text/html"));
                    // The HTML view is added before the calendar view; in a multipart/alternative
                    // message, clients prefer the last view they can render.
                    mail.AlternateViews.Add(avCal);

                    // The content type method matches the METHOD line of the calendar body.
                    System.Net.Mime.ContentType ct2 = new System.Net.Mime.ContentType(calendarEvent.Canceled ? "text/calendar; method=CANCEL" : "text/calendar; method=REQUEST");
                    // The name parameter on the content type gives the calendar part the file name
                    // invite.ics.
                    ct2.Name = "invite.ics";
                    AlternateView avCal2 = AlternateView.CreateAlternateViewFromString(sCalendar.ToString(), ct2);
                    mail.AlternateViews.Add(avCal2);
                    // This header marks the whole message as a calendar message.
                    mail.Headers.Add("Content-class", "urn:content-classes:calendarmessage");
                }

                



                // Only sending is guarded here: an SMTP failure is logged and swallowed, so the
                // caller is not told that delivery failed.
                try
                {
                    if(attachmentEmail!=null)
                        mail.Attachments.Add(attachmentEmail);
                 
                    
                    smtpClient.Send(mail);

                    
                    
                    mail.Dispose();

                    // The temporary calendar file is deleted after a successful send.
                    if (!string.IsNullOrEmpty(icsFile))
                        System.IO.File.Delete(icsFile);
                }
                catch (Exception ex1)
                {
                    // The logged text names the recipient and includes the full exception text.
                    My.EventLog.Action(My.EventLog.Actions.Error, "No se pudo enviar el correo a " + toEmail + ", error: " + ex1.ToString());

                }
                
            }
        }



    }
}
