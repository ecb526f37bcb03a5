/*
 * Applies the business rules of memberships that link a user to a company, with a role and a
 * module. Reads go through many GetBy overloads: these fill a ContextRequest (adding the current
 * user and company unless the instance prevents security) and end in two core GetBy methods. The
 * core methods hand the base class a soft-delete default, mandatory includes and a company filter;
 * the base then calls QueryBuild to choose the projected fields and OnQuerySettings to register
 * computed fields. Create runs OnCreating, which can create an invited user or cancel a duplicate,
 * then saves and runs OnCreated. OnCreated clears the company's "modules" cache and starts
 * background work that notifies an integration app and emails an invitation. Delete soft-deletes a
 * row through UpdateAgile, and physically removes a row that is already soft-deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Web;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Globals;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Net;
using SOLLAVO.Core.Resources;
using SOLLAVO.Core.Utilities;
using SOLLAVO.Core.Web;
using SOLLAVO.Core.Security.BusinessObjects;
using Microsoft.EntityFrameworkCore;
using LinqKit;
using EFCore.BulkExtensions;
using System.Threading.Tasks;
using System.Reflection;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.BR
{
    //secUserCompanyBR is BussinessRules for secUserCompany entity.
    public class secUserCompaniesBR : BRBase<secUserCompany>
    {
        /// <summary>
        /// Shared instance handed out by Instance. It is created lazily on first access with the
        /// parameterless constructor.
        /// </summary>
        private static secUserCompaniesBR singlenton;
        /// <summary>
        /// Set by every constructor. The query and save methods shown open their own EFContext in
        /// using blocks, and the cancel paths of Create and Delete set this field to null.
        /// </summary>
        private EFContext context;

        /// <summary>
        /// Called when an item has been updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUpdated(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            // Sets the company's cached "modules" entry to null, so the next reader rebuilds it.
            // The company comes from the ambient current context, not from e.ContextRequest.
            Cache.Caching.SetToCompany(null, "modules", Context.CurrentContext.Company.GuidCompany);
        }

        /// <summary>
        /// Called to create a new item but before data has been inserted in database
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCreating(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            // Both sides of the membership are marked as accepted at creation, whatever values the
            // caller passed in.
            e.Item.CompanyAccepted = true;
            e.Item.Useraccepted = true;

            //Get module by key
            if (!e.Item.GuidModule.HasValue && e.Item.AppNameKey != null)
            {
                // A caller can name the module by its key instead of its Guid. If the cache has no
                // module for that key, secModule is left as it was and creation goes on.
                var moduleByKey = Cache.Caching.SystemObjects.GetModuleByKey(e.Item.AppNameKey);
                if (moduleByKey != null)
                {
                    e.Item.secModule = moduleByKey;
                }
            }

            //Create user if not exist
            if (e.Item.secUser != null && e.Item.secUser.GuidUser == Guid.Empty)
            {
                // This path handles a nested secUser that has no key yet. A new invited user is
                // built and saved through secUsersBR before the membership, so that the membership
                // can be linked to it.
                secUser itemUser = null;

                // When the nested user carries an email, that address decides everything, and a
                // malformed address stops the whole creation.
                if (!string.IsNullOrEmpty(e.Item.secUser.Email))
                {
                    if (!Mail.IsEmailValid(e.Item.secUser.Email))
                    {
                        // Thrown from inside OnCreating, so Create saves nothing and the exception
                        // reaches Create's caller.
                        throw new Exception("The email is not valid");
                    }


                    // UserName and Email both take the given address, and IsInvited marks the
                    // account as made through an invitation. The key is generated here rather than
                    // by secUsersBR.
                    itemUser = new secUser();
                    itemUser.GuidUser = Guid.NewGuid();
                    itemUser.UserName = e.Item.secUser.Email;
                    itemUser.IsInvited = true;
                    itemUser.Email = itemUser.UserName;

                    // Only when SetInitialData is true are the password and names copied from the
                    // membership item onto the user. Example: FirstName "Ana" and LastName "Ruiz"
                    // give "Ana", then "Ana ", then DisplayName "Ana Ruiz".
                    if (e.Item.SetInitialData == true)
                    {
                        
                        if (!string.IsNullOrEmpty(e.Item.Password))
                        {
                            itemUser.Password = e.Item.Password;
                        }
                        var sb = new StringBuilder();
                        if (!string.IsNullOrEmpty(e.Item.FirstName))
                        {
                            itemUser.FirstName = e.Item.FirstName;
                            sb.Append(itemUser.FirstName);
                        }
                        if (sb.Length > 0)
                        {
                            sb.Append(" ");
                        }
                        if (!string.IsNullOrEmpty(e.Item.LastName))
                        {
                            itemUser.LastName = e.Item.LastName;
                            if (sb.Length > 0)
                            {
                                sb.Append(itemUser.LastName);
                            }

                        }
                        itemUser.DisplayName = sb.ToString();
                    }
                    // The user returned by secUsersBR.Create replaces the local object. A null
                    // result is turned into an exception after this branch.
                    itemUser = secUsersBR.Instance.Create(itemUser);
                }
                else
                {
                    // With a nested user but no email on it, the membership's own Email is used
                    // instead. A missing or malformed address here is not an error: nothing is
                    // created.
                    if (e.Item.GuidUser == Guid.Empty && !string.IsNullOrEmpty(e.Item.Email) && Mail.IsEmailValid(e.Item.Email))
                    {
                        itemUser = new secUser();
                        itemUser.GuidUser = Guid.NewGuid();
                        itemUser.UserName = e.Item.Email;
                        itemUser.IsInvited = true;
                        itemUser.Email = itemUser.UserName;

                        if (e.Item.SetInitialData == true)
                        {
                            if (!string.IsNullOrEmpty(e.Item.Password))
                            {
                                itemUser.Password = e.Item.Password;
                            }
                            var sb = new StringBuilder();
                            if (!string.IsNullOrEmpty(e.Item.FirstName))
                            {
                                itemUser.FirstName = e.Item.FirstName;
                                sb.Append(itemUser.FirstName);
                            }
                            if (sb.Length > 0)
                            {
                                sb.Append(" ");
                            }
                            if (!string.IsNullOrEmpty(e.Item.LastName))
                            {
                                itemUser.LastName = e.Item.LastName;
                                if (sb.Length > 0)
                                {
                                    sb.Append(itemUser.LastName);
                                }
                            }
                            itemUser.DisplayName = sb.ToString();
                        }
                        itemUser = secUsersBR.Instance.Create(itemUser);
                        e.Item.secUser = itemUser;
                    }
                    // Returns early on every path of this branch, so the null check below and the
                    // duplicate check never run for it.
                    return;
                }

                // itemUser is null only if secUsersBR.Create returned null for the user built
                // above.
                if (itemUser == null)
                {
                    throw new Exception("The user could not be created");
                }
                // Links the created user to the membership that is about to be inserted.
                e.Item.secUser = itemUser;
            }
            else
            {
                // There is no nested user. A membership without GuidUser but with an Email gets a
                // new invited user built the same way. A malformed email leaves the item
                // unchanged, and it is created without a user.
                if (e.Item.GuidUser == Guid.Empty && !string.IsNullOrEmpty(e.Item.Email))
                {
                    if (Mail.IsEmailValid(e.Item.Email))
                    {
                        secUser itemUser = null;
                        itemUser = new secUser();
                        itemUser.GuidUser = Guid.NewGuid();
                        itemUser.UserName = e.Item.Email;
                        itemUser.IsInvited = true;
                        itemUser.Email = itemUser.UserName;

                        if (e.Item.SetInitialData == true)
                        {
                            
                            if (!string.IsNullOrEmpty(e.Item.Password))
                            {
                                itemUser.Password = e.Item.Password;
                            }
                            var sb = new StringBuilder();
                            if (!string.IsNullOrEmpty(e.Item.FirstName))
                            {
                                itemUser.FirstName = e.Item.FirstName;
                                sb.Append(itemUser.FirstName);
                            }
                            if (sb.Length > 0)
                            {
                                sb.Append(" ");
                            }
                            if (!string.IsNullOrEmpty(e.Item.LastName))
                            {
                                itemUser.LastName = e.Item.LastName;
                                if (sb.Length > 0)
                                {
                                    sb.Append(itemUser.LastName);
                                }

                            }
                            itemUser.DisplayName = sb.ToString();
                        }
                        // The user is created first so that the membership can be linked to it
                        // before the insert.
                        itemUser = secUsersBR.Instance.Create(itemUser);
                        e.Item.secUser = itemUser;
                    }
                }
                else
                {
                    //Check if it wasn't created and exist
                    var r = e.ContextRequest.CopySafe();
                    // The lookup runs with PreventInterceptors set on a copy of the request, so
                    // the caller's request is not changed.
                    r.PreventInterceptors = true;
                    // A duplicate means the same user, role, module and company. The instance is
                    // built with preventSecurity true, so the lookup does not fill the user and
                    // company from the ambient context.
                    var result = new secUserCompaniesBR(true).GetBy(p => p.GuidUser == e.Item.GuidUser && p.GuidRole== e.Item.GuidRole && p.GuidModule == e.Item.GuidModule && p.GuidCompany== e.Item.GuidCompany, r);
                    var element = result.FirstOrDefault();
                    if (element != null )
                    {
                        // Cancel makes Create return the caller's item without inserting it. API
                        // callers get a "duplicated-record" error response instead of the usual
                        // result.
                        e.Cancel = true;
                        if (e.ContextRequest.IsApiRequest)
                        {
                            e.ContextRequest.ReplaceApiResponse("error", "duplicated-record", "The user and company with same role already exists", null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called to create a new item after data has been inserted in database
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCreated(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            #region [OnCreatedAsync]
            // Returns at once, because its work runs in a thread-pool task. The integration call
            // and the invitation email can finish after Create has returned.
            this.OnCreatedAsync(sender, e);
            #endregion
            //Update cache
            if (Context.CurrentContext != null && Context.CurrentContext.Company != null)
            {
                // Guarded because Create can run without an ambient company, for example from
                // background work.
                Cache.Caching.SetToCompany(null, "modules", Context.CurrentContext.Company.GuidCompany);
            }

            // The company's module list is updated only when both navigation objects are on the
            // item, for example after OnCreating resolved the module from AppNameKey. The update
            // runs in the background with the same request.
            if (e.Item.secCompany != null && e.Item.secModule != null)
            {
                Task.Run(() =>
                {
                    new secCompaniesBR(true).UpdateCompanyModules(e.Item.secCompany, e.Item.secModule, e.ContextRequest);
                });
            }
        }

        /// <summary>
        /// Called when an item has been deleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeleted(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            // Also receives the batch event from Delete(List), where Item is null. In that case
            // only the cache is cleared, using the request's company.
            if (e.ContextRequest != null)
            {
                Cache.Caching.SetToCompany(null, "modules", e.ContextRequest.Company.GuidCompany);

                if (e.Item != null)
                {
                    // The module update runs only for single items that carry both secCompany and
                    // secModule, and it runs on a background task.
                    if (e.Item.secCompany != null && e.Item.secModule != null)
                    {
                        Task.Run(() =>
                        {
                            //Call Multitenant
                            new secCompaniesBR(true).UpdateCompanyModules(e.Item.secCompany, e.Item.secModule, e.ContextRequest);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Called to get items but before the query is performed with the datasource.  This is where the security rules are implemented.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGetting(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            // isApp marks requests that come through an app override with a known company. Those
            // are limited by a company filter appended to e.Filter instead of by the general rules
            // below.
            var isApp = false;
            //Security
            if (!preventSecurityRestrictions)
            {
                
                // The app-override branch applies only to requests that have an HTTP request and a
                // non-empty OverrideApp.
                if (e.ContextRequest.HttpContext != null && e.ContextRequest.HttpContext.Request != null && e.ContextRequest != null && !string.IsNullOrEmpty(e.ContextRequest.OverrideApp))
                {
                    // In "children" mode the security filter is turned off for this query. Any
                    // other mode clears the flag and limits the query to the request's company, if
                    // there is one.
                    if (e.ContextRequest.UseMode == "children")
                    {
                       preventSecurityForQuery = true;
                        
                    }
                    else
                    {
                        preventSecurityForQuery = false;
                        if (e.ContextRequest.Company != null)
                        {
                            var guidCompany = e.ContextRequest.Company.GuidCompany;
                            if (e.Filter != null)
                            {
                                // Example: for company G this appends it.secCompany.GuidCompany =
                                // Guid("G") to the filter, in the dynamic-filter syntax.
                                e.Filter.AppendFilter("it.secCompany.GuidCompany = Guid(\"" + guidCompany.ToString() + "\")");
                            }
                            isApp = true;
                        }
                    }
                    
                }

                // Reached by requests that were not scoped above. The modes myaccount,
                // changingCompany and inject-permissions, super admins and app-override requests
                // skip the security filter; every other request sets the flag to false.
                if (!isApp && !preventSecurityForQuery)
                {
                    //Sometime there are vars that cannot be filtered with BRs
                    if (e.ContextRequest.UseMode == "myaccount" || (e.ContextRequest.CurrentContext != null && e.ContextRequest.CurrentContext.IsSuperAdmin()) || e.ContextRequest.UseMode == "changingCompany" || e.ContextRequest.UseMode=="inject-permissions" || (e.ContextRequest.HttpContext != null && e.ContextRequest.HttpContext.Request != null && !string.IsNullOrEmpty(e.ContextRequest.OverrideApp)))
                    {
                        //any filter apply
                        preventSecurityForQuery = true;
                    }
                    else
                    {
                        preventSecurityForQuery = false;
                    }

                    //Free text search
                    
                    if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                    {
                        // The leading OR joins this clause to the free search built elsewhere.
                        // Example: FreeText ab"c is escaped to ab\"c, giving OR (
                        // it.secUser.FirstName.Contains("ab\"c") OR ... ) over the first name,
                        // last name, user name and email.
                        e.AddQueryToFreeSearch(string.Format(" OR ( it.secUser.FirstName.Contains(\"{0}\") OR it.secUser.LastName.Contains(\"{0}\") OR it.secUser.UserName.Contains(\"{0}\") OR it.secUser.Email.Contains(\"{0}\") )", EscapeFilterLiteral(e.ContextRequest.FreeText)));
                    }
                }
                else
                {   
                    // Requests that were scoped to a company or skipped the security filter get
                    // the user search only on the UI list and delete screens.
                    if (e.ContextRequest != null && (
                    e.ContextRequest.IsFromUI(secUserCompany.EntitySetName, UIActions.List, e.ContextRequest) ||
                    e.ContextRequest.IsFromUI(secUserCompany.EntitySetName, UIActions.Deleting, e.ContextRequest)))
                    {
                        if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                        {
                            e.AddQueryToFreeSearch(string.Format(" OR ( it.secUser.FirstName.Contains(\"{0}\") OR it.secUser.LastName.Contains(\"{0}\") OR it.secUser.UserName.Contains(\"{0}\") OR it.secUser.Email.Contains(\"{0}\") )", EscapeFilterLiteral(e.ContextRequest.FreeText)));
                        }
                    }
                }
            }
            else
            {
                // When the instance itself prevents security, the user search is added only to UI
                // list requests that carry free text.
                if (e.ContextRequest != null && e.ContextRequest.IsFromUI(secUserCompany.EntitySetName, UIActions.List, e.ContextRequest) && !string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    e.AddQueryToFreeSearch(string.Format(" OR ( it.secUser.FirstName.Contains(\"{0}\") OR it.secUser.LastName.Contains(\"{0}\") OR it.secUser.UserName.Contains(\"{0}\") OR it.secUser.Email.Contains(\"{0}\") )", EscapeFilterLiteral(e.ContextRequest.FreeText)));
                }
            }
        }
        /// <summary>
        /// The base class calls these virtual hooks. Getting and counting are sent to the private
        /// handlers in this class; the taken and summary hooks do nothing.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            this.OnGetting(sender, e);
        }

        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            this.OnCounting(sender, e);
        }

        /// <summary>
        /// No post-processing is done after items are taken.
        /// </summary>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
        }

        /// <summary>
        /// Summary operations get no extra rules here.
        /// </summary>
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
        }



        /// <summary>
        /// Called to get count items but before the query is performed with the datasource.  This is where the security rules are implemented.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCounting(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {

            // Counting follows the same rules as OnGetting but does not check
            // preventSecurityRestrictions or the "children" mode. Any app-override request with a
            // company is limited to that company.
            var isApp = false;
            //Security
            if (e.ContextRequest.HttpContext != null && e.ContextRequest.HttpContext.Request != null && e.ContextRequest != null && !string.IsNullOrEmpty(e.ContextRequest.OverrideApp))
            {
                if (e.ContextRequest.Company != null)
                {
                    var guidCompany = e.ContextRequest.Company.GuidCompany;
                    // Example: for company G, the filter gets it.secCompany.GuidCompany =
                    // Guid("G") appended.
                    e.Filter.AppendFilter("it.secCompany.GuidCompany = Guid(\"" + guidCompany.ToString() + "\")");
                    isApp = true;
                }
            }

            // The same exempt modes as in OnGetting decide whether the security filter is skipped
            // for the count.
            if (!isApp)
            {
                //Sometime there are vars that cannot be filtered with BRs
                if (e.ContextRequest.UseMode == "myaccount" || (e.ContextRequest.CurrentContext != null && e.ContextRequest.CurrentContext.IsSuperAdmin()) || e.ContextRequest.UseMode == "changingCompany" || e.ContextRequest.UseMode == "inject-permissions" || (e.ContextRequest.HttpContext != null && e.ContextRequest.HttpContext.Request != null && !string.IsNullOrEmpty(e.ContextRequest.OverrideApp)))
                {
                    //any filter apply
                    preventSecurityForQuery = true;
                }
                else
                {
                    preventSecurityForQuery = false;
                }

                //Free text search
                
                if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    // Uses the same user search clause as OnGetting, so counts and lists match for
                    // the same free text.
                    e.AddQueryToFreeSearch(string.Format(" OR ( it.secUser.FirstName.Contains(\"{0}\") OR it.secUser.LastName.Contains(\"{0}\") OR it.secUser.UserName.Contains(\"{0}\") OR it.secUser.Email.Contains(\"{0}\") )", EscapeFilterLiteral(e.ContextRequest.FreeText)));
                }
            }
            else
            {
                // Scoped app counts search by user only when the UI count action asks for it.
                if (e.ContextRequest != null && e.ContextRequest.IsFromUI(secUserCompany.EntitySetName, UIActions.Count, e.ContextRequest) && !string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    e.AddQueryToFreeSearch(string.Format(" OR ( it.secUser.FirstName.Contains(\"{0}\") OR it.secUser.LastName.Contains(\"{0}\") OR it.secUser.UserName.Contains(\"{0}\") OR it.secUser.Email.Contains(\"{0}\") )", EscapeFilterLiteral(e.ContextRequest.FreeText)));
                }
            }
        }

        /// <summary>
        /// Runs at the end of QueryBuild, unless the request sets PreventInterceptors. It changes
        /// the selected fields and registers expressions for the computed properties.
        /// </summary>
        private void OnQuerySettings(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            //Do any setting before get information
            if (e.ContextRequest != null)
            {
                // A selected field named "companyadmin" is removed here, so it never reaches the
                // query.
                var f = e.ContextRequest.CustomQuery.SelectedFields.FirstOrDefault(p => p.Name == "companyadmin");
                if (f != null)
                {
                    e.ContextRequest.CustomQuery.SelectedFields.Remove(f);
                }

            }
            // Email is always computed from the linked user. It is null when the membership has no
            // user.
            e.SetQueryComputedField(secUserCompany.PropertyNames.Email, "iif(it.secUser != null, it.secUser.Email, null)");

           
            // The two file keys are computed only in "list-public" mode. Each falls back to
            // Guid.Empty when the user or company has no file.
            if (e.ContextRequest != null && e.ContextRequest.UseMode == "list-public")
            {
                e.SetQueryComputedField(secUserCompany.PropertyNames.UserGuidFile, "iif(it.secUser != null && it.secUser.secFile != null , it.secUser.secFile.GuidFile, Guid.Empty )");
                e.SetQueryComputedField(secUserCompany.PropertyNames.CompanyGuidFile, "iif(it.secCompany != null && it.secCompany.secFile != null , it.secCompany.secFile.GuidFile, Guid.Empty )");
            }
            // UserOwner is the email of the user who owns the company, or an empty string when the
            // company or owner is missing.
            e.SetQueryComputedField(secUserCompany.PropertyNames.UserOwner, "iif(it.secCompany != null && it.secCompany.secUser != null , it.secCompany.secUser.Email, \"\" )");

  
        }

        /// <summary>
        /// Entity secUserCompanyBR - NewInstance
        /// </summary>
        /// <returns>secUserCompanyBR</returns>
        public static secUserCompaniesBR NewInstance()
        {
            // Gives a new, unshared instance with the default settings, unlike Instance, which
            // always returns the same object.
            return new secUserCompaniesBR();
        }


        ///<summary>
        /// Returns an instance of secUserCompanyBR
        /// </summary>
        /// <returns>Store only a first instance in the Application object.</returns>
        public static secUserCompaniesBR Instance
        {
            get
            {
                // Lazy creation. Once an instance exists, every later caller gets that same
                // object.
                if (singlenton == null)
                {
                    singlenton = new secUserCompaniesBR();
                }
                return singlenton;
            }
        }

        /// <summary>
        /// This is to prevent records to AuditTrail
        /// </summary>
        public bool PreventAuditTrail { get; set; }

        public secUserCompaniesBR()
        {
            // The app key and entity key identify this entity to the base class. Create passes the
            // same two values when it saves.
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secUserCompany";
            context = new EFContext();
            
        }
        /// <summary>For reads of the central security store (CurrentContextInfo): no security
        /// restrictions apply unless asked for.</summary>
        public secUserCompaniesBR(bool useCentralRepository, bool preventSecurity = true) : this(preventSecurity)
        {
        }

        /// <summary>
        /// With preventSecurity true, the overloads do not take the user and company from the
        /// ambient context, and Create does not stamp dates or CreatedBy.
        /// </summary>
        public secUserCompaniesBR(bool preventSecurity)
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secUserCompany";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }




        /// <summary>
        /// Entity secUserCompanyBR - Get
        /// </summary>
        public IQueryable<secUserCompany> Get()
        {
            // Gives the raw table as a lazily evaluated query on the EFContext created here. None
            // of the soft-delete, company or interceptor rules of GetBy apply.
            EFContext context = new EFContext();
            {
                return context.secUserCompanies.AsQueryable();
            }
        }

        /// <summary>
        /// Entity secUserCompanyBR - GetAll
        /// </summary>
        public List<secUserCompany> GetAll()
        {
            // Goes through GetBy(predicate), so the current user and company are added unless this
            // instance prevents security.
            return this.GetBy(secUserCompany => true);
        }

        /// <summary>
        /// Entity secUserCompanyBR - GetAll
        /// <param name="includes"> includes </param>
        /// </summary>
        public List<secUserCompany> GetAll(string includes)
        {
            // The includes overload builds a bare request with no user or company, so no company
            // filter is added.
            return this.GetBy(secUserCompany => true, includes);
        }

        /// <summary>
        /// Entity secUserCompanyBR - GetByKey
        /// <param name="guidUserCompany">GuidUserCompany</param>
        /// </summary>
        public secUserCompany GetByKey(Guid guidUserCompany)
        {
            // By default, lookups by key load the related objects.
            return this.GetByKey(guidUserCompany, true);
        }



        /// <summary>
        /// Entity secUserCompanyBR Method GetByKey -> secUserCompany
        /// </summary>
        /// <param name="guidUserCompany">GuidUserCompany</param>
        /// <param name="loadIncludes">Recomended true</param>
        /// <returns>secUserCompany Item</returns>
        public secUserCompany GetByKey(Guid guidUserCompany, bool loadIncludes)
        {
            // Example: key K gives the filter GuidUserCompany = Guid("K"). It is used both as the
            // predicate and as the request's filter expression.
            string filter = string.Format("GuidUserCompany = Guid(\"{0}\")", guidUserCompany.ToString());
            
            var filterContext = new ContextRequest();
            filterContext.CustomQuery = new CustomQuery();
            filterContext.CustomQuery.FilterExpressionString = filter;

            // Returns null when no row matches, or when the row is soft-deleted.
            return this.GetBy(filter, loadIncludes, filterContext).FirstOrDefault();
        }

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy -> List secUserCompany
        /// <param name="loadRelations">True loads secCompany,secUser,secModule</param>
        /// </summary>
        public List<secUserCompany> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            // Both paths end in the core string GetBy with empty includes, so the mandatory
            // relations load either way. Only the false path first fills User and Company from the
            // ambient context, or throws when security is enforced and they are missing.
            if (!loadRelations)
            {
                return this.GetBy(strWhere, contextRequest);
            }
            return this.GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy -> List secUserCompany
        /// <param name="loadRelations">True loads secCompany,secUser,secModule</param>
        /// </summary>
        public List<secUserCompany> GetBy(string strWhere, bool loadRelations)
        {
            // Same as the previous overload, but with a fresh ContextRequest each time.
            if (!loadRelations)
            {
                return this.GetBy(strWhere, new ContextRequest());
            }
            return this.GetBy(strWhere, new ContextRequest(), "");
        }

        /// <summary>
        /// Entity secUserCompanyBR Method - Get By Statement - generated by Factory
        /// <param name="guidUserCompany"></param>
        /// <param name="includes">Tables joined by statement</param>
        /// </summary>
        public secUserCompany GetByKey(Guid guidUserCompany,
            params Expression<Func<secUserCompany, object>>[] includes)
        {
            // Builds the key predicate and hands the include expressions to the overload that
            // turns them into a comma-separated list.
            var predicate = (Expression<Func<secUserCompany, bool>>)(secUserCompany => secUserCompany.GuidUserCompany == guidUserCompany); 
            // Goes through GetBy(predicate, includes), which adds the ambient user and company
            // unless security is prevented.
            return this.GetBy(predicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// Entity secUserCompanyBR Method - Get By Statement - generated by Factory
        /// <param name="guidUserCompany"></param>
        /// <param name="includes">Tables joined by statement</param>
        /// </summary>
        public secUserCompany GetByKey(Guid guidUserCompany, string includes)
        {
            var filter = string.Format("GuidUserCompany = Guid(\"{0}\")", guidUserCompany.ToString());
            // The string includes go straight to the core method, together with a bare request.
            return this.GetBy(filter, includes).FirstOrDefault();
        }

        /// <summary>
        /// Entity secUserCompanyBR - GetByKey
        /// <param name="guidUserCompany">GuidUserCompany</param>
        /// </summary>
        public secUserCompany GetByKey(Guid guidUserCompany, string usemode, string includes)
        {
           // Forwards with no request, so the key overload below builds one that carries the use
           // mode.
           return GetByKey(guidUserCompany, usemode, null, includes);
        }


        public secUserCompany GetByKey(Guid guidUserCompany, string usemode, ContextRequest context, string includes)
        {
            // Same key filter text as the other key lookups.
            var filter = string.Format("GuidUserCompany = Guid(\"{0}\")", guidUserCompany.ToString());
 
            //Prepare this query as key
            if (context == null)
            {
                // Without a request, a new one is built that carries the key filter and the use
                // mode. A request passed in keeps its own filter and use mode.
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = filter;

                context.UseMode = usemode;
            }
            // IsByKey is set in both cases, so the query is treated as a key lookup.
            context.CustomQuery.IsByKey = true;

            return this.GetBy(filter, context, includes).FirstOrDefault();
        }
   

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By Predicate
        /// </summary>
        /// <param name="predicate">Predicate</param>
        /// <param name="pageSize">Optional</param>
        /// <param name="page">Optional</param>
        /// <returns>List secUserCompany</returns>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate, int? pageSize, int? page)
        {
            // Paging only. Order and direction stay null.
            return this.GetBy(predicate, pageSize, page, null, null);
        }

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By Predicate
        /// </summary>
        /// <param name="predicate">Predicate</param>
        /// <param name="pageSize">Optional</param>
        /// <param name="page">Optional</param>
        /// <returns>List secUserCompany</returns>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate, ContextRequest contextRequest)
        {
            // Empty includes mean only the mandatory relations are loaded.
            return this.GetBy(predicate, contextRequest,"");
        }

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By Predicate
        /// </summary>
        /// <param name="predicate">Predicate</param>
        /// <param name="pageSize">Optional</param>
        /// <param name="page">Optional</param>
        /// <returns>List secUserCompany</returns>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate, ContextRequest contextRequest,
            params Expression<Func<secUserCompany, object>>[] includes)
        {
            // Each include expression is turned into text by IncludeToString and joined with
            // commas. A null array gives an empty string.
            var includeList = new StringBuilder();
            if (includes != null )
            {
                foreach (var p in includes)
                {
                    if (includeList.Length > 0)
                        includeList.Append(",");

                    includeList.Append(p.IncludeToString());
                    
                }
            }
            // Ends in the core predicate GetBy with the joined include names.
            return this.GetBy(predicate, contextRequest, includeList.ToString());
        }

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By Predicate
        /// </summary>
        /// <param name="predicate">Predicate</param>
        /// <param name="includes">Tables joined by statement</param>
        /// <returns>List secUserCompany</returns>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate, string includes)
        {
            // The request has no user or company, so the core method adds no company filter: only
            // the predicate and the soft-delete rule apply.
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By Predicate
        /// </summary>
        /// <param name="predicate">Predicate</param>
        /// <param name="includes">Tables joined by statement</param>
        /// <returns>List secUserCompany</returns>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate,
            params Expression<Func<secUserCompany, object>>[] includes)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            // Unless security is prevented, the ambient user and company are put on the request,
            // so the core method limits results to that company.
            if (!preventSecurityRestrictions)
            {
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }

        public bool DisableCache { get; set; }

      

        /// <summary>
        /// This Method are intended for internal use, in order to build the query.  This enable to create BR for this Entity and includes the full query
        /// </summary>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            // A new EFContext is opened for each call and disposed after the base class returns
            // the list.
            using (EFContext context = new EFContext())
            {
                // These four relations are always handed to the base class as includes, whatever
                // the caller asked for.
                var mandatoryIncludes = "secModule,secUser,secCompany,secRole";
                var mandatoryFilters = new List<string>();

                if (predicate == null)
                {
                    // A null predicate becomes match-all, so the other rules can be added to it.
                    predicate = PredicateBuilder.True<secUserCompany>();
                }

                // The soft-delete default keeps rows whose IsDeleted is false or null and drops
                // rows where it is true.
                var defaultPredicate = PredicateBuilder.And(predicate, p => p.IsDeleted != true || p.IsDeleted == null);
                var defaultPredicateString = "IsDeleted";
                bool defaultPredicateIsNull = false;


                Expression<Func<secUserCompany, bool>> mandatoryFilterByCompany = null;
                if (contextRequest != null && contextRequest.Company != null)
                {
                    // The company filter is added to the caller's predicate only. The closure
                    // reads contextRequest.Company when the expression is evaluated.
                    mandatoryFilterByCompany = PredicateBuilder.And(predicate, p => p.GuidCompany == contextRequest.Company.GuidCompany);
                }
                var mandatoryFilterByCompanyString = "GuidCompany";

                // The base class gets the raw predicate, the default predicate and the company
                // predicate separately, together with the property names they test.
                return base.GetBy(context, predicate, contextRequest, includes, mandatoryIncludes, mandatoryFilters
                    , mandatoryFilterByCompanyString, defaultPredicateString, defaultPredicateIsNull, defaultPredicate, mandatoryFilterByCompany);
            }
        }


        /// <summary>
        /// This Method are intended for internal use, in order to build the query.  This enable to create BR for this Entity and includes the full query
        /// </summary>
        public List<secUserCompany> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            // This EFContext is built from the request, unlike the one in the predicate version.
            using (EFContext context = new EFContext(contextRequest))
            {
                // The pipe-separated names of the computed properties registered in
                // OnQuerySettings. They are handed to the base class as dynamic properties.
                var dynamicPropertiesString = "UserOwner|UserGuidFile|Email|CompanyGuidFile";
                var mandatoryIncludes = "secModule,secUser,secCompany,secRole";
                var mandatoryFilters = new List<string>();


                // The text form of the soft-delete rule. The second string names the property it
                // tests.
                var defaultPredicateString = "(IsDeleted != true OR IsDeleted = null)";
                var defaultPredicateString2 = "IsDeleted";
                bool defaultPredicateIsNull = false;

                string mandatoryFilterByCompany = null;
                if (contextRequest != null && contextRequest.Company != null)
                {
                    // Example: company G gives (GuidCompany = Guid("G")).
                    mandatoryFilterByCompany = "(GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\"))";

                }
                var mandatoryFilterByCompanyString = "GuidCompany";

                return base.GetBy(context, predicateString, contextRequest, includes, mandatoryIncludes, mandatoryFilters
                      , mandatoryFilterByCompanyString, defaultPredicateString2, defaultPredicateIsNull, defaultPredicateString, mandatoryFilterByCompany, dynamicPropertiesString);
            }
        }


        /// <summary>
        /// Runs the summary function named by the caller with the same soft-delete and company
        /// rules as GetBy. fields is split on commas, so "Bytes,TotalItems" gives two fields.
        /// </summary>
        public secUserCompany GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                var dynamicPropertiesString = "UserOwner|UserGuidFile|Email|CompanyGuidFile";


                var defaultPredicateString = "(IsDeleted != true OR IsDeleted = null)";
                var defaultPredicateString2 = "IsDeleted";
                bool defaultPredicateIsNull = false;

                string mandatoryFilterByCompany = null;
                if (contextRequest != null && contextRequest.Company != null)
                {
                    // Here the company is given as the query parameter @GuidCompanyMultiTenant
                    // instead of a literal, and its value is set on the request's CustomQuery.
                    mandatoryFilterByCompany = "(GuidCompany = @GuidCompanyMultiTenant)";
                    contextRequest.CustomQuery.SetParam<Guid?>("GuidCompanyMultiTenant", contextRequest.Company.GuidCompany);
                }
                var mandatoryFilterByCompanyString = "GuidCompany";


                
                // A blank secUserCompany is handed to the base class along with the function name,
                // filter, use mode and fields.
                return base.GetSummaryOperation(context, new secUserCompany(), function, filterString, usemode, mandatoryFilterByCompanyString, defaultPredicateString2, defaultPredicateIsNull, defaultPredicateString, mandatoryFilterByCompany, dynamicPropertiesString
                    , contextRequest, fields.Split(',').ToArray());
            }

        }

        /// <summary>
        /// The base class calls this before running a query. It decides which properties are
        /// projected, adds keys and computed fields when needed, turns relations into full or light
        /// projections, and then runs OnQuerySettings.
        /// </summary>
        protected override void QueryBuild( string predicate, Linq.Filter filter, DbContext efContext, ContextRequest contextRequest, string method,List<string> includesList)
        {
            // With no specific properties asked for, every stored column and all four relations
            // are projected.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.GuidCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.GuidUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.CompanyAccepted);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.Useraccepted);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.CreatedBy);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.CompanyUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.CreatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.Disabled);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.IsDeleted);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.GuidRole);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.LastSelectedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.GuidModule);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.ENewsLetterSync);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.TotalItems);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.UpdatedDateTotalItems);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.Bytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.UpdatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.NewNotifications);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.TotalNotifications);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.secModule);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.secUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.secCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secUserCompany.PropertyNames.secRole);
            }

            //Special case when result start in getby or sum, this because we are sure the key is (1) One single column (2) Is a table key
            if (method == "getby" || method == "sum")
            {
                // For getby and sum the key column must always be in the projection.
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidUserCompany"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidUserCompany");
                }

                // The property being ordered by must be projected. Example: "secCompany.Name" adds
                // "secCompany", while "UpdatedDate" is added as it is.
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                    {
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split('.')[0];
                    }
                    
                    
                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }
            }

            // The detail screen always gets all four computed properties.
            bool isForDetail = contextRequest.IsFromUI("secUserCompanies", UIActions.GetForDetails, contextRequest);
            //Filter status
            var fullFilters = predicate + filter.GetFilterComplete();
            // Otherwise a computed property is added only when a predicate exists and the combined
            // predicate and filter text contains its name. Example: a filter with
            // Email.Contains("x") adds Email.
            if (isForDetail || !string.IsNullOrEmpty(predicate))
            {
                if (isForDetail || fullFilters.Contains("UserOwner"))
                    contextRequest.CustomQuery.SpecificProperties.Add("UserOwner");
                if (isForDetail || fullFilters.Contains("UserGuidFile"))
                    contextRequest.CustomQuery.SpecificProperties.Add("UserGuidFile");
                if (isForDetail || fullFilters.Contains("Email"))
                    contextRequest.CustomQuery.SpecificProperties.Add("Email");
                if (isForDetail || fullFilters.Contains("CompanyGuidFile"))
                    contextRequest.CustomQuery.SpecificProperties.Add("CompanyGuidFile");
            }

            // The selected fields are built from SpecificProperties only when the caller chose no
            // fields.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (var property in contextRequest.CustomQuery.SpecificProperties)
                {

                    // These properties are set on the item for OnCreating and are never selected.
                    if (property != "IsForTest"
                        && property != "ForTestPattern"
                        && property != "ForTestNumber"
                        && property != "SetInitialData"
                        && property != "FirstName"
                        && property != "LastName"
                        && property != "Password"
                        && property != "AppNameKey"
                    )
                    {
                        string linq = property;
                        switch (property)
                        {

                            case "UserOwner":
                            case "UserGuidFile": //userGuidFile
                            case "Email":
                            case "CompanyGuidFile": //CompanyGuidFile
                                // The computed properties get no expression here. OnQuerySettings
                                // registers their expressions at the end of this method.
                                linq = null;
                                break;
                            case "secModule":
                                // An included relation is projected whole. Otherwise only a light
                                // object with the key and name is built, or null when the relation
                                // is missing.
                                if (includesList.Contains(property))
                                {
                                    linq = "it.secModule as secModule";
                                }
                                else
                                {
                                    // Example: with no include, a module comes back holding only
                                    // its GuidModule and Name.
                                    linq = "iif(it.secModule != null, new secModule(it.secModule.GuidModule, it.secModule.Name), null) as secModule";
                                }
                                break;

                            case "secUser":
                                if (includesList.Contains(property))
                                {
                                    linq = "it.secUser as secUser";
                                }
                                else
                                {
                                    // The light user holds only GuidUser and UserName.
                                    linq = "iif(it.secUser != null, new secUser(it.secUser.GuidUser, it.secUser.UserName), null) as secUser";
                                }
                                break;

                            case "secCompany":
                                if (includesList.Contains(property))
                                {
                                    linq = "it.secCompany as secCompany";
                                }
                                else
                                {
                                    // The light company holds only GuidCompany and Name.
                                    linq = "new secCompany(it.secCompany.GuidCompany, it.secCompany.Name) as secCompany";

                                }

                                break;

                            case "secRole":
                                if (includesList.Contains(property))
                                {
                                    linq = "it.secRole as secRole";
                                }
                                else
                                {

                                    // The light role holds only GuidRole and RoleName.
                                    linq = "iif(it.secRole != null, new secRole(it.secRole.GuidRole, it.secRole.RoleName), null) as secRole";
                                }
                                break;

                        }
                        // Each remaining property is selected under its own name. A null Linq
                        // leaves the expression to the computed-field settings.
                        contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = property, Linq = linq });
                    }

                    // For getby and sum, an include that is already projected is removed from the
                    // list, so it is not projected a second time below.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(property))
                        {
                            includesList.Remove(property);
                        }
                    }
                }
            }

            if (method == "getby" || method == "sum")
            {
                foreach (var include in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {

                    // An include left in the list, for example "secChatGroups", becomes
                    // "it.secChatGroups as secChatGroups".
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = include, Linq = "it." + include + " as " + include });
                }
            }

            //Events
            BusinessRulesEventArgs<secUserCompany> e = null;
            // OnQuerySettings gets the EF context as its sender and shares the request object, so
            // its changes to SelectedFields apply to this query.
            if (!contextRequest.PreventInterceptors)
            {
                this.OnQuerySettings(efContext, e = new BusinessRulesEventArgs<secUserCompany>()
                {
                    Filter = filter,
                    ContextRequest = contextRequest
                });
            }

            if (e != null)
            {
                contextRequest = e.ContextRequest;
            }

        }

        
        /// <summary>
        /// With loadRelations true, "secChatGroups" is requested on top of the four mandatory
        /// includes.
        /// </summary>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
            {
                return this.GetBy(predicate, contextRequest);
            }
            return this.GetBy(predicate, contextRequest, "secChatGroups");
        }


        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By Predicate
        /// </summary>
        /// <param name="predicate">Predicate</param>
        /// <param name="pageSize">Optional</param>
        /// <param name="page">Optional</param>
        /// <param name="orderBy">Optional</param>
        /// <param name="sortDirection">Optional</param>
        /// <returns>List secUserCompany</returns>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            // Only paging and ordering are put on the request. No user or company is set.
            var filterContext = new ContextRequest();
            filterContext.CustomQuery = new CustomQuery()
            {
                Page = page,
                PageSize = pageSize,
                OrderBy = orderBy,
                SortDirection = sortDirection
            };

            // Goes through GetBy(predicate, ContextRequest), which does not add ambient user or
            // company, so no company filter is added.
            return this.GetBy(predicate, filterContext);
        }




        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By Predicate
        /// </summary>
        /// <param name="predicate">Predicate</param>
        /// <param name="pageSize">Optional</param>
        /// <param name="page">Optional</param>
        /// <returns>List secUserCompany</returns>
        public List<secUserCompany> GetBy(Expression<Func<secUserCompany, bool>> predicate)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();

            // Unless security is prevented, the ambient context, user and company are put on the
            // request, so the core method adds the company filter.
            if (!preventSecurityRestrictions)
            {
                contextRequest.CurrentContext = Context.CurrentContext;
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return this.GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Makes user text safe to place inside a double-quoted literal of the dynamic filter. Null
        /// and empty strings are returned unchanged.
        /// </summary>
        private static string EscapeFilterLiteral(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Backslashes are doubled before quotes are escaped; otherwise the backslash added for
            // a quote would be doubled too. Example: a\"b gives a\\\"b.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// The filter has the form "prefix|freetext", and only the part after the first pipe is
        /// used. Example: "x|ana" gives OR clauses for "ana" over module name, user name, company
        /// name and role name.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string filterString = "";
            if (filter.Contains("|"))
            {
                //Only if second part has something as a filter
                string freeText = string.Empty;
                if (filter.Contains("|"))
                {
                    freeText = filter.Split('|')[1];
                }


                // With no pipe, or nothing after it, the method returns an empty string.
                if (!string.IsNullOrEmpty(freeText))
                {
                    var filterName = EscapeFilterLiteral(freeText);

                    //Properties with no relation 
                    var filterBuilder2 = new StringBuilder();
                    // Email is searched only when it is among the requested properties, because it
                    // is a computed value.
                    if (contextRequest.CustomQuery.SpecificProperties.Contains("Email"))
                        filterBuilder2.Append(String.Format("Email.Contains(\"{0}\")", filterName));

                    filterBuilder2.Append(" OR ");

                    //LINQ extended properties
                    filterBuilder2.Append(String.Format("it.secModule.Name.Contains(\"{0}\")", filterName) + " OR " +
                                          String.Format("it.secUser.UserName.Contains(\"{0}\")", filterName) + " OR " +
                                            String.Format("it.secCompany.Name.Contains(\"{0}\")", filterName) + " OR " +
                                          String.Format("it.secRole.RoleName.Contains(\"{0}\")", filterName)
                                        );

                    filterString = filterBuilder2.ToString();
                }
            }

            return filterString;
        }




        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By strWhere and params as strings searched are optional
        /// </summary>
        /// <param name="strWhere">strWhere</param>
        /// <param name="pageSize">Optional</param>
        /// <param name="page">Optional</param>
        /// <param name="orderBy">Optional. The default value is UpdatedDate</param>
        /// <param name="orderDir">Optional. The value only can be asc or desc</param>
        /// <param name="extraParams">Optional. If is used, strWhere must content params descriptor in sql. </param>
        /// <returns></returns>
        public List<secUserCompany> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            // Forwards with no use mode.
            return this.GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Entity secUserCompanyBR Method GetBy list secUserCompany - By strWhere and params as strings searched are optional
        /// </summary>
        /// <param name="strWhere">strWhere</param>
        /// <param name="pageSize">Optional</param>
        /// <param name="page">Optional</param>
        /// <param name="orderBy">Optional. The default value is UpdatedDate</param>
        /// <param name="orderDir">Optional. The value only can be asc or desc</param>
        /// <param name="extraParams">Optional. If is used, strWhere must content params descriptor in sql. </param>
        /// <returns></returns>
        public List<secUserCompany> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            // Forwards with no request, so one is created below.
            return this.GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        public List<secUserCompany> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            if (string.IsNullOrEmpty(orderBy))
            {
                // With no order given, results are sorted by UpdatedDate.
                orderBy = "UpdatedDate";
            }
            SortDirection orderDirection = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))
            {
                // Only the exact lowercase "desc" sorts descending. "DESC" or any other value
                // stays ascending.
                if (orderDir == "desc")
                {
                    orderDirection = SortDirection.Descending;
                }
            }

            if (context == null)
                context = new ContextRequest();

            // The use mode argument applies only when the request does not already have one.
            if (context.UseMode == null && usemode != null)
            {
                context.UseMode = usemode;
            }


            if (context.CustomQuery == null)
                context.CustomQuery = new CustomQuery();

            // extraParams fill the parameter placeholders used in the filter text, for example the
            // Guid list passed by Delete and UnDelete.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = orderDirection;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            //Security
            if (!preventSecurityRestrictions)
            {
                // The ambient user and company are needed only when security is enforced and the
                // request has no CurrentContext. Without them the call throws.
                if (context.CurrentContext == null)
                {
                    //Validations of security
                    if (Context.CurrentContext != null && Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
                    {
                        context.User = Context.CurrentContext.User;
                        context.Company = Context.CurrentContext.Company;
                    }
                    else
                    {
                        throw new Exception("The security rule require a specific user and company");
                    }
                }
            }
            // Ends in GetBy(string, ContextRequest), which checks User and Company again and sets
            // the filter expression.
            return GetBy(filter, context);
        }



        /// <summary>
        /// Entity secUserCompanyBR GetBy string wherestatement - query based in a where statement and the list of available columns and includes
        /// </summary>
        /// <param name="WhereStatement">WhereStatement</param>
        /// <param name="extraParams">Optional. If is used, strWhere must content params descriptor in sql. </param>
        /// <returns></returns>
        public List<secUserCompany> GetBy(string strWhere, ContextRequest contextRequest)
        {
            // A null request is replaced by a new one that has a CustomQuery.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                {
                    contextRequest.CustomQuery = new CustomQuery();
                }
            }

            if (!preventSecurityRestrictions)
            {
                // When security is enforced and the request lacks a user or a company, both are
                // taken from the ambient context. If the ambient context has none, the call
                // throws.
                if (contextRequest.User == null || contextRequest.Company == null)
                {
                    //Validations of security
                    if (Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
                    {
                        contextRequest.User = Context.CurrentContext.User;
                        contextRequest.Company = Context.CurrentContext.Company;
                    }
                    else
                    {
                        throw new Exception("The security rule require a specific User and Company ");
                    }
                }
            }

            // The where text replaces any filter expression already on the request.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest,"");
        }


        /// <summary>
        /// Entity secUserCompanyBR GetBy string wherestatement - query based in a where statement and the list of available columns and includes
        /// </summary>
        /// <param name="WhereStatement">WhereStatement</param>
        /// <returns></returns>
        public List<secUserCompany> GetBy(string strWhere)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            // The request has no user or company, so no company filter is added. Null includes
            // mean only the mandatory ones are loaded.
            return GetBy(strWhere, contextRequest, null);
        }

        /// <summary>
        /// Entity secUserCompanyBR GetBy string wherestatement - query based in a where statement and the list of available columns and includes
        /// </summary>
        /// <param name="WhereStatement">WhereStatement</param>
        /// <param name="extraParams">Optional. If is used, strWhere must content params descriptor in sql. </param>
        /// <returns></returns>
        public List<secUserCompany> GetBy(string strWhere, string includes)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            // Same as above, with caller-given includes.
            return GetBy(strWhere, contextRequest, includes);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Create
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>Entity secUserCompany</returns>
        public secUserCompany Create(secUserCompany entity)
        {
            // Takes the user and company from the ambient context, so Context.CurrentContext must
            // be set.
            var contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return Create(entity, contextRequest);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Create
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>Entity secUserCompany</returns>
        public secUserCompany Create(secUserCompany entity, ContextRequest contextRequest)
        {

            // PreventInterceptors skips both OnCreating and OnCreated. Then no invited user is
            // created, no duplicate check runs, and no email or integration event is sent.
            bool isTemporalTenant = false;
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                isTemporalTenant = true;

            }

            using (EFContext context = new EFContext())
            {
                //Insert process
                var newEntity = new secUserCompany();

                // When security is enforced, missing creation and update dates are set to the
                // current UTC time. CreatedBy is overwritten by the request's user whenever there
                // is one.
                if (!preventSecurityRestrictions)
                {

                    //BR New for Date Fields 
                    if (!entity.CreatedDate.HasValue)
                    {
                        entity.CreatedDate = DateTime.Now.ToUniversalTime();
                    }
                    if (contextRequest.User != null)
                    {
                        entity.CreatedBy = contextRequest.User.GuidUser;
                    }
                    if (!entity.UpdatedDate.HasValue)
                    {
                        entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
                }

                BusinessRulesEventArgs<secUserCompany> be = null;
                if (!isTemporalTenant)
                {
                    // OnCreating can change the item (module, user, acceptance flags) or cancel
                    // the insert. Its changes are made to the caller's entity, before the values
                    // below are copied.
                    this.OnCreating(this, be = new BusinessRulesEventArgs<secUserCompany>()
                    {
                        ContextRequest = contextRequest,
                        Item = entity
                    });
                }

                //Create 
                if (be != null && be.Cancel)
                {
                    // A cancelled insert, such as a duplicate membership, returns the caller's
                    // item without saving it.
                    this.context = null;
                    return be.Item;
                }

                //Generate PKey if need
                if (entity.GuidUserCompany == Guid.Empty)
                    entity.GuidUserCompany = UUID.NewSequential();

                //Copy Val
                newEntity.GuidUserCompany = entity.GuidUserCompany;
                // Only scalar columns are copied into the new entity that is added to the context.
                newEntity.GuidCompany = entity.GuidCompany;
                newEntity.GuidUser = entity.GuidUser;
                newEntity.GuidUserCompany = entity.GuidUserCompany;
                newEntity.CompanyAccepted = entity.CompanyAccepted;
                newEntity.Useraccepted = entity.Useraccepted;
                newEntity.CreatedBy = entity.CreatedBy;
                newEntity.CompanyUser = entity.CompanyUser;
                newEntity.CreatedDate = entity.CreatedDate;
                newEntity.Disabled = entity.Disabled;
                newEntity.IsDeleted = entity.IsDeleted;
                newEntity.GuidRole = entity.GuidRole;
                newEntity.LastSelectedDate = entity.LastSelectedDate;
                newEntity.GuidModule = entity.GuidModule;
                newEntity.ENewsLetterSync = entity.ENewsLetterSync;
                newEntity.TotalItems = entity.TotalItems;
                newEntity.UpdatedDateTotalItems = entity.UpdatedDateTotalItems;
                newEntity.Bytes = entity.Bytes;
                newEntity.UpdatedDate = entity.UpdatedDate;
                newEntity.NewNotifications = entity.NewNotifications;
                newEntity.TotalNotifications = entity.TotalNotifications;


                // The new entity is added to this call's EFContext, and the base Create saves it
                // with the entity key and app key.
                context.secUserCompanies.Add(newEntity);
                this.Create(newEntity, context, "secUserCompany", "SOLLAVOCoreSecurity", contextRequest);

                // PreventInterceptors is checked again, in case the save path set it on the
                // request.
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    isTemporalTenant = true;

                }
                if (!isTemporalTenant)
                {
                    // OnCreated gets the same event arguments that OnCreating used, so it sees the
                    // item as OnCreating left it.
                    this.OnCreated(this, be ?? new BusinessRulesEventArgs<secUserCompany>()
                    {
                        ContextRequest = contextRequest,
                        Item = entity
                    });
                }

                // The caller's object is returned, with any changes made by OnCreating, not the
                // entity that was added to the context.
                if (be != null && be.Item != null)
                {
                    return be.Item;
                }
                else
                {
                    return entity;
                }

            }
        }

        /// <summary>
        /// Entity secUserCompanyBR - Create a list of secUserCompany
        /// </summary>
        /// <returns>NULL</returns>
        public void Create(List<secUserCompany> entities)
        {
            // The list is created with the ambient user and company.
            var context = new ContextRequest();
            context.User = Context.CurrentContext.User;
            context.Company = Context.CurrentContext.Company;
            this.Create(entities, context);
        }


        /// <summary>
        /// Entity secUserCompanyBR - Create a list of secUserCompany
        /// </summary>
        /// <returns>NULL</returns>
        public void Create(List<secUserCompany> entities, ContextRequest contextRequest)
        {
            // Each item goes through the full Create, interceptors included. An exception stops
            // the loop, and the items before it stay saved.
            foreach (var entity in entities)
            {
                Create(entity, contextRequest);
            }

        }


        public void CreateOrUpdateBulk(List<secUserCompany> entities, ContextRequest contextRequest)
        {
            // "cu" selects insert-or-update in the shared bulk method.
            this.CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// The bulk path runs no interceptors. actionKey "c" inserts, "u" updates, and any other
        /// value upserts. An empty list does nothing.
        /// </summary>
        private void CreateOrUpdateBulk(List<secUserCompany> entities, string actionKey, ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                foreach (var item in entities)
                {
                    // Items without a key get a sequential Guid before saving.
                    if (item.GuidUserCompany == Guid.Empty)
                        item.GuidUserCompany = UUID.NewSequential();

                    //Basic Security
                    if (!preventSecurityRestrictions)
                    {
                        // Updates keep their creation data. CreatedDate and CreatedBy are stamped
                        // only for inserts and upserts.
                        if (actionKey != "u")
                        {
                            //BR New for Date Fields 
                            if (!item.CreatedDate.HasValue)
                            {
                                item.CreatedDate = DateTime.Now.ToUniversalTime();
                            }
                            if (contextRequest.User != null)
                            {
                                item.CreatedBy = contextRequest.User.GuidUser;
                            }
                        }

                        if (!item.UpdatedDate.HasValue)
                        {
                            item.UpdatedDate = DateTime.Now.ToUniversalTime();
                        }
                    }
                    // Foreign keys are taken from any navigation objects present, so the bulk
                    // write, which works on columns, links the right rows.
                    if (item.secModule != null)
                    {
                        item.GuidModule = item.secModule.GuidModule;
                    }
                    if (item.secUser != null)
                    {
                        item.GuidUser = item.secUser.GuidUser;
                    }
                    if (item.secCompany != null)
                    {
                        item.GuidCompany = item.secCompany.GuidCompany;
                    }
                    if (item.secRole != null)
                    {
                        item.GuidRole = item.secRole.GuidRole;
                    }
                }

                using (EFContext efContext = new EFContext())
                {

                    if (actionKey == "c")
                    {
                        // Bulk operations from EFCore.BulkExtensions work directly on the table,
                        // outside the change tracker.
                        efContext.BulkInsert(entities);
                    }
                    else if (actionKey == "u")
                    {
                        efContext.BulkUpdate(entities);
                    }
                    else
                    {
                        efContext.BulkInsertOrUpdate(entities);

                    }
                }
            }

        }


        public void CreateBulk(List<secUserCompany> entities, ContextRequest contextRequest)
        {
            // Insert-only bulk, with the same key generation and stamping.
            this.CreateOrUpdateBulk(entities, "c", contextRequest);
        }


        /// <summary>
        /// Entity secUserCompanyBR - Update
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>Entity secUserCompany</returns>
        public void UpdateAgile(secUserCompany item, params string[] fields)
        {
            // No request is passed, so no specific properties are added.
            UpdateAgile(item, null, fields);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Update
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>Entity secUserCompany</returns>
        public void UpdateAgile(secUserCompany item, ContextRequest contextRequest, params string[] fields)
        {
            // A copy of the request is made, so adding UpdatedDate below does not change the
            // caller's request.
            ContextRequest contextCopy = null;

            if (contextRequest != null)
            {
                contextCopy = Context.BuildContextRequestCopySafe(contextRequest);
            }

            BusinessRulesEventArgs<secUserCompany> be = null;

            if (be != null && be.Cancel)
            {
                return;
            }
            else
            {
                using (EFContext context = new EFContext())
                {
                    // UpdatedDate is always set to now on the item. When the request lists
                    // specific properties, UpdatedDate is added to them so that it is written too.
                    item.UpdatedDate = DateTime.Now.ToUniversalTime();
                    if (contextCopy != null)
                    {
                        //Add 
                        if (contextCopy.CustomQuery?.SpecificProperties.Count() > 0 && !contextCopy.CustomQuery.SpecificProperties.Contains("UpdatedDate"))
                        {
                            contextCopy.CustomQuery.SpecificProperties.Add("UpdatedDate");
                        }
                    }


                    // The base class writes only the named fields, using this call's EFContext.
                    base.UpdateAgile(item, context, contextCopy, fields.ToList());
                }
            }
        }


        /// <summary>
        /// Entity secUserCompanyBR - UpdateBulk List
        /// </summary>
        public void UpdateBulk(List<secUserCompany> items, params string[] fields)
        {
            // The field names become the SpecificProperties of the request that the bulk update
            // receives.
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            foreach (var field in fields)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }

            this.UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Delete by Bulk
        /// </summary>
        /// <returns>List secUserCompany</returns>
        public void DeleteBulk(List<secUserCompany> entities, ContextRequest contextRequest = null)
        {
            // A physical bulk delete: no soft-delete, no interceptors, and no cache clear. Each
            // row is marked deleted through a stub that holds only its key.
            using (EFContext context = new EFContext())
            {
                foreach (var element in entities)
                {
                    var item = new secUserCompany() { GuidUserCompany = element.GuidUserCompany };
                    context.Entry(item).State = EntityState.Deleted;
                }
                var changes = context.SaveChanges();
                // A different count of affected rows is logged as an error, not thrown.
                if (changes != entities.Count)
                {
                    EventLog.Error("Has been changed " + changes + " items but the expected value is: " + entities.Count);
                }

            }

        }


        /// <summary>
        /// Entity secUserCompanyBR - UpdateBulk List
        /// </summary>
        /// <returns>NULL</returns>
        public void UpdateBulk(List<secUserCompany> items, ContextRequest contextRequest)
        {
            // When security is enforced, a missing UpdatedDate is stamped. Navigation objects
            // supply the foreign keys before the bulk update, which matches rows by
            // GuidUserCompany.
            if (items.Count() > 0)
            {
                foreach (var item in items)
                {
                    //Basic Security
                    if (!preventSecurityRestrictions)
                    {
                        if (!item.UpdatedDate.HasValue)
                        {
                            item.UpdatedDate = DateTime.Now.ToUniversalTime();
                        }
                    }
                    if (item.secModule != null)
                    {
                        item.GuidModule = item.secModule.GuidModule;
                    }
                    if (item.secUser != null)
                    {
                        item.GuidUser = item.secUser.GuidUser;
                    }
                    if (item.secCompany != null)
                    {
                        item.GuidCompany = item.secCompany.GuidCompany;
                    }
                    if (item.secRole != null)
                    {
                        item.GuidRole = item.secRole.GuidRole;
                    }

                }

                using (EFContext context = new EFContext())
                {
                    BulkUpdate(context, items, contextRequest, "GuidUserCompany");

                }
            }



        }



        /// <summary>
        /// Entity secUserCompanyBR - Update
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>Entity secUserCompany</returns>
        public secUserCompany Update(secUserCompany entity)
        {
            // Takes the user and company from the ambient context, so Context.CurrentContext must
            // be set.
            var contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Update
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>Entity secUserCompany</returns>
        public secUserCompany Update(secUserCompany entity, ContextRequest contextRequest)
        {
            // A null request is replaced by one that carries the ambient user and company.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }

            secUserCompany returnEntity = null;
            using (EFContext context = new EFContext())
            {
                //BR
                BusinessRulesEventArgs<secUserCompany> be = null;

                //Inject for Multitenant
                bool isTemporalTenant = false;
                // PreventInterceptors only skips OnUpdated. Update has no pre-update handler.
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    isTemporalTenant = true;

                }

                if (be != null && be.Cancel)
                {
                    return be.Item;
                }
                else
                {
                    // The stored row is loaded by key, and SetValues copies every scalar value of
                    // the given entity over it.
                    var currentEntity = context.secUserCompanies.FirstOrDefault(p => p.GuidUserCompany == entity.GuidUserCompany);

                    //Update the secUserCompany entity
                    context.Entry(currentEntity).CurrentValues.SetValues(entity);
                    // UpdatedDate is always the time of the save, whatever value the caller sent.
                    currentEntity.UpdatedDate = DateTime.Now.ToUniversalTime();


                    //Create relations
                    if (entity.secUser != null)
                    {
                        // A linked user whose Guid is not found (count zero) is created through
                        // the integration layer, but only for UI edit or create requests or the
                        // "updateRel" action. The Guid it returns replaces the navigation's key.
                        if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                        {
                            if (secUsersBR.Instance.GetCount(p => p.GuidUser == entity.secUser.GuidUser, contextRequest) == 0)
                            {
                                entity.secUser.GuidUser = Apps.Integration.SureCreateIntegratedItem(entity.secUser.GuidUser, "secUser", "secUsers", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                            }
                        }
                    }
                    if (entity.secCompany != null)
                    {
                        if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                        {
                            // Same rule for a linked company that does not exist yet.
                            if (secCompaniesBR.Instance.GetCount(p => p.GuidCompany == entity.secCompany.GuidCompany, contextRequest) == 0)
                            {
                                entity.secCompany.GuidCompany = Apps.Integration.SureCreateIntegratedItem(entity.secCompany.GuidCompany, "secCompany", "secCompanies", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                            }
                        }
                    }




                    //Exclude Properties to Update
                    context.Entry(currentEntity).Property(x => x.CreatedDate).IsModified = false;
                    // Creation data, IsDeleted and Bytes keep their stored values even when the
                    // caller's entity differs. Soft-delete state changes only through Delete and
                    // UnDelete.
                    context.Entry(currentEntity).Property(x => x.CreatedBy).IsModified = false;
                    context.Entry(currentEntity).Property(x => x.IsDeleted).IsModified = false;
                    context.Entry(currentEntity).Property(x => x.Bytes).IsModified = false;

                    // Saves the scalar changes made to the tracked row.
                    context.SaveChanges();

                    // The caller's entity is returned, not the tracked row.
                    returnEntity = entity;

                }

                if (!isTemporalTenant)
                {
                    // OnUpdated clears the cached module list of the ambient company.
                    OnUpdated(this, new BusinessRulesEventArgs<secUserCompany>()
                    {
                        ContextRequest = contextRequest,
                        Item = returnEntity
                    });
                }


                return returnEntity;
            }
        }

        /// <summary>
        /// Entity secUserCompanyBR - Save (Update or insert if not exist)
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>Entity secUserCompany</returns>
        public secUserCompany Save(secUserCompany entity)
        {
            // An empty key always leads to Create. A non-empty key leads to Update only if the row
            // exists.
            if (entity.GuidUserCompany != Guid.Empty)
            {
                using (EFContext context = new EFContext())
                {
                    // The existence check reads the raw table, so a soft-deleted row with that key
                    // is updated, not created again.
                    if (context.secUserCompanies.Any(p => p.GuidUserCompany == entity.GuidUserCompany))
                    {
                        return this.Update(entity);
                    }
                }
            }
            return this.Create(entity);
        }
        /// <summary>
        /// Entity secUserCompanyBR - Save (Update or insert if not exist)
        /// </summary>
        /// <param name="entity">Entity secUserCompany</param>
        /// <returns>count Entities Saved</returns>
        public int Save(List<secUserCompany> entities)
        {
            // Each item is created, never updated. The count returned is the list length,
            // including items that OnCreating cancelled as duplicates.
            Create(entities);
            return entities.Count;
        }



        /// <summary>
        /// Entity secUserCompanyBR - Delete
        /// </summary>
        public void Delete(secUserCompany entity)
        {
            // A single delete goes through the list path with no request.
            this.Delete(entity, null);
        }


        /// <summary>
        /// Entity secUserCompanyBR - Delete
        /// <param name="entity"> secUserCompany </param>
        /// 
        /// </summary>
        public void Delete(secUserCompany entity, ContextRequest contextRequest)
        {
            var listEntities = new List<secUserCompany>();
            listEntities.Add(entity);
            // A one-item list makes the event's Item that entity.
            Delete(listEntities, contextRequest);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Delete
        /// <param name="entity"> secUserCompany </param>
        /// 
        /// </summary>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            // The Guid array is passed as the extra parameters of the query text. A new instance
            // with default settings loads the rows.
            var BR = new secUserCompaniesBR();
            var entities = BR.GetBy(query, null, null, null, null, null, contextRequest, guids);

            Delete(entities, contextRequest);
        }
        /// <summary>
        /// Entity secUserCompanyBR - Delete
        /// <param name="entity"> secUserCompany </param>
        /// 
        /// </summary>
        public void Delete(secUserCompany entity, ContextRequest contextRequest, BusinessRulesEventArgs<secUserCompany> e = null)
        {

            using (EFContext context = new EFContext())
            {
                //BR
                BusinessRulesEventArgs<secUserCompany> be = null;

                // When partial propagation is allowed, the shared event args point at the entity
                // being deleted.
                if (e == null || !e.PreventPartialPropagate)
                {
                    if (e != null)
                    {
                        e.Item = entity;
                    }
                }

                if (be != null && be.Cancel)
                {
                    this.context = null;
                    return;
                }

                // Two stages of deletion. A row whose IsDeleted is null or false is soft-deleted;
                // a row already marked deleted is removed from the table.
                bool performDelete = true;

                if (entity.IsDeleted.HasValue)
                {
                    if (entity.IsDeleted.Value == true)
                    {
                        performDelete = false;
                    }
                }
                if (performDelete)
                {
                    // Only IsDeleted and UpdatedDate are written. PreventInterceptors is set on
                    // the caller's own request and stays set after this call.
                    entity.IsDeleted = true;
                    entity.UpdatedDate = DateTime.UtcNow;
                    if (contextRequest != null)
                    {
                        contextRequest.PreventInterceptors = true;
                    }
                    UpdateAgile(entity, contextRequest, "IsDeleted", "UpdatedDate");
                }
                else
                {
                    // The entity as passed is attached to a new context as Deleted, so its key
                    // must match a stored row.
                    context.Entry(entity).State = EntityState.Deleted;
                    context.SaveChanges();
                }

                // OnDeleted runs per item unless the caller's event asks to stop partial
                // propagation.
                if (e == null || !e.PreventPartialPropagate)
                {
                    OnDeleted(this, be ?? new BusinessRulesEventArgs<secUserCompany>()
                    {
                        ContextRequest = contextRequest,
                        Item = entity
                    });
                }


            }
        }


        /// <summary>
        /// Restores soft-deleted rows. A security-free instance loads them with IncludeDeleted,
        /// then clears IsDeleted and stamps UpdatedDate. The request's CustomQuery must be
        /// non-null.
        /// </summary>
        public void UnDelete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            var BR = new secUserCompaniesBR(true);
            contextRequest.CustomQuery.IncludeDeleted = true;

            var entities = BR.GetBy(query, null, null, null, null, null, contextRequest, guids);
            foreach (var item in entities)
            {
                item.IsDeleted = false;
                item.UpdatedDate = DateTime.UtcNow;
            }

            // The bulk update writes only the two changed fields and runs no interceptors, so the
            // modules cache is not cleared.
            this.UpdateBulk(entities, "IsDeleted", "UpdatedDate");

        }



        /// <summary>
        /// Entity secUserCompanyBR - Delete
        /// <param name="entities"> List secUserCompany </param>
        /// </summary>
        public void Delete(List<secUserCompany> entities, ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<secUserCompany> be = null;

            if (be != null && be.Cancel)
            {
                context = null;
                return;
            }

            // The shared event args hold the whole list. Item is set only for a one-item list.
            BusinessRulesEventArgs<secUserCompany> e = new BusinessRulesEventArgs<secUserCompany>();

            if (be != null)
            {
                e = be;
            }
            else
            {
                e = new BusinessRulesEventArgs<secUserCompany>()
                {
                    ContextRequest = contextRequest,
                    Item = entities.Count == 1 ? entities[0] : null,
                    Items = entities
                };
            }
            // Each item is deleted on its own. A failure is logged and the loop goes on, so a
            // batch can end partly deleted.
            foreach (var item in entities)
            {
                try
                {
                    this.Delete(item, contextRequest, e);
                }
                catch (Exception ex)
                {
                    EventLog.Error(ex);
                }
            }

            if (be == null)
            {


                // The batch event has Item null and CountResult set, so OnDeleted only clears the
                // company's modules cache for it.
                OnDeleted(this,
                    new BusinessRulesEventArgs<secUserCompany>()
                    {
                        ContextRequest = contextRequest,
                        CountResult = entities.Count,
                        Item = null,
                        Items = entities
                    });
            }
        }


        /// <summary>
        /// Entity secUserCompanyBR - Get count - generated by Factory
        /// <param name="predicate"> secUserCompany</param>
        /// </summary>
        public int GetCount(Expression<Func<secUserCompany, bool>> predicate)
        {
            // Takes the user and company from the ambient context, so Context.CurrentContext must
            // be set.
            var context = new ContextRequest();
            context.User = Context.CurrentContext.User;
            context.Company = Context.CurrentContext.Company;
            return GetCount(predicate, context);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Get count - generated by Factory
        /// <param name="predicate"> secUserCompany</param>
        /// </summary>
        public int GetCount(Expression<Func<secUserCompany, bool>> predicate, ContextRequest contextRequest)
        {
            // Counts straight on the table with a LinqKit expandable query. Interceptors and the
            // base class are skipped.
            using (EFContext context = new EFContext())
            {
                if (predicate == null)
                {
                    // A null predicate becomes match-all before the soft-delete rule is added.
                    predicate = PredicateBuilder.True<secUserCompany>();

                }

                // Soft-deleted rows are never counted by this overload.
                predicate = PredicateBuilder.And(predicate, p => p.IsDeleted != true || p.IsDeleted == null);

                // The company filter is added only when security is enforced, the request has a
                // user and a company, and IncludeAllCompanies is false. The request's CustomQuery
                // must be non-null in that case.
                if (!preventSecurityRestrictions && contextRequest != null && contextRequest.User != null && contextRequest.Company != null && !contextRequest.CustomQuery.IncludeAllCompanies)
                {
                    predicate = PredicateBuilder.And(predicate, p => p.GuidCompany == contextRequest.Company.GuidCompany);
                }


                if (preventSecurityRestrictions)
                {
                    preventSecurityRestrictions = false;
                }

                return context.secUserCompanies
                    .AsExpandable()
                    .Count(predicate);
            }
        }

        /// <summary>
        /// Entity secUserCompanyBR - Get count - generated by Factory
        /// <param name="predicate"> secUserCompany</param>
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            // Forwards with no use mode.
            return GetCount(predicate, null, contextRequest);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Get count - generated by Factory
        /// <param name="predicate"> secUserCompany</param>
        /// </summary>
        public int GetCount(string predicate)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            // Takes the user and company from the ambient context.
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Entity secUserCompanyBR - Get count - generated by Factory
        /// <param name="predicate"> secUserCompany</param>
        /// </summary>
        public int GetCount(string predicate, string usemode)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, usemode, contextRequest);
        }



        /// <summary>
        /// Entity secUserCompanyBR - Get count - generated by Factory
        /// <param name="predicate"> secUserCompany</param>
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {

            // The string count hands the base GetCount the same soft-delete default, literal
            // company filter and dynamic property names as the string GetBy.
            using (EFContext context = new EFContext())
            {
                var dynamicPropertiesString = "UserOwner|UserGuidFile|Email|CompanyGuidFile";
                var mandatoryFilters = new List<string>();


                var defaultPredicateString = "(IsDeleted != true OR IsDeleted = null)";
                var defaultPredicateString2 = "IsDeleted";
                bool defaultPredicateIsNull = false;
                string mandatoryFilterByCompany = null;
                if (contextRequest != null && contextRequest.Company != null)
                {
                    // Example: company G gives (GuidCompany = Guid("G")).
                    mandatoryFilterByCompany = "(GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\"))";
                }
                var mandatoryFilterByCompanyString = "GuidCompany";


                return GetCount(context, predicate, usemode, contextRequest, mandatoryFilters, mandatoryFilterByCompanyString, defaultPredicateString2, defaultPredicateIsNull, defaultPredicateString, mandatoryFilterByCompany, dynamicPropertiesString);
            }
        }

        /// <summary>
        /// Entity secUserCompanyBR - Get count - generated by Factory
        /// <param name="predicate"> secUserCompany</param>
        /// </summary>
        public int GetCount()
        {
            // Counts every non-deleted membership of the ambient company, unless this instance
            // prevents security.
            return GetCount(p => true);
        }

        /// <summary>
        /// Sets or clears one relation on every record found by the query and Guids. The module
        /// used for replication is read from the "area" route value or query parameter.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            var entities = this.GetBy(query, null, null, null, null, null, contextRequest, ids);


            //Get the module of the app for replication
            var appModule = Cache.Caching.SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (var entity in entities)
            {
                Guid? value = null;

                // An empty relationValue leaves value null, which clears the relation in the
                // plain-property case.
                if (!string.IsNullOrEmpty(relationValue))
                {
                    value = Guid.Parse(relationValue);
                }



                // A relation of the form "List.KeyProp|AppProp" is copied into a related app
                // instead of being set here. Example: "Links.OwnerKey|TargetKey" gives list
                // property Links, key property OwnerKey and app property TargetKey.
                if (relation.Contains("."))
                {
                    //Replicate change to depenpending app
                    var parts = relation.Split('|');
                    var parts2 = parts[0].Split('.');

                    //Parts
                    var prop =  parts2[0];
                    var propName = parts2[1];
                    var propAppRelation = parts[1];


                    // The element type of the list property is created, and the three parts must
                    // exist on that type, with EntityInfoAttribute on it, before anything is
                    // written.
                    var relType = Entities.Utils.GetTypeFromList(entity.GetType().GetProperty(prop));
                    var entityKey = Activator.CreateInstance(relType);

                    var propInstance = entityKey.GetType().GetProperty(propName);
                    var entityInfoAttribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(relType);

                    var propInstance2 = entityKey.GetType().GetProperty(propAppRelation);

                    if (propInstance!= null && entityInfoAttribute != null && propInstance2 != null)
                    {
                        //If id value is null, the pk are null as well - delete relation
                        var entityInfoDetailAttribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(entity.GetType());
                        // The record's own key is read through the PropertyKeyName that its
                        // EntityInfoAttribute names.
                        var pkDetailValue = entity.GetType().GetProperty(entityInfoDetailAttribute.PropertyKeyName).GetValue(entity);
                        if (pkDetailValue != null)
                        {
                            propInstance.SetValue(entityKey, pkDetailValue);
                        }


                        // The related item gets the record's key and the relation value, then is
                        // created in the app module through the integration layer.
                        propInstance2.SetValue(entityKey, Guid.Parse(relationValue));

                        // EntityName and EntitySetName are read as static fields of the related
                        // type.
                        object relEntityName = entityKey.GetType().GetField("EntityName").GetValue(null);
                        object relEntityName2 = entityKey.GetType().GetField("EntitySetName").GetValue(null);


                        Apps.Integration.CreateItemFromApp(relEntityName.ToString(), relEntityName2.ToString(), appModule.ModuleNamespace, entityKey, contextRequest);
                    }



                }
                else
                {
                    // Otherwise the relation is a navigation property named by relation. A stub
                    // holding only the key is set on it and saved with Update.
                    var propInstance = entity.GetType().GetProperty(relation);
                    var entityInfoAttribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(propInstance.PropertyType);

                    if (entityInfoAttribute != null)
                    {
                        var entityKey = Activator.CreateInstance(propInstance.PropertyType);

                        //If id value is null, the pk are null as well - delete relation
                        if (value != null)
                        {
                            propInstance.PropertyType.GetProperty(entityInfoAttribute.PropertyKeyName).SetValue(entityKey, value);
                            entity.GetType().GetProperty(relation).SetValue(entity, entityKey);
                        }
                        else
                        {
                            // A null value clears the navigation property before Update runs.
                            entity.GetType().GetProperty(relation).SetValue(entity, null);
                        }
                        Update(entity, contextRequest);
                    }


                }




            }

        }


        /// <summary>
        /// Despite the parameter name, this returns the user's most recently selected membership,
        /// or null. It skips the soft-delete and company rules and the interceptors.
        /// </summary>
        public secUserCompany GetById(Guid guidUser,string includes)
        {
            using (EFContext context = new EFContext())
            {
                var q = context.secUserCompanies.AsQueryable();

                // Include child tables data as defined
                if (!string.IsNullOrEmpty(includes))
                {
                    // Includes are comma-separated relation names. Empty segments, for example
                    // from a trailing comma, are skipped.
                    var tables = includes.Split(',');
                    foreach (var table in tables)
                    {
                        if (!string.IsNullOrEmpty(table))
                        {
                            q = q.Include(table);
                        }
                    }
                }

                // Filters on the linked user's key, sorts by LastSelectedDate descending and keeps
                // one row.
                q = q.Where(p => p.secUser.GuidUser == guidUser)
                    .OrderByDescending(p => p.LastSelectedDate)
                    .Take(1);

                return q.ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Fills the invitation template with values from the membership. Before that, it reloads
        /// the membership with its four relations and replaces e.Item and the request's
        /// CustomQuery.
        /// </summary>
        private string GetHtmlMessage(string template, BusinessRulesEventArgs<secUserCompany> e, out string subject)
        {

            secUserCompaniesBR BR = new secUserCompaniesBR(true);
            e.ContextRequest.CustomQuery = new CustomQuery();
            e.Item = BR.GetBy(p => p.GuidUserCompany == e.Item.GuidUserCompany, e.ContextRequest, p => p.secCompany,
                        p => p.secModule,
                        p => p.secRole,
                        p => p.secUser).FirstOrDefault();


            // Each token keeps the UNDEFINED message when its source is missing.
            var templateToUser = GlobalMessages.UNDEFINED;
            var templateToUserNames = GlobalMessages.UNDEFINED;
            var templateRoleName = GlobalMessages.UNDEFINED;
            var templateRoleDescription = GlobalMessages.UNDEFINED;
            var templateCompany = GlobalMessages.UNDEFINED;
            var templateAppName = GlobalMessages.UNDEFINED;
            var templateAppUrl = GlobalMessages.UNDEFINED;
            var templateUrluRegister = GlobalMessages.UNDEFINED;
            var templateUrlLogin = GlobalMessages.UNDEFINED;

            
            if (e.Item.secUser != null)
            {
                templateToUser = e.Item.secUser.Email;
            }

            if (e.ContextRequest.User != null)
            {

                // FROM_USER is the first name of the user making the request.
                templateToUserNames = e.ContextRequest.User.FirstName;
            }
            

            // The role is reloaded when it is missing, or when it is present without a
            // Description, so that the role token has text.
            if (e.Item.secRole == null)
            {
                if (e.Item.GuidRole.HasValue)
                {
                    e.Item.secRole = secRolesBR.Instance.GetBy(p => p.GuidRole == e.Item.GuidRole.Value, e.ContextRequest.CopySafe())
                        .FirstOrDefault();
                }
            }
            else
            {
                if (e.Item.secRole != null && e.Item.secRole.Description == null)
                {
                    e.Item.secRole = secRolesBR.Instance.GetBy(p => p.GuidRole == e.Item.secRole.GuidRole, e.ContextRequest.CopySafe())
                        .FirstOrDefault();

                }
            }


            if (e.Item.secRole != null)
            {
                templateRoleName = e.Item.secRole.RoleName;
                templateRoleDescription = e.Item.secRole.Description;
            }

            if (e.Item.secCompany != null)
            {
                // A company that came back without a name is reloaded before its name is used.
                if (e.Item.secCompany.Name == null)
                {
                    e.Item.secCompany = secCompaniesBR.Instance.GetBy(p => p.GuidCompany == e.Item.secCompany.GuidCompany, e.ContextRequest.CopySafe())
                       .FirstOrDefault();
                }
                templateCompany = e.Item.secCompany.Name;
            }

           

            string customQsString = "";
            if (e.Item.secModule != null)
            {
                templateAppName = e.Item.secModule.Name;
                // The dashboard URL of the module becomes the return URL, and overrideModule
                // carries its key.
                templateAppUrl = Urls.GetDashboardApp(e.Item.secModule.ModuleKey, e.ContextRequest); 
                customQsString = "overrideModule=" + e.Item.secModule.ModuleKey;
            }

            string companyInvited = "";
            if (e.Item.secCompany != null)
            {
                // The invited company's key is passed to the login and registration pages.
                companyInvited = "&companyInvited=" + e.Item.secCompany.GuidCompany.ToString();
            }


            //Generate login link
            templateUrlLogin = Web.Urls.GetLogin(e.ContextRequest) + "?" +companyInvited + "&returnUrl=" + HttpUtility.UrlEncode(templateAppUrl) + "&" + customQsString;
            // Example: login page L, company G, app URL A, module key K give
            // L?&companyInvited=G&returnUrl=<encoded A>&overrideModule=K. The registration link
            // starts with ?email= and the user's address.
            templateUrluRegister = Web.Urls.GetRegister(e.ContextRequest) + "?email=" + e.Item.secUser.Email + companyInvited + "&returnUrl=" + HttpUtility.UrlEncode(templateAppUrl) + "&" + customQsString;

            // Tokens are replaced one after another in the template text.
            template = template.Replace(MessageTokens.TO_USER, templateToUser);
            template = template.Replace(MessageTokens.FROM_USER, templateToUserNames);

            template = template.Replace(MessageTokens.ROLENAME, templateRoleName);
            template = template.Replace(MessageTokens.ROLEDESCRIPTION, templateRoleDescription);
            template = template.Replace(MessageTokens.COMPANY, templateCompany);
            template = template.Replace(MessageTokens.APPNAME, templateAppName);
            template = template.Replace(MessageTokens.APPURL, templateAppUrl);
            template = template.Replace(MessageTokens.URLREGISTER, templateUrluRegister);
            template = template.Replace(MessageTokens.URLLOGIN, templateUrlLogin);
            //registrations parameters
            if (!string.IsNullOrEmpty(e.Item.secUser.Password))
            {
                try
                {
                    // The stored password is decrypted for the initial-data template. If
                    // decryption fails, the error is logged and the password and email tokens stay
                    // as they are.
                    string decrypPassword2 = Globals.Security.DecryptString(e.Item.secUser.Password);

                    template = template.Replace(MessageTokens.PASSWORD, decrypPassword2);
                    template = template.Replace(MessageTokens.EMAILUSER, e.Item.secUser.Email);
                }
                catch (Exception ex)
                {
                    Core.My.EventLog.Exception(ex);
                }

            }


            // The subject comes from a global message with placeholders for the sender, role,
            // company and app.
            subject = GlobalMessages.EMAIL_SUBJECT_INVITATION_USER_COMPANY;
            //Remember that if the current user has not a user, is a user logged permission cannot apply.
            if (  e.ContextRequest != null && e.ContextRequest.User != null)
            {
                // The sender's name is used only when the request has a user.
                subject = subject.Replace("{USERFROM}", e.ContextRequest.User.FirstName);
            }
            subject = subject.Replace("{ROLENAME}", templateRoleName);
            subject = subject.Replace("{COMPANYNAME}", templateCompany);
            subject = subject.Replace("{APPNAME}", templateAppName);


            return template;
        }


        private string GetSubjectMessage(ContextRequest contextRequest)
        {
            return "";

        }



        /// <summary>
        /// Runs after a membership is created, on a thread-pool task. It notifies an integration
        /// app and may email an invitation; errors here do not reach Create's caller.
        /// </summary>
        private void OnCreatedAsync(object sender, BusinessRulesEventArgs<secUserCompany> e)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                var contextRequest = Context.BuildContextRequestCopySafe(e.ContextRequest);

                // "withPassword" mode is used to load the user's details on a safe copy of the
                // request.
                contextRequest.UseMode = "withPassword";

                var detail =
                       secUsersBR.Instance.GetBy(p => p.GuidUser == e.Item.GuidUser, contextRequest)
                       .FirstOrDefault();

                // API servers of version 3 or higher get IntegrationDataEventArgs. The target app
                // key is taken from OverrideApp, then the request's module key, then the
                // ApiWrapper's app key.
                if (e.ContextRequest.ApiWrapper.ServerVersion >= 3)
                {
                    var args = new IntegrationDataEventArgs();
                    args.ContextRequest = contextRequest;
                    args.Item = e.Item;
                    // The module, role and company are loaded onto e.Item, so the integration
                    // handler sees full objects.
                    if (e.Item.GuidModule.HasValue)
                    {
                        e.Item.secModule = secModulesBR.Instance.GetBy(p => p.GuidModule == e.Item.GuidModule, e.ContextRequest.CopySafe()).FirstOrDefault();
                    }
                    if (e.Item.GuidRole.HasValue)
                    {
                        e.Item.secRole = secRolesBR.Instance.GetBy(p => p.GuidRole == e.Item.GuidRole, e.ContextRequest.CopySafe()).FirstOrDefault();
                    }

                    e.Item.secCompany = secCompaniesBR.Instance.GetBy(p => p.GuidCompany == e.Item.GuidCompany, e.ContextRequest.CopySafe()).FirstOrDefault();

                    string key = contextRequest.OverrideApp;
                    if (string.IsNullOrEmpty(key))
                    {
                        key = contextRequest.Module?.ModuleKey;
                    }
                    if (string.IsNullOrEmpty(key))
                    {
                        key = contextRequest.ApiWrapper?.AppKey;
                    }

                    // Calls OnUserCompanyCreatedEvent in the chosen app's IntegrationAppsBR.
                    Apps.Integration.CallMethod(key, ".BR", ".IntegrationAppsBR", "OnUserCompanyCreatedEvent", args);
                }
                else
                {
                    // Older servers get UserCompanyCreatedEventArgs with the loaded user, module,
                    // role and company. The call is made only when a module was found.
                    var args = new UserCompanyCreatedEventArgs();
                    args.UserCompany = e.Item;
                    args.ContextRequest = contextRequest;

                    args.UserCompany.secUser = detail;
                    if (e.Item.GuidModule.HasValue)
                    {
                        var app = secModulesBR.Instance.GetBy(p => p.GuidModule == e.Item.GuidModule, e.ContextRequest.CopySafe()).FirstOrDefault();
                        args.UserCompany.secModule = app;
                    }
                    if (e.Item.GuidRole.HasValue)
                    {
                        args.UserCompany.secRole = secRolesBR.Instance.GetBy(p => p.GuidRole == e.Item.GuidRole, e.ContextRequest.CopySafe()).FirstOrDefault();
                    }

                    args.UserCompany.secCompany = secCompaniesBR.Instance.GetBy(p => p.GuidCompany == e.Item.GuidCompany, e.ContextRequest.CopySafe()).FirstOrDefault();

                    if (args.UserCompany.secModule != null)
                    {
                        Apps.Integration.CallMethod(args.UserCompany.secModule.ModuleKey, ".BR", ".IntegrationAppsBR", "OnUserCompanyCreatedEvent", args);
                    }
                    // The handler may replace the request, and the email step below uses that
                    // replacement.
                    e.ContextRequest = args.ContextRequest;
                }




                // The email is skipped when the request's "prevent-email" parameter is true.
                var preventEmail = e.ContextRequest.GetParam("prevent-email");
                if (preventEmail == null || (bool)preventEmail == false)
                {
                    // Only "myaccount" requests and requests with an HTTP context send an email,
                    // and never in "company-user" mode.
                    if (e.ContextRequest.UseMode == "myaccount" || (e.ContextRequest.HttpContext != null))
                    {
                        if (e.ContextRequest.UseMode != "company-user")
                        {
                            string template = Content.GetContentAutoLang("SOLLAVOCoreSecurity", "Views/Templates/InvitedUserCompany", e.ContextRequest);

                            e.Item.secUser = detail;

                            if (e.ContextRequest.UseMode != "company-user")
                            {

                                // A user created less than a minute ago who has a password gets
                                // the initial-data template. Example: created 30 seconds ago with
                                // a password, so that template is used.
                                if (e.Item.secUser.CreatedDate > DateTime.UtcNow.AddMinutes(-1) && !string.IsNullOrEmpty(detail.Password))
                                {
                                    template = Content.GetContentAutoLang("SOLLAVOCoreSecurity", "Views/Templates/InvitedUserCompanyWithInitialData", e.ContextRequest);
                                }

                            }

                            // If no template content is found, no email is sent.
                            if (template != null)
                            {
                                string subject2;
                                string message = GetHtmlMessage(template, e, out subject2);
                                // The invitation goes to the linked user's email, with the subject
                                // and body that GetHtmlMessage built.
                                Mail.SendMail(e.Item.secUser.Email, subject2, message, e.ContextRequest);
                            }
                        }
                    }
                }
            });
        }

    }
}
