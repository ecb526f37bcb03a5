/*
 * Business rules for MyAccountEdit records, built on BRBase<MyAccountEdit>. Most reads pass
 * through GetBy overloads that fill a ContextRequest (user, company, paging, order, filter text)
 * and end either in the base class's expression query or in the string-based GetBy, which parses
 * the filter and calls QueryBuild to set the projected fields. Create and the bulk methods give
 * each entity a new sequential Guid when its UserId is empty; the bulk methods then hand the whole
 * list to EFCore.BulkExtensions through one EFContext. Several overloads take the current user and
 * company from SOLLAVO.Core.My.Context.CurrentContext unless the instance was built with
 * preventSecurity set to true. Instance returns one shared object created on first use, while
 * NewInstance and the constructors return new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using LinqKit;
using Microsoft.EntityFrameworkCore;
using System.Reflection;
using EFCore.BulkExtensions;

using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security;
using static SOLLAVO.Core.Cache.Caching;

using SOLLAVO.Core.BR;

using SOLLAVO.Core.Linq;
using SOLLAVO.Core.Data;

using SOLLAVO.Core.Utilities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using static SOLLAVO.Core.Linq.Dynamic;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Entity-specific rules for MyAccountEdit; both constructors set AppNameKey and EntityKey,
    /// which the base class reads to identify the app and entity.
    /// </summary>
    public class MyAccountEditsBR : BRBase<MyAccountEdit>
    {

        /// <summary>
        /// Base-class hooks overridden with empty bodies, so the getting, counting, taken and
        /// summary steps add nothing for this entity.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<MyAccountEdit> e) { }
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<MyAccountEdit> e) { }
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<MyAccountEdit> e) { }

        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<MyAccountEdit> e) { }



        /// <summary>
        /// Per-instance EFContext, created in the constructors and set to null on the cancel paths.
        /// The query methods below open their own EFContext in a using block instead of this one.
        /// </summary>
        private EFContext context = null;

        #region Constructor

        public MyAccountEditsBR()
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "MyAccountEdit";
     
            context = new EFContext();
        }

        /// <summary>
        /// Passing true sets preventSecurityRestrictions. The GetBy overloads then skip copying the
        /// current user and company into the request, and they also skip the exception thrown when
        /// those are missing.
        /// </summary>
        public MyAccountEditsBR(bool preventSecurity)
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "MyAccountEdit";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }

     

        public static MyAccountEditsBR NewInstance()
        {
            return new MyAccountEditsBR();
        }

        /// <summary>
        /// Backing field for Instance, filled on the first read and reused after that, so every
        /// caller of Instance shares one object and its context field.
        /// </summary>
        private static MyAccountEditsBR singlenton = null;
        public static MyAccountEditsBR Instance
        {
            get
            {
                if (singlenton == null) singlenton = new MyAccountEditsBR();
                return singlenton;
            }
        }
        #endregion

        public bool PreventAuditTrail { get; set; }
        #region Read
        /// <summary>
        /// Uses the always-true predicate p =&gt; true, routed through the overload that copies the
        /// current user and company unless security is prevented.
        /// </summary>
        public List<MyAccountEdit> GetAll()
        {
            return GetBy(p => true);
        }
        public List<MyAccountEdit> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// Loads relations by default: same as GetByKey(userId, true).
        /// </summary>
        public MyAccountEdit GetByKey(System.Guid userId)
        {
            return GetByKey(userId, true);
        }
        /// <summary>
        /// Builds a dynamic-filter string for the key. loadIncludes true goes straight to the core
        /// string GetBy with empty includes; false goes through GetBy(string, ContextRequest),
        /// which first applies the user and company checks.
        /// </summary>
        public MyAccountEdit GetByKey(System.Guid userId, bool loadIncludes)
        {
            Expression<Func<MyAccountEdit, bool>> predicate = PredicateBuilder.True<MyAccountEdit>();
            // For example, a key of 11111111-2222-3333-4444-555555555555 gives the text UserId =
            // Guid("11111111-2222-3333-4444-555555555555"), because Guid.ToString() uses the
            // hyphenated format.
            string strPredicate = "UserId = Guid(\"" + userId.ToString() + "\")";
            Expression<Func<MyAccountEdit, bool>> lambda = null;

            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strPredicate;
            return GetBy(strPredicate, loadIncludes, cr).FirstOrDefault();
        }

        /// <summary>
        /// loadRelations false takes the security-checking GetBy(string, ContextRequest), which
        /// also copies strWhere into FilterExpressionString; true calls the core string GetBy
        /// directly with empty includes.
        /// </summary>
        public List<MyAccountEdit> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {

            if (!loadRelations) return GetBy(strWhere, contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");

        }
        /// <summary>
        /// Same routing as the overload above, but with a new empty ContextRequest.
        /// </summary>
        public List<MyAccountEdit> GetBy(string strWhere, bool loadRelations)
        {

            if (!loadRelations) return GetBy(strWhere, new ContextRequest());
            else
                return GetBy(strWhere, new ContextRequest(), "");

        }

        /// <summary>
        /// Unlike the other key lookups, this one filters with the compiled lambda p.UserId ==
        /// userId, not the string. It goes through the overload that attaches the current user and
        /// company.
        /// </summary>
        public MyAccountEdit GetByKey(System.Guid userId, params Expression<Func<MyAccountEdit, object>>[] includes)
        {
            string strPredicate = "UserId = Guid(\"" + userId.ToString() + "\")";
            Expression<Func<MyAccountEdit, bool>> lambda = p => p.UserId == userId;
            return GetBy(lambda, includes).FirstOrDefault();
        }

        /// <summary>
        /// includes is a comma-separated list of navigation names, split later by the core string
        /// GetBy.
        /// </summary>
        public MyAccountEdit GetByKey(System.Guid userId, string includes)
        {
            #region CustomQuery
            string strPredicate = "UserId = Guid(\"" + userId.ToString() + "\")";
            #endregion

            

            return GetBy(strPredicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// Passes a null request, so the next overload builds one marked IsByKey.
        /// </summary>
        public MyAccountEdit GetByKey(System.Guid userId, string usemode, string includes)
        {
            return GetByKey(userId, usemode, null, includes);
        }
        /// <summary>
        /// IsByKey, the filter string and usemode are set only on a request created here; a request
        /// passed in by the caller is used as it is, and usemode is then ignored.
        /// </summary>
        public MyAccountEdit GetByKey(System.Guid userId, string usemode, ContextRequest context, string includes)
        {
            string strPredicate = "UserId = Guid(\"" + userId.ToString() + "\")";

            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = strPredicate;
                context.UseMode = usemode;
            }
            return GetBy(strPredicate, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Paging only, with no order-by and no sort direction.
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, int? pageSize, int? page)
        {
            return GetBy(predicate, pageSize, page, null, null);
        }

        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Each include expression becomes a name through IncludeToString, and the names are joined
        /// with commas; two includes give "A,B", and a null array gives an empty string.
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, ContextRequest contextRequest, params Expression<Func<MyAccountEdit, object>>[] includes)
        {
            StringBuilder incl = new StringBuilder();

            if (includes != null)
            {
                foreach (Expression<Func<MyAccountEdit, object>> exIncludes in includes)
                {
                    if (incl.Length > 0) incl.Append(",");
                    incl.Append(SOLLAVO.Core.Linq.Utils.IncludeToString<MyAccountEdit>(exIncludes));
                }
            }

            return GetBy(predicate, contextRequest, incl.ToString());
        }

        /// <summary>
        /// Starts from a new request with an empty filter string and no user or company set.
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, string includes)
        {

            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, cr, includes);
        }
        /// <summary>
        /// Copies the current user and company unless preventSecurityRestrictions is set, then
        /// converts the include expressions through the overload above.
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, params Expression<Func<MyAccountEdit, object>>[] includes)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }

            cr.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, cr, includes);
        }

        public bool DisableCache { get; set; }

        /// <summary>
        /// Core of the expression-based reads. It opens an EFContext for this call only, turns a
        /// null predicate into always-true, and passes empty or null values for the extra-filter,
        /// key and security arguments of base.GetBy.
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            using (EFContext ef = new EFContext())
            {
                string extraPredicate = "";
                List<string> keys = new List<string>();
                if (predicate == null) predicate = PredicateBuilder.True<MyAccountEdit>();
                string predicateString = null;
                Expression<Func<MyAccountEdit, bool>> predicateExpression = null;
                bool linqPredicateParsed = false;
                string extraFilters = null;
                Expression<Func<MyAccountEdit, bool>> securityPredicate = null;

                return base.GetBy(ef, predicate, contextRequest, includes, extraPredicate, keys, extraFilters, predicateString, linqPredicateParsed, predicateExpression, securityPredicate);
                
            }
        }

        /// <summary>
        /// Core of the string-based reads. The text may be "linq|freetext": the part after the pipe
        /// becomes the "ft" filter part and FreeText, and the part before is parsed by
        /// Filter.ProcessText. Without a pipe, the whole text goes to ProcessText. QueryBuild then
        /// sets the projection for method "getby".
        /// </summary>
        public List<MyAccountEdit> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            using (EFContext ef = new EFContext(contextRequest))
            {
                BusinessRulesEventArgs<MyAccountEdit> e = null;

                Filter filter = new Filter();
                // Only the segments before and after the first pipe are read. For example,
                // "UserName = \"x\"|ann" gives the LINQ part UserName = "x" and the free text ann;
                // with "a|b|c", the segment c is dropped.
                if (predicateString.Contains("|"))
                {
                    string specificFilter = GetSpecificFilter(predicateString, contextRequest);
                    if (!string.IsNullOrEmpty(specificFilter))
                        filter.SetFilterPart("ft", specificFilter);
                    // contextRequest must not be null here, and QueryBuild needs its CustomQuery
                    // to be set as well.
                    contextRequest.FreeText = predicateString.Split(char.Parse("|"))[1];
                    string simpleLinq = predicateString.Split(char.Parse("|"))[0];
                    if (!string.IsNullOrEmpty(simpleLinq))
                    {
                        filter.ProcessText(simpleLinq);
                    }
                }
                else
                {
                    filter.ProcessText(predicateString);
                }

                var includesList = new List<string>();
                // A null or empty includes value leaves the list empty, so QueryBuild adds no
                // include projections.
                if (!string.IsNullOrEmpty(includes))
                {
                    includesList = includes.Split(char.Parse(",")).ToList();
                }
                List<MyAccountEdit> items = new List<MyAccountEdit>();
                QueryBuild(predicateString, filter, ef, contextRequest, "getby", includesList);
                 
                #region Event
                if (e != null)
                {
                    contextRequest = e.ContextRequest;
                }

                #region Cancel
                if (e != null)
                {
                    if (e.Cancel)
                    {
                        context = null;
                        return e.Items;
                    }
                    if (!String.IsNullOrEmpty(e.StringIncludes)) includes = e.StringIncludes;
                }
                #endregion

                if (items == null) items = new List<MyAccountEdit>();



                if (e != null)
                {
                    e.Items = items;
                }
                #endregion

                // Replacing CustomQuery discards the selected fields, specific properties, order
                // and paging that the caller and QueryBuild put on the shared request.
                contextRequest.CustomQuery = new CustomQuery();
                if(e != null)
                {
                    items = e.Items;
                }
                return items;
            }
        }


        /// <summary>
        /// Runs an aggregate named by function through the base GetSummaryOperation. fields must
        /// not be null, because it is split on commas: "A,B" becomes ["A", "B"].
        /// </summary>
        public MyAccountEdit GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext ef = new EFContext(contextRequest))
            {
                string extraPredicate = "";
                List<string> keys = new List<string>();
                string predicateString = null;
                string predicateExpression = null;
                bool linqPredicateParsed = false;

                string extraFilters = null;
                string securityPredicate = null;


                return GetSummaryOperation(ef, new MyAccountEdit(), function, filterString, usemode, extraFilters, predicateString, linqPredicateParsed, predicateExpression, securityPredicate, extraPredicate, contextRequest, fields.Split(char.Parse(",")).ToArray());
            }
        }


        /// <summary>
        /// Prepares the projection on contextRequest.CustomQuery. It picks default properties when
        /// none are named; for "getby" and "sum" it makes sure the key and the root of the order-by
        /// path are present; it turns properties into SelectedFields; and it adds the remaining
        /// includes as aliased fields.
        /// </summary>
        protected override void QueryBuild(string predicate, Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {

            // Applies only when the caller named no properties; then these six become the
            // projected columns.
            if(contextRequest.CustomQuery.SpecificProperties.Count == 0) {
                contextRequest.CustomQuery.SpecificProperties.Add(MyAccountEdit.PropertyNames.FirstName);
                contextRequest.CustomQuery.SpecificProperties.Add(MyAccountEdit.PropertyNames.LastName);
                contextRequest.CustomQuery.SpecificProperties.Add(MyAccountEdit.PropertyNames.UserName);
                contextRequest.CustomQuery.SpecificProperties.Add(MyAccountEdit.PropertyNames.Email);
                contextRequest.CustomQuery.SpecificProperties.Add(MyAccountEdit.PropertyNames.Password);
                contextRequest.CustomQuery.SpecificProperties.Add(MyAccountEdit.PropertyNames.Buttons);
            }

            if (method == "getby" || method == "sum")
            {
                // UserId is added at most once, so each projected row carries its key.
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("UserId"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("UserId");
                }

                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    // For a dotted order such as "Company.Name", only the root "Company" is added,
                    // because the order path starts from that projected property.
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
            bool isFromUI = contextRequest.IsFromUI("MyAccountEdits", UIActions.GetForDetails, contextRequest);
            string fs_validPredicate = predicate + filter.GetFilterComplete();

            if (isFromUI || !string.IsNullOrEmpty(predicate))
            {
                
            }

            
            if (method == "sum")
            {
                
            }

            #region Selected Fields
            // Runs only when SelectedFields is still empty. If the caller already set
            // SelectedFields, the specific properties are not added, and includesList is not
            // trimmed.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string propertyName in contextRequest.CustomQuery.SpecificProperties)
                {
                    string propertyNameLinq = propertyName;

                    contextRequest.CustomQuery.SelectedFields.Add(new BR.SelectedField() { Name = propertyName, Linq = propertyNameLinq });
                    if (method == "getby" || method == "sum")
                    {
                        // A name that is already projected as a property is removed from
                        // includesList, so the loop below does not add it a second time.
                        if (includesList.Contains(propertyName)) includesList.Remove(propertyName);
                    }
                }

                
            }

            if (method == "getby" || method == "sum")
            {
                foreach (string includeName in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    // For example, an include "Roles" becomes a field named Roles with the LINQ
                    // text "it.Roles as Roles".
                    contextRequest.CustomQuery.SelectedFields.Add(new BR.SelectedField() { Name = includeName, Linq = "it." + includeName + " as " + includeName });
                }
            }
            #endregion

            BusinessRulesEventArgs<MyAccountEdit> e = null;

            if (!contextRequest.PreventInterceptors)
            {
            }


            if (e != null)
            {
                contextRequest = e.ContextRequest;
            }

        }



        /// <summary>
        /// loadRelations false and true both end in the same expression core with empty includes;
        /// false just takes one more step through GetBy(predicate, contextRequest).
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {

            if (!loadRelations) return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest, "");

        }

        /// <summary>
        /// Puts the paging and order values into a new CustomQuery; no user or company is set on
        /// this request.
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            return GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }

        /// <summary>
        /// Unlike the include overload above, this one also copies CurrentContext itself into the
        /// request when security is not prevented.
        /// </summary>
        public List<MyAccountEdit> GetBy(Expression<Func<MyAccountEdit, bool>> predicate)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                cr.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            cr.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, cr, "");
        }


        /// <summary>
        /// Builds the free-text filter from the text after the first pipe. For "|ann" it returns
        /// FirstName.Contains("ann") OR LastName.Contains("ann") OR UserName.Contains("ann") OR
        /// Email.Contains("ann"). Text with no pipe, or with nothing after the pipe, returns an
        /// empty string.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string filterSpecific = "";

            string freeTextString = string.Empty;
            
            #region Extra FreeText
            if (filter.Contains("|"))
            {
                freeTextString = filter.Split(char.Parse("|"))[1];
            }

            if (!string.IsNullOrEmpty(freeTextString))
            {
                #region preparing tokens, terms and operators
                StringBuilder sb = new StringBuilder();

                // Every double quote in the search text is doubled before the text is placed
                // between the quotes of each Contains call; for example, ab"c becomes ab""c.
                string tokenizedNoStrings = freeTextString.Replace("\"", "\"\"");
                #region Contains OR
                //Processing Or
                StringBuilder enumExpression = new StringBuilder();
                int i = 1;
                enumExpression.Append(string.Format(@"FirstName.Contains(""{0}"")", tokenizedNoStrings));
                enumExpression.Append(" OR ");
                enumExpression.Append(string.Format(@"LastName.Contains(""{0}"")", tokenizedNoStrings));
                enumExpression.Append(" OR ");
                enumExpression.Append(string.Format(@"UserName.Contains(""{0}"")", tokenizedNoStrings));
                enumExpression.Append(" OR ");
                enumExpression.Append(string.Format(@"Email.Contains(""{0}"")", tokenizedNoStrings));
                filterSpecific = enumExpression.ToString();
                #endregion
                #endregion
            }
            #endregion

            return filterSpecific;
        }

        /// <summary>
        /// Passes a null usemode; see the full overload below.
        /// </summary>
        public List<MyAccountEdit> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }
        public List<MyAccountEdit> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }
        /// <summary>
        /// Fills the request for a paged, ordered query. With no orderBy it sorts by UserName;
        /// extraParams is stored as CustomQuery.ExtraParams, which is how the Delete and
        /// UpdateAssociation overloads pass their Guid arrays.
        /// </summary>
        public List<MyAccountEdit> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
#region Order
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "UserName";
            }
#endregion

#region Ordering Direction
            SortDirection order = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))
            {
                // The comparison lowercases the value, so "DESC" or "Desc" sorts descending; "asc"
                // or any other value keeps the order ascending.
                if (orderDir != null && orderDir.ToLower() == "desc") order = SortDirection.Descending;
            }
#endregion
       
            // A null context becomes a new request. An existing UseMode is kept, and usemode fills
            // it only when it is null. Order, direction, page and page size always overwrite the
            // request's values.
            if (context == null) context = new ContextRequest();
            if(context.UseMode == null && usemode != null) context.UseMode = usemode;
            if (context.CustomQuery == null) context.CustomQuery = new CustomQuery();
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = order;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            #region Check Security Rules
            if (!preventSecurityRestrictions)
            {
                // When the caller supplied CurrentContext, the request's user and company are left
                // as they are. Otherwise both are copied from the current context, and the method
                // throws if the context, its company or its user is null.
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
            #endregion

            return GetBy(filter, context);
        }

        /// <summary>
        /// Applies the user and company rule, then records strWhere as FilterExpressionString. A
        /// request passed in must already carry a CustomQuery, because FilterExpressionString is
        /// assigned on it.
        /// </summary>
        public List<MyAccountEdit> GetBy(string strWhere, ContextRequest contextRequest)
        {

            string strPredicateWithoutExtraQuery = strWhere.Replace("*extraFreeText*", "").Replace("()", "");

            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null) contextRequest.CustomQuery = new CustomQuery();
            }

            #region Check Security Rules
            if (!preventSecurityRestrictions)
            {
                // The values are taken from the current context only when the request lacks either
                // one; if the current context lacks either, this throws.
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
            #endregion

            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }
        /// <summary>
        /// No user or company is set on this request, and a null includes value is treated as empty
        /// by the core overload.
        /// </summary>
        public List<MyAccountEdit> GetBy(string strWhere)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, cr, null);
        }

        public List<MyAccountEdit> GetBy(string strWhere, string includes)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, cr, includes);
        }
        #endregion

        #region Create

        /// <summary>
        /// Takes the user and company from the current context and then calls the overload below.
        /// </summary>
        public MyAccountEdit Create(MyAccountEdit entity)
        {
            ContextRequest cr = new ContextRequest();
            cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Create(entity, cr);
        }

        /// <summary>
        /// Gives the entity a key when it has none and returns the entity passed in. The key is
        /// written onto the caller's object, so the caller sees the generated UserId.
        /// </summary>
        public MyAccountEdit Create(MyAccountEdit entity, ContextRequest contextRequest)
        {

            bool includeInvalidations = false;
            bool preventInterceptor = false;
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                preventInterceptor = true;
            }

            
            using (EFContext ef = new EFContext())
            {

 
                MyAccountEdit nEntity = new MyAccountEdit();

                #region Check Security Rules
                if (!preventSecurityRestrictions)
                {
                }
                #endregion

                BusinessRulesEventArgs<MyAccountEdit> e = null;

                if (!preventInterceptor)
                {
                }


                #region Cancel
                if (e != null)
                {
                    if (e.Cancel)
                    {
                        context = null;
                        return e.Item;
                    }
                }
                
                #endregion

                #region Keys
                // Guid.Empty marks an entity that has no key yet; a new sequential Guid from
                // UUID.NewSequential replaces it.
                if (entity.UserId == System.Guid.Empty)
                {
                    entity.UserId = SOLLAVO.Core.Utilities.UUID.NewSequential();
                }
                #endregion

                nEntity.UserId = entity.UserId;



                #region After Create
                context = null;

                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventInterceptor = true;
                }

                if (!preventInterceptor)
                {
                }

                #endregion

                if (e != null && e.Item != null)
                {
                    return e.Item;
                }

                return entity;

            }
        }

        public void Create(List<MyAccountEdit> entities)
        {
            ContextRequest cr = new ContextRequest();
            cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            Create(entities, cr);
        }

        /// <summary>
        /// Each entity goes through the single-entity Create one at a time, with the same request.
        /// </summary>
        public void Create(List<MyAccountEdit> entities, ContextRequest contextRequest)
        {
            foreach (MyAccountEdit entity in entities)
            {
                Create(entity, contextRequest);
            }
        }

        #endregion

        #region Create and Update bulk manually

        /// <summary>
        /// The "cu" action key falls through to BulkInsertOrUpdate below.
        /// </summary>
        public void CreateOrUpdateBulk(List<MyAccountEdit> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }
        /// <summary>
        /// An empty list does nothing and opens no context. Otherwise keys are assigned in place
        /// before the bulk call, so the rows sent already carry their UserId. Action "c" inserts,
        /// "u" updates, and any other key inserts or updates, all through one EFContext.
        /// </summary>
        private void CreateOrUpdateBulk(List<MyAccountEdit> entities, string actionKey, ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                bool includeInvalidations = false;
                bool preventInterceptor = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventInterceptor = true;
                }

                foreach (MyAccountEdit entity in entities)
                {

                    #region Keys
                    if (entity.UserId == System.Guid.Empty)
                    {
                        entity.UserId = SOLLAVO.Core.Utilities.UUID.NewSequential();
                    }
                    #endregion

                    #region Check Security Rules

                    if (!preventSecurityRestrictions)
                    {
                        if (actionKey != "u")
                        {
                        }
                    }
                    #endregion

                }

                using (EFContext ef = new EFContext())
                {
                    if (actionKey == "c")
                        ef.BulkInsert(entities);
                    else if (actionKey == "u")
                        ef.BulkUpdate(entities);
                    else
                        ef.BulkInsertOrUpdate(entities);
                }
            }
        }

        
        /// <summary>
        /// Insert-only bulk path, action key "c".
        /// </summary>
        public void CreateBulk(List<MyAccountEdit> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }
#endregion

#region Update
        /// <summary>
        /// Takes the user and company from the current context and then calls the overload below.
        /// </summary>
        public MyAccountEdit Update(MyAccountEdit entity)
        {
            ContextRequest cr = new ContextRequest();
            cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Update(entity, cr);
        }

        /// <summary>
        /// A null request is replaced by one that carries the current user and company.
        /// </summary>
        public MyAccountEdit Update(MyAccountEdit entity, ContextRequest contextRequest)
        {
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            MyAccountEdit originalEntity = null;
                using (EFContext ef = new EFContext())
                {
                    #region event
                    BusinessRulesEventArgs<MyAccountEdit> e = null;
                    bool preventInterceptor = false;
                    if (contextRequest != null && contextRequest.PreventInterceptors)
                    {
                        preventInterceptor = true;
                    }
                    
                    if (!preventInterceptor)
                    {
                    }


                    #region Cancel
                    if (e != null)
                    {
                        if (e.Cancel)
                        {
                            return e.Item;
                        }
                    }
                    #endregion
                    #endregion event Ends

                    #region Update and save Delta
                    if (originalEntity == null) originalEntity = new MyAccountEdit();
     
                    #region event
                    if (!preventInterceptor)
                    {
                    }
                    

                    

                    #endregion event Ends
                    #endregion Ends
                    return originalEntity;

                }

        }
        #endregion

#region Save
        /// <summary>
        /// Save for a single entity is the same as Create, including the key assignment.
        /// </summary>
        public MyAccountEdit Save(MyAccountEdit entity)
        {
            return Create(entity);
        }

        /// <summary>
        /// Returns the number of entities passed in, after each one has gone through Create.
        /// </summary>
        public int Save(List<MyAccountEdit> entities)
        {
            Create(entities);
            return entities.Count;
        }
#endregion

#region Delete
        /// <summary>
        /// Wraps the entity in a one-element list and deletes it with a null request.
        /// </summary>
        public void Delete(MyAccountEdit entity)
        {
                Delete(entity, null);
        }
        public void Delete(MyAccountEdit entity, ContextRequest contextRequest)
        {
            List<MyAccountEdit> itemsToDelete = new List<MyAccountEdit>();
            itemsToDelete.Add(entity);
            Delete(itemsToDelete, contextRequest);
        }

        /// <summary>
        /// A new MyAccountEditsBR first loads the matching rows, passing guids as ExtraParams and
        /// ordering by the default UserName. That GetBy can throw when security is not prevented
        /// and no user and company are available; the loaded list is then deleted.
        /// </summary>
        public void Delete(string query, System.Guid[] guids, ContextRequest contextRequest)
        {
            MyAccountEditsBR brItems = new MyAccountEditsBR();
            List<MyAccountEdit> itemsToDelete = brItems.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(itemsToDelete, contextRequest);
        }
        /// <summary>
        /// Per-entity step called by the list overload, which passes its shared arguments object as
        /// e.
        /// </summary>
        public void Delete(MyAccountEdit entity, ContextRequest contextRequest, BusinessRulesEventArgs<MyAccountEdit> e = null)
        {
            using (EFContext ef = new EFContext())
            {
                BusinessRulesEventArgs<MyAccountEdit> ne = null;

                List<MyAccountEdit> items = new List<MyAccountEdit>();
                items.Add(entity);

#region Bulk
    
            
                if (e == null || !e.PreventPartialPropagate)
                {
                }
#endregion

#region Cancel
                if (ne != null)
                {
                    if (ne.Cancel)
                    {
                        context = null;
                        return;
                    }
                }
#endregion

                #region event
                if (e == null || !e.PreventPartialPropagate)
                {
                    if (ne == null) ne = new BusinessRulesEventArgs<MyAccountEdit>()
                    {
                        ContextRequest = contextRequest,
                        Item = entity,
                        Items = null
                    };
                }
                #endregion event Ends


               

            }
        }

        /// <summary>
        /// Builds one arguments object for the whole batch. Item is set only when there is exactly
        /// one entity; for example, three entities give a null Item and all three in Items. That
        /// object is then handed to each per-entity Delete.
        /// </summary>
        public void Delete(List<MyAccountEdit> entities, ContextRequest contextRequest = null)
        {

            #region event
            BusinessRulesEventArgs<MyAccountEdit> e = null;
            if (e != null)
            {
                if (e.Cancel)
                {
                    context = null; 
                    return;
                }
            }


            bool transactionCommited = true;
            BusinessRulesEventArgs<MyAccountEdit> arguments = new BusinessRulesEventArgs<MyAccountEdit>();
            if (e != null)
            {
                arguments = e;
            }
            else
            {
                arguments = new BusinessRulesEventArgs<MyAccountEdit>()
                {
                    ContextRequest = contextRequest,
                    Item = entities.Count == 1 ? entities[0] : null,
                    Items = entities
                };

            }
            #endregion event Ends


            foreach (MyAccountEdit entity in entities)
                {
                    // An exception for one entity is logged through EventLog.Error, and the loop
                    // goes on with the remaining entities instead of stopping.
                    try
                    {
                        Delete(entity, contextRequest, arguments);
                    }
                    catch (Exception ex)
                    {
                        SOLLAVO.Core.My.EventLog.Error(ex);
                        transactionCommited = false;
                    }
                }

            #region event
            //Event
            if (e == null) e = new BusinessRulesEventArgs<MyAccountEdit>()
            {
                ContextRequest = contextRequest,
                CountResult = entities.Count,
                Item = null,
                Items = entities
            };
            #endregion event Ends



        }
        #endregion

#region Count
        /// <summary>
        /// Takes the user and company from the current context before calling the overload below.
        /// </summary>
        public int GetCount(Expression<Func<MyAccountEdit, bool>> predicate)
        {
            ContextRequest cr = new ContextRequest();
            cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, cr);
        }

        public int GetCount(Expression<Func<MyAccountEdit, bool>> predicate, ContextRequest contextRequest)
        {
            #region event
            BusinessRulesEventArgs<MyAccountEdit> e = null;
            if (e != null)
            {
                if (e.Cancel)
                {
                    return e.CountResult;
                }
            }
            #endregion event Ends

            return 0;
        }
       
        /// <summary>
        /// Passes a null usemode to the full string overload.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }

        public int GetCount(string predicate)
        {
            ContextRequest cr = new ContextRequest();
            cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, cr);
        }
        public int GetCount(string predicate, string usemode)
        {
            ContextRequest cr = new ContextRequest();
            cr.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            cr.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, usemode, cr);
        }
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            // The predicate is replaced by the free-text filter built from its text after the
            // first pipe; text with no pipe becomes an empty string.
            predicate = GetSpecificFilter(predicate, contextRequest);
            #region event
            BusinessRulesEventArgs<MyAccountEdit> e = null;
            if (e != null)
            {
                if (e.Cancel)
                {
                    return e.CountResult;
                }
            }
            #endregion event Ends

            return 0;
        }

        /// <summary>
        /// Counts with the always-true predicate through the overload that takes the current user
        /// and company.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }
        
        #endregion
        
        #region UpdateAssociation
        /// <summary>
        /// Re-links each matching item to the record given by relationValue. A dotted relation
        /// "First.Second|Prop" creates a new linking object through Apps.Integration. A plain
        /// property name sets or clears a reference on the item and then calls Update.
        /// contextRequest must not be null, because its ContextAccessor is read to find the module.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, System.Guid[] ids, ContextRequest contextRequest)
        {
            // Loads the items through the paged overload, passing ids as ExtraParams, so the user
            // and company rule there applies.
            List<MyAccountEdit> itemsToDelete = GetBy(query, null, null, null, null, null, contextRequest, ids);
            // The module is found from the "area" value in the route data or query string; only
            // the dotted path uses it, for its ModuleNamespace.
            secModule module = SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
            foreach (MyAccountEdit item in itemsToDelete)
            {
                Guid? guidValue;
                guidValue = null;
                if (!string.IsNullOrEmpty(relationValue))
                {
                    // A non-empty relationValue must be a valid Guid, or Guid.Parse throws; an
                    // empty value leaves guidValue null.
                    guidValue = Guid.Parse(relationValue);
                }
                
                if (relation.Contains("."))
                {
                    #region Multiple intermediary
                    // The relation must contain a pipe here. For example,
                    // "UserRoles.UserId|RoleId" gives propertyValue RoleId, firstRelation
                    // UserRoles and secondRelation UserId.
                    string propertyValue = relation.Split(char.Parse("|"))[1];
                    string[] multiPath = relation.Split(char.Parse("|"))[0].Split(char.Parse("."));
                    string firstRelation = multiPath[0];
                    string secondRelation = multiPath[1];
                    
                    
                    PropertyInfo firstRelationProp = item.GetType().GetProperty(firstRelation);
                    Type firstRelationType = firstRelationProp.GetTypeFromList();//List(..) or type
                    object firstRelationInstance = Activator.CreateInstance(firstRelationType);
                    PropertyInfo secondRelationProp = firstRelationInstance.GetType().GetProperty(secondRelation);
                    EntityInfoAttribute metadata = firstRelationType.GetMyAttribute<EntityInfoAttribute>();
                    PropertyInfo thirdRelationProp = firstRelationInstance.GetType().GetProperty(propertyValue);

                    // If any of the three lookups fails, this item is skipped without error and
                    // nothing is created for it.
                    if (secondRelationProp != null && metadata != null && thirdRelationProp != null)
                    {
                        EntityInfoAttribute itemMetadata = item.GetType().GetMyAttribute<EntityInfoAttribute>();
                        // The item's own key, found through its EntityInfoAttribute
                        // PropertyKeyName, is written into the second property of the new linking
                        // object.
                        object firstRelationValueKey = item.GetType().GetProperty(itemMetadata.PropertyKeyName).GetValue(item);
                        if(firstRelationValueKey != null) secondRelationProp.SetValue(firstRelationInstance, firstRelationValueKey);

                        // relationValue is parsed again here, so on this path it must be a valid
                        // Guid and not empty.
                        thirdRelationProp.SetValue(firstRelationInstance, Guid.Parse(relationValue));
                        // GetValue(null) reads static fields, so the linking type must declare
                        // public static EntityName and EntitySetName fields.
                        object entityName = firstRelationInstance.GetType().GetField("EntityName").GetValue(null);
                        object entitySetName = firstRelationInstance.GetType().GetField("EntitySetName").GetValue(null);
                        Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, firstRelationInstance, contextRequest);
                    }
                    #endregion
                }
                else
                {
                    #region single instance
                    // The property's type must carry EntityInfoAttribute; otherwise the item is
                    // left as it is and Update is not called.
                    PropertyInfo relationProp = item.GetType().GetProperty(relation);
                    EntityInfoAttribute metadata = relationProp.PropertyType.GetMyAttribute<EntityInfoAttribute>();
                    if (metadata != null)
                    {
                        object secondRelationInstance = Activator.CreateInstance(relationProp.PropertyType);
                        if (guidValue != null)
                        {
                            #region Set the second instance object to the current property
                            // With a value, the reference becomes a new instance of the property's
                            // type with only its key set to guidValue.
                            relationProp.PropertyType.GetProperty(metadata.PropertyKeyName).SetValue(secondRelationInstance, guidValue);
                            item.GetType().GetProperty(relation).SetValue(item, secondRelationInstance);
                            #endregion
                        }
                        else
                        {
                            // Without a value, the reference is set to null.
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }
                        

                        // Each changed item goes through Update with the same request.
                        Update(item, contextRequest);
                    }
                    #endregion
                }
            }
        }
        #endregion

    }


}
