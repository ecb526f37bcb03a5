/*
 * Resolves which company module serves the request's host, and gathers route, query, form and
 * ambient context data into a ContextRequest. GetDomainCompany first checks the global cache keys
 * "is-domain-company-{host}", "domain-company-{host}" and "domain-company-{host}{companyGuid}". On
 * a miss, or when another company is involved, it queries secCompaniesBR and secCompanyModulesBR
 * and writes the result back under those keys, so later requests on the same host can be served
 * from the cache. GetContextRequest builds on the ambient SOLLAVO.Core.My.Context, the web root
 * and the UI culture, and calls GetRouteDataOrQueryParam and GetOverrideApp, which prefer route
 * data over the query string. GetForPropagateExtraParams rebuilds a query string from the current
 * request's parameters.
 */
using SOLLAVO.Core;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Routing;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Mvc.Routing;
using System.Net.Http;
using Microsoft.AspNetCore.Routing.Template;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using System.IO;
using System.Web;
using Microsoft.AspNetCore.Hosting;

namespace SOLLAVO.Core.Web
{
    /// <summary>
    /// All members are static and the class keeps no fields; the shared state its methods touch is
    /// the global cache and SOLLAVO.Core.My.Context.CurrentContext.
    /// </summary>
    public class Utils
    {

        /// <summary>
        /// Path.Combine joins the web root and the relative path, e.g. a root of
        /// "/srv/site/wwwroot" and "uploads/a.png" give "/srv/site/wwwroot/uploads/a.png"; if
        /// relativePath is itself rooted, Path.Combine returns it unchanged and the web root is
        /// dropped.
        /// </summary>
        public static string GetLocalApplicationPath(string relativePath, ContextRequest contextRequest)
        {
            return Path.Combine(contextRequest.Hosting.WebRootPath, relativePath);
        }

        /// <summary>
        /// Resolves the host with neither a context request nor a floating company, so only a
        /// company in the ambient context can steer the choice among several companies sharing the
        /// domain.
        /// </summary>
        public static SOLLAVO.Core.Security.BusinessObjects.secCompanyModule GetDomainCompany(HttpContext context)
        {
            return Utils.GetDomainCompany(context, (ContextRequest)null);
        }

        /// <summary>
        /// Passes a floating company with no context request; the full overload then creates an
        /// empty ContextRequest for its queries.
        /// </summary>
        public static SOLLAVO.Core.Security.BusinessObjects.secCompanyModule GetDomainCompany(HttpContext context, SOLLAVO.Core.Security.BusinessObjects.secCompany company)
        {
            return Utils.GetDomainCompany(context, null, company);
        }

        /// <summary>
        /// Passes a context request with no floating company, so the ambient context company is
        /// used instead when the host is shared by several companies.
        /// </summary>
        public static SOLLAVO.Core.Security.BusinessObjects.secCompanyModule GetDomainCompany(HttpContext context, ContextRequest contextRequest)
        {
            return Utils.GetDomainCompany(context, contextRequest, null);
        }

