/*
 * Defines the placeholder strings that mail templates contain and that senders swap for real
 * values with String.Replace. For example, SendPasswordReset replaces TO_USER, COMPANY, APPURL and
 * URLRESETPASSWORD. The struct has no instance data and only holds static readonly fields.
 */
namespace SOLLAVO.Core.Security.BR
{
    // Keywords para usar en los templates de los mensajes.
    public struct MessageTokens
    {
        /// <summary>
        /// Values are matched literally and case-sensitively, braces included, so a template must
        /// contain the exact text.
        /// </summary>
        public static readonly string TO_USER = "{TO-USER}", FROM_USER = "{FROM-USER}",
    
                                      APPNAME = "{APPNAME}", ROLENAME = "{ROLENAME}", ROLEDESCRIPTION = "{ROLEDESCRIPTION}",
        
                                      COMPANY = "{COMPANY}", APPURL = "{APPURL}", URLREGISTER = "{URLREGISTER}", URLLOGIN = "{URLLOGIN}",
        
                                      URLRESETPASSWORD = "{URLRESETPASSWORD}",
        
                                      EMAILUSER = "{EMAILUSER}", EMAILGLOBALSENDER = "{EMAILGLOBALSENDER}",
        
                                      URLEMAILVALIDATION = "{URLEMAILVALIDATION}", PLATFORMNAME = "{PLATFORMNAME}", PLATFORMNAMESLOGAN = "{PLATFORMNAMESLOGAN}",
                                      APPNAMESLOGAN = "{APPNAMESLOGAN}", URLEMAILNOTVERIFIED = "{URLEMAILNOTVERIFIED}",
                                      URLEMAILVERIFICATIONCODE = "{URLEMAILVERIFICATIONCODE}", EMAILVERIFICATIONCODE = "{EMAILVERIFICATIONCODE}",
                                      URLMYACCOUT = "{URLMYACCOUNT}", PASSWORD = "{PASSWORD}", URLCONTACTUS = "{URLCONTACTUS}";
    }
}
