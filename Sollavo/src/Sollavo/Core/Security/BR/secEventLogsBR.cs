/*
 * Business-rule layer for secEventLog records, built on BRBase, that reads, counts, creates,
 * updates and deletes them through EF Core contexts of type EFContext. Reads funnel through a
 * chain of GetBy overloads. Each wraps an expression or string predicate in a ContextRequest,
 * fills in the ambient user and company unless preventSecurityRestrictions is set, and hands it to
 * the base GetBy with the relation names secCompany, secIssue and secModule. QueryBuild fills the
 * CustomQuery's SpecificProperties and SelectedFields with dynamic LINQ projections, and
 * GetSpecificFilter turns free text into an OR chain of Contains clauses. The OnTaken and
 * OnGettingCounting hooks decorate list results and add a company filter. Writes stamp audit dates
 * and the creator before saving; bulk paths use EFCore.BulkExtensions, and each data call opens a
 * fresh EFContext.
 */
using System;
using System.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Apps;
using System.Data.Common;
using SOLLAVO.Core.BR;
using System.Collections.Generic;
using SOLLAVO.Core.Linq;
using System.Text;
using LinqKit;
using System.Linq.Expressions;
using System.Diagnostics;
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;

using SOLLAVO.Core.Data;
using SOLLAVO.Core;
using SOLLAVO.Core.Utilities;



namespace SOLLAVO.Core.Security.BR
{
   
    /// <summary>
    /// Entity and app keys set in the constructors identify this rules class to its base, and the
    /// inherited preventSecurityRestrictions flag decides whether reads and writes copy the ambient
    /// user and company and stamp audit fields.
    /// </summary>
    public class secEventLogsBR : SOLLAVO.Core.BR.BRBase<SOLLAVO.Core.Security.BusinessObjects.secEventLog>
    {
        /// <summary>
        /// Backing field for Instance, created on first access and then reused by every caller of
        /// Instance.
        /// </summary>
        private static secEventLogsBR singlenton;
		private EFContext context;
        #region Constructors

        /// <summary>
        /// Reads reuse the company filter shared with counting, so a fetched page and its total are
        /// restricted the same way.
        /// </summary>
        private void OnGetting(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
            OnGettingCounting(sender, e);            
        }

        /// <summary>
        /// Get hook override; it routes to OnGetting so that the shared company filter from
        /// OnGettingCounting is applied.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
            OnGetting(sender, e);
        }

