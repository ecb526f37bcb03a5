/*
 * Builds per-request ContextRequest objects from the HTTP request and from one static
 * CurrentContextInfo that every caller of Context shares. The BuildContextRequestSafe overloads
 * take a copy of that shared info and set its paths from the request's PathBase and the site root.
 * They also link the info and the request to each other. BuildContextRequestCopySafe makes a new
 * request from an existing one. GetCurrentContext is the session-based fallback, and the module
 * properties return fixed values.
 */
using System;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.BusinessObjects.Custom;
using SOLLAVO.Core.BusinessObjects.Resources;
using System.Collections.Concurrent;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Web;


namespace SOLLAVO.Core.My
{
    public class Context
    {
        
        
        #region "preintegracion"
            private static object _lockAcquireUser = new object();

            private static CurrentContextInfo currentContext;
            
            #region "Static Properties"
            
                #region "Request Methods"

                #region "Request Methods Safe"
                    
                //Si esta en el contexto se usan los referentes a este si estan copiados
                public static ContextRequest BuildContextRequestSafe(HttpContext context)
                {
                    // Context.CurrentContext never returns null, because the getter creates the
                    // instance, so the GetCurrentContext fallback only runs if CopySafe returns
                    // null. CentralRepositoryPath becomes the application base path plus "/Temp". For
                    // a base of "/app", that is "/app/Temp".
                    ContextRequest contextRequest = new ContextRequest();

                    contextRequest.CurrentContext = Context.CurrentContext.CopySafe();
                    if (contextRequest.CurrentContext == null)
                    {
                        contextRequest.CurrentContext = GetCurrentContext(context);
                    }
                    contextRequest.HttpContext = context;
                    contextRequest.CurrentContext.CentralRepositoryPath = context.Request.PathBase + "/Temp";
                    contextRequest.CurrentContext.ApplicationPath = context.Request.PathBase;
                    // A slash is appended to the site root, so relative paths can be concatenated
                    // directly onto ApplicationHome.
                    contextRequest.CurrentContext.ApplicationHome = SOLLAVO.Core.Web.Urls.GetSiteRoot() + "/"; //La raiz desde el nivel apliccacion(dev) hasta ~/virtual/
                    // User and Company are lifted from the context info onto the request, so code
                    // holding only the request can read them. The back-link set next lets code
                    // holding only the info reach the request.
                    contextRequest.User = contextRequest.CurrentContext.User;
                    contextRequest.Company = contextRequest.CurrentContext.Company;
                    contextRequest.CurrentContext.ContextRequest = contextRequest;
                    return contextRequest;
                    
                    
                }

                /// <summary>
                /// Works like the HttpContext overload, with two differences. When no copy is
                /// available it starts from an empty CurrentContextInfo instead of consulting the
                /// session. It also reads the request through the accessor, so the accessor's
                /// HttpContext must be set.
                /// </summary>
                public static ContextRequest BuildContextRequestSafe(IHttpContextAccessor context)
                {
                    ContextRequest contextRequest = new ContextRequest();

                    if (Context.CurrentContext != null)
                    {
                        contextRequest.CurrentContext = Context.CurrentContext.CopySafe();
                    }
                    if (contextRequest.CurrentContext == null)
                    {
                        contextRequest.CurrentContext = new CurrentContextInfo();
                    }
                    contextRequest.HttpContext = context.HttpContext;
                    contextRequest.CurrentContext.CentralRepositoryPath = context.HttpContext.Request.PathBase + "/Temp";
                    contextRequest.CurrentContext.ApplicationPath = context.HttpContext.Request.PathBase;
                    contextRequest.CurrentContext.ApplicationHome = SOLLAVO.Core.Web.Urls.GetSiteRoot() + "/"; //La raiz desde el nivel apliccacion(dev) hasta ~/virtual/
                    contextRequest.User = contextRequest.CurrentContext.User;
                    contextRequest.Company = contextRequest.CurrentContext.Company;
                    contextRequest.CurrentContext.ContextRequest = contextRequest;
                    return contextRequest;
                    
                    
                }

                #endregion

                #region "Request Methods New Safe"
                    

