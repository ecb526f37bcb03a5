/*
 * Applies business rules to country records (secGeoCountry) over BRBase: reading, counting,
 * creating, updating, bulk writing and deleting them. The GetBy and GetByKey overloads fold their
 * arguments into a ContextRequest whose CustomQuery holds filter, paging and order; many add the
 * ambient user and company unless security restrictions are off. They end in two terminal GetBy
 * methods that pass the query to the base class. QueryBuild, GetSpecificFilter and OnVirtualTaken
 * override base hooks for column projection, free-text search and ordering by name. Writes open
 * their own EFContext and stamp UTC dates and sequential keys. GetByCode and GetAllCountries add a
 * global cache, the latter seeding a near-empty table from a GeoNames web service.
 */
using System.Text;
namespace SOLLAVO.Core.Security.BR {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Dynamic.Core;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Diagnostics;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Microsoft.Extensions.Configuration;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Design;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Internal;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.AspNetCore.Routing;
    using EFCore.BulkExtensions;
    using LinqKit;
    using SOLLAVO.Core.BR;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.Linq;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Security.BusinessObjects;
    using SOLLAVO.Core.Utilities;
    using SOLLAVO.Core.Web;
    using SOLLAVO.Core.Cache;
    using SOLLAVO.Core.Apps;
   
    
    /// <summary>
    /// Country rules bound to entity key "secGeoCountry" under app key "SOLLAVOCoreSecurity"; the
    /// inherited preventSecurityRestrictions flag decides whether reads demand a user and company
    /// and whether writes stamp missing dates.
    /// </summary>
    public class secGeoCountriesBR : BRBase<secGeoCountry> 
    {
        /// <summary>
        /// Shared instance built lazily on first read of Instance; NewInstance and the public
        /// constructors bypass it and give independent objects.
        /// </summary>
        private static secGeoCountriesBR singlenton = null;
        /// <summary>
        /// Created by each constructor and set to null in the cancel branches; most query and write
        /// methods open their own EFContext instead, while the bulk calls in CreateOrUpdateBulk go
        /// through this field.
        /// </summary>
        private EFContext context = null;

