/*
 * Reads and writes secCompAppFeature records on top of BRBase, and each operation opens its own
 * EFContext. The many GetBy, GetByKey and GetCount overloads fill in a ContextRequest (user,
 * company, filter string, paging, use mode, includes). They then funnel into two worker overloads,
 * one for LINQ predicates and one for dynamic filter strings, which hand the fixed includes list
 * and a GuidCompany tenant filter to the base class. QueryBuild overrides a base hook to decide
 * which columns and related objects are projected. The getting and counting hooks widen the query
 * to all companies. The write methods stamp UTC dates, the company key and foreign keys before
 * saving, unless preventSecurityRestrictions is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using LinqKit;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.BR;
using static SOLLAVO.Core.Cache.Caching;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Utilities;
using SOLLAVO.Core.Web;
using ExpressionExtensions = LinqKit.Extensions;
using EFCore.BulkExtensions;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Business rules for secCompAppFeature; the generic BRBase supplies the shared GetBy,
    /// GetCount, Create and UpdateAgile machinery that these overloads call into.
    /// </summary>
    public class secCompAppFeaturesBR : SOLLAVO.Core.BR.BRBase<secCompAppFeature>
    {

        #region "Singleton implementation"

        #region "Singleton properties"
        /// <summary>
        /// Holds the shared instance handed out by Instance; it is created lazily on first read and
        /// reused afterwards.
        /// </summary>
        private static secCompAppFeaturesBR singlenton;
        #endregion

        #region "Singleton methods"
        /// <summary>
        /// Returns a fresh object on every call, so its preventSecurityRestrictions,
        /// PreventAuditTrail and DisableCache settings are not shared with the Instance object.
        /// </summary>
        public static secCompAppFeaturesBR NewInstance()
        {
            return new secCompAppFeaturesBR();
        }
        public static secCompAppFeaturesBR Instance
        {
            get
            {
                // Created on first access only; every later read returns the same object.
                if (singlenton == null)
                    singlenton = new secCompAppFeaturesBR();
                return singlenton;
            }
        }
        #endregion

        #endregion "Singleton implementation"

        #region "Business Rules"
        /// <summary>
        /// Set by both constructors; the query and write methods below open their own EFContext in
        /// using blocks rather than reading this field.
        /// </summary>
        private EFContext context;
        /// <summary>
        /// Routes getting through the same handler as counting, so both operations get the same
        /// all-companies setting.
        /// </summary>
        private void OnGetting(object sender, BusinessRulesEventArgs<secCompAppFeature> e)
        {
                OnCountingGetting(sender, e);

        }

        #region "On Entity Methods"
        /// <summary>
        /// Base-class getting hook for this entity; it forwards to OnGetting.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secCompAppFeature> e)
        {
            this.OnGetting(sender, e);
        }
        /// <summary>
        /// Base-class counting hook; forwards to OnCounting, which ends in OnCountingGetting.
        /// </summary>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secCompAppFeature> e)
        {
            OnCounting(sender, e);
        }

        /// <summary>
        /// Left empty: no rule runs after items are taken.
        /// </summary>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secCompAppFeature> e)
        {

        }

        /// <summary>
        /// Left empty: summary operations get no extra rule here.
        /// </summary>
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secCompAppFeature> e)
        {

        }

        #endregion


        private void OnCounting(object sender, BusinessRulesEventArgs<secCompAppFeature> e)
        {
            OnCountingGetting(sender, e);

        }

        #region Util for broken querys
        /// <summary>
        /// Registers Price as a computed field read from the related secFeatureConcept. Records
        /// with no concept get null. QueryBuild runs this at the end unless the request sets
        /// PreventInterceptors.
        /// </summary>
        private void OnQuerySettings(object sender, BusinessRulesEventArgs<secCompAppFeature> e)
        {
            // The expression is written in the dynamic query language, where "it" is the current
            // row; iif guards the navigation so a missing concept yields null rather than an
            // error.
            e.SetQueryComputedField(secCompAppFeature.PropertyNames.Price, @"iif(it.secFeatureConcept != null, it.secFeatureConcept.Price, null)");

        }
        #endregion
        #endregion "Business Rules"

        #region "Main Methods"

        /*Get Default Operations*/
        public bool PreventAuditTrail { get; set; }
        /*Get Operations*/

        public secCompAppFeaturesBR()
        {
            // The same app and entity key pair that Create passes to the base insert logging call.
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secCompAppFeature";
            context = new EFContext();
        }

        /// <summary>
        /// With preventSecurity true, the read overloads do not copy the current user and company,
        /// and the write methods skip date and company stamping.
        /// </summary>
        public secCompAppFeaturesBR(bool preventSecurity)
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secCompAppFeature";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
         }
        /// <summary>
        /// The EFContext is not wrapped in using here, so the returned query can still be
        /// enumerated after this method returns.
        /// </summary>
        public IQueryable<secCompAppFeature> Get()
        {
            EFContext c = new EFContext();
            {
                return c.secCompAppFeatures.AsQueryable();
            }
        }

        /// <summary>
        /// An always-true predicate goes through GetBy(predicate), which attaches the current user
        /// and company unless security restrictions are prevented; the company then narrows the
        /// result in the worker.
        /// </summary>
        public List<secCompAppFeature> GetAll()
        {
            return GetBy(p => true);
        }

        public List<secCompAppFeature> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// Same as GetByKey(guid, true): the lookup goes through the string path with relation
        /// loading on.
        /// </summary>
        public secCompAppFeature GetByKey(Guid guidCompAppFeature)
        {
            return GetByKey(guidCompAppFeature, true);
        }


