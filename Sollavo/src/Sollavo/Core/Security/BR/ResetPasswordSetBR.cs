/*
 * Business rules for ResetPassword records, built on BRBase<ResetPassword>. Read requests pass
 * through many GetBy overloads that end in one of two paths. The expression path opens an
 * EFContext and hands the predicate to base.GetBy. The string path splits off free text after a
 * '|' character, parses the rest into a Filter and calls QueryBuild, which fills the request's
 * SpecificProperties and SelectedFields. Unless preventSecurityRestrictions is set, most overloads
 * copy User and Company from Context.CurrentContext onto the ContextRequest, and some of them
 * throw when those are missing. Bulk writes go through EFCore.BulkExtensions, and
 * UpdateAssociation uses reflection to set a reference property or to create child items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using SOLLAVO.Core.Security.BusinessObjects;
using LinqKit;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.My;
using System.Linq.Expressions;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.BR;
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.Data;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Every constructor sets AppNameKey to "SOLLAVOCoreSecurity" and EntityKey to "ResetPassword"
    /// before it creates the instance's EFContext.
    /// </summary>
    public class ResetPasswordSetBR : BRBase<ResetPassword>
    {
        #region Events
        /// <summary>
        /// Similar to beforegetall
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<ResetPassword> e)
        {

        }
        /// <summary>
        /// Similar to beforecount event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<ResetPassword> e)
        {

        }
        /// <summary>
        /// Similar to after create or update event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<ResetPassword> e)
        {
        }

        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<ResetPassword> e)
        {
        }
        #endregion

        /// <summary>
        /// Holds the object that Instance hands out. NewInstance never reads or writes this field.
        /// </summary>
        static ResetPasswordSetBR singlenton = null;
        /// <summary>
        /// Returns a new object on every call, built by the parameterless constructor, so
        /// preventSecurityRestrictions keeps the value the base class gives it.
        /// </summary>
        public static ResetPasswordSetBR NewInstance()
        {
            return new ResetPasswordSetBR();
        }
        /// <summary>
        /// Builds the shared object on the first read and returns that same object on later reads.
        /// Every caller of Instance therefore shares its context field and its PreventAuditTrail
        /// and DisableCache settings.
        /// </summary>
        public static ResetPasswordSetBR Instance
        {
            get
            {
                if (singlenton == null)
                    singlenton = new ResetPasswordSetBR();
                return singlenton;
            }
        }

        public bool PreventAuditTrail { get; set; } = false;

        #region Instance Members
        /// <summary>
        /// EF Context instance used for query propouse.
        /// </summary>
        private EFContext context = null;

        /// <summary>
        /// Initializes a new instance of ResetPasswordSetBR class
        /// </summary>
        public ResetPasswordSetBR()
        {
            // Both constructors set the same two keys. The overload that takes a flag differs only
            // in setting preventSecurityRestrictions.
            this.AppNameKey = "SOLLAVOCoreSecurity";
            this.EntityKey = "ResetPassword";

            // The query and write methods each open their own EFContext in a using block, and
            // those locals hide this field inside their bodies.
            context = new EFContext();
        }

        /// <summary>
        /// With preventSecurity true, the overloads that check it skip copying the current user and
        /// company, and they also skip the "security rule" exceptions.
        /// </summary>
        public ResetPasswordSetBR(bool preventSecurity)
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            this.EntityKey = "ResetPassword";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }

        #endregion Instance Members    


        /// <summary>
        /// Uses an always-true predicate, so the result is limited only by what base.GetBy applies.
        /// The single-argument GetBy(predicate) also attaches the current user, company and
        /// CurrentContext when restrictions are on.
        /// </summary>
        public List<ResetPassword> GetAll()
        {
            return GetBy(p => true);
        }

        /// <summary>
        /// includes is a comma-separated list of property names. Here it goes through
        /// GetBy(predicate, string), which attaches no user or company.
        /// </summary>
        public List<ResetPassword> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// Looks for a class that match with the specified iDReset.
        /// </summary>
        /// <param name="idReset">idReset of the object to search.</param>                           
        /// <returns>ResetPassword object</returns>
        public ResetPassword GetByKey(int idReset)
        {
            // Same as GetByKey(idReset, true), so relations are loaded by default.
            return GetByKey(idReset, true);
        }

        /// <summary>
        /// Looks for a class that match with the specified iDReset.
        /// </summary>
        /// <param name="idReset">idReset of the object to search.</param>                           
        /// <returns>ResetPassword object</returns>
        public ResetPassword GetByKey(int idReset, bool loadIncludes)
        {
            Expression<Func<ResetPassword, bool>> predicate = PredicateBuilder.True<ResetPassword>();
            // For idReset 42 the filter text is "IdReset = 42". It is passed both as the string
            // predicate and as the request's FilterExpressionString.
            string strWhere = "IdReset = " + idReset.ToString();
            Expression<Func<ResetPassword, bool>> predicateResult = null;
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strWhere;
            // The request goes to GetBy(string, bool, ContextRequest). FirstOrDefault returns null
            // when nothing matches.
            return GetBy(strWhere, loadIncludes, cr).FirstOrDefault();
        }

        #region GetBy    

        /// <summary>
        /// The flag picks the route. With false, the call goes through GetBy(string,
        /// ContextRequest), which fills in User and Company or throws when restrictions are on.
        /// With true, the call goes straight to the string path with an empty includes list and no
        /// user or company check.
        /// </summary>
        public List<ResetPassword> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(strWhere, contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Same routing as the overload above, but on a new ContextRequest rather than one the
        /// caller passes in.
        /// </summary>
        public List<ResetPassword> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations)
                return GetBy(strWhere, new ContextRequest());
            else
                return GetBy(strWhere, new ContextRequest(), "");
        }

        /// <summary>
        /// Looks for a class that match with the specified primary keys and load selected Includes properties.
        /// </summary>
        /// <param name="idReset">idReset of the object to search.</param>
        /// <param name="includes">Properties to be included to load.</param>
        /// <returns>ResetPassword object</returns>
        public ResetPassword GetByKey(int idReset, params Expression<Func<ResetPassword, Object>>[] includes)
        {
            string strWhere = "IdReset = " + idReset.ToString();
            // Uses a typed predicate, not the filter string built just above. GetBy(predicate,
            // includes) then attaches the current user and company when restrictions are on.
            Expression<Func<ResetPassword, bool>> predicate = p => p.IdReset == idReset;
            return GetBy(predicate, includes).FirstOrDefault();
        }



        /// <summary>
        /// Looks for a class that match with the specified IDReset and loads only the specified properties
        /// </summary>
        /// <param name="idReset">idReset of the object to search</param>           
        /// <param name="includes">Properties to be included to load.</param>                    
        /// <returns>ResetPassword object</returns>
        public ResetPassword GetByKey(int idReset, string includes)
        {
            string strWhere = "IdReset = " + idReset.ToString();
            // No user or company is attached on this route. The request only carries the filter
            // string.
            return GetBy(strWhere, includes).FirstOrDefault();
        }
        public ResetPassword GetByKey(int idReset, string usemode, string includes)
        {
            // Passes a null request, so the overload below builds one and marks it as a key
            // lookup.
            return GetByKey(idReset, usemode, null, includes);
        }
        public ResetPassword GetByKey(int idReset, string usemode, ContextRequest context, string includes)
        {
            // A request the caller passes in is used as it is. usemode, IsByKey and the filter
            // string are set only on a request built here because none was given.
            string strWhere = "IdReset = " + idReset.ToString();
            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                // IsByKey flags the query as a primary-key lookup. It is set only on the newly
                // built request.
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = strWhere;
                context.UseMode = usemode;
            }
            return GetBy(strWhere, context, includes).FirstOrDefault();
        }
        #endregion GetBy
        

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, int? pageSize, int? page)
        {
            // No order or sort direction is given, so only page and pageSize reach the
            // CustomQuery.
            return GetBy(predicate, pageSize, page, null, null);
        }

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, ContextRequest contextRequest, params Expression<Func<ResetPassword, Object>>[] includes)
        {
            // Turns each include expression into its string form with Utils.IncludeToString and
            // joins them with commas. A comma goes in only once sb already holds text, so there is
            // never a leading comma. A null array gives "".
            StringBuilder sb = new StringBuilder();
            if (includes != null)
            {
                foreach (Expression<Func<ResetPassword, Object>> item in includes)
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append(SOLLAVO.Core.Linq.Utils.IncludeToString<ResetPassword>(item));
                }
            }
            return GetBy(predicate, contextRequest, sb.ToString());
        }

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, string includes)
        {
            // The request carries an empty FilterExpressionString and no user or company, unlike
            // the params overload below.
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, cr, includes);
        }

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, params Expression<Func<ResetPassword, Object>>[] includes)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            // Unlike the string-includes overload above, this one copies the current user and
            // company when security restrictions are on.
            if (!preventSecurityRestrictions)
            {
                cr.User = Context.CurrentContext.User;
                cr.Company = Context.CurrentContext.Company;
            }
            cr.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, cr, includes);
        }

        public bool DisableCache { get; set; }

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            // The EFContext here is a local that lives only for this call and is disposed when
            // base.GetBy returns.
            using (EFContext context = new EFContext())
            {
                string updateFromTable = "";
                List<string> propertiesOnlyModifyList = new List<string>();

                // A null predicate is replaced by an always-true one, so a null filter selects
                // every row base.GetBy allows.
                if (predicate == null) predicate = PredicateBuilder.True<ResetPassword>();
                string relationName = null;
                Expression<Func<ResetPassword, bool>> securityExp = null;
                bool isFreeText = false;
                string predicateString = null;
                Expression<Func<ResetPassword, bool>> spExpression = null;
                
                // Every argument except predicate, contextRequest and includes is passed as an
                // empty string, an empty list, null or false.
                return base.GetBy(context, predicate, contextRequest, includes, updateFromTable, propertiesOnlyModifyList, predicateString, relationName, isFreeText, securityExp, spExpression);
            }
        }

        /// <summary>
        /// String read path. predicateString must not be null, because Contains is called on it.
        /// Text after '|' is treated as free text. For "Name = 1|abc", "Name = 1" is parsed by
        /// Filter.ProcessText and "abc" is stored in contextRequest.FreeText. Only the first two
        /// '|' segments are used.
        /// </summary>
        public List<ResetPassword> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            // Unlike the expression path, this EFContext is built from the ContextRequest.
            using (EFContext context = new EFContext(contextRequest))
            {
                BusinessRulesEventArgs<ResetPassword> beforeGetAllEvArgs = null;
                Filter filter = new Filter();

                if (predicateString.Contains("|"))
                {
                    // GetSpecificFilter turns the free text into a Password/Password2 Contains
                    // expression. That expression becomes the filter part "ft" only when it is not
                    // empty.
                    string specificFilter = GetSpecificFilter(predicateString, contextRequest);
                    if (!string.IsNullOrEmpty(specificFilter))
                        filter.SetFilterPart("ft", specificFilter);
                    contextRequest.FreeText = predicateString.Split('|')[1];
                    string restPredicate = predicateString.Split('|')[0];
                    // A predicate such as "|abc", with nothing before the '|', skips ProcessText
                    // and keeps only the free text.
                    if (!string.IsNullOrEmpty(restPredicate))
                    {
                        filter.ProcessText(restPredicate);
                    }
                }
                else
                {
                    filter.ProcessText(predicateString);
                }

                List<string> includesList = new List<string>();
                if (!string.IsNullOrEmpty(includes))
                {
                    // Split on commas with no trimming, so "A, B" gives "A" and " B". Empty
                    // entries from "A,,B" are kept here, and QueryBuild skips them later.
                    includesList = includes.Split(',').ToList();
                }
                List<ResetPassword> returnValue = new List<ResetPassword>();
                // QueryBuild fills SpecificProperties and SelectedFields on
                // contextRequest.CustomQuery and removes from includesList any include that is
                // already selected as a property.
                QueryBuild(predicateString, filter, context, contextRequest, "getby", includesList);

                if (beforeGetAllEvArgs != null)
                {
                    contextRequest = beforeGetAllEvArgs.ContextRequest;
                }

                if (beforeGetAllEvArgs != null)
                {
                    if (beforeGetAllEvArgs.Cancel)
                    {
                        this.context = null;
                        return beforeGetAllEvArgs.Items;
                    }
                    if (!string.IsNullOrEmpty(beforeGetAllEvArgs.StringIncludes))
                        includes = beforeGetAllEvArgs.StringIncludes;
                }

                if (returnValue == null)
                    returnValue = new List<ResetPassword>();

                if (beforeGetAllEvArgs != null)
                {
                    beforeGetAllEvArgs.Items = returnValue;
                }


                // Replaces the caller's CustomQuery with a new one once the query is built. A
                // request reused for a later call therefore no longer carries its earlier filter,
                // paging or selected fields.
                contextRequest.CustomQuery = new CustomQuery();


                if (beforeGetAllEvArgs != null)
                {
                    returnValue = beforeGetAllEvArgs.Items;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// fields is a comma-separated list and must not be null, because Split is called on it. A
        /// blank ResetPassword is passed as the template, and every other base argument is null,
        /// empty or false.
        /// </summary>
        public ResetPassword GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                string updateFromTable = "";
                List<string> propertiesOnlyModifyList = new List<string>();
                string predicateString = null;
                string relationName = null;
                bool isFreeText = false;
                string spExpression = null;
                string securityExp = null;
                
                return GetSummaryOperation(context, new ResetPassword(), function, filterString, usemode, spExpression, predicateString, isFreeText, relationName, securityExp, updateFromTable, contextRequest, fields.Split(',').ToArray<string>());
            }
        }

        /// <summary>
        /// Fills the query's column lists for the string read path. contextRequest.CustomQuery must
        /// already exist, because every step reads it. The method argument decides whether the key
        /// column, the order column and the include fields are added.
        /// </summary>
        protected override void QueryBuild(string predicate, Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            #region Properties
            // When the caller asks for no specific properties, only Password and Password2 are
            // selected by default.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                //Request only selected properties
                contextRequest.CustomQuery.SpecificProperties.Add(ResetPassword.PropertyNames.Password);
                contextRequest.CustomQuery.SpecificProperties.Add(ResetPassword.PropertyNames.Password2);
            }
            // For "getby" and "sum", IdReset is always added so each row keeps its key. The
            // OrderBy property is added too so the sort column is present. For a dotted order such
            // as "Owner.Name", only "Owner" is added.
            if (method == "getby" || method == "sum")
            {
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("IdReset"))
                {                    
                    contextRequest.CustomQuery.SpecificProperties.Add("IdReset");                                        
                }                
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                    {
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split('.')[0];
                    }
                    if (!(contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy)))
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }                
            }

            bool isOnGetDetailsView = contextRequest.IsFromUI("ResetPasswordSet", Core.My.UIActions.GetForDetails, contextRequest);
            
            #endregion
            #region Where
            string securityExpComplete;
            securityExpComplete = predicate + filter.GetFilterComplete();            
            if (isOnGetDetailsView || !string.IsNullOrEmpty(predicate))
            {
            }

            #endregion
            

            #region SelectedFields
            if (method == "sum")
            {                
            }
            BusinessRulesEventArgs<ResetPassword> beforeGetAllEvArgs;
            #endregion
            // SelectedFields is built only when it is still empty. Each specific property becomes
            // a field whose Name and Linq are both the property name. For getby and sum, an
            // include with the same name is removed so it is not selected a second time.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string item in contextRequest.CustomQuery.SpecificProperties)
                {
                    string newItem = item;
                    string newItemLinq = item;
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = item, Linq = newItemLinq });
                    if (method == "getby" || method == "sum")
                    {                        
                        if (includesList.Contains(item))
                            includesList.Remove(item);
                    }
                }
            }


            // Each remaining include that is not empty becomes a projected field. An include
            // "Owner" gives the Linq text "it.Owner as Owner".
            if (method == "getby" || method == "sum")
            {
                foreach (string item in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = item, Linq = "it." + item + " as " + item });
                }
            }
            beforeGetAllEvArgs = null;
            if (!contextRequest.PreventInterceptors)
            {
                
            }
            if (beforeGetAllEvArgs != null)
            {
                contextRequest = beforeGetAllEvArgs.ContextRequest;
            }                        
        }
        
        #region Extra GetBy Methods #1

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            // Same routing as the string overload at the top of the GetBy region: false goes
            // through GetBy(predicate, contextRequest), true goes straight to the expression path
            // with an empty includes list.
            if (!loadRelations)
                return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest, "");
        }

        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            // Paging and ordering go on a new CustomQuery with no user or company attached. The
            // call then reaches the expression path with no includes.
            return GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery() { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }

        /// <summary>
        /// Of the expression overloads, only this one also copies Context.CurrentContext itself
        /// onto the request when restrictions are on.
        /// </summary>
        public List<ResetPassword> GetBy(Expression<Func<ResetPassword, bool>> predicate)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();            
            if (!preventSecurityRestrictions)
            {
                cr.CurrentContext = Context.CurrentContext;
                cr.User = Context.CurrentContext.User;
                cr.Company = Context.CurrentContext.Company;
            }
            cr.CustomQuery.FilterExpressionString = null;
            
            return GetBy(predicate, cr, "");
        }
        #endregion Extra GetBy Methods #1
        /// <summary>
        /// Builds the free-text expression. It returns "" unless the filter contains '|' with text
        /// after it. filter must not be null. For "x|ab\"c" the result is
        /// Password.Contains("ab\\\"c") OR Password2.Contains("ab\\\"c") in expression syntax.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string freeTextExpression = "";

            string freeTextString = string.Empty;
            if (filter.Contains("|"))
            {
                freeTextString = filter.Split('|')[1];
            }
             
            if (!string.IsNullOrEmpty(freeTextString))
            {                
                //Searchs in free text fields
                System.Text.StringBuilder sbSearchIn = new System.Text.StringBuilder();
                // Backslashes are escaped before quotes. In the other order, the backslash added
                // in front of each quote would be doubled again.
                string quote = freeTextString.Replace("\\", "\\\\").Replace("\"", "\\\"");
                StringBuilder sbExpression = new StringBuilder();
                int counter = 1;                
                sbExpression.Append("Password.Contains(\"" + quote + "\")");
                sbExpression.Append(" OR ");
                sbExpression.Append("Password2.Contains(\"" + quote + "\")");
                
                freeTextExpression = sbExpression.ToString();                
            }
            return freeTextExpression;
        }

        #region Extra GetBy Methods #2
        public List<ResetPassword> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            // Passes a null usemode, and the overload below passes a null request, so both end in
            // the full overload with defaults.
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }
        
        public List<ResetPassword> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }
        
        /// <summary>
        /// With an empty orderBy, results are ordered by Password. orderDir is compared after
        /// lowercasing, so "DESC" or "desc" sorts descending and any other value sorts ascending.
        /// extraParams, such as the Guid arrays passed by Delete and UpdateAssociation, are stored
        /// on CustomQuery.ExtraParams.
        /// </summary>
        public List<ResetPassword> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "Password";
            }
            SortDirection sortDir = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))
            {
                if (orderDir != null && orderDir.ToLower() == "desc")
                    sortDir = SortDirection.Descending;
            }

            #region Context

            if (context == null)
                context = new ContextRequest();

            // The caller's UseMode wins. usemode is applied only when the request has none.
            if (context.UseMode == null && usemode != null)
                context.UseMode = usemode;

            if (context.CustomQuery == null)
                context.CustomQuery = new CustomQuery();

            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDir;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;
            // When restrictions are on and the request carries no CurrentContext, User and Company
            // come from Context.CurrentContext, and the method throws if that context, its user or
            // its company is null. A request that already has a CurrentContext is left alone here.
            if (!preventSecurityRestrictions)
            {
                if (context.CurrentContext == null)
                {
                    if (Context.CurrentContext != null && Context.CurrentContext.Company != null
                        && Context.CurrentContext.User != null)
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

            #endregion 
            // GetBy(string, ContextRequest) checks User and Company again before running the
            // string path.
            return GetBy(filter, context);
        }

        public List<ResetPassword> GetBy(string strWhere, ContextRequest contextRequest)
        {
            string filterFinal = strWhere.Replace("*extraFreeText*", "").Replace("()", "");
            #region Context
            // A null request is replaced by a new one, and a CustomQuery is added if that new
            // request lacks one.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                    contextRequest.CustomQuery = new CustomQuery();

            }
            if (!preventSecurityRestrictions)
            {
                // User and Company are filled in only when either one is missing. Both are then
                // taken from Context.CurrentContext, or the method throws if that context lacks a
                // user or a company.
                if (contextRequest.User == null || contextRequest.Company == null)
                {
                    if (Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
                    {
                        contextRequest.User = Context.CurrentContext.User;
                        contextRequest.Company = Context.CurrentContext.Company;
                    }
                    else
                        throw new Exception("The security rule require a specific User and Company ");
                }
            }
            #endregion
            // strWhere itself, not the cleaned filterFinal, becomes the FilterExpressionString and
            // the string predicate. The call runs with no includes.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }

        public List<ResetPassword> GetBy(string strWhere)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strWhere;
            // A null includes string is treated like an empty one by the string path. No user or
            // company is attached on this route.
            return GetBy(strWhere, cr, (string)null);
        }

        public List<ResetPassword> GetBy(string strWhere, string includes)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strWhere;
            // Same as the overload above, but with a comma-separated includes list.
            return GetBy(strWhere, cr, includes);
        }

        #endregion Extra GetBy Methods #2

        #region CreateUpdateSave
        
        public ResetPassword Create(ResetPassword entity)
        {
            // User and Company are read straight from Context.CurrentContext, whatever
            // preventSecurityRestrictions holds.
            ContextRequest cr = new ContextRequest();
            cr.User = Context.CurrentContext.User;
            cr.Company = Context.CurrentContext.Company;
            return Create(entity, cr);
        }

        public ResetPassword Create(ResetPassword entity, ContextRequest contextRequest)
        {
            bool setCurrentOnQuery = false;
            bool preventInterceptors = false;
            // Interceptors are skipped when the request sets PreventInterceptors. A null request
            // leaves them enabled.
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                preventInterceptors = true;
            }
            using (new EFContext())
            {
                ResetPassword itemExist = new ResetPassword();
                #region BeforeCreate                
                if (!preventSecurityRestrictions)
                {

                }
                bool addItem = true;
                BusinessRulesEventArgs<ResetPassword> evArgs = null;
                if (!preventInterceptors)
                {

                }
                // A non-null evArgs with Cancel set returns its Item before anything else happens.
                if (evArgs != null)
                {
                    if (evArgs.Cancel)
                    {
                        context = null;
                        return evArgs.Item;
                    }
                }
                #endregion
                // Clears the instance's context field. On the shared Instance object, this also
                // clears it for every other caller.
                context = null;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventInterceptors = true;
                }
                #region AfterCreate
                if (!preventInterceptors)
                {

                }
                // An event argument with an Item replaces the entity passed in as the return
                // value. Otherwise the entity passed in is returned.
                if (evArgs != null && evArgs.Item != null)
                {
                    return evArgs.Item;
                }
                #endregion
                return entity;
            }
        }

        public void Create(List<ResetPassword> entities)
        {
            // Builds one request from the current user and company and uses it for every entity in
            // the list.
            ContextRequest cr = new ContextRequest();
            cr.User = Context.CurrentContext.User;
            cr.Company = Context.CurrentContext.Company;
            Create(entities, cr);
        }

        public void Create(List<ResetPassword> entities, ContextRequest contextRequest)
        {
            // Each entity goes through the single-item Create in list order, with the same
            // request.
            foreach (ResetPassword entity in entities)
            {
                Create(entity, contextRequest);
            }
        }

        public void CreateOrUpdateBulk(List<ResetPassword> entities, ContextRequest contextRequest)
        {
            // The "cu" key reaches the branch of CreateOrUpdateBulk that inserts or updates each
            // row.
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }
        private void CreateOrUpdateBulk(List<ResetPassword> entities, string actionKey, ContextRequest contextRequest)
        {
            // An empty list returns at once without opening a context. entities must not be null.
            if (entities.Count() > 0)
            {
                bool setCurrentOnQuery = false;
                bool preventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventInterceptors = true;
                }
                #region BeforeCreate
                foreach (ResetPassword entity in entities)
                {
                    if (!preventSecurityRestrictions)
                    {
                        if (actionKey != "u")
                        {

                        }
                    }                    
                }

                #endregion
                using (EFContext context = new EFContext())
                {
                    // actionKey "c" inserts, "u" updates, and any other key, including "cu",
                    // inserts or updates through EFCore.BulkExtensions. These calls use the
                    // context opened by the using block.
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
        public void CreateBulk(List<ResetPassword> entities, ContextRequest contextRequest)
        {
            // The "c" key reaches BulkInsert only, so rows that already exist are not updated
            // here.
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }
        public ResetPassword Update(ResetPassword entity)
        {
            // Uses the current user and company, like the parameterless Create.
            ContextRequest cr = new ContextRequest();
            cr.User = Context.CurrentContext.User;
            cr.Company = Context.CurrentContext.Company;
            return Update(entity, cr);
        }

        public ResetPassword Update(ResetPassword entity, ContextRequest contextRequest)
        {
            // A null request is replaced by one carrying the current user and company, so code
            // below never sees a null request.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            ResetPassword returnValue = null;
            using (EFContext context = new EFContext())
            {                
                #region BeforeUpdate
                BusinessRulesEventArgs<ResetPassword> evArgs = null;
                bool preventInterceptors = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventInterceptors = true;
                }
                #region Virtual
                if (!preventInterceptors)
                {

                }
                // A non-null evArgs with Cancel set returns its Item at once.
                if (evArgs != null)
                {
                    if (evArgs.Cancel)
                    {
                        return evArgs.Item;
                    }
                }
                #endregion
                #endregion
                if (returnValue == null)
                    returnValue = new ResetPassword();

                #region AfterUpdate
                if (!preventInterceptors)
                {

                }
                #endregion
                return returnValue;
            }
        }

        public ResetPassword Save(ResetPassword entity)
        {
            // Save always takes the Create path. It never calls Update.
            return Create(entity);
        }

        public int Save(List<ResetPassword> entities)
        {
            // Returns the number of entities passed in, taken from the list, not a count read back
            // from the store.
            Create(entities);
            return entities.Count;
        }

        #endregion CreateUpdateSave 

        #region Delete       
        public void Delete(ResetPassword entity)
        {
            // A null request is passed on, and the list overload accepts null.
            Delete(entity, null);
        }

        public void Delete(ResetPassword entity, ContextRequest contextRequest)
        {
            // Wraps the single entity in a list, so even one item goes through the list path and
            // its error logging.
            List<ResetPassword> entities = new List<ResetPassword>();
            entities.Add(entity);
            Delete(entities, contextRequest);
        }

        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            // The rows to delete are fetched by a new object built with the parameterless
            // constructor, not by this object. guids reach the query as ExtraParams. The found
            // items are then deleted through this object's list path.
            ResetPasswordSetBR bc = new ResetPasswordSetBR();
            List<ResetPassword> items = bc.GetBy(query, pageSize: null, page: null, orderBy: null, orderDir: null, usemode: null, context: contextRequest, extraParams: new object[] { guids });
            Delete(items, contextRequest);
        }
        
        /// <summary>
        /// Deletes a ResetPassword object from the repository.
        /// </summary> 
        /// <param name="entity">ResetPassword object.</param>
        public void Delete(ResetPassword entity, ContextRequest contextRequest, BusinessRulesEventArgs<ResetPassword> bEvArgs = null)
        {
            using (new EFContext())
            {

                BusinessRulesEventArgs<ResetPassword> evArgs = null;
                List<ResetPassword> entities = new List<ResetPassword>();
                entities.Add(entity);
                #region BeforeDelete
                // The list overload passes its shared event args as bEvArgs. When bEvArgs has
                // PreventPartialPropagate set, the per-item blocks below are skipped.
                if (bEvArgs == null || !bEvArgs.PreventPartialPropagate)
                {
                }
                if (evArgs != null)
                {
                    if (evArgs.Cancel)
                    {
                        context = null;
                        return;
                    }
                }
                #endregion

                #region Virtual
                if (bEvArgs == null || !bEvArgs.PreventPartialPropagate)
                {
                    // When no event args exist yet, new ones are built for just this entity, with
                    // Items left null.
                    if (evArgs == null)
                        evArgs = new BusinessRulesEventArgs<ResetPassword> { ContextRequest = contextRequest, Item = entity, Items = null };
                    
                }

                #endregion
            }
        }

        /// <summary>
        /// Deletes an list of ResetPassword objects from the repository.
        /// </summary>
        /// <param name="entities">List of ResetPassword implements.</param>
        public void Delete(List<ResetPassword> entities, ContextRequest contextRequest = null)
        {
            #region BeforeGetById
            BusinessRulesEventArgs<ResetPassword> evArgs = null;
            if (evArgs != null)
            {
                if (evArgs.Cancel)
                {
                    context = null;
                    return;
                }
            }

            #endregion
            bool allReviewOk = true;


            BusinessRulesEventArgs<ResetPassword> evDeleteArgs = new BusinessRulesEventArgs<ResetPassword>();
            if (evArgs != null)
            {
                evDeleteArgs = evArgs;
            }
            else
            {
                // For one entity, Item is that entity. For three entities, Item is null and Items
                // holds all three. One args object is shared by every per-item call.
                evDeleteArgs = new BusinessRulesEventArgs<ResetPassword> { ContextRequest = contextRequest, Item = entities.Count == 1 ? entities[0] : null, Items = entities };
            }
            // Each entity is deleted on its own. An exception from one is logged with
            // EventLog.Error and the loop goes on to the next, so one failure does not stop the
            // rest.
            foreach (ResetPassword entryInGroup in entities)
            {
                try
                {
                    Delete(entryInGroup, contextRequest, evDeleteArgs);
                }
                catch (Exception ex)
                {                    
                    EventLog.Error(ex);
                    allReviewOk = false;
                }
            }

            #region AfterDelete
            // The final args record the number of entities requested in CountResult.
            if (evArgs == null)
                evArgs = new BusinessRulesEventArgs<ResetPassword> { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };
            #endregion
        }

        #endregion Delete

        #region GetCount
        public int GetCount(Expression<Func<ResetPassword, bool>> predicate)
        {
            // Uses the current user and company and passes the expression on to the overload
            // below.
            ContextRequest cr = new ContextRequest();
            cr.User = Context.CurrentContext.User;
            cr.Company = Context.CurrentContext.Company;
            return GetCount(predicate, cr);
        }



        public int GetCount(Expression<Func<ResetPassword, bool>> predicate, ContextRequest contextRequest)
        {
            BusinessRulesEventArgs<ResetPassword> evArgs = null;
            if (evArgs != null)
            {
                if (evArgs.Cancel)
                {
                    return evArgs.CountResult;
                }
            }
            return 0;
        }

        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            // Passes a null usemode.
            return GetCount(predicate, null, contextRequest);
        }


        public int GetCount(string predicate)
        {
            // The string count overloads build their request from Context.CurrentContext and pass
            // it on.
            ContextRequest cr = new ContextRequest();
            cr.User = Context.CurrentContext.User;
            cr.Company = Context.CurrentContext.Company;
            return GetCount(predicate, cr);
        }

        public int GetCount(string predicate, string usemode)
        {
            ContextRequest cr = new ContextRequest();
            cr.User = Context.CurrentContext.User;
            cr.Company = Context.CurrentContext.Company;
            return GetCount(predicate, usemode, cr);
        }



        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            // The string predicate is replaced by the free-text expression. "x|abc" becomes the
            // Password/Password2 Contains expression, and a predicate with no '|' becomes "".
            predicate = GetSpecificFilter(predicate, contextRequest);

            BusinessRulesEventArgs<ResetPassword> evArgs = null;
            if (evArgs != null)
            {
                if (evArgs.Cancel)
                {
                    return evArgs.CountResult;
                }
            }
            return 0;
        }


        public int GetCount()
        {
            // Uses an always-true predicate through the expression count overload.
            return GetCount(p => true);
        }
        #endregion

        #region UpdateAssociation

        // 1 Update Associaction from Grid
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            // Loads the items selected by query and ids, and looks up the module from the "area"
            // route or query value read through contextRequest.ContextAccessor. contextRequest
            // must not be null here.
            List<ResetPassword> items = GetBy(query, pageSize: null, page: null, orderBy: null, orderDir: null, usemode: null, context: contextRequest, extraParams: new object[] { ids });
            secModule module = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (ResetPassword item in items)
            {
                Guid? id;
                id = null;
                // An empty relationValue leaves id null. Any other value must parse as a Guid, or
                // Guid.Parse throws.
                if (!string.IsNullOrEmpty(relationValue))
                {
                    id = Guid.Parse(relationValue);
                }

                // A relation containing '.' must have the form "Collection.Property|KeyProperty".
                // For "Items.ParentId|OtherId", a new element of the Items list type gets ParentId
                // set to this item's key value and OtherId set to relationValue. Without a '|' the
                // split indexing throws.
                if (relation.Contains("."))
                {
                    #region If Property is from children to update                    
                    string[] split = relation.Split('|');
                    string[] split2 = split[0].Split('.');
                    string associationPropertyName = split2[0];
                    string associationPropertyNestedName = split2[1];
                    string associationEntityKey = split[1];

                    PropertyInfo associationEntityPropInfo = item.GetType().GetProperty(associationPropertyName);
                    
                    Type associationEntity = Entities.Utils.GetTypeFromList(associationEntityPropInfo);
                    object newChild = Activator.CreateInstance(associationEntity);

                    PropertyInfo iEntityPropInfo = newChild.GetType().GetProperty(associationPropertyNestedName);

                    SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute associationEntityDescriptor = Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(associationEntity);

                    PropertyInfo iEntityCodePropInfo = newChild.GetType().GetProperty(associationEntityKey);
                    
                    // The child is built only when both properties exist and its type carries
                    // EntityInfoAttribute. The item's key is read through the PropertyKeyName of
                    // the item's own EntityInfoAttribute.
                    if (iEntityPropInfo != null && associationEntityDescriptor != null && iEntityCodePropInfo != null)
                    {
                        SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute entityDescriptorItem = Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                        object iEntityKeyValue = item.GetType().GetProperty(entityDescriptorItem.PropertyKeyName).GetValue(item);
                        if(iEntityKeyValue != null)
                            iEntityPropInfo.SetValue(newChild, iEntityKeyValue);
                        // relationValue is parsed again here, so in this branch it must hold a
                        // Guid, even though an empty value was accepted above.
                        iEntityCodePropInfo.SetValue(newChild, Guid.Parse(relationValue));
                        // EntityName and EntitySetName are read as static fields of the child's
                        // type and, with the module namespace, tell CreateItemFromApp what to
                        // create.
                        object eName = newChild.GetType().GetField("EntityName").GetValue(null);
                        object eSetName = newChild.GetType().GetField("EntitySetName").GetValue(null);
                        Core.Apps.Integration.CreateItemFromApp(eName.ToString(), eSetName.ToString(), module.ModuleNamespace, newChild, contextRequest);
                    }

                    #endregion
                }
                else
                {
                    #region If Property is to update

                    // Without a '.', relation names a reference property on the item. Its type
                    // must carry EntityInfoAttribute, or the item is left unchanged.
                    PropertyInfo entityPropInfo = item.GetType().GetProperty(relation);
                    SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute propertyDescriptor = Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(entityPropInfo.PropertyType);

                    if (propertyDescriptor != null)
                    {
                        object newItem = Activator.CreateInstance(entityPropInfo.PropertyType);
                        // With an id, a new instance of the referenced type whose key property
                        // holds that id is assigned. With an empty relationValue the reference is
                        // set to null. In both cases the item is then passed to Update with the
                        // same request.
                        if (id.HasValue)
                        {
                            entityPropInfo.PropertyType.GetProperty(propertyDescriptor.PropertyKeyName).SetValue(newItem, id);
                            item.GetType().GetProperty(relation).SetValue(item, newItem);
                        }
                        else
                        {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }
                        Update(item, contextRequest);
                    }
                    #endregion
                }
            }
        }
        #endregion
    }
}