        /// <summary>
        /// Count hook override, routed through OnCounting to the same filter logic the get hook
        /// uses.
        /// </summary>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
            OnCounting(sender, e);
        }




        /// <summary>
        /// Post-load hook that acts only when the request comes from the UI list action for this
        /// entity set. It fills each item's UserDef with a pipe-separated descriptor of the item's
        /// creator. Users are fetched in one batch by all CreatedBy values and then matched per
        /// item, so there is one user lookup for the whole page instead of one per row.
        /// </summary>
        private void OnTaken(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
            // A null request, or any action other than the UI list, leaves the items untouched.
            if (e.ContextRequest != null && e.ContextRequest.IsFromUI(SOLLAVO.Core.Security.BusinessObjects.secEventLog.EntitySetName, SOLLAVO.Core.My.UIActions.List, e.ContextRequest))
            {
                // Items without CreatedBy are left out of the key array; repeated creators are
                // passed on as they are.
                var allUserField = secUsersBR.Instance.GetBy(e.Items.Where(p => p.CreatedBy.HasValue).Select(p => p.CreatedBy.Value).ToArray());
                foreach (var item in e.Items)
                {
                    if (item.CreatedBy.HasValue)
                    {
                        // The match is made in memory against the batch; a creator whose user is
                        // not returned leaves UserDef unchanged.
                        var userfield = allUserField.FirstOrDefault(p => p.GuidUser == item.CreatedBy);

                        if (userfield != null)
                        {
                            string usrImage = null;
                            if (userfield != null && userfield.UrlImage != null)
                            {
                                // Fills the empty size parameters of the image URL, e.g. a URL
                                // containing "&w=&h=" ends up with "&w=24&h=24"; URLs without that
                                // exact text pass through unchanged.
                                usrImage = userfield.UrlImage.Replace("&w=&h=", "&w=24&h=24");
                            }
                            // Format is GuidUser|DisplayName|image, e.g. "<guid>|<name>|"; a null
                            // image concatenates as empty text, so the last segment is blank but
                            // the separator stays.
                            item.UserDef = userfield.GuidUser.ToString() + "|" + userfield.DisplayName + "|" + usrImage;
                        }
                    }
                }
            }
        }

        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
            OnTaken(sender, e);
        }

        /// <summary>
        /// Summary operations get no extra rule for this entity; the override does nothing.
        /// </summary>
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
        }
        
        /// <summary>
        /// Called when counting secEventLogs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCounting(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
            OnGettingCounting(sender, e);
        }
      
        /// <summary>
        /// Returns a separate instance, so property values such as DisableCache or
        /// PreventAuditTrail set on it do not affect the shared Instance.
        /// </summary>
        public static secEventLogsBR NewInstance()
        {
            return new secEventLogsBR();
        }

        /// <summary>
        /// Lazily created on first access and reused afterwards; any property set on it is seen by
        /// every caller that goes through Instance.
        /// </summary>
        public static secEventLogsBR Instance
        {
            get
            {
                if (singlenton == null)
                {
                    singlenton = new secEventLogsBR();
                }
                return singlenton;
            }
        }

		public bool PreventAuditTrail { get; set; }
        
        /// <summary>
        /// Constructors para cada clase
        /// </summary>
        public secEventLogsBR()
        {
            // AppNameKey and EntityKey name this entity for the base class; the same two values
            // are passed again to the base Create below.
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secEventLog";
            context = new EFContext();
        }

        /// <summary>
        /// With preventSecurity true, gets skip copying the ambient user and company, create and
        /// bulk paths skip the audit stamps, and the string GetBy overloads no longer throw when no
        /// ambient user or company is available.
        /// </summary>
        public secEventLogsBR(bool preventSecurity)
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secEventLog";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }
        #endregion

        #region Get

        /// <summary>
        /// Returns an uncomposed queryable over every secEventLog row with no request, hook or
        /// security filter applied. The context is not disposed here, so the query can still run
        /// when the caller enumerates it.
        /// </summary>
        public IQueryable<SOLLAVO.Core.Security.BusinessObjects.secEventLog> Get()
        {
            EFContext efContext = new EFContext();
            {                
                return efContext.secEventLogs.AsQueryable<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();
            }
        }
        


        /// <summary>
        /// All rows through the single-expression GetBy, which fills in the ambient user and
        /// company unless restrictions are prevented.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetAll()
        {
            return GetBy(p => true);
        }

        /// <summary>
        /// Goes through the string-includes overload, which builds a bare ContextRequest without a
        /// user or company.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// Loads relations by default.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog GetByKey(Guid guidMyEventLog)
        {
            return GetByKey(guidMyEventLog, true);
        }

        /// <summary>
        /// The key becomes a dynamic LINQ filter, e.g. GuidMyEventLog =
        /// Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), which is also stored as
        /// FilterExpressionString. With loadIncludes true the call goes straight to the string
        /// GetBy with empty includes. With false it goes through the overload that fills in and
        /// enforces the user and company.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog GetByKey(Guid guidMyEventLog, bool loadIncludes)
        {
            var filter = "GuidMyEventLog = Guid(\"" + guidMyEventLog.ToString() + "\")";
            var predicate = PredicateBuilder.True<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();
            var cRequest = new ContextRequest();
            cRequest.CustomQuery = new CustomQuery();

            cRequest.CustomQuery.FilterExpressionString = filter;
            // FirstOrDefault gives null when no row matches the key.
            return GetBy(filter, loadIncludes, cRequest).FirstOrDefault();
        }

        /// <summary>
        /// false routes through the overload that fills in and checks the user and company; true
        /// runs the string query directly with an empty includes string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (loadRelations == false)
                return GetBy(strWhere, contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Same routing with a fresh ContextRequest; the false branch throws when restrictions are
        /// active and no ambient user and company exist.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string strWhere, bool loadRelations)
        {
            if (loadRelations == false)
                return GetBy(strWhere, new ContextRequest());
            else
                return GetBy(strWhere, new ContextRequest(), "");
        }

        
        
        /// <summary>
        /// Key lookup with typed include expressions; the expression predicate on GuidMyEventLog
        /// reaches the params-includes GetBy, which fills in the ambient user and company.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog GetByKey(Guid guidMyEventLog, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, object>>[] includes)
        {
            var filter = "GuidMyEventLog = Guid(\"" + guidMyEventLog.ToString() + "\")";            
            Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate = p => p.GuidMyEventLog == guidMyEventLog;
            return GetBy(predicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// String-includes variant through the string GetBy, which builds its own request carrying
        /// the key filter.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog GetByKey(Guid guidMyEventLog, string includes)
        {
            var predicate = "GuidMyEventLog = Guid(\"" + guidMyEventLog.ToString() + "\")";            
            return GetBy(predicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// Passes a null request so the next overload builds one carrying the use mode.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog GetByKey(Guid guidMyEventLog, string usemode, string includes)
        {
            return GetByKey(guidMyEventLog, usemode, null, includes);
        }

    

        /// <summary>
        /// When no request is given, one is built with the key filter, IsByKey and the use mode. A
        /// supplied request keeps its own filter text and use mode, and only IsByKey is forced. It
        /// must already have a CustomQuery, because IsByKey is set on it directly.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog GetByKey(Guid guidMyEventLog, string usemode, ContextRequest context, string includes)
        {
            var filter = "GuidMyEventLog = Guid(\"" + guidMyEventLog.ToString() + "\")";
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
        /// Paged query without ordering; nullable page and pageSize go into the CustomQuery
        /// unchanged.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, 
            int? pageSize, int? page)
        {
            return GetBy(predicate, pageSize, page, null, null);
        }

        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Each include expression is turned into text by IncludeToString and the texts are joined
        /// with commas, e.g. two includes give "a,b". A null array yields an empty includes string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, ContextRequest contextRequest, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, object>>[] includes)
        {
            StringBuilder includesStr = new StringBuilder();
            if (includes != null)
            {
                foreach (var inc in includes)
                {
                    // The comma goes only between entries, never before the first.
                    if (includesStr.Length > 0)
                        includesStr.Append(",");

                    includesStr.Append(SOLLAVO.Core.Linq.Utils.IncludeToString<SOLLAVO.Core.Security.BusinessObjects.secEventLog>(inc));
                }
            }
           return GetBy(predicate, contextRequest, includesStr.ToString());
        }

        /// <summary>
        /// Builds a bare request with no user, company or use mode and an empty filter string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, string includes)
        {
              ContextRequest contextRequest = new ContextRequest();            
              contextRequest.CustomQuery = new CustomQuery();
              contextRequest.CustomQuery.FilterExpressionString = "";

              return GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Copies the ambient user and company into the new request unless security restrictions
        /// are prevented; CurrentContext itself is not copied here.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, object>>[] includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = "";
            
            return GetBy(predicate, contextRequest, includes);
        }

        public bool DisableCache { get; set; }

        /// <summary>
        /// Core expression query. A null predicate becomes an always-true predicate, and the
        /// request goes to the base GetBy with the three relation names as use-mode properties and
        /// every optional filter slot left empty. The includesList handed over starts empty.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            // The base returns a List inside the using block, so results are materialized before
            // this context is disposed.
            using (EFContext efContext = new EFContext())
            {
                // Comma-separated names of the three relations, the same ones QueryBuild projects
                // with custom text.
                string usemodeProperties = "secCompany,secIssue,secModule";



                List<string> includesList = new List<string>();

                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();
                }


                string filterAppend = null;
                Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> filterExpression = null;


                bool appendExpressionWhenPredicate = false;
                string appendExpressionString = null;
                Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> appendOrExpression = null;

                return base.GetBy(efContext, predicate, contextRequest, includes, usemodeProperties, includesList, appendExpressionString
                , filterAppend, appendExpressionWhenPredicate, filterExpression, appendOrExpression);



            }
        }

        /// <summary>
        /// String-predicate counterpart of the expression overload: the base receives an empty
        /// filterString, the same relation names and empty append slots.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            // Unlike the expression overload, this context is constructed from the request.
            using (EFContext efContext = new EFContext(contextRequest))
            {


                string filterString = "";

                string usemodeProperties = "secCompany,secIssue,secModule";



                List<string> includesList = new List<string>();



                string filterAppend = null;
                string filterExpression = null;


                bool appendExpressionWhenPredicate = false;
                string appendExpressionString = null;
                string appendOrExpression = null;

                return base.GetBy(efContext, predicateString, contextRequest, includes, usemodeProperties, includesList, appendExpressionString
                , filterAppend, appendExpressionWhenPredicate, filterExpression, appendOrExpression, filterString);
            }
        }



        /// <summary>
        /// Runs an aggregate named by function through GetSummaryOperation and returns it as a
        /// secEventLog instance. fields is a comma list split into names, e.g. "Bytes,ProcessId"
        /// gives two entries; fields must not be null, since Split is called on it.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog GetFromOperation(string function, string filterString, string usemode, string fields, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            using (EFContext efContext = new EFContext(contextRequest))
            {
                string useModeProperties = "";
                List<string> extraWhere = new List<string>();

                string appendExpressionString = null;
                string filterAppend = null;
                
                string filterExpression = null;
               
                bool appendExpressionWhenPredicate = false;
                string appendOrExpression = null;
               
                // A new empty entity is passed as the template, and useModeProperties is empty
                // here, unlike in the GetBy paths.
                return GetSummaryOperation(efContext, new SOLLAVO.Core.Security.BusinessObjects.secEventLog(), function, filterString, usemode, filterAppend, appendExpressionString
                , appendExpressionWhenPredicate, filterExpression, appendOrExpression, useModeProperties, contextRequest, fields.Split(char.Parse(","))); 
            }
        }

        /// <summary>
        /// Prepares the CustomQuery before a query runs by choosing which properties to fetch and
        /// how each is projected in dynamic LINQ. With no SpecificProperties, every listed column
        /// and the three relations are requested. For getby and sum the key and the root of the
        /// order-by are added. SelectedFields are generated only when none are set, and includes
        /// not already selected are appended as whole-object projections.
        /// </summary>
        protected override void QueryBuild(string predicate, Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            //Add all specific properties
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {                
                // Default set: the scalar columns below plus the secCompany, secIssue and
                // secModule relations; the key GuidMyEventLog is not in this list and is added
                // further down only for getby and sum.
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.CreatedDate);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.Message);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.Category);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.Title);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.ProcessId);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.Win32ThreadId);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.IsException);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.CreatedBy);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.GuidModule);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.GuidCompanyLog);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.Url);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.IsAjaxRequest);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.GuidBusinessObject);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.ActionTypeKey);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.IPClient);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.BrowserType);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.BrowserLanguages);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.GuidIssue);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.QueryString);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.UrlReferrer);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.Bytes);
                 
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.UpdatedDate);
                
                // The relations come last; the SelectedFields loop gives each of them its own
                // projection text.
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.secCompany);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.secIssue);
                
                contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secEventLog.PropertyNames.secModule);
                 

            }

            // getby and sum always project the key, even when the caller chose a narrow field
            // list, so each returned row carries its identity.
            if (method == "getby" || method == "sum")
            {
                if (contextRequest.CustomQuery.SpecificProperties.Contains("GuidMyEventLog") == false)
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidMyEventLog");
                }

                // The sort property is added so it is present in the projection; only the first
                // path segment counts, e.g. OrderBy "secCompany.Name" adds "secCompany", while
                // "UpdatedDate" adds itself.
                if (string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy) == false)
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."))[0];

                    // Exists prevents adding the same name twice.
                    if (contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy) == false)
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }
            }

            string query = predicate + filter.GetFilterComplete();            
            bool isFromUIListOrGetForDetails = contextRequest.IsFromUI("secEventLogs", SOLLAVO.Core.My.UIActions.GetForDetails, contextRequest);

            BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapper;
            // Fields are generated only when the caller gave none, so an explicit SelectedFields
            // list is kept as it is.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (var p in contextRequest.CustomQuery.SpecificProperties)
                {
                    // UserDef gets no selected field; OnTaken fills it after loading.
                    if (p != "UserDef")
                    {
                        // Scalar properties project by their own name; only the three relations
                        // get custom text below.
                        string linq = p;
                        switch (p)
                        {
 
                            // A relation that was requested as an include is projected whole.
                            // Otherwise a lightweight copy holding only its key and name or title
                            // is built, or null when the relation is missing, e.g. secCompany
                            // without an include becomes new secCompany(it.secCompany.GuidCompany,
                            // it.secCompany.Name).
                            case "secCompany": if (includesList.Contains(p)) {linq = "it.secCompany as secCompany";} else { linq = "iif(it.secCompany != null, new secCompany(it.secCompany.GuidCompany, it.secCompany.Name), null) as secCompany"; }; break;
 
                            case "secIssue": if (includesList.Contains(p)) {linq = "it.secIssue as secIssue";} else { linq = "iif(it.secIssue != null, new secIssue(it.secIssue.GuidIssue, it.secIssue.Title), null) as secIssue"; }; break;
 
                            case "secModule": if (includesList.Contains(p)) {linq = "it.secModule as secModule";} else { linq = "iif(it.secModule != null, new secModule(it.secModule.GuidModule, it.secModule.Name), null) as secModule"; }; break;
 
                            default: break;
                        }

                        contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = p, Linq = linq });
                    }

                    // Properties already projected are removed from includesList, so the loop
                    // below does not add them a second time.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(p))
                        {
                            includesList.Remove(p);
                        }
                    }
                }
            }

            // Remaining includes become whole-object projections, e.g. include "secIssue" gives
            // Linq "it.secIssue as secIssue"; empty entries are skipped.
            if (method == "getby" || method == "sum")
            {
                foreach (var include in includesList.Where(p => string.IsNullOrEmpty(p) == false))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = include, Linq = "it." + include + " as " + include });
                }
            }

            brWrapper = null;
            if (brWrapper != null)
            {
                contextRequest = brWrapper.ContextRequest;
            }
        }
        #endregion

        #region GetBy

        /// <summary>
        /// Both branches end in the same call with an empty includes string, so loadRelations does
        /// not change the result here.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (loadRelations == false)
                return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Wraps paging and sorting in a new CustomQuery; no user or company is set, because the
        /// two-argument path does not add them.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            return GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery() { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });

        }

        /// <summary>
        /// Fills CurrentContext, user and company unless restrictions are prevented, and leaves
        /// FilterExpressionString null.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions) {
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");
        }


        /// <summary>
        /// Turns the free-text part of a filter into a dynamic LINQ OR chain of Contains calls over
        /// the text columns and the names or titles of the three relations. Free text is the second
        /// "|"-separated segment, e.g. "x|error" searches for "error" and "a|b|c" for "b". A filter
        /// without "|", or with an empty second segment, yields an empty string.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string specificFilter = "";
            string freeText = string.Empty;
            if (filter.Contains("|"))
                freeText = filter.Split(char.Parse("|"))[1];

            if (!string.IsNullOrEmpty(freeText))
            {
                StringBuilder finalSpecificFilter = new StringBuilder();
                
                // Escaping keeps the search text inside the quoted literals of the generated
                // expression.
                string search = EscapeStringLiteral(freeText);
                StringBuilder stringFilter = new StringBuilder();
                
                // Each column contributes Column.Contains("text") followed by OR, giving
                // Message.Contains("error") OR Title.Contains("error") OR … in order.
                stringFilter.Append(string.Format("Message.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("Title.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("ProcessId.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("Win32ThreadId.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("Url.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("ActionTypeKey.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("IPClient.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("BrowserType.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("BrowserLanguages.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("QueryString.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");
                
                stringFilter.Append(string.Format("UrlReferrer.Contains(\"{0}\")", search));
                 
                stringFilter.Append(" OR ");

                // Relation names are reached through the it. prefix; this final append ends the
                // chain without a trailing OR.
                stringFilter.Append(string.Format("it.secCompany.Name.Contains(\"{0}\")", search) + " OR " + string.Format("it.secIssue.Title.Contains(\"{0}\")", search) + " OR " + string.Format("it.secModule.Name.Contains(\"{0}\")", search));

                specificFilter = stringFilter.ToString();
            }

            return specificFilter;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; in the other order the backslashes
        /// added for quotes would be doubled too. E.g. the characters a \ " b become a \ \ \ " b.
        /// </summary>
        private static string EscapeStringLiteral(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        
        /// <summary>
        /// No use mode and no request; the full overload defaults ordering to UpdatedDate.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Adds a use mode, still without a request.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Normalizes paging and sorting into a ContextRequest and passes it to the string GetBy,
        /// which also enforces the user and company. Ordering defaults to UpdatedDate ascending,
        /// and only the exact text "desc" gives descending, so "DESC" sorts ascending. extraParams
        /// are stored as given, e.g. the guid arrays passed by Delete and UpdateAssociation.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "UpdatedDate";
            }

            SOLLAVO.Core.Data.SortDirection sort = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir) && orderDir == "desc")
                sort = SortDirection.Descending;

            if (context == null) {
                context = new ContextRequest();                
            }
            // A use mode already on the request takes precedence over the argument.
            if(context.UseMode == null && usemode != null) {
                context.UseMode = usemode;
            }
            if(context.CustomQuery == null) {
                context.CustomQuery = new CustomQuery();
            }
            // These assignments overwrite whatever the supplied request already held for paging,
            // order and extra parameters.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sort;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;
            // Checked only when the request has no CurrentContext; the user and company then come
            // from the ambient context, and a missing context, company or user throws.
            if (!preventSecurityRestrictions && context.CurrentContext == null)
            {
                if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
                {
                    context.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                    context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                }
                else
                {
                    throw new Exception("The security rule require a specific user and company");
                }
            }

            return GetBy(filter, context);           
        }

        /// <summary>
        /// When restrictions are active and the request lacks a user or company, both are taken
        /// from the ambient context, and the call throws if that context has neither. The filter
        /// text is then recorded and the query runs with empty includes. A supplied request must
        /// already have a CustomQuery, since its filter text is set directly.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string strWhere, ContextRequest contextRequest)
        {
            if (contextRequest == null) {
                contextRequest = new ContextRequest();                
                if(contextRequest.CustomQuery == null) {
                    contextRequest.CustomQuery = new CustomQuery();
                }
            }
            if (!preventSecurityRestrictions)
            {
               if (contextRequest.User == null || contextRequest.Company == null)
               {
                      if(SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
                      {
                      contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                      contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                      }
                      else
                      {
                        throw new Exception("The security rule require a specific User and Company ");
                      }
               }
            }

  
 
            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return GetBy(strWhere, contextRequest, "");
        }
        
        /// <summary>
        /// Bare request without a user or company, and null includes.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string strWhere)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, null);
                     
        }

        /// <summary>
        /// Same as the overload above, with an includes string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> GetBy(string strWhere, string includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, includes);
        }
        

        #endregion

        #region Create
        /// <summary>
        /// Builds a request from the ambient user and company before creating.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog Create(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity)
        {
            ContextRequest contextRequest = new ContextRequest() { User = SOLLAVO.Core.My.Context.CurrentContext.User, Company = SOLLAVO.Core.My.Context.CurrentContext.Company };
            return Create(entity, contextRequest);
        }

        /// <summary>
        /// Fills audit fields on the incoming entity, copies it field by field into a new instance,
        /// adds that to a fresh EFContext and hands it to the base Create with the entity and app
        /// keys. Missing CreatedDate and UpdatedDate get the current UTC time, and CreatedBy is
        /// replaced by the request user when there is one. The incoming entity is returned with its
        /// generated key.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog Create(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity, ContextRequest contextRequest)
        {
            bool preventInterceptors = false;
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                preventInterceptors = true;
            }

	    	using (EFContext efContext = new EFContext())
			{
				SOLLAVO.Core.Security.BusinessObjects.secEventLog obj = new SOLLAVO.Core.Security.BusinessObjects.secEventLog();


                #region Set audit trail properties
                if (!preventSecurityRestrictions)
                {
                // Existing dates are kept, so a caller can supply its own creation time.
                if (!entity.CreatedDate.HasValue)
                    entity.CreatedDate = DateTime.Now.ToUniversalTime();


                // CreatedBy follows the request user and replaces any value the caller set; the
                // request must not be null here.
                if (contextRequest.User != null)
                    entity.CreatedBy = contextRequest.User.GuidUser;


                if (!entity.UpdatedDate.HasValue)
                    entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                }

                #endregion

                BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapper = null;

                if(brWrapper != null && brWrapper.Cancel)
                {
		    context = null;
                    return brWrapper.Item;
                }

	            // An empty key gets a sequential GUID written onto the incoming entity, so the
	            // caller sees it; a key set by the caller is kept.
	            if (entity.GuidMyEventLog == System.Guid.Empty)
		            entity.GuidMyEventLog = UUID.NewSequential();

                #region Assing properties from entity to new instance of the entity

                // Only these scalar columns are copied; the secCompany, secIssue and secModule
                // objects are not, so the new row is linked only through GuidCompanyLog, GuidIssue
                // and GuidModule.
                obj.GuidMyEventLog = entity.GuidMyEventLog;

 
                obj.CreatedDate = entity.CreatedDate;

 
                obj.Message = entity.Message;

 
                obj.Category = entity.Category;

 
                obj.Title = entity.Title;

 
                obj.ProcessId = entity.ProcessId;

 
                obj.Win32ThreadId = entity.Win32ThreadId;

 
                obj.IsException = entity.IsException;

 
                obj.GuidMyEventLog = entity.GuidMyEventLog;

 
                obj.CreatedBy = entity.CreatedBy;

 
                obj.GuidModule = entity.GuidModule;

 
                obj.GuidCompanyLog = entity.GuidCompanyLog;

 
                obj.Url = entity.Url;

 
                obj.IsAjaxRequest = entity.IsAjaxRequest;

 
                obj.GuidBusinessObject = entity.GuidBusinessObject;

 
                obj.ActionTypeKey = entity.ActionTypeKey;

 
                obj.IPClient = entity.IPClient;

 
                obj.BrowserType = entity.BrowserType;

 
                obj.BrowserLanguages = entity.BrowserLanguages;

 
                obj.GuidIssue = entity.GuidIssue;

 
                obj.QueryString = entity.QueryString;

 
                obj.UrlReferrer = entity.UrlReferrer;

 
                obj.Bytes = entity.Bytes;

 
                obj.UpdatedDate = entity.UpdatedDate;

                #endregion


			    // The copy is added to this call's own context before the base Create receives it.
			    efContext.secEventLogs.Add(obj);
			#region Actualizamos los detached entities

                // The entity name and app key passed here match the EntityKey and AppNameKey set
                // in the constructors.
                Create(obj, efContext,
                 "secEventLog", "SOLLAVOCoreSecurity", contextRequest);
							
			
			#endregion

            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                preventInterceptors = true;
            }

            if (brWrapper != null && brWrapper.Item != null)
            {
                return brWrapper.Item;
            }
            else
            {
                return entity;
            }
	    }
        }

        /// <summary>
        /// Creates each entity in turn with the ambient user and company.
        /// </summary>
        public void Create(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities)
        {
            ContextRequest contextRequest = new ContextRequest() { User = SOLLAVO.Core.My.Context.CurrentContext.User, Company = SOLLAVO.Core.My.Context.CurrentContext.Company };
            Create(entities,  contextRequest);
        }

     
        /// <summary>
        /// Create a list of items
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="contextRequest"></param>        
        public void Create(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities, ContextRequest contextRequest)
        {
            // Each item gets its own context and base Create call; an exception on one item stops
            // the loop, after the earlier items have been processed.
            foreach (var item in entities)
            {
                Create(item,contextRequest);
            }
        }

        /// <summary>
        /// Action key "cu" selects insert-or-update in the private overload.
        /// </summary>
        public void CreateOrUpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// Stamps keys and audit fields on every entity and copies the keys of attached relations
        /// into their foreign key columns. It then writes all rows in one bulk call chosen by
        /// actionKey: "c" inserts, "u" updates, anything else upserts. Entities are changed in
        /// place, so the caller's list carries the generated keys; an empty list does nothing.
        /// </summary>
        private void CreateOrUpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities, string actionKey, ContextRequest contextRequest)
        {
            if(entities.Count() > 0)
            {
                bool preventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventInterceptors = true;
                }

                foreach(var entity in entities)
                {
                    if (entity.GuidMyEventLog == System.Guid.Empty)
		                entity.GuidMyEventLog = UUID.NewSequential();

                    if (!preventSecurityRestrictions)
                    {
                        // Update-only runs keep CreatedDate and CreatedBy as they are; create and
                        // upsert runs fill them.
                        if (actionKey != "u")
                        {
                        if (!entity.CreatedDate.HasValue)
                            entity.CreatedDate = DateTime.Now.ToUniversalTime();

                        if (contextRequest.User != null)
                            entity.CreatedBy = contextRequest.User.GuidUser;
                        }

                        // UpdatedDate is set only when missing, so rows that already carry one
                        // keep it.
                        if (!entity.UpdatedDate.HasValue)
                        entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }

                    // An attached relation object wins over the foreign key value, e.g. an entity
                    // with GuidCompanyLog A but a secCompany of company B is written with B.
                    if (entity.secCompany != null)
                    entity.GuidCompanyLog = entity.secCompany.GuidCompany;




                    if (entity.secIssue != null)
                    entity.GuidIssue = entity.secIssue.GuidIssue;




                    if (entity.secModule != null)
                    entity.GuidModule = entity.secModule.GuidModule;
                }




                // One context serves the whole batch; the bulk extension writes the list directly
                // rather than through change tracking.
                using (EFContext efContext = new EFContext())
			    {	
                    if (actionKey == "c")
			            efContext.BulkInsert(entities);
                    else if (actionKey == "u")
			            efContext.BulkUpdate(entities);
                    else
			            efContext.BulkInsertOrUpdate(entities);
			    }           

            }
        }

        /// <summary>
        /// Insert-only bulk run.
        /// </summary>
        public void CreateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        #endregion

        #region Update


        /// <summary>
        /// With no request, no copy is made and only the given fields are passed to the base.
        /// </summary>
        public void UpdateAgile(SOLLAVO.Core.Security.BusinessObjects.secEventLog item, params string[] fields)
        {
            UpdateAgile(item, null, fields);
        }

        /// <summary>
        /// Sets UpdatedDate to now and passes the item with the listed fields to the base
        /// UpdateAgile on a new context. The request is copied first, so adding UpdatedDate to its
        /// SpecificProperties leaves the caller's request unchanged. UpdatedDate is added only when
        /// the copy already has a non-empty property list.
        /// </summary>
        public void UpdateAgile(SOLLAVO.Core.Security.BusinessObjects.secEventLog item, ContextRequest contextRequest, params string[] fields)
        {
            ContextRequest contextRequestCopy = null;
            if (contextRequest != null)
            {
                contextRequestCopy = SOLLAVO.Core.My.Context.BuildContextRequestCopySafe(contextRequest);
            }

            bool preventInterceptors = false;
            if (contextRequest != null && contextRequest.PreventInterceptors == true)
            {
                preventInterceptors = true;
            }
            BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapper = null;

            if (brWrapper != null && brWrapper.Cancel)
            {
                return;
            }

            using (EFContext efContext = new EFContext())
			{
                // Always overwritten here, unlike the create paths, which only fill a missing
                // date.
                item.UpdatedDate = DateTime.Now.ToUniversalTime();

                if (contextRequestCopy != null)
                {
                    if (contextRequestCopy.CustomQuery?.SpecificProperties.Count() > 0 && contextRequestCopy.CustomQuery.SpecificProperties.Contains("UpdatedDate") == false)
                    {
                        contextRequestCopy.CustomQuery.SpecificProperties.Add("UpdatedDate");
                    }
                }

                // fields must not be null; the params form gives an empty array when no names are
                // passed.
                base.UpdateAgile(item, efContext, contextRequestCopy, fields.ToList());
            }
        }


        /// <summary>
        /// The field names are stored as SpecificProperties on a new request that is passed to the
        /// list overload.
        /// </summary>
        public void UpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> items, params string[] fields)
        {
            CustomQuery query = new CustomQuery();
            foreach(string field in fields)
            {
                query.SpecificProperties.Add(field);
            }
            ContextRequest cRequest = new ContextRequest() { CustomQuery = query };
            UpdateBulk(items, cRequest);
        }

        /// <summary>
        /// Deletes by key only: a stub carrying each GuidMyEventLog is attached as Deleted, so no
        /// row is loaded first and other fields do not matter. All deletes go in one SaveChanges,
        /// and when the number of changed rows differs from the list size an error is logged rather
        /// than thrown.
        /// </summary>
        public void DeleteBulk(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities, ContextRequest contextRequest = null)
        {

            using (EFContext efContext = new EFContext())
            {
                foreach(var item in entities)
                {
                    var entry = new SOLLAVO.Core.Security.BusinessObjects.secEventLog() { GuidMyEventLog = item.GuidMyEventLog };
                    efContext.Entry(entry).State = EntityState.Deleted;
                }

                // SaveChanges returns the number of affected rows, which is compared with the list
                // size below.
                int result = efContext.SaveChanges();
                if(result != entities.Count)
                {
                    SOLLAVO.Core.My.EventLog.Error("Has been changed " + result + " items but the expected value is: " + entities.Count);
                }
            }
        }

        /// <summary>
        /// Fills a missing UpdatedDate (unless restrictions are prevented) and the relation foreign
        /// keys, then writes all items in one BulkUpdate; an empty list does nothing.
        /// </summary>
        public void UpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> items, ContextRequest contextRequest)
        {
            if (items.Count() > 0)
            {
                foreach (var item in items)
                {
                    if (!preventSecurityRestrictions)
                    {
                    if (!item.UpdatedDate.HasValue)
                            item.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
                    if (item.secCompany != null)
                    item.GuidCompanyLog = item.secCompany.GuidCompany;




                    if (item.secIssue != null)
                    item.GuidIssue = item.secIssue.GuidIssue;




                    if (item.secModule != null)
                    item.GuidModule = item.secModule.GuidModule;
                }




                using (EFContext efContext = new EFContext())
			    {	
					
					efContext.BulkUpdate(items);

				    
                }
            }
        }

        /// <summary>
        /// Builds a request from the ambient user and company before updating.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog Update(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity)
        {
            ContextRequest contextRequest = new ContextRequest() { User = SOLLAVO.Core.My.Context.CurrentContext.User, Company = SOLLAVO.Core.My.Context.CurrentContext.Company };
            return Update(entity, contextRequest);            
        }

        /// <summary>
        /// Loads the stored row by key, copies the entity's values onto it, sets UpdatedDate to now
        /// and saves, keeping the stored CreatedDate, CreatedBy and Bytes. For UI edit or create
        /// requests, or the updateRel action, a company key that does not exist yet is created
        /// through the integration API. The incoming entity is returned, not the tracked row, so it
        /// does not carry the new UpdatedDate.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog Update(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity, ContextRequest contextRequest)
        {
            if (contextRequest == null) {
                contextRequest = new ContextRequest();                
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
        
            using (EFContext efContext = new EFContext())
            {               
               BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapper = null;
                bool preventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventInterceptors = true;
                }

                if (brWrapper != null && brWrapper.Cancel)
                    return brWrapper.Item;

                ContextRequest cRequestGetDB = contextRequest.CopySafe();
                cRequestGetDB.CustomQuery.IncludeDeleted = true;
                cRequestGetDB.CustomQuery.IncludeAllCompanies = true;
                cRequestGetDB.PreventInterceptors = true;
                secEventLogsBR efGetDbBR = new secEventLogsBR(true);

                // Tracked lookup by key; the row must exist, because its entry is used directly on
                // the next line.
                var itemInDb = efContext.secEventLogs.FirstOrDefault(p => p.GuidMyEventLog == entity.GuidMyEventLog);

                // SetValues copies matching scalar property values and marks the changed ones
                // modified; navigation properties are not copied, so relation changes take effect
                // only through their foreign key columns.
                efContext.Entry(itemInDb).CurrentValues.SetValues(entity);

 
                // Set after SetValues, so an UpdatedDate on the incoming entity never wins.
                itemInDb.UpdatedDate = DateTime.Now.ToUniversalTime();




                if (entity.secCompany != null)
                {


                    // The company check runs only for UI edit or create requests or the updateRel
                    // action; other updates leave secCompany as given.
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        var amountAffecteds = secCompaniesBR.Instance.GetCount(p => p.GuidCompany == entity.secCompany.GuidCompany, contextRequest);
                        if (amountAffecteds == 0)
                        {
                            // The returned key is written onto entity.secCompany only; the stored
                            // row's values were copied before this step.
                            entity.secCompany.GuidCompany = Apps.Integration.SureCreateIntegratedItem(entity.secCompany.GuidCompany, "secCompany", "secCompanies", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                        }
                    }

                }
 
                // These three columns keep their stored values even when the entity carries
                // different ones.
                efContext.Entry(itemInDb).Property(x => x.CreatedDate).IsModified = false;

                efContext.Entry(itemInDb).Property(x => x.CreatedBy).IsModified = false;

                efContext.Entry(itemInDb).Property(x => x.Bytes).IsModified = false;

                // Only the row loaded above is saved; the entity passed in is never attached to
                // this context.
                efContext.SaveChanges();
                return entity;
            }
           
        }
        #endregion

        #region Save

        /// <summary>
        /// Save delegates to Create, not to Update.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secEventLog Save(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity)
        {
            return Create(entity);          
        }

        /// <summary>
        /// Returns the list size, not a count of rows written.
        /// </summary>
        public int Save(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities)
        {
            Create(entities);
            return entities.Count;
        }
        #endregion

        #region Delete

        /// <summary>
        /// Delegates with a null request.
        /// </summary>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity)
        {
            Delete(entity, null);
        }

        /// <summary>
        /// Wraps one entity in a list so it goes through the per-item loop, which logs errors
        /// instead of throwing.
        /// </summary>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> items = new List<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();
            items.Add(entity);
            Delete(items, contextRequest);
        }

        /// <summary>
        /// A separate instance loads the rows matching the query and the guid list, which travels
        /// as extraParams; the rows are then deleted one by one.
        /// </summary>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            secEventLogsBR brDel = new secEventLogsBR();
            var items = brDel.GetBy(query, null, null, null,null,null, contextRequest, guids);
            Delete(items, contextRequest);
        }
        

        /// <summary>
        /// Deletes one entity by attaching it as Deleted in a new context and saving at once, so
        /// the entity must carry its key. Unless the parent wrapper prevents partial propagation,
        /// its Item is set to this entity before the delete, so a wrapper shared across a loop ends
        /// up holding the last item.
        /// </summary>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secEventLog entity, ContextRequest contextRequest, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapperParent = null)
        {
            using (EFContext efContext = new EFContext())
			{												
               BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapper = null;
                List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> items = new List<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();
                items.Add(entity);
                   
                if (brWrapperParent == null || brWrapperParent.PreventPartialPropagate == false)
                {
                    if (brWrapperParent != null)
                    {
                        brWrapperParent.Item = entity;
                    }
                }

                if (brWrapper != null && brWrapper.Cancel)
                {
                    context = null;
                    return;
                }

                // Attaching as Deleted needs no prior load; a key with no matching row makes
                // SaveChanges throw.
                efContext.Entry(entity).State = EntityState.Deleted;                

                efContext.SaveChanges();

                if (brWrapperParent == null || brWrapperParent.PreventPartialPropagate == false)
                {
                    if (brWrapper == null)
                    {
                        brWrapper = new BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog>()
                        {
                            ContextRequest = contextRequest,
                            Item = entity,
                            Items = null
                        };
                    }
                }
                
            }
       }

        /// <summary>
        /// Builds one wrapper shared by all per-item deletes, then deletes each item separately. A
        /// failure on one item is logged and the loop continues, so some rows may be deleted and
        /// others not, and no exception reaches the caller.
        /// </summary>
        public void Delete(List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> entities, ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapper = null;

            if (brWrapper != null && brWrapper.Cancel)
            {
		        context = null;
                return;
            }

            BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> brWrapperDel = new BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();
            if (brWrapper != null)
            {
                brWrapperDel = brWrapper;
            }
            else
            {
                // Item holds the entity only for a one-element list and is null otherwise, e.g. 3
                // entities give a null Item and 3 Items.
                brWrapperDel = new BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog>()
                                                {
                                                    ContextRequest = contextRequest,
                                                    Item = entities.Count == 1 ? entities[0] : default(SOLLAVO.Core.Security.BusinessObjects.secEventLog),
                                                    Items = entities
                                                };
            }
            foreach (SOLLAVO.Core.Security.BusinessObjects.secEventLog item in entities)
            {
                try
                {
                    // Each item opens its own context and saves on its own.
                    Delete(item, contextRequest, brWrapperDel);
                }
                catch (Exception ex)
                {

                    // The error is logged and the remaining items are still processed.
                    SOLLAVO.Core.My.EventLog.Error(ex);
                }
            }

            if (brWrapper == null)
            {
                brWrapper = new BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog>()
                                                    {
                                                        ContextRequest = contextRequest,                                                    
                                                        CountResult = entities.Count,
                                                        Item = default(SOLLAVO.Core.Security.BusinessObjects.secEventLog),
                                                        Items = entities
                                                    };
           }
         
        }

       

        #endregion
        #region GetCount

        /// <summary>
        /// Counts with a request built from the ambient user and company.
        /// </summary>
        public int GetCount(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate)
        {
            return GetCount(predicate, new ContextRequest() { User = SOLLAVO.Core.My.Context.CurrentContext.User, Company = SOLLAVO.Core.My.Context.CurrentContext.Company });

           
        }

        /// <summary>
        /// Counts directly on a new context; a null predicate counts all rows.
        /// </summary>
        public int GetCount(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext efContext = new EFContext())
            {
                if (predicate == null) {
                    predicate = PredicateBuilder.True<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();
                }

                // AsExpandable lets LinqKit expand predicates built with PredicateBuilder before
                // EF Core translates them.
                return efContext.secEventLogs.AsQueryable<SOLLAVO.Core.Security.BusinessObjects.secEventLog>().AsExpandable().Count(predicate);
            }
        }

        /// <summary>
        /// Counts without a use mode.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }

        public int GetCount(string predicate)
        {
            return GetCount(predicate, new ContextRequest() { User = SOLLAVO.Core.My.Context.CurrentContext.User, Company = SOLLAVO.Core.My.Context.CurrentContext.Company });

        }
        
        public int GetCount(string predicate, string usemode)
        {
            return GetCount(predicate, usemode, new ContextRequest() { User = SOLLAVO.Core.My.Context.CurrentContext.User, Company = SOLLAVO.Core.My.Context.CurrentContext.Company });
        }

        /// <summary>
        /// String-predicate count through the base GetCount, with empty use-mode properties and no
        /// extra filters.
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            using (EFContext efContext = new EFContext())
            {
                string useModeProperties = "";
                List<String> extraWhere = new List<string>();               
                string filterAppend = null;
                string appendExpressionString = null;
                string filterExpression = null;
                bool appendExpressionWhenPredicate = false;
                string appendOrExpression = null;
                return GetCount(efContext, predicate, usemode, contextRequest,extraWhere, appendExpressionString, filterAppend, appendExpressionWhenPredicate, filterExpression, appendOrExpression, useModeProperties);
            }
        }


        /// <summary>
        /// Counts every row, with the ambient user and company in the request.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }
        #endregion

        #region Relations
        /// <summary>
        /// Loads the rows matching the query and ids and, for each one, sets or creates a relation.
        /// A relation such as "child.parentProp|valueProp" creates a new item of the child
        /// property's type, sets parentProp to the row key and valueProp to relationValue, and
        /// creates it through the integration API in the module named by the request's area. A
        /// plain relation name sets that navigation to a key-only object, or to null when
        /// relationValue is empty, and saves the row through Update.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> items = GetBy(query, null, null, null, null, null, contextRequest, ids);
            var module = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
            foreach (var item in items)
            {
                Guid? relationValueGuid = null;
                // An empty relationValue leaves this null, which clears the relation in the plain
                // case; a value that is not a GUID throws.
                if (!string.IsNullOrEmpty(relationValue))
                    relationValueGuid = Guid.Parse(relationValue);

                if (relation.Contains("."))
                {
                    // Expected form child.parentProp|valueProp, e.g. "A.B|C" gives child A, parent
                    // property B and value property C; text without "|" fails on the second index.
                    var fullRelation = relation.Split(char.Parse("|"));

                    var rel = fullRelation[0].Split(char.Parse("."));
                    string relationChild = rel[0];
                    string relProp = rel[1];
                    var relationProp = fullRelation[1];
                    Type propType = Entities.Utils.GetTypeFromList(item.GetType().GetProperty(relationChild));
                    var relItem = Activator.CreateInstance(propType);

                    System.Reflection.PropertyInfo propertyParent = relItem.GetType().GetProperty(relProp);
                    var relAttr = Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>(propType);
                    System.Reflection.PropertyInfo propertyDynValue = relItem.GetType().GetProperty(relationProp);
                    // All three lookups must succeed; otherwise this row is skipped without an
                    // error.
                    if (propertyParent != null && relAttr != null && propertyDynValue != null)
                    {
                        var relAttrMainObject = Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                        var itemKeyValue = item.GetType().GetProperty(relAttrMainObject.PropertyKeyName).GetValue(item);
                        if (itemKeyValue != null)
                            propertyParent.SetValue(relItem, itemKeyValue);

                        // relationValue is parsed again here, so an empty value throws in the
                        // dotted case.
                        propertyDynValue.SetValue(relItem, Guid.Parse(relationValue));


                        // EntityName and EntitySetName are read as static fields of the related
                        // type and name the item for the integration call.
                        var entityName = relItem.GetType().GetField("EntityName").GetValue(null);
                        var entitySetName = relItem.GetType().GetField("EntitySetName").GetValue(null);
                        Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, relItem, contextRequest);
                        

                    }
                }
                else
                {
                    System.Reflection.PropertyInfo pi = item.GetType().GetProperty(relation);
             
                    // Only relations whose type carries EntityInfoAttribute are changed; an
                    // unknown relation name leaves pi null, and the call throws.
                    var relAttr = Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>(pi.PropertyType);
                    if (relAttr != null)
                    {
                        var relItem = Activator.CreateInstance(pi.PropertyType);
                        if (relationValueGuid.HasValue)
                        {
                            // The new object carries only its key, set through the key name given
                            // by the attribute.
                            pi.PropertyType.GetProperty(relAttr.PropertyKeyName).SetValue(relItem, relationValueGuid);

                            item.GetType().GetProperty(relation).SetValue(item, relItem);
                        }
                        else
                            item.GetType().GetProperty(relation).SetValue(item, null);


                        // Each row is saved on its own through Update with the caller's request.
                        Update(item, contextRequest);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every row matching the expression in one batch statement without loading them;
        /// on success an action message is logged, and any exception is logged instead of thrown.
        /// </summary>
        public void Delete( System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secEventLog, bool>> query, ContextRequest contextRequest)
        {
            try
            {
                using (EFContext efContext = new EFContext())
                {
                    efContext.secEventLogs.Where(query).BatchDelete();
                }
                SOLLAVO.Core.My.EventLog.Action("Se limpió el registro de eventos", contextRequest);
            }
            catch (Exception ex)
            {
                SOLLAVO.Core.My.EventLog.Exception(ex, contextRequest);
            }
        }

        /// <summary>
        /// String-query counterpart: loads matching rows through the paging GetBy and deletes them
        /// through the list Delete; errors are logged, not thrown.
        /// </summary>
        public void Delete(string query, ContextRequest contextRequest)
        {
            try
            {
                var items = GetBy(query, null, null, null, null, null, contextRequest);
                Delete(items, contextRequest);
                SOLLAVO.Core.My.EventLog.Action("Se limpió el registro de eventos", contextRequest);
            }
            catch(Exception ex)
            {
                SOLLAVO.Core.My.EventLog.Exception(ex, contextRequest);
            }
        }
        #endregion


        #region EventsFunctions
        /// <summary>
        /// Adds a company restriction when the request overrides the app and carries a company,
        /// unless ApiWrapper carries an ItemKey; a null ApiWrapper also counts as no key. A request
        /// without OverrideApp gets no filter here.
        /// </summary>
        private void OnGettingCounting(object sender, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secEventLog> e)
        {
	        if(e.ContextRequest.OverrideApp != null && e.ContextRequest.Company != null) {
                if (e.ContextRequest.ApiWrapper?.ItemKey == null) {
                    // For company key k the appended text is it.secCompany.GuidCompany =
                    // Guid("k"), with a trailing space before any further filter text.
                    e.Filter.AppendFilter("it.secCompany.GuidCompany = Guid(\"" + e.ContextRequest.Company.GuidCompany.ToString() + "\") ");
                }    
            }
        }
        #endregion
    }
}
