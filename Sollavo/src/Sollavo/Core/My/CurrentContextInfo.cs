/*
 * Holds the per-request security context (paths, user, company, module, request and HTTP context)
 * and answers permission questions about the user against the security business rules. Most role
 * checks follow one pattern. A string-key overload builds a cache key and returns a cached bool
 * from Cache.UserSession when one exists. Otherwise it resolves the module and calls the object
 * overload, which queries secUserCompaniesBR in the central repository for a link of user, module,
 * role and company, and then stores the result. Depending on the method, the cache bucket is the
 * session id, the API token or the user GUID. ChangeCurrentCompany and
 * GetPendingMessagesForProcess read and change Context.CurrentContext rather than the instance
 * they are called on, and CopySafe builds a copy with its own company object and a copied request.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Threading;
using Microsoft.AspNetCore.Http;
using System.Runtime.Serialization;

namespace SOLLAVO.Core.My
{
    [Serializable()]
    [DataContract()]
    public class CurrentContextInfo
    {
        public string ApplicationPath { get; set; }
        public string CentralRepositoryPath { get; set; }
        public string ApplicationHome { get; set; }


        /// <summary>
        /// Reads Context.CurrentContext, not this instance, and lowers the name with the current
        /// culture first, so "Prime Foods" or "PRIME" give true; a company without a name gives
        /// false.
        /// </summary>
        public bool Restrict()
        {
            bool result = false;
            // The Company getter gives an empty company, with no name, when none is signed in.
            if ( Context.CurrentContext.Company?.Name != null)
            {
                if (Context.CurrentContext.Company.Name.ToLower().Contains("prime") || Context.CurrentContext.Company.Name.ToLower().Contains("prime"))
                {
                    result = true;
                }
            }
            return result;
        }

        public void BuildCompanies()
        {
        }

        /// <summary>
        /// The StartProcess overloads only build a ProcessBackground stamped with the current UTC
        /// time and keep no reference to it; this overload, unlike the other two, writes no event
        /// log entry.
        /// </summary>
        public ProcessBackground StartProcess(string id, string title,string description)
        {
            return new ProcessBackground(id, title) { Description = description,StartDateTime = DateTime.UtcNow };
        }
        public ProcessBackground StartProcess(string id,string title)
        {
            // Reading this.ContextRequest creates an empty request when none was set, so the log
            // call always receives a request object.
            EventLog.Action(EventLog.Actions.Process, "Starting process: " + title, this.ContextRequest);
            return new ProcessBackground(id, title) { StartDateTime = DateTime.UtcNow };
        }
        public ProcessBackground StartProcess(Guid guidProcess, string id, string title,string description)
        {
            EventLog.Action(EventLog.Actions.Process, "Starting process: " + title, this.ContextRequest);
            return new ProcessBackground(id, title) { GuidProcess = guidProcess,Description = description, StartDateTime = DateTime.UtcNow };
        }
        public ProcessBackground AddProgressProcess(Guid guidProcess, int percent)
        {
            return null;

        }
        public void FinishProcess(string id,MessageResultTypes typeResult)
        {
        }
        public void FinishProcess(ProcessBackground process,MessageResultTypes typeResult)
        {
        }
        public void FinishProcess(ProcessBackground process, MessageResultTypes typeResult, Exception exception)
        {
        }

        public CurrentContextInfo()
        {
        }
        private ContextRequest _ContextRequest;
        /// <summary>
        /// Created lazily, so the getter never returns null; setting null only makes the next read
        /// create a fresh ContextRequest.
        /// </summary>
        public ContextRequest ContextRequest
        {
            get
            {
                if (_ContextRequest == null)
                    _ContextRequest = new ContextRequest();
                return _ContextRequest;
            }
            set { _ContextRequest = value; }
        }
        /// <summary>
        /// Assigning through the property means a null argument still yields a new request on first
        /// read.
        /// </summary>
        public CurrentContextInfo(ContextRequest contextRequest)
        {
            ContextRequest = contextRequest;
        }
        private SOLLAVO.Core.Security.BusinessObjects.secCompany _Company;
        /// <summary>
        /// Setting null is allowed; the next read replaces it with a new empty company, so callers
        /// never see null here.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secCompany Company
        {
            get
            {
                if (_Company == null)
                    _Company = new SOLLAVO.Core.Security.BusinessObjects.secCompany();
                return _Company;
            }
            set { _Company = value; }
        }
        private string _Language;
        public string Language
        {
            get
            {
                return _Language;
            }
            set { _Language = value; }
        }
        public bool PermissionsLoaded { get; set; }
        /// <summary>
        /// Not stored on the instance: each read returns the culture of the thread doing the
        /// reading, so reads on different threads can differ.
        /// </summary>
        public CultureInfo Culture
        {
            get { return Thread.CurrentThread.CurrentCulture; }
        }
        private Globals.Security.Permission _Permission;
        private SOLLAVO.Core.Security.BusinessObjects.secUser _User;
        public SOLLAVO.Core.Security.BusinessObjects.secUser User
        {
            get { return _User; }
            set { _User = value; }
        }
        private SOLLAVO.Core.Security.BusinessObjects.secUser _OtherUser;
        public SOLLAVO.Core.Security.BusinessObjects.secUser OtherUser
        {
            get { return _OtherUser; }
            set { _OtherUser = value; }
        }
        public SOLLAVO.Core.Security.BusinessObjects.secModule Module { get; set; }
        public Microsoft.AspNetCore.Http.HttpContext HttpContext { get; set; }

        /// <summary>
        /// A null User gives false without touching the cache. Otherwise a cached "isuseradmin"
        /// entry for the session wins; failing that, secRolesBR in the central repository is asked
        /// whether the user holds the "superadmin" role in a fixed company.
        /// </summary>
        public bool IsSuperAdmin()
        {
            bool result = false;
            var user = User;
            if (user != null)
            {
                if(HttpContext != null && HttpContext.Session != null && Cache.UserSession.Get(HttpContext.Session.Id, "isuseradmin") != null)
                {
                    return (bool)Cache.UserSession.Get(HttpContext.Session.Id, "isuseradmin");
                }
                var bus = new Security.BR.secRolesBR(useCentralRepository:true);
                var company = new Security.BusinessObjects.secCompany();
                company.GuidCompany = Guid.Parse("59A9D643-C110-4247-9490-693CFD223F99"); //SuperAdmin company
                if ( bus.GetByUser(company,user,"superadmin") != null)
                {
                    result = true;
                }
                // Both true and false are stored, so later calls in the same session skip the role
                // query while the entry stays in the cache.
                if(HttpContext != null)
                    Cache.UserSession.Set(HttpContext.Session.Id, "isuseradmin", result);
            }
            return result;
        }
        /// <summary>
        /// The user comes from Context.CurrentContext and must be set, since its GuidUser is read
        /// without a check; the passed context carries the queries and the update.
        /// </summary>
        public void ChangeCurrentCompany(Guid idCompany,ContextRequest context)
        {
            // Set on the caller's context before any lookup and never reset, so later calls that
            // reuse this context still carry it.
            context.UseMode = "changingCompany";
            var company = Cache.Caching.SystemObjects.GetCompany(idCompany.ToString(),context);
            if (company != null)
            {
                Guid guidUSer = Context.CurrentContext.User.GuidUser;

                /*Setting the last company selected for the user*/
                context.CustomQuery = new CustomQuery();
                // Prefers a link to this company that has been selected before, and falls back to
                // any link between the user and the company only when none exists. Each query gets
                // a new CustomQuery, so the second does not reuse the object set for the first.
                var companyUser =
                    Security.BR.secUserCompaniesBR.Instance.GetBy(
                        p =>
                            p.secCompany.GuidCompany == company.GuidCompany && p.secUser.GuidUser == guidUSer &&
                            p.LastSelectedDate != null, context).FirstOrDefault();
                if (companyUser == null)
                {
                    context.CustomQuery = new CustomQuery();
                    companyUser =
                        Security.BR.secUserCompaniesBR.Instance.GetBy(
                            p => p.secCompany.GuidCompany == company.GuidCompany && p.secUser.GuidUser == guidUSer,
                            context).FirstOrDefault();;
                }

                // Only when a link exists is LastSelectedDate stamped and the current company
                // replaced; otherwise an error is logged. The closing action log below runs in
                // either case.
                if (companyUser != null)
                {
                    companyUser.LastSelectedDate = DateTime.UtcNow;
                    Security.BR.secUserCompaniesBR.Instance.Update(companyUser, context);
                    EventLog.Action("The company finded is " + companyUser.secCompany.Name);
                    Context.CurrentContext.Company = company;
                    var userCy = Context.CurrentContext.User;
                    userCy.secCompany = company;
                    userCy.GuidCompany = company.GuidCompany;
                    // A new, empty SecurityStructureInfo keeps security data built for the
                    // previous company off the user.
                    userCy.SecurityInfo = new Security.BusinessObjects.SecurityStructureInfo();
                    Context.CurrentContext.User = userCy;
                }
                else
                {
                    EventLog.Error("The company " + company.Name + " can not finded");
                }
                EventLog.Action("The user " + Context.CurrentContext.User.UserName + " has changed the company to " + company.Name);
            }
            else
            {
                EventLog.Error("The company can not finded");
            }
        }
        /// <summary>
        /// Get the number of current message pending for process 
        /// </summary>
        /// <returns></returns>
        public int? GetPendingMessagesForProcess()
        {
            // Counts the current user's messages whose IsProcessed is false or unset, so null
            // counts as pending; Context.CurrentContext.User must be set.
            var user = Context.CurrentContext.User;
            return Security.BR.secMessagesBR.Instance.GetCount(p=>p.secUser.GuidUser==user.GuidUser && (p.IsProcessed == false || p.IsProcessed == null));
        }


        /// <summary>
        /// The key is built before any check, so company must not be null. For moduleKey "Sales"
        /// and company GUID G it is "moduleallaccess-Sales-G", stored under the session id. The
        /// module comes from the system object cache; when it is not found nothing is cached and
        /// the lookup repeats on each call.
        /// </summary>
        public bool IsModuleUserUnlimited(string moduleKey, Security.BusinessObjects.secCompany company, ContextRequest contextRequest)
        {
            string propertyName = @"moduleallaccess-" + moduleKey + "-" + company.GuidCompany.ToString();
            bool result = false;
            
            if (User != null)
            {
                // The cache is only consulted and filled when the request has an HTTP context with
                // a session; without one the module check runs every time.
                if (contextRequest.HttpContext != null && contextRequest.HttpContext.Session != null && Cache.UserSession.Get(contextRequest.HttpContext.Session.Id, propertyName) != null)
                {
                    return (bool)Cache.UserSession.Get(contextRequest.HttpContext.Session.Id, propertyName);
                }
                var module = Cache.Caching.SystemObjects.GetModuleByKey(moduleKey);
                if(module!=null)
                {
                    result = IsModuleUserUnlimited(module,company);
                    if (contextRequest.HttpContext != null && contextRequest.HttpContext.Session != null)
                    {
                        Cache.UserSession.Set(contextRequest.HttpContext.Session.Id, propertyName, result);
                    }
                }
                
            }
            return result;
        }

        /// <summary>
        /// True when the user has a link for this module and company with one fixed role GUID in
        /// the central repository. IsModuleAllAccess uses the same role GUID and adds a full-access
        /// fallback.
        /// </summary>
        public bool IsModuleUserUnlimited(Security.BusinessObjects.secModule module, Security.BusinessObjects.secCompany company)
        {
            var user = User;
            bool isModuleUserUnlimited = false;
            if (user != null)
            {
                var bus = new Security.BR.secUserCompaniesBR(useCentralRepository: true);
                Guid GuidRoleModuleAdmin = Guid.Parse("{218F3B32-0B62-42E4-B64E-ABC088824846}");
                var userCompany = bus.GetBy(p => p.secUser.GuidUser == user.GuidUser && p.secModule.GuidModule == module.GuidModule && p.secRole.GuidRole == GuidRoleModuleAdmin && p.secCompany.GuidCompany == company.GuidCompany).FirstOrDefault();
                if (userCompany != null)
                {
                    isModuleUserUnlimited = true;
                }
            }
            return isModuleUserUnlimited;
        }


        public bool IsUserInRole(Security.BusinessObjects.secUser user, Security.BusinessObjects.secCompany company, string roleNameKey,ContextRequest contextRequest)
        {
            string sessionId = "";
            // Browser requests with a session use the session id as the cache bucket. API
            // requests, or requests without a session, use the token of contextRequest.User, which
            // must then be set.
            if(!contextRequest.IsApiRequest && contextRequest.HttpContext!=null && contextRequest.HttpContext.Session != null && contextRequest.HttpContext.Session.Id != null)
            {
                sessionId = contextRequest.HttpContext.Session.Id;
            }
            else
            {
                sessionId = contextRequest.User.Token;
            }
            bool result = false;
            // The key joins prefix, role key and company GUID with no separator, so role "admin"
            // with company G gives "i-have-roleadminG". A cached value is returned as is, whatever
            // user is passed in.
            object propValues = Cache.UserSession.Get(sessionId, "i-have-role" + roleNameKey + company.GuidCompany.ToString());
            if (propValues == null)
            {
                var bus = new Security.BR.secUserCompaniesBR(useCentralRepository: true);
                // A miss counts matching user-company-role links in the central repository. Any
                // count above zero means true, and both outcomes are cached under the same key.
                if (bus.GetCount(p =>
                    p.secUser.GuidUser == user.GuidUser && p.secCompany.GuidCompany == company.GuidCompany &&
                    p.secRole.NameKey == roleNameKey
                    ,contextRequest
                ) > 0)
                {
                    Cache.UserSession.Set(sessionId, "i-have-role" + roleNameKey + company.GuidCompany.ToString(), true);
                    propValues = true;
                    result = true;
                }
                else
                {
                    Cache.UserSession.Set(sessionId, "i-have-role" + roleNameKey + company.GuidCompany.ToString(), false);
                    result = false;
                    propValues = false;
                }
            }
            else
            {
                result = (bool)propValues;
            }
            return result;
        }


        /// <summary>
        /// Caches under the GUID of contextRequest.User rather than a session, so every request of
        /// that user reads the same entry; contextRequest.User must be set. Unlike the other string
        /// overloads, a null company returns false instead of throwing. The module is read from
        /// secModulesBR in the central repository, not from the system object cache.
        /// </summary>
        public bool IsModuleAdmin(string moduleKey, Security.BusinessObjects.secCompany company, ContextRequest contextRequest)
        {
            var user = User;
            bool result = false;
            if (user != null && company != null)
            {
                string propertyName = @"moduleadmin-" + moduleKey + "-" + company.GuidCompany.ToString();
                if (Cache.UserSession.Get(contextRequest.User.GuidUser.ToString(), propertyName) != null)
                {
                    return (bool)Cache.UserSession.Get(contextRequest.User.GuidUser.ToString(), propertyName);
                }
                Security.BusinessObjects.secModule module = null;
                // "SOLLAVOCoreSecurity" also matches a module stored under the key
                // "VelvoBexFrameworkSecurity". FirstOrDefault takes whichever row the query
                // returns first.
                if(moduleKey== "SOLLAVOCoreSecurity")
                {
                    module = (new Security.BR.secModulesBR(useCentralRepository: true)).GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey== "VelvoBexFrameworkSecurity").FirstOrDefault();
                }
                else
                {
                    module = (new Security.BR.secModulesBR(useCentralRepository: true)).GetBy(p => p.ModuleKey == moduleKey).FirstOrDefault();
                }
                // Nothing is cached when no module matches the key, so an unknown key is queried
                // again on each call.
                if (module != null)
                {
                    result = IsModuleAdmin(module, company);
                    Cache.UserSession.Set(contextRequest.User.GuidUser.ToString(), propertyName, result);
                }

            }
            return result;
        }

        /// <summary>
        /// Same flow as the string overload of IsModuleAdmin, under the prefix "moduleallaccess-"
        /// in the user-GUID cache. That key text matches the one IsModuleUserUnlimited writes, but
        /// the two are stored under different cache ids (user GUID here, session id there). The key
        /// is built before User is tested, so company must not be null.
        /// </summary>
        public bool IsModuleAllAccess(string moduleKey, Security.BusinessObjects.secCompany company, ContextRequest contextRequest)
        {
            string propertyName = @"moduleallaccess-" + moduleKey + "-" + company.GuidCompany.ToString();
            bool result = false;
            if (User != null)
            {
                var userGuid = contextRequest.User.GuidUser.ToString();
                var userCache = Cache.UserSession.Get(userGuid, propertyName);
                if (userCache != null)
                {
                    return ((bool)userCache);
                }
                Security.BusinessObjects.secModule module = null;
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    module = (new Security.BR.secModulesBR(useCentralRepository: true)).GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity").FirstOrDefault();
                }
                else
                {
                    module = (new Security.BR.secModulesBR(useCentralRepository: true)).GetBy(p => p.ModuleKey == moduleKey).FirstOrDefault();
                }
                
                if (module != null)
                {
                    result = IsModuleAllAccess(module, company);
                    Cache.UserSession.Set(userGuid, propertyName, result);
                }
            }
            return result;
        }
        /// <summary>
        /// Same flow as IsModuleAllAccess, with the key prefix "moduleareadonly-" as written, so
        /// its entries never collide with the all-access ones.
        /// </summary>
        public bool IsModuleReadOnly(string moduleKey, Security.BusinessObjects.secCompany company, ContextRequest contextRequest)
        {
            string propertyName = @"moduleareadonly-" + moduleKey + "-" + company.GuidCompany.ToString();
            bool result = false;
            if (User != null)
            {
                var userGuid = contextRequest.User.GuidUser.ToString();
                var userCache = Cache.UserSession.Get(userGuid, propertyName);
                if (userCache != null)
                {
                    return ((bool)userCache);
                }
                Security.BusinessObjects.secModule module = null;
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    module = (new Security.BR.secModulesBR(useCentralRepository: true)).GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity").FirstOrDefault();
                }
                else
                {
                    module = (new Security.BR.secModulesBR(useCentralRepository: true)).GetBy(p => p.ModuleKey == moduleKey).FirstOrDefault();
                }
                
                if (module != null)
                {
                    result = IsModuleReadOnly(module, company);
                    Cache.UserSession.Set(userGuid, propertyName, result);
                }
            }
            return result;
        }

        /// <summary>
        /// True only when a link with one fixed module-admin role GUID exists for this user, module
        /// and company in the central repository; a null User gives false without a query.
        /// </summary>
        public bool IsModuleAdmin(Security.BusinessObjects.secModule module, Security.BusinessObjects.secCompany company)
        {
            var user = User;
            bool isModuleAdmin = false;
            if (user != null)
            {
                var bus = new Security.BR.secUserCompaniesBR(useCentralRepository: true);
                Guid GuidRoleModuleAdmin = Guid.Parse("{FD385E50-E344-4260-98D8-44E99BEF5CEC}");
                var userCompany = bus.GetBy(p => p.secUser.GuidUser == user.GuidUser && p.secModule.GuidModule == module.GuidModule && p.secRole.GuidRole == GuidRoleModuleAdmin && p.secCompany.GuidCompany == company.GuidCompany).FirstOrDefault();
                if (userCompany != null)
                {
                    isModuleAdmin = true;
                }
            }
            return isModuleAdmin;
        }
        /// <summary>
        /// Two checks in order. First comes a link with the all-access role GUID for user, module
        /// and company. Then comes any link for the same user, module and company whose role is
        /// marked IsFullAccess, counted through secUserCompaniesBR.Instance.
        /// </summary>
        public bool IsModuleAllAccess(Security.BusinessObjects.secModule module, Security.BusinessObjects.secCompany company)
        {
            bool isModuleAllAccess = false;
            var user = User;
            if (user != null)
            {
                var bus = new Security.BR.secUserCompaniesBR(useCentralRepository: true);
                Guid GuidRoleModuleAllAccess = Guid.Parse("{218F3B32-0B62-42E4-B64E-ABC088824846}");
                var userCompany = bus.GetBy(p => p.secUser.GuidUser == user.GuidUser && p.secModule.GuidModule == module.GuidModule && p.secRole.GuidRole == GuidRoleModuleAllAccess && p.secCompany.GuidCompany == company.GuidCompany).FirstOrDefault();
                if (userCompany != null)
                {
                    // Either match returns true at once; reaching the final return means neither
                    // query matched, so the result is false.
                    return true;
                }
                /*if no role has been found for the modulekey then we look if there are any 
                 role which is full access and we will return true if there are any liginked to the user*/
                if (Security.BR.secUserCompaniesBR.Instance.GetCount(p=>p.GuidUser == user.GuidUser && p.secModule.GuidModule == module.GuidModule && p.secCompany.GuidCompany == company.GuidCompany && p.secRole.IsFullAccess==true) > 0)
                {
                    return true;
                }
            }
            return isModuleAllAccess;
        }
        /// <summary>
        /// True only when the user has a link for this module and company with one fixed read-only
        /// role GUID; no other role is checked.
        /// </summary>
        public bool IsModuleReadOnly(Security.BusinessObjects.secModule module, Security.BusinessObjects.secCompany company)
        {
            bool readOnly = false;
            var user = User;
            if (user != null)
            {
                var bus = new Security.BR.secUserCompaniesBR(useCentralRepository: true);
                Guid guidGlobalReadOnly = Guid.Parse("{B673302A-92AD-4380-B0A5-3CB5B909994F}");
                var userCompany =bus.GetBy(p => p.secUser.GuidUser == user.GuidUser && p.secModule.GuidModule == module.GuidModule && p.secRole.GuidRole == guidGlobalReadOnly && p.secCompany.GuidCompany == company.GuidCompany).FirstOrDefault();
                if (userCompany != null)
                {
                    readOnly = true;
                }
            }
            return readOnly;
        }

        /// <summary>
        /// Paths are copied and User is shared by reference. Language, OtherUser, Module,
        /// HttpContext and PermissionsLoaded stay at their defaults in the copy.
        /// </summary>
        public CurrentContextInfo CopySafe()
        {
            CurrentContextInfo current = new CurrentContextInfo();
            current.ApplicationHome = ApplicationHome;
            current.ApplicationPath = ApplicationPath;
            current.CentralRepositoryPath = CentralRepositoryPath;
            current.User = User;
            // The Company getter never returns null, so this branch always runs. Reading it
            // creates an empty company on this instance when none was set, and the copy then gets
            // an empty company too.
            var currentCompany = Company;
            if (currentCompany != null)
            {
                var company = new Security.BusinessObjects.secCompany();
                company.GuidCompany = currentCompany.GuidCompany;
                company.CustomDomain = currentCompany.CustomDomain;
                company.CustomEmailSender = currentCompany.CustomEmailSender;
                company.Name = currentCompany.Name;
                company.NameKey = currentCompany.NameKey;
                // Only these six company fields are carried over; Parent is assigned by reference,
                // not duplicated.
                company.Parent = currentCompany.Parent;
                current.Company = company;
            }
            // The ContextRequest getter never returns null, so the copy always receives
            // ContextRequest.CopySafe(), created fresh on this instance if it was unset.
            if(ContextRequest != null)
                current.ContextRequest = ContextRequest.CopySafe();
            return current;
        }

    }
}