        /// <summary>
        /// Returns the secCompanyModule for the request host, or null. Cached "is-domain-company"
        /// entries decide whether the database is queried. When floatCompany, or else the ambient
        /// context company, differs from the domain's default company, the method looks for that
        /// company's module of the same module and returns it in place of the default. The two
        /// hard-coded hosts skip all lookup and always give null.
        /// </summary>
        public static SOLLAVO.Core.Security.BusinessObjects.secCompanyModule GetDomainCompany(HttpContext context, ContextRequest contextRequest, SOLLAVO.Core.Security.BusinessObjects.secCompany floatCompany)
        {
            StringBuilder refBuilder = new StringBuilder();
            // Queries below pass contextRequest to the business layer, so a null is replaced by an
            // empty request rather than passed on.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
            }
            SOLLAVO.Core.Security.BusinessObjects.secCompanyModule companyDomain = null;
            SOLLAVO.Core.Security.BusinessObjects.secCompany company = null;
            SOLLAVO.Core.Security.BusinessObjects.secCompanyModule companyModuleValidButNotDefault = null; 
            SOLLAVO.Core.Security.BusinessObjects.secCompanyModule candidateDefault = null;
            bool isAppDomainWithOtherCompany = false;
            // HostString.Value includes a port when one is present, so the same site on two ports
            // gives two separate sets of cache keys.
            HostString host = context.Request.Host;
            string domain = host.Value;
            refBuilder.AppendLine("domain:" + domain);
            if (floatCompany != null)
            {
                refBuilder.AppendLine("floatcompany:" + floatCompany.Name);
            }
            
            
            // For these two hosts every lookup is skipped; nothing is cached, and the method ends
            // returning null.
            if (domain != "localhost" && domain != "app-platform.example")
            {
                // A cached false means the host was looked up before and matched no company
                // module; a cached true means "domain-company-{host}" holds the default module. A
                // null means the host has never been resolved.
                object objIsDomainCompany = Caching.GetFromGlobal("is-domain-company-" + domain); // = true, ya se conoce que el dominio pertenece a otra empresa que la del asset
                refBuilder.AppendLine("objIsDomainCompany: is-domain-company-" + domain);
                bool isDomainCompany = false;
                // Cache-hit path for a caller-supplied company: it starts from the domain's cached
                // default module and only switches when that default belongs to a different
                // company.
                if (floatCompany != null && objIsDomainCompany != null)
                {
                    refBuilder.AppendLine("floatCompany: " + floatCompany.Name + ", objIsDomainCompany not null");
                    isDomainCompany = (bool)objIsDomainCompany;
                    if (isDomainCompany)
                    {
                        refBuilder.AppendLine("isDomainCompany: true");
                        object objCompanyDomainDefault = Caching.GetFromGlobal("domain-company-" + domain); //Empresa Default del dominio
                        refBuilder.AppendLine("objCompanyDomainDefault: domain-company-" + domain);
                        if (objCompanyDomainDefault != null)
                        {
                            refBuilder.AppendLine("objCompanyDomainDefault: != null ");
                            companyDomain = (SOLLAVO.Core.Security.BusinessObjects.secCompanyModule)objCompanyDomainDefault;

                            // A floating company with an empty Guid never overrides the domain
                            // default, and isAppDomainWithOtherCompany stays false.
                            if (floatCompany.GuidCompany != Guid.Empty)
                            {
                                if (companyDomain.GuidCompany != floatCompany.GuidCompany)
                                {
                                    refBuilder.AppendLine("floatCompany: " + floatCompany.GuidCompany.ToString() + "|" + floatCompany.Name + ", companyDomain:" + companyDomain.GuidCompany.ToString() + "|" + companyDomain.secCompany.Name);
                                    isAppDomainWithOtherCompany = true;
                                    // Per-company key written at the end of this method, e.g. host
                                    // "shop.example" and company Guid G give
                                    // "domain-company-shop.example" + G. If it is missing,
                                    // companyDomain keeps the default module, and the flag sends
                                    // control to the database path below.
                                    object objCompanyDomainNotDefault = Caching.GetFromGlobal("domain-company-" + domain + floatCompany.GuidCompany.ToString());
                                    if (objCompanyDomainNotDefault != null)
                                    {
                                        refBuilder.AppendLine("objCompanyDomainNotDefault: != null : " + ((SOLLAVO.Core.Security.BusinessObjects.secCompanyModule)objCompanyDomainNotDefault).secCompany.Name);
                                        companyDomain = (SOLLAVO.Core.Security.BusinessObjects.secCompanyModule)objCompanyDomainNotDefault;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (objIsDomainCompany != null && SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null)
                {
                    // Same as the floating-company branch, but it uses the ambient context company
                    // and runs only when no floatCompany was given.
                    refBuilder.AppendLine("objIsDomainCompany: != null, XX142 ");
                    isDomainCompany = (bool)objIsDomainCompany;
                    // For this one host, the lookup of the default module runs even when the
                    // cached flag is false.
                    if (domain == "expenses.customer-one.example") // Gastos Tiene subdominio
                    {
                        isDomainCompany = true;
                    }
                    if (isDomainCompany)
                    {
                        refBuilder.AppendLine("isDomainCompany: true");
                        object objCompanyDomainDefault = Caching.GetFromGlobal("domain-company-" + domain); //Empresa Default del dominio
                        refBuilder.AppendLine("domain-company-" + domain);
                        if (objCompanyDomainDefault != null)
                        {
                            refBuilder.AppendLine("objCompanyDomainDefault != null ");
                            companyDomain = (SOLLAVO.Core.Security.BusinessObjects.secCompanyModule)objCompanyDomainDefault;
                            refBuilder.AppendLine("companyDomain: " + companyDomain.GuidCompany + ", CurrentContext.Company.GuidCompany: " + SOLLAVO.Core.My.Context.CurrentContext.Company.GuidCompany);
                            if (companyDomain.GuidCompany != SOLLAVO.Core.My.Context.CurrentContext.Company.GuidCompany)
                            {
                                refBuilder.AppendLine("companyDomain != SOLLAVO.Core.My.Context.CurrentContext.Company.GuidCompany ");
                                isAppDomainWithOtherCompany = true;
                                object objCompanyDomainNotDefault = Caching.GetFromGlobal("domain-company-" + domain + SOLLAVO.Core.My.Context.CurrentContext.Company.GuidCompany);
                                if (objCompanyDomainNotDefault != null)
                                {
                                    refBuilder.AppendLine("objCompanyDomainNotDefault: " + ((SOLLAVO.Core.Security.BusinessObjects.secCompanyModule)objCompanyDomainNotDefault).secCompany.GuidCompany);
                                    companyDomain = (SOLLAVO.Core.Security.BusinessObjects.secCompanyModule)objCompanyDomainNotDefault;
                                }
                            }
                        }
                    }
                }
                // A cached answer is reused only when no other company was detected. In that case
                // a cached false ends here with companyDomain still null, and a cached true is
                // resolved from the cache further down.
                if (objIsDomainCompany != null && !isAppDomainWithOtherCompany)
                {
                    isDomainCompany = (bool)objIsDomainCompany;
                    refBuilder.AppendLine("objIsDomainCompany != null && isAppDomainWithOtherCompany == false , isDomainCompany: " + isDomainCompany.ToString());
                }
                else
                {
                    // Reached on a cache miss, or when the domain's default company differs from
                    // the requested one; the database decides, and the cache is refreshed
                    // afterwards.
                    refBuilder.AppendLine("REF: 936482");
                    secCompaniesBR companiesBR = new secCompaniesBR(true);
                    // With a companyKey in the query, only the company is looked up, by domain and
                    // NameKey together; companyDomain keeps whatever value the cache branches gave
                    // it.
                    if (!string.IsNullOrEmpty(context.Request.Query["companyKey"]))
                    {
                        refBuilder.AppendLine("companyKey: " + context.Request.Query["companyKey"]);
                        string nameKey = context.Request.Query["companyKey"];
                        company = companiesBR.GetBy(p => p.CustomDomain == domain && p.NameKey == nameKey, SOLLAVO.Core.Security.BusinessObjects.secCompany.PropertyNames.secCompUISetting).FirstOrDefault();
                        refBuilder.AppendLine("companyFromNameKey: " + (company != null).ToString());
                    }
                    else
                    {
                        // Every company whose CustomDomain equals the host is a candidate; the
                        // count picks which of the branches below runs.
                        List<secCompany> candidates = companiesBR.GetBy(p => p.CustomDomain == domain, contextRequest);
                        refBuilder.AppendLine(candidates.Count + " Empresas encontradas con el dominio" + domain);
                        
                        // A single company owns the domain, so its module flagged DefaultInPublic
                        // is used; if it has none, companyDomain becomes null and false is cached.
                        if (candidates.Count == 1) // 1. Si solo una empresa, entonces esa es.
                        {
                            var guidCpmpanyUniqueCandidate = candidates[0].GuidCompany;
                            companyDomain = new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCpmpanyUniqueCandidate && p.DefaultInPublic == true
                                , contextRequest
                                , i => i.secCompany.secCompUISetting
                                , i => i.secModule).FirstOrDefault();
                            refBuilder.AppendLine("guidCpmpanyUniqueCandidate " + guidCpmpanyUniqueCandidate);
                            refBuilder.AppendLine("companyDomain != null  " + (companyDomain != null).ToString());
                        }
                        else if (candidates.Count > 1 && floatCompany != null && floatCompany.GuidCompany != Guid.Empty)
                        {
                            // The host is shared and the caller named a company; that company must
                            // be one of the candidates, or nothing here changes companyDomain.
                            refBuilder.AppendLine("candidates.Count > 1 &&  floatCompany != null && floatCompany.GuidCompany != Guid.Empty");
                            Guid guidCompanyCurrent = floatCompany.GuidCompany;
                            refBuilder.AppendLine("guidCompanyCurrent: " + guidCompanyCurrent);
                            var  companyMatch = candidates.FirstOrDefault(p => p.GuidCompany == guidCompanyCurrent);
                            // companyDomain is already set only when the cache branch above loaded
                            // the domain default. In that case only the requested company's module
                            // for the same GuidModule is needed.
                            if(companyMatch != null && companyDomain != null)
                            {
                                refBuilder.AppendLine("companyMatch != null && companyDomain != null");
                                companyModuleValidButNotDefault = new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCompanyCurrent && p.secModule.GuidModule == companyDomain.GuidModule
                                , contextRequest
                                , i => i.secCompany.secCompUISetting
                                , i => i.secModule).FirstOrDefault();
                                refBuilder.AppendLine("companyModuleValidButNotDefault.GuidCompany : " + companyModuleValidButNotDefault?.GuidCompany);
                            }
                            else if (companyMatch != null)
                            {
                                // No default is known yet, so the domain's public default module
                                // is loaded first. The requested company's module for that same
                                // module is then sought, and the flag is set only if the two
                                // belong to different companies.
                                refBuilder.AppendLine("companyMatch != null");
                                // This query uses the GetBy overload without contextRequest and
                                // includes secCompany and secModule, not secCompUISetting.
                                companyDomain = new secCompanyModulesBR(true).GetBy(p => p.CustomDomain == domain && p.DefaultInPublic == true
                                , i => i.secCompany, i => i.secModule).FirstOrDefault();
                                companyModuleValidButNotDefault = companyDomain == null ? null : new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCompanyCurrent && p.secModule.GuidModule == companyDomain.GuidModule
                                , contextRequest
                                , i => i.secCompany.secCompUISetting
                                , i=> i.secModule).FirstOrDefault();
                                if (companyDomain != null && companyModuleValidButNotDefault != null)
                                {
                                    refBuilder.AppendLine("companyDomain != null && companyModuleValidButNotDefault != null");
                                    if (companyDomain.secCompany != null && companyModuleValidButNotDefault.secCompany != null)
                                    {
                                        refBuilder.AppendLine("companyDomain.secCompany != null && companyModuleValidButNotDefault.secCompany != null");
                                        if (companyDomain.secCompany.GuidCompany != companyModuleValidButNotDefault.secCompany.GuidCompany)
                                        {
                                            refBuilder.AppendLine("companyDomain.secCompany.GuidCompany != companyModuleValidButNotDefault.secCompany.GuidCompany");
                                            isAppDomainWithOtherCompany = true;
                                        }
                                    }
                                }
                            }
                        }
                        else if (candidates.Count > 1 && SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null)
                        {
                            // Same resolution as the floating-company branch, driven by the
                            // ambient context company when no usable floatCompany was given.
                            refBuilder.AppendLine("Empresa en contexto " + SOLLAVO.Core.My.Context.CurrentContext.Company.Name);
                            Guid guidCompanyCurrent = SOLLAVO.Core.My.Context.CurrentContext.Company.GuidCompany;
                            var companyMatch = candidates.FirstOrDefault(p => p.GuidCompany == guidCompanyCurrent);
                            if (companyMatch != null && companyDomain != null)
                            {
                                refBuilder.AppendLine("companyMatch != null && companyDomain != null");
              
                                companyModuleValidButNotDefault = new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCompanyCurrent && p.secModule.GuidModule == companyDomain.GuidModule
                                , contextRequest
                                , i => i.secCompany.secCompUISetting
                                , i=> i.secModule).FirstOrDefault();
                                refBuilder.AppendLine("companyModuleValidButNotDefault != null" + (companyModuleValidButNotDefault != null).ToString());
                            }
                            else if (companyMatch != null)
                            {
                                refBuilder.AppendLine("companyMatch != null");
                                companyDomain = new secCompanyModulesBR(true).GetBy(p => p.CustomDomain == domain && p.DefaultInPublic == true
                                , i => i.secCompany, i => i.secModule).FirstOrDefault();
                                companyModuleValidButNotDefault = companyDomain == null ? null : new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCompanyCurrent && p.secModule.GuidModule == companyDomain.GuidModule
                                , contextRequest , i => i.secCompany.secCompUISetting 
                                , i => i.secModule).FirstOrDefault();
                                refBuilder.AppendLine("companyDomain != null:" + (companyDomain != null).ToString());
                                refBuilder.AppendLine("companyModuleValidButNotDefault != null:" + (companyModuleValidButNotDefault != null).ToString());
                                if (companyDomain != null && companyModuleValidButNotDefault !=null)
                                {
                                    refBuilder.AppendLine("companyDomain != null && companyModuleValidButNotDefault !=null");
                                    if (companyDomain.secCompany !=null && companyModuleValidButNotDefault.secCompany !=null)
                                    {
                                        refBuilder.AppendLine("companyDomain.secCompany != null && companyModuleValidButNotDefault.secCompany != null");
                                        if (companyDomain.secCompany.GuidCompany != companyModuleValidButNotDefault.secCompany.GuidCompany)
                                        {
                                            refBuilder.AppendLine("companyDomain.secCompany.GuidCompany != companyModuleValidButNotDefault.secCompany.GuidCompany");
                                            isAppDomainWithOtherCompany = true;
                                        }
                                    }
                                }
                            }
                        }
                        else if (candidates.Count > 1)
                        {
                            // Shared host with no company to prefer: the module whose CustomDomain
                            // is the host and that is DefaultInPublic becomes the answer, and it
                            // stays null when none exists.
                            refBuilder.AppendLine("candidates.Count > 1");
                               //Caso Domino con multiple compaias
                               SOLLAVO.Core.Security.BusinessObjects.secCompanyModule companyDomainAppDefault = new secCompanyModulesBR(true)
                                 .GetBy(p => p.CustomDomain == domain && p.DefaultInPublic == true 
                                 , contextRequest, i => i.secCompany.secCompUISetting, i => i.secModule).FirstOrDefault();

                                // candidateDefault only mirrors companyDomain here; nothing later
                                // in the method reads it.
                                if (companyDomainAppDefault != null)
                                {
                                    refBuilder.AppendLine("companyDomainAppDefault != null");
                                    candidateDefault = companyDomainAppDefault;
                                    companyDomain = candidateDefault;
                                    refBuilder.AppendLine("companyModuleDefault.GuidCompany:" + candidateDefault.GuidCompany + ", companyModuleDefault.CustomDomain" + candidateDefault.CustomDomain);
                                    refBuilder.AppendLine("companyDomain.GuidCompany:" + companyDomain.GuidCompany + ", companyDomain.CustomDomain" + companyDomain.CustomDomain);
                                }
                            }
                        
                    }
                    
                    // Caching false stops later requests for this host from querying again,
                    // because the cached-answer check above returns before the database path.
                    if (companyDomain == null)
                    {
                        refBuilder.AppendLine("companyDomain == null");
                        SOLLAVO.Core.Cache.Caching.SetToGlobal(false, "is-domain-company-" + domain);
                        refBuilder.AppendLine("SOLLAVO.Core.Cache.Caching.SetToGlobal(false...: " + domain);
                        isDomainCompany = false;
                    }
                    else
                    {
                        refBuilder.AppendLine("companyDomain != null");
                        // Whichever module companyDomain holds at this point is stored as the
                        // domain's entry, and the flag is set to true so the next request takes
                        // the cache path.
                        SOLLAVO.Core.Cache.Caching.SetToGlobal(companyDomain, "domain-company-" + domain);
                        SOLLAVO.Core.Cache.Caching.SetToGlobal(true, "is-domain-company-" + domain);
                        isDomainCompany = true;
                    }
                }
                refBuilder.AppendLine("is-domain-company-" + domain);
                // A true flag, whether cached or just found, reloads companyDomain from
                // "domain-company-{host}". The result is whatever the database path just stored,
                // or the cached default on a pure cache hit.
                if (isDomainCompany)
                {
                    if (!String.IsNullOrEmpty(domain))
                    {
                        refBuilder.AppendLine("isDomainCompany == true && !string.IsNullOrEmpty(domain)");
                        object objCompanyDomain = Caching.GetFromGlobal("domain-company-" + domain);
                        if (objCompanyDomain != null)
                        {
                            companyDomain = (SOLLAVO.Core.Security.BusinessObjects.secCompanyModule)objCompanyDomain;
                            refBuilder.AppendLine("companyDomain:" + companyDomain.GuidCompany);
                        }
                    }
                }
            }

            // When another company was detected and its module for the domain's module was found,
            // that module wins. Storing it under the per-company key is what lets the cache
            // branches above find it on later requests for the same host and company.
            if (isAppDomainWithOtherCompany && companyDomain != null && companyModuleValidButNotDefault != null)
            {
                refBuilder.AppendLine("isAppDomainWithOtherCompany == true && companyDomain != null && companyModuleValidButNotDefault != null");
                companyDomain = companyModuleValidButNotDefault;
                SOLLAVO.Core.Cache.Caching.SetToGlobal(companyModuleValidButNotDefault, "domain-company-" + domain + companyModuleValidButNotDefault.GuidCompany);
                refBuilder.AppendLine("domain-company-" + domain + companyModuleValidButNotDefault.GuidCompany);
            }
            else
            {
                refBuilder.AppendLine("isAppDomainWithOtherCompany == true && companyDomain != null && companyModuleValidButNotDefault != null");
            }
            return companyDomain;
        }

