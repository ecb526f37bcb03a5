/*
 * Argument classes passed to event handlers. UserCompanyCreatedEventArgs carries a secUserCompany
 * record and the request. UserLoginEventArgs carries a user, credentials, provider details and a
 * list of named parameters. Handlers can report back through Result. SendPasswordReset reads
 * ContextRequest back after its handler runs.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLLAVO.Core.Security.BR
{
    public class UserCompanyCreatedEventArgs
    {
        public SOLLAVO.Core.Security.BusinessObjects.secUserCompany UserCompany { get; set; }

        public SOLLAVO.Core.My.ContextRequest ContextRequest { get; set; }

        public Object Result { get; set; }
    }

    public class UserLoginEventArgs
    {
        /// <summary>
        /// CustomParams starts as an empty list, so SetParam and GetParam work at once; assigning
        /// null through the setter makes both throw.
        /// </summary>
        public UserLoginEventArgs()
        {
            CustomParams = new List<SOLLAVO.Core.My.CustomParam>();
        }
        
        public List<SOLLAVO.Core.My.CustomParam> CustomParams { get; set; }

        /// <summary>
        /// Updates the first parameter with that name or appends a new one, so names stay unique
        /// while only SetParam adds entries. Name matching is ordinal and case-sensitive.
        /// </summary>
        public void SetParam(String name, Object value)
        {
            SOLLAVO.Core.My.CustomParam cp = CustomParams.FirstOrDefault(p => p.Name == name);
            if (cp == null)
            {
                cp = new SOLLAVO.Core.My.CustomParam();
                cp.Name = name; 
                cp.Value = value;
                CustomParams.Add(cp);
            }
            else
                CustomParams.FirstOrDefault(p => p.Name == name).Value = value;
        }

        /// <summary>
        /// Returns null both for a missing name and for a stored null value, so the two cannot be
        /// told apart.
        /// </summary>
        public Object GetParam(String name)
        {
            SOLLAVO.Core.My.CustomParam cp = CustomParams.FirstOrDefault(p => p.Name == name);
            if (cp != null)
                return cp.Value;
            return null;
        }
        public SOLLAVO.Core.My.ContextRequest ContextRequest { get; set; }

        public SOLLAVO.Core.Security.BusinessObjects.secUser User { get; set; }
        
        public SOLLAVO.Core.Security.BusinessObjects.secUser_LoginProviders LoginProvider { get; set; }
        
        public String Username { get; set; }

        public String Code { get; set; }

        public String Password { get; set; }

        public String AppNameKey { get; set; }

        public bool InactiveByEmail { get; set; }

        public bool Inactive { get; set; }

        public String Token { get; set; }

        public String Email { get; set; }

        public String IdProvider { get; set; }

        public String Provider { get; set; }

        public Object Result { get; set; }
    }
}