        #region Events 
        /// <summary>
        /// Empty override: countries add nothing to the base get and count hooks.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secGeoCountry> e) {
        }

        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secGeoCountry> e) {
        }

        /// <summary>
        /// Reorders a taken result by Name ascending; string keys use the default comparer, so a
        /// list Peru, Chile, (null) comes back as (null), Chile, Peru.
        /// </summary>
        private void OnTaken(object sender, BusinessRulesEventArgs<secGeoCountry> e) {
            
            // Marks the event's result as replaced, paired with the new Items list assigned below;
            // ToList makes that list a new materialized copy.
            e.ReplaceResult = true;

            e.Items = e.Items.OrderBy(p=> p.Name).ToList();

        }

        /// <summary>
        /// Routes the base "taken" hook through OnTaken, so results passing through this hook come
        /// back sorted by name.
        /// </summary>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secGeoCountry> e) {
            this.OnTaken(sender, e);
        }


        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secGeoCountry> e)
        {
        }

        #endregion

        /// <summary>
        /// Returns a fresh instance on each call, unlike Instance, so callers get their own context
        /// field and flags.
        /// </summary>
        public static secGeoCountriesBR NewInstance() {
            return new secGeoCountriesBR();
        }

        /// <summary>
        /// Lazily creates the shared instance on first access and returns the same object
        /// afterwards.
        /// </summary>
        public static secGeoCountriesBR Instance {
            get {
                if (singlenton == null) {
                    singlenton = new secGeoCountriesBR();
                }
                return singlenton;
            }
        }


        public  bool PreventAuditTrail { get; set; }

        /// <summary>
        /// Leaves preventSecurityRestrictions at its default, so read overloads that check it take
        /// user and company from the current context and can throw when those are absent.
        /// </summary>
        public secGeoCountriesBR() {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            base.EntityKey =  "secGeoCountry";
            this.context = new EFContext();
        }
        /// <summary>
        /// Passing true skips the user/company stamping and checks in the GetBy overloads and the
        /// automatic CreatedDate/UpdatedDate stamping in Create, CreateOrUpdateBulk and UpdateBulk.
        /// </summary>
        public secGeoCountriesBR(bool preventSecurity) {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            base.EntityKey =  "secGeoCountry";
            this.preventSecurityRestrictions = preventSecurity;
            this.context = new EFContext();
        }


        /// <summary>
        /// Returns a deferred query over a new EFContext; nothing runs until it is enumerated, and
        /// none of the filter, projection or security handling of the GetBy overloads applies to
        /// it.
        /// </summary>
        public IQueryable<secGeoCountry> Get() {
            var c = new EFContext();
            {
                return c.secGeoCountries.AsQueryable();
            }

        }

        
        /// <summary>
        /// Always-true predicate through the single-predicate GetBy, which stamps user and company
        /// unless restrictions are off and loads no includes.
        /// </summary>
        public List<secGeoCountry> GetAll() {
            return this.GetBy(p=> true);


        }

        
        /// <summary>
        /// includes is a comma-separated list of navigation names handed to the typed terminal
        /// GetBy; no user or company is stamped on this path.
        /// </summary>
        public List<secGeoCountry> GetAll(string includes) {
            return this.GetBy(p=> true, includes);
        }



        /// <summary>
        /// Loads with includes enabled by delegating with loadIncludes set to true.
        /// </summary>
        public secGeoCountry GetByKey(System.Guid guidCountry) {
            return this.GetByKey(guidCountry, true);

        }

        /// <summary>
        /// Looks a country up through the string pipeline: the key is written into a Dynamic LINQ
        /// filter such as GuidCountry = Guid("&lt;36-char D-format guid&gt;"), stored as
        /// FilterExpressionString, and the first match or null is returned.
        /// </summary>
        public secGeoCountry GetByKey(System.Guid guidCountry, bool loadIncludes) {
            Expression<Func<secGeoCountry, bool>> predicate = LinqKit.PredicateBuilder.True<secGeoCountry>();
            string wherePredicate = $"GuidCountry = Guid(\"{guidCountry.ToString()}\")";
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = wherePredicate;
            return this.GetBy(wherePredicate, loadIncludes, contextRequest).FirstOrDefault();
        }


        /// <summary>
        /// With loadRelations false the call goes through GetBy(string, ContextRequest), which
        /// stamps or demands user and company; with true it goes straight to the terminal string
        /// GetBy with empty includes, skipping that check.
        /// </summary>
        public List<secGeoCountry> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest) {
            if (!loadRelations)
                return this.GetBy(strWhere, contextRequest);
            else
                return this.GetBy(strWhere, contextRequest, "");
            
        }

        /// <summary>
        /// Same branching as the overload above, but with a new ContextRequest for each call.
        /// </summary>
        public List<secGeoCountry> GetBy(string strWhere, bool loadRelations) {
            if (!loadRelations)
                return this.GetBy(strWhere, new ContextRequest());
            else
                return this.GetBy(strWhere, new ContextRequest(), "");
        }


        /// <summary>
        /// Uses a typed predicate on GuidCountry instead of the string filter; the include
        /// expressions flow through the params overload, which stamps user and company and converts
        /// them to a comma list.
        /// </summary>
        public secGeoCountry GetByKey(System.Guid guidCountry, params Expression<Func<secGeoCountry, object>>[] includes) {

            string wherePredicate = $"GuidCountry = Guid(\"{guidCountry.ToString()}\")";
            Expression<Func<secGeoCountry, bool>> selectExpression = p=> p.GuidCountry == guidCountry;
            return this.GetBy(selectExpression, includes).FirstOrDefault();
        }

        /// <summary>
        /// String-filter lookup with a comma-separated include list; goes through GetBy(string,
        /// string), so no user or company is stamped.
        /// </summary>
        public secGeoCountry GetByKey(System.Guid guidCountry, string includes) {

            string wherePredicate = $"GuidCountry = Guid(\"{guidCountry.ToString()}\")";
            return this.GetBy(wherePredicate, includes).FirstOrDefault();
        }


        /// <summary>
        /// Passes a null context so the overload below builds one with the usemode.
        /// </summary>
        public secGeoCountry GetByKey(System.Guid guidCountry, string usemode, string includes) {
            return this.GetByKey(guidCountry, usemode, null, includes);
        }

        /// <summary>
        /// When the caller supplies a context, only IsByKey is forced and its own
        /// FilterExpressionString and UseMode are kept; that context must already carry a
        /// CustomQuery or setting IsByKey throws a NullReferenceException.
        /// </summary>
        public secGeoCountry GetByKey(System.Guid guidCountry, string usemode, ContextRequest context, string includes) {
            string wherePredicate = $"GuidCountry = Guid(\"{guidCountry.ToString()}\")";

            // A missing context is replaced by one carrying the key filter, IsByKey and the given
            // usemode.
            if (context == null) {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = wherePredicate;
                context.UseMode =  usemode;
             }
            context.CustomQuery.IsByKey = true;
            return this.GetBy(wherePredicate, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Paging-only wrapper: order and sort direction stay null, so the base class decides
        /// ordering.
        /// </summary>
        public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, int? pageSize, int? page) {
            return this.GetBy(predicate, pageSize, page, null, null);
        }

	/// <summary>
	/// Empty include string selects the typed terminal GetBy; the context is used as given, with no
	/// user or company added.
	/// </summary>
	public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, ContextRequest contextRequest) {
	    return this.GetBy(predicate, contextRequest, "");
	}

	/// <summary>
	/// Turns include expressions into a comma list via IncludeToString, e.g. two expressions give
	/// "A,B"; a null or empty array yields "" and so no includes.
	/// </summary>
	public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secGeoCountry, object>>[] includes) {

            StringBuilder includeStr = new StringBuilder();
            if (includes != null) {
                var listIncludes = includes;
                foreach (var x in listIncludes) {
                    if (includeStr.Length > 0)
                        includeStr.Append(",");
                    includeStr.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(x));
                }
            }

            return this.GetBy(predicate, contextRequest, includeStr.ToString());
	}


	/// <summary>
	/// Builds a fresh request with an empty string filter, so only the typed predicate restricts
	/// rows; no user or company is set.
	/// </summary>
	public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, string includes) {

            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
            return this.GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Stamps the ambient user and company unless restrictions are off, then converts the
        /// include expressions through the overload that joins them.
        /// </summary>
        public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, params Expression<Func<secGeoCountry, object>>[] includes) {

            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!this.preventSecurityRestrictions) {
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = "";
            return this.GetBy(predicate, contextRequest, includes);
        }

        public bool DisableCache { get; set; }

        /// <summary>
        /// Typed terminal query: a null predicate becomes always-true, and the base GetBy receives
        /// the context with an empty where string and an empty includes list, which QueryBuild can
        /// fill; the result is a List, materialized before the using block disposes the context.
        /// </summary>
        public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, ContextRequest contextRequest, string includes) {

            using (var context = new EFContext()) {
                var where = "";
                var includesList = new List<string>();
                if (predicate == null) {
                    predicate = LinqKit.PredicateBuilder.True<secGeoCountry>();
                }

                return base.GetBy(context, predicate, contextRequest, includes, where, includesList, null, null, false, null, null);

            }

        }

	 /// <summary>
	 /// String terminal query: the EFContext is built from the request and the Dynamic LINQ
	 /// predicate string goes to the base GetBy unchanged, along with the comma include list.
	 /// </summary>
	 public List<secGeoCountry> GetBy(string predicateString, ContextRequest contextRequest, string includes) {

            using (var context = new EFContext(contextRequest)) {
                string where = "";
                var includesList = new List<string>();
                return base.GetBy(context, predicateString, contextRequest, includes, where, includesList, null, null, false, null, null, "");
            }

        }


        /// <summary>
        /// Runs a summary operation named by function over rows matching filterString; fields must
        /// be non-null, since it is split on commas, e.g. "Area,Name" becomes ["Area","Name"], and
        /// the other base arguments are passed as null, false or empty.
        /// </summary>
        public secGeoCountry GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest) {


            using (var context = new EFContext(contextRequest)) {

                string predicate = "";
                
                string[] fieldsArray = fields.Split(char.Parse(","));

                List<string> listOfObjectTypes = new List<string>();

                string usemodeDefined = null;
                string predicateHql = null;
                bool preventCheckExist = false;
                string filterStringDefined = null;
                string entityName = null;

                return base.GetSummaryOperation(context, new SOLLAVO.Core.Security.BusinessObjects.secGeoCountry(), function, filterString, usemode, filterStringDefined, predicateHql, preventCheckExist, entityName, usemodeDefined, predicate, contextRequest, fieldsArray);
            }

        }

        /// <summary>
        /// Projection hook: when the caller named no properties, all scalar columns below are
        /// selected; for "getby" and "sum" the key and the root of OrderBy are added,
        /// SelectedFields is built from the property list, and remaining includes become navigation
        /// selections.
        /// </summary>
        protected override void QueryBuild(string predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList) {

                    // Default projection of 19 scalar columns; GuidCountry is not among them and
                    // is added below only for "getby" and "sum".
                    if (contextRequest.CustomQuery.SpecificProperties.Count == 0) {
                        contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.ISO_CODE);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.Name);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.OtherNames);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.ISO_CODE3);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.ISO_NUMERIC);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.fips);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.Capital);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.Area);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.Continent);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.GeonameId);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.CurrencyCode);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.CurrencyName);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.PhoneCode);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.Languages);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.SyncDate);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.Bytes);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.CreatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.UpdatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secGeoCountry.PropertyNames.ZipCode);
                    }

                    // 1. Ensure the Primary Keys
                    if (method == "getby" || method == "sum") {

                        // Ensure the key
                        if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidCountry")) {
                        // Adds the key so each projected row still carries GuidCountry when the
                        // caller's property list left it out.
                        contextRequest.CustomQuery.SpecificProperties.Add("GuidCountry");
                        }

                        // Ensure orderBy exists
                        if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy)) {
                            // The ordering property must be in the projection; for a dotted path
                            // only the first segment is kept, e.g. "A.B" adds "A", and it is added
                            // once.
                            var existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                            if (contextRequest.CustomQuery.OrderBy.Contains(".")) {
                                // The OrderBy contains a subproperty
                                existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."))[0];
                            }
                            if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy)) {
                                contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                            }
                        }
                    }

                    // Main request?
                    var isDetail = contextRequest.IsFromUI("secGeoCountries", SOLLAVO.Core.My.UIActions.GetForDetails, contextRequest);
                    var where = predicate + filter.GetFilterComplete();

                    // Runs only when no fields were chosen yet: each property becomes a field
                    // whose Name and Linq are both the property name; for "getby"/"sum" an include
                    // with the same name is dropped so it is not selected twice.
                    if (contextRequest.CustomQuery.SelectedFields.Count == 0) {
                        foreach(var p in contextRequest.CustomQuery.SpecificProperties) {
                            var prop = p;
                            contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = p, Linq = prop });
                            if (method == "getby" || method == "sum") {

                                if (includesList.Contains(p))
                                    includesList.Remove(p);
                            }
                        }
                    }

                    // Each remaining non-empty include is selected as a navigation, e.g.
                    // "secGeoStates" becomes Linq "it.secGeoStates as secGeoStates".
                    if (method == "getby" || method == "sum") {
                            foreach(var p in includesList.Where(p=> !string.IsNullOrEmpty(p) )) {
                                contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = p, Linq = "it." + p + " as " + p });
                            }
                    }
                    BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secGeoCountry> e = null;
                    if (e != null)
                        contextRequest = e.ContextRequest;

        }

	/// <summary>
	/// loadRelations true loads the four navigation sets named in the string; false loads none.
	/// </summary>
	public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, bool loadRelations, ContextRequest contextRequest) {
	    if (!loadRelations)
                return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest,  "secProfiles,secProfiles1,secGeoStates,secGeoZipCodeItems");

	}

        /// <summary>
        /// Puts paging and sort into a new CustomQuery and goes through the typed overload that
        /// adds no user or company.
        /// </summary>
        public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection) {
            return this.GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery() { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }


	
	    /// <summary>
	    /// Unlike the other typed overloads this one also copies CurrentContext, and sets the
	    /// filter string to null rather than ""; with restrictions on, it reads
	    /// Context.CurrentContext without a null check.
	    /// </summary>
	    public List<secGeoCountry> GetBy(Expression<Func<secGeoCountry, bool>> predicate) {

            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!this.preventSecurityRestrictions) {
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return this.GetBy(predicate, contextRequest, "");
        }
        




        /// <summary>
        /// Free-text search: filter must be non-null and of the form "prefix|text"; only the
        /// segment after the first '|' is used ("x|pe|q" gives "pe"), and without a '|' the result
        /// is "".
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest) {
            string where = "";

            string specificFilter = string.Empty;
            if (filter.Contains("|")) {
                specificFilter = filter.Split(char.Parse("|"))[1];
            }

            if (!string.IsNullOrEmpty(specificFilter)) {
                var builderPredicate = new StringBuilder();


                var filterText = specificFilter;

                var filterTextBuilder = new StringBuilder();
                filterTextBuilder.Append(filterText);

                // Backslashes are escaped before quotes so the text stays one string literal in
                // the dynamic expression: a"b becomes a\"b and ab\ becomes ab\\; reversing the
                // order would double the backslashes added for quotes.
                string filterTextReal = filterTextBuilder.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"");
                StringBuilder filtersInCaseDictionary = new StringBuilder();

                // ORs Contains over 12 text columns, e.g. "pe" gives ISO_CODE.Contains("pe") OR
                // Name.Contains("pe") OR ...; Area, ISO_NUMERIC and the date columns are not
                // searched.
                filtersInCaseDictionary.Append($"ISO_CODE.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"Name.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"OtherNames.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"ISO_CODE3.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"fips.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"Capital.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"Continent.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"CurrencyCode.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"CurrencyName.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"PhoneCode.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"Languages.Contains(\"{filterTextReal}\")");
                filtersInCaseDictionary.Append(" OR ");
                filtersInCaseDictionary.Append($"ZipCode.Contains(\"{filterTextReal}\")");
                where = filtersInCaseDictionary.ToString();

            }
            return where;
        }


        /// <summary>
        /// Fills usemode with null and forwards to the overload that also takes usemode.
        /// </summary>
        public List<secGeoCountry> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams) {
            return this.GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Fills the context with null and forwards to the overload that builds the full request.
        /// </summary>
        public List<secGeoCountry> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams) {
            return this.GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Full paged string query: missing orderBy defaults to UpdatedDate; only the exact
        /// lowercase "desc" sorts descending, so "DESC" sorts ascending; extraParams (Delete passes
        /// key arrays) go into CustomQuery.
        /// </summary>
        public List<secGeoCountry> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams) {

            if (string.IsNullOrEmpty(orderBy))
                orderBy = "UpdatedDate";

            SortDirection sortDirection = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir)) {
                if (orderDir == "desc")
                    sortDirection = SortDirection.Descending;
            }
            if (context == null) {
                context = new ContextRequest();
            }
            // A caller's UseMode wins; usemode only fills an unset one.
            if (context.UseMode == null && usemode != null)
                context.UseMode = usemode;

            if (context.CustomQuery == null)
                context.CustomQuery = new CustomQuery();
             context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDirection;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // With restrictions on and no CurrentContext on the request, the ambient user and
            // company are both required, otherwise an exception is thrown.
            if (!this.preventSecurityRestrictions && context.CurrentContext == null) {
                if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null) {
                            context.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                            context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                        } else throw new Exception("The security rule require a specific user and company");
            }

            return this.GetBy(filter, context);

        }

        /// <summary>
        /// A null request is replaced by a fresh one with a CustomQuery; a caller's request must
        /// already have a CustomQuery, since the filter string is written into it before the
        /// terminal call.
        /// </summary>
        public List<secGeoCountry> GetBy(string strWhere, ContextRequest contextRequest) {

            if (contextRequest == null) {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                    contextRequest.CustomQuery = new CustomQuery();
            }

            // Fills user and company only if either is missing, taking both from the ambient
            // context, and throws when that context lacks them.
            if (!this.preventSecurityRestrictions) {
                if (contextRequest.User == null || contextRequest.Company == null) {
                    if (SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null) {
                        contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                        contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                    } else {
                        throw new Exception("The security rule require a specific User and Company ");
                    }
                }
            }
            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return this.GetBy(strWhere, contextRequest, "");

        }

        /// <summary>
        /// Null includes are passed on; no user or company is stamped on this path.
        /// </summary>
        public List<secGeoCountry> GetBy(string strWhere) {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return this.GetBy(strWhere, contextRequest, null);
        }

        /// <summary>
        /// Like the overload above, but with a caller-given include list.
        /// </summary>
        public List<secGeoCountry> GetBy(string strWhere, string includes) {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;


            return this.GetBy(strWhere, contextRequest, includes);
        }