        /// <summary>
        /// Returns "key=value" pairs joined by "&amp;" with no leading "?" or "&amp;". For example,
        /// a query of "a=1&amp;b=x y&amp;page=2" with excludeProps "page" gives "a=1&amp;b=x+y". It
        /// returns an empty string when nothing is left.
        /// </summary>
        public static string GetForPropagateExtraParams(HttpContext requestContext, params string[] excludeProps)
        {
            StringBuilder str = new StringBuilder();
            foreach (string key in requestContext.Request.Query.Keys)
            {
                var continuar = true;
                // Exclusion uses string equality, which is case-sensitive, so excluding "page"
                // leaves a "Page" parameter in the output.
                if (excludeProps.Contains(key))
                {
                    continuar = false;
                }
                if (continuar)
                {
                    // Parameters with an empty value are dropped. A repeated key such as "t=1&t=2"
                    // is converted from StringValues into one comma-joined value, "1,2", before
                    // encoding.
                    if (!string.IsNullOrEmpty(requestContext.Request.Query[key]))
                    {
                        if (str.Length > 0)
                        {
                            str.Append("&");
                        }
                        // Only the value is URL-encoded, with spaces becoming "+"; the key is
                        // written as received.
                        str.Append(key + "=" + HttpUtility.UrlEncode(requestContext.Request.Query[key]));
                    }
                    
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Lookup order is route values, then route data tokens, then the query string, and the
        /// first non-null source wins. For example, a route value id=5 beats "?id=7".
        /// </summary>
        public static string GetRouteDataOrQueryParam(IActionContextAccessor requestContext, string param)
        {
            string data = null;
            if (requestContext.ActionContext.RouteData.Values[param] != null || requestContext.ActionContext.RouteData.DataTokens[param] != null)
            {
                if (requestContext.ActionContext.RouteData.Values[param] != null)
                {
                    data = requestContext.ActionContext.RouteData.Values[param].ToString();
                }
                else
                {
                    data = requestContext.ActionContext.RouteData.DataTokens[param].ToString();
                }
            }
            else
            {
                // Converting the query's StringValues to a string gives null when the parameter is
                // absent and a comma-joined string when it repeats.
                data = requestContext.ActionContext.HttpContext.Request.Query[param];
            }
            return data;
        }

        /// <summary>
        /// Same precedence as the IActionContextAccessor overload, reading RouteData and
        /// HttpContext from the controller context instead.
        /// </summary>
        public static string GetRouteDataOrQueryParam(ControllerContext controllerContext, string param)
        {
            string data = null;
            if (controllerContext.RouteData.Values[param] != null || controllerContext.RouteData.DataTokens[param] != null)
            {
                if (controllerContext.RouteData.Values[param] != null)
                {
                    data = controllerContext.RouteData.Values[param].ToString();
                }
                else
                {
                    data = controllerContext.RouteData.DataTokens[param].ToString();
                }
            }
            else
            {
                data = controllerContext.HttpContext.Request.Query[param];
            }
            return data;
        }

        public static string GetQueryParamFromUrl(string url, string param)
        {
            return null;
        }

        /// <summary>
        /// Returns the "overrideModule" value from route values, route data tokens, the query
        /// string or the posted form, in that order. It returns null when the accessor or its
        /// ActionContext is null, or when no source has a value.
        /// </summary>
        public static string GetOverrideApp(IActionContextAccessor context = null)
        {
            string overrideApp = null;
            if (context != null && context.ActionContext != null)
            {
                
                // A route-level value returns at once, even if the query or form also carries one.
                if (context.ActionContext.RouteData.Values["overrideModule"] != null || context.ActionContext.RouteData.DataTokens["overrideModule"] != null)
                {
                    if (context.ActionContext.RouteData.Values["overrideModule"] != null)
                    {
                        overrideApp = context.ActionContext.RouteData.Values["overrideModule"].ToString();
                    }
                    else
                    {
                        overrideApp = context.ActionContext.RouteData.DataTokens["overrideModule"].ToString();
                    }
                    return overrideApp;
                }
                // Empty query values are skipped here, unlike in the route check. The form is read
                // only when HasFormContentType is true, because reading Request.Form on a non-form
                // request throws.
                if (!string.IsNullOrEmpty(context.ActionContext.HttpContext.Request.Query["overrideModule"]))
                {
                    overrideApp = context.ActionContext.HttpContext.Request.Query["overrideModule"];
                }
                else if (context.ActionContext.HttpContext.Request.HasFormContentType && !string.IsNullOrEmpty(context.ActionContext.HttpContext.Request.Form["overrideModule"]))
                {
                    overrideApp = context.ActionContext.HttpContext.Request.Form["overrideModule"];
                }
            }
            return overrideApp;
        }

        /// <summary>
        /// Builds the ContextRequest passed to business-layer calls, combining the ambient user and
        /// company, hosting paths, the UI language, projection fields, integration parameters and
        /// the override module.
        /// </summary>
        public static ContextRequest GetContextRequest(IActionContextAccessor httpContext, IHostingEnvironment hostingContext)
        {
            ContextRequest request = new ContextRequest();
            request.CurrentContext = new CurrentContextInfo();
            // The ambient context is read once; when it is null, the empty CurrentContextInfo
            // created above is kept and receives the paths.
            CurrentContextInfo context = SOLLAVO.Core.My.Context.CurrentContext;
            if (context != null)
            {
                // CopySafe is used so the paths set below are written to what CopySafe returns
                // rather than to the ambient context object.
                request.CurrentContext = context.CopySafe();
            }
            if (request.CurrentContext != null)
            {
                if (request.CurrentContext.User != null)
                {
                    request.User = request.CurrentContext.User;
                }
                if (request.CurrentContext.Company != null)
                {
                    request.Company = request.CurrentContext.Company;
                }
                // ApplicationPath is the hosting web root, the same base GetLocalApplicationPath
                // combines with.
                request.CurrentContext.ApplicationPath = hostingContext.WebRootPath;
                request.CurrentContext.ApplicationHome = Urls.GetSiteRoot();
            }
            
            if (httpContext != null)
            {
                request.HttpContext = httpContext.ActionContext.HttpContext;
            }
            // The language is the culture name of the current thread's UI culture, e.g. "es-CO".
            request.Language = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
            if (httpContext.ActionContext.HttpContext.Request != null)
            {
                // Only the first "fields" value is used, split on commas. For example,
                // "fields=Id,Name,Email" restricts the query to Name and Email. Because
                // StringSplitOptions.None keeps empty entries, "Name,,Email" also adds an empty
                // name.
                if (!string.IsNullOrEmpty(httpContext.ActionContext.HttpContext.Request.Query["fields"].FirstOrDefault()))
                {
                    request.CustomQuery = new CustomQuery();
                    foreach (var fld in httpContext.ActionContext.HttpContext.Request.Query["fields"][0].Split(char.Parse(","), StringSplitOptions.None))
                    {
                        // enviamos PK para la identidad en ese caso, no por invocar el modelo en la grilla sobra que carge la PK
                        if (fld != "Id")
                        {
                            request.CustomQuery.SpecificProperties.Add(fld);
                        }
                    }
                }

                // An integration definition in the query adds an IntDef param; the record id is
                // then looked up with route data taking precedence over the query.
                if (!string.IsNullOrEmpty(httpContext.ActionContext.HttpContext.Request.Query["intDef"].FirstOrDefault()))
                {
                    request.CustomParams.Add(new CustomParam { Name = "IntDef", Value = httpContext.ActionContext.HttpContext.Request.Query["intDef"][0] });
                    //Caso Integracion Id para actualizar el registro correcto
                    var id = Utils.GetRouteDataOrQueryParam(httpContext, "id");
                    // The id's dashes are turned into slashes before key parsing, e.g. "12-A"
                    // becomes "12/A".
                    if (!string.IsNullOrEmpty(id))
                    {
                        request.CustomParams.Add(new CustomParam { Name = "IdItemForIntegrate", Value = Entities.Utils.GetPropertyKey(id.Replace("-", "/"),null) });
                    }
                }
                // The override module is resolved last; it may be null, which leaves OverrideApp
                // unset.
                string overrideApp = GetOverrideApp(httpContext);
                request.OverrideApp = overrideApp;
            }
            return request;
        }
    }
}
