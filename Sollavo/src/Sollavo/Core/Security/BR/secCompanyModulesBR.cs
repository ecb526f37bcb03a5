/*
 * Business rules for secCompanyModule rows, built on BRBase and EF Core. Reads come in through
 * many GetBy, GetByKey and GetCount overloads. These fill a ContextRequest with paging, ordering
 * and, unless preventSecurityRestrictions is set, the ambient user and company. They then funnel
 * into two core GetBy methods, one for expressions and one for dynamic-LINQ strings, which add a
 * soft-delete condition and compulsory includes before calling the base; QueryBuild and
 * GetSpecificFilter shape the projection and the free-text filter. Writes open a short-lived
 * EFContext per call, and Update can clear domain cache keys afterwards. Delete soft-deletes a row
 * first and physically removes it only when it is already flagged IsDeleted.
 */
#region Auto Generated Code
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using SOLLAVO.Core;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Utilities;
using System.Reflection;
using System.Xml.Serialization;
using LinqKit;
using System.Diagnostics.Contracts;
using SOLLAVO.Core.Apps;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.Web;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Common.Entities.Metadata;
using EFCore.BulkExtensions;

namespace SOLLAVO.Core.Security.BR
{
	/// <summary>
	/// Holds one mutable static instance plus per-instance state. That state is a context created
	/// in each constructor and the security flag inherited from BRBase. The flag decides whether
	/// reads stamp the ambient user and company and whether writes default the timestamp columns.
	/// </summary>
	public class secCompanyModulesBR : BRBase<secCompanyModule>
	{
		/// <summary>
		/// Backing field for Instance, created on first read and then kept. Because that instance
		/// carries state (its flags and context field), a setting changed on it is seen by every
		/// caller of Instance.
		/// </summary>
		private static secCompanyModulesBR singlenton;
        /// <summary>
        /// Each constructor creates one EFContext here. The data methods below declare local
        /// EFContext variables that shadow this name, so their queries do not go through this
        /// field.
        /// </summary>
        private EFContext context;


        #region Internal Events

        /// <summary>
        /// Runs from Update after SaveChanges unless the request sets PreventInterceptors. It drops
        /// three global cache entries keyed on the custom domain. For example, CustomDomain "shop"
        /// with company key G gives "is-domain-company-shop", "domain-company-shop" and
        /// "domain-company-shop" followed directly by G in its default hyphenated form. Nothing is
        /// removed when the domain is empty or when the item arrives without its secCompany object
        /// loaded, because the third key needs that company's GuidCompany.
        /// </summary>
        private void OnUpdated(object sender, BusinessRulesEventArgs<secCompanyModule> e)
        {
            if (!string.IsNullOrEmpty(e.Item.CustomDomain) && e.Item.secCompany != null)
            {
                //clean cache
                Cache.Caching.RemoveInGlobal("is-domain-company-" + e.Item.CustomDomain);
                Cache.Caching.RemoveInGlobal("domain-company-" + e.Item.CustomDomain);
                Cache.Caching.RemoveInGlobal("domain-company-" + e.Item.CustomDomain + e.Item.secCompany.GuidCompany.ToString());
            }
        }

        #endregion
        #region Virtual Events

        /// <summary>
        /// Empty override, so nothing extra happens for this entity when the base class raises its
        /// getting hook; the counting and summary hooks below are likewise empty.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secCompanyModule> e)
		{
			
		}

		protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secCompanyModule> e)
		{
			
		}

		/// <summary>
		/// Prepares items for the list and detail screens. For those two UI actions only, each
		/// loaded item gets a readable size in SizeTextComputed. Requests without a ContextRequest,
		/// or from any other action, leave the items untouched.
		/// </summary>
		private void OnTaken(object sender, BusinessRulesEventArgs<secCompanyModule> e)
        {
            if (e.ContextRequest != null)
            {
                if (e.ContextRequest.IsFromUI("secCompanyModules", My.UIActions.List, e.ContextRequest) || e.ContextRequest.IsFromUI("secCompanyModules", My.UIActions.GetForDetails, e.ContextRequest))
                {
                    foreach (secCompanyModule companyModule in e.Items)
                    {
                        // A null TotalBytes is replaced with 0 on the entity itself, so callers of
                        // these two actions see 0 afterwards instead of null. Without this step
                        // the null value would print as an empty string and long.Parse would throw
                        // a FormatException.
                        if (companyModule.TotalBytes == null)
                        {
                            companyModule.TotalBytes = 0;
                        }
                        // The value reaches BytesToString through its string form; for example,
                        // TotalBytes 0 prints as "0" and parses to 0L.
                        companyModule.SizeTextComputed = Utilities.Text.BytesToString((long.Parse(companyModule.TotalBytes.ToString())));
                    }
                }
            }
        }
        
