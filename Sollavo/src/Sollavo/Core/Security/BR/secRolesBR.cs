/*
 * Reads, counts, creates, updates and deletes security roles (secRole) on top of the generic query
 * and write pipeline of BRBase, each call opening its own EFContext. The read overloads fill in a
 * ContextRequest, and the user and company when security restrictions apply, then funnel into two
 * core GetBy methods, one taking an expression and one a dynamic LINQ string. Both hand the base
 * an IsDeleted filter that hides soft-deleted rows. The QueryBuild and GetSpecificFilter overrides
 * shape the projection and free-text search, and the getting and counting hooks add company-scoped
 * filters for API use modes. Writes stamp audit fields, run OnCreating (which can cancel a
 * duplicate name) and raise after-events that forward to integration apps. Delete is two-step: a
 * role not yet flagged is soft-deleted, and one already flagged is removed from the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Common;
using LinqKit;
using EFCore.BulkExtensions;
using System.Linq.Expressions;
using SOLLAVO.Core.Cache;
using System.ComponentModel.DataAnnotations.Schema;
using static SOLLAVO.Core.Linq.Dynamic;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using LinqKit.Utilities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Utilities;
using System.Data;
using SOLLAVO.Core.Security.BusinessObjects;
using System.IO;
using Newtonsoft.Json;
using SOLLAVO.Core.Apps;
using SOLLAVO.Core.BR;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.Configuration;
using System.Text.Json;
using System.Web;
using SOLLAVO.Core.Common.Entities;
using Microsoft.AspNetCore.Http;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Role business rules. An instance's preventSecurityRestrictions flag, set by the constructor
    /// or temporarily by GetRolesFromUserId, decides whether reads pull the user and company from
    /// the current context and whether writes stamp audit fields.
    /// </summary>
    public class secRolesBR : BRBase<secRole>
    {
        /// <summary>
        /// Lazily created by Instance with the parameterless constructor, so it keeps the
        /// restriction flag as the base class leaves it, and it is shared by every caller of
        /// Instance.
        /// </summary>
        private static secRolesBR singlenton;

        /// <summary>
        /// Set in the constructors and cleared on the cancel paths of Create and Delete. The query
        /// and write methods below use their own local EFContext in using blocks, not this field.
        /// </summary>
        private EFContext context;

        /// <summary>
        /// Runs after Update has saved. It forwards only when the API server version is 3 or
        /// higher, handing the saved item to the OnRoleUpdatedEvent integration handler, which is
        /// looked up by method name.
        /// </summary>
        private void OnUpdated(object sender, BusinessRulesEventArgs<secRole> e)
        {
            if (e.ContextRequest.ApiWrapper.ServerVersion >= 3)
            {
                // The integration call is built from the copy's OverrideApp, so the target app
                // comes from the request that triggered the update.
                var contextRequestCopy = My.Context.BuildContextRequestCopySafe(e.ContextRequest);
                var args = new IntegrationDataEventArgs();
                args.Item = e.Item;
                Apps.Integration.CallMethod(contextRequestCopy.OverrideApp, ".BR", ".IntegrationAppsBR", "OnRoleUpdatedEvent", new object[] { args });
            }
        }

        /// <summary>
        /// Runs inside Create before the insert, unless the request sets PreventInterceptors, in
        /// which case none of these defaults and checks happen. It fixes the owner company, fills
        /// RoleId and LoweredRoleName, and cancels the create when the name is already taken.
        /// </summary>
        private void OnCreating(object sender, BusinessRulesEventArgs<secRole> e)
        {
            // The duplicate lookup below runs on this copy, flagged to skip interceptors, so the
            // caller's request keeps its own PreventInterceptors value.
            SOLLAVO.Core.My.ContextRequest contextRequestCopy = e.ContextRequest.CopySafe();
            contextRequestCopy.PreventInterceptors = true;

            // Only a super admin may create a role for another company, or with whatever
            // OwnerCompany the item already carries, including null. For everyone else it is
            // overwritten with the request's company.
            if (!e.ContextRequest.CurrentContext.IsSuperAdmin())
                e.Item.OwnerCompany = e.ContextRequest.Company.GuidCompany;

            // RoleId is separate from the primary key GuidRole, which Create assigns later. A
            // RoleId the caller set, such as the fixed one used for the super admin role, is kept.
            if (e.Item.RoleId == null || e.Item.RoleId == Guid.Empty)
                e.Item.RoleId = Guid.NewGuid();
            // RoleName must not be null here, since ToLower on null throws.
            e.Item.LoweredRoleName = e.Item.RoleName.ToLower();

            // Must run after OwnerCompany is settled above. It matches the exact RoleName within
            // the same owner, without security restrictions, and the expression path hides
            // soft-deleted rows. Example: company A already has "Editors", so creating "Editors"
            // for A is cancelled, while the same name for company B goes ahead.
            var existRoleName = new secRolesBR(true).GetBy(p => p.RoleName == e.Item.RoleName && p.OwnerCompany == e.Item.OwnerCompany, contextRequestCopy).FirstOrDefault();
            if (existRoleName != null)
            {
                // With Cancel set, Create returns the item without inserting it. API callers also
                // get their response replaced by the "rolename-already-exists" error. Other
                // callers only see that nothing was stored.
                e.Cancel = true;
                if (e.ContextRequest.IsApiRequest)
                    e.ContextRequest.ReplaceApiResponse("error", "rolename-already-exists", "The role name already exists", null);
            }
        }

        /// <summary>
        /// Runs after the insert and follows the same rule as OnUpdated: it forwards only for
        /// server version 3 or higher, here to the OnRoleCreatedEvent handler.
        /// </summary>
        private void OnCreated(object sender, BusinessRulesEventArgs<secRole> e)
        {
            if (e.ContextRequest.ApiWrapper.ServerVersion >= 3)
            {
                var contextRequestCopy = My.Context.BuildContextRequestCopySafe(e.ContextRequest);
                var args = new IntegrationDataEventArgs();
                args.Item = e.Item;
                Apps.Integration.CallMethod(contextRequestCopy.OverrideApp, ".BR", ".IntegrationAppsBR", "OnRoleCreatedEvent", new object[] { args });
            }
        }

        /// <summary>
        /// Also checks for a null request and a null item. Delete(entity) passes a null request,
        /// and the list form of Delete raises this hook with no single Item, so only per-item calls
        /// with a request reach the OnRoleDeletedEvent handler.
        /// </summary>
        private void OnDeleted(object sender, BusinessRulesEventArgs<secRole> e)
        {
            if (e.ContextRequest != null && e.Item != null && e.ContextRequest.ApiWrapper.ServerVersion >= 3)
            {
                var contextRequestCopy = My.Context.BuildContextRequestCopySafe(e.ContextRequest);
                var args = new IntegrationDataEventArgs();
                args.Item = e.Item;
                Apps.Integration.CallMethod(contextRequestCopy.OverrideApp, ".BR", ".IntegrationAppsBR", "OnRoleDeletedEvent", new object[] { args });
            }
        }

        private void OnGetting(object sender, BusinessRulesEventArgs<secRole> e)
        {
            OnGettingAndCounting(sender, e);
        }

        /// <summary>
        /// Gets and counts both end in OnGettingAndCounting, so a page of results and its total are
        /// filtered the same way.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secRole> e)
        {
            OnGetting(sender, e);
        }

        /// <summary>
        /// Routes through OnCounting to the same shared handler used for gets.
        /// </summary>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secRole> e)
        {
            OnCounting(sender, e);
        }

        /// <summary>
        /// Taken and summary operations get no role-specific rules here.
        /// </summary>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secRole> e)
        {
        }

        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secRole> e)
        {
        }



        private void OnCounting(object sender, BusinessRulesEventArgs<secRole> e)
        {
            OnGettingAndCounting(sender, e);
        }


        /// <summary>
        /// Returns a fresh instance rather than the shared one, so changes to its flags do not
        /// affect other callers.
        /// </summary>
        public static secRolesBR NewInstance()
        {
            return new secRolesBR();
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static secRolesBR Instance
        {
            get
            {
                if (singlenton == null)
                    singlenton = new secRolesBR();

                return singlenton;
            }
        }

        public bool PreventAuditTrail { get; set; }


        /// <summary>
        /// These keys match the literals Create passes to the base Create. The restriction flag is
        /// left as the base class sets it.
        /// </summary>
        public secRolesBR(): base()
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secRole";
            context = new EFContext();
        }

        /// <summary>For reads of the central security store (CurrentContextInfo): no security
        /// restrictions apply unless asked for.</summary>
        public secRolesBR(bool useCentralRepository, bool preventSecurity = true) : this(preventSecurity)
        {
        }

        /// <summary>
        /// Passing true makes the GetBy overloads skip reading the user and company from the
        /// current context, and skip the exception when they are missing. It also makes Create and
        /// the bulk paths skip stamping audit fields.
        /// </summary>
        public secRolesBR(bool preventSecurity): base()
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secRole";
            this.preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }

        /// <summary>
        /// The context stays open so the returned query can be enumerated.
        /// </summary>
        public IQueryable<secRole> Get()
        {
            var context = new EFContext();
            {
                // This raw set has no soft-delete filter, no security and no hooks, unlike the
                // GetBy paths.
                return context.secRoles.AsQueryable();
            }
        }


        /// <summary>
        /// Goes through the expression GetBy, so soft-deleted roles are left out and the user and
        /// company come from the current context when restrictions apply.
        /// </summary>
        public List<secRole> GetAll()
        {
            return GetBy(p => true);
        }

        public List<secRole> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// With loadIncludes true, the call goes to the string GetBy with an empty includes string.
        /// That skips the user and company check done by the two-argument string overload.
        /// </summary>
        public secRole GetByKey(Guid guidRole)
        {
            return GetByKey(guidRole, true);
        }

        public secRole GetByKey(Guid guidRole, bool loadIncludes)
        {
            var predicate = LinqKit.PredicateBuilder.True<secRole>();
            // Dynamic LINQ text of the form GuidRole = Guid("<guid>"), where the Guid(...) call
            // turns the quoted text back into a Guid for the comparison.
            string filter = "GuidRole = Guid(\"" + guidRole.ToString() + "\")";

            var contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = filter;

            return GetBy(filter, loadIncludes, contextRequest).FirstOrDefault();
        }


        /// <summary>
        /// loadRelations false takes the two-argument overload, which may throw when restrictions
        /// apply and no user or company can be found. true goes straight to the core method with no
        /// includes.
        /// </summary>
        public List<secRole> GetBy(string strWhere, bool loadRelations, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(strWhere, contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Same branching as above, but each branch builds its own empty request, so the false
        /// branch pulls the user and company from the current context when restrictions apply.
        /// </summary>
        public List<secRole> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations)
                return GetBy(strWhere, new SOLLAVO.Core.My.ContextRequest());
            else
                return GetBy(strWhere, new SOLLAVO.Core.My.ContextRequest(), "");
        }

        /// <summary>
        /// Uses a typed predicate instead of filter text. Through GetBy(expression, includes) it
        /// gets the current user and company when restrictions apply. CanDeleteRole loads its
        /// collections this way.
        /// </summary>
        public secRole GetByKey(Guid guidRole, params Expression<Func<secRole, object>>[] includes)
        {
            string filter = "GuidRole = Guid(\"" + guidRole.ToString() + "\")";
            Expression<Func<secRole, bool>> predicate = p => p.GuidRole == guidRole;
            return GetBy(predicate, includes).FirstOrDefault();
        }

        public secRole GetByKey(Guid guidRole, string includes)
        {
            string filter = "GuidRole = Guid(\"" + guidRole.ToString() + "\")";
            return GetBy(filter, includes).FirstOrDefault();
        }

        /// <summary>
        /// Passes a null request, so the overload below builds one that carries the filter and
        /// usemode.
        /// </summary>
        public new secRole GetByKey(Guid guidRole, string usemode, string includes) {
            return GetByKey(guidRole, usemode, null, includes);
        }

        /// <summary>
        /// Get By Key with custom context
        /// </summary>
        /// <param name="guidRole"></param>
        /// <param name="usemode">
        /// use "simple" will review the Cache, use "full" force get from database
        /// </param>
        /// <param name="context"></param>
        /// <param name="includes"></param>
        /// <returns></returns>
        public new secRole GetByKey(Guid guidRole, string usemode, ContextRequest context, string includes)
        {
            string filter = "GuidRole = Guid(\"" + guidRole.ToString() + "\")";
            // A request is built only when none is given. A caller's request keeps its own
            // UseMode, ignoring usemode, and its own FilterExpressionString.
            if (context == null)
            {
                context = new SOLLAVO.Core.My.ContextRequest();
                context.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = filter;
                context.UseMode = usemode;
            }
            // A caller-supplied request must already have a CustomQuery, or this line throws.
            context.CustomQuery.IsByKey = true;
            return GetBy(filter, context, includes).FirstOrDefault();
        }


        /// <summary>
        /// Paging without ordering. The request it builds has no user or company.
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, int? pageSize, int? page)
        {
            return GetBy(predicate, pageSize, page, null, null);
        }



        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Each include expression is turned into text by IncludeToString, and the results are
        /// joined with commas placed only between items. Three expressions give "a,b,c". None, or a
        /// null array, give an empty string.
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, SOLLAVO.Core.My.ContextRequest contextRequest, params Expression<Func<secRole, object>>[] includes)
        {
            var sbIncludes = new StringBuilder();
            if (includes != null)
            {
                foreach (var x in includes)
                {
                    if (sbIncludes.Length > 0)
                        sbIncludes.Append(",");

                    sbIncludes.Append(SOLLAVO.Core.Linq.Utils.IncludeToString<secRole>(x));
                }
            }

            return GetBy(predicate, contextRequest, sbIncludes.ToString());
        }
        /// <summary>
        /// Unlike the overload below, this one never copies the user or company into the request,
        /// whatever the restriction flag is.
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, string includes)
        {
            SOLLAVO.Core.My.ContextRequest contextRequestCopy = new My.ContextRequest();
            contextRequestCopy.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            contextRequestCopy.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequestCopy, includes);
        }
        /// <summary>
        /// When restrictions apply, the user and company come from the current context, but the
        /// request's CurrentContext is not set, unlike GetBy(predicate).
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, params Expression<Func<secRole, object>>[] includes)
        {
            SOLLAVO.Core.My.ContextRequest contextRequestCopy = new My.ContextRequest();
            contextRequestCopy.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            if (!this.preventSecurityRestrictions)
            {
                contextRequestCopy.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequestCopy.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextRequestCopy.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequestCopy, includes);
        }

        public bool DisableCache { get; set; }

        /// <summary>
        /// Core expression read. A null predicate means all rows. The not-deleted condition is
        /// ANDed into defaultFilterPropertiesExp, and the plain predicate, the field name and the
        /// value false are passed as well, so the base receives the deleted rule both as an
        /// expression and by name.
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, My.ContextRequest contextRequest, string includes)
        {
            using (var context = new EFContext())
            {
                string entityKey = "secRole1";
                List<string> propertiesEntity = new List<string>();

                predicate = predicate ?? PredicateBuilder.True<secRole>();
                // IsDeleted is nullable, so rows with null or false pass and only true is
                // excluded.
                Expression<Func<secRole, bool>> defaultFilterPropertiesExp = predicate.And(p => p.IsDeleted != true || p.IsDeleted == null);
                string defaultFilterDeletedFieldName = "IsDeleted";
                bool defaultFilterDeletedValue = false;
                string defaultEntitySetName = null;
                Expression<Func<secRole, bool>> extraFilterExp = null;
                return base.GetBy(context, predicate, contextRequest, includes, entityKey, propertiesEntity, defaultEntitySetName, defaultFilterDeletedFieldName, defaultFilterDeletedValue, defaultFilterPropertiesExp, extraFilterExp);
            }
        }



        /// <summary>
        /// Core string read. It mirrors the expression version with the same deleted rule written
        /// as dynamic LINQ text, and builds its EFContext from the request.
        /// </summary>
        public List<secRole> GetBy(string predicateString, My.ContextRequest contextRequest, string includes)
        {
            using (var efContext = new EFContext(contextRequest))
            {
                string resultType = "";
                string entityKey = "secRole1";
                var propertiesEntity = new List<string>();

                string defaultFilterPropertiesString = "(IsDeleted != true OR IsDeleted = null)";
                string defaultFilterDeletedFieldName = "IsDeleted";
                bool defaultFilterDeletedValue = false;
                string defaultEntitySetName = null;
                string extraFilter = null;


                return base.GetBy(efContext, predicateString, contextRequest, includes, entityKey, propertiesEntity, defaultEntitySetName, defaultFilterDeletedFieldName, defaultFilterDeletedValue, defaultFilterPropertiesString, extraFilter, resultType);
            }
        }

        /// <summary>
        /// Runs a summary operation such as a sum through the base with the usual not-deleted text.
        /// fields is required, since null fails at the split.
        /// </summary>
        public secRole GetFromOperation(string function, string filterString, string usemode, string fields, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            using (var efContext = new EFContext(contextRequest))
            {
                string resultType = "";
                var propertiesEntity = new List<string>();

                const string defaultFilterPropertiesText = "(IsDeleted != true OR IsDeleted = null)";
                const string defaultOrderByField = "IsDeleted";
                const bool defaultFilterDeletedValue = false;
                string defaultFilterDeletedFieldName = null;
                string defaultEntitySetName = null;
                // The split keeps empty entries: "a,b" gives two names, and "a,,b" gives three
                // with an empty middle one.
                return GetSummaryOperation(efContext, new secRole(), function, filterString, usemode, defaultEntitySetName, defaultOrderByField, defaultFilterDeletedValue, defaultFilterPropertiesText, defaultFilterDeletedFieldName, resultType, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());
            }
        }




        /// <summary>
        /// Build Query Context SQL
        /// </summary>
        /// <param name="predicate"></param>
        /// <param name="filter"></param>
        /// <param name="efContext"></param>
        /// <param name="contextRequest"></param>
        /// <param name="method"></param>
        /// <param name="includesList"></param>
        protected override void QueryBuild(string predicate, Linq.Filter filter, DbContext efContext, My.ContextRequest contextRequest, string method, List<string> includesList)
        {
            // A caller that picked no properties gets every stored role column plus the parent
            // secRole1. GuidRole is not in this list; the block below adds it for getby and sum.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.RoleId);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.RoleName);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.LoweredRoleName);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.UpdatedDate);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.CreatedDate);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.ParentGuidRole);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.CreatedBy);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.UpdatedBy);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.RoleName_ES);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.RoleName_EN);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.Description);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.Description_EN);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.OwnerCompany);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.IsDeleted);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.IsHeritable);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.UrlStartForced);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.NameKey);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.Bytes);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.IsFullAccess);
	contextRequest.CustomQuery.SpecificProperties.Add(secRole.PropertyNames.secRole1);

            }
            

            // getby and sum always select the key, plus the root property of the sort so ordering
            // can use it. Example: OrderBy "secRole1.RoleName" adds "secRole1". A plain "RoleName"
            // is already present and is not added again.
            if (method == "getby" || method == "sum")
            {
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidRole"))
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidRole");

                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."), StringSplitOptions.None)[0];

                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                }
            }

            bool isFromUIGetForDetails = contextRequest.IsFromUI("secRoles", UIActions.GetForDetails, contextRequest);

            string filterComplete = predicate + filter.GetFilterComplete();



            // The projection is built only when the caller has not supplied SelectedFields.
            // InitialRoleName never becomes a selected field.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                //adding property names
                foreach (string specificProperty in contextRequest.CustomQuery.SpecificProperties)
                {
                    if (specificProperty != "InitialRoleName")
                    {
                        string linq = specificProperty;
                        switch (specificProperty)
                        {
                            // When secRole1 is explicitly included, the whole parent is projected.
                            // Otherwise it is replaced by a new secRole holding only the parent's
                            // GuidRole and RoleName, or null when the role has no parent.
                            case "secRole1":
                                if (includesList.Contains("secRole1"))
                                    linq = "it.secRole1 as secRole1";
                                else
                                    linq = "iif(it.secRole1 != null, new secRole(it.secRole1.GuidRole, it.secRole1.RoleName), null) as secRole1";
                                break;
                        }

                        contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() {Name = specificProperty, Linq = linq});
                    }

                    // A property already projected above is removed from includesList so the loop
                    // below does not add it a second time. This removal happens only when the
                    // projection is built here.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(specificProperty))
                            includesList.Remove(specificProperty);
                    }
                }
            }

            // Each remaining non-empty include becomes a field of the form "it.X as X". Example:
            // "secCompanyRoles" yields "it.secCompanyRoles as secCompanyRoles".
            if (method == "getby" || method == "sum")
            {
                //adding include property names
                foreach (string specificProperty in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = specificProperty, Linq = "it." + specificProperty + " as " + specificProperty });
                }
            }
        }


        /// <summary>
        /// loadRelations true loads this fixed set of nine related collections. false loads none
        /// and passes the request on unchanged.
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, bool loadRelations, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest, "secModules,secModules1,secRoleDataPermissions,secRoleModuleObjectPermissions,secRoleModulePermissions,secRoles1,secUserCompanies,secCompanyRoles,secModuleRoles");
        }

        /// <summary>
        /// Builds a request carrying only paging and sorting, with no user or company. A null page
        /// or pageSize is passed through as given.
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            return GetBy(predicate, new My.ContextRequest()
            {
                CustomQuery = new My.CustomQuery()
                {
                    Page = page,
                    PageSize = pageSize,
                    OrderBy = orderBy,
                    SortDirection = sortDirection
                }
            });
        }

        /// <summary>
        /// When restrictions apply, this overload sets CurrentContext as well as the user and
        /// company. The filter text is null here rather than empty.
        /// </summary>
        public List<secRole> GetBy(Expression<Func<secRole, bool>> predicate)
        {
            SOLLAVO.Core.My.ContextRequest contextRequestCopy = new My.ContextRequest();
            contextRequestCopy.CustomQuery = new My.CustomQuery();
            if (!this.preventSecurityRestrictions)
            {
                contextRequestCopy.CurrentContext = Context.CurrentContext;
                contextRequestCopy.User = Context.CurrentContext.User;
                contextRequestCopy.Company = Context.CurrentContext.Company;
            }
            contextRequestCopy.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequestCopy, "");
        }

        /// <summary>
        /// Get Specific Filter for class inherited by ObjectContext logic
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        protected override string GetSpecificFilter(string filter, My.ContextRequest contextRequest)
        {
            //which args will be showed by default
            string linqSearchArgsDefault = "";
            // Only the text after the first "|" is used as search text. "x|admin" searches
            // "admin", "x|a|b" searches only "a", and a filter with no "|" gives an empty result.
            var searchTextHidden = string.Empty;
            if(filter.Contains("|"))
                searchTextHidden = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];

            if (!string.IsNullOrEmpty(searchTextHidden))
            {
                var linqSearchArgs = new StringBuilder();

                // Backslashes are doubled before quotes are escaped, so the string literal stays
                // well formed. Example: ab"c becomes ab\"c. Escaping quotes first would make the
                // next step double the backslash it just added.
                string searchtextToLower = searchTextHidden.Replace("\\", "\\\\").Replace("\"", "\\\"");

                var searchTextFilter = new StringBuilder();
                // One OR clause per text column, plus the parent role's name through it.secRole1.
                // A role matches when any of them contains the search text.
                searchTextFilter.Append(string.Format("RoleName.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("LoweredRoleName.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("RoleName_ES.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("RoleName_EN.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("Description.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("Description_EN.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("UrlStartForced.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("NameKey.Contains(\"{0}\")", searchtextToLower));
                searchTextFilter.Append(" OR ");
                searchTextFilter.Append(string.Format("it.secRole1.RoleName.Contains(\"{0}\")", searchtextToLower));
                linqSearchArgsDefault = searchTextFilter.ToString();
            }

            return linqSearchArgsDefault;
        }

        public List<secRole> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }
        public List<secRole> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }
        /// <summary>
        /// Fills sorting, paging and extraParams into the request, then goes through the
        /// two-argument string overload, which runs its own user and company check.
        /// </summary>
        public List<secRole> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, My.ContextRequest context, params object[] extraParams)
        {
            // Without an order, results are sorted by UpdatedDate.
            if (string.IsNullOrEmpty(orderBy))
                orderBy = "UpdatedDate";

            // Only the exact text "desc" sorts descending. "DESC", "Desc" or anything else sorts
            // ascending.
            SortDirection orderDirection = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir) && orderDir == "desc")
                orderDirection = SortDirection.Descending;

            if (context == null)
                context = new ContextRequest();

            // A UseMode already on the request wins over the usemode argument.
            if (context.UseMode == null && usemode != null)
                context.UseMode = usemode;

            if (context.CustomQuery == null)
                context.CustomQuery = new My.CustomQuery();

            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = orderDirection;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // The check runs only when the request has no CurrentContext. It then needs a current
            // context with both a company and a user, and throws otherwise.
            if (!this.preventSecurityRestrictions)
            {
                if (context.CurrentContext == null)
                {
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

            return GetBy(filter, context);
        }



        /// <summary>
        /// The user and company are filled from the current context when either one is missing and
        /// restrictions apply. A supplied request must already have a CustomQuery, since the filter
        /// is written into it below.
        /// </summary>
        public List<secRole> GetBy(string strWhere, My.ContextRequest contextRequest)
        {
            strWhere.Replace("*extraFreeText*", "").Replace("()", "");

            // Only a missing request gets a new CustomQuery here.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                    contextRequest.CustomQuery = new My.CustomQuery();
            }

            if (!this.preventSecurityRestrictions)
            {
                // Reads Context.CurrentContext without a null check, so restricted reads need a
                // current context.
                if (contextRequest.User == null || contextRequest.Company == null)
                {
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

            // Overwrites any filter text already on the request with strWhere.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return GetBy(strWhere, contextRequest, "");
        }


        /// <summary>
        /// No user or company is added, whatever the restriction flag is, and the includes argument
        /// is null.
        /// </summary>
        public List<secRole> GetBy(string strWhere)
        {
            My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.CustomQuery = new My.CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, null);
        }


        public List<secRole> GetBy(string strWhere, string includes)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.CustomQuery = new My.CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, includes);
        }




        /// <summary>
        /// Create the specified entity
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public secRole Create(secRole entity)
        {
            // Uses the current context's user, company and CurrentContext, so OnCreating can check
            // whether the caller is a super admin.
            My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            contextRequest.CurrentContext = Context.CurrentContext;
            return Create(entity, contextRequest);
        }

        /// <summary>
        /// Create the specified entity
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        public secRole Create(secRole entity, My.ContextRequest contextRequest)
        {
            // PreventInterceptors on the request turns off both OnCreating and OnCreated. That
            // also skips the duplicate-name check and the defaults OnCreating fills in.
            bool preventInterceptors = false;
            if (contextRequest != null && contextRequest.PreventInterceptors)
                preventInterceptors = true;
                
            using (var context = new EFContext())
            {
                var selectKeyResult = new secRole();

                // Audit fields are stamped only when restrictions apply, and the request must then
                // be non-null. Dates keep any value the caller set; CreatedBy and UpdatedBy are
                // overwritten whenever the request has a user.
                if(!this.preventSecurityRestrictions){
			if (entity.CreatedDate == null)
				entity.CreatedDate = DateTime.Now.ToUniversalTime();

			if (contextRequest.User != null)
				entity.CreatedBy = contextRequest.User.GuidUser;

			if (entity.UpdatedDate == null)
				entity.UpdatedDate = DateTime.Now.ToUniversalTime();

			if (contextRequest.User != null)
				entity.UpdatedBy = contextRequest.User.GuidUser;

                }
						                
                BusinessRulesEventArgs<secRole> eArgs = null;
                // OnCreating may change the item or cancel the insert, so it runs before the key
                // is assigned and the values are copied.
                if (!preventInterceptors)
                {
                    eArgs = new BusinessRulesEventArgs<secRole>() { ContextRequest = contextRequest, Item = entity };
                    OnCreating(this, eArgs);
                }
                                
                // A cancelled create returns the caller's item unsaved and raises no OnCreated.
                if (eArgs != null && eArgs.Cancel)
                {
                    this.context = null;
                    return eArgs.Item; 
                }
                

                // A GuidRole the caller supplied is kept. Otherwise a sequential UUID is
                // generated.
                if (entity.GuidRole == Guid.Empty)
                    entity.GuidRole = UUID.NewSequential();

		// Copies the scalar values into a new object, which is the one added to the context.
		// Navigation objects such as secRole1 are not copied, so the parent link relies on
		// ParentGuidRole.
		selectKeyResult.GuidRole = entity.GuidRole; 	selectKeyResult.RoleId = entity.RoleId; 	selectKeyResult.RoleName = entity.RoleName; 	selectKeyResult.LoweredRoleName = entity.LoweredRoleName; 	selectKeyResult.UpdatedDate = entity.UpdatedDate; 	selectKeyResult.CreatedDate = entity.CreatedDate; 	selectKeyResult.GuidRole = entity.GuidRole; 	selectKeyResult.ParentGuidRole = entity.ParentGuidRole; 	selectKeyResult.CreatedBy = entity.CreatedBy; 	selectKeyResult.UpdatedBy = entity.UpdatedBy; 	selectKeyResult.RoleName_ES = entity.RoleName_ES; 	selectKeyResult.RoleName_EN = entity.RoleName_EN; 	selectKeyResult.Description = entity.Description; 	selectKeyResult.Description_EN = entity.Description_EN; 	selectKeyResult.OwnerCompany = entity.OwnerCompany; 	selectKeyResult.IsDeleted = entity.IsDeleted; 	selectKeyResult.IsHeritable = entity.IsHeritable; 	selectKeyResult.UrlStartForced = entity.UrlStartForced; 	selectKeyResult.NameKey = entity.NameKey; 	selectKeyResult.Bytes = entity.Bytes; 	selectKeyResult.IsFullAccess = entity.IsFullAccess; 
                context.secRoles.Add(selectKeyResult);
                // The copy is added to this context before the base Create receives the same
                // context together with the entity and app keys.
                Create(selectKeyResult, context, "secRole", "SOLLAVOCoreSecurity", contextRequest);

                // The request's flag is read again after the base Create, so a flag set during
                // that call also suppresses OnCreated.
                if (contextRequest != null && contextRequest.PreventInterceptors)
                    preventInterceptors = true;

                if (!preventInterceptors)
                {
                    // Reuses the OnCreating arguments when they exist, so OnCreated sees the same
                    // args object.
                    var createdArgs = eArgs ?? new BusinessRulesEventArgs<secRole>() { ContextRequest = contextRequest, Item = entity };
                    OnCreated(this, createdArgs);
                }

                // The caller's object, possibly changed by OnCreating, is returned, not the copy
                // that was added to the context.
                if (eArgs != null && eArgs.Item != null)
                    return eArgs.Item;
                else
                    return entity;
            }
        }


        /// <summary>
        /// Unlike the single Create, this does not set CurrentContext on the request.
        /// </summary>
        public void Create(List<secRole> entities)
        {
            My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            Create(entities, contextRequest);
        }

        /// <summary>
        /// Each item goes through the full single-item Create with its own context and hooks. An
        /// item cancelled as a duplicate is skipped without an error, and the others are still
        /// created.
        /// </summary>
        public void Create(List<secRole> entities, My.ContextRequest contextRequest)
        {

            foreach (var entity in entities)
                Create(entity, contextRequest);
        }

        public void CreateOrUpdateBulk(List<secRole> entities, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// actionKey "c" inserts, "u" updates, and anything else, such as "cu", inserts or updates.
        /// An empty list does nothing. These bulk writes raise none of the OnCreating, OnCreated or
        /// OnUpdated hooks and run no duplicate-name check.
        /// </summary>
        private void CreateOrUpdateBulk(List<secRole> entities, string actionKey, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                bool preventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                    preventInterceptors = true;

                foreach (var item in entities)
                {
                    if (item.GuidRole == Guid.Empty)
                        item.GuidRole = UUID.NewSequential();

                    if (!preventSecurityRestrictions)
                    {

                        // Creation fields are filled for every action except a pure update.
                        if (actionKey != "u")
                        {
                            if (item.CreatedDate == null)
                                item.CreatedDate = DateTime.Now.ToUniversalTime();

                            if (contextRequest.User != null)
                                item.CreatedBy = contextRequest.User.GuidUser;
                        }

                        if (item.UpdatedDate == null)
                            item.UpdatedDate = DateTime.Now.ToUniversalTime();

                        if (contextRequest.User != null)
                            item.UpdatedBy = contextRequest.User.GuidUser;
                    }

                    // A parent chosen through the secRole1 navigation is copied into the
                    // ParentGuidRole column, since the bulk operations write the entities' column
                    // values.
                    if (item.secRole1 != null)
                        item.ParentGuidRole = item.secRole1.GuidRole;
                }

                    // A single bulk call writes the whole list through EFCore.BulkExtensions
                    // rather than change tracking.
                    using (var context = new EFContext())
                    {
                        if (actionKey == "c")
                            context.BulkInsert(entities);
                        else if (actionKey == "u")
                            context.BulkUpdate(entities);
                        else
                            context.BulkInsertOrUpdate(entities);
                    }
            }
        }

        /// <summary>
        /// Insert-only bulk. Every GuidRole is filled before the insert.
        /// </summary>
        public void CreateBulk(List<secRole> entities, SOLLAVO.Core.My.ContextRequest contextRequest)
        {

            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        #region BulkInsert




        /// <summary>
        /// Updates only the named fields. With no request, nothing is stamped except UpdatedDate.
        /// </summary>
        public void UpdateAgile(secRole item, params string[] fields)
        {
            UpdateAgile(item, null, fields);
        }

        public void UpdateAgile(secRole item, SOLLAVO.Core.My.ContextRequest contextRequest, params string[] fields)
        {
            My.ContextRequest secContextRequestCopy = null;
            if (contextRequest != null)
                secContextRequestCopy = SOLLAVO.Core.My.Context.BuildContextRequestCopySafe(contextRequest);

            bool preventInterceptors = false;
            if (contextRequest?.PreventInterceptors == true)
                preventInterceptors = true;

            BusinessRulesEventArgs<secRole> eArgs = null;
            if (eArgs != null && eArgs.Cancel)
                return;
                        

            using (var context = new EFContext())
            {        
                
                // UpdatedDate is always overwritten, unlike the bulk paths, which keep an existing
                // value. When the copied request already limits SpecificProperties, UpdatedDate is
                // added so the new date is written too.
                item.UpdatedDate = DateTime.Now.ToUniversalTime();
                if (secContextRequestCopy != null)
                    if (secContextRequestCopy.CustomQuery?.SpecificProperties.Count() > 0)
                        if (!secContextRequestCopy.CustomQuery.SpecificProperties.Contains("UpdatedDate"))
                            secContextRequestCopy.CustomQuery.SpecificProperties.Add("UpdatedDate");

                // UpdatedBy is set and added to the properties only when the request has a user.
                if (contextRequest?.User != null)
                {
                    item.UpdatedBy = contextRequest.User.GuidUser;
                    if (secContextRequestCopy != null)
                        if (secContextRequestCopy.CustomQuery?.SpecificProperties.Count() > 0)
                            if (!secContextRequestCopy.CustomQuery.SpecificProperties.Contains("UpdatedBy"))
                                secContextRequestCopy.CustomQuery.SpecificProperties.Add("UpdatedBy");
                }


                // The base receives the copied request and the caller's field list. fields must
                // not be null, since ToList fails on null.
                base.UpdateAgile(item, context, secContextRequestCopy, fields.ToList());


            }
        }


        /// <summary>
        /// The fields become SpecificProperties on a new request that has no user, so UpdatedBy is
        /// not stamped on this path.
        /// </summary>
        public void UpdateBulk(List<secRole> items, params string[] fields)
        {

            SOLLAVO.Core.My.ContextRequest contextRequestCopy = new My.ContextRequest();
            contextRequestCopy.CustomQuery = new My.CustomQuery();
            foreach (var f in fields)
                contextRequestCopy.CustomQuery.SpecificProperties.Add(f);
            
            UpdateBulk(items, contextRequestCopy);
        }


        /// <summary>
        /// Delete collection of specified entities
        /// </summary>
        /// <param name="entities"></param>
        public void DeleteBulk(List<secRole> entities, SOLLAVO.Core.My.ContextRequest contextRequest = null)
        {
            
            // Deletes rows outright, with no soft delete and no OnDeleted. A stub holding only the
            // key is marked Deleted for each entity, and a single SaveChanges removes them all. A
            // list holding the same GuidRole twice fails when the second stub is attached, because
            // the context already tracks that key.
            using (var context = new EFContext())
            {
                foreach (var itemToDelete in entities)
                {
                    secRole itemTemp = new secRole() { GuidRole = itemToDelete.GuidRole };
                    context.Entry(itemTemp).State = EntityState.Deleted;
                }

                int numDeleted = context.SaveChanges();
                // A count mismatch is only logged; the call does not throw.
                if (numDeleted != entities.Count)
                {
                    EventLog.Error("Has been changed " + numDeleted + " items but the expected value is: " + entities.Count);
                }
            }

            
        }

        #endregion

        /// <summary>
        /// Stamps audit fields and the parent key, then updates the whole list in one bulk call. An
        /// empty list does nothing, and the request must be non-null when restrictions apply.
        /// </summary>
        public void UpdateBulk(List<secRole> items, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            if (items.Count() > 0)
            {
                foreach (var item in items)
                {
                    if (!preventSecurityRestrictions)
                    {

                        // UpdatedDate is set only when it is null, so an item read from the
                        // database keeps its old date unless the caller changes it first, as
                        // UnDelete does.
                        if (item.UpdatedDate == null)
                            item.UpdatedDate = DateTime.Now.ToUniversalTime();

                        if (contextRequest.User != null)
                            item.UpdatedBy = contextRequest.User.GuidUser;
                    }

                    if (item.secRole1 != null)
                        item.ParentGuidRole = item.secRole1.GuidRole;
                }


                using (var context = new EFContext())
                {
                    context.BulkUpdate(items);
                }
            }
        }
        /// <summary>
        /// Update the specified entity into database
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public secRole Update(secRole entity)
        {
            // Takes the user and company from the current context.
            My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

        /// <summary>
        /// Update the specified entity into database
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public secRole Update(secRole entity, My.ContextRequest contextRequest)
        {
            // A null request is replaced by one built from the current context.
            if (contextRequest == null)
            {
                contextRequest = new My.ContextRequest();
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }

            secRole result = null;
            using (var context = new EFContext())
            {
                BusinessRulesEventArgs<secRole> eArgs = null;
                bool preventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                    preventInterceptors = true;

                if (eArgs != null && eArgs.Cancel)
                    return eArgs.Item;


                My.ContextRequest contextRequestCopy = new My.ContextRequest();
                contextRequestCopy = contextRequest.CopySafe();
                contextRequestCopy.CustomQuery.IncludeDeleted = true;
                contextRequestCopy.CustomQuery.IncludeAllCompanies = true;
                contextRequestCopy.PreventInterceptors = true;
                var variable = new secRolesBR(true);

                
                // Loads the tracked row by key. The role must exist, since a missing row leaves
                // entity_temp null and the Entry call below then throws.
                secRole entity_temp = context.secRoles.FirstOrDefault(p => p.GuidRole == entity.GuidRole);
                // Copies the caller's scalar values onto the tracked row. EF Core marks only the
                // values that differ as modified, and navigation properties are not copied.
                context.Entry(entity_temp).CurrentValues.SetValues(entity);
                entity_temp.UpdatedDate = DateTime.Now.ToUniversalTime();
                // The modified flags are then cleared for CreatedDate, CreatedBy, IsDeleted and
                // Bytes, so Update never writes them. Example: sending IsDeleted=true through
                // Update does not delete the role; that goes through Delete.
                if (contextRequest.User != null)
                    entity_temp.UpdatedBy = contextRequest.User.GuidUser;                context.Entry(entity_temp).Property(x => x.CreatedDate).IsModified = false; 				context.Entry(entity_temp).Property(x => x.CreatedBy).IsModified = false; 				context.Entry(entity_temp).Property(x => x.IsDeleted).IsModified = false; 				context.Entry(entity_temp).Property(x => x.Bytes).IsModified = false; 
                context.SaveChanges();
                // The caller's object is returned, so the UpdatedDate and UpdatedBy stamped on the
                // tracked row are not on the result.
                result = entity;

                
                // Only an after-update event exists here; no hook runs before the save, and
                // nothing can cancel an update.
                if (!preventInterceptors)
                {
                    var updatedArgs = new BusinessRulesEventArgs<secRole>() { ContextRequest = contextRequest, Item = result };
                    OnUpdated(this, updatedArgs);
                }
                

                return result;
            }
            
        }

        /// <summary>
        /// Save never updates: it always goes through Create, so an existing GuidRole leads to an
        /// insert attempt.
        /// </summary>
        public secRole Save(secRole entity)
        {
            return Create(entity);
        }

        /// <summary>
        /// Returns the number of entities passed in, including any that OnCreating cancelled. Three
        /// items with one duplicate still return 3.
        /// </summary>
        public int Save(List<secRole> entities)
        {
            Create(entities);
            return entities.Count();
        }
        /// <summary>
        /// Delete the specified entity
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(secRole entity)
        {
            // Passes a null request, so the per-item OnDeleted sends no integration event.
            Delete(entity,null);
        }

        /// <summary>
        /// Delete the specified entity
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(secRole entity, My.ContextRequest contextRequest)
        {
            List<secRole> items = new List<secRole>();
            items.Add(entity);
            Delete(items, contextRequest);
        }

        /// <summary>
        /// The rows to delete come from a string query on a fresh instance, with guids passed as
        /// extraParams.
        /// </summary>
        public void Delete(string query, Guid[] guids, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            secRolesBR br = new secRolesBR();
            List<secRole> items = br.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(items, contextRequest);
        }
        
        /// <summary>
        /// Delete the specified entity
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(secRole entity, My.ContextRequest contextRequest, BusinessRulesEventArgs<secRole> eArgs = null)
        {
            // Removes or flags one role, then raises OnDeleted for it unless the shared args say
            // PreventPartialPropagate.
            using (var context = new EFContext())
            {
                BusinessRulesEventArgs<secRole> childIntecerptorArgs = null;
                     
                List<secRole> _items = new List<secRole>();
                _items.Add(entity);

                // When the list Delete shares its args, Item is pointed at the current entity, so
                // after the loop it holds the last one processed.
                if (eArgs == null || eArgs.PreventPartialPropagate == false)
                {
                    if (eArgs != null)
                        eArgs.Item = entity;
                }


                if (childIntecerptorArgs != null && childIntecerptorArgs.Cancel)
                {
                    this.context = null;
                    return;
                }


                // The decision uses the IsDeleted value on the object passed in, not the database
                // value. A role not yet flagged is soft-deleted; deleting an object that already
                // has IsDeleted=true removes its row.
                bool physicalDelete = true;

                if (entity.IsDeleted != null)
                    if (entity.IsDeleted == true)
                        physicalDelete = false;
                
                if(physicalDelete)
                {


                    entity.IsDeleted = true;
                    if (contextRequest != null && contextRequest.User != null)
                        entity.UpdatedBy = contextRequest.User.GuidUser;
                    entity.UpdatedDate = DateTime.UtcNow;

                    // This sets the flag on the caller's own request object, so it stays set for
                    // the rest of a list delete and after this call returns.
                    if (contextRequest != null)
                        contextRequest.PreventInterceptors = true;
		    // Only the three soft-delete columns are written.
		    UpdateAgile(entity, contextRequest, "IsDeleted", "UpdatedBy", "UpdatedDate");

                }
                else
                {
                    // Setting the state attaches the passed object to this fresh context and marks
                    // it for deletion, so only its key needs to match a row.
                    context.Entry(entity).State = EntityState.Deleted;
                    context.SaveChanges();
                } 
 



                // Fires per item. The list Delete additionally raises OnDeleted once for the whole
                // list afterwards.
                if (eArgs == null || eArgs.PreventPartialPropagate == false)
                {
                    if (childIntecerptorArgs == null)
                    childIntecerptorArgs = new BusinessRulesEventArgs<secRole>() { ContextRequest = contextRequest, Item = entity, Items = null };

                    OnDeleted(this, childIntecerptorArgs);
                }
            }
        }

        /// <summary>
        /// Restores soft-deleted roles. The request must be non-null with a CustomQuery, since
        /// IncludeDeleted is set on it so flagged rows can be found.
        /// </summary>
        public void UnDelete(string query, Guid[] guids, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            secRolesBR br = new secRolesBR(true);
            contextRequest.CustomQuery.IncludeDeleted = true;
            List<secRole> items = br.GetBy(query, null, null, null, null, null, contextRequest, guids);
            foreach (var xItem in items)
            {
                // Clears the flag and stamps the update, setting UpdatedDate before UpdateBulk,
                // which keeps a non-null date.
                xItem.IsDeleted = false;
                if (contextRequest != null && contextRequest.User != null)
                    xItem.UpdatedBy = contextRequest.User.GuidUser;
                xItem.UpdatedDate = DateTime.UtcNow;
            }

            // Goes through the bulk update path, so no update or delete hooks run.
            UpdateBulk(items, "IsDeleted", "UpdatedBy", "UpdatedDate");
        }


        /// <summary>
        /// Deletes each entity through the single-item Delete with one shared args object, whose
        /// Item is set only when the list has exactly one entity.
        /// </summary>
        public void Delete(List<secRole> entities, My.ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<secRole> childIntecerptorArgs = null;
             
            if (childIntecerptorArgs != null && childIntecerptorArgs.Cancel)
            {
                this.context = null;
                return;
            }

            BusinessRulesEventArgs<secRole> eArgs = new BusinessRulesEventArgs<secRole>();
            if (childIntecerptorArgs != null)
                eArgs = childIntecerptorArgs;
            else
                eArgs = new BusinessRulesEventArgs<secRole>() { ContextRequest = contextRequest, Item = entities.Count == 1 ? entities[0]:null, Items = entities };

            // Each item is deleted on its own, and an exception is logged before the loop moves
            // on, so a list can end up partly deleted.
            foreach (secRole item in entities)
            {
                try
                {
                    
                    Delete(item, contextRequest, eArgs);

                }
                catch (Exception exc) { EventLog.Error(exc); }

            }

            // OnDeleted fires once per item inside the loop and once more here for the whole list,
            // with CountResult set to the requested count, not the number that succeeded; the list
            // call has no single Item, so it sends no integration event.
            if (childIntecerptorArgs == null)
                childIntecerptorArgs = new BusinessRulesEventArgs<secRole>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };


            OnDeleted(this, childIntecerptorArgs);
        }


        /// <summary>
        /// Return the count of predicate
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int GetCount(Expression<Func<secRole, bool>> predicate)
        {
            My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Return the count of predicate
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int GetCount(Expression<Func<secRole, bool>> predicate, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Counts directly on the table and does not go through the base pipeline. Only the
            // soft-delete rule applies; the getting and counting hooks and the company filters do
            // not.
            using (var context = new EFContext())
            {
                predicate = predicate ?? PredicateBuilder.True<secRole>(); 
                predicate = predicate.And(p => p.IsDeleted != true || p.IsDeleted == null);
                
                // AsExpandable lets EF Core translate the predicate combined by LinqKit's And.
                var set = context.secRoles.AsExpandable();
                return set.Count(predicate);
            }
        }

        /// <summary>
        /// Passes a null usemode.
        /// </summary>
        public int GetCount(string predicate, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }

        /// <summary>
        /// Return the count of predicate
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int GetCount(string predicate)
        {
            My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Return the count of predicate
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int GetCount(string predicate, string usemode)
        {
            My.ContextRequest contextRequest = new My.ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, usemode, contextRequest);
        }


        /// <summary>
        /// Counts through the base with the same not-deleted text used by the string GetBy.
        /// </summary>
        public int GetCount(string predicate, string usemode, My.ContextRequest contextRequest)
        {
            using (var context = new EFContext())
            {
                string sourceKey = "";
                List<string> listIncludes = new List<string>();

                const string defaultFilterPropertiesText = "(IsDeleted != true OR IsDeleted = null)";
                const string defaultFilterDeletedFieldName = "IsDeleted";
                const bool defaultFilterDeletedValue = false;
                string defaultEntitySetName = null;
                string extraFilter = null;
                
                return GetCount(context, predicate, usemode, contextRequest, listIncludes, defaultEntitySetName, defaultFilterDeletedFieldName, defaultFilterDeletedValue, defaultFilterPropertiesText, extraFilter, sourceKey);
            }
        }

        /// <summary>
        /// Return the count of all items
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            // Counts every role that is not soft-deleted through the expression path.
            return GetCount((Expression<Func<secRole, bool>>)(p => true));
        }

        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, My.ContextRequest contextRequest)
        {
            // The selected roles come from the string GetBy, with ids passed as extraParams.
            List<secRole> items = GetBy(query, null, null, null, null, null, contextRequest, ids); 

            // The calling module is looked up from the "area" route or query value. Its namespace
            // is used when creating linked items below.
            var moduleCaller = Caching.SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (var item in items)
            {
                Guid? relationGuidValue = null;

                // An empty relationValue means clearing the link in the plain form below.
                if (!string.IsNullOrEmpty(relationValue))
                    relationGuidValue = Guid.Parse(relationValue);


                // Dotted form "Nav.Prop|Setter": a new element of the collection Nav is created
                // with Prop set to this role's key and Setter set to relationValue. A relation
                // with a dot but no "|" fails at the split index, and this form needs a
                // relationValue that parses as a Guid.
                if (relation.Contains("."))
                {
                    var relationPieces = relation.Split(char.Parse("|"), StringSplitOptions.None);
                    var relationInitPieces = relationPieces[0].Split(char.Parse("."), StringSplitOptions.None);
                    var navigationPropertyName = relationInitPieces[0];
                    var propertyName = relationInitPieces[1];
                    var setterPropertyName = relationPieces[1];
                    // The element type of the collection property is what gets instantiated.
                    var navigationPropertyType = Utils.GetTypeFromList(item.GetType().GetProperty(navigationPropertyName));
                    var navinavigationPropertyValue = Activator.CreateInstance(navigationPropertyType);
                    var propertyInfo = navinavigationPropertyValue.GetType().GetProperty(propertyName);
                    var enInfoFrom = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(navigationPropertyType);
                    var propertySetterInfo = navinavigationPropertyValue.GetType().GetProperty(setterPropertyName);

                    if (propertyInfo != null && enInfoFrom != null && propertySetterInfo != null)
                    {
                        //set what is liked from id (maybe is a guid type value?: this valueType is not important because the setter is preconfigured
                        var enInfoFromItem = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
                        // The role's own key is found through the PropertyKeyName of its
                        // EntityInfoAttribute.
                        var fromId = item.GetType().GetProperty(enInfoFromItem.PropertyKeyName).GetValue(item);
                        if (fromId != null)
                            propertyInfo.SetValue(navinavigationPropertyValue, fromId);

                        propertySetterInfo.SetValue(navinavigationPropertyValue, Guid.Parse(relationValue));
                        // The new object's type must declare static EntityName and EntitySetName
                        // fields, which name the target when the item is created through the
                        // integration.
                        var contractName = navinavigationPropertyValue.GetType().GetField("EntityName").GetValue(null);
                        var entitySetName = navinavigationPropertyValue.GetType().GetField("EntitySetName").GetValue(null);
                        Apps.Integration.CreateItemFromApp(contractName.ToString(), entitySetName.ToString(), moduleCaller.ModuleNamespace, navinavigationPropertyValue, contextRequest);
                    }
                }
                else{
                    // Plain form: the navigation is replaced by a new object holding only its key,
                    // or set to null when relationValue was empty. The role is then saved with
                    // Update.
                    var navPropType = item.GetType().GetProperty(relation);
                    var guidNameAttrPropTypePropertyKeyName = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(navPropType.PropertyType);
                    if (guidNameAttrPropTypePropertyKeyName != null) {
                        var instance = Activator.CreateInstance(navPropType.PropertyType);
                        if (relationGuidValue.HasValue)
                        {
                            navPropType.PropertyType.GetProperty(guidNameAttrPropTypePropertyKeyName.PropertyKeyName).SetValue(instance, relationGuidValue);
                            item.GetType().GetProperty(relation).SetValue(item, instance);
                        }
                        else
                        {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }
                        // Runs only when the navigation type carries an EntityInfoAttribute.
                        // Otherwise the item is left unchanged.
                        this.Update(item, contextRequest);
                    }
                }
            }
        }
        
        /// <summary>
        /// Collects a user's roles from memberships that have a company, role and module. Each role
        /// appears once, in first-seen order; two memberships with the same role in different
        /// companies give one entry.
        /// </summary>
        public List<secRole> GetRolesByUser(Guid guidUser)
        {
            List<secRole> roles = new List<secRole>();

            foreach (secUserCompany companyUser in secUserCompaniesBR.Instance.GetBy(p => p.GuidUser == guidUser && p.secCompany != null && p.secRole != null && p.secModule != null))
            {

                // Duplicates are compared by GuidRole, not by object reference.
                if (!roles.Exists(p => p.GuidRole == companyUser.secRole.GuidRole))
                    roles.Add(companyUser.secRole);
            }
            return roles;
        }
        
        /// <summary>
        /// Same de-duplication, limited to one company and one module key.
        /// </summary>
        public List<secRole> GetRolesByUser(Guid guidUser, Guid guidCompany, string moduleKey)
        {
            List<secRole> roles = new List<secRole>();
            List<secUserCompany> companyUsers = new List<secUserCompany>();

            // For the security module, memberships under the legacy "VelvoBexFrameworkSecurity"
            // key also count.
            if (moduleKey == "SOLLAVOCoreSecurity")
                companyUsers = secUserCompaniesBR.Instance.GetBy(p => p.GuidUser == guidUser && p.GuidCompany == guidCompany && p.secRole != null && (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity"));
            else
                companyUsers = secUserCompaniesBR.Instance.GetBy(p => p.GuidUser == guidUser && p.GuidCompany == guidCompany && p.secRole != null && p.secModule.ModuleKey == moduleKey);


            foreach (secUserCompany companyUser in companyUsers)
            {

                if (!roles.Exists(p => p.GuidRole == companyUser.secRole.GuidRole))
                    roles.Add(companyUser.secRole);
            }
            return roles;
        }
        
        /// <summary>
        /// Compares names ignoring case, and soft-deleted roles do not count. A child company also
        /// clashes with its parent's heritable roles. Example: parent P has heritable "Sales", so
        /// "sales" is unavailable for child C; if "Sales" is not heritable, it is available.
        /// contextRequest.Company must not be null.
        /// </summary>
        public bool IsRoleNameAvailable(string roleName, My.ContextRequest contextRequest)
        {
            bool retorno = true;
            string roleNameLower = roleName.ToLower();
            List<secRole> roles = new List<secRole>();
            int existRoles = 0;
            // A company with a parent checks both its own roles and the parent's heritable ones.
            // Otherwise only its own roles are checked.
            if (contextRequest.Company.Parent != null)
                existRoles = secRolesBR.Instance.GetCount(p => p.RoleName.ToLower() == roleNameLower && (p.OwnerCompany == contextRequest.Company.GuidCompany || (p.IsHeritable == true && p.OwnerCompany == contextRequest.Company.Parent.GuidCompany)));
            else
                existRoles = secRolesBR.Instance.GetCount(p => p.RoleName.ToLower() == roleNameLower && p.OwnerCompany == contextRequest.Company.GuidCompany);


            if (existRoles > 0)
                retorno = false;

            return retorno;
        }


        /// <summary>
        /// Counts a user's memberships whose role has a forced start URL, among those with a
        /// company, role and module present.
        /// </summary>
        public int QtyRolesWithStartUrlForced(Guid guidUser)
        {
            return secUserCompaniesBR.Instance.GetCount(p => p.GuidUser == guidUser && p.secCompany != null && p.secRole != null && p.secRole.UrlStartForced != null && p.secModule != null);
        }

        private void OnGettingAndCounting(object sender, BusinessRulesEventArgs<secRole> e)
        {

            //if the filter comes from app by adding appFilter predicate
            if(e.ContextRequest.IsApiRequest && e.ContextRequest.UseMode== "roles-admin-app") 
            { 
                string appFilter = null;
		if (e.ContextRequest.Company.Parent != null)
			appFilter = string.Format("({0} = Guid(\"{1}\") OR ({2} = Guid(\"{3}\") AND  IsHeritable = true) OR it.{4}.Any(GuidCompany = Guid(\"{5}\")) )", secRole.PropertyNames.OwnerCompany, e.ContextRequest.Company.GuidCompany, secRole.PropertyNames.OwnerCompany, e.ContextRequest.Company.Parent.GuidCompany, secRole.PropertyNames.secCompanyRoles, e.ContextRequest.Company.GuidCompany);
		else
			appFilter = string.Format("({0} = Guid(\"{1}\") OR it.{2}.Any(GuidCompany = Guid(\"{3}\")) )", secRole.PropertyNames.OwnerCompany, e.ContextRequest.Company.GuidCompany, secRole.PropertyNames.secCompanyRoles, e.ContextRequest.Company.GuidCompany);

                e.Filter.AppendFilter(appFilter);
            }


            // Same company rule as above, with three fixed roles, identified by GuidRole, always
            // visible as well.
            if (e.ContextRequest.IsApiRequest && e.ContextRequest.UseMode == "roles-admin-app-for-use")
            {
                string fixedRoles = "(" +secRole.PropertyNames.GuidRole+" = Guid(\"fd385e50-e344-4260-98d8-44e99bef5cec\") OR " + secRole.PropertyNames.GuidRole + " = Guid(\"218F3B32-0B62-42E4-B64E-ABC088824846\") OR " + secRole.PropertyNames.GuidRole + " = Guid(\"B673302A-92AD-4380-B0A5-3CB5B909994F\"))";
                string appFilter = null;
		if (e.ContextRequest.Company.Parent != null)
			appFilter = string.Format("{0} OR ({1} = Guid(\"{2}\") OR ({3} = Guid(\"{4}\") AND  IsHeritable = true) OR it.{5}.Any(GuidCompany = Guid(\"{6}\")) )", 
				fixedRoles, secRole.PropertyNames.OwnerCompany, e.ContextRequest.Company.GuidCompany, 
				secRole.PropertyNames.OwnerCompany, e.ContextRequest.Company.Parent.GuidCompany, 
			secRole.PropertyNames.secCompanyRoles, e.ContextRequest.Company.GuidCompany);
		else
			appFilter = string.Format("{0} OR ({1} = Guid(\"{2}\") OR it.{3}.Any(GuidCompany = Guid(\"{4}\")) )", fixedRoles, secRole.PropertyNames.OwnerCompany, e.ContextRequest.Company.GuidCompany,
secRole.PropertyNames.secCompanyRoles, e.ContextRequest.Company.GuidCompany);
                e.Filter.AppendFilter(appFilter);
            }


            // A super admin's get or count runs without security restrictions; the decision holds
            // for this query only, so the shared instance keeps the flag its constructor set.
            if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.IsSuperAdmin())
            {
                preventSecurityForQuery = true;
            }
            else
            {
                preventSecurityForQuery = false;
            }


        }

        public List<secRole> GetChildRolesByRole(Guid idRole)
        {
            return null;
        }


        /// <summary>
        /// Reloads the role with three collections and returns true only when it has no company
        /// links, no module permissions and no user memberships. The role must be found by
        /// GetByKey, or the checks below throw.
        /// </summary>
        public bool CanDeleteRole(secRole rol)
        {
            bool retorno = false;

            rol = GetByKey(rol.GuidRole, r => r.secCompanyRoles, r => r.secRoleModulePermissions, r => r.secUserCompanies);

            // All three collections must be empty; any single link blocks deletion.
            if (rol.secCompanyRoles.Count == 0 && rol.secRoleModulePermissions.Count == 0 && rol.secUserCompanies.Count == 0)
            {
                retorno = true;
            }
            return retorno;
        }

        private void GetAllChildRoles(Guid idRole, ref List<secRole> _roles, ref List<secRole> childRoles)
        {
            List<secRole> _childRoles = null;

            _childRoles = GetChildRoles(idRole, ref _roles);

            if (_childRoles != null)
            {
                childRoles.AddRange(_childRoles);
                foreach (var item in _childRoles)
                {
                    GetAllChildRoles(item.GuidRole, ref _roles, ref childRoles);
                }
            }
        }
        private List<secRole> GetChildRoles(Guid idRoleParent, ref List<secRole> _roles)
        {

            return _roles.FindAll(itemFind => itemFind.secRole1.GuidRole == idRoleParent);

        }


        public List<secRole> GetChildRolesByRole(SOLLAVO.Core.Security.BusinessObjects.secRole role)
        {
            return GetChildRolesByRole(role.GuidRole);
        }

        /// <summary>
        /// The super admin role is created with a fixed RoleId, by which it is found later.
        /// </summary>
        public static void CreateRoleSuperAdmin()
        {
            // Only the name and the fixed RoleId are set. Create fills the rest from the current
            // context, and OnCreating may set the owner company or cancel on a duplicate name.
            secRole superAdmin = new secRole();
            superAdmin.RoleName = "Super Administrators";

            superAdmin.RoleId = Guid.Parse("{6AA7BD23-F165-4487-A217-82DA05879C26}");

            var rolesBR = new secRolesBR();
            rolesBR.Create(superAdmin);
        }
        /// <summary>
        /// Looks the role up by its fixed RoleId through the expression GetBy, so soft-deleted
        /// copies are not found.
        /// </summary>
        public static bool ExistRoleSuperAdmin()
        {
            bool retorno = false;
            secRolesBR rolesBR = new secRolesBR();
            Guid roleId = Guid.Parse("{6AA7BD23-F165-4487-A217-82DA05879C26}");
            var roles = rolesBR.GetBy(p => p.RoleId == roleId);
            if (roles != null && roles.Count > 0)
                retorno = true;

            return retorno;
        }
        /// <summary>
        /// Creates the role when it is missing, then reads it again by RoleId. The result is null
        /// when the create was cancelled, for example when a role with the same name already exists
        /// for the same owner under another RoleId.
        /// </summary>
        public static secRole GetRoleSuperAdmin()
        {
            // Each call to this method may issue up to three queries: the existence check, the
            // create and the final read.
            if (!ExistRoleSuperAdmin())
                CreateRoleSuperAdmin();

            secRolesBR rolesBR = new secRolesBR();
            Guid roleId = Guid.Parse("{6AA7BD23-F165-4487-A217-82DA05879C26}");
            secRole retorno = null;
            var roles = rolesBR.GetBy(p => p.RoleId == roleId);
            if (roles != null && roles.Count > 0)
                retorno = roles[0];

            return retorno;
        }

        #region Private members

        #endregion

        #region Public members
        /// <summary>
        /// Add user to role
        /// </summary>
        /// <param name="company"></param>
        /// <param name="user"></param>
        /// <param name="role"></param>
        public void AddUserToRole(secCompany company, secUser user, secRole role)
        {
            // The membership is linked through navigation objects rather than key values, and
            // created through the shared user-company rules instance.
            secUserCompany secUserCompany = new secUserCompany();
            secUserCompany.secCompany = company;
            secUserCompany.secUser = user;
            secUserCompany.secRole = role;

            secUserCompaniesBR.Instance.Create(secUserCompany);
        }

        /// <summary>
        /// Get permissions
        /// </summary>
        /// <param name="idModule"></param>
        /// <returns></returns>
        public List<vRoleModulePermissionInfo> GetPermissions(Guid idModule)
        {
            // The module must exist, or reading its permissions throws.
            List<vRoleModulePermissionInfo> lista = new List<vRoleModulePermissionInfo>();

            secModule module = secModulesBR.Instance.GetBy(p => p.GuidModule == idModule, x => x.secRoleModulePermissions).FirstOrDefault();
            foreach (secRoleModulePermission item in module.secRoleModulePermissions)
            {
                // A permission with IsAllowed null is reported as not allowed.
                lista.Add(new vRoleModulePermissionInfo() { IdModule = module.GuidModule, ModuleKey = module.ModuleKey, IdPermission = item.secPermission.GuidPermission, PathModule = module.PathModule, PermissionKey = item.secPermission.PermissionKey, PermissionName = item.secPermission.Name, IdRole = item.secRole.GuidRole, IsAllowed = (item.IsAllowed != null) ? item.IsAllowed.Value : false, Name = item.secPermission.Name, RoleName = item.secRole.RoleName });
            }

            return lista;
        }
        #endregion

        
        #region Public Members

        /// <summary>
        /// Returns users with no memberships, or with any membership in a role other than idRole. A
        /// user in roles R and S is returned for R, because the S membership matches.
        /// </summary>
        public List<secUser> GetUsersOutRole(Guid idRole)
        {
            return secUsersBR.Instance.GetBy(p => p.secUserCompanies.Any(x => x.secRole.GuidRole != idRole) || p.secUserCompanies.Count == 0);
        }

        /// <summary>
        /// Lifts restrictions for this one read, then sets the flag to false afterwards.
        /// </summary>
        internal List<secRole> GetRolesFromUserId(Guid idUser, secCompany company)
        {
            preventSecurityRestrictions = true;
            List<secRole> result = GetBy(p => p.secUserCompanies.Any(x => x.secUser.GuidUser == idUser && x.secCompany.GuidCompany == company.GuidCompany));
            preventSecurityRestrictions = false;
            return result;
        }

        #endregion

        /// <summary>
        /// Get a specific role name for user and company
        /// </summary>
        /// <param name="company"></param>
        /// <param name="user"></param>
        /// <param name="rolename"></param>
        /// <returns></returns>
        internal secRole GetByUser(secCompany company, secUser user, string rolename)
        {
            secRole role = null;

            // Cached per company, role name and user. Example: "admin" for user G gives the key
            // "company-user-role-admin-G".
            string roleKey = "company-user-role-" + rolename+ "-"+user.GuidUser.ToString();
            if (Caching.ExistInCompany(roleKey, company.GuidCompany))
            {
                return (secRole)Caching.GetFromCompany(roleKey, company.GuidCompany);
            }

            using (EFContext context = new EFContext())
            {
                // rolename is compared with the lowered RoleName, so it must be passed in lower
                // case: "Admin" never matches. Soft-deleted memberships are ignored.
                var userCompany = context.secUserCompanies.Where(p => p.secUser.GuidUser == user.GuidUser && p.secCompany.GuidCompany == company.GuidCompany && p.secRole.RoleName.ToLower() == rolename && (p.IsDeleted == false || p.IsDeleted == null)).FirstOrDefault();
                if (userCompany != null)
                {
                    // Only a found role is cached, and only as a stub holding GuidRole, so a miss
                    // is not cached and repeated misses query again.
                    if (userCompany.GuidRole != null)
                    {
                        role = new secRole { GuidRole = userCompany.GuidRole.Value };
                        Caching.SetToCompany(role, roleKey, company.GuidCompany);
                    }
                        
                }
            }

            return role;
        }
    }
}
