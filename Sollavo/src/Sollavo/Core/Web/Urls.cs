/*
 * Builds absolute URLs for the site's fixed pages and HTML tags for static files. GetSiteRoot
 * derives the root from the current request's scheme, host, port and path base. GetHome prefers a
 * configured application home over that root, and each page helper appends a fixed path to
 * GetHome. Helpers that take a ContextRequest follow the current request; the parameterless ones
 * call GetHome with null and so always start from the fixed default address.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using SOLLAVO.Core.My;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;

namespace SOLLAVO.Core.Web
{
    public class Urls
    {
        #region Url Context
        public enum IsForSelectTypes
        {
            IsForSelectManyToMany,
            IsForSelectUpdateRelation,
            IsForSelectLookUp
        }        
        public static string GetUrlForAction(string virtualPath)
        {

            return string.Empty;
        }
        /// <summary>
        /// Uses scheme and host only and assumes context.HttpContext is set. The path base is not
        /// included, so an app hosted under a sub-path gets the bare host root here but the full
        /// root from GetSiteRoot.
        /// </summary>
        public static string GetUrl(ContextRequest context)
        {
            return Microsoft.AspNetCore.Http.Extensions.UriHelper.BuildAbsolute(context.HttpContext.Request.Scheme, context.HttpContext.Request.Host);
        }
        public static string GetSiteRoot()
        {
            return GetSiteRoot(null);
        }
        public static string GetSiteRoot(ContextRequest contextRequest)
        {
            // The context stays null when no ContextRequest is given or it has no HttpContext, and
            // both cases fall through to the fixed default address.
            HttpContext context = null;
            if (contextRequest != null)
                context = contextRequest.HttpContext;

            if (context != null)
            {

                string port = context.Connection.LocalPort.ToString();

                // LocalPort is the server's listening port, not the client-visible port, and an
                // int's string is never null. It is dropped for 80 and 443, so https on 80 or http
                // on 443 also lose the port, and whenever Host already carries a port.
                if (port == null || port == "80" || port == "443" || context.Request.Host.Port.HasValue)
                    port = "";
                else
                    port = ":" + port;

                // Host.Value can already carry a port, in which case no second port is appended.
                string sUrl = context.Request.Scheme + "://" + context.Request.Host.Value + port + context.Request.PathBase;
                if (sUrl.EndsWith("/"))
                    sUrl = sUrl.Substring(0, sUrl.Length - 1);
                return sUrl;
            }

            return "http://app.example";
        }
        public static string GetHome()
        {
            return GetHome(null);
        }
        public static string GetHome(ContextRequest contextRequest)
        {
            // Resolution order: a non-empty ApplicationHome on the current context wins, then the
            // request-derived site root, then the fixed default address.
            if (contextRequest != null && contextRequest.CurrentContext != null && !String.IsNullOrEmpty(contextRequest.CurrentContext.ApplicationHome))
            {
                return contextRequest.CurrentContext.ApplicationHome;
            }

            StringBuilder builder = new StringBuilder();
            if (contextRequest != null && contextRequest.HttpContext != null)
            {
                // When an HttpContext exists but its Request is null, nothing is appended and the
                // result is an empty string rather than the default address.
                if (contextRequest.HttpContext.Request != null)
                    return GetSiteRoot(contextRequest);
            }
            else
            {
                builder.Append("http://app.example");
            }
            return builder.ToString();
        }
        public static string GetRegister(ContextRequest contextRequest)
        {
            StringBuilder builder = new StringBuilder();
            // Register and login links follow whatever GetHome resolves, including a configured
            // ApplicationHome.
            builder.Append(GetHome(contextRequest));
            builder.Append("/Go/Register");
            return builder.ToString();
        }
        public static string GetLogin(ContextRequest contextRequest)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome(contextRequest));
            builder.Append("/Go/Login");
            return builder.ToString();
        }
        public static string GetHomeApp(string moduleKey)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome());
            builder.Append("/Home/App/" + moduleKey);
            return builder.ToString();
        }
        public static string GetRootApp(string moduleKey)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome());
            builder.Append("/" + moduleKey);
            return builder.ToString();
        }
        /// <summary>
        /// Produces the same string as GetRootApp; the overload below differs only in resolving the
        /// home from the given request.
        /// </summary>
        public static string GetDashboardApp(string moduleKey)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome());
            builder.Append("/" + moduleKey + "");
            return builder.ToString();
        }
        public static string GetDashboardApp(string moduleKey, ContextRequest contextRequest)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome(contextRequest));
            builder.Append("/" + moduleKey + "");
            return builder.ToString();
        }
        public static string GetMyAccount()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome());
            builder.Append("/Go/MyAccount");
            return builder.ToString();
        }
        public static string GetContactUs()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome());
            builder.Append("/Go/ContactUs");
            return builder.ToString();
        }
        public static string GetEmailValidation()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome());
            builder.Append("/Go/EmailValidation");
            return builder.ToString();
        }
        #endregion
        #region "Virtual Path Helpers"
        public static string CSSFile(string path)
        {
            string l_folder = "";

            // The path goes through Tag before being placed in the href. l_folder is an empty
            // prefix, so the href is exactly Tag's result.
            return string.Format("<link href='" + l_folder + "{0}' rel='stylesheet' type='text/css' />", Tag(path));
        }

        public static string JScriptFile(string path)
        {
            string l_folder = "";

            // Same construction as CSSFile, placing Tag's result in the script src.
            return string.Format("<script src='" + l_folder + "{0}' type='text/javascript'></script>", Tag(path));
        }

        public static string Tag(string rootRelativePath)
        {

            return string.Empty;
        }
        #endregion
        /// <summary>
        /// Like the other parameterless helpers, this ignores the request and builds on the default
        /// home.
        /// </summary>
        public static string GetLogOff()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetHome());
            builder.Append("/Go/LogOff");
            return builder.ToString();
        }
    }
}
