/*
 * Holds IpResult, a two-string shape with country and loc, and a helper that gives users without a
 * time zone a default one.
 */
using System;
using SOLLAVO.Core.My;
using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System.Linq.Dynamic.Core;
using System.Text;

namespace SOLLAVO.Core.Globalization
{
    public class IpResult
    {
        public string country { get; set; }
        public string loc { get; set; }

        public IpResult()
        {
        }
    }
    public class Utils
    {
        
        /// <summary>
        /// Runs only when the user's TimeZoneId is null and the request carries an HTTP request. It
        /// sets "America/Mexico_City" and saves just that field through UpdateAgile. Any exception
        /// is logged rather than thrown, and then an Info action is logged.
        /// </summary>
        public static void SetUserDefaultTimeZone(ContextRequest contextRequest) {
            StringBuilder str = new StringBuilder();
            if (contextRequest.User.TimeZoneId == null && contextRequest.HttpContext != null && contextRequest.HttpContext.Request != null)
            {
                try
                {
                    contextRequest.User.TimeZoneId = "America/Mexico_City";
                    SOLLAVO.Core.Security.BR.secUsersBR.Instance.UpdateAgile(contextRequest.User, "TimeZoneId");
                    contextRequest.User.TimeZoneId = "America/Mexico_City";
                }
                catch (Exception ex)
                {
                    EventLog.Exception(ex, contextRequest);
                }
                EventLog.Action(EventLog.Actions.Info, str.ToString(), contextRequest);
            }
        }
    }
}
