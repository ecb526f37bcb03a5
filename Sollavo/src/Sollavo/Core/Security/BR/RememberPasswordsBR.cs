/*
 * Business rules for RememberPassword rows, built on BRBase. Query overloads add defaults and
 * funnel into two core GetBy methods. The expression one hands its predicate to base.GetBy on a
 * short-lived EFContext. The string one parses the filter text, including a "filter|free text"
 * form, and calls QueryBuild to choose the selected fields. Unless preventSecurityRestrictions is
 * set, most entry points copy the User and Company from Context.CurrentContext, and some throw
 * when these are missing. Bulk writes go through EFCore.BulkExtensions, batch deletes log each
 * failure and carry on, and UpdateAssociation links related entities by reflection.
 */
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.My;
using System.Collections.Generic;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Web;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System.Reflection;
using System.Text;
using SOLLAVO.Core.Security;
using SOLLAVO.Core;
using EFCore.BulkExtensions;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Entity-specific rules for RememberPassword; the paging, summary and query plumbing it calls
    /// lives in BRBase.
    /// </summary>
    public class RememberPasswordsBR : BRBase<RememberPassword>
    {
        /// <summary>
        /// These four overrides have empty bodies, so the base-class getting, counting, taken and
        /// summary handlers do nothing for this entity.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<RememberPassword> e) { }

        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<RememberPassword> e) { }

        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<RememberPassword> e) { }

        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<RememberPassword> e) { }

        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static RememberPasswordsBR singlenton = null;

        /// <summary>
        /// Returns a new object with its own EFContext on every call, unlike Instance, which hands
        /// out one shared object.
        /// </summary>
        public static RememberPasswordsBR NewInstance()
        {
            return new RememberPasswordsBR();
        }

        /// <summary>
        /// Creates the shared object on first read and returns the same one afterwards. Settings
        /// changed through it, such as DisableCache or PreventAuditTrail, are therefore seen by
        /// every caller that uses Instance.
        /// </summary>
        public static RememberPasswordsBR Instance
        {
            get
            {
                if (singlenton == null)
                    singlenton = new RememberPasswordsBR();

                return singlenton;
            }
        }

        public bool PreventAuditTrail { get; set; }

        /// <summary>
        /// Set to a new EFContext by both constructors and cleared to null on some early-return
        /// paths. The query methods below open their own EFContext in using blocks and do not read
        /// this field.
        /// </summary>
        private EFContext context = null;

        /// <summary>
        /// Sets the inherited AppNameKey and EntityKey and opens a context.
        /// preventSecurityRestrictions keeps whatever value the base class gives it.
        /// </summary>
        public RememberPasswordsBR()
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "RememberPassword";            context = new EFContext();

        }

        /// <summary>
        /// Passing true sets preventSecurityRestrictions. The overloads that test that flag then
        /// skip copying User and Company from Context.CurrentContext, and skip the exceptions
        /// thrown when those are missing.
        /// </summary>
        public RememberPasswordsBR(bool preventSecurity)
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "RememberPassword";
            this.preventSecurityRestrictions = preventSecurity;
            context = new EFContext();

        }


        /// <summary>
        /// Uses an always-true predicate. Overload resolution picks the single-argument
        /// GetBy(predicate), which attaches CurrentContext, User and Company unless security
        /// restrictions are prevented.
        /// </summary>
        public List<RememberPassword> GetAll()
        {
            return GetBy(p => true);
        }
        
        /// <summary>
        /// Goes through GetBy(predicate, string includes), which builds a request without User or
        /// Company.
        /// </summary>
        public List<RememberPassword> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }


        /// <summary>
        /// Shorthand for a key lookup with loadIncludes set to true.
        /// </summary>
        public RememberPassword GetByKey(int idRememberPassword)
        {
            return GetByKey(idRememberPassword, true);
        }

 
        /// <summary>
        /// Builds a Dynamic LINQ filter string such as "IdRememberPassword = 7" and also records it
        /// as the request's FilterExpressionString. It returns the first match, or null when none
        /// is found.
        /// </summary>
        public RememberPassword GetByKey(int idRememberPassword, bool loadIncludes)
        {
            #region WhereExpression
            Expression<Func<RememberPassword, bool>> selector = LinqKit.PredicateBuilder.True<RememberPassword>();
            string strPredicate = "IdRememberPassword = " + idRememberPassword.ToString();
            Expression<Func<RememberPassword, bool>> predicate = null;
            #endregion
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strPredicate;
            return GetBy(strPredicate, loadIncludes, contextRequest).FirstOrDefault();
        }


        /// <summary>
        /// With false, the call goes through GetBy(strWhere, contextRequest), which fills in User
        /// and Company or throws. With true, it goes straight to the string core overload with
        /// empty includes, and that User/Company step is not run.
        /// </summary>
        public List<RememberPassword> GetBy(String strWhere, bool loadRelations,ContextRequest contextRequest)
        {
            if (loadRelations == false)
                return GetBy(strWhere,contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Same split as the overload above, but each branch gets a freshly constructed
        /// ContextRequest.
        /// </summary>
        public List<RememberPassword> GetBy(String strWhere, bool loadRelations)
        {
            if (loadRelations == false)
                return GetBy(strWhere,new ContextRequest ());
            else
                return GetBy(strWhere,new ContextRequest (),"");
        }

        /// <summary>
        /// Builds the key comparison as a lambda and routes it through GetBy(predicate, params
        /// includes). That overload attaches the current user and company unless restricted, then
        /// turns the include expressions into a comma-separated string.
        /// </summary>
        public RememberPassword GetByKey(int idRememberPassword, params Expression<Func<RememberPassword, object>>[] includes)
        {
            string strPredicate = "IdRememberPassword = " + idRememberPassword.ToString();
            Expression<Func<RememberPassword, bool>> predicate = p => p.IdRememberPassword == idRememberPassword;
            return GetBy(predicate,includes).FirstOrDefault();
        }

        /// <summary>
        /// Key lookup through GetBy(string, string includes), whose request carries the filter
        /// string but no User or Company.
        /// </summary>
        public RememberPassword GetByKey(int idRememberPassword, string includes)
        {
            string strPredicate = "IdRememberPassword = " + idRememberPassword.ToString();
            return GetBy(strPredicate,includes).FirstOrDefault();
        }

        /// <summary>
        /// Passes a null request so the next overload builds one from the key and the use mode.
        /// </summary>
        public RememberPassword GetByKey(int idRememberPassword, string usemode, string includes)
        {
            return GetByKey(idRememberPassword, usemode, null, includes);
        }

        /// <summary>
        /// A request is built here only when none is passed in, with IsByKey true, the key filter
        /// and the use mode. A caller-supplied request is used as it is, so its UseMode and
        /// CustomQuery are not changed.
        /// </summary>
        public RememberPassword GetByKey(int idRememberPassword, string usemode, ContextRequest context, string includes)
        {
            string strPredicate = "IdRememberPassword = " + idRememberPassword.ToString();
            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = strPredicate;                context.UseMode = usemode;
            }
            
            return GetBy(strPredicate,context, includes).FirstOrDefault();
        }


/// <summary>
/// Paging shortcut that leaves the sort field and direction null.
/// </summary>
public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, int? pageSize, int? page)
{
return GetBy(predicate, pageSize, page, null, null);
}
        /// <summary>
        /// The empty string makes this resolve to the core expression overload that takes includes
        /// as a string.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Converts each include expression with IncludeToString and joins the results with commas.
        /// For example, two includes give "A,B". A null or empty array gives "", which means no
        /// includes.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, ContextRequest contextRequest, params Expression<Func<RememberPassword, object>>[] includes)
        {
            StringBuilder includesString = new StringBuilder();
            if (includes != null)
            {
                foreach (var include in includes)
                {
                    if (includesString.Length > 0) includesString.Append(",");
                    includesString.Append(include.IncludeToString());
                }
            }
            return GetBy(predicate, contextRequest, includesString.ToString());
        }

        /// <summary>
        /// The request is built without User or Company, whatever the security setting.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, string includes)
        {

            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";


            return GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Attaches the current User and Company unless restricted. includes stays an array, so
        /// this call goes to the overload that joins the include expressions into a string.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, params Expression<Func<RememberPassword, object>>[] includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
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
        /// Core expression query. A null predicate becomes always-true, and permissions, template
        /// and the extra predicates are passed as empty or null. The EFContext exists only for the
        /// base.GetBy call and is disposed when the using block ends.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, ContextRequest contextRequest, String includes)
        {
            using (EFContext ef = new EFContext())
            {
                #region PreBuild
            string permissions = "";
            List<string> filterParams = new List<string>();

                if (predicate == null)
                    predicate = LinqKit.PredicateBuilder.True<RememberPassword>();
                String urlFilterString = null;
                Expression<Func<RememberPassword, bool>> specificPredicate = null;
            bool forceAddFilter = false;
            string template = null;
            Expression<Func<RememberPassword, bool>> privPredicate = null;

            
            #endregion
                return base.GetBy(ef, predicate, contextRequest, includes, permissions, filterParams, template, urlFilterString, forceAddFilter, specificPredicate, privPredicate);
            }

        }


        /// <summary>
        /// Core string query. The EFContext is built from the request, and the filter text is
        /// turned into a Filter before QueryBuild runs.
        /// </summary>
        public List<RememberPassword> GetBy(String predicateString, ContextRequest contextRequest, String includes)
        {
            using (EFContext ef = new EFContext(contextRequest))
            {
                #region Customs
                BusinessRulesEventArgs<RememberPassword> ruleArgs = null;
                Filter filter = new Filter();
                // A "|" marks the "filter|free text" format. For example, "IdRememberPassword =
                // 5|bob" gives ProcessText("IdRememberPassword = 5"), FreeText "bob", and an "ft"
                // part of UserNameOrEmail.Contains("bob"). Only the text after the first "|" and
                // before any second one is used as free text.
                if (predicateString.Contains("|")) //Special format
                 {
                     string specificFilter = GetSpecificFilter(predicateString, contextRequest);
                     if (!string.IsNullOrEmpty(specificFilter))
                    filter.SetFilterPart("ft", specificFilter);
                     contextRequest.FreeText = predicateString.Split(char.Parse("|"))[1];
                     string freeFilter = predicateString.Split(char.Parse("|"))[0];
                     // An input such as "|bob" has an empty part before the bar, so only the
                     // free-text part is applied.
                     if (!string.IsNullOrEmpty(freeFilter))
                     {
                         filter.ProcessText(freeFilter);
                     }
                 }
                else{
                 filter.ProcessText(predicateString);
                }
                List<string> includesList = new List<string>();
                // Includes are comma-separated property names. Null or empty gives an empty list,
                // so QueryBuild adds no extra fields.
                if (!string.IsNullOrEmpty(includes))
                {
                    includesList = includes.Split(char.Parse(",")).ToList();
                }
                List<RememberPassword> rememberPasswords = new List<RememberPassword>();
                #endregion
                // QueryBuild changes contextRequest.CustomQuery, through SpecificProperties and
                // SelectedFields, and it also removes entries from includesList.
                QueryBuild(predicateString, filter, ef, contextRequest, "getby", includesList);
                #region Post

                if (ruleArgs != null)
                {
                    contextRequest = ruleArgs.ContextRequest;
                }
                
                if (ruleArgs != null)
                {
                    if (ruleArgs.Cancel)
                    {
                        context = null;
                        return ruleArgs.Items;
                    }
                    if (!string.IsNullOrEmpty(ruleArgs.StringIncludes))
                        includes = ruleArgs.StringIncludes;
                }

                if (rememberPasswords == null)
                    rememberPasswords = new List<RememberPassword>();
                if (ruleArgs != null){
                    ruleArgs.Items = rememberPasswords;
                }
            
                // Replaces the CustomQuery after the build, so field selections made for this call
                // do not stay on the caller's request object.
                contextRequest.CustomQuery = new CustomQuery();
                if (ruleArgs != null){
                    rememberPasswords = ruleArgs.Items;
                }
                
                return rememberPasswords;
                #endregion
            }
        }

/// <summary>
/// Runs a summary operation, whose function name and filter text go to base.GetSummaryOperation
/// with blank permissions. fields must be non-null, because it is split on commas into the list of
/// fields to summarize.
/// </summary>
public RememberPassword GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext ef = new EFContext(contextRequest))
            {
                #region Preset
                string permissions = "";
                List<string> filterParams = new List<string>();
                String urlFilterString = null;
                string specificPredicate = null;
            bool forceAddFilter = false;
            string template = null;
            string privPredicate = null;
            #endregion
                return GetSummaryOperation(ef, new RememberPassword(), function, filterString , usemode, template, urlFilterString, forceAddFilter, specificPredicate, privPredicate, permissions, contextRequest,fields.Split(char.Parse(",")).ToArray());
            }
        }

        /// <summary>
        /// Chooses the fields to select. With no SpecificProperties, UserNameOrEmail is the
        /// default. For "getby" and "sum", the key and the sort property are always added, so they
        /// are present in the projection.
        /// </summary>
        protected override void QueryBuild(String predicate, Filter filter, Microsoft.EntityFrameworkCore.DbContext efContext, ContextRequest contextRequest, String method, List<string> includesList)
        {

            #region PreQueryBuild
            
                #endregion
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(RememberPassword.PropertyNames.UserNameOrEmail);
            }

            if (method == "getby" || method == "sum")
            {
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("IdRememberPassword"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("IdRememberPassword");
                }

                // Only the root of a dotted sort path is added. For example, OrderBy "User.Name"
                // adds "User", and it is added only if not already listed.
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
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

            bool isForGetBy = contextRequest.IsFromUI("RememberPasswords", UIActions.GetForDetails, contextRequest);            

            string finalPredicate = predicate + filter.GetFilterComplete();

            if (isForGetBy || !string.IsNullOrEmpty(predicate))
            {

            }

            if (method == "sum")
            {
            }
            
                
                


            BusinessRulesEventArgs<RememberPassword> ruleArgs = null;
            

            // Fields are derived only when the caller has not already chosen SelectedFields. Each
            // property becomes a field whose Linq text is the plain name.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string field in contextRequest.CustomQuery.SpecificProperties)
                {
                    string linq = field;
                    string name = field;
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = field, Linq = linq});
                    if (method == "getby" || method == "sum")
                    {
                        // A property already selected directly is removed from the include list,
                        // so it is not added again as an "it.X as X" field below.
                        if (includesList.Contains(field))
                            includesList.Remove(field);
                    }
                }
            }

            if (method == "getby" || method == "sum")
            {
                // Each remaining non-empty include is projected under its own name. For example,
                // with no properties given and includes "User", the fields are UserNameOrEmail,
                // IdRememberPassword and "it.User as User". When SelectedFields was already
                // filled, no include is removed, so every include is appended here.
                foreach (string include in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = include, Linq = "it." + include + " as " + include});
                }
            }
            
                

            
            if (!contextRequest.PreventInterceptors)
            {
            }

            if (ruleArgs != null)
            {
                contextRequest = ruleArgs.ContextRequest;
            }
            #region PostQueryBuild
            
                #endregion
        }
        
        /// <summary>
        /// Both branches end in the core expression overload with an empty includes string.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(predicate,contextRequest);
            else
                return GetBy(predicate,contextRequest, "");
        }

        /// <summary>
        /// Puts paging and sorting into a new request without User or Company. The call goes
        /// through the two-argument overload to the core expression query.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            return GetBy(predicate, new ContextRequest
            {
                CustomQuery = new CustomQuery
                {
                    Page = page,
                    PageSize = pageSize,
                    OrderBy = orderBy,
                    SortDirection = sortDirection
                }
            });
        }
        /// <summary>
        /// Unlike the other expression overloads, this one also copies CurrentContext onto the
        /// request when security restrictions apply.
        /// </summary>
        public List<RememberPassword> GetBy(Expression<Func<RememberPassword, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                contextRequest.CurrentContext = Context.CurrentContext;
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");
        }


        /// <summary>
        /// Produces the free-text clause from the text after the first "|". Input without a bar, or
        /// with nothing after it, returns "". Otherwise the result is a Dynamic LINQ
        /// UserNameOrEmail.Contains("...") test on the escaped text.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string result = "";
            string strFilter = string.Empty;

            if (filter.Contains("|"))
            {
                strFilter = filter.Split(char.Parse("|"))[1];
            }

            if (!string.IsNullOrEmpty(strFilter))
            {
                StringBuilder orBuilder = new StringBuilder();
                string templateValue = strFilter;
                StringBuilder queryDef2 = new StringBuilder();
                    var modelAppParamValue1 = 1;
                    // The value is escaped before it goes inside the quoted literal, so a quote in
                    // the search text cannot end the string early.
                    queryDef2.Append(string.Format("UserNameOrEmail.Contains(\"{0}\")", EscapeStringLiteral(templateValue)));
                    result = queryDef2.ToString();                
                }

            return result;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped. In the other order, the backslash
        /// added before each quote would be doubled again. For example, a\b" becomes a\\b\". Null
        /// and empty input is returned unchanged.
        /// </summary>
        private static string EscapeStringLiteral(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }



        /// <summary>
        /// Adds a null use mode and a null request, then defers to the full paging overload.
        /// </summary>
        public List<RememberPassword> GetBy(String filter, Nullable<int> pageSize, Nullable<int> page, String orderBy, String orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }
        
        /// <summary>
        /// Adds a null request so the full overload creates one.
        /// </summary>
        public List<RememberPassword> GetBy(String filter, Nullable<int> pageSize, Nullable<int> page, String orderBy, String orderDir, String usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Normalizes the paging arguments. The sort field defaults to UserNameOrEmail, and the
        /// direction is Descending only for "desc" in any letter case, otherwise Ascending.
        /// ExtraParams, OrderBy, SortDirection, Page and PageSize overwrite any values already on
        /// the request's CustomQuery.
        /// </summary>
        public List<RememberPassword> GetBy(String filter, Nullable<int> pageSize, Nullable<int> page, String orderBy, String orderDir,String usemode, ContextRequest context, params object[] extraParams)
        {

        if (string.IsNullOrEmpty(orderBy)){
        orderBy = "UserNameOrEmail";
        }SortDirection dir = SortDirection.Ascending;
        if (!string.IsNullOrEmpty(orderDir)){
            if (orderDir != null && orderDir.ToLower() == "desc")
                dir = SortDirection.Descending;
        }
        if (context == null)
            context = new ContextRequest();
        // The use mode argument only fills an unset UseMode and never replaces one already on the
        // request.
        if (context.UseMode == null && usemode != null)
            context.UseMode = usemode;
        if (context.CustomQuery == null)
            context.CustomQuery = new CustomQuery();
        context.CustomQuery.ExtraParams = extraParams;
        context.CustomQuery.OrderBy = orderBy;
        context.CustomQuery.SortDirection = dir;
        context.CustomQuery.Page = page;
        context.CustomQuery.PageSize = pageSize;
            if (!preventSecurityRestrictions)
            {
                // User and Company are taken from Context.CurrentContext only when the request has
                // no CurrentContext. The call throws when the ambient context lacks a user or
                // company; a request that already has a CurrentContext is left as it is.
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
        /// Fills in security and the filter expression string, then runs the string core query with
        /// no includes.
        /// </summary>
        public List<RememberPassword> GetBy(String strWhere,ContextRequest contextRequest)
        {
            string strPredicate = strWhere.Replace("*extraFreeText*","").Replace("()","");
            // A null request is replaced with a new one that has its own CustomQuery.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                    contextRequest.CustomQuery = new CustomQuery();
            }
            
            if (!preventSecurityRestrictions)
            {
            // If either User or Company is missing, both are replaced from Context.CurrentContext.
            // The call throws when the ambient context lacks either one.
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

            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Null includes is handled by the core overload's IsNullOrEmpty check. No User or Company
        /// is attached here.
        /// </summary>
        public List<RememberPassword> GetBy(String strWhere)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere,contextRequest, null);
        }
        
        /// <summary>
        /// Same as the single-argument string overload, with a comma-separated includes list.
        /// </summary>
        public List<RememberPassword> GetBy(String strWhere, String includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere,contextRequest, includes);
        }
        #region Create
        /// <summary>
        /// Wraps the entity with a request carrying the ambient user and company.
        /// </summary>
        public RememberPassword Create(RememberPassword entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return Create(entity, contextRequest);
        }
        
        public RememberPassword Create(RememberPassword entity, ContextRequest contextRequest)
        {
            bool securityCheck = false;
            bool interceptorsCheck = false;
            if (contextRequest != null)
            {
                
                if (contextRequest.PreventInterceptors)
                {
                    interceptorsCheck = true;
                }
            }
                using (EFContext ef = new EFContext())
                {
RememberPassword obj = new RememberPassword();
                    if (!preventSecurityRestrictions)
                    {
                    }
                    BusinessRulesEventArgs<RememberPassword> ruleArgs = null;
                    
                    if (!interceptorsCheck)
                    {
                    }

                    if (ruleArgs != null)
                    {
                        if (ruleArgs.Cancel)
                        {
                            context = null;
                            return ruleArgs.Item;
                        }
                    }

                    context = null;

                    if (contextRequest != null)
                    {
                        if (contextRequest.PreventInterceptors)
                        {
                            interceptorsCheck = true;
                        }
                    }
                    if (!interceptorsCheck)
                    {
                    }

                    if (ruleArgs != null && ruleArgs.Item != null)
                    {
                        return ruleArgs.Item;
                    }
                    else
                    {
                        return entity;
                    }
                }
        }

        /// <summary>
        /// Builds one request from the ambient user and company and uses it for every entity in the
        /// list.
        /// </summary>
        public void Create(List<RememberPassword> entities)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            Create(entities, contextRequest);
        }

        /// <summary>
        /// Calls the single-entity Create once per item, in list order, all with the same request.
        /// </summary>
        public void Create(List<RememberPassword> entities, ContextRequest contextRequest)
        {
            foreach (RememberPassword entity in entities)
            {
                Create(entity, contextRequest);
            }
        }
        
        /// <summary>
        /// The "cu" action key selects insert-or-update in the bulk writer.
        /// </summary>
        public void CreateOrUpdateBulk(List<RememberPassword> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// An empty list returns before any context is opened. For a non-empty list, all entities
        /// are written in a single EFCore.BulkExtensions call: "c" inserts, "u" updates, and any
        /// other key inserts or updates.
        /// </summary>
        private void CreateOrUpdateBulk(List<RememberPassword> entities, string actionKey, ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                bool securityCheck = false, interceptorsCheck = false;
                

                if (contextRequest != null)
                {
                    
                    if (contextRequest.PreventInterceptors)
                    {
                        interceptorsCheck = true;
                    }
                }
                foreach (RememberPassword entity in entities)
                {
                    if (!preventSecurityRestrictions)
                    {

                        if (actionKey != "u")
                        {
                        }
                    }
                }
                using (EFContext ef = new EFContext())
                {
                    if (actionKey == "c")
                    {
                        ef.BulkInsert(entities);
                    }
                    else if (actionKey == "u")
                    {
                        ef.BulkUpdate(entities);
                    }
                    else
                    {
                        ef.BulkInsertOrUpdate(entities);

                    }
                }                
            }
        }
        
        /// <summary>
        /// The "c" action key makes the bulk writer insert only.
        /// </summary>
        public void CreateBulk(List<RememberPassword> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        #endregion
        #region Update

        /// <summary>
        /// Wraps the entity with a request carrying the ambient user and company.
        /// </summary>
        public RememberPassword Update(RememberPassword entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }
        
        public RememberPassword Update(RememberPassword entity, ContextRequest contextRequest)
        {
            // A null request is replaced with one built from the ambient user and company.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }

                        RememberPassword old = null;

            using (EFContext ef = new EFContext())
            {
                
                    BusinessRulesEventArgs<RememberPassword> ruleArgs = null;
                    
                    
                    

                    bool securityCheck = false, interceptorsCheck = false;
                    if (contextRequest != null)
                    {
                        

                        if (contextRequest.PreventInterceptors)
                        {
                            interceptorsCheck = true;
                        }
                    }
                    
                    if (!interceptorsCheck)
                    {
                    }

                    if (ruleArgs != null)
                    {
                        
                        if (ruleArgs.Cancel)
                        {
                            return ruleArgs.Item;
                        }
                    }
                    if (old == null)
                        old = new RememberPassword();

                    

                    if (!interceptorsCheck)
                    {
                    }

                    return old;
            }
        }
        #endregion

        /// <summary>
        /// Saving always goes through Create; neither overload calls Update.
        /// </summary>
        public RememberPassword Save(RememberPassword entity)
        {
            return Create(entity);
        }

        /// <summary>
        /// Returns entities.Count, the size of the list passed in.
        /// </summary>
        public int Save(List<RememberPassword> entities)
        {
            Create(entities);
            return entities.Count;
        }

        /// <summary>
        /// Deletes with a null request, which the list overload accepts as its default.
        /// </summary>
        public void Delete(RememberPassword entity)
        {
            Delete(entity, null);
        }
        

        /// <summary>
        /// Wraps a single entity in a list so that single and batch deletes take the same path.
        /// </summary>
        public void Delete(RememberPassword entity, ContextRequest contextRequest)
        {
            List<RememberPassword> entityList = new List<RememberPassword>();
            entityList.Add(entity);
            Delete(entityList, contextRequest);
        }
        
        /// <summary>
        /// Loads the rows that match the query, with no paging and the default UserNameOrEmail
        /// sort. The guids go in as ExtraParams. A separate RememberPasswordsBR from the default
        /// constructor does the lookup, and the results are then deleted as a batch.
        /// </summary>
        public void Delete(String query, Guid[] guids,  ContextRequest contextRequest)
        {
            RememberPasswordsBR rememberPasswordsBR = new RememberPasswordsBR();
            List<RememberPassword> data = rememberPasswordsBR.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(data, contextRequest);
        }

        /// <summary>
        /// Called once per entity by the list overload, which passes in its shared batch ruleArgs.
        /// </summary>
        public void Delete(RememberPassword entity, ContextRequest contextRequest, BusinessRulesEventArgs<RememberPassword> ruleArgs = null)
        {
            using (EFContext ef = new EFContext())
            {
                    BusinessRulesEventArgs<RememberPassword> customRuleArgs = null;
                    
                    List<RememberPassword> entitites = new List<RememberPassword>();
                    entitites.Add(entity);

                    
                    // PreventPartialPropagate on the batch args controls whether this per-entity
                    // rule step runs.
                    if (ruleArgs == null ||  !ruleArgs.PreventPartialPropagate)
                    {
                    }

                    if (customRuleArgs != null)
                    {
                        if (customRuleArgs.Cancel)
                        {
                            context = null;
                            return;
                        }
                    }

                    if (ruleArgs == null || !ruleArgs.PreventPartialPropagate)
                    {

                        if (customRuleArgs == null)
                            customRuleArgs = new BusinessRulesEventArgs<RememberPassword>
                            {
                                ContextRequest = contextRequest,
                                Item = entity,
                                Items = null
                            };
                    }
            }
        }

        /// <summary>
        /// Deletes each entity in its own try block. An exception is logged through EventLog.Error
        /// and the loop moves on, so one failure does not stop the rest of the batch.
        /// </summary>
        public void Delete(List<RememberPassword> entities, ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<RememberPassword> customRuleArgs = null;
            
        if (customRuleArgs != null){
            if (customRuleArgs.Cancel) {
            context = null;
                return;
            }
        }

            bool result = true;
            BusinessRulesEventArgs<RememberPassword> ruleArgs = new BusinessRulesEventArgs<RememberPassword>();
            if (customRuleArgs!= null){
                ruleArgs = customRuleArgs;
            }
            else
            {
                // Item is set only when the batch has exactly one entity; otherwise it is null and
                // only Items holds the list.
                ruleArgs = new BusinessRulesEventArgs<RememberPassword>
                {
                    ContextRequest = contextRequest,
                    Item = (entities.Count == 1) ? entities[0] : null,
                    Items = entities
                };
            }

            foreach (RememberPassword entity in entities)
            {
                try
                {
                    Delete(entity, contextRequest, ruleArgs);
                }
                catch (Exception ex)
                {
                    EventLog.Error(ex);
                    result = false;
                }
            }

            if (customRuleArgs == null)
                customRuleArgs = new BusinessRulesEventArgs<RememberPassword>
                {
                    ContextRequest = contextRequest,
                    CountResult = entities.Count,
                    Item = null,
                    Items = entities
                };
        }

        /// <summary>
        /// Counts with a request built from the ambient user and company.
        /// </summary>
        public int GetCount(Expression<Func<RememberPassword, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        public int GetCount(Expression<Func<RememberPassword, bool>> predicate, ContextRequest contextRequest)
        {
            BusinessRulesEventArgs<RememberPassword> ruleArgs = null;
            
            if (ruleArgs != null)
            {
                if (ruleArgs.Cancel)
                {
                    return ruleArgs.CountResult;
                }
            }
            
            return 0;
        }

        /// <summary>
        /// Passes a null use mode to the full string count overload.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }
        
        /// <summary>
        /// Builds the request from the ambient user and company before counting.
        /// </summary>
        public int GetCount(string predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }
        
        /// <summary>
        /// Same as the overload above, but also passes the use mode through.
        /// </summary>
        public int GetCount(string predicate, string usemode)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, usemode, contextRequest);
        }

        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            predicate = GetSpecificFilter(predicate, contextRequest);
            

            BusinessRulesEventArgs<RememberPassword> ruleArgs = null;
            
            if (ruleArgs != null)
            {
                if (ruleArgs.Cancel)
                {
                    return ruleArgs.CountResult;
                }
            }

            return 0;
        }

        /// <summary>
        /// Counts with an always-true predicate through the expression overload.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }

        #region Associations
        
        

        /// <summary>
        /// Links or unlinks the rows matching query and ids to another entity by reflection. The
        /// module comes from the "area" route or query value. A non-empty relationValue must be a
        /// valid Guid, because Guid.Parse throws otherwise.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query,Guid[] ids, ContextRequest contextRequest)
        {
            List<RememberPassword> data = GetBy(query, null, null, null, null, null,contextRequest,ids);
            secModule module = Cache.Caching.SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
            foreach (var entity in data)
            {
                Guid? id = null;
                if (!string.IsNullOrEmpty(relationValue))
                {
                    id = Guid.Parse(relationValue);
                }
                // Dotted form: "Coll.Prop|ValueProp". Coll is a list property on this entity, and
                // a new item of its element type is created. That item's Prop receives this
                // entity's key and its ValueProp receives relationValue. The text must contain a
                // "|", or relations[1] is out of range.
                if (relation.Contains("."))
                {
                    string[] relations = relation.Split(char.Parse("|"));
                    string[] separateRelations = relations[0].Split(char.Parse("."));
                    string propertyName = separateRelations[0];
                    string propertyName2 = separateRelations[1];
                    string propertyNameValue = relations[1];
                    PropertyInfo property1 = entity.GetType().GetProperty(propertyName);
                    Type propertyType = property1.GetTypeFromList();
                    object newRelation = Activator.CreateInstance(propertyType);
                    PropertyInfo property2 = newRelation.GetType().GetProperty(propertyName2);
                    EntityInfoAttribute entityInfoAttribute = propertyType.GetMyAttribute<EntityInfoAttribute>();
                    PropertyInfo propertyValue = newRelation.GetType().GetProperty(propertyNameValue);
                    // The new related item is created only when both named properties exist and
                    // its type carries EntityInfoAttribute. Otherwise this entity is skipped.
                    if (property2 != null && entityInfoAttribute != null && propertyValue != null)
                    {
                        EntityInfoAttribute thisEntityInfo = entity.GetType().GetMyAttribute<EntityInfoAttribute>();
                        object thisValue = entity.GetType().GetProperty(thisEntityInfo.PropertyKeyName).GetValue(entity);
                        if (thisValue != null)
                            property2.SetValue(newRelation, thisValue);
                        propertyValue.SetValue(newRelation, Guid.Parse(relationValue));
                        // EntityName and EntitySetName are read as static fields of the related
                        // type. They tell Integration.CreateItemFromApp which set to create the
                        // item in, under the module's namespace.
                        object entityName = newRelation.GetType().GetField("EntityName").GetValue(null);
                        object entitySetName = newRelation.GetType().GetField("EntitySetName").GetValue(null);
                        Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, newRelation, contextRequest);
                    }
                }
                else
                {
                    // Plain form: relation names a navigation property whose type has
                    // EntityInfoAttribute. A stub object with only its key set replaces the
                    // reference, or the reference is set to null when relationValue is empty. The
                    // entity is then passed to Update.
                    PropertyInfo property1 = entity.GetType().GetProperty(relation);
                    EntityInfoAttribute entityInfoAttribute = property1.PropertyType.GetMyAttribute<EntityInfoAttribute>();
                    if (entityInfoAttribute != null)
                    {
                        object value = Activator.CreateInstance(property1.PropertyType);
                        if (id != null)
                        {
                            property1.PropertyType.GetProperty(entityInfoAttribute.PropertyKeyName).SetValue(value, id);
                            entity.GetType().GetProperty(relation).SetValue(entity, value);
                        }
                        else
                           entity.GetType().GetProperty(relation).SetValue(entity, null);
                        Update(entity, contextRequest);
                    }
                }

            }

        }
        #endregion
    }



}