#region Writes

        /// <summary>
        /// Creates with the ambient user and company; reading Context.CurrentContext here assumes
        /// one is set.
        /// </summary>
        public secGeoCountry Create(secGeoCountry entity) {

            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return this.Create(entity, contextRequest);
        }

        /// <summary>
        /// Creates one row: stamps missing UTC dates unless restrictions are off, assigns a key
        /// when empty, copies the scalar columns onto a new entity, attaches it and runs the base
        /// Create; the caller's object is returned with its key and dates filled.
        /// </summary>
        public secGeoCountry Create(secGeoCountry entity, ContextRequest contextRequest) {
            bool mustReturn = false;

            if (contextRequest != null) {
                if (contextRequest.PreventInterceptors)
                    mustReturn = true;
                
            }

            using (var context = new EFContext()) {

                // A separate copy is attached so the caller's object is not tracked by this
                // context; only the scalar columns listed below are copied, so navigation
                // collections on the input are left out.
                secGeoCountry _secGeoCountry = new secGeoCountry();

                #region business

            // With restrictions off, no dates are stamped here, and a row can be written with null
            // CreatedDate/UpdatedDate.
            if (!this.preventSecurityRestrictions) {
            if (!entity.CreatedDate.HasValue) {
                entity.CreatedDate = System.DateTime.Now.ToUniversalTime();
            }
            if (!entity.UpdatedDate.HasValue) {
                entity.UpdatedDate = System.DateTime.Now.ToUniversalTime();
            }
            }
                // Business rules
                BusinessRulesEventArgs<secGeoCountry> eventArgs = null;

                if (eventArgs != null) {
                    if (eventArgs.Cancel) {
                        this.context = null;
                        return eventArgs.Item;
                    }
                }
                #endregion

                // GUID if it has not been defined
                if (entity.GuidCountry == Guid.Empty) {
                    // An empty key is replaced by a value from UUID.NewSequential and written back
                    // onto the caller's entity, which is then returned.
                    entity.GuidCountry = UUID.NewSequential();
                }
                
                _secGeoCountry.GuidCountry = entity.GuidCountry;
_secGeoCountry.ISO_CODE = entity.ISO_CODE;
_secGeoCountry.Name = entity.Name;
_secGeoCountry.OtherNames = entity.OtherNames;
_secGeoCountry.GuidCountry = entity.GuidCountry;
_secGeoCountry.ISO_CODE3 = entity.ISO_CODE3;
_secGeoCountry.ISO_NUMERIC = entity.ISO_NUMERIC;
_secGeoCountry.fips = entity.fips;
_secGeoCountry.Capital = entity.Capital;
_secGeoCountry.Area = entity.Area;
_secGeoCountry.Continent = entity.Continent;
_secGeoCountry.GeonameId = entity.GeonameId;
_secGeoCountry.CurrencyCode = entity.CurrencyCode;
_secGeoCountry.CurrencyName = entity.CurrencyName;
_secGeoCountry.PhoneCode = entity.PhoneCode;
_secGeoCountry.Languages = entity.Languages;
_secGeoCountry.SyncDate = entity.SyncDate;
_secGeoCountry.Bytes = entity.Bytes;
_secGeoCountry.CreatedDate = entity.CreatedDate;
_secGeoCountry.UpdatedDate = entity.UpdatedDate;
_secGeoCountry.ZipCode = entity.ZipCode;
// The copy is tracked as Added before the base Create receives the context, the entity key and the
// app key.
context.secGeoCountries.Add(_secGeoCountry);
                this.Create(_secGeoCountry, context, "secGeoCountry", "SOLLAVOCoreSecurity", contextRequest);
		       

if (contextRequest != null) {
                if (contextRequest.PreventInterceptors)
                    mustReturn = true;
 
            }

                if (eventArgs != null) if (eventArgs.Item != null) {
                            return eventArgs.Item; // For Replaces!!!
                        }
                // Returns the input, not the tracked copy; it already carries the generated key
                // and stamped dates.
                return entity;
            }
        }

        /// <summary>
        /// Uses the ambient user and company for every entity in the list.
        /// </summary>
        public void Create(List<secGeoCountry> entities) {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            this.Create(entities, contextRequest);
        }
        
        /// <summary>
        /// Creates items one at a time, each with its own EFContext and stamping; there is no
        /// shared transaction in this loop, and an exception stops at the failing item.
        /// </summary>
        public void Create(List<secGeoCountry > entities, ContextRequest contextRequest) {
            foreach(var entity in entities) {
                this.Create(entity, contextRequest);
            }
        }

        /// <summary>
        /// Action "cu" selects the insert-or-update bulk path.
        /// </summary>
        public void CreateOrUpdateBulk(List<secGeoCountry > entities, ContextRequest contextRequest)
        {
            this.CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// An empty list does nothing; otherwise the caller's objects are changed in place (keys,
        /// dates) before one bulk call chosen by actionKey.
        /// </summary>
        private void CreateOrUpdateBulk(List<secGeoCountry > entities, string actionKey,ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                bool mustReturn = false;

                if (contextRequest != null)
                {
                    if (contextRequest.PreventInterceptors)
                        mustReturn = true;

                }


                    foreach (var entity in entities)
                    {
                        // Every item gets a key first, so an upsert can match or insert each row.
                        if (entity.GuidCountry == Guid.Empty)
                        {
                            entity.GuidCountry = UUID.NewSequential();
                        }
                        if (!this.preventSecurityRestrictions)
                        {
                            // CreatedDate is filled only on insert paths ("c", "cu"); UpdatedDate
                            // is filled whenever missing, but an existing one is kept.
                            if (actionKey != "u")
                            {
                                if (!entity.CreatedDate.HasValue)
                                {
                                    entity.CreatedDate = System.DateTime.Now.ToUniversalTime();
                                }
                            }

                            if (!entity.UpdatedDate.HasValue)
                            {
                                entity.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                            }
                        }
                    }
                    

                   
                    // actionKey "c" inserts, "u" updates, and any other value upserts via
                    // EFCore.BulkExtensions; the bulk call runs on the instance field context, and
                    // the EFContext opened here is disposed when the block ends.
                    using (var contextt = new EFContext())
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
        /// Action "c" makes this a pure bulk insert.
        /// </summary>
        public void CreateBulk(List<secGeoCountry > entities, ContextRequest contextRequest) {
            this.CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        public void UpdateAgile(secGeoCountry  item, params string[] fields)
        {
            this.UpdateAgile(item, null, fields);
        }

        /// <summary>
        /// Updates only the named fields: the request is copied via BuildContextRequestCopySafe so
        /// adding UpdatedDate does not alter the caller's list, and UpdatedDate is set to now even
        /// when restrictions are off.
        /// </summary>
        public void UpdateAgile(secGeoCountry  item, ContextRequest  contextRequest, params string[] fields)
        {
            ContextRequest copyContextRequest = null;
            if (contextRequest != null)
                copyContextRequest = SOLLAVO.Core.My.Context.BuildContextRequestCopySafe(contextRequest);
            
            bool mustReturn = false;

            if (contextRequest?.PreventInterceptors == true)
                mustReturn = true;
                

            // Business rules
            BusinessRulesEventArgs<secGeoCountry> eventArgs = null;
            if (eventArgs != null) if (eventArgs.Cancel) {
                    return;
                }

            using (var context = new EFContext()) {
            item.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                        // UpdatedDate is added to the copy's property list only when that list is
                        // non-empty, so the new stamp is written with the other fields.
                        if (copyContextRequest != null)
                        if (copyContextRequest.CustomQuery?.SpecificProperties.Count() > 0) {
                            if (!copyContextRequest.CustomQuery.SpecificProperties.Contains("UpdatedDate"))
                                copyContextRequest.CustomQuery.SpecificProperties.Add("UpdatedDate");
                        }
                            base.UpdateAgile(item, context, copyContextRequest, fields.ToList());
            }
        }

        /// <summary>
        /// fields become the request's specific properties; the bulk update below writes only
        /// them and the key.
        /// </summary>
        public void UpdateBulk(List<secGeoCountry> items, params string[] fields) {
            // Each field name becomes a specific property, e.g. "Name","Capital" gives [Name,
            // Capital]; with no fields the list stays empty.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            foreach (var f in fields) {
                contextRequest.CustomQuery.SpecificProperties.Add(f);
            }
            this.UpdateBulk(items, contextRequest);

        }

         /// <summary>
         /// Deletes by key without loading rows: each item becomes a stub holding only GuidCountry
         /// marked Deleted, and one SaveChanges removes them all; duplicate keys in the list make a
         /// later Entry call throw, since EF Core tracks one instance per key.
         /// </summary>
         public void DeleteBulk(List<secGeoCountry> entities, ContextRequest contextRequest = null) {

            using (var context = new EFContext()) {

                foreach (var item in entities) {
                    var _secGeoCountry = new secGeoCountry{GuidCountry = item.GuidCountry}; 
                    
                    context.Entry(_secGeoCountry).State = EntityState.Deleted;
            }

                int count = context.SaveChanges();
					
                // A count mismatch is logged, not thrown, e.g. 3 requested and 2 removed logs "Has
                // been changed 2 items but the expected value is: 3".
                if (count != entities.Count) {
                    SOLLAVO.Core.My.EventLog.Error("Has been changed " + count.ToString() + " items but the expected value is: " + entities.Count.ToString());
                }
		    }


        }

        /// <summary>
        /// Empty lists do nothing; items without UpdatedDate get the current UTC time unless
        /// restrictions are off, items that already carry one keep it, and BulkUpdate matches rows
        /// on GuidCountry.
        /// </summary>
        public void UpdateBulk(List<secGeoCountry> items, ContextRequest contextRequest) {

            if (items.Count() > 0) {
                bool mustReturn = false;
                foreach (var item in items) {
                    if (!this.preventSecurityRestrictions) {
                        if (!item.UpdatedDate.HasValue) {
                            item.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                        }
                    }
                }

                using (var context = new EFContext()) {
                    BulkUpdate(context, items, contextRequest, "GuidCountry");
                }
            }
			
        }

        /// <summary>
        /// Updates with the ambient user and company taken from Context.CurrentContext.
        /// </summary>
        public secGeoCountry Update(secGeoCountry entity) {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return this.Update(entity, contextRequest);

        }

        /// <summary>
        /// Loads the stored row by key, copies the input's scalar values onto it with SetValues,
        /// sets UpdatedDate to now, keeps CreatedDate and Bytes unchanged and saves; a missing row
        /// makes Entry throw an ArgumentNullException.
        /// </summary>
        public secGeoCountry Update(secGeoCountry entity, ContextRequest contextRequest) {
            if (contextRequest == null) {
                contextRequest = new ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            using (var context = new EFContext()) {
                // Business rules
                BusinessRulesEventArgs<secGeoCountry> e = null;
                bool mustReturn = false;
                if (contextRequest != null) {
                    if (contextRequest.PreventInterceptors)
                        mustReturn = true;
                }

                if (e != null) {
                    if (e.Cancel) {
                        return e.Item;
                    }
                }

                var otherContextReq = contextRequest.CopySafe();
                otherContextReq.CustomQuery.IncludeDeleted = true;
                otherContextReq.CustomQuery.IncludeAllCompanies = true;
                otherContextReq.PreventInterceptors = true;
                
                secGeoCountriesBR tempInstance = new secGeoCountriesBR(true);

                var itemPersisted = context.secGeoCountries.FirstOrDefault(p => p.GuidCountry == entity.GuidCountry);
                
                // SetValues copies matching scalar properties only; the UTC stamp set on the
                // tracked row, not on the input, is what gets saved.
                context.Entry(itemPersisted).CurrentValues.SetValues(entity);
                itemPersisted.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                // CreatedDate and Bytes are excluded from the UPDATE, so values on the input for
                // those columns are ignored.
                context.Entry(itemPersisted).Property(x => x.CreatedDate).IsModified = false;
context.Entry(itemPersisted).Property(x => x.Bytes).IsModified = false;
context.SaveChanges();
                // Returns the input object, which does not receive the UpdatedDate stamped on the
                // tracked row.
                return entity;

            }

        }

        /// <summary>
        /// Save runs Create for every entity, never Update.
        /// </summary>
        public secGeoCountry Save(secGeoCountry entity) {
            return this.Create(entity);
        }

        /// <summary>
        /// Returns the length of the input list, not a count of rows written.
        /// </summary>
        public int Save(List<secGeoCountry> entities) {

            this.Create(entities);
            return entities.Count;
        }

        /// <summary>
        /// Passes a null request, which flows through to the list Delete.
        /// </summary>
        public void Delete(secGeoCountry entity) {
            this.Delete(entity, null);
            }

        /// <summary>
        /// Wraps the single entity in a list so it takes the list path with its per-item error
        /// logging.
        /// </summary>
        public void Delete(secGeoCountry entity, ContextRequest contextRequest) {

            List<secGeoCountry> entities = new List<secGeoCountry>();
            entities.Add(entity);
            this.Delete(entities, contextRequest);

        }

        /// <summary>
        /// Loads the rows to delete via the full paged GetBy, with the key array passed as
        /// extraParams; a new default instance is used, so that load checks user and company even
        /// when this instance has restrictions off.
        /// </summary>
        public void Delete(string query, System.Guid[] guids, ContextRequest contextRequest) {

            secGeoCountriesBR tempInstance = new secGeoCountriesBR();

            var entities = tempInstance.GetBy(query, null, null, null, null, null, contextRequest, guids);

            this.Delete(entities, contextRequest);

        }

        /// <summary>
        /// Marks the given entity Deleted in a new context and saves at once; its key must be set,
        /// and when shared event args are passed without PreventPartialPropagate, their Item is set
        /// to this entity.
        /// </summary>
        public void Delete(secGeoCountry entity, ContextRequest contextRequest, BusinessRulesEventArgs<secGeoCountry> eventArgs = null) {
            using (var context = new EFContext()) {
                // Business rules
                BusinessRulesEventArgs<secGeoCountry> e = null;

                List<secGeoCountry> items = new List<secGeoCountry>();
                items.Add(entity);
                if (eventArgs != null) {
                    if (!eventArgs.PreventPartialPropagate) {
                        if (eventArgs != null)
                            eventArgs.Item = entity;
 
                    }
                }

                if (e != null) {
                    if (e.Cancel) {
                        this.context = null;
                        return;
                    }
                }
                context.Entry(entity).State = EntityState.Deleted;
                context.SaveChanges();

                if (eventArgs == null || !eventArgs.PreventPartialPropagate) {
                    if (e == null)
                        e = new BusinessRulesEventArgs<secGeoCountry>() { ContextRequest = contextRequest, Item = entity, Items = null };
                }


            }

        }

        /// <summary>
        /// Deletes items one by one, each with its own save, sharing one event-args object whose
        /// Item is set only when the list has exactly one entity.
        /// </summary>
        public void Delete(List<secGeoCountry> entities, ContextRequest contextRequest = null) {


            // Business rules
            BusinessRulesEventArgs<secGeoCountry> e = null;
            if (e != null) {
                if (e.Cancel) {
                context = null;
                return;
                }
            }

            BusinessRulesEventArgs<secGeoCountry> otherEventArgs = new BusinessRulesEventArgs<secGeoCountry>();
            if (e != null)
                otherEventArgs = e;
            else
            otherEventArgs = new BusinessRulesEventArgs<secGeoCountry>() { ContextRequest = contextRequest, Item = entities.Count == 1 ? entities[0] : null, Items = entities };

            // A failure is logged and the loop goes on, e.g. with 3 items where the second fails,
            // the first and third are deleted and one error is logged; exceptions do not reach the
            // caller.
            foreach (var item in entities) {
                
                try {

                    // We must to pass the other event args because we want to avoid show a message per each item...
                    this.Delete(item, contextRequest, otherEventArgs);

                } catch (Exception ex) {
                    SOLLAVO.Core.My.EventLog.Error(ex);
                    
                }
            }

            if(e == null)
            e = new BusinessRulesEventArgs<secGeoCountry>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };
        }

#endregion


        /// <summary>
        /// Counts with the ambient user and company on the request, which the typed count overload
        /// does not read.
        /// </summary>
        public int GetCount(Expression<Func<secGeoCountry, bool>> predicate) {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Counts straight on the table, with a null predicate meaning all rows; the contextRequest
        /// is not consulted, so no projection or base filtering applies.
        /// </summary>
        public int GetCount(Expression<Func<secGeoCountry, bool>> predicate, ContextRequest contextRequest) {

            using (var context = new EFContext()) {

                if (predicate == null) {
            predicate = LinqKit.PredicateBuilder.True<secGeoCountry>();
        }
                // AsExpandable lets LinqKit expand predicates built with PredicateBuilder before
                // EF Core translates the count.
                return context.secGeoCountries.AsQueryable().AsExpandable().Count(predicate);
            }

        }


        /// <summary>
        /// Forwards with a null usemode.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest) {
            return GetCount(predicate, null, contextRequest);
        }

        /// <summary>
        /// Counts with the ambient user and company on the request.
        /// </summary>
        public int GetCount(string predicate) {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, contextRequest);
        }

        public int GetCount(string predicate, string usemode) {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, usemode, contextRequest);
        }

        /// <summary>
        /// String-predicate count done by the base class, with an empty where and includes list.
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest) {

            using (var context = new EFContext()) {
                string where = "";
                var includesList = new List < string> () ;
                return base.GetCount(context, predicate, usemode, contextRequest, includesList, null, null, false, null, null, where);
            }

        }

        /// <summary>
        /// Always-true predicate, so every row in the table is counted.
        /// </summary>
        public int GetCount()
        {
            return this.GetCount(p => true);
        }

        /// <summary>
        /// Sets a relation on each item matched by query and ids: "A.B|C" builds a link object of
        /// A's element type with B set to the item's key and C to relationValue, saved via
        /// CreateItemFromApp; a plain name sets a single navigation and calls Update.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, System.Guid[] ids, ContextRequest contextRequest) {

            var items = this.GetBy(query, null, null, null, null, null, contextRequest, ids);

            // The module comes from the "area" route or query value and supplies the namespace
            // used when creating link objects.
            var module = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (var item in items) {

                Guid? relationvalueKey = null;

                // An empty relationValue leaves the key null, which in the single-navigation
                // branch clears the relation; a non-empty value that is not a Guid throws a
                // FormatException.
                if (!string.IsNullOrEmpty(relationValue))
                    relationvalueKey = Guid.Parse(relationValue);

                // A dotted relation must also contain '|', since the second part is read as the
                // key property to set; "A.B|C" gives prop "A", prop2 "B" and key "C".
                if (relation.Contains(".")) {

                    var arrRelation = relation.Split(char.Parse("|"));

                    var arrRelationProp = arrRelation[0].Split(char.Parse("."));

                    var prop = arrRelationProp[0];
                    var prop2 = arrRelationProp[1];
                    var setPropertyKey = arrRelation[1];

                    var typeProperty = SOLLAVO.Core.Entities.Utils.GetTypeFromList(item.GetType().GetProperty(prop));
                    var instance = Activator.CreateInstance(typeProperty);
                    var prop2Instance = instance.GetType().GetProperty(prop2);
                    var infoType = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(typeProperty);
                    var prop3Instance = instance.GetType().GetProperty(setPropertyKey);

                    // Items whose target type lacks either property or the EntityInfo attribute
                    // are skipped without error.
                    if (prop2Instance != null && infoType != null && prop3Instance != null) {
                        var info = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                        var guidOrigin = item.GetType().GetProperty(info.PropertyKeyName).GetValue(item);

                        if(guidOrigin != null)
                            prop2Instance.SetValue(instance, guidOrigin);

                        // Parsed directly here, so in the dotted form an empty relationValue
                        // throws.
                        prop3Instance.SetValue(instance, Guid.Parse(relationValue));

                        var entityNameFieldProperty = instance.GetType().GetField("EntityName");
                        var entitySetNameFieldProperty = instance.GetType().GetField("EntitySetName");
                        // EntityName and EntitySetName are read as static fields (null target) and
                        // must exist on the link type.
                        var entityName = entityNameFieldProperty.GetValue(null);
                        var entitySetName = entitySetNameFieldProperty.GetValue(null);
                        SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, instance, contextRequest);

                    }

                }else {
                    var prop = item.GetType().GetProperty(relation);

                    var info = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(prop.PropertyType);
                    // Only navigation types carrying the EntityInfo attribute are set; others are
                    // left untouched and not saved.
                    if (info != null) {
                        var instance = Activator.CreateInstance(prop.PropertyType);
                        if (relationvalueKey.HasValue)
                        {
                            var propValue = prop.PropertyType.GetProperty(info.PropertyKeyName);
                            propValue.SetValue(instance, relationvalueKey);
                            item.GetType().GetProperty(relation).SetValue(item, instance);
                        }
                        else
                        {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }
                        // Each changed item is saved through Update with the same request.
                        this.Update(item, contextRequest);
                    }
                }


            }
        }

        /// <summary>
        /// Looks a country up by exact ISO_CODE, e.g. "PE", under global cache key "country-PE";
        /// only hits are cached, so unknown codes hit the database on each call.
        /// </summary>
        public secGeoCountry GetByCode(string countryCode)
        {

            secGeoCountry country = SOLLAVO.Core.Cache.Caching.GetFromGlobal("country-" + countryCode) as secGeoCountry;
            if (country == null)
            {
                // On a cache miss, queries through the single-predicate GetBy, which stamps user
                // and company unless restrictions are off.
                country = GetBy(p => p.ISO_CODE == countryCode).FirstOrDefault();

                if (country != null)
                {
                    SOLLAVO.Core.Cache.Caching.SetToGlobal(country, "country-" + countryCode); 
                }
            }
            return country;


        }
        /// <summary>
        /// Returns all countries from global key "all-countries"; on a miss it reads the table,
        /// seeds it from the GeoNames service when it holds at most one row, then reloads.
        /// </summary>
        public List<secGeoCountry> GetAllCountries()
        {
            List<secGeoCountry> countries = SOLLAVO.Core.Cache.Caching.GetFromGlobal("all-countries") as List<secGeoCountry>;
            if (countries == null)
            {
                countries = this.GetBy(p => true);
                // Fetched countries are inserted when the table is empty or holds a single row.
                if (countries.Count <= 1)
                {
                    // call web service...
                    GeoNamesService svc = new GeoNamesService();
                    var countries3 = svc.GetCountries();
                    if (countries3.Count > 0)
                    {
                        List<secGeoCountry> countriesToAdd = new List<secGeoCountry>();
                        foreach (var c3 in countries3)
                        {
                            var c = new secGeoCountry();

                            // Both conversions share one try, so a bad area value also leaves
                            // ISO_NUMERIC unset; errors are swallowed and the country is still
                            // added.
                            try
                            {
                                c.Area = Convert.ToDecimal(c3.areaInSqKm);
                                c.ISO_NUMERIC = Convert.ToInt32(c3.isoNumeric);
                            }
                            catch (Exception)
                            {
                                
                            }
                            // Only these service fields are mapped; OtherNames, ISO_CODE3, fips,
                            // CurrencyName, PhoneCode and ZipCode stay unset, and CreateBulk
                            // assigns keys and dates.
                            c.Capital = c3.capital;
                            c.Continent = c3.continent;
                            c.CurrencyCode = c3.currencyCode;
                            c.GeonameId = c3.geonameId;
                            c.Languages = c3.languages;
                            c.ISO_CODE = c3.countryCode;
                            c.Name = c3.countryName;
                            countriesToAdd.Add(c);
                        }
                        // Insert the rest of the countries
                        var itemForRemove = countries.FirstOrDefault();
                        // Drops the fetched country whose code matches the single existing row,
                        // e.g. an existing "PE" is not inserted twice; with an empty table
                        // itemForRemove is null and every fetched row is kept.
                        countriesToAdd = countriesToAdd.Where(p => itemForRemove == null || p.ISO_CODE != itemForRemove.ISO_CODE).ToList();
                        // Bulk insert of the fetched list; its keys and, unless restrictions are
                        // off, its dates are filled in place before insertion.
                        this.CreateBulk(countriesToAdd, new ContextRequest());
                        ContextRequest contextRequest2 = new ContextRequest();
                        contextRequest2.PreventInterceptors = true;
                        // Reloads from the table so the returned list includes the inserted rows.
                        countries = this.GetBy(p => true);

                    }

                }

                // Only lists with more than one row are cached, so an empty or single-row table
                // triggers the service again on the next call.
                if (countries != null && countries.Count > 1)
                {
                    
                    SOLLAVO.Core.Cache.Caching.SetToGlobal(countries, "all-countries"); 
                }
            }
            

            // Can return an uncached list, including an empty one, when seeding added nothing.
            return countries;



        }

	
    }
}
