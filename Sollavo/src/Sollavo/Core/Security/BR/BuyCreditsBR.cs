/*
 * Business rules for BuyCredit records: querying, creating, updating, bulk writing, deleting and
 * changing associations, mostly by shaping a ContextRequest and passing it on. Read overloads lead
 * to two end points. Expression predicates reach base.GetBy with a fresh EFContext. String filters
 * are parsed into a Filter and passed through QueryBuild, which fills
 * CustomQuery.SpecificProperties and SelectedFields. Unless the instance was built with
 * preventSecurity, most entry points copy User and Company from
 * SOLLAVO.Core.My.Context.CurrentContext, and several string paths throw when those are missing.
 * Bulk writes go through EFCore.BulkExtensions, and list deletes run per item, logging failures
 * and continuing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Linq;
using LinqKit;
using EFCore.BulkExtensions;
using SOLLAVO.Core.Apps;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Web;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Bound to BuyCredit through BRBase, whose GetBy is the end point of every expression query
    /// below.
    /// </summary>
    public class BuyCreditsBR: BRBase<BuyCredit>
    {
		
		#region events

		/// <summary>
		/// Overriden for safety reasons
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<BuyCredit> e)
        {
        }

		/// <summary>
		/// Overriden for safety reasons
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<BuyCredit> e)
        {
        }

		/// <summary>
		/// Overriden for safety reasons
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<BuyCredit> e)
        {
        }

        /// <summary>
        /// Empty like the three handlers above, so nothing extra runs when the summary operation
        /// handler is invoked.
        /// </summary>
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<BuyCredit> e)
        {
        }
		#endregion

        /// <summary>
        /// Returns a new instance, with its own EFContext, on every call, unlike Instance, which
        /// hands back one shared object.
        /// </summary>
        public static BuyCreditsBR NewInstance()
        {
            return new BuyCreditsBR();
        }

        /// <summary>
        /// SingletonInstances
        /// </summary>
        public static BuyCreditsBR Instance
        {
            // Creates the shared instance with the parameterless constructor on first read and
            // returns that same object afterwards.
            get { if (singlenton == null) singlenton = new BuyCreditsBR(); return singlenton; }
        }

        /// <summary>
        /// Gets or sets if the audit trail should not be logged on this BR instance
        /// </summary>
        public bool PreventAuditTrail { get; set; }

        /// <summary>
        /// Several methods declare locals named context that shadow this field. The assignments to
        /// context in Create, in both Delete overloads and in the cancel path of the string GetBy
        /// therefore clear this field, not a per-call context.
        /// </summary>
        private EFContext context = null;

        /// <summary>
        /// Sets the application and entity keys that identify BuyCredit records and opens an
        /// EFContext for the field.
        /// </summary>
        public BuyCreditsBR()
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "BuyCredit";
            context = new EFContext();
        }

        /// <summary>
        /// Uses the same keys as the parameterless constructor. Passing true sets
        /// preventSecurityRestrictions, which makes the query overloads skip attaching or demanding
        /// the current User and Company.
        /// </summary>
        public BuyCreditsBR(bool preventSecurity)
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "BuyCredit";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }

        /// <summary>
        /// Matches every row with an always-true predicate through the single-argument expression
        /// overload, which also attaches CurrentContext, User and Company unless security is off.
        /// </summary>
        public List<BuyCredit> GetAll()
        {
            return GetBy(p => true);
        }

        /// <summary>
        /// Like GetAll, but takes a comma-separated includes string; this path attaches no User or
        /// Company to the request.
        /// </summary>
        public List<BuyCredit> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// Loads the record with its relations by delegating with loadIncludes set to true.
        /// </summary>
        public BuyCredit GetByKey(int idBuyCredit)
        {
            return GetByKey(idBuyCredit, true);
        }

        public BuyCredit GetByKey(int idBuyCredit, bool loadIncludes)
        {
            Expression<Func<BuyCredit, bool>> predicate = PredicateBuilder.True<BuyCredit>();


            // For id 42 the filter text is "IdBuyCredit = 42". The same text serves as strWhere
            // and as the request's FilterExpressionString.
            string filter = "IdBuyCredit = " + idBuyCredit.ToString();
            Expression<Func<BuyCredit, bool>> innerPredicate = null;



                        ContextRequest ctxRequest = new ContextRequest();
                        ctxRequest.CustomQuery = new CustomQuery();

                        ctxRequest.CustomQuery.FilterExpressionString = filter; // String is only for NHibernate Concerns

            // FirstOrDefault makes the result null when no row matches the key.
            return GetBy(filter, loadIncludes, ctxRequest).FirstOrDefault();
        }

        /// <summary>
        /// With loadRelations false, the call goes through GetBy(string, ContextRequest), which
        /// fills in User and Company or throws. With true, it skips that check and calls the
        /// three-argument overload with empty includes.
        /// </summary>
        public List<BuyCredit> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(strWhere, contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");

        }

        /// <summary>
        /// Same branching as the overload above, but each branch starts from a new ContextRequest
        /// instead of one from the caller.
        /// </summary>
        public List<BuyCredit> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations)
                return GetBy(strWhere, new ContextRequest());
            else
                return GetBy(strWhere, new ContextRequest(), "");

        }

        /// <summary>
        /// Filters with an expression on IdBuyCredit instead of text. Includes given as property
        /// lambdas go through the params overload, which attaches User and Company and turns them
        /// into names.
        /// </summary>
        public BuyCredit GetByKey(int idBuyCredit, params Expression<Func<BuyCredit, object>>[] includes)
        {
            string strWhere = "IdBuyCredit = " + idBuyCredit.ToString();
            Expression<Func<BuyCredit, bool>> predicate = p => p.IdBuyCredit == idBuyCredit;

            return GetBy(predicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// Text-filter version: GetBy(string, string) builds a request that carries the filter text
        /// and passes the includes through unchanged.
        /// </summary>
        public BuyCredit GetByKey(int idBuyCredit, string includes)
        {
            string strWhere = "IdBuyCredit = " + idBuyCredit.ToString();

            return GetBy(strWhere, includes).FirstOrDefault();
        }

        /// <summary>
        /// Passes a null request, so the four-argument overload builds one marked as a by-key
        /// lookup.
        /// </summary>
        public BuyCredit GetByKey(int idBuyCredit, string usemode, string includes)
        {
            return GetByKey(idBuyCredit, usemode, null, includes);
        }

        public BuyCredit GetByKey(int idBuyCredit, string usemode, ContextRequest context, string includes)
        {
            string strWhere = "IdBuyCredit = " + idBuyCredit.ToString();

            // Only a request built here gets IsByKey, the filter string and the use mode. A
            // request from the caller is used as it is, and usemode is then ignored.
            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = strWhere;
                context.UseMode = usemode;
            }

            return GetBy(strWhere, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Paging without ordering: orderBy and sortDirection are passed on as null.
        /// </summary>
        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, int? pageSize, int? page)
        {
            return GetBy(predicate, pageSize, page, null, null);
        }

        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, ContextRequest contextRequest, params Expression<Func<BuyCredit, object>>[] includes)
        {
            // Joins the include lambdas into one comma-separated string through IncludeToString;
            // two includes give "A,B", and a null or empty array gives an empty string.
            StringBuilder sIncludes = new StringBuilder();
            //Build list of possible includes
            if (includes != null)
            {
                foreach (Expression<Func<BuyCredit, object>> includeProperty in includes)
                {
                    // Adds a comma only between entries, so the result never starts or ends with a
                    // separator.
                    if (sIncludes.Length > 0)
                        sIncludes.Append(",");

                    sIncludes.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(includeProperty));
                }
            }
            return GetBy(predicate, contextRequest, sIncludes.ToString());
        }

        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, string includes)
        {
            // The request gets an empty filter string and no User or Company before the call.
            ContextRequest ctxRequest = new ContextRequest();
            ctxRequest.CustomQuery = new CustomQuery();
            ctxRequest.CustomQuery.FilterExpressionString = "";

            return GetBy(predicate, ctxRequest, includes);
        }

        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, params Expression<Func<BuyCredit, object>>[] includes)
        {
            ContextRequest ctxRequest = new ContextRequest();
            ctxRequest.CustomQuery = new CustomQuery();

            // User and Company come from the ambient context unless security is off.
            // CurrentContext itself is not copied here, unlike in the single-argument expression
            // overload.
            if (!preventSecurityRestrictions)
            {
                ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }

            ctxRequest.CustomQuery.FilterExpressionString = "";

            return GetBy(predicate, ctxRequest, includes);
        }

        public bool DisableCache { get; set; }

        /// <summary>
        /// End point for expression queries: opens its own EFContext for the call and hands
        /// everything to base.GetBy.
        /// </summary>
        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, ContextRequest contextRequest, string includes)
        {

            using (EFContext context = new EFContext())
            {
                string caseString = "";
                List<string> notCaseList = new List<string>();

                // A null predicate becomes an always-true one, so every row qualifies.
                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<BuyCredit>();
                }

// No cache key, cache predicate key or cached predicate is passed, and retrieveResultFromCache is
// false.
string cachePredicateKey = null;
Expression<Func<BuyCredit, bool>> cachedPredicate = null;
bool retrieveResultFromCache = false;
string cacheKey = null;
Expression<Func<BuyCredit, bool>> predicateForCache = null;
return base.GetBy(context, predicate, contextRequest, includes, caseString, notCaseList, cacheKey, cachePredicateKey, retrieveResultFromCache, cachedPredicate, predicateForCache);

            }
        }

        /// <summary>
        /// End point for text queries: parses the filter into a Filter, splits the includes, then
        /// lets QueryBuild set up the projected fields on contextRequest.
        /// </summary>
        public List<BuyCredit> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            // Builds the EFContext from contextRequest, whereas the expression end point uses a
            // parameterless EFContext.
            using (EFContext efContext = new EFContext(contextRequest))
            {
                BusinessRulesEventArgs<BuyCredit> brBeforeArgs = null;
                Filter myFilter = new Filter();

                // choose one of the options below: ProcessText or SetFilterPart
                if (predicateString.Contains("|"))
                {
                    // A '|' separates structured text from free text. For "Amount > 10|promo",
                    // "Amount > 10" goes to ProcessText and "promo" becomes
                    // contextRequest.FreeText. Only the first two pieces are read, so text after a
                    // second '|' is ignored.
                    string specificFilter = GetSpecificFilter(predicateString, contextRequest);
                    if (!string.IsNullOrEmpty(specificFilter))
                        myFilter.SetFilterPart("ft", specificFilter);

                    // FreeText is written onto the caller's request object, so the caller sees the
                    // change after return.
                    contextRequest.FreeText = predicateString.Split(char.Parse("|"))[1];

                    string freetextFilter = predicateString.Split(char.Parse("|"))[0];
                    // An empty left part, as in "|promo", skips ProcessText and leaves only the
                    // free text.
                    if (!string.IsNullOrEmpty(freetextFilter))
                    {
                        myFilter.ProcessText(freetextFilter);
                    }
                }
                else
                {
                    // Without '|', the whole string is processed as structured filter text.
                    myFilter.ProcessText(predicateString);
                }

                List<string> includesList = new List<string>();
                if (!string.IsNullOrEmpty(includes))
                {
                    // Includes are split on commas without trimming, so "A, B" yields " B" with a
                    // leading space. QueryBuild compares names exactly and will not match that
                    // entry against a property name.
                    includesList = includes.Split(char.Parse(",")).ToList();
                }

                List<BuyCredit> items = new List<BuyCredit>();

                // QueryBuild edits contextRequest.CustomQuery in place, adding properties and
                // selected fields for the "getby" method.
                QueryBuild(predicateString, myFilter, efContext, contextRequest, "getby", includesList);

                if (brBeforeArgs != null)
                {
                    contextRequest = brBeforeArgs.ContextRequest;
                }


                if (brBeforeArgs != null)
                {
                    // A cancelled argument object short-circuits the query, clears the context
                    // field and returns the items it carries.
                    if (brBeforeArgs.Cancel)
                    {
                        context = null;
                        return brBeforeArgs.Items;
                    }

                    if (!string.IsNullOrEmpty(brBeforeArgs.StringIncludes))
                        includes = brBeforeArgs.StringIncludes;
                }

                if (items == null)
                    items = new List<BuyCredit>();

                if (brBeforeArgs != null)
                {
                    brBeforeArgs.Items = items;
                }

                // Puts a fresh CustomQuery on the caller's request. The fields, filter text and
                // paging set during this call therefore do not carry over if the same request is
                // reused.
                contextRequest.CustomQuery = new CustomQuery();


                if (brBeforeArgs != null)
                {
                    items = brBeforeArgs.Items;
                }

                return items;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="function"></param>
        /// <param name="filterString"></param>
        /// <param name="usemode"></param>
        /// <param name="fields"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        public BuyCredit GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                string caseString = "";
                List<string> notCaseList = new List<string>();

                // fields must be a non-null comma-separated list because it is split
                // unconditionally; "Amount,Buttons" hands the summary operation two field names.
                return GetSummaryOperation(context, new BuyCredit(), function, filterString, usemode, null, null, false, null, null, caseString, contextRequest, fields.Split(char.Parse(",")).ToArray());
            }
        }

        /// <summary>
        /// Prepares contextRequest.CustomQuery for a query. It picks the properties to read, adds
        /// the key and the ordering property for "getby" and "sum", and turns properties and
        /// includes into SelectedFields. contextRequest and its CustomQuery must not be null.
        /// </summary>
        protected override void QueryBuild(string predicate, Filter filter, Microsoft.EntityFrameworkCore.DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            #region Specific Properties Validation

            // When the caller requested no properties, Amount, SelectMethod and Buttons become the
            // default projection.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
				contextRequest.CustomQuery.SpecificProperties.Add(BuyCredit.PropertyNames.Amount);
				contextRequest.CustomQuery.SpecificProperties.Add(BuyCredit.PropertyNames.SelectMethod);
				contextRequest.CustomQuery.SpecificProperties.Add(BuyCredit.PropertyNames.Buttons);
            }
            
			
			if (method == "getby" || method == "sum")
            {
                // For "getby" and "sum", IdBuyCredit is added once even when the caller named
                // other properties; the Contains check prevents a duplicate.
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("IdBuyCredit"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("IdBuyCredit");
                }


                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;

                    // For an ordering path such as "Customer.Name", only "Customer" is added. A
                    // plain name such as "Amount" is added unchanged when it is missing.
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                    {
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."))[0];
                    }


                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }
            }
            #endregion

            
            bool isFromSelectUI = contextRequest.IsFromUI("BuyCredits", UIActions.GetForDetails, contextRequest);
			string completeFilter = predicate + filter.GetFilterComplete();
			
			if (isFromSelectUI || !string.IsNullOrEmpty(predicate))
            {
            }
										
            if (method == "sum")
            {
            }

            // Fields are generated only when the caller supplied none; each specific property
            // becomes a field whose Name and Linq are both the property name.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string fieldWithLinq in contextRequest.CustomQuery.SpecificProperties)
                {
                    var name = fieldWithLinq;
                    var propertyName = fieldWithLinq;
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = fieldWithLinq, Linq = name });

                    // Includes that are already projected as specific properties are dropped so
                    // they are not selected twice. With the defaults and includes "Amount,Owner",
                    // Amount is removed and only Owner remains.
                    if (method == "getby" || method == "sum")
                    {
                        //Remove from include any specific property, this is done with &specificProperties
                        if (includesList.Contains(fieldWithLinq))
                            includesList.Remove(fieldWithLinq);
                    }
                }
            }

            if (method == "getby" || method == "sum")
            {
                // Each remaining non-empty include becomes a field with Linq text such as
                // "it.Owner as Owner". This also runs when the caller supplied SelectedFields, so
                // the includes are appended to those fields.
                foreach (string item in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = item, Linq = "it." + item + " as " + item });
                }


            }

            BusinessRulesEventArgs<BuyCredit> brConfigurationArgs = null;


            if (!contextRequest.PreventInterceptors)
            {

            }

            if (brConfigurationArgs != null)
            {
                contextRequest = brConfigurationArgs.ContextRequest;
            }
        }

        /// <summary>
        /// Both branches end in the three-argument expression overload with an empty includes
        /// string.
        /// </summary>
        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {

            if (!loadRelations)
                return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest, "");
        }

        public List<BuyCredit> GetBy(Expression<Func<BuyCredit, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            // The request carries only paging and ordering; no User or Company is attached.
            return GetBy(predicate, new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    Page = page,
                    PageSize = pageSize,
                    OrderBy = orderBy,
                    SortDirection = sortDirection
                }
            });
        }

        public List<BuyCredit> GetBy(System.Linq.Expressions.Expression<System.Func<BuyCredit, bool>> predicate)
        {
            ContextRequest ctxRequest = new ContextRequest();
            ctxRequest.CustomQuery = new CustomQuery();

            // Besides User and Company, this overload also copies CurrentContext itself onto the
            // request.
            if (!preventSecurityRestrictions)
            {
                ctxRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            }

            ctxRequest.CustomQuery.FilterExpressionString = null; // String is only for NHibernate Concerns

            return GetBy(predicate, ctxRequest, "");
        }

        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            // Reads the text after the first '|'. Because the builder is never appended to, every
            // input yields an empty string. GetBy therefore skips SetFilterPart, and GetCount's
            // predicate becomes empty.
            string myFilter = "";

            string specificPartString = string.Empty;
            if (filter.Contains("|"))
                specificPartString = filter.Split(char.Parse("|"))[1];

            if (!string.IsNullOrEmpty(specificPartString))
            {
                StringBuilder filterBuilder = new StringBuilder();
                myFilter = filterBuilder.ToString();
            }



            return myFilter;
        }


        public List<BuyCredit> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            // Passes a null use mode; extraParams are forwarded unchanged.
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        public List<BuyCredit> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Main text-query builder: orders by IdBuyCredit ascending unless told otherwise, stores
        /// paging, ordering and extraParams on CustomQuery, then checks the security context.
        /// </summary>
        public List<BuyCredit> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "IdBuyCredit";
            }


            SortDirection sortDir = SortDirection.Ascending;
            // Only "desc" in any letter case, such as "DESC", selects Descending; any other value,
            // such as "down", stays Ascending.
            if (!String.IsNullOrEmpty(orderDir))
            {
                if (orderDir != null && orderDir.ToLower() == "desc")
                    sortDir = SortDirection.Descending;
            }

            if (context == null)
                context = new ContextRequest();

            // A use mode already on the request takes precedence over the usemode argument.
            if (context.UseMode == null && usemode != null)
                context.UseMode = usemode;

            if (context.CustomQuery == null)
                context.CustomQuery = new CustomQuery();

            // These settings overwrite any paging, ordering or extra parameters already on a
            // CustomQuery supplied by the caller.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDir;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;


            if (!preventSecurityRestrictions)
            {
                // The check keys on CurrentContext. A request that already carries one skips the
                // check even if User or Company is null. Otherwise the ambient context must supply
                // both, or an exception is thrown.
                if (context.CurrentContext == null)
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
            }

            // The two-argument overload runs a second User and Company check and records the
            // filter text.
            return GetBy(filter, context);
        }




        public List<BuyCredit> GetBy(string strWhere, ContextRequest contextRequest)
        {
            string maskedJson = strWhere.Replace("*extraFreeText*", "").Replace("()", "");


            // A null request is replaced by a new one with a CustomQuery. A request from the
            // caller must already have one, because FilterExpressionString is written to it below.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                    contextRequest.CustomQuery = new CustomQuery();
            }


            if (!preventSecurityRestrictions)
            {
                // A missing User or Company is filled in from the ambient context. If that context
                // lacks either, an exception is thrown and no query runs.
                if (contextRequest.User == null || contextRequest.Company == null)
                {
                    if (SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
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

        public List<BuyCredit> GetBy(string strWhere)
        {
            // Builds a request with the filter text but no User or Company. Its null includes are
            // treated like an empty string by the end point, since IsNullOrEmpty covers both.
            ContextRequest ctxRequest = new ContextRequest();
            ctxRequest.CustomQuery = new CustomQuery();
            ctxRequest.CustomQuery.FilterExpressionString = strWhere;

            return GetBy(strWhere, ctxRequest, null);
        }

        public List<BuyCredit> GetBy(string strWhere, string includes)
        {
            ContextRequest ctxRequest = new ContextRequest();
            ctxRequest.CustomQuery = new CustomQuery();
            ctxRequest.CustomQuery.FilterExpressionString = strWhere;

            return GetBy(strWhere, ctxRequest, includes);
        }

        public BuyCredit Create(BuyCredit entity)
        {
            // Attaches the ambient User and Company even when preventSecurityRestrictions is set.
            ContextRequest ctxRequest = new ContextRequest();

            ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return Create(entity, ctxRequest);
        }

        /// <summary>
        /// Returns the item from the before-event arguments when they exist and are cancelled or
        /// carry an item; otherwise it returns the entity that was passed in.
        /// </summary>
        public BuyCredit Create(BuyCredit entity, ContextRequest contextRequest)
        {

            bool wasRolledBack = false;

            bool wasHandled = false;

            // PreventInterceptors marks the call as handled, so the interceptor blocks guarded by
            // wasHandled are bypassed.
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                wasHandled = true;
            }


            using (new EFContext())
            {
                BuyCredit existItem = new BuyCredit();

                if (!preventSecurityRestrictions)
                {
                }



                BusinessRulesEventArgs<BuyCredit> brBeforeArgs = null;

                if (!wasHandled)
                {
                }

                if (brBeforeArgs != null)
                {
                    if (brBeforeArgs.Cancel)
                    {
                        context = null;
                        return brBeforeArgs.Item;
                    }
                }

                // No local named context exists in this method, so this clears the instance field.
                context = null;


                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    wasHandled = true;
                }


                if (!wasHandled)
                {
                }


                if (brBeforeArgs != null && brBeforeArgs.Item != null)
                {
                    return brBeforeArgs.Item;
                }

                return entity;
            }
        }


        public void Create(List<BuyCredit> entities)
        {
            // Uses the ambient User and Company for the whole batch.
            ContextRequest ctxRequest = new ContextRequest();

            ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            Create(entities, ctxRequest);
        }

        public void Create(List<BuyCredit> entities, ContextRequest contextRequest)
        {
            // Creates the entities in list order, one call per item, all sharing the same request.
            // An exception from any item ends the loop, and the later items are not attempted.
            foreach (BuyCredit item in entities)
            {
                Create(item, contextRequest);
            }
        }


        public void CreateOrUpdateBulk(List<BuyCredit> entities, ContextRequest contextRequest)
        {
            // Action key "cu" matches neither "c" nor "u", so it reaches the insert-or-update
            // branch.
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        private void CreateOrUpdateBulk(List<BuyCredit> entities, string actionKey, ContextRequest contextRequest)
        {
            // An empty list does nothing. Otherwise all entities are written in one bulk call on a
            // new EFContext: "c" inserts, "u" updates, and any other key inserts or updates.
            if (entities.Count() > 0)
            {
                bool wasRolledBack = false;

                bool wasHandled = false;

                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    wasHandled = true;
                }

                foreach (BuyCredit entity in entities)
                {
                    if (!preventSecurityRestrictions)
                    {
                        if (actionKey != "u")
                        {
                        }
                    }
                }

                using (EFContext context = new EFContext())
                {
                    if (actionKey == "c")
                    {
                        context.BulkInsert(entities);
                    }
                    else if (actionKey == "u")
                    {
                        context.BulkUpdate(entities);
                    }
                    else
                    {
                        context.BulkInsertOrUpdate(entities);
                    }

                }
            }
        }

        public void CreateBulk(List<BuyCredit> entities, ContextRequest contextRequest)
        {
            // Action "c" routes the batch to BulkInsert.
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        public BuyCredit Update(BuyCredit entity)
        {
            // Uses the ambient User and Company for the update.
            ContextRequest ctxRequest = new ContextRequest();

            ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return Update(entity, ctxRequest);
        }

        public BuyCredit Update(BuyCredit entity, ContextRequest contextRequest)
        {
            // A null request is replaced by one that carries the ambient User and Company.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }


            BuyCredit existItem = null;

            using (EFContext context = new EFContext())
            {

                BusinessRulesEventArgs<BuyCredit> brBeforeArgs = null;

                bool wasHandledUpdate = false;

                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    wasHandledUpdate = true;
                }

                if (!wasHandledUpdate)
                {
                }

                if (brBeforeArgs != null)
                {
                    // A cancelled before-event returns its item without going further.
                    if (brBeforeArgs.Cancel)
                    {
                        return brBeforeArgs.Item;
                    }
                }


                // A null existItem is replaced by a new BuyCredit, so the method does not return
                // null from this point on.
                if (existItem == null)
                    existItem = new BuyCredit();




                if (!wasHandledUpdate)
                {



                }

                return existItem;
            }
        }


        public BuyCredit Save(BuyCredit entity)
        {
            // Save delegates to Create, which attaches the ambient User and Company; no separate
            // update branch exists here.
            return Create(entity);
        }

        public int Save(List<BuyCredit> entities)
        {
            Create(entities);
            // Returns the size of the input list, not a count reported by the store.
            return entities.Count;
        }

        public void Delete(BuyCredit entity)
        {
            Delete(entity, null);
        }


        public void Delete(BuyCredit entity, ContextRequest contextRequest)
        {
            // Wraps the entity in a one-item list, so single and batch deletes share the list
            // overload.
            List<BuyCredit> entities = new List<BuyCredit>();
            entities.Add(entity);
            Delete(entities, contextRequest);
        }

        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            // A separate parameterless BuyCreditsBR looks up the matching records, so this
            // instance's preventSecurity setting does not apply to the lookup. guids go in as
            // extraParams with default ordering by IdBuyCredit, and the results are deleted
            // through this instance with the same request.
            BuyCreditsBR br = new BuyCreditsBR();
            List<BuyCredit> entities = br.GetBy(query, null, null, null, null, null, contextRequest, guids);
            this.Delete(entities, contextRequest);
        }


        /// <summary>
        /// Deletes one entity. The list overload passes its shared batch arguments as
        /// brConfigurationArgs; when PreventPartialPropagate is set on them, the per-item
        /// propagation blocks are skipped.
        /// </summary>
        public void Delete(BuyCredit entity, ContextRequest contextRequest, BusinessRulesEventArgs<BuyCredit> brConfigurationArgs = null)
        {
            using (new EFContext())
            {
                BusinessRulesEventArgs<BuyCredit> brAfterArgs = null;
                List<BuyCredit> entities = new List<BuyCredit>();
                entities.Add(entity);

                if (brConfigurationArgs == null || !brConfigurationArgs.PreventPartialPropagate)
                {
                }

                if (brAfterArgs != null)
                {
                    if (brAfterArgs.Cancel)
                    {
                        context = null;
                        return;
                    }
                }


                // Builds after-event arguments for this single item only when none exist yet and
                // propagation is allowed.
                if (brConfigurationArgs == null || !brConfigurationArgs.PreventPartialPropagate)
                {
                    if (brAfterArgs == null)
                        brAfterArgs = new BusinessRulesEventArgs<BuyCredit>()
                        {
                            ContextRequest = contextRequest,
                            Item = entity,
                            Items = null
                        };

                }
            }
        }

        /// <summary>
        /// Builds one set of event arguments for the whole batch, with Item set only for a single
        /// entity. Three entities give a null Item and Items holding all three.
        /// </summary>
        public void Delete(List<BuyCredit> entities, ContextRequest contextRequest = null)
        {

            BusinessRulesEventArgs<BuyCredit> brBefore = null;
            if (brBefore != null)
            {
                if (brBefore.Cancel)
                {
                    context = null;
                    return;
                }
            }

            bool deletedAll = true;
            BusinessRulesEventArgs<BuyCredit> brAfterArgs = new BusinessRulesEventArgs<BuyCredit>();

            if (brBefore != null)
            {
                brAfterArgs = brBefore;
            }
            else
            {
                brAfterArgs = new BusinessRulesEventArgs<BuyCredit>() { ContextRequest = contextRequest, Item = entities.Count == 1 ? entities[0] : null, Items = entities };
            }

            foreach (BuyCredit item in entities)
            {
                // Each entity is deleted separately. A failure is logged through EventLog.Error
                // and the loop continues, so per-item errors do not leave this method.
                try
                {
                    Delete(item, contextRequest, brAfterArgs);
                }
                catch (Exception ex)
                {
                    SOLLAVO.Core.My.EventLog.Error(ex);
                    deletedAll = false;
                }
            }

            if (brBefore == null)
                brBefore = new BusinessRulesEventArgs<BuyCredit>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };

        }

        public int GetCount(Expression<Func<BuyCredit, bool>> predicate)
        {

            ContextRequest ctxRequest = new ContextRequest();

            // Uses the ambient User and Company for the count.
            ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, ctxRequest);
        }

        public int GetCount(Expression<Func<BuyCredit, bool>> predicate, ContextRequest contextRequest)
        {
            BusinessRulesEventArgs<BuyCredit> brBefore = null;

            if (brBefore != null)
            {
                if (brBefore.Cancel)
                {
                    // A cancelled before-event supplies the count through CountResult.
                    return brBefore.CountResult;
                }
            }

            return 0;
        }


        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            // Passes a null use mode to the three-argument overload.
            return GetCount(predicate, null, contextRequest);
        }

        public int GetCount(string predicate)
        {
            ContextRequest ctxRequest = new ContextRequest();

            ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, ctxRequest);
        }

        public int GetCount(string predicate, string usemode)
        {
            ContextRequest ctxRequest = new ContextRequest();

            ctxRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            ctxRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, usemode, ctxRequest);
        }

        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            // The predicate is replaced by GetSpecificFilter's result, which reads only the text
            // after a '|'.
            predicate = GetSpecificFilter(predicate, contextRequest);


            BusinessRulesEventArgs<BuyCredit> brBefore = null;

            if (brBefore != null)
            {
                if (brBefore.Cancel)
                {
                    return brBefore.CountResult;
                }
            }

            return 0;
        }

        public int GetCount()
        {

            // Counts every row with an always-true predicate, using the ambient User and Company.
            return GetCount((Expression<Func<BuyCredit, bool>>)(p => true));
        }

        /// <summary>
        /// Changes a relation on every record matched by query and ids. The dotted form creates
        /// link records for a collection property; the plain form points a reference property at
        /// another entity and saves it through Update.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            // The lookup uses the paged text overload with ids as extraParams, so it needs a User
            // and Company from the request or the ambient context.
            List<BuyCredit> entities = GetBy(query, null, null, null, null, null, contextRequest, ids);

            // The module is looked up from the "area" route value or query parameter and supplies
            // the namespace used when link items are created.
            var module = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (BuyCredit entity in entities)
            {

                Guid? myGuid = null;

                // An empty relationValue leaves myGuid null, which the reference branch uses to
                // clear the relation.
                if (!string.IsNullOrEmpty(relationValue))
                {
                    myGuid = Guid.Parse(relationValue);
                }


                if (relation.Contains("."))
                {

                    // The dotted form is "Collection.Property|GuidProperty". For
                    // "Roles.IdOwner|IdRole", firstP is "Roles", lastP is "IdOwner" and guidP is
                    // "IdRole". The string must contain a '|', or both[1] is out of range.
                    string[] both = relation.Split(char.Parse("|"));
                    string[] listProperties = both[0].Split(char.Parse("."));

                    string firstP = listProperties[0];
                    string lastP = listProperties[1];
                    string guidP = both[1];

                    var entityProperty = entity.GetType().GetProperty(firstP);
                    // Resolves the element type of the collection property; a new instance of that
                    // type becomes the link record.
                    var entityType = Core.Entities.Utils.GetTypeFromList(entityProperty);

                    var instance = Activator.CreateInstance(entityType);
                    var propertyToUpdate = instance.GetType().GetProperty(lastP);
                    
                    var attributes = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(entityType);

                    
                    var guidProperty = instance.GetType().GetProperty(guidP);
                    

                    // A link is created only when the element type has EntityInfoAttribute and
                    // both named properties exist; otherwise nothing is created for this entity.
                    if (propertyToUpdate != null && attributes != null && guidProperty != null)
                    {
                        var attributesAgg = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(entity.GetType());
                        // Reads the owner's key through the property named by its
                        // EntityInfoAttribute PropertyKeyName and copies it into lastP when it is
                        // not null.
                        var valueId = entity.GetType().GetProperty(attributesAgg.PropertyKeyName).GetValue(entity);
                        if (valueId != null)
                            propertyToUpdate.SetValue(instance, valueId);

                        // relationValue must be a valid GUID here; Guid.Parse throws
                        // FormatException on an empty or malformed value.
                        guidProperty.SetValue(instance, Guid.Parse(relationValue));

                        // EntityName and EntitySetName are read as static fields, so the element
                        // type must declare both.
                        var EntityName = instance.GetType().GetField("EntityName").GetValue(null);
                        var EntitySetName = instance.GetType().GetField("EntitySetName").GetValue(null);

                        Integration.CreateItemFromApp(EntityName.ToString(), EntitySetName.ToString(), module.ModuleNamespace, instance, contextRequest);

                    }

                }
                else
                {

                    // The plain form names a reference property. If its type lacks
                    // EntityInfoAttribute, the entity is left unchanged and not updated.
                    var property = entity.GetType().GetProperty(relation);
                    var entityy = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(property.PropertyType);

                    if (entityy != null)
                    {
                        var auxEntity = Activator.CreateInstance(property.PropertyType);
                        var IdEntity = myGuid;

                        // With a GUID, a new instance of the related type holding only that key is
                        // assigned; without one, the property is set to null. For relation
                        // "Category" and a GUID value, entity.Category becomes a new Category
                        // whose key is that GUID.
                        if (IdEntity.HasValue)
                        {
                            var property2 = property.PropertyType.GetProperty(entityy.PropertyKeyName);
                            property2.SetValue(auxEntity, IdEntity);
                            entity.GetType().GetProperty(relation).SetValue(entity, auxEntity);
                        }
                        else
                        {
                            entity.GetType().GetProperty(relation).SetValue(entity, null);
                        }


                        // Each changed entity is saved through Update with the caller's request.
                        Update(entity, contextRequest);
                    }
                }
            }

        }

        /// <summary>
        /// Backing field for Instance; it stays null until the first read.
        /// </summary>
        private static BuyCreditsBR singlenton = null;
    }
}
