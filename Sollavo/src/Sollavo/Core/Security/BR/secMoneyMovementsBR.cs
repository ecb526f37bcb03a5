/*
 * Business rules for money-movement records. The class reads, counts, creates, updates,
 * bulk-writes and deletes them through Entity Framework contexts, on top of a generic base class.
 * The many GetBy, GetByKey and GetCount overloads only fill in a ContextRequest: custom query,
 * paging, order, and user and company from the current context unless security restrictions are
 * prevented. They then funnel into one expression-based and one string-based core GetBy, which
 * pass a fixed list of six standard includes to the base. QueryBuild and GetSpecificFilter
 * override base hooks that decide which properties are projected and how a free-text criterion
 * becomes an OR filter. Writes stamp UTC audit dates and the acting user unless restrictions are
 * prevented.
 */
namespace SOLLAVO.Core.Security.BR
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text;
    using Microsoft.EntityFrameworkCore;
    using SOLLAVO.Core.Linq;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.Security.BusinessObjects;
    using SOLLAVO.Core.Common.Entities.Metadata;
    using LinqKit;
    using EFCore.BulkExtensions;
    using SOLLAVO.Core.BR;
    using static SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement;

    /// <summary>
    /// Bound to the secMoneyMovement business object. Reads and writes go through a mix of this
    /// type's own EFContext instances and protected members of BRBase.
    /// </summary>
    public class secMoneyMovementsBR : SOLLAVO.Core.BR.BRBase<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement>
    {
        /// <summary>
        /// Backing field for Instance. It is created on first access and then returned to every
        /// caller, so any property set on it is shared.
        /// </summary>
        private static secMoneyMovementsBR singlenton;
        /// <summary>
        /// Created in each constructor. Only the bulk insert and upsert path uses it; every other
        /// method here opens and disposes its own EFContext.
        /// </summary>
        private EFContext context;
        /// <summary>
        /// The four virtual-operation hooks are overridden with empty bodies, so the base adds no
        /// extra behaviour for this entity on get, count, take or summary operations.
        /// </summary>
        protected override void OnVirtualGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> e)
        {
        }

        protected override void OnVirtualCounting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> e)
        {
        }

        protected override void OnVirtualTaken(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> e)
        {
        }

        protected override void OnVirtualSummaryOperation(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> e)
        {
        }

        /// <summary>
        /// Returns a new object on every call, unlike Instance. Use it when settings such as
        /// PreventAuditTrail, DisableCache or a constructor flag must not affect other callers.
        /// </summary>
        public static secMoneyMovementsBR NewInstance()
        {
            return new secMoneyMovementsBR();
        }

        /// <summary>
        /// Lazily creates the shared object with the parameterless constructor, so Instance always
        /// keeps the base default for preventSecurityRestrictions.
        /// </summary>
        public static secMoneyMovementsBR Instance
        {
            get
            {
                if (singlenton == null)

                    singlenton = new secMoneyMovementsBR();

                return singlenton;
            }
        }

        /// <summary>
        /// A plain settable flag. On the shared Instance, setting it is seen by every caller of
        /// Instance.
        /// </summary>
        public bool PreventAuditTrail { get; set; }

        /// <summary>
        /// AppNameKey and EntityKey tell the base class which application and entity this rule set
        /// serves. The parameterless form leaves preventSecurityRestrictions at whatever the base
        /// sets.
        /// </summary>
        public secMoneyMovementsBR() : base()
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            this.EntityKey = "secMoneyMovement";
            this.context = new EFContext();
        }

        /// <summary>
        /// Passing true skips the audit stamping in Create and the bulk methods. It also skips the
        /// lookups of the current user and company that several GetBy overloads perform and that
        /// can throw when no user or company is present. Update builds an instance this way.
        /// </summary>
        public secMoneyMovementsBR(bool preventSecurity) : base()
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            this.EntityKey = "secMoneyMovement";

            this.preventSecurityRestrictions = preventSecurity;
            this.context = new EFContext();
        }

        /// <summary>
        /// Returns an open IQueryable on a context that is not disposed here, so the caller can
        /// still compose and enumerate it later. No includes, projection or user/company handling
        /// is applied.
        /// </summary>
        public IQueryable<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> Get()
        {
            EFContext context = new EFContext();
            {
                return context.secMoneyMovements.AsQueryable();
            }
        }

        /// <summary>
        /// The single always-true lambda binds to the one-argument expression overload. That
        /// overload fills user and company from the current context unless restrictions are
        /// prevented, so the whole table is read through the core expression GetBy.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetAll()
        {
            return this.GetBy(p => true);
        }

        /// <summary>
        /// The string argument selects the (expression, String) overload. It builds a request with
        /// an empty filter string and no user or company before calling the core GetBy.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetAll(string includes)
        {
            return this.GetBy(p => true, includes);
        }

        /// <summary>
        /// Loads the record with relations by delegating with loadIncludes set to true.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetByKey(System.Guid guidMovement)
        {
            return this.GetByKey(guidMovement, true);
        }

        /// <summary>
        /// Builds a textual key filter in the dynamic query syntax and also stores it on the
        /// request. With loadIncludes true the string core GetBy runs with empty includes, so only
        /// the standard includes apply. With false, the call goes through GetBy(string,
        /// ContextRequest), which needs a user and company unless restrictions are prevented.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetByKey(System.Guid guidMovement, bool loadIncludes)
        {
            var filter = @"GuidMovement = Guid(""" + guidMovement.ToString() + @""")";

            var queryrequest = new ContextRequest();
            queryrequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            queryrequest.CustomQuery.FilterExpressionString = filter;
            // FirstOrDefault yields null when no row matches the key.
            return this.GetBy(filter, loadIncludes, queryrequest).FirstOrDefault();
        }

        /// <summary>
        /// Only chooses the route. True calls the string core GetBy with empty includes; false
        /// calls the overload that enforces user and company and sets the filter string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(string strWhere, bool loadRelations, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            if (loadRelations)
            {
                return this.GetBy(strWhere, contextRequest, "");
            }
            else
            {
                return this.GetBy(strWhere, contextRequest);
            }
        }

        /// <summary>
        /// Same routing as the previous overload, but with a freshly created ContextRequest whose
        /// CustomQuery is not set here.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(string strWhere, bool loadRelations)
        {
            if (loadRelations)
                return this.GetBy(strWhere, new ContextRequest(), "");
            else
                return this.GetBy(strWhere, new ContextRequest());

        }

        /// <summary>
        /// Typed key lookup. The lambda captures guidMovement, and the include expressions go to
        /// the params overload. That overload adds the current user and company and then turns the
        /// expressions into an include string.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetByKey(System.Guid guidMovement, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, object>>[] includes)
        {
            Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> filter2 = p => p.GuidMovement == guidMovement;
            return this.GetBy(filter2, includes).FirstOrDefault();
        }

        /// <summary>
        /// Goes through GetBy(string, string), which builds a request with the key filter and does
        /// no user or company check.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetByKey(System.Guid guidMovement, string includes)
        {
            var filter = @"GuidMovement = Guid(""" + guidMovement.ToString() + @""")";

             return this.GetBy(filter, includes).FirstOrDefault();
        }

        /// <summary>
        /// Passing a null request lets the next overload build one that carries the key filter and
        /// the use mode.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetByKey(System.Guid guidMovement, String usemode, String includes)
        {
            return this.GetByKey(guidMovement, usemode, null, includes);
        }

        /// <summary>
        /// A supplied request is used as given. Its CustomQuery must already exist because IsByKey
        /// is set on it, and its FilterExpressionString is not overwritten with the key filter;
        /// only the filter argument carries the key. A null request gets a new one that is fully
        /// set up.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetByKey(System.Guid guidMovement, String usemode, ContextRequest context, String includes)
        {
            var filter = @"GuidMovement = Guid(""" + guidMovement.ToString() + @""")";

            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = filter;
                context.UseMode = usemode;
            }
            context.CustomQuery.IsByKey = true;
            return this.GetBy(filter, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Paging only: order and sort direction are passed as null.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> predicate, int? pageSize, int? page)
        {
            return this.GetBy(predicate, pageSize, page, null, null);
        }

        /// <summary>
        /// The empty string binds to the String includes overload, so only the standard includes
        /// are loaded.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> predicate, ContextRequest contextRequest)
        {
            return this.GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Turns each include expression into text with IncludeToString and joins the results with
        /// commas and no leading comma. A lambda to secUser followed by one to secCompany gives two
        /// names separated by one comma. A null or empty array gives an empty string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> predicate, ContextRequest contextRequest, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, object>>[] includes)
        {
            StringBuilder sb = new StringBuilder();
            if (includes != null)
            {
                foreach (var item in includes)
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(item));
                }
            }
            return this.GetBy(predicate, contextRequest, sb.ToString());
        }

        /// <summary>
        /// The request gets an empty filter string and no user or company, so no security fields
        /// are set on this path.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> predicate, String includes)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
            return this.GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Unless restrictions are prevented, copies the current context's user and company onto a
        /// new request before the include expressions are converted.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> predicate, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, object>>[] includes)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            if (this.preventSecurityRestrictions == false)
            {
                contextRequest.User = (Context.CurrentContext).User;
                contextRequest.Company = (Context.CurrentContext).Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = "";
            return this.GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// The core GetBy methods pass their own local disableCache of false to the base and do not
        /// read this property.
        /// </summary>
        public bool DisableCache { get; set; }

        /// <summary>
        /// Core expression-based read. The context lives only for the base call, whose result is a
        /// List, so nothing is left to enumerate after disposal. Unlike the string core, no virtual
        /// field name is passed here.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> predicate, SOLLAVO.Core.My.ContextRequest contextRequest, String includes)
        {
            using(EFContext context = new EFContext())
            {
                // The six navigation properties that are always offered as includes. They match
                // the names QueryBuild projects and the paths GetSpecificFilter searches.
                string standardIncludes = "secMoneyMovementType,secUserPayment,secUser,secUser1,secCompany,secCompany1";
                 List<string> entityFields = new List<string>();
// A null predicate becomes LinqKit's always-true predicate, so the base always gets a usable
// expression. The nulls for specific filter, query string and update filter mean no extra
// filtering, and caching stays enabled.
if(predicate == null) { predicate= LinqKit.PredicateBuilder.True<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement>(); } string specificFilter = null; Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> specificFilterExpression = null; bool disableCache = false; string queryString = null; Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> specificUpdateFilterExpression = null;return base.GetBy(context, predicate, contextRequest, includes, standardIncludes, entityFields, queryString, specificFilter, disableCache, specificFilterExpression, specificUpdateFilterExpression);
            }
        }

        /// <summary>
        /// Core string-based read. The context is built from the request, and ChargeOrPayment is
        /// named as the virtual field, which QueryBuild and GetSpecificFilter also treat specially.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(String predicateString, SOLLAVO.Core.My.ContextRequest contextRequest, String includes)
        {
            using(EFContext context = new EFContext(contextRequest))
            {
                 // ChargeOrPayment is handled as a named virtual field rather than a column of the
                 // entity.
                 string virtualFieldName = "ChargeOrPayment";
                 string standardIncludes = "secMoneyMovementType,secUserPayment,secUser,secUser1,secCompany,secCompany1";
                 List<string> entityFields = new List<string>();
string specificFilter = null; string specificFilterString = null; bool disableCache = false; string queryString = null; string specificUpdateFilter = null;
                return base.GetBy(context, predicateString, contextRequest, includes, standardIncludes, entityFields, queryString,
                    specificFilter, disableCache, specificFilterString, specificUpdateFilter, virtualFieldName);
            }
        }

        /// <summary>
        /// Runs a base summary operation over the string filter. A fresh secMoneyMovement and the
        /// virtual field name are passed to the base.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using(EFContext context = new EFContext(contextRequest))
            {
                string virtualFieldName = "ChargeOrPayment";
                string specificFilter = null;

                string queryString = null;
                bool disableCache = false;

                string specificUpdateFilter = null;
                // fields is split on commas, so "Amount,DateMovement" becomes the two names Amount
                // and DateMovement. A null fields string throws before the base call is made.
                string specificUpdateFilter2 = null; return this.GetSummaryOperation(context,   new secMoneyMovement(), function, filterString, usemode, specificUpdateFilter, specificFilter, disableCache, queryString, specificUpdateFilter2, virtualFieldName, contextRequest, fields.Split(char.Parse(",")).ToArray());
            }
        }

        /// <summary>
        /// Shapes the projection before the base runs a query. It fills SpecificProperties with
        /// defaults when empty, makes sure the key and the order-by property are present for getby
        /// and sum, and adds ChargeOrPayment when needed. It then turns the property names into
        /// SelectedFields with dynamic-LINQ projection strings.
        /// </summary>
        protected override void QueryBuild(string predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {

            // Applies only when the caller named no properties. The default is every scalar column
            // plus the six navigations; GuidMovement is not in this list and is added below for
            // getby and sum.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.Amount);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.Comments);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.DateMovement);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.UpdatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.UpdatedBy);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.CreatedBy);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.CreatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.GuidUserPayment);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.GuidCompanyAdd);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.GuidCompanyCharge);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.GuidUserCharge);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.GuidUserAdd);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.GuidMoneyMovementType);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.Bytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.secMoneyMovementType);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.secUserPayment);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.secUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.secUser1);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.secCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.secCompany1);
            }

            // The key has to be projected so that rows can be told apart. The sort property has to
            // be projected so the ordering can be applied to the projected result.
            if (method == "getby" || method == "sum")
            {
                // If we are execute getby or sum, we it is in this scenario, you must ensure many fields that you need to use in the predicate, or code
                if (!contextRequest.CustomQuery.SpecificProperties.Contains(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.GuidMovement))
                    contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.GuidMovement);

                // Only the first path segment of the order-by is kept. "secUser.UserName" adds
                // "secUser", while "Amount" is added as it is, and only when not already present.
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."))[0];

                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                }
            }


            // The UI check and the filter text decide whether the virtual field is needed.
            bool isFromDetails = ((contextRequest).IsFromUI("secMoneyMovements", Core.My.UIActions.GetForDetails, contextRequest));
            // Concatenates the predicate with the complete filter text so one Contains check can
            // detect a reference to ChargeOrPayment in either.
            string strFilters = (predicate + filter.GetFilterComplete());
            if (isFromDetails || !string.IsNullOrEmpty(predicate))
            {
                // ChargeOrPayment is added for the details view, or when a non-empty predicate is
                // present and the combined text mentions it. It is added without a duplicate
                // check.
                if ((isFromDetails || strFilters.Contains("ChargeOrPayment")))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("ChargeOrPayment");
                }
            }

            // SelectedFields are built only when the caller did not preset them. Otherwise the
            // caller's projection is left untouched and only the leftover includes are appended
            // below.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (var itemName in contextRequest.CustomQuery.SpecificProperties)
                {
                    string linq = itemName;
                    // By default the projection is the property name itself, so "Amount" projects
                    // as "Amount". Only the cases below change it.
                    switch (itemName)
                    {
                        // A null Linq string means the virtual field gets no projection expression
                        // of its own.
                        case "ChargeOrPayment":
                            linq = null;
                            break;
                        // For each navigation, an included one is projected whole. Otherwise a
                        // small object holding only its key and one display field is built, or
                        // null when the relation is missing. secUser1 and secCompany1 are built as
                        // secUser and secCompany objects.
                        case (Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.secMoneyMovementType):
                            if (includesList.Contains(itemName))
                                linq = @"it.secMoneyMovementType as secMoneyMovementType";
                            else
                                linq = @"iif(it.secMoneyMovementType != null, new secMoneyMovementType(it.secMoneyMovementType.GuidMoneyMovementType, it.secMoneyMovementType.NameKey), null) as secMoneyMovementType";
                            break;
                        case (Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.secUserPayment):
                            if (includesList.Contains(itemName))
                                linq = @"it.secUserPayment as secUserPayment";
                            else
                                linq = @"iif(it.secUserPayment != null, new secUserPayment(it.secUserPayment.GuidUserPayment, it.secUserPayment.Comments), null) as secUserPayment";
                            break;
                        case (Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.secUser):
                            if (includesList.Contains(itemName))
                                linq = @"it.secUser as secUser";
                            else
                                linq = @"iif(it.secUser != null, new secUser(it.secUser.GuidUser, it.secUser.UserName), null) as secUser";
                            break;
                        case (Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.secUser1):
                            if (includesList.Contains(itemName))
                                linq = @"it.secUser1 as secUser1";
                            else
                                linq = @"iif(it.secUser1 != null, new secUser(it.secUser1.GuidUser, it.secUser1.UserName), null) as secUser1";
                            break;
                        case (Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.secCompany):
                            if (includesList.Contains(itemName))
                                linq = @"it.secCompany as secCompany";
                            else
                                linq = @"iif(it.secCompany != null, new secCompany(it.secCompany.GuidCompany, it.secCompany.Name), null) as secCompany";
                            break;
                        case (Core.Security.BusinessObjects.secMoneyMovement.PropertyNames.secCompany1):
                            if (includesList.Contains(itemName))
                                linq = @"it.secCompany1 as secCompany1";
                            else
                                linq = @"iif(it.secCompany1 != null, new secCompany(it.secCompany1.GuidCompany, it.secCompany1.Name), null) as secCompany1";
                            break;
                    }
                    // Every property name, including ChargeOrPayment with a null Linq string,
                    // becomes a SelectedField.
                    contextRequest.CustomQuery.SelectedFields.Add(new SOLLAVO.Core.BR.SelectedField() { Name = itemName, Linq = linq });
                    // Names already projected are taken out of includesList, so the loop below
                    // does not project them a second time.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(itemName))
                            includesList.Remove(itemName);
                    }
                }

            }

            // Leftover non-empty includes are projected whole. An include "secUser" that was not
            // already selected becomes "it.secUser as secUser".
            if (method == "getby" || method == "sum")
            {
                foreach (var item in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SOLLAVO.Core.BR.SelectedField() { Name = item, Linq = "it." + item + " as " + item });
                }
            }

        }

        /// <summary>
        /// True loads the include "secMemberModuleCompCovers". False uses the overload that passes
        /// an empty include string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (loadRelations) {
                return this.GetBy(predicate, contextRequest, "secMemberModuleCompCovers");
            }else{
                return this.GetBy(predicate, contextRequest);
            }
        }

        /// <summary>
        /// Builds a request holding paging and ordering only. No user or company is added here, and
        /// no filter string is set.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<secMoneyMovement, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            ContextRequest contextRequest = new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    Page = page,
                    PageSize = pageSize,
                    OrderBy = orderBy,
                    SortDirection = sortDirection
                }
            };
            return this.GetBy(predicate, contextRequest);
        }

        /// <summary>
        /// Unless restrictions are prevented, the request gets the current context itself as well
        /// as its user and company. A null filter string then signals that only the expression
        /// filters.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.Linq.Expressions.Expression<Func<secMoneyMovement, bool>> predicate)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            // Reading Context.CurrentContext members here assumes a current context exists
            // whenever restrictions are enforced.
            if (this.preventSecurityRestrictions == false)
            {
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextRequest.User = (Context.CurrentContext).User;
                contextRequest.Company = (Context.CurrentContext).Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return this.GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Turns a free-text search into one OR filter over the entity's text fields and the
        /// display fields of its related records. An empty string means no extra filter.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string specificFilter = string.Empty;
            string criteria = string.Empty;

            // Only the text after the first "|" is used, and further "|" parts are ignored. Input
            // with no "|" leaves criteria empty, so the method returns an empty string.
            if (filter.Contains("|")) criteria = filter.Split(char.Parse("|"))[1];

            // An empty criterion after the bar, as in "x|", also produces no filter.
            if (!string.IsNullOrEmpty(criteria))
            {
                // The criterion is escaped once and then reused in every clause.
                string criteria01 = EscapeStringLiteral(criteria);

                StringBuilder newFilter = new StringBuilder();

                // For "x|abc" the result starts ChargeOrPayment.Contains("abc") OR
                // Comments.Contains("abc") OR ... and continues through the type name key, the
                // payment comments, both user names and both company names.
                newFilter.Append(string.Format("ChargeOrPayment.Contains(\"{0}\")", criteria01));
                newFilter.Append(" OR ");

                newFilter.Append(string.Format("Comments.Contains(\"{0}\")", criteria01));
                newFilter.Append(" OR ");

                newFilter.Append(string.Format("it.secMoneyMovementType.NameKey.Contains(\"{0}\")", criteria01) + 
                     " OR " + string.Format("it.secUserPayment.Comments.Contains(\"{0}\")", criteria01) + 
                     " OR " + string.Format("it.secUser.UserName.Contains(\"{0}\")", criteria01) + 
                     " OR " + string.Format("it.secUser1.UserName.Contains(\"{0}\")", criteria01) + 
                     " OR " + string.Format("it.secCompany.Name.Contains(\"{0}\")", criteria01) + 
                     " OR " + string.Format("it.secCompany1.Name.Contains(\"{0}\")", criteria01));
                specificFilter = newFilter.ToString();
            }

            return specificFilter;
        }

        /// <summary>
        /// Doubles every backslash and every double quote so that the criterion stays inside the
        /// quoted string literal of the dynamic expression. The input a\b"c becomes a\\b""c.
        /// </summary>
        private static string EscapeStringLiteral(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\"", "\"\"");
        }

        /// <summary>
        /// Adds a null use mode and passes everything on.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            return this.GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Adds a null request; the next overload creates one.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return this.GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Completes the request with paging, order and extra parameters, checks the security
        /// context, then goes through GetBy(string, ContextRequest).
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            // With no order given, results are ordered by UpdatedDate.
            if (string.IsNullOrEmpty(orderBy)) orderBy = @"UpdatedDate";
            // Only the exact lower-case text "desc" gives descending order; "DESC" or anything
            // else stays ascending.
            SortDirection sortDirection = SortDirection.Ascending; if (!string.IsNullOrEmpty(orderDir) && orderDir == @"desc") sortDirection = SortDirection.Descending;
            if (context == null) context = new ContextRequest();

            // A use mode already on the request wins over the argument.
            if (context.UseMode == null && usemode != null) context.UseMode = usemode;

            if (context.CustomQuery == null) context.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDirection;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // The check is skipped when the request already carries a CurrentContext. Otherwise
            // the ambient context must supply both user and company, or an exception is thrown
            // before any query runs.
            if (this.preventSecurityRestrictions == false && context.CurrentContext == null)
            {
                if (Context.CurrentContext != null && Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
                {
                    context.User = (Context.CurrentContext).User;
                    context.Company = (Context.CurrentContext).Company;
                }
                else
                    throw new Exception("The security rule require a specific user and company");
            }

            return this.GetBy(filter, context);
        }

        /// <summary>
        /// Makes sure a request exists, then fills a missing user or company from the current
        /// context unless restrictions are prevented.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.String strWhere, ContextRequest contextRequest)
        {
            // A newly created request always gets a CustomQuery. A supplied one is expected to
            // have it already, because the filter string is written to it below.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                {
                    contextRequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
                }
            }

            // If either the user or the company is missing, both are replaced from the current
            // context. When the current context lacks either one, an exception is thrown.
            if (this.preventSecurityRestrictions == false)
            {
                if (contextRequest.User == null || contextRequest.Company == null)
                {
                    if ((Context.CurrentContext).Company != null && (Context.CurrentContext).User != null)
                    {
                        contextRequest.User = (Context.CurrentContext).User;
                        contextRequest.Company = (Context.CurrentContext).Company;
                    }
                    else
                        throw new Exception("The security rule require a specific User and Company ");
                }
            }
            // The filter string overwrites any FilterExpressionString already on the request.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return this.GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// No security check on this path, and null includes are passed to the string core GetBy.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.String strWhere)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return this.GetBy(strWhere, contextRequest, null);
        }

        /// <summary>
        /// Like the previous overload, but with caller-chosen includes.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> GetBy(System.String strWhere, String includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new SOLLAVO.Core.My.CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return this.GetBy(strWhere, contextRequest, includes);
        }

        /// <summary>
        /// Uses the current context's user and company as the acting identity.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement Create(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = (Context.CurrentContext).User;
            contextRequest.Company = (Context.CurrentContext).Company;
            return this.Create(entity, contextRequest);
        }

        /// <summary>
        /// Inserts one record. The incoming object is stamped in place, and its scalar values are
        /// copied to a new entity that is added to a short-lived context before the base Create
        /// runs.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement Create(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            using(EFContext context = new EFContext())
            {
                secMoneyMovement dbEntity = new secMoneyMovement();
                // Dates are filled only when missing. CreatedBy and UpdatedBy are overwritten
                // whenever the request has a user.
                if (preventSecurityRestrictions == false)
                {
                    // Audit times are stored in UTC.
                    if (!entity.CreatedDate.HasValue) entity.CreatedDate = DateTime.Now.ToUniversalTime();
                    if (contextRequest.User != null)
                        entity.CreatedBy = contextRequest.User.GuidUser;

                    if (!entity.UpdatedDate.HasValue) entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    if (contextRequest.User != null)
                        entity.UpdatedBy = contextRequest.User.GuidUser;

                }

                // A missing key gets a sequential UUID on the caller's object, so the returned
                // entity carries the new key.
                if ( entity.GuidMovement == Guid.Empty) entity.GuidMovement = Core.Utilities.UUID.NewSequential();
                dbEntity.GuidMovement = entity.GuidMovement;

                // Only scalar columns are copied. Navigation objects on the input are not, so the
                // foreign-key Guid properties must already hold the relation keys. The bulk
                // methods, by contrast, fill the keys from the navigations.
                dbEntity.Amount = entity.Amount;
				dbEntity.Comments = entity.Comments;
				dbEntity.GuidMovement = entity.GuidMovement;
				dbEntity.DateMovement = entity.DateMovement;
				dbEntity.UpdatedDate = entity.UpdatedDate;
				dbEntity.UpdatedBy = entity.UpdatedBy;
				dbEntity.CreatedBy = entity.CreatedBy;
				dbEntity.CreatedDate = entity.CreatedDate;
				dbEntity.GuidUserPayment = entity.GuidUserPayment;
				dbEntity.GuidCompanyAdd = entity.GuidCompanyAdd;
				dbEntity.GuidCompanyCharge = entity.GuidCompanyCharge;
				dbEntity.GuidUserCharge = entity.GuidUserCharge;
				dbEntity.GuidUserAdd = entity.GuidUserAdd;
				dbEntity.GuidMoneyMovementType = entity.GuidMoneyMovementType;
				dbEntity.Bytes = entity.Bytes;

                // The new entity is added to this context before it is handed to the base Create
                // together with the entity name and application key.
                context.secMoneyMovements.Add(dbEntity);
                this.Create(dbEntity, context, "secMoneyMovement", base.AppNameKey, contextRequest);

                // The caller's object is returned, not the one added to the context.
                return entity;
            }
        }

        /// <summary>
        /// Uses the current context's user and company for every item.
        /// </summary>
        public void Create(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = (Context.CurrentContext).User;
            contextRequest.Company = (Context.CurrentContext).Company;
            this.Create(entities, contextRequest);
        }

        /// <summary>
        /// Creates the records one at a time, each in its own context. An exception from one item
        /// stops the loop for the items after it.
        /// </summary>
        public void Create(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities, ContextRequest contextRequest)
        {
            foreach (var entity in entities)
            {
                this.Create(entity, contextRequest);
            }
        }

        /// <summary>
        /// "cu" matches neither "c" nor "u", so this takes the insert-or-update path.
        /// </summary>
        public void CreateOrUpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities, ContextRequest contextRequest)
        {

            this.CreateOrUpdateBulk(entities, "cu", contextRequest);

        }

        /// <summary>
        /// actionKey "c" means bulk insert, "u" means bulk update, and any other value means bulk
        /// insert-or-update. The entities are prepared in place before the bulk call.
        /// </summary>
        void CreateOrUpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities, string actionKey, ContextRequest contextRequest)
        {
            // An empty list does nothing, not even opening a context.
            if (entities.Count() > 0)
            {
                foreach (var entity in entities)
                {
                    // New keys are assigned before the bulk call, so inserted rows never carry an
                    // empty key.
                    if (entity.GuidMovement == Guid.Empty) entity.GuidMovement = Core.Utilities.UUID.NewSequential();

                    // Skipped entirely when restrictions are prevented, so no audit fields are
                    // touched then.
                    if (preventSecurityRestrictions == false)
                    {
                        // Update-only runs leave CreatedDate and CreatedBy as they are on the
                        // objects.
                        if (actionKey != "u")
                        {
                            if (!entity.CreatedDate.HasValue) entity.CreatedDate = DateTime.Now.ToUniversalTime();
                            if (contextRequest.User != null)
                                entity.CreatedBy = contextRequest.User.GuidUser;
                        }


                        if (!entity.UpdatedDate.HasValue) entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                        if (contextRequest.User != null)
                            entity.UpdatedBy = contextRequest.User.GuidUser;
                    }

                    // Copies the keys of attached navigation objects into the foreign-key columns.
                    // secUser fills GuidUserCharge, secUser1 fills GuidUserAdd, secCompany fills
                    // GuidCompanyAdd and secCompany1 fills GuidCompanyCharge.
                    if (entity.secMoneyMovementType != null) entity.GuidMoneyMovementType = entity.secMoneyMovementType.GuidMoneyMovementType;
                    if (entity.secUserPayment != null) entity.GuidUserPayment = entity.secUserPayment.GuidUserPayment;
                    if (entity.secUser != null) entity.GuidUserCharge = entity.secUser.GuidUser;
                    if (entity.secUser1 != null) entity.GuidUserAdd = entity.secUser1.GuidUser;
                    if (entity.secCompany != null) entity.GuidCompanyAdd = entity.secCompany.GuidCompany;
                    if (entity.secCompany1 != null) entity.GuidCompanyCharge = entity.secCompany1.GuidCompany;
                }

                // The bulk operation runs on the context field set up in the constructor. On the
                // shared Instance, every caller therefore goes through the same context.
                using(new EFContext())
                {
                    // Which bulk extension runs depends only on actionKey.
                    if (actionKey == "c")
                    {
                        this.context.BulkInsert(entities);
                    }
                    else if (actionKey == "u")
                    {
                        this.context.BulkUpdate(entities);
                    }
                    else
                    {
                        this.context.BulkInsertOrUpdate(entities);
                    }
                }
            }
        }

        /// <summary>
        /// Insert only. Rows whose keys already exist are not updated through this path.
        /// </summary>
        public void CreateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities, ContextRequest contextRequest)
        {

            this.CreateOrUpdateBulk(entities, "c", contextRequest);

        }

        /// <summary>
        /// Without a request, UpdatedBy is not changed; only UpdatedDate is refreshed.
        /// </summary>
        public void UpdateAgile(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement item, params string[] fields)
        {
            this.UpdateAgile(item, null, fields);
        }

        /// <summary>
        /// Saves only the named fields through the base UpdateAgile. It always refreshes
        /// UpdatedDate, and sets UpdatedBy when the caller's request has a user.
        /// </summary>
        public void UpdateAgile(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement item, ContextRequest contextRequest, params string[] fields)
        {
            // The base receives the result of BuildContextRequestCopySafe, or null, rather than
            // the caller's request object.
            ContextRequest context = null;
            if (contextRequest != null)
            {
                context = Context.BuildContextRequestCopySafe(contextRequest);
            }

            using(EFContext dbcontext = new EFContext())
            {
                // UpdatedDate is always set to the current UTC time here, even when the item
                // already has a value, unlike Create.
                item.UpdatedDate = DateTime.Now.ToUniversalTime();
                // The property list is extended only when it already has entries, so an empty or
                // missing list is passed on as it is.
                if (context != null && (context.CustomQuery?.SpecificProperties?.Count() > 0 && !context.CustomQuery.SpecificProperties.Contains(secMoneyMovement.PropertyNames.UpdatedDate)))
                    context.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.UpdatedDate);

                // The user comes from the original request, because the copy is null when no
                // request was given.
                if (contextRequest?.User != null)
                {
                    item.UpdatedBy = contextRequest.User.GuidUser;

                    if (context != null && (context.CustomQuery?.SpecificProperties?.Count() > 0 && !context.CustomQuery.SpecificProperties.Contains(secMoneyMovement.PropertyNames.UpdatedBy)))
                        context.CustomQuery.SpecificProperties.Add(secMoneyMovement.PropertyNames.UpdatedBy);
                }

                this.UpdateAgile(item, dbcontext, context, fields.ToList());
            }
        }

        /// <summary>
        /// Puts the field names into a new request that has no user, so UpdatedBy is not stamped by
        /// UpdateBulk.
        /// </summary>
        public void UpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> items, params string[] fields)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new Core.My.CustomQuery();
            foreach (var field in fields)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }
            this.UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// Deletes by key alone. Each entity is replaced by a stub that holds only GuidMovement,
        /// and all deletions are saved in one call. The contextRequest argument is not used.
        /// </summary>
        public void DeleteBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities, ContextRequest contextRequest = null)
        {
            using (EFContext dbContext = new EFContext())
            {
                foreach (var entity in entities)
                {
                    // Each key may appear only once in the list, because one context cannot track
                    // two entities with the same key.
                    secMoneyMovement item = new secMoneyMovement() { GuidMovement = entity.GuidMovement };
                    dbContext.Entry<secMoneyMovement>(item).State = EntityState.Deleted;
                }

                // A count different from the list size is logged rather than thrown. For 5
                // requested and 3 removed, the log reads "Has been changed 3 items but the
                // expected value is: 5".
                int number = dbContext.SaveChanges();
                if (number != entities.Count)
                    Core.My.EventLog.Error(("Has been changed " + number.ToString() + " items but the expected value is: " + entities.Count.ToString()));
            }

        }

        /// <summary>
        /// contextRequest must not be null when restrictions are enforced, because its User is read
        /// for every item.
        /// </summary>
        public void UpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> items, ContextRequest contextRequest)
        {
            // An empty list does nothing.
            if (items.Count() > 0)
            {
                foreach (var item in items)
                {
                    // UpdatedDate is filled only when missing here, unlike UpdateAgile, which
                    // always replaces it.
                    if (preventSecurityRestrictions == false)
                    {
                        if (!item.UpdatedDate.HasValue) item.UpdatedDate = DateTime.Now.ToUniversalTime();
                        if (contextRequest.User != null)
                            item.UpdatedBy = contextRequest.User.GuidUser;
                    }

                    // Same navigation-to-foreign-key mapping as in CreateOrUpdateBulk, so attached
                    // objects override the Guid columns.
                    if (item.secMoneyMovementType != null) item.GuidMoneyMovementType = item.secMoneyMovementType.GuidMoneyMovementType;
                    if (item.secUserPayment != null) item.GuidUserPayment = item.secUserPayment.GuidUserPayment;
                    if (item.secUser != null) item.GuidUserCharge = item.secUser.GuidUser;
                    if (item.secUser1 != null) item.GuidUserAdd = item.secUser1.GuidUser;
                    if (item.secCompany != null) item.GuidCompanyAdd = item.secCompany.GuidCompany;
                    if (item.secCompany1 != null) item.GuidCompanyCharge = item.secCompany1.GuidCompany;

                }

                // The bulk update runs in a fresh context that is disposed right after the call.
                using(EFContext context = new EFContext())
                {
                    context.BulkUpdate(items);

                }
            }
        }

        /// <summary>
        /// Runs the update as the current context's user and company.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement Update(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = (Context.CurrentContext).User;
            contextRequest.Company = (Context.CurrentContext).Company;
            return this.Update(entity, contextRequest);
        }

        /// <summary>
        /// Updates an existing row. The stored entity is loaded, the caller's scalar values are
        /// copied onto it, the audit fields are refreshed, the creation audit and Bytes are
        /// protected, and the changes are saved.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement Update(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // A null request falls back to the current context's user and company.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = (Context.CurrentContext).User;
                contextRequest.Company = (Context.CurrentContext).Company;
            }

            using(EFContext context = new EFContext())
            {
                ContextRequest contextClon = contextRequest.CopySafe();
                contextClon.CustomQuery.IncludeDeleted = true;
                contextClon.CustomQuery.IncludeAllCompanies = true;
                contextClon.PreventInterceptors = true;
                secMoneyMovementsBR brSecurity = new secMoneyMovementsBR(true);

#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
                // The row must already exist. If it does not, dbentity is null and context.Entry
                // throws on the next line.
                secMoneyMovement dbentity = (from p in context.secMoneyMovements where p.GuidMovement.Equals(entity.GuidMovement) select p).FirstOrDefault();
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast

                // SetValues copies every matching scalar value from the caller's object onto the
                // tracked row. The lines after it then override what must not come from the
                // caller.
                context.Entry(dbentity).CurrentValues.SetValues(entity);
                // UpdatedDate always becomes the current UTC time, whatever the caller sent.
                dbentity.UpdatedDate = System.DateTime.Now.ToUniversalTime();

                if (contextRequest.User != null)
                {
                    dbentity.UpdatedBy = (contextRequest.User.GuidUser);
                }

                // For UI edit or create, or the "updateRel" action, a related user that does not
                // exist yet is created through the integration layer, and the key on the caller's
                // navigation object is replaced with the one returned. The same pattern follows
                // for secUser1, secCompany and secCompany1.
                if (entity.secUser != null)
                {
                    // Outside those UI actions, related records are never created here.
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        // Get user set to avoid duplicate register
                        if ( secUsersBR.Instance.GetCount( p => p.GuidUser == entity.secUser.GuidUser, contextRequest) == 0 )
                        {

                            entity.secUser.GuidUser = (Guid) Apps.Integration.SureCreateIntegratedItem(entity.secUser.GuidUser, "secUser", "secUsers", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest);
                        }
                    }
                    
                }

                if (entity.secUser1 != null)
                {
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        // Get user set to avoid duplicate register
                        if ( secUsersBR.Instance.GetCount( p => p.GuidUser == entity.secUser1.GuidUser, contextRequest) == 0 )
                        {

                            entity.secUser1.GuidUser = (Guid) Apps.Integration.SureCreateIntegratedItem(entity.secUser1.GuidUser, "secUser", "secUsers", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest);
                        }
                    }
                    
                }

                if (entity.secCompany != null)
                {
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        // Get company set to avoid duplicate register
                        if ( secCompaniesBR.Instance.GetCount( p => p.GuidCompany == entity.secCompany.GuidCompany, contextRequest) == 0 )
                        {

                            entity.secCompany.GuidCompany = (Guid) Apps.Integration.SureCreateIntegratedItem(entity.secCompany.GuidCompany, "secCompany", "secCompanies", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest);
                        }
                    }
                    
                }

                if (entity.secCompany1 != null)
                {
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        // Get company set to avoid duplicate register
                        if ( secCompaniesBR.Instance.GetCount( p => p.GuidCompany == entity.secCompany1.GuidCompany, contextRequest) == 0 )
                        {

                            entity.secCompany1.GuidCompany = (Guid) Apps.Integration.SureCreateIntegratedItem(entity.secCompany1.GuidCompany, "secCompany", "secCompanies", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest);
                        }
                    }
                    
                }

		        // These flags have to be set after SetValues and before SaveChanges. CreatedDate,
		        // CreatedBy and Bytes then keep their stored values even when the caller sent
		        // different ones.
		        context.Entry(dbentity).Property(x => x.CreatedDate).IsModified = false;
		        context.Entry(dbentity).Property(x => x.CreatedBy).IsModified = false;
		        context.Entry(dbentity).Property(x => x.Bytes).IsModified = false;
				// The caller's object is returned, so its UpdatedDate is not the value just saved.
				context.SaveChanges();
				return entity;
			}
        }

        /// <summary>
        /// Save always inserts through Create and never updates an existing row.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement Save(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity)
        {
            return this.Create(entity);
        }

        /// <summary>
        /// Returns the size of the input list, not a count confirmed by the database.
        /// </summary>
        public int Save(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities)
        {
            this.Create(entities);
            return entities.Count;
        }

        /// <summary>
        /// Deletes with a null request by wrapping the entity in a one-item list.
        /// </summary>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity)
        {
            this.Delete(entity, null);
        }

        /// <summary>
        /// The list path catches and logs exceptions, so a failed single delete does not throw to
        /// the caller.
        /// </summary>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities = new List<secMoneyMovement>();
            entities.Add(entity);
            this.Delete(entities, contextRequest);
        }

        /// <summary>
        /// Loads the records matching the query, with the guids passed as extra query parameters,
        /// and deletes them one by one.
        /// </summary>
        public void Delete(String query, Guid[] guids, ContextRequest contextRequest)
        {
            secMoneyMovementsBR br = new secMoneyMovementsBR();
            // A new instance with default settings runs the lookup. With a null request and
            // restrictions enforced, it needs a current user and company or it throws.
            List<secMoneyMovement> entities = br.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(entities, contextRequest);
        }

        /// <summary>
        /// Deletes the object as given. It is attached to a fresh context in Deleted state and
        /// saved immediately, so only its key has to be correct.
        /// </summary>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement entity, SOLLAVO.Core.My.ContextRequest contextRequest, SOLLAVO.Core.BR.BusinessRulesEventArgs<secMoneyMovement> args = null)
        {
            using (EFContext context = new EFContext())
            {
                // When partial propagation is allowed, the shared args point at the item currently
                // being deleted.
                if (args == null ||  args.PreventPartialPropagate == false)
                {
                    if (args != null)
                        args.Item = entity;
                    
                }

                // Setting the state attaches the caller's object to this new context; it does not
                // need to have been loaded from it.
                context.Entry(entity).State = EntityState.Deleted;

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes each entity in its own context. Exceptions are logged and the loop goes on, so
        /// the caller cannot tell which items failed.
        /// </summary>
        public void Delete(List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement> entities, SOLLAVO.Core.My.ContextRequest contextRequest = null)
        {
            // The shared args carry the whole list. Item is preset only for a one-element list,
            // and the single delete may overwrite it per item.
            BusinessRulesEventArgs<secMoneyMovement> args = new BusinessRulesEventArgs<secMoneyMovement>()
            {
                ContextRequest = contextRequest,
                Item = entities.Count == 1 ? entities[0] : null,
                Items = entities
            };
            
            // Each item is saved separately, so items deleted before a failure stay deleted.
            foreach (var item in entities)
            {
                try
                {
                    this.Delete(item, contextRequest, args);
                }
                catch (Exception ex)
                {
                    Core.My.EventLog.Error(ex);
                }
            }

        }

        /// <summary>
        /// Uses the current context's user and company for the request.
        /// </summary>
        public int GetCount(System.Linq.Expressions.Expression<Func<secMoneyMovement, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = (Context.CurrentContext).User;
            contextRequest.Company = (Context.CurrentContext).Company;
            return this.GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Counts directly on the table through LinqKit's AsExpandable, with no projection,
        /// includes or specific filter. A null predicate counts every row.
        /// </summary>
        public int GetCount(System.Linq.Expressions.Expression<Func<secMoneyMovement, bool>> predicate, ContextRequest contextRequest)
        {
            using(EFContext context = new EFContext())
            {
                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<secMoneyMovement>();
                }
                // AsExpandable lets LinqKit expand predicates built with PredicateBuilder before
                // Entity Framework translates the query.
                return context.secMoneyMovements.AsQueryable<secMoneyMovement>().AsExpandable().Where<secMoneyMovement>(predicate).Count<secMoneyMovement>();
            }
        }

        /// <summary>
        /// A null use mode is passed on.
        /// </summary>
        public int GetCount(String predicate, ContextRequest contextRequest)
        {
            return this.GetCount(predicate, null, contextRequest);
        }

        /// <summary>
        /// Uses the current context's user and company for the string count.
        /// </summary>
        public int GetCount(String predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = (Context.CurrentContext).User;
            contextRequest.Company = (Context.CurrentContext).Company;
            return this.GetCount(predicate, contextRequest);
        }

        public int GetCount(String predicate, String usemode)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = (Context.CurrentContext).User;
            contextRequest.Company = (Context.CurrentContext).Company;
            return this.GetCount(predicate, usemode, contextRequest);
        }

        /// <summary>
        /// Counts through the base with the string filter, the use mode and the ChargeOrPayment
        /// virtual field, in a context disposed after the call.
        /// </summary>
        public int GetCount(String predicate, String usemode, ContextRequest contextRequest)
        {
            using(EFContext context = new EFContext())
            {
                // Same virtual field name as the string core GetBy, so filters that mention it are
                // handled the same way when counting.
                string virtualFieldName = "ChargeOrPayment";
                List<string> ignoreFields = new List<string>();
                string queryString = null;
                bool disableCache = false;
                string specificFilter = null;

                string specificUpdateFilter = null;
                string specificUpdateFilter2 = null; return this.GetCount(context, predicate, usemode, contextRequest, ignoreFields, queryString, specificUpdateFilter, disableCache, specificFilter, specificUpdateFilter2, virtualFieldName);
            }
        }

        /// <summary>
        /// Counts every row through the expression overload, with the current context's user and
        /// company.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }

        /// <summary>
        /// Reassigns or creates relations for every record matched by the query and ids. The module
        /// to use is read from the "area" route or query value.
        /// </summary>
        public void UpdateAssociation(String relation, String relationValue, String query, Guid[] ids, ContextRequest contextRequest)
        {
            // The ids are passed as extra query parameters, with default paging and ordering.
            List<secMoneyMovement> entities = GetBy(query, null, null, null, null, null, contextRequest, ids);

        // The module lookup must succeed before the dotted branch can use module.ModuleNamespace.
        Core.Security.BusinessObjects.secModule module = Core.Cache.Caching.SystemObjects.GetModuleByKey(Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (var entity in entities)
            {
                // An empty relationValue leaves relationIdValue null. A non-empty value that is
                // not a Guid throws here for each entity.
                Guid? relationIdValue = null;
                if (!string.IsNullOrEmpty(relationValue))
                    relationIdValue = Guid.Parse(relationValue);

                // The dotted form creates a link record instead of changing the entity itself.
                if (relation.Contains("."))
                {
                    // secUser.GuidUser|GuidUser
                    var data = relation.Split(char.Parse("|"));
                    // For "secUser.GuidUser|GuidUser", data is {"secUser.GuidUser", "GuidUser"},
                    // relParts is {"secUser", "GuidUser"}, and relationProperty is "GuidUser".
                    var relParts = data[0].Split(char.Parse("."));
                    var objectRelationName = relParts[0];
                    var objectRelationProperty = relParts[1];

                    var relationProperty = data[1];
                    // The related type comes from the entity's property named before the dot, and
                    // a new instance of it is built by reflection.
                    var entityType = Entities.Utils.GetTypeFromList(entity.GetType().GetProperty(objectRelationName));

                    var classIntance = Activator.CreateInstance(entityType);
                    var propertyInfo = classIntance.GetType().GetProperty(objectRelationProperty);
                    var attribute = entityType.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>();

                    var propertyInfoRel = classIntance.GetType().GetProperty(relationProperty);
                    // Nothing is created unless both named properties exist on the related type
                    // and it carries EntityInfoAttribute.
                    if (propertyInfo != null && attribute != null && propertyInfoRel != null)
                    {
                        var entityAttribute = entity.GetType().GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>();
                        
                        // The entity's own key is read by reflection through the key name from its
                        // EntityInfoAttribute, then written to the property named after the dot.
                        var id = entity.GetType().GetProperty(entityAttribute.PropertyKeyName).GetValue(entity);

                        if (id != null)
                        {
                            propertyInfo.SetValue(classIntance, id);
                        }

                        // relationValue must be a valid Guid in this branch; an empty value throws
                        // here.
                        propertyInfoRel.SetValue(classIntance, Guid.Parse(relationValue));
                        // EntityName and EntitySetName are read as static fields of the related
                        // type and passed to the integration call.
                        var entityName = classIntance.GetType().GetField("EntityName").GetValue(null);
                        var entitySetName = classIntance.GetType().GetField("EntitySetName").GetValue(null);
                        Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, classIntance, contextRequest);
                    }

                }
                else
                {
                    // The plain form sets or clears a single navigation property by name. A name
                    // that does not exist makes propInfo null and throws on the next line.
                    var propInfo = entity.GetType().GetProperty(relation);
                    var attribute = propInfo.PropertyType.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>();

                    if (attribute != null)
                    {
                        var classIntance = Activator.CreateInstance(propInfo.PropertyType);
                        // A value builds a stub related object that holds only its key; an empty
                        // value sets the navigation to null.
                        if (relationIdValue.HasValue)
                        {
                            propInfo.PropertyType.GetProperty(attribute.PropertyKeyName).SetValue(classIntance, relationIdValue);
                            entity.GetType().GetProperty(relation).SetValue(entity, classIntance);
                        }
                        else
                        {
                            entity.GetType().GetProperty(relation).SetValue(entity, null);
                        }

                        // Each changed entity is saved through Update with the caller's request.
                        this.Update(entity, contextRequest);
                    }
                }
            }

        }

        #region PaypalPlugin

        /// <summary>
        /// Add a paypal payment credit
        /// </summary>
        internal bool AddPaypalCredit(SOLLAVO.Core.Security.BusinessObjects.secUserPayment userpayment)
        {
            // Returns true only when every step finishes. Any exception, including a payment
            // without an Amount, is swallowed and yields false.
            bool result = false;
            try
            {
                // Looks up the movement type by its name key and creates it with a fixed key when
                // it is missing, so later calls find the same type.
                var paypalType = secMoneyMovementTypesBR.Instance.GetBy(p => p.NameKey == "paypalcredit").FirstOrDefault();
                // The lookup uses the one-argument expression GetBy, which needs a current user
                // and company unless restrictions are prevented.
                if (paypalType == null)
                {
                    paypalType = new SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType();
                    paypalType.GuidMoneyMovementType = new Guid("55C137E1-B9D5-46EE-8257-8BFCEA4E8393");
                    paypalType.Name = "Buy credit by paypal";
                    paypalType.NameKey = "paypalcredit";
                    paypalType = secMoneyMovementTypesBR.Instance.Create(paypalType);
                }

                // The movement is built from the payment's amount, comments and date, with the
                // paypal type attached.
                var moneyMovement = new SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement();
                // Amount.Value throws when the payment has no amount; the catch below turns that
                // into false.
                moneyMovement.Amount = userpayment.Amount.Value;
                moneyMovement.Comments = userpayment.Comments;
                // When the payment has no creation date, local time is used rather than UTC.
                moneyMovement.DateMovement = userpayment.CreatedDate.HasValue ? userpayment.CreatedDate.Value : DateTime.Now;
                moneyMovement.secMoneyMovementType = paypalType;
                // The current user is attached as secUser1, the same navigation that
                // GetTotalCredit sums as credit.
                moneyMovement.secUser1 = Core.My.Context.CurrentContext.User;
                moneyMovement = this.Create(moneyMovement);

                result = true;
            }

            catch (Exception)
            {
                // Any failure is reported only through the return value.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Computes a user's balance as the total amount where the user is secUser1 minus the total
        /// where the user is secUser. Credits of 100 and 50 with a debit of 30 give 120.
        /// </summary>
        public decimal GetTotalCredit(SOLLAVO.Core.Security.BusinessObjects.secUser secUser)
        {
            // Both lists are loaded in full through the one-argument expression GetBy and summed
            // in memory.
            var creditList = this.GetBy(p => p.secUser1.GuidUser == secUser.GuidUser);
            var debitList = this.GetBy(p => p.secUser.GuidUser == secUser.GuidUser);
            // Sum over an empty list is 0, so a user with no movements gets 0.
            return creditList.Sum(p => p.Amount) - debitList.Sum(p => p.Amount);
        }

        #endregion
    }
}
