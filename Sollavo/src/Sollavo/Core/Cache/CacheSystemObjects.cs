/*
 * Looks up security-system records (users' basic info, modules, companies and business objects)
 * through a shared cache before falling back to the business-rule classes or an EF context. The
 * list of allowed modules lives under one global key. The module lookups and GetModulesEnabled
 * read that key, and most of them fill it on a miss; SetModule removes it after saving and reloads
 * it. Companies are cached per id and business objects per module and key. A company or business
 * object that is not found is not cached, so the next call queries again. The module key
 * SOLLAVOCoreSecurity also matches records stored under VelvoBexFrameworkSecurity.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.My;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Common.GlobalObjects;
using System.Linq.Expressions;
using LinqKit;

namespace SOLLAVO.Core.Cache
{
    /// <summary>
    /// Saves objects to the cache.
    /// </summary>
    public class CacheSystemObjects
    {
        #region "general users"
        /// <summary>
        /// Wraps the single entity in a one-item list and runs the list overload, so it has the
        /// same preconditions and returns the same instance, filled in place.
        /// </summary>
        public T GetUsersWithBasicInfo<T>(T entity, params string[] properties)
        {
            var list = new System.Collections.Generic.List<T>();
            list.Add(entity);
            list = GetUsersWithBasicInfo<T>(list, properties);

            return list[0];
        }

        /// <summary>
        /// Collects the distinct user Guids read from the named properties of every entity, fetches
        /// their basic info in one query, then writes each match back onto the entity. Each name
        /// must be a public property of the entity's runtime type, and each non-null value must
        /// parse as a Guid, otherwise the call throws. The list passed in is modified and returned.
        /// </summary>
        public System.Collections.Generic.List<T> GetUsersWithBasicInfo<T>(System.Collections.Generic.List<T> entities, params string[] properties)
        {
            // Starts from a predicate that matches nothing, so each Or adds one user; with no
            // Guids collected the query matches no users. Example: two distinct Guids g1 and g2
            // give false OR g1 OR g2.
            Expression<Func<secUser, bool>> filterExpression = LinqKit.PredicateBuilder.False<secUser>();

            List<Guid> users = new List<Guid>();

            foreach (var prop in properties)
            {
                foreach (var item in entities)
                {
                    var value = item.GetType().GetProperty(prop).GetValue(item);

                    if (value != null)
                    {
                        Guid user = Guid.Parse(value.ToString());

                        // Keeps each Guid once, so an id shared by several entities or properties
                        // adds only one clause.
                        if (!users.ToList().Exists(p => p == user))
                        {

                            users.Add(user);
                        }
                    }
                }
            }

            foreach (var user in users)
            {
                filterExpression = filterExpression.Or(p => p.GuidUser == user);
            }

            // One query fetches every collected user, instead of one query per entity.
            List<UserInfo> u = secUsersBR.Instance.GetUsersWithBasicInfo(filterExpression);

            foreach (var prop in properties)
            {
                foreach (var item in entities)
                {
                    var value = item.GetType().GetProperty(prop).GetValue(item);
                    if (value != null)
                    {
                        Guid vg = Guid.Parse(value.ToString());
                        // A Guid that returned no row leaves the entity unchanged.
                        var info = u.FirstOrDefault(p => p.GuidUser == vg);
                        if (info != null)
                        {
                            item.GetType().GetProperty("CreatedByUser").SetValue(item, info);
                        }
                    }
                }
            }

            return entities;
        }

        #endregion

        #region "From System"
        public secModule GetModuleByKey(string moduleKey, ContextRequest contextRequest)
        {
            
            secModule module = null;

            //get all modules who are allowed
            List<secModule> modules = null;
            // The allowed-module list is shared through a global cache entry; on a miss it is
            // loaded from secModulesBR and stored for later calls.
            if (Caching.ExistInGlobal(GlobalObjectKeys.AllModulesAllowed))
            {
                modules = (List<secModule>)(Caching.GetFromGlobal(GlobalObjectKeys.AllModulesAllowed));
            }
            else
            {
                modules = new secModulesBR(true).GetBy(p => p.IsAllowed == true);
                Caching.SetToGlobal(modules, GlobalObjectKeys.AllModulesAllowed);
            }

            // A null or empty key skips the search and returns null.
            if (!string.IsNullOrEmpty(moduleKey))
            {
                // The core security key also accepts a module stored as VelvoBexFrameworkSecurity;
                // FirstOrDefault returns whichever of the two comes first in the cached list.
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    module = modules.FirstOrDefault(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity");
                }
                else
                {
                    module = modules.FirstOrDefault(p => p.ModuleKey == moduleKey);
                }
            }
            return module;
        }

        public secCompany GetCompany(string companyId, ContextRequest contextRequest)
        {
            secCompany company = null;
            // Companies are cached one per id under company-{id}.
            var o = Caching.Get("company-" + companyId);

            if (o == null)
            {
                // Guid.Parse throws when companyId is not a Guid.
                Guid? cId = Guid.Parse(companyId);
                var x = secCompaniesBR.Instance.GetBy(p => p.GuidCompany == cId, contextRequest, p => p.Parent).FirstOrDefault();

                // Only a found company is cached; a missing one is queried again, and logged, on
                // every call.
                if (x != null)
                {
                    company = x;
                    Caching.Insert("company-" + companyId, x);
                }
            }
            else
            {
                company = (SOLLAVO.Core.Security.BusinessObjects.secCompany)(o);
            }

            if (company == null)
            {
                EventLog.Error("No se encontro la empresa: " + companyId, contextRequest);
            }

            return company;
        }

        /// <summary>
        /// Works like GetModuleByKey, but with no key it falls back to the request host. The domain
        /// comparison here is exact and case-sensitive, unlike the one in GetModuleByDomain.
        /// </summary>
        public secModule GetModuleByKeyOrDomain(string moduleKey, Microsoft.AspNetCore.Http.HttpContext httpContext)
        {

            secModule module = null;

            //get all modules who are allowed
            List<secModule> modules = null;
            if (Caching.ExistInGlobal(GlobalObjectKeys.AllModulesAllowed))
            {
                modules = (List<secModule>)(Caching.GetFromGlobal(GlobalObjectKeys.AllModulesAllowed));
            }
            else
            {
                modules = new secModulesBR(true).GetBy(p => p.IsAllowed == true);
                Caching.SetToGlobal(modules, GlobalObjectKeys.AllModulesAllowed);
            }

            if (!string.IsNullOrEmpty(moduleKey))
            {
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    module = modules.FirstOrDefault(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity");
                }
                else
                {
                    module = modules.FirstOrDefault(p => p.ModuleKey == moduleKey);
                }
            }
            else if (httpContext != null)
            {
                // Host.Value includes the port when the request has one, so CustomDomain must
                // match, for example, localhost:5000 with the port.
                string domain = httpContext.Request.Host.Value;
                module = modules.FirstOrDefault(p => p.CustomDomain == domain);
            }

            return module;
        }

        public secModule GetModuleByDomain(Microsoft.AspNetCore.Http.HttpContext httpContext)
        {

            secModule module = null;

            //get all modules who are allowed
            List<secModule> modules = null;
            if (Caching.ExistInGlobal(GlobalObjectKeys.AllModulesAllowed))
            {
                modules = (List<secModule>)(Caching.GetFromGlobal(GlobalObjectKeys.AllModulesAllowed));
            }
            else
            {
                modules = new secModulesBR(true).GetBy(p => p.IsAllowed == true);
                Caching.SetToGlobal(modules, GlobalObjectKeys.AllModulesAllowed);
            }

            // A null context returns null without searching.
            if (httpContext != null)
            {
                string domain = httpContext.Request.Host.Value;
                // Modules without a CustomDomain are skipped and case is ignored, so Example.com
                // and example.com match.
                module = modules.FirstOrDefault(p => p.CustomDomain != null && p.CustomDomain.ToLower() == domain.ToLower());
            }

            return module;
        }

        /// <summary>
        /// Saves the module, updating only the named properties when any are given. It then clears
        /// and reloads the shared module list so later reads see the change.
        /// </summary>
        public void SetModule(secModule moduleApp, SOLLAVO.Core.My.ContextRequest contextRequest, params string[] properties)
        {
            if (properties.Length > 0)
            {
                secModulesBR.Instance.UpdateAgile(moduleApp, contextRequest, properties);
            }
            else
            {
                secModulesBR.Instance.Update(moduleApp, contextRequest);
            }

            //update the collection
            Caching.RemoveInGlobal(GlobalObjectKeys.AllModulesAllowed);            
            // Repopulates the global entry cleared above; the returned list is discarded.
            GetModulesEnabled(contextRequest);
        }

        public secBusinessObject GetEntityByNameKey(string moduleKey, string entityNameKey)
        {
            // Business objects are cached one per key pair as bo-{entityNameKey}-{moduleKey}. The
            // as cast turns a missing entry, or one of another type, into a miss.
            var o = Caching.GetFromGlobal("bo-" + entityNameKey + "-" + moduleKey) as secBusinessObject;
            if (o == null)
            {
                secBusinessObject entity = null;

                // A short-lived context is opened and disposed for this one query; the two Include
                // calls load the storage references before it is disposed.
                using (var context = new SOLLAVO.Core.Security.BR.EFContext())
                {
                    if (moduleKey == "SOLLAVOCoreSecurity")
                    {
                        entity = context.secBusinessObjects.Include(p => p.secReusableStorageForGet)
                            .Include(p => p.secReusableStoragePrimary)
                             .FirstOrDefault(p => p.BusinessObjectKey == entityNameKey &&
                             (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity"));
                    }
                    else
                    {
                        entity = context.secBusinessObjects.Include(p => p.secReusableStorageForGet)
                            .Include(p => p.secReusableStoragePrimary)
                             .FirstOrDefault(p => p.BusinessObjectKey == entityNameKey && p.secModule.ModuleKey == moduleKey);
                    }
                }

                // Only a found entity is cached, so an unknown key reaches the database each time.
                if (entity != null)
                {
                    Caching.SetToGlobal(entity, "bo-" + entityNameKey + "-" + moduleKey);
                }

                return entity;
            }
            else
            {
                return o;
            }

        }

        public secModule GetModuleByKey(string moduleKey)
        {
            // A blank ContextRequest is used for the load, so callers need no request context.
            var contextRequest = new SOLLAVO.Core.My.ContextRequest();      
            secModule module = null;

            if (!Caching.ExistInGlobal(GlobalObjectKeys.AllModulesAllowed))
            {
                Caching.SetToGlobal(new secModulesBR(true).GetBy(p => p.IsAllowed == true, contextRequest), GlobalObjectKeys.AllModulesAllowed);
            }
             

            if (moduleKey == "SOLLAVOCoreSecurity")
            {
                module = ((List<secModule>)(Caching.GetFromGlobal(GlobalObjectKeys.AllModulesAllowed))).
                    FirstOrDefault(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity");
            }
            else
            {
                module = ((List<secModule>)(Caching.GetFromGlobal(GlobalObjectKeys.AllModulesAllowed))).
                    FirstOrDefault(p => p.ModuleKey == moduleKey);
            }
            
            return module;
        }

        /// <summary>
        /// Returns an BusinessObject defined in the security system
        /// </summary>
        /// <param name="moduleKey"></param>
        /// <param name="entityNameKey"></param>
        /// <returns>null if not found, a secBusinessObject reference otherwise</returns>
        public secBusinessObject GetBusinessObjectByKey(string moduleKey, string entityNameKey)
        {
            // Builds a ContextRequest with an empty user and company for the queries this method
            // runs.
            var contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.User = new secUser();
            contextRequest.Company = new secCompany();

            var boBr = new secBusinessObjectsBR(true);
            secBusinessObject bo = null;

            // Returns null only when both keys are empty; with just one of them empty the lookup
            // still runs.
            if ((string.IsNullOrEmpty(moduleKey) && string.IsNullOrEmpty(entityNameKey)))
            {
                return bo;
            }

            //check all entities
            var cachedBusinessObjects = Caching.GetFromGlobal(moduleKey + "_" + GlobalObjectKeys.AllEntitiesAllowed.ToString());
            if (cachedBusinessObjects == null)
            {
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    cachedBusinessObjects = boBr.GetBy(p => p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity", contextRequest);
                }
                else
                {
                    cachedBusinessObjects = boBr.GetBy(p => p.secModule.ModuleKey == moduleKey, contextRequest);
                }
                Caching.SetToGlobal(cachedBusinessObjects, moduleKey + "_" + GlobalObjectKeys.AllEntitiesAllowed.ToString());
            }

            //query
            secBusinessObject q = null;
            if (cachedBusinessObjects != null)
            {
                // The cached lookup matches the exact module key only.
                q = ((List<secBusinessObject>)(cachedBusinessObjects)).FirstOrDefault(p => p.secModule.ModuleKey == moduleKey &&
                                                                 p.BusinessObjectKey == entityNameKey);
            }

            // A miss falls back to one direct query; its result is returned but not added to the
            // cached list.
            if (q == null)
            {
                //get again
                //query
                secBusinessObject aux2 = null;

                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    aux2 = boBr.GetBy(p => (p.secModule.ModuleKey == moduleKey ||
                        p.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && p.BusinessObjectKey == entityNameKey, contextRequest).FirstOrDefault();
                }
                else
                {
                    aux2 = boBr.GetBy(p => p.secModule.ModuleKey == moduleKey &&
                                                                p.BusinessObjectKey == entityNameKey, contextRequest).FirstOrDefault();
                }

                if (aux2 != null)
                {
                    bo = aux2;
                }
            }
            else
            {
                bo = q;
            }
            return bo;
        }

        /// <summary>
        /// On a miss this overload queries with a blank ContextRequest and returns the list without
        /// storing it in the cache.
        /// </summary>
        public List<secModule> GetModulesEnabled()
        {           
            var contextRequest = new SOLLAVO.Core.My.ContextRequest();
            List<secModule> modules = null;
            if (Caching.ExistInGlobal(GlobalObjectKeys.AllModulesAllowed))
            {
                modules = (List<secModule>)(Caching.GetFromGlobal(GlobalObjectKeys.AllModulesAllowed));
            }
            else
            {
                modules = secModulesBR.Instance.GetBy(p => p.IsAllowed == true, contextRequest);
            }
            return modules;
        }

        /// <summary>
        /// Returns the cached list when present; otherwise it loads the allowed modules and stores
        /// them under the global key.
        /// </summary>
        public List<secModule> GetModulesEnabled(ContextRequest contextRequest)
        {
            if (Caching.ExistInGlobal(GlobalObjectKeys.AllModulesAllowed))
            {
                return (List<secModule>)(Caching.GetFromGlobal(GlobalObjectKeys.AllModulesAllowed));
            }
            else
            {
                // A null context is replaced by one with an empty company and user.
                if (contextRequest == null)
                {
                    contextRequest = new SOLLAVO.Core.My.ContextRequest();
                    contextRequest.Company = new secCompany();
                    contextRequest.User = new secUser();
                }

                // Sets a new CustomQuery on the context, replacing any the caller's object already
                // held.
                contextRequest.CustomQuery = new CustomQuery();
                List<secModule> modules = null;
                modules = secModulesBR.Instance.GetBy(p => p.IsAllowed == true, contextRequest);
                Caching.SetToGlobal(modules, GlobalObjectKeys.AllModulesAllowed);

                return modules;
            }
        }

        #endregion
    }
}
