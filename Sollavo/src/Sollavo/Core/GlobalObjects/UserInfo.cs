/*
 * Carries basic user data: user name, first, last and display names, optional user and picture
 * ids, and a deleted flag. It holds no logic, and every member is a plain settable auto-property
 * that may be left at its default.
 */
using System;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Cache;
using System.Data.Common;
using System.Security;
using System.Transactions;
using Microsoft.Data.SqlClient;
using SOLLAVO.Core.Globals;

namespace SOLLAVO.Core.GlobalObjects
{
    /// <summary>
    /// Summary description for UserInfo
    /// </summary>
    public class UserInfo
    {

       
        public bool Deleted { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }

        public string LastName { get; set; }
        public Guid? GuidPicture { get; set; }
        public Guid? GuidUser { get; set; }
        public string DisplayName { get; set; }

      

        
    }
}