                /// <summary>
                /// Returns a new request that shares the source's Objects and CustomParams lists
                /// rather than copying them, so additions through either request show in both. Only
                /// CurrentContextInfo is rebuilt, from six of its values. ExtraParams,
                /// EntityNameKey, Module, Language and Cacheable are not carried over. ThreadID
                /// becomes the calling thread's id through the constructor. Null input gives null.
                /// </summary>
                public static ContextRequest BuildContextRequestCopySafe(ContextRequest contextRequest)
                {
                    if (contextRequest != null)
                    {
                        ContextRequest newContextRequest = new ContextRequest();
                        newContextRequest.Objects = contextRequest.Objects;
                        newContextRequest.EntityType = contextRequest.EntityType;
                        newContextRequest.HttpContext = contextRequest.HttpContext;
                        newContextRequest.User = contextRequest.User;
                        newContextRequest.CustomQuery = contextRequest.CustomQuery;
                        newContextRequest.IsApiRequest = contextRequest.IsApiRequest;
                        newContextRequest.CustomParams = contextRequest.CustomParams;
                        newContextRequest.FreeText = contextRequest.FreeText;
                        newContextRequest.PreventInterceptors = contextRequest.PreventInterceptors;
                        newContextRequest.UseMode = contextRequest.UseMode;
                        newContextRequest.OverrideApp = contextRequest.OverrideApp;
                        newContextRequest.Objects = contextRequest.Objects;
                        newContextRequest.ApiWrapper = contextRequest.ApiWrapper;
                        newContextRequest.Company = contextRequest.Company;

                        if (contextRequest.CurrentContext != null)
                        {
                            // The source info's ContextRequest back-link is not copied, so the new
                            // info points to no request until a caller sets it.
                            newContextRequest.CurrentContext = new CurrentContextInfo();
                            newContextRequest.CurrentContext.ApplicationPath = contextRequest.CurrentContext.ApplicationPath;
                            newContextRequest.CurrentContext.CentralRepositoryPath = contextRequest.CurrentContext.CentralRepositoryPath;
                            newContextRequest.CurrentContext.ApplicationHome = contextRequest.CurrentContext.ApplicationHome;
                            newContextRequest.CurrentContext.User = contextRequest.CurrentContext.User;
                            newContextRequest.CurrentContext.Company = contextRequest.CurrentContext.Company;
                            newContextRequest.CurrentContext.Language = contextRequest.CurrentContext.Language;

                            //user
                            newContextRequest.CurrentContext.User = newContextRequest.CurrentContext.User;

                        }

                        return newContextRequest;
                    }
                    else
                    {
                        return null;
                    }
                    
                }
                #endregion

                #endregion

                #region "Getting Module"
                /// <summary>
                /// Get the specific application of this application
                /// </summary>
                /// <returns></returns>
                /// <remarks></remarks>

                public static BusinessModuleApp GetOverrideApplication(string moduleKey)
                {
                    return null;
                }
                
                /// <summary>
                /// Returns null on every read, as SystemApplication does.
                /// </summary>
                public static BusinessModuleApp OverrideApplication
                {
                    get
                    {
                        return null;
                    }
                }
                
                
                public static BusinessModuleApp SystemApplication
                {
                    get
                    {
                        return null;
                    }
                }
                /// <summary>
                /// Returns a new default BusinessModuleApp on each read, so two reads never give
                /// the same instance.
                /// </summary>
                public static BusinessModuleApp ModuleApplication
                {
                    get
                    {
                        return new BusinessModuleApp();
                    }
                }


                #endregion
                    
                /// <summary>
                /// Both overloads throw whenever they are called. GetCurrentContext catches that
                /// exception, so even with a live session its callers receive null.
                /// </summary>
                private static CurrentContextInfo GetCurrentContextExistsSession(HttpContext context)
                {
                    throw new Exception("The use of context is not possible when there is no active session");
                }
                private static CurrentContextInfo GetCurrentContextExistsSession()
                {
                    throw new Exception("The use of context is not possible when there is no active session");
                    
                }
                /// <summary>
                /// Returns null when the context or its session is null. Otherwise the session
                /// branch throws, the exception is logged through EventLog, and null is returned,
                /// so every path shown ends in null. The User check does not change the outcome,
                /// since both of its branches test only Session. In ASP.NET Core, reading Session
                /// also throws when session middleware is not configured, and that exception is
                /// caught here as well.
                /// </summary>
                public static CurrentContextInfo GetCurrentContext(HttpContext context)
                {
                    try
                    {
                        if (context != null)
                        {
                            if (context.User != null)
                            {
                                if (context.Session != null)
                                {
                                    return GetCurrentContextExistsSession(context);
                                }
                                else
                                {
                                    return null;
                                }

                            }
                            else
                            {
                                if (context.Session != null)
                                {
                                    return GetCurrentContextExistsSession(context);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (Exception ex)
                    {
                        EventLog.Exception(ex);
                        return null;
                        
                    }
                }

                /// <summary>
                /// Created on first read and held in a static field, so every request in the
                /// process sees the same instance. Assigning null only means the next read creates
                /// a new empty one.
                /// </summary>
                public static CurrentContextInfo CurrentContext
                {
                    get
                    {
                        if (currentContext == null)
                        {
                            currentContext = new CurrentContextInfo();
                        }

                        return currentContext;
                    }
                    set
                    {
                        currentContext = value;
                    }
                }


                #endregion
        #endregion
    }
}
