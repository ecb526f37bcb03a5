/*
 * Decides whether a user may use a permission key in a module or on one of its business objects,
 * and keeps the security tables behind that answer. IsAllowed first resolves a company. It then
 * tries the super-admin, module-admin, all-access and "r" shortcuts. Only after that does it look
 * the key up in a per-user tree on user.SecurityInfo, filling missing branches from the database
 * or the process cache. GetSecurityInfo builds such trees in bulk from role grants, and the
 * UpdateSecurityInfo overloads save an edited tree or a permission string as one role's grants.
 * The Add and Verify helpers create missing module, object, permission and link rows, and
 * Context.CurrentContext is both read and updated throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Web;
using SOLLAVO.Core;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Linq.Expressions;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Cache;
using System.Security.Cryptography.X509Certificates;
using SOLLAVO.Core.My;
using FastMember;
using SOLLAVO.Core.Localization;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Resources;
using static SOLLAVO.Core.Globals.Security;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;

namespace SOLLAVO.Core.Security
{
    /// <summary>
    /// Represents All Permissions
    /// </summary>
    public class Permissions
    {
        /// <summary>
        /// Implements <see cref="SOLLAVO.Core.Security.BusinessObjects.secCompany"/>
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secCompany Company
        {
            // When this is set before IsAllowed runs, the company is used as is, and the request,
            // context and user-company lookups are skipped. The static IsAllowed never sets it, so
            // there the company always comes from the context.
            get;
            set;
        }

        /// <summary>
        /// Verifica si el usuario actual está permitido con la acción permissionKey
        /// </summary>
        /// <param name="permissionKey"></param>
        /// <returns></returns>
        public static bool IsAllowed(string permissionKey, ContextRequest contextRequest)
        {
            // A fresh instance has no Company, so the company is resolved from the context. The
            // empty object key sends the check down the module-level path. The four-argument
            // overload passes no request, so every check reads Context.CurrentContext;
            // contextRequest only supplies the user and the module key here.
            Permissions permission = new Permissions();
            return permission.IsAllowed(contextRequest.User, contextRequest.Module.ModuleKey, "", permissionKey);
        }


        /// <summary>
        /// Verifica si el usuario actual está permitido con la acción permissionKey
        /// </summary>
        /// <param name="permissionKey"></param>
        /// <returns></returns>
        public bool IsAllowed(SOLLAVO.Core.Security.BusinessObjects.secUser user, string moduleKey, string businessObjectKey, string permissionKey)
        {
           // Passes null for the request, so company resolution, the admin shortcuts and the
           // write-back of the tree all go through Context.CurrentContext.
           return this.IsAllowed(user, moduleKey, businessObjectKey, permissionKey, null);
        }


        /// <summary>
        /// Verifica si el usuario actual está permitido con la acción permissionKey
        /// </summary>
        /// <param name="permissionKey"></param>
        /// <returns></returns>
        public bool IsAllowed(SOLLAVO.Core.Security.BusinessObjects.secUser user, string moduleKey, string businessObjectKey, string permissionKey, ContextRequest contextRequest)
        {
            // The company is taken in this order: this.Company, then contextRequest.Company, then
            // Context.CurrentContext.Company, and last the user-company row the current user
            // selected most recently. A true answer returns as soon as one shortcut grants it.
            // Otherwise the answer comes only from the cached tree, whose entries are created on
            // first lookup and reused by later calls for the same module, object and permission.
            SOLLAVO.Core.Security.BusinessObjects.secCompany company = this.Company;

            if (company == null)
            {
                // A non-null request wins even when its Company is null. In that case company
                // stays null, because the user-company fallback below is reached only when neither
                // the request nor the context has a company.
                if (contextRequest != null ||  Context.CurrentContext.Company != null)
                {
                    if(contextRequest != null)
                    {
                        company = contextRequest.Company;
                    }
                    else
                    {
                        company = Context.CurrentContext.Company;
                    }
                }
                else if (Context.CurrentContext.User != null)
                {
                    Guid guidUser = Context.CurrentContext.User.GuidUser;
                    secUserCompaniesBR brUserCompany = new secUserCompaniesBR(true);
                    // The most recently selected user-company row decides the company. It is also
                    // written into the current context, so later checks and other code see the
                    // same company. An empty list leaves company null.
                    List<secUserCompany> userCompanyList = brUserCompany.GetBy(p => p.secUser.GuidUser == guidUser);

                    if (userCompanyList.Count > 0)
                    {
                        SOLLAVO.Core.Security.BusinessObjects.secUserCompany secUserCompany = userCompanyList.OrderByDescending(p => p.LastSelectedDate).FirstOrDefault();

                        if (secUserCompany != null)
                        {
                            Context.CurrentContext.Company = secUserCompany.secCompany;
                            company = secUserCompany.secCompany;
                        }
                        else
                        {
                            EventLog.Error("No se ecnontró una empresa que el usuario uno pueda usar");
                        }
                    }
                }
            }

            // Each shortcut below runs while isAllowed is still false, and the first one that
            // yields true ends the method. Which context is asked depends only on whether a
            // request was passed.
            bool isAllowed = false;

            if(contextRequest != null)
            {
                // A super-admin is allowed every key in every module, and this check needs no
                // company.
                isAllowed = contextRequest.CurrentContext.IsSuperAdmin();
            }
            else
            {
                isAllowed = Context.CurrentContext.IsSuperAdmin();
            }
           
            if (isAllowed == true)
            {
                return isAllowed;
            }


            // Because && binds tighter than ||, this reads (module set and company known) or
            // (module set and key is "admin"). So an "admin" check still reaches IsModuleAdmin
            // when no company was found, while any other key needs a company.
            if (string.IsNullOrEmpty(moduleKey) == false && company != null || string.IsNullOrEmpty(moduleKey) == false && permissionKey == "admin")
            {
                if(contextRequest != null)
                {
                    // Module admins pass for any key of this module. The resolved company and the
                    // request are handed on, so the module-admin check can use them.
                    isAllowed = contextRequest.CurrentContext.IsModuleAdmin(moduleKey, company, contextRequest);
                }
                else
                {
                    isAllowed = Context.CurrentContext.IsModuleAdmin(moduleKey, company, contextRequest);
                }
            }

            if (isAllowed == true)
            {
                return isAllowed;
            }


            if (string.IsNullOrEmpty(moduleKey) == false && company != null)
            {
                // This branch runs for every key except "admin". For example, "w" can be granted
                // by module all-access, while "admin" can only be granted by the admin check
                // above.
                if (permissionKey != "admin" || permissionKey == "allaccess")
                {
                    if(contextRequest != null)
                    {
                        isAllowed = contextRequest.CurrentContext.IsModuleAllAccess(moduleKey, company, contextRequest);
                    }
                    else
                    {
                        isAllowed = Context.CurrentContext.IsModuleAllAccess(moduleKey, company, contextRequest);
                    }
                }
            }

            if (isAllowed == true)
            {
                return isAllowed;
            }


            // Only the exact key "r" consults IsModuleReadOnly. A key spelled "R" skips it,
            // although the tree lookups further down ignore case.
            if (string.IsNullOrEmpty(moduleKey) == false && company != null && permissionKey == "r")
            {
                if(contextRequest != null)
                {
                    isAllowed = contextRequest.CurrentContext.IsModuleReadOnly(moduleKey, company, contextRequest);
                }
                else
                {
                    isAllowed = Context.CurrentContext.IsModuleReadOnly(moduleKey, company, contextRequest);
                }
            }

            if (isAllowed == true)
            {
                return isAllowed;
            }

            // With a null user no tree lookup happens, and the result is the shortcuts' answer,
            // which is false at this point.
            if (user != null )
            {
                if(user.SecurityInfo == null)
                {
                    // The new tree starts empty. Each later call adds only the module, object and
                    // permission it asks about, so the tree grows lazily instead of being loaded
                    // in full the way GetSecurityInfo does.
                    user.SecurityInfo = new SecurityStructureInfo();

                    if (Context.CurrentContext.Company == null)
                    {
                        
                        Guid guidUSer = user.GuidUser;
                        // When the context has no company, the first company linked to this user
                        // through any user-company row is stored there.
                        Context.CurrentContext.Company = secCompaniesBR.Instance.GetBy(p => p.secUserCompanies.Any(x => x.secUser.GuidUser == guidUSer)).FirstOrDefault();
                    }


                    if (company == null && Context.CurrentContext.Company != null)
                    {
                        // The found company is also stored on the context user and used for the
                        // rest of this check, but only when no company had been resolved earlier.
                        Context.CurrentContext.User.secCompany = Context.CurrentContext.Company;
                        company = Context.CurrentContext.Company;
                    }
                }

                if (user.SecurityInfo != null)
                {
                    // An empty module key or permission key skips the tree entirely and leaves the
                    // result false.
                    if(string.IsNullOrEmpty(moduleKey) == false && string.IsNullOrEmpty(permissionKey) == false)
                    {
                        
                        /*Si no existe el módulo lo intenta agregar*/
                        if (user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()) == null)
                        {
                            // The module row is found ignoring case. An unknown module key adds
                            // nothing, so the Find below fails and the result stays false; no rows
                            // are registered in that case.
                            secModule module = secModulesBR.Instance.GetBy(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault();

                            if (module != null)
                            {
                                user.SecurityInfo.Modules.Add(new ModuleUserInfo()
                                {
                                    IdModule = module.GuidModule,
                                    ModuleKey = module.ModuleKey,
                                    Name = module.Name,

                                });
                            }
                        }

                        // Module keys are matched case-insensitively throughout the tree, so
                        // "Sales" and "sales" share one entry.
                        if (user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()) != null)
                        {
                            //si esta pasando un objeto
                            if (string.IsNullOrEmpty(businessObjectKey) == false)
                            {
                                /*Si no existe el objeto de negocio lo crea, pero aún no le agrega los permisos*/
                                if(user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).BusinessObjects.Find(p => p.BusinessObjectKey == businessObjectKey)  == null)
                                {
                                    // The object row is looked up in the full business-object
                                    // list. That list is kept in the process cache under
                                    // "businessObjects" and shared by every user. The match
                                    // ignores case on both the object key and the module key, and
                                    // rows with a null object key are skipped.
                                    secBusinessObject secPermission = null;

                                    object CacheValue = Caching.Get("businessObjects");

                                    if (CacheValue == null)
                                    {
                                        // On a cache miss the whole table is read and stored, then
                                        // filtered in memory exactly as in the cached branch.
                                        List<secBusinessObject> secAllModuleList = secBusinessObjectsBR.Instance.GetAll();

                                        Caching.Insert("businessObjects", secAllModuleList);

                                        secPermission = secAllModuleList.Where(p => p.BusinessObjectKey != null && p.BusinessObjectKey.ToLower() == businessObjectKey.ToLower() && p.secModule.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault();
                                    }
                                    else
                                    {
                                        secPermission = ((List<secBusinessObject>)CacheValue).Where(p => p.BusinessObjectKey != null && p.BusinessObjectKey.ToLower() == businessObjectKey.ToLower() && p.secModule.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault(); ;

                                    }

                                    // When no object row matches, the tree gets no entry for it,
                                    // and the check below sends the call to AddPermission.
                                    if (secPermission != null)
                                    {
                                        user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).BusinessObjects.Add(new BusinessObjectUserInfo()
                                        {
                                            BusinessObjectKey = secPermission.BusinessObjectKey,
                                            ModuleUser = user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()),
                                            Name = secPermission.Name,
                                            IdBusinessObject = secPermission.GuidBusinessObject
                                        });

                                    }
                                }

                                // This is reached both when the object was already in the tree and
                                // when it was just added from the cached list.
                                if (user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).BusinessObjects.Find(p => p.BusinessObjectKey == businessObjectKey) != null)
                                {
                                    // A cached permission entry, allowed or not, answers at once.
                                    // Only a miss goes back to the definition and grant tables.
                                    PermissionUserInfo permission = user.SecurityInfo.Modules
                                        .Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower())
                                        .BusinessObjects
                                        .Find(p => p.BusinessObjectKey == businessObjectKey)
                                        .Permissions
                                        .Find(p => p.PermissionKey.ToLower() == permissionKey.ToLower());

                                    if (permission == null)
                                    {
                                        // The module and object ids come from the tree entries,
                                        // which hold the database Guids copied when those entries
                                        // were added.
                                        Guid idModule = user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).IdModule;

                                        Guid idBusinessObject = user.SecurityInfo.Modules
                                               .Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower())
                                               .BusinessObjects
                                               .Find(p => p.BusinessObjectKey == businessObjectKey)
                                               .IdBusinessObject;

                                        secModuleObjectPermission permissionObject = null;

                                        // Which permission keys exist on which module-object pair
                                        // comes from the "secModuleObjectPermissions" cache entry.
                                        // It holds the whole table, is loaded on the first miss,
                                        // and is filtered here by module id, object id and
                                        // permission key, ignoring case on the key.
                                        object CacheValue = Caching.Get("secModuleObjectPermissions");

                                        if (CacheValue == null)
                                        {
                                            List<secModuleObjectPermission> secAllModuleList = secModuleObjectPermissionsBR.Instance.GetAll();

                                            Caching.Insert("secModuleObjectPermissions", secAllModuleList);

                                            permissionObject = secAllModuleList.Where(p => p.secModule.GuidModule == idModule && p.secBusinessObject.GuidBusinessObject == idBusinessObject && p.secPermission.PermissionKey.ToLower() == permissionKey.ToLower()).FirstOrDefault();
                                        }
                                        else
                                        {
                                            permissionObject = ((List<secModuleObjectPermission>)CacheValue).Where(p => p.secModule.GuidModule == idModule && p.secBusinessObject.GuidBusinessObject == idBusinessObject && p.secPermission.PermissionKey.ToLower() == permissionKey.ToLower()).FirstOrDefault(); ;

                                        }

                                        if (permissionObject != null)
                                        {
                                            //valor original
                                            permission = new PermissionUserInfo();
                                            // Id, name and key come from the definition's
                                            // permission row, so the cached entry carries the
                                            // stored spelling of the key. The entry starts as
                                            // denied, and only a grant from one of the user's
                                            // roles in this company turns it allowed.
                                            permission.IdPermission = permissionObject.secPermission.GuidPermission;
                                            permission.Name = permissionObject.secPermission.Name;
                                            permission.PermissionKey = permissionObject.secPermission.PermissionKey;
                                            permission.IsAllowed = false;

                                            List<Guid> guidsRole = new List<Guid>();

                                            // If the user's loaded user-company rows hold no
                                            // active row for this company (IsDeleted false or
                                            // null), the rows for this user and company are
                                            // fetched and appended. The list is then pushed to the
                                            // context user, or else to the request's user, so
                                            // their roles are seen on later calls.
                                            if (company != null && user.secUserCompanies.Where(p => p.GuidCompany == company.GuidCompany && (p.IsDeleted == false || p.IsDeleted == null)).Count() == 0)
                                            {
                                                foreach (var secUserCompany in secUserCompaniesBR.Instance.GetBy(p => p.secUser.GuidUser == user.GuidUser && p.secCompany.GuidCompany == company.GuidCompany))
                                                {
                                                    user.secUserCompanies.Add(secUserCompany);
                                                }
                                                if (Context.CurrentContext.User != null)
                                                {
                                                    Context.CurrentContext.User.secUserCompanies = user.secUserCompanies;
                                                }
                                                else if (contextRequest != null)
                                                {
                                                    contextRequest.CurrentContext.User.secUserCompanies = user.secUserCompanies;
                                                }
                                            }
                                            // Only active rows of the resolved company contribute
                                            // roles. With a null company no row passes, guidsRole
                                            // stays empty, and no grant can match.
                                            foreach (secUserCompany item in user.secUserCompanies.Where(p => company != null && p.GuidCompany == company.GuidCompany && (p.IsDeleted == false || p.IsDeleted == null)))
                                            {
                                                if (item.GuidRole != null)
                                                {
                                                    guidsRole.Add(item.GuidRole.Value);
                                                }
                                            }

                                            // A dynamic filter whose @0 stands for the role list;
                                            // it keeps grants whose GuidRole is in guidsRole. Only
                                            // the uncached branch uses it.
                                            string filter = "@0.Contains(GuidRole)";

                                            List<secRoleModuleObjectPermission> permissions = new List<secRoleModuleObjectPermission>();

                                            var useCache = false;

                                            // The process cache for role grants is used only when
                                            // the request carries an HTTP context with a session.
                                            // Calls without a request always query by role.
                                            if(contextRequest != null && contextRequest.HttpContext != null && contextRequest.HttpContext.Session != null)
                                            {
                                                useCache = true;
                                            }

                                            if (useCache)
                                            {
                                                // The "rmops" entry is filled on the first miss, and
                                                // both branches apply the same role, permission,
                                                // object and module filter afterwards.
                                                object CacheValueRMOPS = Caching.Get("rmops");

                                                if (CacheValueRMOPS != null)
                                                {
                                                    // The "rmops" entry holds the grants of all roles.
                                                    // Here it is filtered by the user's roles,
                                                    // permission, object and module.
                                                    permissions = ((List<secRoleModuleObjectPermission>)CacheValueRMOPS).Where(p => guidsRole.Contains(p.GuidRole) && p.GuidPermission == permission.IdPermission && p.GuidBusinessObject == idBusinessObject && p.GuidModule == idModule).ToList(); ;
                                                }
                                                else
                                                {
                                                    // A miss loads the entire role-object grant table
                                                    // and stores it before filtering, so later checks by
                                                    // any user reuse it.
                                                    permissions = secRoleModuleObjectPermissionsBR.Instance.GetAll();

                                                    Caching.Insert("rmops", permissions);

                                                    permissions = permissions.Where(p => guidsRole.Contains(p.GuidRole) && p.GuidPermission == permission.IdPermission && p.GuidBusinessObject == idBusinessObject && p.GuidModule == idModule).ToList();
                                                }
                                            }
                                            else
                                            {
                                                // Without the cache, the repository receives the
                                                // role list through the filter's @0. The permission,
                                                // object and module conditions are then applied in
                                                // memory to what it returns.
                                                permissions = secRoleModuleObjectPermissionsBR.Instance.GetByRoleForPermissions(filter, guidsRole).Where(p => p.GuidPermission == permission.IdPermission && p.GuidBusinessObject == idBusinessObject && p.GuidModule == idModule).ToList();

                                            }

                                                              
                                            // One matching grant with IsAllowed true is enough. No
                                            // rows, or only false or null grants, leave the
                                            // permission denied. For example, role A with false
                                            // and role B with true gives allowed.
                                            if (permissions.Where(p => p.IsAllowed == true).Count() > 0)
                                            {
                                                permission.IsAllowed = true;
                                            }
                                        }

                                        // An entry is stored under the object in every case, so
                                        // the next call with the same key is answered from the
                                        // tree without database work.
                                        if (permission != null)
                                            user.SecurityInfo.Modules
                                                .Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower())
                                                .BusinessObjects
                                                .Find(p => p.BusinessObjectKey == businessObjectKey)
                                                .Permissions
                                                .Add(permission);
                                        else
                                        {
                                            // When the module-object pair defines no such
                                            // permission, a denied entry with a new random id is
                                            // cached. The undefined key then keeps returning false
                                            // without further queries.
                                            permission = new PermissionUserInfo();
                                            permission.IdPermission = Guid.NewGuid();
                                            permission.PermissionKey = permissionKey;
                                            permission.IsAllowed = false;

                                            user.SecurityInfo.Modules
                                              .Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower())
                                              .BusinessObjects
                                              .Find(p => p.BusinessObjectKey == businessObjectKey)
                                              .Permissions.Add(permission);

                                        }
                                    }

                                    if (permission != null)
                                    {
                                        isAllowed = permission.IsAllowed;
                                    }
                                    else
                                    {
                                        AddPermission(permissionKey, businessObjectKey, moduleKey);
                                    }
                                }
                                else
                                {
                                    // An object key with no registered row ends up here.
                                    // AddPermission registers the module, object and permission
                                    // keys and their link, this call returns false, and the tree
                                    // gets no entry for the object.
                                    AddPermission(permissionKey, businessObjectKey, moduleKey);
                                }

                            }
                            else
                            {
                                // Module-level path, used when no business-object key is given. A
                                // module entry whose Permissions list is null gives false here.
                                if (user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).Permissions != null)
                                {

                                    PermissionUserInfo permission = user.SecurityInfo.Modules
                                           .Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower())
                                           .Permissions
                                           .Find(p => p.PermissionKey.ToLower() == permissionKey.ToLower());

                                    if (permission == null)
                                    {
                                        // The permission must be linked through
                                        // secModulePermissions to a module with this key and must
                                        // match the permission key, both ignoring case. A miss
                                        // registers nothing and caches nothing, so the next call
                                        // queries again.
                                        secPermission secPermission = secPermissionsBR.Instance.GetBy(p => p.secModulePermissions.Any(x => x.secModule.ModuleKey.ToLower() == moduleKey.ToLower()) && p.PermissionKey.ToLower() == permissionKey.ToLower()).FirstOrDefault();

                                        if (secPermission != null)
                                        {
                                            permission = new PermissionUserInfo();
                                            permission.IdPermission = secPermission.GuidPermission;
                                            permission.PermissionKey = secPermission.PermissionKey;
                                            permission.Name = secPermission.Name;
                                            permission.IsAllowed = false;

                                            List<Guid> guidsRole = new List<Guid>();

                                            List<secRoleModulePermission> permissions;

                                            // Same reload of the user's rows for this company as
                                            // in the object path.
                                            if (company != null && user.secUserCompanies.Where(p => p.GuidCompany == company.GuidCompany && (p.IsDeleted == false || p.IsDeleted == null)).Count() == 0)
                                            {
                                                foreach (var secUserCompany in secUserCompaniesBR.Instance.GetBy(p => p.secUser.GuidUser == user.GuidUser && p.secCompany.GuidCompany == company.GuidCompany))
                                                {
                                                    user.secUserCompanies.Add(secUserCompany);
                                                }
                                                if (Context.CurrentContext.User != null)
                                                {
                                                    Context.CurrentContext.User.secUserCompanies = user.secUserCompanies;
                                                }
                                                else if (contextRequest != null)
                                                {
                                                    contextRequest.CurrentContext.User.secUserCompanies = user.secUserCompanies;
                                                }
                                            }
                                            // Here every loaded user-company row adds its role,
                                            // whatever its company or IsDeleted value.
                                            foreach (secUserCompany item in user.secUserCompanies)
                                            {
                                                if (item.GuidRole != null)
                                                {
                                                    guidsRole.Add(item.GuidRole.Value);
                                                }
                                            }

                                            // The filter writes the permission id and module id
                                            // literally and passes the role list as @0. With two
                                            // roles it keeps grants of either role for this one
                                            // permission and module.
                                            string filter1 = "GuidPermission =  Guid(\"" + permission.IdPermission.ToString() + "\") AND GuidModule =  Guid(\"" + user.SecurityInfo.Modules.Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).IdModule.ToString() + "\") AND @0.Contains(GuidRole)";

                                            permissions = secRoleModulePermissionsBR.Instance.GetByRoleForPermissions(filter1, guidsRole);

                                            // With no grant rows the permission keeps its default
                                            // of false. It is cached either way.
                                            if (permissions.Count > 0)
                                            {
                                                if (permissions.Where(p => p.IsAllowed == true).Count() > 0)
                                                {
                                                    permission.IsAllowed = true;
                                                }
                                                else
                                                {
                                                    permission.IsAllowed = false;
                                                }
                                            }
                                        }

                                        if (permission != null)
                                            user.SecurityInfo.Modules
                                                .Find(p => p.ModuleKey.ToLower() == moduleKey.ToLower())
                                                .Permissions
                                                .Add(permission);
                                    }

                                    if (permission != null)
                                    {
                                        isAllowed = permission.IsAllowed;
                                    }
                                }
                            }
                        }
                    }
                }

                // The filled tree is written back to the context user, or else to the request's
                // user, so the next check for the same user starts from this tree instead of an
                // empty one.
                if (Context.CurrentContext.User != null)
                {
                    Context.CurrentContext.User.SecurityInfo = user.SecurityInfo;
                }
                else if (contextRequest != null)
                {
                    contextRequest.CurrentContext.User.SecurityInfo = user.SecurityInfo;
                }

            }


            return isAllowed;
        }

        /// <summary>
        /// Registers a key triple in the security tables. Missing module, business object and
        /// permission rows are created with their key as name, and then the
        /// module-object-permission link is created if it is absent. The module and the permission
        /// are found ignoring case, and the object by its exact key in any module. A new object is
        /// attached to the module found or created here.
        /// </summary>
        private static void AddPermission(string permissionKey, string businessObjectKey, string moduleKey)
        {
            secModule securitymodule = secModulesBR.Instance.GetBy(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault();
            secBusinessObject secBizObj = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == businessObjectKey).FirstOrDefault();
            secPermission secPermission = secPermissionsBR.Instance.GetBy(p => p.PermissionKey.ToLower() == permissionKey.ToLower()).FirstOrDefault();


            if (securitymodule == null)
            {
                securitymodule = secModulesBR.Instance.Create(new secModule()
                {
                    ModuleKey = moduleKey,
                    Name = moduleKey
                });
            }

            if (secBizObj == null)
            {
                secBizObj = secBusinessObjectsBR.Instance.Create(new secBusinessObject()
                {
                    BusinessObjectKey = businessObjectKey,
                    Name = businessObjectKey,
                    secModule = securitymodule
                });

            }

            if (secPermission == null)
            {

                secPermission = secPermissionsBR.Instance.Create(new secPermission()
                {
                    Name = permissionKey,
                    PermissionKey = permissionKey
                });

            }

            // The link lookup compares all three keys exactly, so it finds only a link whose
            // stored keys have the same spelling as the arguments.
            secModuleObjectPermission secPermBizObj = secModuleObjectPermissionsBR.Instance.GetBy(p => p.secModule.ModuleKey == moduleKey && p.secPermission.PermissionKey == permissionKey && p.secBusinessObject.BusinessObjectKey == businessObjectKey).FirstOrDefault();

            if (secPermBizObj == null)
            {
                secPermBizObj = new secModuleObjectPermission();
                secPermBizObj.secBusinessObject = secBizObj;
                secPermBizObj.secModule = securitymodule;
                secPermBizObj.secPermission = secPermission;
                secModuleObjectPermissionsBR.Instance.Create(secPermBizObj);
            }
        }

        /// <summary>
        /// Returns secPermission by PermissionKey. If it doesn't exist, it's created.
        /// </summary>
        public static secPermission AddPermissionIfNotExist(string permissionKey, string name, secModule module, ContextRequest contextRequest = null)
        {
            secPermission permission = null;
            // First tries an exact key that is already linked to this module, then any permission
            // with the key, ignoring case. A permission found by the second lookup is returned
            // without being linked to the module.
            permission = secPermissionsBR.Instance.GetBy(p => p.PermissionKey == permissionKey && p.secModulePermissions.Any(x => x.GuidModule == module.GuidModule), contextRequest).FirstOrDefault();

            if (permission == null)
            {
                permission = secPermissionsBR.Instance.GetBy(p => p.PermissionKey.ToLower() == permissionKey.ToLower(), contextRequest).FirstOrDefault();
                if (permission == null)
                {
                    // The module link is prepared before the permission exists. In the loop below
                    // it gets the permission returned by Create, is added to the permission's
                    // collection, and is saved on its own.
                    List<secModulePermission> secModulePermission = new List<secModulePermission>();

                    secModulePermission.Add(new secModulePermission()
                    {
                        secModule = module,
                        secPermission = permission
                    });

                    permission = new secPermission()
                    {
                        GuidPermission = Guid.NewGuid(),
                        PermissionKey = permissionKey,
                        Name = name
                    };

                    permission = secPermissionsBR.Instance.Create(permission, contextRequest);
                    foreach (var item in secModulePermission)
                    {
                        item.secPermission = permission;
                        permission.secModulePermissions.Add(item);
                        secModulePermissionsBR.Instance.Create(item, contextRequest);
                    }

                }
            }

            return permission;

        }


        public static SOLLAVO.Core.Security.BusinessObjects.secPermission GetPermission(string permissionKey)
        {
            // Looks the key up ignoring case. An unknown key throws instead of returning null.
            secPermissionsBR permissionBr = new secPermissionsBR();

            var list = permissionBr.GetBy(p => p.PermissionKey.ToLower() == permissionKey.ToLower());
            SOLLAVO.Core.Security.BusinessObjects.secPermission userinfo = list.FirstOrDefault();

            if (userinfo != null)
            {
                return userinfo;
            }

            throw new Exception("No se encontró el permiso: " + permissionKey);
        }

        public static SOLLAVO.Core.Globals.Security.Permission GetPermission(string moduleKey, string businessObjectKey, string permissionKey)
        {
            // Builds a descriptor in memory only; nothing is looked up or checked in the database.
            return new SOLLAVO.Core.Globals.Security.Permission() { ModuleKey = moduleKey, ObjectBusinessKey = businessObjectKey, PermissionKey = permissionKey };
        }

        
          
        
        public static SOLLAVO.Core.Globals.Security.Permission GetPermission(string moduleKey, string businessObjectKey)
        {
            // Same descriptor without a permission key, naming a module-object pair.
            return new SOLLAVO.Core.Globals.Security.Permission() { ModuleKey = moduleKey, ObjectBusinessKey = businessObjectKey };
           
        }

        /// <summary>
        /// Obtiene todos los permisos existentes en la base de datos
        /// </summary>
        /// <param name="idModule">Id del módulo del que se quieren obtener los permisos</param>
        /// <returns></returns>
        public static List<vModulesPermissionInfo> GetPermissions(Guid idModule)
        {
            // The module row supplies the module fields that are repeated on every returned entry.
            // There is one entry per module-permission link, and each link's secPermission is
            // loaded in the same query.
            secModule securityModule = secModulesBR.Instance.GetBy(p => p.GuidModule == idModule).FirstOrDefault();

            List<secModulePermission> permissions = secModulePermissionsBR.Instance.GetBy(p => p.GuidModule == idModule,
                                                                                               p => p.secPermission);

            List<vModulesPermissionInfo> permissionInfo = new List<vModulesPermissionInfo>();

            foreach (secModulePermission permission in permissions)
            {
                permissionInfo.Add(new vModulesPermissionInfo()
                {
                    IdModule = securityModule.GuidModule,
                    ModuleKey = securityModule.ModuleKey,
                    ModuleName = securityModule.Name,
                    IdPermission = permission.secPermission.GuidPermission,
                    PathModule = securityModule.PathModule,
                    PermissionKey = permission.secPermission.PermissionKey,
                    PermissionName = permission.secPermission.Name,
                    TypeFullObject = securityModule.TypeFullObject

                });
            }

            return permissionInfo;
        }

        public static List<vMenuFormPermissionInfo> GetPermissionsFromMenu(Guid idModule)
        {
          // Returns one entry per menu form of the module, each carrying the form's permission.
          // ParentIdForm is null for forms without a parent menu.
          return  secMenuFormsBR.NewInstance().GetBy(p => p.secModule.GuidModule == idModule).Select(c => new vMenuFormPermissionInfo() { FormKey = c.FormKey, IdForm = c.GuidForm, IdModule = c.secModule.GuidModule, IdPermission = c.secPermission.GuidPermission, Name = c.secPermission.Name, ParentIdForm = c.secMenuParent == null ? null : new Guid?(c.secMenuParent.GuidForm), PermissionKey = c.secPermission.PermissionKey, Title = c.Title, Url = c.Url }).ToList();
        }



        /// <summary>
        /// Adds a role
        /// </summary>
        /// <param name="role">The role info</param>
        /// <param name="idModule">The module id</param>
        public static void AddRole(SOLLAVO.Core.Security.BusinessObjects.secRole role, int idModule)
        {
            role = secRolesBR.NewInstance().Create(role);
        }

        /// <summary>
        /// Add a secRolePermissions to database if this secRolePermissions not exist.
        /// </summary>
        /// <param name="roleAdmin">Role info</param>
        /// <param name="permission">Permission data</param>
        /// <param name="module">Module data</param>
        public static void AddRolePermission(SOLLAVO.Core.Security.BusinessObjects.secRole roleAdmin, SOLLAVO.Core.Security.BusinessObjects.secPermission permission, SOLLAVO.Core.Security.BusinessObjects.secModule module)
        {


            // Works as an upsert. An existing role-module-permission row is set to allowed and
            // updated, and a missing one is created already allowed and also added to the role's
            // collection.
            secRoleModulePermission rolePermission = secRoleModulePermissionsBR.Instance
                .GetBy(p => p.GuidRole == roleAdmin.GuidRole && p.GuidModule == module.GuidModule && p.GuidPermission == permission.GuidPermission,
                p => p.secModule, p => p.secRole, p => p.secPermission)
                .FirstOrDefault();

            if (rolePermission == null)
            {
                rolePermission = new secRoleModulePermission()
                {
                    secModule = module,
                    secPermission = permission,
                    secRole = roleAdmin,
                    IsAllowed = true
                };

                roleAdmin.secRoleModulePermissions.Add(rolePermission);
                secRoleModulePermissionsBR br = new secRoleModulePermissionsBR();
                br.Create(rolePermission);
            }
            else
            {
                rolePermission.IsAllowed = true;
                secRoleModulePermissionsBR br = new secRoleModulePermissionsBR();
                br.Update(rolePermission);
            }
        }

        /// <summary>
        /// Returns secRole by roleGuid. If it doesn't exist, it's created.
        /// </summary>
        /// <param name="name">Role name</param>
        /// <param name="roleGuid">Role Guid to create</param>
        /// <param name="module">Module data</param>
        public static SOLLAVO.Core.Security.BusinessObjects.secRole AddRoleIfNotExist(string name, string roleGuid, secModule module)
        {
            // new Guid throws FormatException when roleGuid is not a valid Guid string.
            Guid roleId = new Guid(roleGuid);
            SOLLAVO.Core.Security.BusinessObjects.secRole secrole = secRolesBR.Instance.GetBy(p => p.RoleId == roleId).FirstOrDefault();

            // A role is created, with the given name, only when no role has this RoleId.
            if (secRolesBR.Instance.GetBy(p => p.RoleId == (Guid?)roleId).FirstOrDefault() == null)
            {
                secrole = new SOLLAVO.Core.Security.BusinessObjects.secRole();
                secrole.RoleId = roleId;

                secrole.RoleName = name;

                secrole = secRolesBR.Instance.Create(secrole);
            }

            return secrole;
        }

        /// <summary>
        /// Verifica que el permiso exista
        /// </summary>
        /// <param name="moduleKey">Clave del módulo</param>
        /// <param name="businessObjectKey">Clave del objeto de negocio</param>
        /// <param name="customAction">PERMISO</param>
        private static void VerifyPermission(string moduleKey, string businessObjectKey, string customAction)
        {

            // Makes sure a permission row with exactly this key exists, creating it with the key
            // as its name.
            SOLLAVO.Core.Security.BusinessObjects.secPermission secpermisoaccion = secPermissionsBR.Instance.GetBy(p => p.PermissionKey == customAction).FirstOrDefault();

            if (secpermisoaccion == null)
            {
                secpermisoaccion = new SOLLAVO.Core.Security.BusinessObjects.secPermission();
                secpermisoaccion.Name = customAction;
                secpermisoaccion.PermissionKey = customAction;

                secpermisoaccion = secPermissionsBR.Instance.Create(secpermisoaccion);
            }

            if (string.IsNullOrEmpty(businessObjectKey) == false)
            {
                // With an object key, the object is found by exact key in any module and created
                // without a module when missing. Then a module-object link for this permission,
                // module key and object key is created if none exists.
                secBusinessObject objectBusiness = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == businessObjectKey).FirstOrDefault();
                if (objectBusiness == null)
                {
                    objectBusiness = new secBusinessObject();
                    objectBusiness.BusinessObjectKey = businessObjectKey;
                    objectBusiness.Name = businessObjectKey;
                    objectBusiness = secBusinessObjectsBR.Instance.Create(objectBusiness);
                }

                var secPermBizObj = secModuleObjectPermissionsBR.Instance.GetBy(p => p.secPermission.GuidPermission == secpermisoaccion.GuidPermission
                        && p.secModule.ModuleKey == moduleKey && p.secBusinessObject.BusinessObjectKey == businessObjectKey).FirstOrDefault();
                if (secPermBizObj == null)
                {
                    secPermBizObj = new secModuleObjectPermission();
                    secPermBizObj.secModule = secModulesBR.Instance.GetBy(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault();
                    secPermBizObj.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == businessObjectKey).FirstOrDefault();
                    secPermBizObj.secPermission = secpermisoaccion;
                    secPermBizObj.secBusinessObject = objectBusiness;
                    secModuleObjectPermissionsBR.Instance.Create(secPermBizObj);
                }
            }
            else
            {
                // Without an object key, a module-permission link is created unless exactly one
                // link for this module key already exists on the permission.
                if (secPermissionsBR.Instance.GetBy(p => p.PermissionKey == customAction && p.secModulePermissions.Where(x => x.secModule.ModuleKey == moduleKey).Count() == 1).Count == 0)
                {
                    secModule module = secModulesBR.Instance.GetBy(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault();

                    secModulePermission SecModulePermission = new secModulePermission();
                    SecModulePermission.secModule = module;
                    SecModulePermission.secPermission = secpermisoaccion;
                    secModulePermissionsBR.Instance.Create(SecModulePermission);

                }
            }
        }

        /// <summary>
        /// Flattens every module-level and object-level grant of the roles on the user's
        /// user-company rows into one list. Two OR filters are built in one pass, one going through
        /// secRole and one on the GuidRole column. For roles A and B the first reads
        /// secRole.GuidRole = Guid("A") Or secRole.GuidRole = Guid("B").
        /// </summary>
        public static IEnumerable<vFullPermissionInfo> GetPermissions(SOLLAVO.Core.Security.BusinessObjects.secUser userInfo)
        {
            StringBuilder filterPermissionsRoles = new StringBuilder();
            {
                StringBuilder filterPermissionsRoles2 = new StringBuilder();

                foreach (secUserCompany item in userInfo.secUserCompanies)
                {
                    if (filterPermissionsRoles.Length > 0)
                    {
                        filterPermissionsRoles.Append(" Or ");

                    }
                    if (filterPermissionsRoles2.Length > 0)
                    {
                        filterPermissionsRoles2.Append(" Or ");

                    }


                    filterPermissionsRoles.Append("secRole.GuidRole = Guid(\"" + item.GuidRole.ToString() + "\")");
                    filterPermissionsRoles2.Append("GuidRole = Guid(\"" + item.GuidRole.ToString() + "\")");
                }



                // Module-level grants come with module, permission and role loaded, so each row
                // maps without extra queries. A null IsAllowed converts to false.
                List<secRoleModulePermission> rolePermissions = secRoleModulePermissionsBR.NewInstance().GetBy(filterPermissionsRoles.ToString(), (ContextRequest)null ,"secModule,secPermission,secRole");

                List<vFullPermissionInfo> vListFullPermissions = new List<vFullPermissionInfo>();

                foreach (secRoleModulePermission permissionrp in rolePermissions)
                {
                    vListFullPermissions.Add(new vFullPermissionInfo()
                    {
                        Allowed = Convert.ToBoolean(permissionrp.IsAllowed),

                        ModuleKey = permissionrp.secModule.ModuleKey,

                        PermissionKey = permissionrp.secPermission.PermissionKey,

                        IdModule = permissionrp.secModule.GuidModule,

                        IdPermision = permissionrp.secPermission.GuidPermission,

                        IdRole = permissionrp.secRole.GuidRole

                    });
                }

                // Object-level grants are loaded without includes, so each row costs two key
                // lookups, one for its module key and one for its permission key. These entries
                // carry no object key, so in the combined list they look like module entries.
                List<secRoleModuleObjectPermission> roleObjectPermissions = secRoleModuleObjectPermissionsBR.NewInstance().GetBy(filterPermissionsRoles2.ToString());

                foreach (secRoleModuleObjectPermission permissionrop in roleObjectPermissions)
                {
                    vListFullPermissions.Add(new vFullPermissionInfo()
                    {
                        Allowed = Convert.ToBoolean(permissionrop.IsAllowed),

                        ModuleKey = secModulesBR.Instance.GetByKey(permissionrop.GuidModule).ModuleKey,

                        PermissionKey = secPermissionsBR.Instance.GetByKey(permissionrop.GuidPermission).PermissionKey,

                        IdModule = permissionrop.GuidModule,

                        IdPermision = permissionrop.GuidPermission,

                        IdRole = permissionrop.GuidRole

                    });
                }

                return vListFullPermissions;
            }
        }

        public static SecurityStructureInfo GetSecurityInfo(Guid idUser)
        {
            // Loads the user with its user-company rows, then builds the tree including
            // not-allowed entries.
            return GetSecurityInfo(secUsersBR.Instance.GetByKey(idUser, p => p.secUserCompanies));
        }

        public static SecurityStructureInfo GetSecurityInfo(SOLLAVO.Core.Security.BusinessObjects.secUser user)
        {
            return GetSecurityInfo(user, true);
        }

        public static SecurityStructureInfo GetSecurityInfo(SOLLAVO.Core.Security.BusinessObjects.secUser user, bool includeNotAllowed)
        {
            // The current company is the context company, or the context user's company when that
            // is null. It only decides whether the user must be reloaded, not which roles are
            // used.
            SOLLAVO.Core.Security.BusinessObjects.secCompany currentCompany = null;

            if(Context.CurrentContext.Company != null )
            {
                currentCompany = Context.CurrentContext.Company;
            }
            if (currentCompany == null && Context.CurrentContext.User != null  && Context.CurrentContext.User.secCompany != null)
            {
                currentCompany = Context.CurrentContext.User.secCompany;
            }

            bool reLoadUseWithCompany = false;

            if (user.secUserCompanies == null)
            {
                reLoadUseWithCompany = true;
            }
            // A reload happens when the user's companies are not loaded, or when none of them is
            // an active row for the current company. The reloaded user replaces the argument for
            // the rest of the method.
            if (reLoadUseWithCompany == false && currentCompany != null && user.secUserCompanies.Where(p => p.secCompany.GuidCompany == currentCompany.GuidCompany && (p.IsDeleted == false || p.IsDeleted == null)).Count() == 0)
            {
                reLoadUseWithCompany = true;
            }


            if (reLoadUseWithCompany == true)
            {
                user = secUsersBR.Instance.GetByKey(user.GuidUser , p => p.secUserCompanies);
            }

            List<Guid> guidsRole = new List<Guid>();

            // Every user-company row adds its role through the secRole navigation, across all
            // companies and including rows marked deleted.
            foreach (secUserCompany item in user.secUserCompanies)
            {
                guidsRole.Add(item.secRole.GuidRole);
            }

            // A user without user-company rows gets null instead of an empty tree.
            if (user.secUserCompanies.Count > 0)
            {
                return Permissions.GetSecurityInfo(guidsRole, includeNotAllowed);
            }
            return null;

        }

        public static SecurityStructureInfo GetSecurityInfo(secRole role)
        {
            // Builds the tree for a single role, including not-allowed entries.
            return GetSecurityInfo(new List<Guid>() { role.GuidRole }, true);

        }

        public static SecurityStructureInfo GetSecurityInfo(List<Guid> idRoles, bool includeNotAllowed)
        {
            return GetSecurityInfo(idRoles, null, includeNotAllowed);
        }

        /// <summary>
        /// Builds a security tree from the grants of the given roles, optionally limited to one
        /// module. It works in phases. First, module-level role grants become module entries. Then,
        /// with includeNotAllowed and a module, every defined module-object permission and every
        /// module permission is added without being set allowed. Last, object-level role grants set
        /// IsAllowed on object entries, overriding those defaults, so the phase order must be kept.
        /// </summary>
        public static SecurityStructureInfo GetSecurityInfo(List<Guid> idRoles, Guid? idModule, bool includeNotAllowed)
        {
            StringBuilder sbrole = new StringBuilder();
            StringBuilder sbroleWithNoInclude = new StringBuilder();


            foreach (Guid idRole in idRoles)
            {
                if (sbrole.Length > 0)
                {
                    sbrole.Append(" Or ");
                }

                if (sbroleWithNoInclude.Length > 0)
                {
                    sbroleWithNoInclude.Append(" Or ");
                }

                // Two forms of the same role condition: the it-prefixed one is used for the
                // role-module-permission query, the other for object-level grants. For roles A and
                // B the second reads GuidRole = Guid("A") Or GuidRole = Guid("B").
                sbrole.Append("it.secRole.GuidRole = Guid(\"" + idRole.ToString() + "\")");

                sbroleWithNoInclude.Append("GuidRole = Guid(\"" + idRole.ToString() + "\")");
            }

          
            List<secRoleModulePermission> rolePermissions = null;

            if (idModule != null)
            {
                if (sbrole.Length > 0)
                {
                    // The role list is bracketed, so roles R1, R2 and module M read as
                    // (R1 Or R2) And M.
                    sbrole.Insert(0, "(").Append(") And ");
                }
                // With an empty role list only the module condition remains, because no brackets
                // or And are added.
                sbrole.Append("it.secModule.GuidModule = Guid(\"" + idModule.ToString() + "\")");

                rolePermissions = secRoleModulePermissionsBR.NewInstance().GetBy(sbrole.ToString(), "secModule,secPermission,secRole");
            }
            else
            {
                // Without a module the filter has only the role conditions.
                rolePermissions = secRoleModulePermissionsBR.NewInstance().GetBy(sbrole.ToString(), "secModule,secPermission,secRole");

            }

            List<secPermission> permissionForModule = new List<secPermission>();

            if (includeNotAllowed && idModule != null)
            {
                // Module permissions are fetched only when both conditions hold. They are used
                // near the end to add module entries that the roles do not grant.
                permissionForModule = secPermissionsBR.Instance.GetBy(p => p.secModulePermissions.Any(x => x.GuidModule == idModule));

            }

            SecurityStructureInfo securityInfo = new SecurityStructureInfo();
            securityInfo.Modules = new List<ModuleUserInfo>();

            ModuleUserInfo securityModule = null;
            PermissionUserInfo permission = null;

            foreach (secRoleModulePermission roleModulePermission in rolePermissions)
            {
                // Modules are keyed by Guid. The first grant for a module creates its entry, and
                // later grants reuse it.
                if (!securityInfo.Modules.Exists(p => p.IdModule == roleModulePermission.secModule.GuidModule))
                {
                    securityModule = new ModuleUserInfo()
                    {
                        IdModule = roleModulePermission.secModule.GuidModule,
                        Name = roleModulePermission.secModule.Name,
                        ModuleKey = roleModulePermission.secModule.ModuleKey
                    };
                    securityInfo.Modules.Add(securityModule);
                }
                else
                {
                    securityModule = securityInfo.Modules.Find(p => p.IdModule == roleModulePermission.secModule.GuidModule);
                }

                if (securityModule.Permissions == null)
                {
                    securityModule.Permissions = new List<PermissionUserInfo>();
                }

                permission = securityModule.Permissions.Find(p => p.IdPermission == roleModulePermission.secPermission.GuidPermission);

                if (permission == null)
                {
                    // A null IsAllowed on the grant counts as not allowed.
                    permission = new PermissionUserInfo()
                    {
                        IdPermission = roleModulePermission.secPermission.GuidPermission,
                        PermissionKey = roleModulePermission.secPermission.PermissionKey,
                        Name = roleModulePermission.secPermission.Name,
                        IsAllowed = roleModulePermission.IsAllowed ?? false,
                        ModuleUser = securityModule
                    };
                }

                if (securityModule.Permissions == null)
                {
                    securityModule.Permissions = new List<PermissionUserInfo>();
                }

                securityModule.Permissions.Add(permission);
            }





            // Object-level grants load business object, module, permission and role. In the module
            // case the role conditions are bracketed before the module condition is added, as
            // above.
            List<secRoleModuleObjectPermission> rolePermissionObject = new List<secRoleModuleObjectPermission>();

            if (idModule == null)
            {
                rolePermissionObject = secRoleModuleObjectPermissionsBR.NewInstance()
                 .GetBy(sbroleWithNoInclude.ToString(), 
                 secRoleModuleObjectPermission.PropertyNames.secBusinessObject + "," + 
                 secRoleModuleObjectPermission.PropertyNames.secModule + "," +
                 secRoleModuleObjectPermission.PropertyNames.secPermission + "," + 
                 secRoleModuleObjectPermission.PropertyNames.secRole);
            }
            else
            {
                rolePermissionObject = secRoleModuleObjectPermissionsBR.NewInstance()
                   .GetBy("(" + sbroleWithNoInclude.ToString() + string.Format(") And GuidModule = Guid(\"{0}\")", idModule.Value.ToString()),
                   secRoleModuleObjectPermission.PropertyNames.secBusinessObject + "," + 
                   secRoleModuleObjectPermission.PropertyNames.secModule + "," + 
                   secRoleModuleObjectPermission.PropertyNames.secPermission + "," + 
                   secRoleModuleObjectPermission.PropertyNames.secRole);

            }

            List<secModuleObjectPermission> modulePermissionObject = new List<secModuleObjectPermission>();

            BusinessObjectUserInfo businessObject = null;

            // Definitions are loaded only when includeNotAllowed and a module are given; otherwise
            // the loop below does nothing.
            if (includeNotAllowed && idModule != null)
            {
                modulePermissionObject = secModuleObjectPermissionsBR.Instance.GetBy(p => p.secModule.GuidModule == idModule.Value
                    , p => p.secBusinessObject, p => p.secPermission, i => i.secModule);
            }

            foreach (secModuleObjectPermission moduleObjectPermission in modulePermissionObject)
            {
                // Each defined module-object permission makes sure the module, object and
                // permission entries exist. New permission entries are not set allowed here, and
                // only a role grant further down can change that.
                ModuleUserInfo securityModuleObject = securityInfo.Modules.Find(p => p.IdModule == moduleObjectPermission.GuidModule);

                if (securityModuleObject == null)
                {
                    securityModuleObject = new ModuleUserInfo()
                    {
                        IdModule = moduleObjectPermission.secModule.GuidModule,
                        BusinessObjects = new List<BusinessObjectUserInfo>(),
                        Name = moduleObjectPermission.secModule.Name,
                        ModuleKey = moduleObjectPermission.secModule.ModuleKey

                    };

                    securityInfo.Modules.Add(securityModuleObject);
                }

                if (securityModuleObject.BusinessObjects == null)
                {
                    securityModuleObject.BusinessObjects = new List<BusinessObjectUserInfo>();
                }

                businessObject = securityModuleObject.BusinessObjects.Find(p => p.IdBusinessObject == moduleObjectPermission.GuidBusinessObject);

                if (businessObject == null)
                {
                    if (moduleObjectPermission.secBusinessObject != null)
                    {
                        businessObject = new BusinessObjectUserInfo();
                        businessObject.BusinessObjectKey = moduleObjectPermission.secBusinessObject.BusinessObjectKey;
                        businessObject.IdBusinessObject = moduleObjectPermission.secBusinessObject.GuidBusinessObject;
                        businessObject.Name = moduleObjectPermission.secBusinessObject.Name;
                        securityModuleObject.BusinessObjects.Add(businessObject);
                    }

                }


                if (businessObject.Permissions == null)
                {
                    businessObject.Permissions = new List<PermissionUserInfo>();
                }

                permission = businessObject.Permissions.Find(p => p.IdPermission == moduleObjectPermission.secPermission.GuidPermission);

                if (permission == null)
                {
                    if (moduleObjectPermission.secPermission != null)
                    {
                        permission = new PermissionUserInfo();
                        permission.PermissionKey = moduleObjectPermission.secPermission.PermissionKey;
                        permission.IdPermission = moduleObjectPermission.secPermission.GuidPermission;
                        permission.Name = moduleObjectPermission.secPermission.Name;
                        permission.BusinessObjectUser = businessObject;
                        businessObject.Permissions.Add(permission);
                    }

                }


            }



            // Module permissions that no role granted are added without being set allowed, while
            // entries already present keep their values. Nothing is added unless the module
            // already has an entry.
            if (includeNotAllowed && idModule != null)
            {
                foreach (secPermission _permission in permissionForModule)
                {
                    ModuleUserInfo securityModuleObject = securityInfo.Modules.Find(p => p.IdModule == idModule.Value);

                    if (securityModuleObject != null)
                    {

                        if (securityModuleObject.Permissions == null)
                        {
                            securityModuleObject.Permissions = new List<PermissionUserInfo>();
                        }

                        if (securityModuleObject.Permissions.Find(p => p.IdPermission == _permission.GuidPermission) == null)
                        {
                            securityModuleObject.Permissions.Add(new PermissionUserInfo()
                            {
                                IdPermission = _permission.GuidPermission,
                                PermissionKey = _permission.PermissionKey,
                                Name = _permission.Name
                            });
                        }
                    }
                }
            }


            //permisos para objetos de negocio
            foreach (secRoleModuleObjectPermission roleModuleObjectPermission in rolePermissionObject)
            {
                // An object-level grant for a module that has no entry creates one from the module
                // row found by key; an unknown module adds nothing.
                securityModule = securityInfo.Modules.Find(p => p.IdModule == roleModuleObjectPermission.GuidModule);

                if (securityModule == null)
                {
                    secModule module = secModulesBR.Instance.GetByKey(roleModuleObjectPermission.GuidModule);

                    if (module != null)
                    {
                        securityModule = new ModuleUserInfo()
                        {
                            IdModule = roleModuleObjectPermission.GuidModule,
                            Name = module.Name,
                            ModuleKey = module.ModuleKey
                        };
                        securityInfo.Modules.Add(securityModule);
                    }
                }


                if (securityModule.BusinessObjects == null)
                {
                    securityModule.BusinessObjects = new List<BusinessObjectUserInfo>();
                }

                // Object entries are matched by key. A missing one is created from the object row
                // with this key in the grant's module, and a grant whose object has no such row
                // adds nothing.
                businessObject = securityModule.BusinessObjects.Find(p => p.BusinessObjectKey == roleModuleObjectPermission.secBusinessObject.BusinessObjectKey);

                if (businessObject == null)
                {
                    secBusinessObject secBusiness = null;

                    secBusiness = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == roleModuleObjectPermission.secBusinessObject.BusinessObjectKey && p.secModule.ModuleKey == roleModuleObjectPermission.secModule.ModuleKey).FirstOrDefault();

                    if (secBusiness != null)
                    {
                        businessObject = new BusinessObjectUserInfo();
                        businessObject.Name = secBusiness.Name;
                        businessObject.BusinessObjectKey = secBusiness.BusinessObjectKey;
                        businessObject.ModuleUser = securityModule;

                        businessObject.IdBusinessObject = secBusiness.GuidBusinessObject;
                        securityModule.BusinessObjects.Add(businessObject);
                    }

                }

                if (businessObject != null)
                {
                    if (businessObject.Permissions == null)
                    {
                        businessObject.Permissions = new List<PermissionUserInfo>();
                    }

                    // An existing entry, such as one added from the definitions above, takes the
                    // grant's IsAllowed, and a new entry is created with it. Null counts as not
                    // allowed, and a permission id without a row adds nothing.
                    permission = businessObject.Permissions.Find(p => p.IdPermission == roleModuleObjectPermission.GuidPermission);

                    if (permission == null)
                    {

                        secPermission secPermission = secPermissionsBR.Instance.GetByKey(roleModuleObjectPermission.GuidPermission, false);

                        if (secPermission != null)
                        {
                            permission = new PermissionUserInfo();
                            permission.BusinessObjectUser = businessObject;
                            permission.IdPermission = roleModuleObjectPermission.GuidPermission;
                            permission.Name = secPermission.Name;
                            permission.PermissionKey = secPermission.PermissionKey;
                            permission.IsAllowed = roleModuleObjectPermission.IsAllowed ?? false;
                            businessObject.Permissions.Add(permission);
                        }
                    }
                    else
                    {
                        permission.IsAllowed = roleModuleObjectPermission.IsAllowed ?? false;
                    }
                }
            }


            return securityInfo;
        }

        /// <summary>
        /// Lists one role's module-level grants flat, with module, permission and role loaded.
        /// Object-level grants are not included, and a null IsAllowed becomes false.
        /// </summary>
        public static List<vFullPermissionInfo> GetPermissions(secRole role)
        {
            List<secRoleModulePermission> permissionsList = secRoleModulePermissionsBR.NewInstance().GetBy(p => p.secRole.GuidRole == role.GuidRole, (ContextRequest)null ,"secModule,secPermission,secRole");
            List<vFullPermissionInfo> vListFullPermissions = new List<vFullPermissionInfo>();

            foreach (secRoleModulePermission permission in permissionsList)
            {
                vListFullPermissions.Add(new vFullPermissionInfo()
                {
                    Allowed = permission.IsAllowed ?? false,
                    ModuleKey = permission.secModule.ModuleKey,
                    PermissionKey = permission.secPermission.PermissionKey,
                    IdModule = permission.secModule.GuidModule,
                    IdPermision = permission.secPermission.GuidPermission,
                    PermissionName = permission.secPermission.Name,
                    IdRole = permission.secRole.GuidRole

                });
            }


            return vListFullPermissions;
        }

        /// <summary>
        /// Makes sure a module-object-permission link exists for the object key and permission key
        /// in this module, and returns a descriptor of it. The object is looked up within the
        /// module and created there if missing. The permission is looked up globally, ignoring
        /// case, and created with the key as its name.
        /// </summary>
        public static Globals.Security.Permission AddPermissionIfNotExist(string permissionKey, string permissionName, secModule module, string businessObjetKey)
        {
            var secModuleObjectPermission = secModuleObjectPermissionsBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == businessObjetKey && p.secPermission.PermissionKey == permissionKey && p.secModule.GuidModule == module.GuidModule).FirstOrDefault();

            var permission = new Globals.Security.Permission();

            if (secModuleObjectPermission == null)
            {
                secBusinessObject secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == businessObjetKey && p.secModule.GuidModule == module.GuidModule).FirstOrDefault();

                if (secBusinessObject == null)
                {
                    secBusinessObject = new secBusinessObject();

                    secBusinessObject.BusinessObjectKey = businessObjetKey;
                    secBusinessObject.Name = businessObjetKey;
                    secBusinessObject.secModule = module;
                    secBusinessObject = secBusinessObjectsBR.Instance.Create(secBusinessObject);
                }

                secPermission secPermission =  secPermissionsBR.Instance.GetBy(p => p.PermissionKey.ToLower() == permissionKey.ToLower()).FirstOrDefault();

                if (secPermission == null)
                {
                    secPermission = new secPermission();
                    secPermission.PermissionKey = permissionKey;
                    secPermission.Name = permissionKey;

                    secPermission = secPermissionsBR.Instance.Create(secPermission);
                }

                secModuleObjectPermission = new secModuleObjectPermission();
                secModuleObjectPermission.secModule = module;
                secModuleObjectPermission.secPermission = secPermission;
                secModuleObjectPermission.secBusinessObject = secBusinessObject;
                secModuleObjectPermission = secModuleObjectPermissionsBR.Instance.Create(secModuleObjectPermission);
            }

            // The descriptor's keys are read from the link rather than the arguments, so they
            // follow the stored spelling.
            permission.ModuleKey = secModuleObjectPermission.secModule.ModuleKey;
            permission.ObjectBusinessKey = secModuleObjectPermission.secBusinessObject.BusinessObjectKey;
            permission.PermissionKey = secModuleObjectPermission.secPermission.PermissionKey;

            return permission;
        }

        public static void UpdateSecurityInfo(SecurityStructureInfo securityInfo, secRole role)
        {
            // Turns the allowed entries of a tree into composite keys for one role. Module
            // permissions become module, role and permission keys, and object permissions also
            // carry the object id. Entries with IsAllowed false are left out, so they never reach
            // UpdatePermissionsFromRole.
            List<secRoleModulePermission.CompositeKey> permissions = new List<secRoleModulePermission.CompositeKey>();
            List<secRoleModuleObjectPermission.CompositeKey> businessObjectPermissions = new List<secRoleModuleObjectPermission.CompositeKey>();

            foreach (ModuleUserInfo securityModule in securityInfo.Modules)
            {
                foreach (PermissionUserInfo permission in securityModule.Permissions)
                {
                    if (permission.IsAllowed)
                    {
                        permissions.Add(new secRoleModulePermission.CompositeKey(securityModule.IdModule, role.GuidRole, permission.IdPermission));
                    }
                }

                foreach (BusinessObjectUserInfo businessObject in securityModule.BusinessObjects)
                {
                    foreach (PermissionUserInfo permission in businessObject.Permissions)
                    {
                        if (permission.IsAllowed)
                        {
                            businessObjectPermissions.Add(new secRoleModuleObjectPermission.CompositeKey(securityModule.IdModule, businessObject.IdBusinessObject, role.GuidRole, permission.IdPermission));
                        }
                    }
                }

                // The two key lists are created once before the loop. The call for each module
                // therefore receives the keys of that module and of every module before it,
                // together with this module's id.
                secPermissionsBR.Instance.UpdatePermissionsFromRole(permissions, businessObjectPermissions, role, securityModule.IdModule);
            }
        }

      
       
        internal static List<secModuleObjectPermission> GetModuleObjectPermissions(Guid idmodule)
        {
            // Returns all module-object permission definitions of one module, with no includes
            // requested.
            return secModuleObjectPermissionsBR.Instance.GetBy(p => p.secModule.GuidModule == idmodule);
        }

        

        public static List<vModulesPermissionInfo> GetPermissionsFromModuleKey(string moduleKey)
        {
            // An unknown key returns an empty list instead of null.
            secModule securityModule = secModulesBR.Instance.GetBy(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault();

            if (securityModule != null)
            {
                return GetPermissions(securityModule.GuidModule);
            }

            return new List<vModulesPermissionInfo>();
        }

        public static List<BusinessObjectUserInfo> GetObjectAndPermissionsFromGuidModule(Guid guidModule)
        {
            List<BusinessObjectUserInfo> users = new List<BusinessObjectUserInfo>();

            // Delegates by module key; an unknown Guid gives an empty list.
            secModule module = secModulesBR.Instance.GetBy(p => p.GuidModule == guidModule).FirstOrDefault();

            if (module != null)
            {
                users = GetObjectAndPermissionsFromModuleKey(module.ModuleKey);
            }
            
            return users;
        }

        /// <summary>
        /// Fixed grouper "sollavo-admin-module" with fixed Guids for the built-in administration
        /// permissions. The same key is used by the parser in UpdateSecurityInfo(string, ...).
        /// </summary>
        private static BusinessObjectUserInfo GetAdminPermissionInfo()
        {
            BusinessObjectUserInfo businessObjectAdmin = new BusinessObjectUserInfo()
            {
                Name = GlobalMessages.ADMINISTRATION,
                BusinessObjectKey = "sollavo-admin-module",
                IdBusinessObject = Guid.Parse("AF3FA8BE-4936-44EA-85F0-4EAC431BF347"),
                Permissions = new List<PermissionUserInfo>()
            };

            #region Permissions
            //Usuarios y roles
            PermissionUserInfo permissionUsersRoles = new PermissionUserInfo();
            permissionUsersRoles.Name = GlobalMessages.USERS_AND_ROLES;
            permissionUsersRoles.PermissionKey = "sollavo-admin-user-roles";
            // Each built-in permission pairs a fixed key with a fixed Guid, so entries built here
            // match across calls and across the grouper.
            permissionUsersRoles.IdPermission = Guid.Parse("D873A554-85EF-49E2-B49F-F4ED1CE8049C");

            businessObjectAdmin.Permissions.Add(permissionUsersRoles);

            //permisos
            PermissionUserInfo permission = new PermissionUserInfo();
            permission.Name = GlobalMessages.PERMISSIONS;
            permission.PermissionKey = "sollavo-admin-permissions";
            permission.IdPermission = Guid.Parse("5715C79C-028C-41AD-92C5-ABA4D0E316C0");

            businessObjectAdmin.Permissions.Add(permission);

            //configuracion y preferencias
            permission = new PermissionUserInfo();
            permission.Name = GlobalMessages.CONFIGURATION_AND_PREFERENCES;
            permission.PermissionKey = "sollavo-admin-config";
            permission.IdPermission = Guid.Parse("E04D55E7-3E24-4264-A8C2-6BD0E41D274A");

            businessObjectAdmin.Permissions.Add(permission);
            #endregion

            return businessObjectAdmin;

        }

        private static BusinessObjectUserInfo GetAdminGrouperPermission()
        {
            // Same fixed key and Guid as GetAdminPermissionInfo, but with an empty permission list
            // that callers fill with the module's own permissions.
            BusinessObjectUserInfo businessObjectAdmin = new BusinessObjectUserInfo()
            {
                Name = GlobalMessages.ADMINISTRATION,
                BusinessObjectKey = "sollavo-admin-module",
                IdBusinessObject = Guid.Parse("AF3FA8BE-4936-44EA-85F0-4EAC431BF347"),
                Permissions = new List<PermissionUserInfo>()
            };

            return businessObjectAdmin;
        }

        /// <summary>
        /// Lists everything that can be granted in a module. An administration grouper holding the
        /// module's permissions comes first, followed by one entry per business object not hidden
        /// for permissions, each with the permissions defined for it. Names are localized to the
        /// context language, or to "es" when none is set.
        /// </summary>
        public static List<BusinessObjectUserInfo> GetObjectAndPermissionsFromModuleKey(string moduleKey)
        {
            List<BusinessObjectUserInfo> businessObjects = new List<BusinessObjectUserInfo>();

            string lang = null;

            if (Context.CurrentContext != null)
            {
                lang = Context.CurrentContext.Language;
            }

            if (string.IsNullOrEmpty(lang))
            {
                lang = "es";
            }

            // Needs a company on the current context; it is used to pick company-specific
            // descriptions.
            var IdCompany = Context.CurrentContext.Company.GuidCompany;

            secModule module = secModulesBR.Instance.GetBy(p => p.ModuleKey.ToLower() == moduleKey.ToLower()).FirstOrDefault();

            if (module != null)
            {
                List<secBusinessObject> businessObjectsFromModule = secBusinessObjectsBR.Instance.GetBy(p => p.secModule.GuidModule == module.GuidModule && (p.HideForPermissions == false || p.HideForPermissions == null), p => p.secModuleObjectPermissions.First().secPermission);

                // Loads object-level descriptions only (no property), for this company or shared
                // ones, once, and then searches them in memory for each object.
                var bizObjPropDescription = secBizPropertyDescriptionsBR.Instance.GetBy(p => p.secBusinessObject.secModule.GuidModule == module.GuidModule && p.secBizObjProperty == null && (p.secCompany == null || p.secCompany.GuidCompany == IdCompany));

                List<secPermission> permissionsFromModule = secPermissionsBR.Instance.GetBy(p => p.secModulePermissions.Any(i => i.GuidModule == module.GuidModule));

                //El primer agrupador es el de administración, con los permisos del módulo
                BusinessObjectUserInfo businessObjectAdmin = GetAdminGrouperPermission();

                // Only permissions linked to the module through secModulePermissions appear under
                // the grouper.
                foreach (var item in permissionsFromModule)
                {
                    PermissionUserInfo permission = new PermissionUserInfo();
                    permission.IdPermission = item.GuidPermission;
                    permission.PermissionKey = item.PermissionKey;
                    permission.Name = item.GetLocalizedProperty("Name");

                    businessObjectAdmin.Permissions.Add(permission);

                }

                businessObjects.Add(businessObjectAdmin);

                foreach (secBusinessObject bo in businessObjectsFromModule)
                {
                    BusinessObjectUserInfo boinfo = new BusinessObjectUserInfo();

                    boinfo.IdBusinessObject = bo.GuidBusinessObject;

                    // The name is chosen in this order: the company's description in the current
                    // language, then one with no owner company. Within a description, PluralName
                    // comes before Name. After that comes the object's localized Name, and finally
                    // its key. For example, an object with only a shared description whose
                    // PluralName is empty shows that description's Name.
                    var descriptions = bizObjPropDescription.FirstOrDefault(p => p.GuidBusinessObject == bo.GuidBusinessObject && p.UICulture == lang && p.OwnerComptany == IdCompany);

                    if (descriptions == null)
                    {
                        descriptions = bizObjPropDescription.FirstOrDefault(p => p.GuidBusinessObject == bo.GuidBusinessObject && p.UICulture == lang && p.OwnerComptany == null);
                    }

                    if (descriptions != null)
                    {
                        if (!string.IsNullOrEmpty(descriptions.PluralName))
                        {
                            boinfo.Name = descriptions.PluralName;
                        }
                        else
                        {
                            boinfo.Name = descriptions.Name;
                        }
                    }


                    if (string.IsNullOrEmpty(boinfo.Name))
                    {
                       boinfo.Name = bo.GetLocalizedProperty("Name");
                    }
                    boinfo.BusinessObjectKey = bo.BusinessObjectKey;

                    if (string.IsNullOrEmpty(boinfo.Name))
                    {
                        boinfo.Name = boinfo.BusinessObjectKey;
                    }

                    boinfo.BusinessObjectKey = bo.BusinessObjectKey;

                    // Permissions come from the object's module-object links, with localized
                    // names. An object without links gets no permission entries.
                    foreach (secModuleObjectPermission modObjPermi in bo.secModuleObjectPermissions)
                    {
                        PermissionUserInfo permission = new PermissionUserInfo();
                        permission.IdPermission = modObjPermi.GuidPermission;
                        permission.PermissionKey = modObjPermi.secPermission.PermissionKey;
                        permission.Name = modObjPermi.secPermission.GetLocalizedProperty("Name");

                        if (boinfo.Permissions == null)
                        {
                            boinfo.Permissions = new List<PermissionUserInfo>();
                        }

                        boinfo.Permissions.Add(permission);


                    }

                    businessObjects.Add(boinfo);
                }
            }

            return businessObjects;
        }

        public static List<BusinessObjectUserInfo> GetObjectAndPermissionsFromRoleAndModule(Guid guidRole, Guid guidModule)
        {
            List<BusinessObjectUserInfo> businessObjects = new List<BusinessObjectUserInfo>();

            List<Guid> idRoles = new List<Guid>();
            idRoles.Add(guidRole);

            // The tree is built without not-allowed entries, so only role grants appear. The
            // module's permissions go into the administration grouper and the object entries
            // follow unchanged, in the same layout as GetObjectAndPermissionsFromModuleKey.
            SecurityStructureInfo structure = Permissions.GetSecurityInfo(idRoles, guidModule, false);

            foreach (ModuleUserInfo info in structure.Modules)
            {
                if (info.IdModule == guidModule)
                {
                    BusinessObjectUserInfo businessObjectAdmin = GetAdminGrouperPermission();

                    foreach (PermissionUserInfo permission in info.Permissions)
                    {
                        businessObjectAdmin.Permissions.Add(permission);
                    }


                    businessObjects.Add(businessObjectAdmin);

                    foreach (BusinessObjectUserInfo bo in info.BusinessObjects)
                    {
                        businessObjects.Add(bo);
                    }
                }
            }

            return businessObjects;
        }

        /// <summary>
        /// permissionString format: entries separated by ';', each "objectKey:perm1|perm2".
        /// Example: "sollavo-admin-module:r|w;Orders:r" gives module permissions r and w and
        /// permission r on Orders. Every listed permission is saved as allowed.
        /// </summary>
        public static bool UpdateSecurityInfo(string permissionString, Guid guidRole, Guid guidModule)
        {
            // Any exception, for example from an unknown module Guid or permission key, is
            // swallowed and reported as false. True means the role update ran to the end.
            bool updated = false;

            try
            {
               

                SecurityStructureInfo securityInfo = new SecurityStructureInfo();
                
                
                List<secBusinessObject> secBusinessObjectList = secBusinessObjectsBR.Instance.GetBy(p => p.secModule.GuidModule == guidModule);
                // All permissions are loaded once and matched in memory by exact key.
                List<secPermission> secPermissionList = secPermissionsBR.Instance.GetBy(p => true);

                ModuleUserInfo securityModule = new ModuleUserInfo();

                secModule modulesec = secModulesBR.Instance.GetBy(p => p.GuidModule == guidModule).FirstOrDefault();

                securityModule.Name = modulesec.Name;
                securityModule.IdModule = modulesec.GuidModule;
                securityModule.ModuleKey = modulesec.ModuleKey;
                securityModule.Permissions = new List<PermissionUserInfo>();
                securityModule.BusinessObjects = new List<BusinessObjectUserInfo>();

                // For "sollavo-admin-module:r|w;Orders:r" the segments are the admin segment and
                // "Orders:r". Each object key is looked up exactly among this module's objects.
                foreach (string item in permissionString.Split(char.Parse(";"), System.StringSplitOptions.None))
                {
                    BusinessObjectUserInfo businessObject = new BusinessObjectUserInfo();
                    var boPer = item.Split(':');


                    secBusinessObject bo = secBusinessObjectList.Find(p => p.BusinessObjectKey == boPer[0]);

                    // A known object gets an entry with each listed permission marked allowed. A
                    // segment with no permission part gives it an empty list.
                    if (bo != null)
                    {
                        businessObject.IdBusinessObject = bo.GuidBusinessObject;
                        businessObject.BusinessObjectKey = boPer[0];
                        businessObject.Permissions = new List<PermissionUserInfo>();

                        if (boPer.Length > 1 && !string.IsNullOrEmpty(boPer[1]))
                        {
                            foreach (var per in boPer[1].Split('|'))
                            {
                                PermissionUserInfo businessObjectPermission = new PermissionUserInfo();
                                secPermission secPermission = secPermissionList.Find(p => p.PermissionKey == per);

                                businessObjectPermission.IdPermission = secPermission.GuidPermission;
                                businessObjectPermission.PermissionKey = secPermission.PermissionKey;
                                businessObjectPermission.IsAllowed = true;
                                businessObject.Permissions.Add(businessObjectPermission);
                            }
                        }
                    }
                    else if(boPer[0] == "sollavo-admin-module")
                    {
                        // The admin grouper is not a stored object, so its permissions go to the
                        // module-level list instead.
                        foreach (var per in boPer[1].Split('|'))
                        {
                            PermissionUserInfo businessObjectPermission = new PermissionUserInfo();
                            secPermission secPermission = secPermissionList.Find(p => p.PermissionKey == per);

                            businessObjectPermission.PermissionKey = secPermission.PermissionKey;
                            businessObjectPermission.IdPermission = secPermission.GuidPermission;
                            businessObjectPermission.IsAllowed = true;
                            securityModule.Permissions.Add(businessObjectPermission);
                        }
                        
                    }                    
                       
                    // An entry is appended for every segment. For the admin segment or an unknown
                    // key it is the blank entry created above.
                    securityModule.BusinessObjects.Add(businessObject);
                }
                securityInfo.Modules = new List<ModuleUserInfo>();
                securityInfo.Modules.Add(securityModule);

                // The role is found by Guid, and the built tree is saved through the tree
                // overload, which keeps only allowed entries.
                secRole secrole = secRolesBR.Instance.GetBy(p => p.GuidRole == guidRole).FirstOrDefault();
                Permissions.UpdateSecurityInfo(securityInfo, secrole);
                updated = true;
            }
            catch (Exception)
            {
                
            }
            return updated;
        }
    }
}
