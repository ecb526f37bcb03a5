/*
 * Business rules for secMessageToUser rows, the link between a message and a user, covering reads,
 * counts, single and bulk writes, deletes and association updates. Most read overloads only fill
 * in a ContextRequest (filter string, paging, order, user and company) and then funnel into one of
 * two final GetBy methods. One takes a Linq predicate and one takes a filter string; each opens an
 * EFContext and calls the inherited GetBy. The overridden QueryBuild, GetSpecificFilter and
 * OnVirtual hooks are where the inherited query code consults this class: they choose the
 * projected fields and add the "myall" and free-text filters. Writes stamp keys and UTC dates and
 * copy foreign keys from the secMessage and secUser objects before saving. A shared object is
 * available through Instance, while NewInstance and the constructors give independent ones.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using EFCore.BulkExtensions;
using LinqKit;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Utilities;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Entities;
using static SOLLAVO.Core.Cache.Caching;


using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Business Rules for App: SOLLAVO.Core.Security Entity: secMessageToUsers
    /// </summary>
    public class secMessageToUsersBR : SOLLAVO.Core.BR.BRBase<secMessageToUser>
	
    {
        #region Singlenton

        /// <summary>
        /// Shared object returned by Instance, so flags such as PreventAuditTrail or DisableCache
        /// set through Instance are seen by every later caller of Instance.
        /// </summary>
        private static secMessageToUsersBR singlenton;

        private EFContext context;

        /// <summary>
        /// News the instance.
        /// </summary>
        /// <returns>SOLLAVO.Core.Security.BR.secMessageToUsersBR.</returns>
        public static secMessageToUsersBR NewInstance()
        {
            // Unlike Instance, each call builds a separate object with its own flags.
            return new secMessageToUsersBR();
        }
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static secMessageToUsersBR Instance
        {
            get
            {
                // The first read constructs the object with the parameterless constructor; later
                // reads return that same object.
                if (singlenton == null)
                {
                    singlenton = new secMessageToUsersBR();
                }
                return singlenton;
            }
        }

        #endregion 

		#region CustomRules
 
        #region CustomGetRules
        /// <summary>
        /// Escapes text before it is placed inside a double-quoted literal of a dynamic filter
        /// string. Backslashes are doubled first and quotes escaped second; in the other order, the
        /// backslash added before each quote would itself be doubled. Example: the text a"b\c
        /// becomes a\"b\\c. Null or empty text is returned as is.
        /// </summary>
        private static string EscapeFilterText(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        private void OnGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secMessageToUser> e)
        {
            // Only the "myall" use mode is filtered here, and any other mode leaves the request
            // untouched. The condition keeps rows where the current user is either the message's
            // own GuidUser (the value exposed as From) or the row's GuidUser, so rows linked to
            // the user on either side are listed.
            if (e.ContextRequest.UseMode == "myall")
            {
                if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    // With free text, the user condition is wrapped in parentheses and ANDed with
                    // a title-or-content match on the escaped text, which fills both {1} slots.
                    // Example: FreeText hi gives (...) AND (secMessage.TitleMessage.Contains("hi")
                    // OR secMessage.ContentMessage.Contains("hi")).
                    e.AddQueryToFreeSearch(string.Format("(secMessage.GuidUser = Guid(\"{0}\") OR GuidUser = Guid(\"{0}\")) AND (secMessage.TitleMessage.Contains(\"{1}\") OR secMessage.ContentMessage.Contains(\"{1}\"))", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString(), EscapeFilterText(e.ContextRequest.FreeText)));
                }
                else
                {
                    // Without free text, only the two user conditions are added, unparenthesised,
                    // with the same GUID in both {0} slots.
                    e.AddQueryToFreeSearch(string.Format("secMessage.GuidUser = Guid(\"{0}\") OR GuidUser = Guid(\"{0}\") ", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString()));
                }
            }
        }

		protected override void OnVirtualGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secMessageToUser> e)
		{
			// Get queries use the same filter builder as count queries below, so a "myall" page
			// and its total count are filtered alike.
			OnGetting(sender, e);
		   
		}
		
		protected override void OnVirtualCounting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> e)
		{
			// Count queries go through OnCounting, which repeats the OnGetting filter.
			OnCounting(sender, e);
		}

		protected override void OnVirtualTaken(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> e)
		{
		}

		protected override void OnVirtualSummaryOperation(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> e)
		{
		}

        private void OnCounting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secMessageToUser> e)
        {
            // Mirrors OnGetting line for line. A change to one filter needs the same change in the
            // other, or page totals will not match the rows shown.
            if (e.ContextRequest.UseMode == "myall")
            {
                if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    e.AddQueryToFreeSearch(string.Format("(secMessage.GuidUser = Guid(\"{0}\") OR GuidUser = Guid(\"{0}\")) AND (secMessage.TitleMessage.Contains(\"{1}\") OR secMessage.ContentMessage.Contains(\"{1}\"))", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString(), EscapeFilterText(e.ContextRequest.FreeText)));
                }
                else
                {
                    e.AddQueryToFreeSearch(string.Format("secMessage.GuidUser = Guid(\"{0}\") OR GuidUser = Guid(\"{0}\") ", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString()));
                }
            }
        }

        private void OnQuerySettings(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secMessageToUser> e)
        {
            // Defines the four computed properties as expressions over the row (it). Title,
            // Content and From read the linked message, and DateReceived reads the row's own
            // CreatedDate. These are the same names as in specificFilterFields and in the cases
            // that QueryBuild leaves without a Linq expression.
            e.SetQueryComputedField(secMessageToUser.PropertyNames.Title, "it.secMessage.TitleMessage");
            e.SetQueryComputedField(secMessageToUser.PropertyNames.Content, "it.secMessage.ContentMessage");
            e.SetQueryComputedField(secMessageToUser.PropertyNames.From, "it.secMessage.GuidUser");
            e.SetQueryComputedField(secMessageToUser.PropertyNames.DateReceived, "it.CreatedDate");
        }
        #endregion
        #region CustomPropertySetters
        public bool PreventAuditTrail { get; set; }
        #endregion
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="secMessageToUsersBR"/> class.
        /// </summary>
        public secMessageToUsersBR():base()
        {
            // These app and entity keys name this entity to the base class; the same strings are
            // passed to the inherited Create below.
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secMessageToUser";
            context = new EFContext();
        }
        
                


        /// <summary>
        /// Initializes a new instance of the <see cref="secMessageToUsersBR"/> class.
        /// </summary>
        /// <param name="preventSecurity">if set to <c>true</c> [prevent security].</param>
        public secMessageToUsersBR(bool preventSecurity)
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secMessageToUser";
            // Stored in the inherited flag that the methods below test. When true, the read paths
            // skip attaching the ambient user and company and skip the missing-context exceptions.
            // Create, CreateOrUpdateBulk and UpdateBulk also skip stamping dates.
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }
        /// <summary>
        /// Gets all the items as a query.
        /// </summary>
        /// <returns>Returns a list of secMessageToUser.</returns>
        public IQueryable<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> Get()
        {
            // Returns the raw table query of a new EFContext. The request filters, projections,
            // user and company and interceptors that GetBy applies are not applied here. The query
            // runs when enumerated.
            return new EFContext().secMessageToUsers.AsQueryable();
        }
        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
		[Obsolete("GetAll() is deprecatd, please use GetBy() instead.", false)]	
        public List<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> GetAll()
        {
            // p => true binds to the one-argument GetBy(predicate), which attaches the ambient
            // context, user and company unless security restrictions are prevented.
            return GetBy(p => true);
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <param name="includes">The includes.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
		[Obsolete("GetAll() is deprecatd, please use GetBy() instead.", false)]	
        public List<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> GetAll(string includes)
        {
            // Goes to GetBy(predicate, string), which builds a request without user or company.
            return GetBy(p => true, includes);
         
        }
		/// <summary>
		/// Gets by Key.
		/// </summary>
		/// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
		public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetByKey(Guid guidMessageToUser)
        {
           // Loads with relations, so the lookup goes straight to the final string GetBy with an
           // empty include list.
           return GetByKey(guidMessageToUser, true);
        }
        /// <summary>
        /// Gets the by key.
        /// </summary>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetByKey(Guid guidMessageToUser, bool loadIncludes)
        {
            // Key filter in the dynamic-filter syntax: GuidMessageToUser = Guid("…") with the GUID
            // in its default hyphenated form.
            string filter = "GuidMessageToUser = Guid(\"" + guidMessageToUser.ToString() + "\")";
            ContextRequest contextReq = new ContextRequest();
            contextReq.CustomQuery = new CustomQuery();
            // The same text is stored on the request's CustomQuery and is also passed as the
            // predicate string.
            contextReq.CustomQuery.FilterExpressionString = filter;
            // FirstOrDefault gives null when no row has the key.
            return GetBy(filter, loadIncludes, contextReq).FirstOrDefault();
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="strWhere">The string where.</param>
        /// <param name="loadRelations">if set to <c>true</c> [load relations].</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {

            // With false, the call goes through GetBy(strWhere, contextRequest), which attaches
            // the ambient user and company and throws when they are absent. With true, that step
            // is skipped and the final string GetBy is called with an empty include list.
            if (!loadRelations)
            {
                return GetBy(strWhere, contextRequest);
            }
            else
            {

                return GetBy(strWhere, contextRequest, "");
            }

        }
        public List<secMessageToUser> GetBy(string strWhere, bool loadRelations)
        {

            // Same split as the overload above, with a new, empty ContextRequest on each branch.
            if (!loadRelations)
            {
                return GetBy(strWhere, new ContextRequest());
            }
            else
            {

                return GetBy(strWhere, new ContextRequest(), "");
            }

        }
        /// <summary>
        /// Gets the by key.
        /// </summary>
        /// <param name="guidMessageToUser">The unique identifier message to user.</param>
        /// <param name="includes">The includes.</param>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetByKey(Guid guidMessageToUser, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, object>>[] includes)
        {
                // The key is captured in a closure, so the expression compares against that GUID
                // value when translated.
                Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate = p => p.GuidMessageToUser == guidMessageToUser;
            // Goes to the params-includes GetBy. It attaches the ambient user and company unless
            // security restrictions are prevented, then joins the include expressions into one
            // string.
            return GetBy(predicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// Gets the by key.
        /// </summary>
        /// <param name="guidMessageToUser">The unique identifier message to user.</param>
        /// <param name="includes">The include.</param>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetByKey(Guid guidMessageToUser, string includes)
        {
            // Key filter as text. GetBy(string, string) builds its own request, without user or
            // company.
            string filter = "GuidMessageToUser = Guid(\"" + guidMessageToUser.ToString() + "\")";
            return GetBy(filter, includes).FirstOrDefault();
        }


        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetByKey(Guid guidMessageToUser, string usemode, string includes)
        {
            // A null context makes the next overload build a fresh by-key request that carries
            // usemode.
            return GetByKey(guidMessageToUser, usemode, null, includes);
        }

        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetByKey(Guid guidMessageToUser, string usemode, ContextRequest context, string includes)
        {
            string filter = "GuidMessageToUser = Guid(\"" + guidMessageToUser.ToString() + "\")";
            // A request is built here only when none is supplied. A supplied context keeps its own
            // FilterExpressionString and UseMode, and it must already have a CustomQuery because
            // IsByKey is set on it below.
            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = filter;
                context.UseMode = usemode;
            }
            context.CustomQuery.IsByKey = true;
            // The key filter is passed as the predicate string whatever the context holds.
            // FirstOrDefault returns null when nothing matches.
            return GetBy(filter, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="page">The page.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        [Obsolete("Beta method - Not fully compatible yet")]
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, int? pageSize, int? page)

        {
            // Passes null order and direction to the five-argument overload, which puts them, with
            // the paging values, into a new CustomQuery.
            return GetBy(predicate, pageSize, page, null, null);
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, ContextRequest contextRequest)
        {
            // Empty include string; the predicate and request go on to the final Linq GetBy.
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <param name="includes">The includes.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, ContextRequest contextRequest, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, object>>[] includes)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // A null or empty includes array yields an empty string, meaning no extra includes.
            if (includes != null)
            {
                foreach (var item in includes)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(",");
                    }
                    // Each expression is turned into text by IncludeToString and joined with
                    // commas, so two expressions rendering as A and B give "A,B".
                    stringBuilder.Append(item.IncludeToString());
                }
            }

            return GetBy(predicate, contextRequest, stringBuilder.ToString());

        }


        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="includes">The includes.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, string includes)
        {
            // Unlike the params-includes overload below, this one leaves User and Company unset on
            // the request it builds.
            ContextRequest contextReq = new ContextRequest();
            contextReq.CustomQuery = new CustomQuery();

            contextReq.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextReq, includes);
        }


        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="includes">The includes.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, object>>[] includes)
        {
            ContextRequest contextReq = new ContextRequest();
            contextReq.CustomQuery = new CustomQuery();

            // The ambient user and company are attached only when restrictions apply. Reading them
            // throws a NullReferenceException if there is no CurrentContext.
            if (!preventSecurityRestrictions)
            {
                contextReq.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextReq.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextReq.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextReq, includes);
        }
        public bool DisableCache { get; set; }
        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <param name="includes">The includes.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            // Final Linq read path. A fresh EFContext is used for each call and disposed after the
            // inherited GetBy returns its materialised list.
            using (EFContext ctx = new EFContext())
            {
                                // The two navigation properties of this entity, passed to the
                                // inherited GetBy as the available include names.
                                string availableIncludes = @"secMessage,secUser";
            List<string> excludeProperties = new List<string>();

                // A null predicate becomes LinqKit's always-true predicate, so no row is excluded
                // by the predicate itself.
                if (predicate == null) predicate = PredicateBuilder.True<secMessageToUser>();
                return base.GetBy(ctx, predicate, contextRequest, includes, availableIncludes, excludeProperties);
            }
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicateString">The predicate string.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <param name="includes">The includes.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            // Final string read path. Unlike the Linq path, its EFContext is built from the
            // request.
            using (EFContext ctx = new EFContext(contextRequest))
            {
                // Pipe-separated names of the computed properties defined in OnQuerySettings. The
                // same list is passed by GetFromOperation and the string GetCount, so all three
                // treat these names alike.
                string specificFilterFields = @"Title|Content|From|DateReceived";
                string availableIncludes = @"secMessage,secUser";
            List<string> excludeProperties = new List<string>();

                return base.GetBy(ctx, predicateString, contextRequest, includes, availableIncludes, excludeProperties, specificFilterFields);

            }
        }

        /// <summary>
        /// Gets from operation.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="filterString">The filter string.</param>
        /// <param name="usemode">The usemode.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            // Runs the summary function named by function over the rows matched by filterString,
            // and returns the result as one secMessageToUser.
            using (EFContext ctx = new EFContext(contextRequest))
            {
                string specificFilterFields = @"Title|Content|From|DateReceived";


                // fields is split on commas, keeping empty entries and without trimming.
                // "Bytes,Readed" gives two names, "Bytes,,Readed" gives three with an empty middle
                // one, and a null fields throws before the summary call.
                return GetSummaryOperation(ctx, new secMessageToUser(), function, filterString, usemode, null, null, false, null, null, specificFilterFields, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());
            }
        }

        #region QueryBuild

        /// <summary>
        /// Querybuild
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="efContext">The ef context.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <param name="method">The method.</param>
        /// <param name="includesList">The includes list.</param>
        protected override void QueryBuild(string predicate, Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            // When the caller chose no properties, the seven scalar properties listed plus both
            // navigations are selected. The key GuidMessageToUser is not in this list.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.GuidMessage);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.GuidUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.Readed);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.Notified);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.Bytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.CreatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.UpdatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.secMessage);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessageToUser.PropertyNames.secUser);
                    
            }
            // Reads ("getby") and sums ("sum") need the key and the order-by property in the
            // projection.
            if (method == "getby" || method == "sum")
            {
                // The key is not part of the default list above, so it is added here for these
                // methods.
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidMessageToUser")) contextRequest.CustomQuery.SpecificProperties.Add("GuidMessageToUser");
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    // A dotted order such as secMessage.TitleMessage keeps only the part before
                    // the first dot, so secMessage is projected. A plain UpdatedDate is added as
                    // is, unless it is already present.
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."), StringSplitOptions.None)[0];

                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                }
            }

            // Detail views of secMessageToUsers always get all four computed properties.
            bool isUIGetForDetails = contextRequest.IsFromUI("secMessageToUsers", UIActions.GetForDetails, contextRequest);
            // The predicate text and the full filter text are scanned together for the computed
            // names.
            string qrTemp = predicate + filter.GetFilterComplete();
            // With an empty predicate and no detail view, no computed property is added, even if
            // the filter text names one.
            if (isUIGetForDetails || !string.IsNullOrEmpty(predicate))
            {
														// Matching is by substring: any text containing
														// TitleMessage also contains Title, so it selects
														// Title; likewise ContentMessage selects Content.
														if (isUIGetForDetails || qrTemp.Contains("Title")) contextRequest.CustomQuery.SpecificProperties.Add("Title");
					if (isUIGetForDetails || qrTemp.Contains("Content")) contextRequest.CustomQuery.SpecificProperties.Add("Content");
					if (isUIGetForDetails || qrTemp.Contains("From")) contextRequest.CustomQuery.SpecificProperties.Add("From");
					if (isUIGetForDetails || qrTemp.Contains("DateReceived")) contextRequest.CustomQuery.SpecificProperties.Add("DateReceived");

            }

            // Selected fields are derived only when the caller has none. Caller-supplied
            // SelectedFields are kept as given, and the include removal inside this loop does not
            // run.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
            var selectedPropertiesCopy = contextRequest.CustomQuery.SpecificProperties.ToList();
            foreach(var field in selectedPropertiesCopy) 
            {
            // An ordinary property uses its own name as the Linq expression; the cases below
            // override that.
            string linqKey = field;
            switch (field)
            {
					// The four computed properties get a null Linq expression here;
					// OnQuerySettings, called at the end, names an expression for each.
					case "Title": 
						linqKey = null;
						break;
					case "Content": 
						linqKey = null;
						break;
					case "From": 
						linqKey = null;
						break;
					case "DateReceived": 
						linqKey = null;
						break;
					case "secMessage": 
						// A requested include projects the whole linked message. Otherwise, a
						// secMessage holding only its GuidMessage and TitleMessage is projected.
						if (includesList.Contains(field))
						{
							linqKey = "it.secMessage as secMessage";
						}
						else
						{
							linqKey = "new secMessage(it.secMessage.GuidMessage, it.secMessage.TitleMessage) as secMessage";	
						}
						break;
					// Same choice for the user: the whole secUser when it is included, otherwise a
					// secUser holding only GuidUser and UserName.
					case "secUser": 
						if (includesList.Contains(field))
						{
							linqKey = "it.secUser as secUser";
						}
						else
						{
							linqKey = "new secUser(it.secUser.GuidUser, it.secUser.UserName) as secUser";	
						}
						break;
                }

                    // One SelectedField per property, with a null Linq value for the computed
                    // ones.
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = field, Linq = linqKey });
               
                //Clear the includes becase is integrated in the linq query
                if (method == "getby" || method == "sum")
                {
                    if (includesList.Contains(field))
                        includesList.Remove(field);
                }
            }
            }
            
            // Includes still in the list are projected whole: either the loop above was skipped,
            // or the include was not among the properties.
            if (method == "getby" || method == "sum")
            {
                // Empty names are skipped. Example: include "secUser" with caller-chosen
                // SelectedFields adds the field it.secUser as secUser.
                foreach (var include in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = include, Linq = "it." + include + " as " + include });
                }
 
                                                               
            }

            BusinessRulesEventArgs<secMessageToUser> _onQuerySettings = null;
            // Unless interceptors are turned off, OnQuerySettings runs last, after the field list
            // is final, with the same filter and request.
            if (!contextRequest.PreventInterceptors)
            {
                _onQuerySettings = new BusinessRulesEventArgs<secMessageToUser>() { Filter = filter, ContextRequest = contextRequest };
                this.OnQuerySettings(efContext, _onQuerySettings);
            }

            if (_onQuerySettings != null) contextRequest = _onQuerySettings.ContextRequest;
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="loadRelations">if set to <c>true</c> [load relations].</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            // Both branches end in the final Linq GetBy with an empty include string; they differ
            // only in the overload they pass through.
            if (!loadRelations)
            {
                return GetBy(predicate, contextRequest);
            }
            else
            {

                return GetBy(predicate, contextRequest, "");
            }

        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="page">The page.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="sortDirection">The sort direction.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            // orderBy and sortDirection are stored as given, nulls included, in a new request
            // without user or company.
            return GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }
        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate)
        {
            ContextRequest contextReq = new ContextRequest();
            contextReq.CustomQuery = new CustomQuery();

            // Unlike the other Linq overloads, this one also copies CurrentContext onto the
            // request. FilterExpressionString is null here rather than empty.
            if (!preventSecurityRestrictions)
            {
                contextReq.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextReq.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextReq.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextReq.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextReq, "");
        }
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string where = "";
            string strFilter = string.Empty;
            // The search text is whatever follows the first '|' up to the next one. "x|hello"
            // gives hello, "x|a|b" gives a, and a filter without '|' yields an empty result.
            if (filter.Contains("|"))
            {
                strFilter = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];
            }
            if (!string.IsNullOrEmpty(strFilter))
            {
                // Escaped once and reused in every clause.
                var search = EscapeFilterText(strFilter);
                // Example with Title and From in SpecificProperties and the search text ab:
                // it.secMessage.TitleMessage.Contains("ab") OR
                // it.secMessage.secUser.UserName.Contains("ab") OR
                // it.secMessage.TitleMessage.Contains("ab") OR it.secUser.UserName.Contains("ab").
                var searchWhere = new StringBuilder();
                // Title is only added when it is among the specific properties. Each clause after
                // the first is joined with " OR ". The two clauses on the message title and
                // user name are always appended, so the result is never empty once search text
                // exists.
                if (contextRequest.CustomQuery.SpecificProperties.Contains("Title")) searchWhere.Append(string.Format(@"it.secMessage.TitleMessage.Contains(""{0}"")", search));
                if (contextRequest.CustomQuery.SpecificProperties.Contains("Content"))
                {
                    if (searchWhere.Length > 0) searchWhere.Append(" OR ");
                    searchWhere.Append(string.Format(@"it.secMessage.ContentMessage.Contains(""{0}"")", search));
                }
                if (contextRequest.CustomQuery.SpecificProperties.Contains("From"))
                {
                    if (searchWhere.Length > 0) searchWhere.Append(" OR ");
                    searchWhere.Append(string.Format(@"it.secMessage.secUser.UserName.Contains(""{0}"")", search));
                }
                if (searchWhere.Length > 0) searchWhere.Append(" OR ");
                searchWhere.Append(string.Format(@"it.secMessage.TitleMessage.Contains(""{0}"")", search));
                searchWhere.Append(" OR ");
                searchWhere.Append(string.Format(@"it.secUser.UserName.Contains(""{0}"")", search));
                        
                where = searchWhere.ToString();
            }
            return where;
        }
        #endregion

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="page">The page.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="orderDir">The order dir.</param>
        /// <param name="extraParams">The extra parameters.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params Object[] extraParams)
        {

            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="page">The page.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="orderDir">The order dir.</param>
        /// <param name="usemode">The usemode.</param>
        /// <param name="extraParams">The extra parameters.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params Object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="page">The page.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="orderDir">The order dir.</param>
        /// <param name="usemode">The usemode.</param>
        /// <param name="context">The context.</param>
        /// <param name="extraParams">The extra parameters.</param>
        /// <returns>System.Collections.Generic.List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        /// <exception cref="System.Exception">The security rule require a specific user and company</exception>
        public List<secMessageToUser> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params Object[] extraParams)
        {

            // Order defaults to UpdatedDate. The direction is descending only for the exact
            // lowercase "desc", so "DESC" or "descending" sort ascending.
            if (string.IsNullOrEmpty(orderBy)) orderBy = "UpdatedDate";
            var sortDirection = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))
                if (orderDir == "desc")
                    sortDirection = SortDirection.Descending;
            // A null request or CustomQuery is created here. A request's existing UseMode takes
            // precedence over the usemode argument.
            if (context == null) context = new ContextRequest();
            if (context.UseMode == null && usemode != null) context.UseMode = usemode;
            if (context.CustomQuery == null) context.CustomQuery = new CustomQuery();
            // These five values always overwrite what the supplied CustomQuery held, including
            // nulls for page and page size.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDirection;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;
            // The check runs only when the request has no CurrentContext. In that case User and
            // Company are both overwritten from the ambient context, and an absent context, user
            // or company throws.
            if (!preventSecurityRestrictions && context.CurrentContext == null)
            {
                if (SOLLAVO.Core.My.Context.CurrentContext != null && 
                    SOLLAVO.Core.My.Context.CurrentContext.Company!=null
                    && SOLLAVO.Core.My.Context.CurrentContext.User != null)
                {
                    context.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                    context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

                }
                else
                    throw new Exception("The security rule require a specific user and company");
            }
            // Continues through GetBy(string, ContextRequest), which checks User and Company
            // again.
            return GetBy(filter, context);
        }


        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="strWhere">The string where.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        /// <exception cref="System.Exception">The security rule require a specific User and Company</exception>
        public List<secMessageToUser> GetBy(string strWhere, ContextRequest contextRequest)
        {


            strWhere.Replace("*extraFreeText*", "").Replace("()", "");
            // A CustomQuery is created only for a null request. A supplied request must already
            // have one, since FilterExpressionString is set on it below.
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
                // If either User or Company is absent, both are replaced from the ambient context.
                // The exception is thrown when that context lacks either one.
                if (contextRequest.User == null || contextRequest.Company == null)
                {
                    if (SOLLAVO.Core.My.Context.CurrentContext.Company!=null && SOLLAVO.Core.My.Context.CurrentContext.User!= null)
                    {
                        contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                        contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                    }
                    else
                        throw new Exception("The security rule require a specific User and Company ");
                }
            }

            // strWhere is stored on the request and also passed as the predicate string to the
            // final string GetBy, with no includes.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }
        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="strWhere">The string where.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(string strWhere)
        {
            // No user, company or security check; this goes straight to the final string GetBy
            // with null includes.
            ContextRequest contextReq = new ContextRequest();
            contextReq.CustomQuery = new CustomQuery();

            contextReq.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextReq, null);
        }



        /// <summary>
        /// Gets the by.
        /// </summary>
        /// <param name="strWhere">The string where.</param>
        /// <param name="includes">The includes.</param>
        /// <returns>List&lt;SOLLAVO.Core.Security.BusinessObjects.secMessageToUser&gt;.</returns>
        public List<secMessageToUser> GetBy(string strWhere, string includes)
        {
            // Same as the one-argument form, with an include list.
            ContextRequest contextReq = new ContextRequest();
            contextReq.CustomQuery = new CustomQuery();

            contextReq.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextReq, includes);
        }




        #region New Methods


        /// <summary>
        /// News the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser Create(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser entity)
        {
            // Builds a request holding the ambient user and company for the create below.
            ContextRequest request = new ContextRequest();
            request.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            request.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return this.Create(entity, request);
        }

        /// <summary>
        /// News the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser Create(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser entity, ContextRequest contextRequest)
        {
			using (EFContext context = new EFContext())
            {
				// A separate object is added to the context. Apart from the key and dates written
				// back to it, the caller's entity is only read.
				var oEntity = new secMessageToUser();
				// Dates already set by the caller are kept; only absent ones get the current UTC
				// time.
				if (!preventSecurityRestrictions)
				{
					if (!entity.CreatedDate.HasValue) entity.CreatedDate = DateTime.Now.ToUniversalTime();
					if (!entity.UpdatedDate.HasValue) entity.UpdatedDate = DateTime.Now.ToUniversalTime();
				}
                    
                // An empty key gets a sequential UUID, written into the caller's entity so the
                // returned object carries it.
                if (entity.GuidMessageToUser == Guid.Empty) { entity.GuidMessageToUser = SOLLAVO.Core.Utilities.UUID.NewSequential(); }

                oEntity.GuidMessageToUser = entity.GuidMessageToUser;


                    // Only the foreign keys are copied. The secMessage and secUser objects on the
                    // entity are not used here, whereas the bulk paths read their keys.
                    oEntity.GuidMessage = entity.GuidMessage;
                oEntity.GuidUser = entity.GuidUser;
                oEntity.Readed = entity.Readed;
                oEntity.GuidMessageToUser = entity.GuidMessageToUser;
                oEntity.Notified = entity.Notified;
                oEntity.Bytes = entity.Bytes;
                oEntity.CreatedDate = entity.CreatedDate;
                oEntity.UpdatedDate = entity.UpdatedDate;
	            // The copy is added to the context first, then passed to the inherited Create with
	            // the entity key and app key.
	            context.secMessageToUsers.Add(oEntity); 

                Create(oEntity, context, "secMessageToUser", "SOLLAVOCoreSecurity", contextRequest);

                // Returns the caller's entity, not the tracked copy.
                return entity;
            }
        }
        /// <summary>
        /// News the specified entities.
        /// </summary>
        /// <param name="entities">The entities.</param>
        public void Create(List<secMessageToUser> entities)
        {
            // Uses the ambient user and company for every item.
            ContextRequest request = new ContextRequest();
            request.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            request.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            this.Create(entities, request);
        }
        /// <summary>
        /// News the specified entities.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="contextRequest">The context request.</param>
        public void Create(List<secMessageToUser> entities, ContextRequest contextRequest)
        {
            // Items are created one by one, each in its own EFContext. An exception from one item
            // ends the loop, and later items are not reached.
            foreach (var item in entities)
            {
                this.Create(item, contextRequest);
            }
        }
        /// <summary>
        /// Creates the or update bulk.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="contextRequest">The context request.</param>
        public void CreateOrUpdateBulk(List<secMessageToUser> entities, ContextRequest contextRequest)
        {
            // Action key "cu" inserts rows with new keys and updates rows with existing ones.
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// Creates the or update bulk.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="actionKey">The action key.</param>
        /// <param name="contextRequest">The context request.</param>
        private void CreateOrUpdateBulk(List<secMessageToUser> entities, string actionKey, ContextRequest contextRequest)
        {
            // An empty list does nothing, not even opening a context.
            if (entities.Count() > 0)
            {
                foreach (secMessageToUser item in entities)
                {
                    // Keys, dates and foreign keys are set in place on the caller's objects before
                    // the bulk call.
                    if (item.GuidMessageToUser==Guid.Empty) item.GuidMessageToUser =  SOLLAVO.Core.Utilities.UUID.NewSequential();
                    if (!preventSecurityRestrictions)
                    {
                        // CreatedDate is filled, when empty, for every key except "u". UpdatedDate
                        // is filled whenever it is empty. Both are skipped when security
                        // restrictions are prevented.
                        if (actionKey != "u")
                        {
                            if (item.CreatedDate == null)
								if(!item.CreatedDate.HasValue) item.CreatedDate = DateTime.Now.ToUniversalTime();
                        }
                        if (!item.UpdatedDate.HasValue) item.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
										// A linked secMessage or secUser object overrides the
										// foreign key with its own key.
										if(item.secMessage != null) item.GuidMessage = item.secMessage.GuidMessage;
					if(item.secUser != null) item.GuidUser = item.secUser.GuidUser;

                }
                using (EFContext context = new EFContext())
                {
                    // "c" runs BulkInsert and "u" runs BulkUpdate. Any other key, including "cu",
                    // runs BulkInsertOrUpdate from EFCore.BulkExtensions.
                    if (actionKey == "c") { context.BulkInsert(entities); } else if (actionKey == "u") { context.BulkUpdate(entities); } else { context.BulkInsertOrUpdate(entities); }
                }
            }
        }

        /// <summary>
        /// Creates the bulk.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="contextRequest">The context request.</param>
        public void CreateBulk(List<secMessageToUser> entities, ContextRequest contextRequest)
        {
            // Insert-only bulk path, using the "c" key.
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }
        /// <summary>
        /// Update the item setting only the agile different fields changed in item
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="fields">The fields.</param>
        public void UpdateAgile(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser item, params string[] fields)
        {
            // With no request, the inherited UpdateAgile receives a null request and the field
            // list.
            UpdateAgile(item, null, fields);
        }
        /// <summary>
        /// Update the item setting only the agile different fields changed in item
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <param name="fields">The fields.</param>
        public void UpdateAgile(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser item, ContextRequest contextRequest, params string[] fields)
        {
            // Works on a copy of the request, so the UpdatedDate added below never changes the
            // caller's request.
            ContextRequest contextRequestUpdate = null;
            if (contextRequest != null)
            {
                contextRequestUpdate = SOLLAVO.Core.My.Context.BuildContextRequestCopySafe(contextRequest);
            }
            using (EFContext context = new EFContext())
            {

                // UpdatedDate is always overwritten with the current UTC time, even when
                // restrictions are prevented.
                item.UpdatedDate =  DateTime.Now.ToUniversalTime();
                if (contextRequestUpdate != null)
                {
                    if (contextRequestUpdate.CustomQuery?.SpecificProperties?.Count() > 0) //! if user set a custom query with some specificProperties must append UpdatedDate default
                    {
                        if (!contextRequestUpdate.CustomQuery.SpecificProperties.Contains("UpdatedDate")) contextRequestUpdate.CustomQuery.SpecificProperties.Add("UpdatedDate");
                    }
                }
                // fields becomes a list for the inherited call; a null contextRequest is passed on
                // as null.
                base.UpdateAgile(item, context, contextRequestUpdate, fields.ToList());

            }
        }


        /// <summary>
        /// Updates the bulk.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="fields">The fields.</param>
        public void UpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> items, params string[] fields)
        {
            // fields become the SpecificProperties of a new request, in the order given.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            foreach (string f in fields) contextRequest.CustomQuery.SpecificProperties.Add(f);

            UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// Deletes the bulk.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="contextRequest">The context request.</param>
        public void DeleteBulk(List<secMessageToUser> entities, ContextRequest contextRequest = null)
        {
            // Deletes by key only. Each item becomes a new stub holding just GuidMessageToUser, so
            // other values on the items do not matter.
            using (var context = new EFContext())
            {
                foreach (var item in entities)
                {
                    var keyStub = new secMessageToUser();
					keyStub.GuidMessageToUser = item.GuidMessageToUser;
                    // Two items with the same key fail here, because the context tracks only one
                    // instance per key.
                    context.Entry(keyStub).State = EntityState.Deleted;
                }

                // All deletes go out in one SaveChanges call.
                int rowsAffected = context.SaveChanges();
                // A row count different from the list size is logged, not thrown, and the method
                // still returns normally.
                if (rowsAffected != entities.Count)  EventLog.Error("Has been changed " + rowsAffected.ToString() + " items but the expected value is: " + entities.Count.ToString());
                
            }
        }

        /// <summary>
        /// Updates the bulk.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="contextRequest">The context request.</param>
        public void UpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> items, ContextRequest contextRequest)
        {
            // An empty list does nothing.
            if (items.Count() > 0)
            {
                foreach (secMessageToUser item in items)
                {
                    // Only an absent UpdatedDate is filled and an existing one is kept, whereas
                    // UpdateAgile and Update always set the current time.
                    if (!preventSecurityRestrictions)
                    {
                        if (item.UpdatedDate == null) item.UpdatedDate =  DateTime.Now.ToUniversalTime();
                    }
								// Foreign keys follow the linked objects when present, as in
								// CreateOrUpdateBulk.
								if(item.secMessage != null) item.GuidMessage = item.secMessage.GuidMessage;
					if(item.secUser != null) item.GuidUser = item.secUser.GuidUser;
                }

                using (var context = new EFContext())
                {
                    // Bulk update matches rows by primary key. Items whose key has no row are not
                    // inserted. A field list limits the columns written.
                    BulkUpdate(context, items, contextRequest, "GuidMessageToUser");
                }
            }
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser Update(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser entity)
        {
            // Builds a request with the ambient user and company.
            ContextRequest request = new ContextRequest();
            request.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            request.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return this.Update(entity, request);
        }

        /// <summary>
        /// Updates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser Update(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser entity, ContextRequest contextRequest)
        {
            // A null request is replaced by one holding the ambient user and company.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            using (EFContext context = new EFContext())
            {
                // Loads the stored row by key into this context.
                SOLLAVO.Core.Security.BusinessObjects.secMessageToUser item = context.secMessageToUsers.Where(p => p.GuidMessageToUser == entity.GuidMessageToUser).FirstOrDefault();

                // SetValues copies the entity's property values onto the tracked row; EF Core
                // marks as modified only the values that differ.
                context.Entry(item).CurrentValues.SetValues(entity);
                    // UpdatedDate is always the current UTC time, whatever the entity carried.
                    item.UpdatedDate = DateTime.Now.ToUniversalTime();
                if(entity.secUser != null)
                {
                    // The secUser check runs only for a UI edit, a UI create or the updateRel
                    // action.
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                     	// When no secUser has the linked GuidUser, SureCreateIntegratedItem is
                     	// asked for one, and its key replaces the GuidUser on entity.secUser.
                     	if (secUsersBR.Instance.GetCount(p => p.GuidUser == entity.secUser.GuidUser, contextRequest) == 0)
                        {
                            entity.secUser.GuidUser=  SOLLAVO.Core.Apps.Integration.SureCreateIntegratedItem(entity.secUser.GuidUser, "secUser", "secUsers", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                        }
                    }
                }
                // CreatedDate and Bytes keep their stored values, even if the entity changed them.
                context.Entry(item).Property(x => x.CreatedDate).IsModified = false;
				context.Entry(item).Property(x => x.Bytes).IsModified = false;
					context.SaveChanges();

                // Returns the caller's entity, not the loaded row.
                return entity;                    
            }
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>SOLLAVO.Core.Security.BusinessObjects.secMessageToUser.</returns>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser Save(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser entity)
        {
            // Save always inserts through Create and never looks for an existing row.
            return this.Create(entity);
        }
        /// <summary>
        /// Saves the specified entities.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <returns>System.Int32.</returns>
        public int Save(List<secMessageToUser> entities)
        {
            this.Create(entities);
            // Returns the number of items passed in, not a count of rows written.
            return entities.Count;
        }

        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser entity)
        {
            // Two arguments bind to the Delete(entity, ContextRequest) overload, not to the one
            // with the optional args parameter.
            this.Delete(entity, null);
        }
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser entity, ContextRequest contextRequest)
        {
            // Wrapped in a list so the shared delete loop handles it, with its per-item logging.
            List<secMessageToUser> entities = new List<secMessageToUser>();
            entities.Add(entity);
            this.Delete(entities, contextRequest);
        }

        /// <summary>
        /// Deletes the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="guids">The guids.</param>
        /// <param name="contextRequest">The context request.</param>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            // A new object runs the query, so the flags set on this object,
            // preventSecurityRestrictions included, do not carry over to it.
            secMessageToUsersBR _secMessageToUserBR = new secMessageToUsersBR();
            // guids reaches ExtraParams as a single element, because an array of Guid values does
            // not convert to object[]. The query goes through the by-filter GetBy, which throws
            // without a user and company unless the request has a CurrentContext.
            var items = _secMessageToUserBR.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(items, contextRequest);
        }

        public void Delete(secMessageToUser entity, ContextRequest contextRequest, BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> _args = null)
        {
         using (EFContext context = new EFContext())
            {
				// Unless the args prevent partial propagation, the entity being deleted is
				// recorded as their Item.
				if (_args == null || _args.PreventPartialPropagate == false)
				{
					if (_args != null) _args.Item = entity;
				}
                // The entity itself is attached as Deleted, and its key decides the row. A key
                // matching no row makes SaveChanges fail; the list overload catches and logs that.
                context.Entry(entity).State = EntityState.Deleted;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes the specified entities.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="contextRequest">The context request.</param>
        public void Delete(List<secMessageToUser> entities, ContextRequest contextRequest = null)
        {
            // One args object is shared by all items. Item starts as the entity only for a
            // single-item list and is then set per item by the delete below.
            BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser> _args = new BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser>()
                {
                    ContextRequest = contextRequest,
                    Item = entities.Count == 1 ? entities[0] : null,
                    Items = entities
                };
            
            // Each item is deleted in its own context and try block, so one failure is logged and
            // the remaining items still run.
            foreach (secMessageToUser entity in entities)
            {
                try
                {
	               
                    Delete(entity, contextRequest, _args);

                }
                catch (Exception ex)
                {
	                EventLog.Error(ex);
                }
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>System.Int32.</returns>
		[Obsolete("GetCount with filter Linq is not supported, please use filterString instead")]       
		public int GetCount(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate)
        {
            // Builds a request with the ambient user and company for the Linq count.
            ContextRequest request = new ContextRequest();
            request.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            request.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return this.GetCount(predicate, request);
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>System.Int32.</returns>
		[Obsolete("GetCount with filter Linq is not supported, please use filterString instead")]
        public int GetCount(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMessageToUser, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                // A null predicate counts all rows.
                if (predicate == null) predicate = PredicateBuilder.True<secMessageToUser>();
                // Counted directly on the table, outside the string filter rules and hooks above.
                // AsExpandable lets LinqKit expand predicates built with its PredicateBuilder
                // before translation.
                return context.secMessageToUsers.AsQueryable().AsExpandable().Count(predicate);
            }
        }
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>System.Int32.</returns>
		[Obsolete("GetCount with filterString and contextRequest is not supported anymore, please build a contextRequest instead")]
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            // Passes a null use mode.
            return this.GetCount(predicate, null, contextRequest);
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>System.Int32.</returns>
        public int GetCount(string predicate)
        {
            // Binds to the (string, ContextRequest) overload, which passes a null use mode.
            ContextRequest request = new ContextRequest();
            request.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            request.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return this.GetCount(predicate, request);

        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="usemode">The usemode.</param>
        /// <returns>System.Int32.</returns>
        public int GetCount(string predicate, string usemode)
        {
            ContextRequest request = new ContextRequest();
            request.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            request.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return this.GetCount(predicate, usemode, request);

        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <param name="usemode">The usemode.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>System.Int32.</returns>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            // String count path. It uses the same computed filter fields as the string GetBy, so
            // counts match lists that filter on Title, Content, From or DateReceived.
            using (EFContext context = new EFContext())
            {
                string specificFilterFields = @"Title|Content|From|DateReceived";
                List<string> excludeProperties = new List<string>();
                string customDataSelect = null;
                string preload = null;
                bool isActiveAppVersioning = false;
                string readVersion = null;
                // No preload, custom select or versioning is passed to the inherited GetCount.
                return GetCount(context, predicate, usemode, contextRequest, excludeProperties, preload, customDataSelect, isActiveAppVersioning, readVersion, null, specificFilterFields);
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetCount()
        {
            // p => true can only become an expression here, so this reaches the Linq GetCount
            // overload with the ambient user and company.
            return this.GetCount(p => true);
        }

        /// <summary>
        /// Updates the association.
        /// </summary>
        /// <param name="relation">The relation.</param>
        /// <param name="relationValue">The relation value.</param>
        /// <param name="query">The query.</param>
        /// <param name="ids">The ids.</param>
        /// <param name="contextRequest">The context request.</param>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            // Loads the items matched by query and ids through the by-filter GetBy; ids reaches
            // ExtraParams as a single element.
            var items = GetBy(query, null, null, null, null, null, contextRequest, ids);

            // Resolves the module from the "area" route value or query parameter of the current
            // request; only the dotted path below uses it.
            var module = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey( SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
            foreach (var item in items)
            {
                // An empty relationValue clears the relation on the plain path. A non-empty value
                // must parse as a GUID, or Guid.Parse throws.
                Guid? val = null;
                if (!string.IsNullOrEmpty(relationValue))
                    val = Guid.Parse(relationValue);

                // Dotted form is field.subField|subFieldKey: for Items.ParentKey|OtherKey, field
                // is Items, subField is ParentKey and subFieldKey is OtherKey. The text must
                // contain '|', or settings[1] is out of range.
                if (relation.Contains("."))
                {
                    var settings = relation.Split(char.Parse("|"), StringSplitOptions.None);
                    var fld = settings[0].Split(char.Parse("."), StringSplitOptions.None);
                    var field = fld[0];
                    var subField = fld[1];
                    var subFieldKey = settings[1];
                    // The element type of the item's list property named by field; a new instance
                    // of it becomes the link object.
                    var t = SOLLAVO.Core.Entities.Utils.GetTypeFromList(item.GetType().GetProperty(field));
                    var entity = Activator.CreateInstance(t);
                    var prop = entity.GetType().GetProperty(subField);
                    var infoAttr = t.GetMyAttribute<EntityInfoAttribute>();
                    var subInfoAttr = entity.GetType().GetProperty(subFieldKey);
                    // Nothing is created unless subField exists, the type carries
                    // EntityInfoAttribute, and subFieldKey exists.
                    if (prop != null && (infoAttr != null) && subInfoAttr != null)
                    {
                        var itemInfoAttr = item.GetType().GetMyAttribute<EntityInfoAttribute>();
                        // subField receives the item's own key, read through the property named by
                        // the item's EntityInfoAttribute.
                        var keyItem = item.GetType().GetProperty(itemInfoAttr.PropertyKeyName).GetValue(item);
                        if (keyItem != null)
                        {
                            prop.SetValue(entity, keyItem);
                        }
                        // subFieldKey receives relationValue, parsed again, so an empty value
                        // throws here.
                        subInfoAttr.SetValue(entity, Guid.Parse(relationValue));

                        // The static EntityName and EntitySetName fields of the link type name
                        // what CreateItemFromApp creates, in the module's namespace.
                        var entityName = entity.GetType().GetField("EntityName").GetValue(null);
                        var entitySetName = entity.GetType().GetField("EntitySetName").GetValue(null);

	                    SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, entity, contextRequest);
                    }
					
                }
                else
                {
                    // Plain form: relation names a navigation property of the item. A name that
                    // does not exist throws on the next line.
                    var prop = item.GetType().GetProperty(relation);
                    var infoAttr = prop.PropertyType.GetMyAttribute<EntityInfoAttribute>();
                    if (infoAttr != null)
                    {
                        // With a value, a new related object holding only its key is attached;
                        // without one, the navigation is set to null.
                        var entity = Activator.CreateInstance(prop.PropertyType);
                        if (val != null)
                        {
                            prop.PropertyType.GetProperty(infoAttr.PropertyKeyName).SetValue(entity, val);
                            item.GetType().GetProperty(relation).SetValue(item, entity);
                        }
                        else
                        {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }

                        // Each item is saved through Update with the same request; only the plain
                        // path saves the item itself.
                        Update(item, contextRequest);
                    }
                }
            }
        }

        #endregion


    }
}