/// <summary>
/// Get By Key
/// </summary>
/// <param name="guidCompAppFeature"></param>
/// <param name="loadIncludes">True for load default relationships (N Level)</param>
/// <returns></returns>
        public secCompAppFeature GetByKey(Guid guidCompAppFeature, bool loadIncludes)
        {
            var predicate = PredicateBuilder.True<secCompAppFeature>();
            // Builds a dynamic filter literal of the form GuidCompAppFeature = Guid("…"), which is
            // the same text the string worker and the base receive.
            var filterString = "GuidCompAppFeature = Guid(\"" + guidCompAppFeature.ToString() + "\")";
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery= new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = filterString;
            // FirstOrDefault gives null when no record matches the key, or when it is filtered out
            // by the company rules.
            return GetBy(filterString, loadIncludes, contextRequest).FirstOrDefault();
        }

        /// <summary>
        /// With loadRelations false, the call goes through GetBy(string, ContextRequest), which
        /// checks or fills the user and company and can throw; with true, it calls the string
        /// worker directly with an empty includes string.
        /// </summary>
        public List<secCompAppFeature> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(strWhere, contextRequest);
            return GetBy(strWhere, contextRequest, "");
        }
        /// <summary>
        /// Same branching as the overload above, but each branch starts from a new, empty
        /// ContextRequest.
        /// </summary>
        public List<secCompAppFeature> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations)
                return GetBy(strWhere, new ContextRequest());
            return GetBy(strWhere, new ContextRequest(), "");
        }
        /// <summary>
        /// The includes are lambda expressions, which GetBy(predicate, includes) turns into a
        /// comma-separated string.
        /// </summary>
        public secCompAppFeature GetByKey(Guid guidCompAppFeature, params Expression<Func<secCompAppFeature, object>>[] includes)
        {
         var filter = "GuidCompAppFeature = Guid(\"" + guidCompAppFeature.ToString() + "\")";
         // Strongly typed key predicate; this is what GetBy actually filters on.
         var predicate = (Expression<Func<secCompAppFeature, bool>>)(p => p.GuidCompAppFeature == guidCompAppFeature);

            return GetBy(predicate, includes).FirstOrDefault();
        }
        /// <summary>
        /// Uses GetBy(string, string), which builds a request with no user or company, so no tenant
        /// fragment is added for this lookup.
        /// </summary>
        public secCompAppFeature GetByKey(Guid guidCompAppFeature, string includes)
        {
            var filter = "GuidCompAppFeature = Guid(\"" + guidCompAppFeature.ToString() + "\")";
            return GetBy(filter, includes).FirstOrDefault();
        }
        public secCompAppFeature GetByKey(Guid guidCompAppFeature, string usemode, string includes)
        {
            return GetByKey(guidCompAppFeature, usemode, null, includes);
        }

        /// <summary>
        /// IsByKey is set on both the fresh and the caller-supplied request, so the base can tell
        /// this is a single-key lookup.
        /// </summary>
        public secCompAppFeature GetByKey(Guid guidCompAppFeature, string usemode, ContextRequest context, string includes)
        {
            var filter = "GuidCompAppFeature = Guid(\"" + guidCompAppFeature.ToString() + "\")";

            // A freshly built request carries the key filter and the use mode; a caller-supplied
            // request keeps its own filter string and UseMode.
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
        /// Paging only: order and direction are passed as null.
        /// </summary>
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, int? pageSize,
                                 int? page)
        {
            return GetBy(predicate, pageSize, page, null, null);
        }

        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }
        /// <summary>
        /// Converts each include lambda to a property path with IncludeToString and joins the paths
        /// with commas. A comma is appended only once the builder already holds text, so there is
        /// no leading comma. A null includes array yields an empty string.
        /// </summary>
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secCompAppFeature, object>>[] includes)
        {
            var includestring = new StringBuilder();
            if (includes != null)
            {
                foreach (var include in includes)
                {
                    if (includestring.Length > 0)
                        includestring.Append(",");
                    includestring.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(include));
                }
            }
            return GetBy(predicate, contextRequest, includestring.ToString());
        }
        /// <summary>
        /// Unlike the includes-array overload below, this one does not copy the current user and
        /// company, so the worker adds no company fragment.
        /// </summary>
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, string includes)
        {
            var c = new ContextRequest();
            c.CustomQuery = new CustomQuery();
            c.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, c, includes);
        }
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, params Expression<Func<secCompAppFeature, object>>[] includes)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();

            // Only when security is enforced does the request carry the ambient user and company.
            // The worker uses that company to build its tenant predicate.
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
        /// Worker for LINQ predicates. It always passes the four navigation properties as default
        /// includes, and when the request has a company it also passes a combined predicate that
        /// adds GuidCompany equality. The base receives the plain predicate as well.
        /// </summary>
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, ContextRequest contextRequest, string includes)
        {

            using (var efcontext = new EFContext())
            {
                var includesString = "secCompany,secFeatureConcept,secModule,secCompanyModule";
                var byPassVariablesList = new List<string> {  };
                // A null predicate becomes always-true, so callers may pass null to mean all rows.
                if (predicate == null)
                    predicate = PredicateBuilder.True<secCompAppFeature>();
                string orderBy = null;
                Expression<Func<secCompAppFeature, bool>> filterUseModePredicate = null;
                var includeTree = false;

                Expression<Func<secCompAppFeature, bool>> multiFieldPredicate = null;


                // Example: a caller predicate p => p.Bytes > 0 with company X becomes p => p.Bytes
                // > 0 && p.GuidCompany == X in multiFieldPredicate.
                if (contextRequest != null && contextRequest.Company != null)
                {
                    multiFieldPredicate = PredicateBuilder.And(predicate, p =>  p.GuidCompany == contextRequest.Company.GuidCompany );
                }
                // Names the column the base uses as the tenant filter.
                string baseContextFilter = "GuidCompany";

                return base.GetBy(efcontext, predicate, contextRequest, includes, includesString, byPassVariablesList, baseContextFilter,
                                     orderBy, includeTree, filterUseModePredicate,multiFieldPredicate);
            }
        }
        /// <summary>
        /// Worker for dynamic filter strings. It mirrors the LINQ worker but expresses the tenant
        /// filter as text and passes the Price|TotalPrice list. The EFContext is built from the
        /// request.
        /// </summary>
        public List<secCompAppFeature> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            using (var efcontext = new EFContext(contextRequest))
            {
                // Pipe-separated names of the two properties that QueryBuild projects with a null
                // Linq expression instead of a column.
                var specificProperties = "Price|TotalPrice";
                var includesString = "secCompany,secFeatureConcept,secModule,secCompanyModule";
                var byPassVariablesList = new List<string> {  };
                string orderBy = null;
                string filterUseModePredicate = null;
                var includeTree = false;

                string multiFieldPredicate = null;


                if (contextRequest != null && contextRequest.Company != null)
                {
                    // Example: company key K gives the fragment (GuidCompany = Guid("K")), in
                    // parentheses so it can be combined with the caller's filter.
                    multiFieldPredicate = "(GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\"))";
                }
                string baseContextFilter = "GuidCompany";

                return base.GetBy(efcontext, predicateString, contextRequest, includes, includesString, byPassVariablesList, baseContextFilter,
                                     orderBy, includeTree, filterUseModePredicate, multiFieldPredicate, specificProperties);
            }
        }

        /// <summary>
        /// Runs an aggregate named by function (such as a sum) over the requested fields through
        /// the base GetSummaryOperation. The fields string is split on commas, so
        /// "Bytes,DiscountPrecent" becomes two entries. Because Split is called on it, fields must
        /// not be null.
        /// </summary>
        public secCompAppFeature GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (var efcontext = new EFContext(contextRequest))
            {
                var specificProperties = "Price|TotalPrice";
                var byPassVariablesList = new List<string> { };
                string orderBy = null;
                string filterUseModePredicate = null;
                var includeTree = false;
                string multiFieldPredicate = null;


                if (contextRequest != null && contextRequest.Company != null)
                {
                    // Here the tenant filter uses a named parameter rather than a literal Guid.
                    // SetParam stores its value, so contextRequest.CustomQuery must exist when a
                    // company is set.
                    multiFieldPredicate = "(GuidCompany = @GuidCompanyMultiTenant)";
                    contextRequest.CustomQuery.SetParam<Guid?>("GuidCompanyMultiTenant", contextRequest.Company.GuidCompany);
                }
                string baseContextFilter = "GuidCompany";

                // A blank entity is passed so the base has an instance of the entity type to work
                // with.
                var entity = new secCompAppFeature();

                return GetSummaryOperation(efcontext, entity, function, filterString, usemode, baseContextFilter,
                                     orderBy, includeTree, filterUseModePredicate, multiFieldPredicate, specificProperties, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());
            }
        }


            /// <summary>
            /// Decides what the query projects. When the caller named no properties, it fills a
            /// default set. For getby and sum it makes sure the key and the order-by property are
            /// included. It adds Price or TotalPrice on demand and turns each property into a
            /// SelectedField with a Linq expression. It then projects any remaining includes and
            /// finally applies OnQuerySettings.
            /// </summary>
            protected override void QueryBuild(string predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            // The default projection is every scalar column listed below plus the four navigation
            // properties, which are later turned into lightweight objects.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.GuidFeatureConcept);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.GuidCompanyModule);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.GuidCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.GuidModule);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.DiscountPrecent);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.FromDateTime);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.Bytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.CreatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.UpdatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.secCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.secFeatureConcept);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.secModule);
                contextRequest.CustomQuery.SpecificProperties.Add(secCompAppFeature.PropertyNames.secCompanyModule);
            }
            // Method names arrive in lower case; only "getby" and "sum" get the key and order-by
            // guarantees.
            if (method == "getby" || method == "sum")
            {
                // The key is always projected for these methods, even when the caller restricted
                // the properties.
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidCompAppFeature"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidCompAppFeature");
                }
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                 string existPropertyOrderBy =contextRequest.CustomQuery.OrderBy;
                 // For a dotted order such as "secModule.Name", only the first segment "secModule"
                 // is added, since that is the projected property.
                 if(contextRequest.CustomQuery.OrderBy.Contains("."))
                   existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."), StringSplitOptions.None)[0];
                 if ( !contextRequest.CustomQuery.SpecificProperties.Exists(p=>p == existPropertyOrderBy))
                    contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                }
            }
            // A details load from the UI always projects Price and TotalPrice, whatever the filter
            // says.
            var isPredifinedLoad = contextRequest.IsFromUI("secCompAppFeatures", UIActions.GetForDetails, contextRequest);
            var fullFilter = predicate + filter.GetFilterComplete();
            // Outside a details load, the two computed fields are added only when a predicate is
            // present and the combined filter text mentions them. A filter on "TotalPrice" also
            // contains "Price", so it adds both.
            if (isPredifinedLoad || !string.IsNullOrEmpty(predicate))
            {
			if (isPredifinedLoad || fullFilter.Contains("Price"))
            {
                contextRequest.CustomQuery.SpecificProperties.Add("Price");
            }
			if (isPredifinedLoad || fullFilter.Contains("TotalPrice"))
            {
                contextRequest.CustomQuery.SpecificProperties.Add("TotalPrice");
            }
            }
            var isSum = method == "sum";
            // SelectedFields is only built when the caller has not already chosen fields;
            // otherwise the caller's list is used unchanged.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (var variable2 in contextRequest.CustomQuery.SpecificProperties)
                {
                    var linqString = variable2;
                    switch (variable2)
                    {
                        // Price and TotalPrice get no Linq expression, so they are not read from a
                        // table column; Price is instead supplied by the computed field set in
                        // OnQuerySettings.
                        case "Price":
                        {
                            linqString = null;
                            break;
                        }
                        case "TotalPrice":
                        {
                            linqString = null;
                            break;
                        }
                        // An included navigation is projected whole. Otherwise only a new
                        // secCompany built from its GuidCompany and Name is projected, or null
                        // when the row has none. The other three navigations follow the same
                        // pattern.
                        case "secCompany":
                        {
                            if (includesList.Contains(variable2))
                                linqString = "it.secCompany as secCompany";
                            else
                                linqString = "iif(it.secCompany != null, new secCompany(it.secCompany.GuidCompany, it.secCompany.Name), null) as secCompany";
                            break;
                        }
                        case "secFeatureConcept":
                        {
                            if (includesList.Contains(variable2))
                                linqString = "it.secFeatureConcept as secFeatureConcept";
                            else
                                linqString = "iif(it.secFeatureConcept != null, new secFeatureConcept(it.secFeatureConcept.GuidFeatureConcept, it.secFeatureConcept.Name), null) as secFeatureConcept";
                            break;
                        }
                        case "secModule":
                        {
                            if (includesList.Contains(variable2))
                                linqString = "it.secModule as secModule";
                            else
                                linqString = "iif(it.secModule != null, new secModule(it.secModule.GuidModule, it.secModule.Name), null) as secModule";
                            break;
                        }
                        case "secCompanyModule":
                        {
                            if (includesList.Contains(variable2))
                                linqString = "it.secCompanyModule as secCompanyModule";
                            else
                                linqString = "iif(it.secCompanyModule != null, new secCompanyModule(it.secCompanyModule.GuidCompanyModule, it.secCompanyModule.CustomDomain), null) as secCompanyModule";
                            break;
                        }                        
                    }
                    // Scalar properties keep linqString equal to their own name, so, for example,
                    // "Bytes" is selected as the column Bytes.
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = variable2, Linq = linqString });
                    // A navigation handled above is removed from includesList, so the loop below
                    // does not project it a second time.
                    if (method == "getby" || method == "sum")
                        if (includesList.Contains(variable2))
                            includesList.Remove(variable2);
                }

            }
            if (method == "getby" || method == "sum")
            {
                // Whatever includes remain are projected whole, for example "secModule" becomes
                // "it.secModule as secModule"; empty names are skipped.
                foreach (var prop in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField
                    {
                        Name = prop,
                        Linq = "it." + prop + " as " + prop
                    });
                }
            }
            // The event args, and with them the computed Price field, are only set up when the
            // request does not prevent interceptors; efContext is passed as the sender.
            BusinessRulesEventArgs<secCompAppFeature> e = null;
            if (!contextRequest.PreventInterceptors)
            {
                e = new BusinessRulesEventArgs<secCompAppFeature>
                 {
                     Filter = filter,
                     ContextRequest = contextRequest
                 };
                this.OnQuerySettings(efContext, e);
            }
            if (e != null)
                contextRequest = e.ContextRequest;
        }

        /// <summary>
        /// Same loadRelations branching as the string version: false goes through GetBy(predicate,
        /// request), and true calls the worker with an empty includes string.
        /// </summary>
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(predicate, contextRequest);
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Builds a request holding only paging and ordering, with no user or company, so no tenant
        /// predicate is added.
        /// </summary>
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate, int? pageSize,
                                 int? page, string orderBy, SortDirection? sortDirection)
        {
            return GetBy(predicate, new ContextRequest { CustomQuery = new CustomQuery { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }


        /// <summary>
        /// Besides user and company, this overload also copies the whole CurrentContext when
        /// security is enforced, then asks for all relations with an empty includes string.
        /// </summary>
        public List<secCompAppFeature> GetBy(Expression<Func<secCompAppFeature, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                contextRequest.CurrentContext = Context.CurrentContext ;
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");   //all
        }


        /// <summary>
        /// Builds the free-text search part of a filter. The search text is the second "|" segment,
        /// so "x|abc" searches for "abc". The result ORs a Contains test over the names of the
        /// related company, feature concept and module, and the company module's CustomDomain. No
        /// "|" or empty text returns "".
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string predicate = "";
            string textToSearch = string.Empty;
            // filter must not be null, since Contains is called on it.
            if (filter.Contains("|"))
            {
                textToSearch = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];
            }
            if (!string.IsNullOrEmpty(textToSearch))
            {
                var sb = new StringBuilder();
                // Backslashes are doubled before quotes are escaped, so the text stays inside the
                // quoted literal; for example, a"b becomes a\"b.
                var decodedTextToSearch = textToSearch.Replace("\\", "\\\\").Replace("\"", "\\\"");
                var predicateBuilder = new StringBuilder();
predicateBuilder.Append(String.Format("it.secCompany.Name.Contains(\"{0}\")" , decodedTextToSearch) + " OR "+String.Format("it.secFeatureConcept.Name.Contains(\"{0}\")" , decodedTextToSearch) + " OR "+String.Format("it.secModule.Name.Contains(\"{0}\")" , decodedTextToSearch) + " OR "+String.Format("it.secCompanyModule.CustomDomain.Contains(\"{0}\")" , decodedTextToSearch) );


                                    predicate = predicateBuilder.ToString();
            }
                                    return predicate;

        }

        /// <summary>
        /// Forwards with no use mode and no request.
        /// </summary>
        public List<secCompAppFeature> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir,
                                   params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Forwards with no request; the next overload builds one.
        /// </summary>
        public List<secCompAppFeature> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode,
                                   params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Main entry for paged string queries. orderBy defaults to UpdatedDate. Direction is
        /// descending only for the exact text "desc", so "DESC" stays ascending. extraParams are
        /// stored on the request; Delete and UpdateAssociation pass Guid arrays here.
        /// </summary>
        public List<secCompAppFeature> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode,
                                 ContextRequest context, params object[] extraParams)
        {
            if (string.IsNullOrEmpty(orderBy))
                orderBy = "UpdatedDate";
            var orderdir = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))
                if (orderDir == "desc")
                    orderdir = SortDirection.Descending;
            if (context == null)

                context = new ContextRequest();
            // An existing UseMode on the request takes precedence over the usemode argument.
            if (context.UseMode == null)
                if (usemode != null)
                    context.UseMode = usemode;
            if (context.CustomQuery == null)
                context.CustomQuery = new CustomQuery();
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = orderdir;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;
            // With security enforced and no CurrentContext on the request, the ambient user and
            // company are copied in. If either is missing, an exception is thrown before any query
            // runs.
            if (!preventSecurityRestrictions)
            {
                if (context.CurrentContext == null)
                {
                    if (Context.CurrentContext != null && Context.CurrentContext.Company != null &&
                        Context.CurrentContext.User != null)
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
            // Continues through GetBy(string, ContextRequest), which checks user and company again
            // and sets the filter string.
            return GetBy(filter, context);


        }

        public List<secCompAppFeature> GetBy(string strWhere, ContextRequest contextRequest)
        {
            strWhere.Replace("*extraFreeText*", "").Replace("()", "");
            // A request built here gets its own CustomQuery. A caller-supplied request must
            // already have one, since the filter string is written into it below.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();

                if (contextRequest.CustomQuery == null)
                    contextRequest.CustomQuery = new CustomQuery();
            }
            if (!preventSecurityRestrictions)
            {
                // The ambient user and company are only used when the request lacks either of
                // them. If the ambient context lacks them too, an exception is thrown.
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

            // The base sees the same text both as the filter string and as the predicate argument.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }
        /// <summary>
        /// Applies no user or company checks and passes null includes.
        /// </summary>
        public List<secCompAppFeature> GetBy(string strWhere)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();

            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return GetBy(strWhere, contextRequest,null);
        }
        /// <summary>
        /// Like the overload above, but with a caller-supplied includes string.
        /// </summary>
        public List<secCompAppFeature> GetBy(string strWhere, string includes)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();

            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return GetBy(strWhere, contextRequest, includes);
        }

        #endregion
        #region "General Methods"

        /// <summary>
        /// Uses the ambient user and company, so the new row is stamped with the current company.
        /// </summary>
        public secCompAppFeature Create(secCompAppFeature entity)
        {
            ContextRequest contextRequest = new ContextRequest() 
            {
                User = Context.CurrentContext.User,
                Company = Context.CurrentContext.Company 
            };
            return Create(entity, contextRequest);

        }
        /// <summary>
        /// Inserts a copy. Only the listed scalar columns are copied onto a new instance, so
        /// navigation objects on the argument are not added to the context. When security is
        /// enforced, missing dates are stamped in UTC and GuidCompany is overwritten with the
        /// request's company. A missing key gets a sequential UUID. The insert and its log go
        /// through the base Create.
        /// </summary>
        public secCompAppFeature Create(secCompAppFeature entity, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            var PreventInterceptors= false; 
            if( contextRequest != null && contextRequest.PreventInterceptors)
                PreventInterceptors= true;
            using (EFContext Context = new EFContext())
            {
                var _entity = new secCompAppFeature();

                if (!preventSecurityRestrictions)
                {
                    if (!entity.CreatedDate.HasValue)
                    {
                        entity.CreatedDate = DateTime.Now.ToUniversalTime();
                    }
                    if (!entity.UpdatedDate.HasValue)
                    {
                        entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
                    if (contextRequest?.Company != null)
                    {
                        entity.GuidCompany = contextRequest.Company.GuidCompany;
                    }
                }
                BusinessRulesEventArgs<secCompAppFeature> e = null;
                if (e != null)
                    if (e.Cancel == true)
                    {
                        context = null; return e.Item;
                    }
                // Guid.Empty means the caller supplied no key; the generated key is also written
                // back to the caller's object.
                if (entity.GuidCompAppFeature == Guid.Empty)
                    entity.GuidCompAppFeature = Utilities.UUID.NewSequential();



                       // From here on only _entity is added to the context; its values come from
                       // the caller's object after key and date stamping.
                       _entity.GuidCompAppFeature = entity.GuidCompAppFeature;
                   _entity.GuidCompAppFeature = entity.GuidCompAppFeature;
                   _entity.GuidFeatureConcept = entity.GuidFeatureConcept;
                   _entity.GuidCompanyModule = entity.GuidCompanyModule;
                   _entity.GuidCompany = entity.GuidCompany;
                   _entity.GuidModule = entity.GuidModule;
                   _entity.DiscountPrecent = entity.DiscountPrecent;
                   _entity.FromDateTime = entity.FromDateTime;
                   _entity.Bytes = entity.Bytes;
                   _entity.CreatedDate = entity.CreatedDate;
                   _entity.UpdatedDate = entity.UpdatedDate;

                Context.secCompAppFeatures.Add(_entity);
                //Save LOG of Insert
                this.Create(_entity, Context, "secCompAppFeature", "SOLLAVOCoreSecurity", contextRequest);
                if ( contextRequest != null && contextRequest.PreventInterceptors)
                    PreventInterceptors= true;
                if (e != null)
                    if (e.Item != null)
                        return e.Item;

                // Returns the caller's object, which now carries the generated key and stamped
                // dates, rather than the tracked copy.
                return entity;
            }
        }

        /// <summary>
        /// Uses the ambient user and company for every entity in the list.
        /// </summary>
        public void Create(List<secCompAppFeature> entities)
        {
            ContextRequest contextRequest = new ContextRequest {
                User  = Context.CurrentContext.User,
                Company = Context.CurrentContext.Company
            };
            this.Create(entities, contextRequest);
        }


        /// <summary>
        /// Each entity is created through the single-entity Create, so each runs in its own
        /// EFContext.
        /// </summary>
        public void Create(List<secCompAppFeature> entities, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            foreach (var entity in entities)
                this.Create(entity, contextRequest);
        }


        /// <summary>
        /// "cu" is neither "c" nor "u", so the bulk step below performs an insert-or-update.
        /// </summary>
        public void CreateOrUpdateBulk(List<secCompAppFeature> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// Prepares each item, then writes all of them in one EFCore.BulkExtensions call: "c"
        /// inserts, "u" updates, and any other key upserts. An empty list returns without opening a
        /// context.
        /// </summary>
        private void CreateOrUpdateBulk(List<secCompAppFeature> entities, string actionKey, ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                var PreventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                    PreventInterceptors = true;

                foreach (var item in entities)
                {
                    if (item.GuidCompAppFeature == Guid.Empty)
                        item.GuidCompAppFeature = Utilities.UUID.NewSequential();

                    if (!preventSecurityRestrictions)
                    {
                        // An update-only run leaves CreatedDate alone, so existing creation dates
                        // are not replaced by the stamp.
                        if (actionKey != "u")
                            if (!item.CreatedDate.HasValue)
                            {
                                item.CreatedDate = DateTime.Now.ToUniversalTime();
                            }
                        if (!item.UpdatedDate.HasValue)
                        {
                            item.UpdatedDate = DateTime.Now.ToUniversalTime();
                        }
                        // The company is overwritten only when the request has both a user and a
                        // company.
                        if (contextRequest != null)
                        {
                            if (contextRequest.User != null && contextRequest.Company != null)
                            {
                                item.GuidCompany = contextRequest.Company.GuidCompany;
                            }
                        }
                    }
                              // Foreign keys are synced from any attached navigation objects after
                              // the company stamp, so an item's own secCompany wins over the
                              // request's company.
                              if (item.secCompany != null)
                                    item.GuidCompany = item.secCompany.GuidCompany;
                              if (item.secFeatureConcept != null)
                                    item.GuidFeatureConcept = item.secFeatureConcept.GuidFeatureConcept;
                              if (item.secModule != null)
                                    item.GuidModule = item.secModule.GuidModule;
                              if (item.secCompanyModule != null)
                                    item.GuidCompanyModule = item.secCompanyModule.GuidCompanyModule;
                }
                using (EFContext context = new EFContext())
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

        public void CreateBulk(List<secCompAppFeature> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        /// <summary>
        /// Calls the request overload with a null request, so no property restriction or
        /// interceptor setting applies.
        /// </summary>
        public void UpdateAgile(secCompAppFeature item,params string[] fields)
        {
            this.UpdateAgile(item, null, fields);
        }
        /// <summary>
        /// Updates only the named fields through the base UpdateAgile. The request is copied first,
        /// so adding UpdatedDate below does not change the caller's SpecificProperties. fields must
        /// not be null because it is converted to a list.
        /// </summary>
        public void UpdateAgile(secCompAppFeature item, ContextRequest contextRequest, params string[] fields)
        {

            ContextRequest cr = null;
            if (contextRequest != null)
                cr = Context.BuildContextRequestCopySafe(contextRequest);
            var PreventInterceptors = false;
            if (contextRequest?.PreventInterceptors == true)
                PreventInterceptors = true;
            BusinessRulesEventArgs<secCompAppFeature> e = null;
            if (e != null)
                if (e.Cancel == true)
                {
                    return;
                }
            using (EFContext Context = new EFContext())
            {
                    // UpdatedDate is always replaced with the current UTC time, whatever the
                    // caller set.
                    item.UpdatedDate = DateTime.Now.ToUniversalTime();
                if (cr != null)
                {
                    // When the copied request restricts properties, UpdatedDate is added so the
                    // new timestamp is written along with them.
                    if (cr.CustomQuery?.SpecificProperties.Count() > 0)
                    {
                        if (!cr.CustomQuery.SpecificProperties.Contains("UpdatedDate"))
                            cr.CustomQuery.SpecificProperties.Add("UpdatedDate");
                    }
                }
                base.UpdateAgile(item, Context, cr,fields.ToList()); 
            }
        }

        /// <summary>
        /// The field names are copied into a new request's SpecificProperties before delegating.
        /// </summary>
        public void UpdateBulk(List<secCompAppFeature> items, params string[] fields)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            foreach(var field in fields){
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }
            this.UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// Attaches a stub per item that holds only the key and is marked Deleted, then saves all
        /// of them at once. If the affected count differs from the list size, it is logged as an
        /// error rather than thrown; for example, 3 items with 2 rows affected logs 2 against 3.
        /// </summary>
        public void DeleteBulk(List<secCompAppFeature> entities, ContextRequest contextRequest = null)
        {
                using (EFContext Context = new EFContext())
            {

            foreach (var item in entities)
                       {
                var entity = new secCompAppFeature()
                {
                    GuidCompAppFeature = item.GuidCompAppFeature
                };
                
                Context.Entry(entity).State = EntityState.Deleted;

            }
            int result = Context.SaveChanges();
            if (result != entities.Count)
            {
                SOLLAVO.Core.My.EventLog.Error("Has been changed " + result + " items but the expected value is: " + entities.Count);
            }
        }
        }
        /// <summary>
        /// Stamps missing UpdatedDate values when security is enforced, syncs foreign keys from
        /// navigation objects, then writes the whole list with one BulkUpdate. An empty list does
        /// nothing.
        /// </summary>
        public void UpdateBulk(List<secCompAppFeature> items, ContextRequest contextRequest)
        {

            if (items.Count() > 0)
            {

                foreach (var item in items)
                {
                    if (!preventSecurityRestrictions)
                    {
                        if (!item.UpdatedDate.HasValue)
                        {
                            item.UpdatedDate = DateTime.Now.ToUniversalTime();
                        }
                    }
                              if (item.secCompany != null)
                                    item.GuidCompany = item.secCompany.GuidCompany;
                              if (item.secFeatureConcept != null)
                                    item.GuidFeatureConcept = item.secFeatureConcept.GuidFeatureConcept;
                              if (item.secModule != null)
                                    item.GuidModule = item.secModule.GuidModule;
                              if (item.secCompanyModule != null)
                                    item.GuidCompanyModule = item.secCompanyModule.GuidCompanyModule;
                }
                using (EFContext Context = new EFContext())
                {
                    Context.BulkUpdate(items);
                }
            }
        }

        /// <summary>
        /// Uses the ambient user and company.
        /// </summary>
        public secCompAppFeature Update(secCompAppFeature entity)
        {
            ContextRequest contextRequest = new ContextRequest
            {
                User = Context.CurrentContext.User,
                Company = Context.CurrentContext.Company
            };
            return Update(entity, contextRequest);
        }
        /// <summary>
        /// Loads the stored row by key and copies the argument's values onto it, then refreshes
        /// UpdatedDate in UTC. GuidCompany, CreatedDate and Bytes are marked unmodified, so their
        /// stored values are kept. A null request falls back to the ambient user and company.
        /// </summary>
        public secCompAppFeature Update(secCompAppFeature entity, ContextRequest contextRequest)
        {
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest
                {
                    User = Context.CurrentContext.User,
                    Company = Context.CurrentContext.Company  
                };
            }

            using (EFContext Context = new EFContext())
            {
                BusinessRulesEventArgs<secCompAppFeature> e = null;
                var PreventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                    PreventInterceptors = true;
                if (e != null)
                    if (e.Cancel == true)
                        return e.Item;

                var cr = contextRequest.CopySafe();
                cr.CustomQuery.IncludeDeleted = true;
                cr.CustomQuery.IncludeAllCompanies = true;
                cr.PreventInterceptors = true;
                var secCompAppFeaturesBRInternal = new secCompAppFeaturesBR(true);
                // Tracked by this context, so SetValues followed by SaveChanges writes only the
                // changed columns.
                var _entity = Context.secCompAppFeatures.FirstOrDefault(p => p.GuidCompAppFeature == entity.GuidCompAppFeature);
                Context.Entry(_entity).CurrentValues.SetValues(entity);
                  _entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                                   // For a UI edit, a UI create or an "updateRel" action, a
                                   // related company that secCompaniesBR cannot count is created
                                   // through SureCreateIntegratedItem, and the returned key is
                                   // written back onto entity.secCompany.
                                   if (entity.secCompany != null)
                                  {
                                     if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                                     {    
                             if (SOLLAVO.Core.Security.BR.secCompaniesBR.Instance.GetCount(p => p.GuidCompany ==         entity.secCompany.GuidCompany, contextRequest) == 0)
                             {
                              entity.secCompany.GuidCompany = SOLLAVO.Core.Apps.Integration.SureCreateIntegratedItem(entity.secCompany.GuidCompany, "secCompany", "secCompanies", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                             }
                                     }
                                  }
                    // Applied after SetValues, so values the caller sent for these three columns
                    // are ignored.
                    Context.Entry(_entity).Property(x => x.GuidCompany).IsModified = false;
                    Context.Entry(_entity).Property(x => x.CreatedDate).IsModified = false;
                    Context.Entry(_entity).Property(x => x.Bytes).IsModified = false;
                Context.SaveChanges();

                // Returns the caller's object; the UpdatedDate stamped on the tracked row is not
                // copied back to it.
                return entity;
            }
        }

        /// <summary>
        /// Always inserts: Save goes through Create.
        /// </summary>
        public secCompAppFeature Save(secCompAppFeature entity)
        {
            return Create(entity);
        }


        /// <summary>
        /// Returns the input count, not a count of rows written.
        /// </summary>
        public int Save(List<secCompAppFeature> entities)
        {
            Create(entities);
            return entities.Count;
        }

        public void Delete(secCompAppFeature entity)
        {
            this.Delete(entity, null);
        }

        public void Delete(secCompAppFeature entity, ContextRequest contextRequest)
        {
            var entities = new List<secCompAppFeature>();
            entities.Add(entity);
            this.Delete(entities, contextRequest);            
        }

        /// <summary>
        /// Finds the records matching query, with the Guid array passed as extra parameters, using
        /// a new instance with default flags, then deletes them.
        /// </summary>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            var specificBR = new secCompAppFeaturesBR();
            var items = specificBR.GetBy(query, null, null, null, null, null, contextRequest, guids);
            this.Delete(items, contextRequest);
        }

        /// <summary>
        /// Deletes one record: it is attached as Deleted and saved in its own context. When
        /// defBreArgs is supplied and partial propagation is not prevented, its Item is set to this
        /// entity first.
        /// </summary>
        public void Delete(secCompAppFeature entity, ContextRequest contextRequest, BusinessRulesEventArgs<secCompAppFeature> defBreArgs = null)
        {
            using (EFContext Context = new EFContext())
            {
                BusinessRulesEventArgs<secCompAppFeature> e = null; 
                var entities = new List<secCompAppFeature>();
                entities.Add(entity);
                if (defBreArgs == null || !defBreArgs.PreventPartialPropagate)
                    if (defBreArgs != null)
                        defBreArgs.Item = entity;

                if (e != null)
                    if (e.Cancel == true)
                    {
                        context = null; return;
                    }

                Context.Entry(entity).State = EntityState.Deleted;

                Context.SaveChanges();
                if (defBreArgs == null || !defBreArgs.PreventPartialPropagate)
                    if (e == null)
                        e = new BusinessRulesEventArgs<secCompAppFeature>
                        {
                            ContextRequest = contextRequest,
                            Item = entity,
                            Items = null
                        };
            }
        }
        /// <summary>
        /// Deletes each record separately. An exception on one item is logged and the loop goes on,
        /// so the rest are still deleted. The shared args name a single Item only when the list
        /// holds exactly one entity.
        /// </summary>
        public void Delete(List<secCompAppFeature> entities, ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<secCompAppFeature> entityEvents = null;
            if (entityEvents != null)
                if (entityEvents.Cancel == true)
                { context = null; return; };
            BusinessRulesEventArgs<secCompAppFeature> defBreArgs = new BusinessRulesEventArgs<secCompAppFeature>();
            if (entityEvents != null)
                defBreArgs = entityEvents;
            else
                defBreArgs = new BusinessRulesEventArgs<secCompAppFeature>
                {
                    ContextRequest = contextRequest,
                    Item = entities.Count == 1 ? entities[0] : null,
                    Items = entities
                };

            foreach (secCompAppFeature valueitem in entities)
            {
                try
                {
                    this.Delete(valueitem, contextRequest, defBreArgs);
                }
                catch (Exception ex)
                {
                    SOLLAVO.Core.My.EventLog.Error(ex);
                }
            }
            if (entityEvents == null)
                entityEvents = new BusinessRulesEventArgs<secCompAppFeature>
                {
                    ContextRequest = contextRequest,
                    CountResult = entities.Count,
                    Item = null ,
                    Items = entities
                };
        }

        /// <summary>
        /// Counts with the ambient user and company.
        /// </summary>
        public int GetCount(Expression<Func<secCompAppFeature, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest { User = Context.CurrentContext.User, Company = Context.CurrentContext.Company };
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Counts with a LINQ predicate, adding GuidCompany equality when security is enforced, the
        /// request has a user and a company, and IncludeAllCompanies is false. CustomQuery must
        /// exist in that case, since it is read. A null predicate counts all rows.
        /// </summary>
        public int GetCount(Expression<Func<secCompAppFeature, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext Context = new EFContext())
            {
                if (predicate == null)
                    predicate = PredicateBuilder.True<secCompAppFeature>();
                if (!preventSecurityRestrictions)
                    if (contextRequest != null)
                    {
                        if (contextRequest.User != null && contextRequest.Company != null)
                        {
                            if (!contextRequest.CustomQuery.IncludeAllCompanies)
                            {
                                predicate = PredicateBuilder.And(predicate, p => p.GuidCompany == contextRequest.Company.GuidCompany);
                            }
                        }
                    }
                // The instance's flag is cleared after one count, so later calls on the same
                // object enforce security.
                if (preventSecurityRestrictions)
                    preventSecurityRestrictions = false;

                // AsExpandable lets LinqKit expand the predicate combined by PredicateBuilder
                // before EF translates Count.
                return ExpressionExtensions.AsExpandable(Context.secCompAppFeatures.AsQueryable()).Count(predicate);
            }
        }
        /// <summary>
        /// Forwards with no use mode.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }

        public int GetCount(string predicate)
        {
            ContextRequest contextRequest = new ContextRequest { User = Context.CurrentContext.User, Company = Context.CurrentContext.Company };
            return GetCount(predicate, contextRequest);
        }
        public int GetCount(string predicate, string usemode)
        {
            ContextRequest contextRequest = new ContextRequest { User = Context.CurrentContext.User, Company = Context.CurrentContext.Company  };
            return GetCount(predicate, usemode, contextRequest);
        }
        /// <summary>
        /// String-filter count through the base GetCount, with the tenant filter as a literal Guid
        /// fragment, the same as in the string worker.
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            using (EFContext efcontext = new EFContext())
            {
                var specificProperties = "Price|TotalPrice";
                var byPassVariablesList = new List<string> { };
                string orderBy = null;
                string filterUseModePredicate = null;
                var includeTree = false;

                string multiFieldPredicate = null;


                if (contextRequest != null && contextRequest.Company != null)
                {
                    multiFieldPredicate = "(GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\"))";
                }
                string baseContextFilter = "GuidCompany";

                return GetCount(efcontext, predicate, usemode, contextRequest, byPassVariablesList, baseContextFilter,
                                     orderBy, includeTree, filterUseModePredicate, multiFieldPredicate, specificProperties);
            }
        }

        /// <summary>
        /// Counts all rows visible to the ambient company, via GetCount(predicate).
        /// </summary>
        public int GetCount()
        {

            return GetCount(p => true);
        }

                /// <summary>
                /// Loads the items matched by query and ids, and reads the module from the "area"
                /// route or query value. For each item, a dotted relation creates a related record
                /// through CreateItemFromApp. A plain relation is set to a key-only object, or
                /// cleared, and the item is saved with Update.
                /// </summary>
                public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            var items = GetBy(query, null, null, null, null, null, contextRequest, ids);
            var CurrentModule = SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (var item in items)
            {
            Guid? guidrelationValue = null;
            // An empty relationValue leaves the Guid null, which clears a plain relation below.
            if (!string.IsNullOrEmpty(relationValue))
                guidrelationValue = Guid.Parse(relationValue);
            if (relation.Contains("."))
            {
                // The relation has the form A.B|C: A is a property of the item, B the sub-property
                // that receives the item's key, and C the property that receives relationValue.
                var array = relation.Split(char.Parse("|"), StringSplitOptions.None);
                var relationships = array[0].Split(char.Parse("."), StringSplitOptions.None);
                var property = relationships[0];
                var subProperty = relationships[1];

                var propertyValue = array[1];
                var propertyType = Entities.Utils.GetTypeFromList(item.GetType().GetProperty(property));
                var propertyTypeObject = Activator.CreateInstance(propertyType);
                var subPropertyType = propertyTypeObject.GetType().GetProperty(subProperty);
                var entityInfo = MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(propertyType);
                var propertyTypeObjectInfoProperty = propertyTypeObject.GetType().GetProperty(propertyValue);
                // Nothing is created unless B and C both exist on the new object and its type has
                // EntityInfoAttribute.
                if (subPropertyType != null && entityInfo != null && propertyTypeObjectInfoProperty != null)
                {
                    var keyproperty = MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                    var actualValue = item.GetType().GetProperty(keyproperty.PropertyKeyName).GetValue(item);
                    if (actualValue != null)
                        subPropertyType.SetValue(propertyTypeObject, actualValue);
                    // relationValue must be a valid Guid on this path; Guid.Parse throws
                    // otherwise.
                    propertyTypeObjectInfoProperty.SetValue(propertyTypeObject, Guid.Parse(relationValue));
                    // EntityName and EntitySetName are read as static fields, hence the null
                    // target.
                    var entityName = propertyTypeObject.GetType().GetField("EntityName").GetValue(null);
                    var entitySetName = propertyTypeObject.GetType().GetField("EntitySetName").GetValue(null);
                    SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), CurrentModule.ModuleNamespace, propertyTypeObject, contextRequest);
                }

            }
            else
            {
                PropertyInfo prop = item.GetType().GetProperty(relation);
                var keyproperty = MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(prop.PropertyType);
                // Properties whose type lacks EntityInfoAttribute are skipped and the item is not
                // updated.
                if (keyproperty != null)
                {
                    var realObject = Activator.CreateInstance(prop.PropertyType);
                    if (guidrelationValue.HasValue)
                    {
                        // The new related object carries only its key, set through the property
                        // named by PropertyKeyName.
                        prop.PropertyType.GetProperty(keyproperty.PropertyKeyName).SetValue(realObject, guidrelationValue);
                        item.GetType().GetProperty(relation).SetValue(item, realObject);
                    }
                    else
                    {
                        item.GetType().GetProperty(relation).SetValue(item, null);
                    }
                    this.Update(item, contextRequest);
                }
            }
            }
        }
        #endregion
        /// <summary>
        /// Every getting and counting event widens the query to all companies;
        /// e.ContextRequest.CustomQuery must not be null here.
        /// </summary>
        private void OnCountingGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secCompAppFeature> e)
        {
            e.ContextRequest.CustomQuery.IncludeAllCompanies = true;
        }
    }
}