		/// <summary>
		/// Connects the base taken hook to OnTaken, so the size text is filled wherever the base
		/// class raises that hook after loading.
		/// </summary>
		protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secCompanyModule> e)
        {
            OnTaken(sender, e);
        }
        

		protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secCompanyModule> e)
		{
			
		}

		#endregion
		/// <summary>
		/// Returns an independent object with its own context field and default security behaviour,
		/// unlike Instance, which is shared.
		/// </summary>
		public static secCompanyModulesBR NewInstance()
		{
			return new secCompanyModulesBR();
		}
        
        /// <summary>
        /// Creates the shared object on the first read and returns that same object on every later
        /// read.
        /// </summary>
        public static secCompanyModulesBR Instance
		{
			get
			{
				if (singlenton == null)
				{
					singlenton = new secCompanyModulesBR();
				}
				return singlenton;
			}
		}
		public bool PreventAuditTrail { get; set; }

        /// <summary>
        /// AppNameKey and EntityKey identify this entity to the base class. Both constructors set
        /// the same pair; this one leaves preventSecurityRestrictions at its default.
        /// </summary>
        public secCompanyModulesBR() 
		{
			base.AppNameKey = "SOLLAVOCoreSecurity";
			EntityKey = "secCompanyModule";
            context = new EFContext();
        }

        /// <summary>
        /// Passing true makes the instance skip three things: stamping the ambient user and company
        /// on reads, the throw when they are missing, and defaulting CreatedDate and UpdatedDate on
        /// create and bulk writes. Update and UnDelete create instances this way.
        /// </summary>
        public secCompanyModulesBR(bool preventSecurity)
        {
			base.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secCompanyModule";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }




        #region GetBy

        /// <summary>
        /// The query runs on a fresh context that stays open so callers can enumerate it after
        /// this returns.
        /// </summary>
        public IQueryable<secCompanyModule> Get()
        {
            // Nothing is filtered here: soft-deleted rows come back too, and no user, company,
            // includes or projection are applied, unlike GetBy.
            EFContext context = new EFContext();
            return context.secCompanyModules.AsQueryable();
        }

        public List<secCompanyModule> GetAll()
        {
            // p => true binds to the single-expression GetBy, which stamps the ambient context
            // unless security restrictions are off. The soft-delete rule still drops flagged rows.
            return this.GetBy(p => true);
        }

        public List<secCompanyModule> GetAll(String includes)
        {
            // Routed through the overload that takes an expression and an includes string. That
            // overload builds a request without user or company, whatever the security flag says.
            return this.GetBy(p => true, includes);
        }

        public secCompanyModule GetByKey(Guid guidCompanyModule)
        { 
			// Defaults to loading relations, which takes the path that does not check for a user
			// and company.
			return GetByKey(guidCompanyModule, true);
    	}

        public secCompanyModule GetByKey(Guid guidCompanyModule, Boolean loadIncludes)
        {
            // Builds a dynamic-LINQ key filter, GuidCompanyModule = Guid("…"), holding the key in
            // its default hyphenated text form.
            var filter = "GuidCompanyModule = Guid(\"" + guidCompanyModule.ToString() + "\")";
            // The same string serves as both the where clause and the request's
            // FilterExpressionString. FirstOrDefault yields null when nothing matches.
            return GetBy(filter, loadIncludes, new ContextRequest { CustomQuery = new SOLLAVO.Core.My.CustomQuery { FilterExpressionString = filter } }).FirstOrDefault();
        }

        public List<secCompanyModule> GetBy(String strWhere, Boolean loadRelations, ContextRequest contextRequest)
        {
            // loadRelations only picks a path. False goes through the overload that fills, and
            // demands, a user and company; true goes straight to the core string GetBy. Both paths
            // pass an empty includes string.
            if (loadRelations == false) return GetBy(strWhere, contextRequest);
            return GetBy(strWhere, contextRequest, "");
        }

        public List<secCompanyModule> GetBy(String strWhere, Boolean loadRelations)
        {
            // Same choice with a fresh request. On the false path the fresh request gets the
            // ambient user and company, or the read throws when there are none.
            if (loadRelations == false) return GetBy(strWhere, new ContextRequest());
            return GetBy(strWhere, new ContextRequest(),  "");
        }

        #region Extensions

        /// <summary>
        /// Filters by an expression on the key. The include expressions are joined into a comma
        /// list, and the ambient user and company are stamped unless security restrictions are off.
        /// </summary>
        public secCompanyModule GetByKey(Guid guidCompanyModule, params Expression<Func<secCompanyModule, Object>>[] includes)
        { 
			string filter = "GuidCompanyModule = Guid(\"" + guidCompanyModule.ToString() + "\")";
			Expression<Func<secCompanyModule, bool>> predicate = p => p.GuidCompanyModule == guidCompanyModule;
			return GetBy(predicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// String path with a bare request: GetBy(string, string) adds no user or company.
        /// </summary>
        public secCompanyModule GetByKey(Guid guidCompanyModule, String includes)
        {
            string filter = "GuidCompanyModule = Guid(\"" + guidCompanyModule.ToString() + "\")";
            return GetBy(filter, includes).FirstOrDefault();
        }

        /// <summary>
        /// No request is supplied, so the next overload builds one that carries usemode.
        /// </summary>
        public secCompanyModule GetByKey(Guid guidCompanyModule, String usemode, String includes)
        {
            return this.GetByKey(guidCompanyModule, usemode, null, includes);
        }

        /// <summary>
        /// With no request, a new one is built carrying the key filter, IsByKey and usemode. A
        /// supplied request keeps its own filter and UseMode (usemode is then ignored) and only has
        /// IsByKey forced to true, so it must already have a CustomQuery.
        /// </summary>
        public secCompanyModule GetByKey(Guid guidCompanyModule, String usemode, ContextRequest context, String includes)
        {
            string filter = "GuidCompanyModule = Guid(\"" + guidCompanyModule.ToString() + "\")";
            if (context == null) 
			{ 
				context = new ContextRequest(); 
				context.CustomQuery = new CustomQuery(); 
				context.CustomQuery.IsByKey = true; 
				context.CustomQuery.FilterExpressionString = filter; 
				context.UseMode = usemode; 
			} 
			context.CustomQuery.IsByKey = true; 
			return GetBy(filter, context, includes).FirstOrDefault();
        }

		

		/// <summary>
		/// Paging only; no ordering or sort direction is passed on.
		/// </summary>
		public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, int? pageSize, int? page)
        {
            return this.GetBy(predicate, pageSize, page, null, null);
        }

        /// <summary>
        /// The empty string binds to the core expression GetBy, so the request is used as given,
        /// with no user or company added.
        /// </summary>
        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, ContextRequest contextRequest)
        {
            return this.GetBy(predicate, contextRequest, "");
        }

        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secCompanyModule, Object>>[] includes)
        {
            // Turns include expressions into the comma-separated string that the core GetBy takes.
            // For example, two expressions give "first,second" with no trailing comma, and a null
            // array gives an empty string.
            StringBuilder sbIncludes = new StringBuilder();
            if (includes != null)
            {
                foreach (var include in includes)
                {
                    if (sbIncludes.Length > 0)
                    {
                        sbIncludes.Append(",");
                    }
                    sbIncludes.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(include));
                }
            }

            return this.GetBy(predicate, contextRequest, sbIncludes.ToString());
        }

        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, String includes)
        { 
            // Builds a request with an empty filter string and without user or company, even when
            // security restrictions are on.
            ContextRequest contextRequest = new ContextRequest(); 
			contextRequest.CustomQuery = new CustomQuery(); 
			contextRequest.CustomQuery.FilterExpressionString = "";return this.GetBy(predicate, contextRequest, includes); 
        }

        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, params Expression<Func<secCompanyModule, Object>>[] includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            // This overload stamps the ambient user and company only while security restrictions
            // are on; CurrentContext itself is not copied onto the request.
            if (!this.preventSecurityRestrictions)
            {
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = "";
            return this.GetBy(predicate, contextRequest, includes);
        }

		#endregion
        public bool DisableCache { get; set; }

        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, ContextRequest contextRequest, String includes)
        {
            // Core expression read. The context is disposed on return, so the work must finish
            // inside this block; what comes back is an already built List.
            using (EFContext eFContext = new EFContext())
            {
                // These three navigations are named as compulsory on every expression read,
                // whatever includes the caller passes.
                string includesCompulsory = "secAppTemplate,secCompany,secModule";
                List<string> includesList = new List<string>();
                if (predicate == null)
                {
                    // A null predicate becomes match-all, so PredicateBuilder.And below has a left
                    // side to combine with.
                    predicate = PredicateBuilder.True<secCompanyModule>();
                }
                // Adds the soft-delete rule: rows with IsDeleted false or null pass, and rows with
                // true are dropped. Both the caller's predicate and this combined one are handed
                // to the base.
                var predicateMix = PredicateBuilder.And(predicate, p => p.IsDeleted != true || p.IsDeleted == null);
                string propertyDeletedName = "IsDeleted";
                return GetBy(eFContext, predicate, contextRequest, includes, includesCompulsory, includesList, null, propertyDeletedName, false, predicateMix, null);
            }
        }

        public List<secCompanyModule> GetBy(string predicateString, ContextRequest contextRequest, String includes)
        {
            // Core string read. Unlike the expression core, this context is built from the
            // request. The soft-delete rule is given as dynamic-LINQ text, and the entity key is
            // passed empty.
            using (EFContext eFContext = new EFContext(contextRequest))
            {
                string entityKey = "";
                string includesCompulsory = "secAppTemplate,secCompany,secModule";
                List<string> includesList = new List<string>();
                var sexyPredicateBuilder = @"(IsDeleted != true OR IsDeleted = null)";
                string propertyDeletedName = "IsDeleted";
                return GetBy(eFContext, predicateString, contextRequest, includes, includesCompulsory, includesList, null, propertyDeletedName, false, sexyPredicateBuilder, null, entityKey);
            }
        }

        /// <summary>
        /// Bring a summarized value
        /// </summary>
        /// <param name="function">Selectable: sum,count / or method name sum, count</param>
        /// <param name="filterString"></param>
        /// <param name="usemode"></param>
        /// <param name="fields"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        public secCompanyModule GetFromOperation(String function, String filterString, String usemode, String fields, ContextRequest contextRequest)
        {
            // fields must not be null because it is split on commas; for example,
            // "TotalBytes,TotalItems" gives two field names. The summarised value comes back
            // inside a new secCompanyModule, with the soft-delete rule passed as text, as in the
            // string read.
            using (EFContext eFContext = new EFContext(contextRequest))
            {
                string entityKey = "";
                List<string> includesList = new List<string>();
                var sexyPredicateBuilder = @"(IsDeleted != true OR IsDeleted = null)";
                string propertyDeletedName = "IsDeleted";
                return GetSummaryOperation(eFContext, new secCompanyModule(), function, filterString, usemode, null, propertyDeletedName, false, sexyPredicateBuilder, null, entityKey, contextRequest, fields.Split(char.Parse(",")).ToArray());
            }
        }


        /// <summary>
        /// Shapes the projection for the base query and needs contextRequest.CustomQuery with its
        /// SpecificProperties and SelectedFields lists already created. Order matters here.
        /// SpecificProperties is filled first (defaults, key, order-by column), then converted one
        /// by one into SelectedFields, and only then are leftover includes appended, so nothing is
        /// projected twice.
        /// </summary>
        protected override void QueryBuild(String predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            // An empty list means the caller chose no columns, so every mapped column plus the
            // three navigations is requested; a non-empty list is used as given.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.GuidModule);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.GuidCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalBytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalDeleted);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalDeletedBytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalItems);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.UpdatedDateTotals);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.GuidAppTemplate);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.StartDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.Bytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.CreatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.UpdatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalUsers);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalUserRoles);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalAuditCatalogs);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.CompanyChildren);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.ChildrenTotalBytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalBytesWithChildren);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.TotalUserRolesWithChildren);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.DefaultInPublic);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.HideFromPublic);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.CustomDomain);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.DisableThirdPartyProviders);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.FaceBookAppId);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.FacebookAppSecret);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.MicrosoftClientId);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.MicrosoftClientSecret);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.GoogleClientId);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.GoogleClientSecret);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.PreventChangeCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.RecaptchaPublicKey);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.RecaptchaPrivateKey);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.Office365ClientId);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.Office365ClientSecret);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.Office365Authority);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.IsDeleted);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.secAppTemplate);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.secCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompanyModule.PropertyNames.secModule);
            }
            // For list reads and sums, the key is always projected, and so is the column being
            // sorted on, so that the ordering has a column to work on.
            if (method == "getby" || method == "sum")
            {
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidCompanyModule"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidCompanyModule");
                }
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    var existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                    {
                        // Only the first segment of a dotted order is added; for example, OrderBy
                        // "secCompany.Name" adds "secCompany".
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."))[0];
                    }
                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }
            }
            bool isByOnlyKeyQuery = contextRequest.IsFromUI("secCompanyModules", My.UIActions.GetForDetails, contextRequest);
            var _filter = predicate + filter.GetFilterComplete();
            bool isSummaryQuery = (method == "sum");
            BusinessRulesEventArgs<secCompanyModule> eGetQuery = null;

            // SelectedFields supplied by the caller are kept untouched; the list is built only
            // when it is empty.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string specificField in contextRequest.CustomQuery.SpecificProperties)
                {
                    // SizeTextComputed is never projected; OnTaken fills it on the loaded items.
                    if (specificField != "SizeTextComputed")
                    {
                        string linq = specificField;
                        // Plain columns keep their own name as the Linq text. A navigation is
                        // projected whole when it is also an include. Otherwise it becomes a small
                        // new object holding only its key and display text; for example,
                        // secCompany becomes new secCompany(GuidCompany, Name), or null when the
                        // row has no company.
                        switch (specificField)
                        {
                            case "secAppTemplate":
                                if (includesList.Contains(specificField))
                                {
                                    linq = "it.secAppTemplate as secAppTemplate";
                                }
                                else
                                {
                                    linq = "iif(it.secAppTemplate != null, new secAppTemplate(it.secAppTemplate.GuidAppTemplate, it.secAppTemplate.Title), null) as secAppTemplate";
                                }
                                break;
                            case "secCompany":
                                if (includesList.Contains(specificField))
                                {
                                    linq = "it.secCompany as secCompany";
                                }
                                else
                                {
                                    linq = "iif(it.secCompany != null, new secCompany(it.secCompany.GuidCompany, it.secCompany.Name), null) as secCompany";
                                }
                                break;
                            case "secModule":
                                if (includesList.Contains(specificField))
                                {
                                    linq = "it.secModule as secModule";
                                }
                                else
                                {
                                    linq = "iif(it.secModule != null, new secModule(it.secModule.GuidModule, it.secModule.Name), null) as secModule";
                                }
                                break;
                            default:
                                break;
                        }
                        contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = specificField, Linq = linq });
                    }
                    // A navigation already projected here is struck from includesList, so the loop
                    // below does not add it a second time.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(specificField))
                        {
                            includesList.Remove(specificField);
                        }
                    }
                }
            }
            if (method == "getby" || method == "sum")
            {
                // Remaining includes are projected whole; for example, an include "secInvoices"
                // that is not among the specific properties adds "it.secInvoices as secInvoices".
                // Empty names are skipped.
                foreach (string include in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = include, Linq = "it." + include + " as " + include });
                }
            }

            if (eGetQuery != null)
            {
                contextRequest = eGetQuery.ContextRequest; //must update the context request by the user intervention
            }
        }

        /// <summary>
        /// When loadRelations is true, six child collections are requested by name on top of the
        /// compulsory includes; when false, the request is used as given with no extra includes.
        /// </summary>
        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (loadRelations == false) return GetBy(predicate, contextRequest);
            return this.GetBy(predicate, contextRequest, "secComModSettings,secCompModConfigs,secCompAppBizObjects,secCompAppFeatures,secCompAppHistories,secInvoices");
        }

        /// <summary>
        /// Null orderBy or sortDirection are passed through unchanged; the UpdatedDate default of
        /// the string paging overload does not apply here.
        /// </summary>
        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            return this.GetBy(predicate, new ContextRequest { CustomQuery = new CustomQuery { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }

        /// <summary>
        /// Unlike the other expression overloads, this one also copies CurrentContext onto the
        /// request, and it leaves FilterExpressionString null instead of empty.
        /// </summary>
        public List<secCompanyModule> GetBy(Expression<Func<secCompanyModule, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (preventSecurityRestrictions == false)
            {
                contextRequest.CurrentContext = Context.CurrentContext;
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");
        }

        //Apply relate specific properties only, one by one
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            // Builds the free-text search used by the UI. The text after the first '|' in filter
            // is matched with Contains across the domain and provider credential columns and the
            // related title and names, joined with OR. For example, "x|shop" gives
            // CustomDomain.Contains("shop") OR … OR it.secModule.Name.Contains("shop"). A filter
            // without '|', or with nothing after it, yields an empty string, and anything after a
            // second '|' is ignored.
            string specificPropertiesFilter = "";
            string filterValue = string.Empty;
            if (filter.Contains("|")) { filterValue = filter.Split(char.Parse("|"))[1]; }
            if (!string.IsNullOrEmpty(filterValue))
            {
                StringBuilder sb = new StringBuilder();
                // Backslashes must be doubled before quotes are escaped so the text stays inside
                // the dynamic-LINQ string literal. For example, a"b becomes a\"b, whereas escaping
                // quotes first would give a\\"b, which ends the literal early.
                var filterText = filterValue.Replace("\\", "\\\\").Replace("\"", "\\\"");
                //Aqui empieza la creacion dinamica del where
                StringBuilder _filtro = new StringBuilder();
                _filtro.Append("CustomDomain.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("FaceBookAppId.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("FacebookAppSecret.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("MicrosoftClientId.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("MicrosoftClientSecret.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("GoogleClientId.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("GoogleClientSecret.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("RecaptchaPublicKey.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("RecaptchaPrivateKey.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("Office365ClientId.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("Office365ClientSecret.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR "); _filtro.Append("Office365Authority.Contains(\"" + filterText + "\")");
                _filtro.Append(" OR ");
                // Related columns are reached through their navigation with the it. prefix.
                _filtro.Append("it.secAppTemplate.Title.Contains(\"" + filterText + "\")" +
                                    " OR " + "it.secCompany.Name.Contains(\"" + filterText + "\")" +
                                    " OR " + "it.secModule.Name.Contains(\"" + filterText + "\")");
                specificPropertiesFilter = _filtro.ToString();
            }
            
            return specificPropertiesFilter;
        }
        
        public List<secCompanyModule> GetBy(string filter, int? pageSize, int? page, String orderBy, string orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        public List<secCompanyModule> GetBy(string filter, int? pageSize, int? page, String orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        public List<secCompanyModule> GetBy(string filter, int? pageSize, int? page, String orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams){

            // An empty orderBy sorts by UpdatedDate. orderDir must be exactly "desc" for
            // descending, so "DESC" or null sort ascending.
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy="UpdatedDate";
            }
            SortDirection direction = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))
            {
                if (orderDir == "desc")
                {
                    direction = SortDirection.Descending;
                }
            }
            // A null request is replaced, and a request's own UseMode wins over usemode.
            // extraParams is stored as given; this is how Delete and UnDelete pass their key
            // arrays down.
            if (context == null) { context = new ContextRequest(); }
            if (context.UseMode == null && usemode != null) { context.UseMode = usemode; }
            if (context.CustomQuery == null) { context.CustomQuery = new CustomQuery(); }
            context.CustomQuery.ExtraParams = extraParams;
            // Paging and ordering overwrite whatever the supplied request already held.
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = direction;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;
            // When security is on and the request has no CurrentContext, the ambient user and
            // company are required and copied; without both, the read throws. A request that
            // carries CurrentContext skips this step.
            if (!preventSecurityRestrictions && context.CurrentContext == null)
            {
                if (Context.CurrentContext != null && Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
                {
	                context.User = Context.CurrentContext.User;
					context.Company = Context.CurrentContext.Company;
                }
                else { throw new Exception("The security rule require a specific user and company"); }
            }
            // Continues to the security-checking string overload, which checks the user and
            // company again.
            return GetBy(filter, context);
        }

        public List<secCompanyModule> GetBy(string strWhere, ContextRequest contextRequest)
        {
            var _cleanCondition =strWhere.Replace("*extraFreeText*", "").Replace("()", "");

			// A null request is replaced by a new one with a CustomQuery; a supplied request must
			// already have one for the filter assignment below.
			if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if(contextRequest.CustomQuery == null) contextRequest.CustomQuery = new CustomQuery();
            }
            if (!this.preventSecurityRestrictions)
            {
                // The ambient user and company are copied only when the request lacks either of
                // them; unless the ambient context has both, the read throws.
                if (contextRequest.User == null || contextRequest.Company == null)
                {
	                if (Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
	                {
		                contextRequest.User = Context.CurrentContext.User;
		                contextRequest.Company = Context.CurrentContext.Company;
					}
	                else { throw new Exception("The security rule require a specific User and Company "); }
                }
            }
            // The where clause is also recorded on the request before the core read runs with
            // empty includes.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }

        public List<secCompanyModule> GetBy(string strWhere)
        {
			// A bare request: no user, no company, no security check, and null includes.
			ContextRequest contextRequest = new ContextRequest();
			contextRequest.CustomQuery = new CustomQuery();
			contextRequest.CustomQuery.FilterExpressionString = strWhere;
			return GetBy(strWhere, contextRequest, null);
		}

        public List<secCompanyModule> GetBy(string strWhere, string includes)
        {
			ContextRequest contextRequest = new ContextRequest();
			contextRequest.CustomQuery = new CustomQuery();
			contextRequest.CustomQuery.FilterExpressionString = strWhere;
			return GetBy(strWhere, contextRequest, includes);
		}

        #endregion
        #region CRUD

        public secCompanyModule Create(secCompanyModule entity)
        {
			// Uses the ambient user and company, so Context.CurrentContext must be set.
			ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return Create(entity, contextRequest);
        }

        public secCompanyModule Create(secCompanyModule entity, ContextRequest contextRequest)
        { 
			bool preventInterceptors = false;
            if (contextRequest != null && contextRequest.PreventInterceptors == true) { preventInterceptors = true; } 
            // Copies every scalar column of entity onto a fresh object in a context of its own.
            // Navigation objects on entity are therefore not attached, and only the foreign-key
            // Guids carry relations. The copy goes to the base Create together with the context
            // and the entity and app keys; the caller's entity, with its key and timestamps filled
            // in, is what comes back.
            using (EFContext context = new EFContext())
			{ 
				var itemNew = new secCompanyModule();
                if (!this.preventSecurityRestrictions)
                {
                    // With security on, missing timestamps default to the current UTC time; with
                    // security off they stay null unless the caller set them.
                    if (entity.CreatedDate == null) { entity.CreatedDate = DateTime.Now.ToUniversalTime(); }
                    if (entity.UpdatedDate == null) { entity.UpdatedDate = DateTime.Now.ToUniversalTime(); }
                }
				
                BusinessRulesEventArgs<secCompanyModule> e = null;
                
				if (e != null && e.Cancel == true) { this.context = null; return e.Item; }
					
                // An empty key gets a sequential Guid, written back to entity so the caller learns
                // the new key.
                if (entity.GuidCompanyModule == Guid.Empty) { entity.GuidCompanyModule = UUID.NewSequential(); }
                itemNew.GuidCompanyModule = entity.GuidCompanyModule;
				itemNew.GuidModule = entity.GuidModule;
				itemNew.GuidCompany = entity.GuidCompany;
				itemNew.GuidCompanyModule = entity.GuidCompanyModule;
				itemNew.TotalBytes = entity.TotalBytes;
				itemNew.TotalDeleted = entity.TotalDeleted;
				itemNew.TotalDeletedBytes = entity.TotalDeletedBytes;
				itemNew.TotalItems = entity.TotalItems;
				itemNew.UpdatedDateTotals = entity.UpdatedDateTotals;
				itemNew.GuidAppTemplate = entity.GuidAppTemplate;
				itemNew.StartDate = entity.StartDate;
				itemNew.Bytes = entity.Bytes;
				itemNew.CreatedDate = entity.CreatedDate;
				itemNew.UpdatedDate = entity.UpdatedDate;
				itemNew.TotalUsers = entity.TotalUsers;
				itemNew.TotalUserRoles = entity.TotalUserRoles;
				itemNew.TotalAuditCatalogs = entity.TotalAuditCatalogs;
				itemNew.CompanyChildren = entity.CompanyChildren;
				itemNew.ChildrenTotalBytes = entity.ChildrenTotalBytes;
				itemNew.TotalBytesWithChildren = entity.TotalBytesWithChildren;
				itemNew.TotalUserRolesWithChildren = entity.TotalUserRolesWithChildren;
				itemNew.DefaultInPublic = entity.DefaultInPublic;
				itemNew.HideFromPublic = entity.HideFromPublic;
				itemNew.CustomDomain = entity.CustomDomain;
				itemNew.DisableThirdPartyProviders = entity.DisableThirdPartyProviders;
				itemNew.FaceBookAppId = entity.FaceBookAppId;
				itemNew.FacebookAppSecret = entity.FacebookAppSecret;
				itemNew.MicrosoftClientId = entity.MicrosoftClientId;
				itemNew.MicrosoftClientSecret = entity.MicrosoftClientSecret;
				itemNew.GoogleClientId = entity.GoogleClientId;
				itemNew.GoogleClientSecret = entity.GoogleClientSecret;
				itemNew.PreventChangeCompany = entity.PreventChangeCompany;
				itemNew.RecaptchaPublicKey = entity.RecaptchaPublicKey;
				itemNew.RecaptchaPrivateKey = entity.RecaptchaPrivateKey;
				itemNew.Office365ClientId = entity.Office365ClientId;
				itemNew.Office365ClientSecret = entity.Office365ClientSecret;
				itemNew.Office365Authority = entity.Office365Authority;
				itemNew.IsDeleted = entity.IsDeleted;
                context.secCompanyModules.Add(itemNew);
				this.Create(itemNew, context, "secCompanyModule", "SOLLAVOCoreSecurity", contextRequest);
                if (contextRequest != null && contextRequest.PreventInterceptors == true) { preventInterceptors = true; } 
                if (e != null && e.Item != null) { return e.Item; }
                return entity;
            }
		}

        public void Create(List<secCompanyModule> entities)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
			contextRequest.Company = Context.CurrentContext.Company;
            this.Create(entities, contextRequest);
        }

        /// <summary>
        /// Each item goes through Create with its own context, and no shared transaction is opened
        /// here. An exception stops the loop, and the later items are not attempted.
        /// </summary>
        public void Create(List<secCompanyModule> entities, ContextRequest contextRequest)
        {
            foreach (secCompanyModule entity in entities)
            {
                Create(entity, contextRequest);
            }
        }

        public void CreateOrUpdateBulk(List<secCompanyModule> entities, ContextRequest contextRequest)
        {
            // The "cu" key selects insert-or-update in the private bulk method.
            this.CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// actionKey "c" inserts, "u" updates, and any other value upserts; an empty list does
        /// nothing. Each entity is first prepared: it gets a key if its key is empty, default
        /// timestamps when security is on (CreatedDate is not set for "u"), and foreign keys from
        /// any loaded navigation.
        /// </summary>
        private void CreateOrUpdateBulk(List<secCompanyModule> entities, String actionKey, ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
				bool preventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors == true) { preventInterceptors = true; } 
                foreach (secCompanyModule entityCN in entities)
                {
                    if (entityCN.GuidCompanyModule == Guid.Empty) { entityCN.GuidCompanyModule = UUID.NewSequential(); }
                    if (!this.preventSecurityRestrictions)
                    {
                        if (actionKey != "u") { if (entityCN.CreatedDate == null) { entityCN.CreatedDate = DateTime.Now.ToUniversalTime(); } }
                        if (entityCN.UpdatedDate == null) { entityCN.UpdatedDate = DateTime.Now.ToUniversalTime(); }
                    }
					// A loaded navigation overrides its foreign key; for example, GuidCompany A
					// with secCompany.GuidCompany B saves B.
					if(entityCN.secAppTemplate != null) { entityCN.GuidAppTemplate = entityCN.secAppTemplate.GuidAppTemplate;}
					if(entityCN.secCompany != null) { entityCN.GuidCompany = entityCN.secCompany.GuidCompany;}
					if(entityCN.secModule != null) { entityCN.GuidModule = entityCN.secModule.GuidModule;}
                }
                // The bulk operations write to the database without SaveChanges, so OnUpdated and
                // its cache clearing do not run for these rows.
                using (EFContext context = new EFContext())
                {
                    // The bulk work runs on the EFContext created by this using block.
                    if (actionKey == "c") { context.BulkInsert(entities); }
                    else if (actionKey == "u") { context.BulkUpdate(entities); }
                    else { context.BulkInsertOrUpdate(entities); }
				}
			} 
		}

        public void CreateBulk(List<secCompanyModule> entities, ContextRequest contextRequest)
        {
            this.CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        
        public void UpdateAgile(secCompanyModule item, params string[] fields)
        {
			this.UpdateAgile(item, null, fields);
        }

		/// <summary>
		/// Writes only the named fields through the base UpdateAgile.
		/// </summary>
		public void UpdateAgile(secCompanyModule item, ContextRequest contextRequest, params string[] fields) 
		 { 
			ContextRequest contextRequestCtx = null;
            // The request is copied so that adding UpdatedDate to its SpecificProperties does not
            // change the caller's request.
            if(contextRequest != null) { contextRequestCtx = Context.BuildContextRequestCopySafe(contextRequest); }
			bool preventInterceptors = false;
			if (contextRequest?.PreventInterceptors == true) { preventInterceptors = true; }
            BusinessRulesEventArgs<secCompanyModule> e = null;
			
			if (e != null && e.Cancel == true) {  return; }
			using (EFContext context = new EFContext()) { 
			// UpdatedDate is always stamped with the current UTC time, overwriting any value on
			// item. It is also added to the copy's specific properties when those are non-empty
			// and lack it, so the new stamp is written too.
			item.UpdatedDate = DateTime.Now.ToUniversalTime(); if (contextRequestCtx != null) { if(contextRequestCtx.CustomQuery?.SpecificProperties.Count() > 0 && !contextRequestCtx.CustomQuery.SpecificProperties.Contains("UpdatedDate")) { contextRequestCtx.CustomQuery.SpecificProperties.Add("UpdatedDate"); } } base.UpdateAgile(item,context,contextRequestCtx, fields.ToList<string>()); }	}

        /// <summary>
        /// The field names become the request's SpecificProperties, which the list overload hands
        /// to the base BulkUpdate.
        /// </summary>
        public void UpdateBulk(List<secCompanyModule> items, params string[] fields)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            foreach (string field in fields)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }
            this.UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// Physical delete by key only. A stub holding just GuidCompanyModule is marked Deleted, so
        /// no row is loaded first, IsDeleted is ignored and OnUpdated does not run. A list with the
        /// same key twice makes EF Core refuse the second stub as already tracked. A count mismatch
        /// after SaveChanges is logged, not thrown.
        /// </summary>
        public void DeleteBulk(List<secCompanyModule> entities, ContextRequest contextRequest = null)
        {
            using (EFContext context = new EFContext())
            {
                foreach (var entity in entities)
                {
                    var _entit = new secCompanyModule { GuidCompanyModule = entity.GuidCompanyModule };
                    context.Entry(_entit).State = Microsoft.EntityFrameworkCore.EntityState.Deleted;
                }
                int rest = context.SaveChanges();
                if (rest != entities.Count) { SOLLAVO.Core.My.EventLog.Error("Has been changed " + rest + " items but the expected value is: " + entities.Count); } 
            }
        }

        public void UpdateBulk(List<secCompanyModule> items, ContextRequest contextRequest) 
		{ 
			// An empty list does nothing. Unlike UpdateAgile, an existing UpdatedDate is kept;
			// only a null one is stamped, and only with security on. Loaded navigations override
			// the foreign keys, and rows are matched on GuidCompanyModule.
			if (items.Count() > 0)
            {
                foreach (secCompanyModule item in items)
                {
                    if (!this.preventSecurityRestrictions)
                    {
                        if (item.UpdatedDate == null) { item.UpdatedDate = DateTime.Now.ToUniversalTime(); }
                    }
                    if (item.secAppTemplate != null) { item.GuidAppTemplate = item.secAppTemplate.GuidAppTemplate; }
                    if (item.secCompany != null) { item.GuidCompany = item.secCompany.GuidCompany; }
                    if (item.secModule != null) { item.GuidModule = item.secModule.GuidModule; }
                }
                using (EFContext context = new EFContext()) 
				{ 
					BulkUpdate(context, items, contextRequest, "GuidCompanyModule");
                }
			} 
		}

        public secCompanyModule Update(secCompanyModule entity)
        {
			ContextRequest contextRequest = new ContextRequest();
            // Ambient user and company are required, as for Create.
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

        public secCompanyModule Update(secCompanyModule entity, ContextRequest contextRequest) {
			// A null request gets the ambient user and company.
			if (contextRequest == null)
            { 
				contextRequest = new ContextRequest();
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }

			secCompanyModule returnItem = null;
            using (EFContext context = new EFContext()) 
			{ 
                BusinessRulesEventArgs<secCompanyModule> e = null;
            	bool preventInterceptors = false;
	            if (contextRequest != null && contextRequest.PreventInterceptors == true) { preventInterceptors = true; }
            
            	if (e != null && e.Cancel == true) { return e.Item; }
            	ContextRequest contextRequestClone = contextRequest.CopySafe(); contextRequestClone.CustomQuery.IncludeDeleted = true; contextRequestClone.CustomQuery.IncludeAllCompanies = true; contextRequestClone.PreventInterceptors = true;
	            secCompanyModulesBR bROwn = new secCompanyModulesBR(true);

                // The stored row is loaded and the caller's scalar values are copied over it. If
                // no row has the key, olditem is null and Entry throws before anything is saved.
                secCompanyModule olditem = context.secCompanyModules.FirstOrDefault(p => p.GuidCompanyModule == entity.GuidCompanyModule);
                context.Entry(olditem).CurrentValues.SetValues(entity);
                // UpdatedDate is always stamped on the stored row, whatever entity holds. The
                // stamp is not copied back to entity, which is what the method returns.
                olditem.UpdatedDate = DateTime.Now.ToUniversalTime();
                // Applies only to UI edits, UI creates and the updateRel action. When the attached
                // company's key matches no company, SureCreateIntegratedItem is called, and the
                // key it returns is written to entity.secCompany.
                if (entity.secCompany != null)
                {
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        var companyRecipient = secCompaniesBR.Instance.GetCount(p => p.GuidCompany == entity.secCompany.GuidCompany, contextRequest);
                        if (companyRecipient == 0)
                        {
                            entity.secCompany.GuidCompany = Apps.Integration.SureCreateIntegratedItem(entity.secCompany.GuidCompany, "secCompany", "secCompanies", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                        }
                    }
                }

                // CreatedDate, IsDeleted and Bytes are excluded from the write, so Update can
                // never change them. Soft delete and undelete therefore go through UpdateAgile and
                // UpdateBulk.
                context.Entry(olditem).Property(x => x.CreatedDate).IsModified = false;
                context.Entry(olditem).Property(x => x.IsDeleted).IsModified = false;
                context.Entry(olditem).Property(x => x.Bytes).IsModified = false;
                context.SaveChanges();
                returnItem = entity;

                // The cache clearing in OnUpdated is skipped whenever the request sets
                // PreventInterceptors.
                if (!preventInterceptors)
                {
                    BusinessRulesEventArgs<secCompanyModule> arg = new BusinessRulesEventArgs<secCompanyModule>() { ContextRequest = contextRequest, Item = returnItem };
                    e = arg;
                    this.OnUpdated(this, arg);
                }
				
                return returnItem;
            }
        }

        public secCompanyModule Save(secCompanyModule entity)
        {
            // Save always creates; an entity whose key already exists is not switched to Update
            // here.
            return this.Create(entity);
        }

        public int Save(List<secCompanyModule> entities) 
    	{ 
			Create(entities); 
			// Returns the size of the input list, not a count of saved rows.
			return entities.Count(); 
		}

        public void Delete(secCompanyModule entity)
        { 
			Delete(entity, (ContextRequest)null); 
		}

        public void Delete(secCompanyModule entity, ContextRequest contextRequest)
        {
            List<secCompanyModule> entities = new List<secCompanyModule>();
            entities.Add(entity);
            Delete(entities, contextRequest);
        }

        public void Delete(String query, Guid[] guids, ContextRequest contextRequest)
        {
            secCompanyModulesBR bRToDelete = new secCompanyModulesBR();
            // Rows are found with the given query, with the guids passed on as extra parameters.
            // The lookup runs through a new instance with security on, so a user and company must
            // be available.
            List<secCompanyModule> allItems = bRToDelete.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(allItems, contextRequest);
        }

        public void Delete(secCompanyModule entity, ContextRequest contextRequest, BusinessRulesEventArgs<secCompanyModule> e = null)
        { 
			// Single-row delete in two stages. A row not flagged IsDeleted is soft-deleted by
			// writing IsDeleted and UpdatedDate through UpdateAgile. A row already flagged is
			// attached as Deleted and removed with SaveChanges. For example, calling Delete twice
			// on the same item first hides it and then removes it.
			using (EFContext context = new EFContext())
			{ 
				BusinessRulesEventArgs<secCompanyModule> arg = null;
	            List<secCompanyModule> entities = new List<secCompanyModule>();
                entities.Add(entity);
                // The shared event argument from the list overload receives the current entity
                // unless it asks to prevent partial propagation.
                if ((e == null || e.PreventPartialPropagate == false) && e != null) { e.Item = entity; }
				//Business Rules Deleting
				if (arg != null && arg.Cancel == true) { this.context = null; return; }

                //Here start deleting the entity 
                bool deleteIsLogic = true;
                if (entity.IsDeleted != null) { if (entity.IsDeleted.Value == true) { deleteIsLogic = false; } }
                if (deleteIsLogic == true)
                {
                    entity.IsDeleted = true;
                    entity.UpdatedDate = DateTime.UtcNow;
                    // Sets PreventInterceptors on the caller's own request, so it stays set for
                    // any later call that reuses that request.
                    if (contextRequest != null) { contextRequest.PreventInterceptors = true; }
					this.UpdateAgile(entity, contextRequest, "IsDeleted","UpdatedDate");
                }
                else { context.Entry(entity).State = Microsoft.EntityFrameworkCore.EntityState.Deleted; context.SaveChanges(); }
                
                if ((e == null || e.PreventPartialPropagate == false) && arg == null) { arg = new BusinessRulesEventArgs<secCompanyModule>() { ContextRequest = contextRequest, Item = entity, Items = null }; }
			}
		}

        /// <summary>
        /// Uses an instance with security off and sets IncludeDeleted on the request, so
        /// soft-deleted rows can be found. contextRequest and its CustomQuery must not be null.
        /// </summary>
        public void UnDelete(String query, Guid[] guids, ContextRequest contextRequest)
        {
            secCompanyModulesBR bRToDelete = new secCompanyModulesBR(true);
			contextRequest.CustomQuery.IncludeDeleted = true;
            List<secCompanyModule> allItems = bRToDelete.GetBy(query, null, null, null, null, null, contextRequest, guids);
            foreach (var item in allItems)
            {
                item.IsDeleted = false;
                item.UpdatedDate = DateTime.UtcNow;
            }
            // Only IsDeleted and UpdatedDate are named here, and only those columns are written by
            // the bulk update.
            this.UpdateBulk(allItems, "IsDeleted", "UpdatedDate");
        }

		public void Delete(List<secCompanyModule> entities, ContextRequest contextRequest = null) 
    	{ 
            BusinessRulesEventArgs<secCompanyModule> argCN = null;
			if (argCN != null && argCN.Cancel == true) { this.context = null; return; }
            BusinessRulesEventArgs<secCompanyModule> arg = new BusinessRulesEventArgs<secCompanyModule>();
			if (argCN != null) 
			{ 
				arg = argCN; 
			} 
			else 
			{ 
				// Builds one argument shared by every row's Delete. Item is set only for a
				// single-entity list; for example, three entities give Item null and Items holding
				// all three.
				arg = new BusinessRulesEventArgs<secCompanyModule>() { ContextRequest = contextRequest, Item = entities.Count == 1 ? entities[0] : null, Items = entities }; 
			} 
            foreach (var entity in entities)
            { 
				// Each row is deleted separately, and its exception is logged and swallowed, so
				// one failure neither stops the rest nor reaches the caller.
				try 
				{ 
					Delete(entity, contextRequest, arg); 
				} 
				catch (Exception ex) 
				{ 
					My.EventLog.Error(ex); 
				} 
			}
			
			if (argCN == null) { argCN = new BusinessRulesEventArgs<secCompanyModule>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities }; }
            
		}

        /// <summary>
        /// Stamps the ambient user and company, but the counting overload below does not read the
        /// request.
        /// </summary>
        public int GetCount(Expression<Func<secCompanyModule, bool>> predicate) 
    	{ 
			ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
			return GetCount(predicate, contextRequest); 
		}

        /// <summary>
        /// Counts rows that match the predicate and are not soft-deleted, directly on a fresh
        /// context, with no user, company or security restriction.
        /// </summary>
        public int GetCount(Expression<Func<secCompanyModule, bool>> predicate, ContextRequest contextRequest)
        {
			using (EFContext context = new EFContext())
            {
                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<secCompanyModule>();
                }
                var predicateMix = PredicateBuilder.And(predicate, p => p.IsDeleted != true || p.IsDeleted == null);
                // AsExpandable lets LinqKit expand the predicate built with PredicateBuilder.And
                // into a form EF Core can translate.
                return context.secCompanyModules.AsExpandable().Count(predicateMix);
            }
        }

        /// <summary>
        /// The null usemode goes through to the base count.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }

        public int GetCount(string predicate) 
    	{ 
			// Ambient user and company must be available.
			ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
			return GetCount(predicate, contextRequest); 
    	}

        public int GetCount(string predicate, string usemode) 
    	{ 
			ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
			return GetCount(predicate, usemode, contextRequest); 
    	}

        /// <summary>
        /// Counts through the base, with the soft-delete rule as dynamic-LINQ text and an empty
        /// list of child includes.
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            using (EFContext eFContext = new EFContext())
            {
                string entityKey = "";
                List<string> listObjectsOfTypeIncludeChild = new List<string>{};
                var sexyPredicateBuilder = @"(IsDeleted != true OR IsDeleted = null)";
                string propertyDeletedName = "IsDeleted";
                return GetCount(eFContext, predicate, usemode, contextRequest, listObjectsOfTypeIncludeChild, null, propertyDeletedName, false, sexyPredicateBuilder, null, entityKey);
            }
        }

        public int GetCount()
        {
			// Binds to the expression count, so the total excludes soft-deleted rows.
			return GetCount((p) =>true);
        }

        #endregion CRUD

        /// <summary>
        /// Changes one relation on every row found by query and ids. relation may name a navigation
        /// property of this entity; that property is replaced by a new object keyed by
        /// relationValue (or cleared when relationValue is empty) and the item is saved through
        /// Update. Otherwise relation is a child path of the form Path.Attribute|KeyProperty, and a
        /// new child row is created that links the item's key to relationValue.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            List<secCompanyModule> items = this.GetBy(query, null, null, null, null, null, contextRequest, ids);
            // The module resolved from the request's area route value supplies the namespace used
            // when creating child rows.
            var appItem = Cache.Caching.SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
            foreach (secCompanyModule item in items)
            {
                Guid? newRelationId = null;
                // An empty relationValue means the relation is cleared; a non-empty value that is
                // not a Guid throws FormatException.
                if (!string.IsNullOrEmpty(relationValue)) { newRelationId = Guid.Parse(relationValue); }
                
                if (relation.Contains("."))
                {
                    // For example, "Children.ParentKey|OtherKey" gives path Children, attribute
                    // ParentKey and key property OtherKey. Without a '|' there is no key part, and
                    // reading it throws IndexOutOfRangeException.
                    var releationSplit = relation.Split(char.Parse("|"));
                    var relationpath = releationSplit[0].Split(char.Parse("."))[0];
                    var relationpathAttribute = releationSplit[0].Split(char.Parse("."))[1];
                    var relationKeyCurrentObject = releationSplit[1];
                    //Child to parent
                    var typeOfRelation = Entities.Utils.GetTypeFromList(item.GetType().GetProperty(relationpath));
                    var newRelationship = Activator.CreateInstance(typeOfRelation);
                    var propertyAttribute = newRelationship.GetType().GetProperty(relationpathAttribute);
                    var propertyKey2 = typeOfRelation.GetMyAttribute<EntityInfoAttribute>();
                    var propertyKeyCurrentObject = newRelationship.GetType().GetProperty(relationKeyCurrentObject);
                    // The child is created only when the attribute, the key property and the
                    // type's EntityInfoAttribute all exist; otherwise the item is skipped
                    // silently. relationValue is parsed again inside, so this branch needs a
                    // non-empty value.
                    if (propertyAttribute != null && propertyKey2 != null && propertyKeyCurrentObject != null)
                    {
                        var itemMyKey = item.GetType().GetProperty(item.GetType().GetMyAttribute<EntityInfoAttribute>().PropertyKeyName).GetValue(item);
                        if (itemMyKey != null) { propertyAttribute.SetValue(newRelationship, itemMyKey); }
                        propertyKeyCurrentObject.SetValue(newRelationship, Guid.Parse(relationValue));
                        // EntityName and EntitySetName are read as static fields of the child type
                        // and name the entity for CreateItemFromApp.
                        var NEntity = newRelationship.GetType().GetField("EntityName").GetValue(null);
                        var NEntitySet = newRelationship.GetType().GetField("EntitySetName").GetValue(null);
                        SOLLAVO.Core.Apps.Integration.CreateItemFromApp(NEntity.ToString(), NEntitySet.ToString(), appItem.ModuleNamespace, newRelationship, contextRequest);
                    }
                }
                else
                {
                    // relation must name a property of secCompanyModule whose type carries
                    // EntityInfoAttribute, which supplies the key property set on the new object.
                    PropertyInfo propertyItem = item.GetType().GetProperty(relation);
                    var propertyKey = propertyItem.PropertyType.GetMyAttribute<EntityInfoAttribute>();
                    if (propertyKey != null)
                    {
                        var newRelationship = System.Activator.CreateInstance(propertyItem.PropertyType);
                        if (newRelationId != null)
                        {
                            propertyItem.PropertyType.GetProperty(propertyKey.PropertyKeyName).SetValue(newRelationship, newRelationId);
                            item.GetType().GetProperty(relation).SetValue(item, newRelationship);
                        }
                        else
                        {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }
                        Update(item, contextRequest);//Avoid Partially Loaded Properties
                    }
                }
            }
        }
    }
}
#endregion
