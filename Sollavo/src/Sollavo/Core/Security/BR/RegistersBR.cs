/*
 * Business-rule layer for Register entities on top of BRBase<Register>. Many public GetBy,
 * GetByKey, GetAll and GetCount overloads fill in a ContextRequest and funnel into a few core
 * methods. Text filters end in GetBy(string, ContextRequest, string): it splits "filter|free
 * text", turns the free text into a Contains filter through GetSpecificFilter, and lets QueryBuild
 * fill the selected fields. Expression filters end in the eleven-argument GetBy with a fresh
 * EFContext. Unless the inherited preventSecurityRestrictions flag is set, the current user and
 * company from Context.CurrentContext are attached, and some paths throw when either is missing.
 * Writes cover single Create, Update and Delete, bulk insert or update through
 * EFCore.BulkExtensions, and UpdateAssociation, which rewires relations by reflection; data
 * methods open their own EFContext per call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Data;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.My;
using System.Reflection;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.Configuration;
using System.Linq;
using System.Linq.Expressions;
using SOLLAVO.Core.Apps;
using System.Xml.Serialization;
using LinqKit;
using Newtonsoft.Json;
using EFCore.BulkExtensions;


using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Web;

using Microsoft.AspNetCore.Http;
using SOLLAVO.Core.Cache;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Serves Register entities under app key "SOLLAVOCoreSecurity" and entity key "Register". The
    /// four OnVirtual overrides below have empty bodies, so those base hooks add no behaviour for
    /// this entity.
    /// </summary>
    public class RegistersBR : SOLLAVO.Core.BR.BRBase<Register>
    {

        protected override void OnVirtualGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<Register> e)
        {
        }


        protected override void OnVirtualCounting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<Register> e)
        {
        }


        protected override void OnVirtualTaken(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<Register> e)
        {
        }


        protected override void OnVirtualSummaryOperation(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<Register> e)
        {
        }
        /// <summary>
        /// Returns a fresh instance on every call, unlike Instance, which hands out one shared
        /// object.
        /// </summary>
        public static RegistersBR NewInstance()
        {
            return new RegistersBR();
        }

        /// <summary>
        /// Creates the shared object in the static singlenton field on first read and returns that
        /// same object afterwards. It is built with the default constructor, so security
        /// restrictions stay on for it.
        /// </summary>
        public static RegistersBR Instance
        {
            get
            {
                if (singlenton == null) singlenton = new RegistersBR();
                return singlenton;
            }
        }
		public bool PreventAuditTrail { get; set; }
        
        /// <summary>
        /// Per-instance EF context created in both constructors. Create, Delete and the cancel path
        /// of the text GetBy set it to null, while the query and write methods shown open their own
        /// EFContext in using blocks instead.
        /// </summary>
        private EFContext context = null;
        public RegistersBR()
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "Register";
            context = new EFContext();
        }
		/// <summary>
		/// Passing true sets the inherited preventSecurityRestrictions flag. The query overloads
		/// then skip attaching the current user and company, and skip the checks that otherwise
		/// throw when either is missing.
		/// </summary>
		public RegistersBR(bool preventSecurity)
        {
			AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "Register";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }
    
        /// <summary>
        /// Matches every row with an always-true predicate. The call resolves to GetBy(predicate),
        /// so the current context, user and company are attached unless security restrictions are
        /// off.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetAll()
        {
            return GetBy(p=>true);
        }
        /// <summary>
        /// The include string is a comma-separated list of navigation names. This route goes
        /// through GetBy(predicate, string), which builds a bare ContextRequest with no user or
        /// company.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetAll(string includes)
        {
            return GetBy(p=>true, includes);
        }
        /// <summary>
        /// Loads relations by default; see the two-argument overload.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetByKey(System.Int32 idRegister)
        {
            return GetByKey(idRegister, true);
        }
        
        /// <summary>
        /// Builds the key filter as text, e.g. idRegister 42 gives "IdRegister = 42", and also
        /// stores it as the CustomQuery filter string before routing through the string-based
        /// GetBy. The first match or null is returned.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetByKey(System.Int32 idRegister, Boolean loadIncludes)
        {
            Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate = PredicateBuilder.True<SOLLAVO.Core.Security.BusinessObjects.Register>();
                   
            string strWhere = "IdRegister = " + idRegister.ToString();

            Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicateRequest = null;
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            
            return GetBy(strWhere, loadIncludes, contextRequest).FirstOrDefault();
        }

        /// <summary>
        /// With loadRelations false the call goes through GetBy(string, ContextRequest), which
        /// fills in or demands the user and company. With true it goes straight to the core string
        /// overload with an empty include list, which skips that check.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations) return GetBy(strWhere, contextRequest);
            else return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Same split as the overload above, but each branch gets a new ContextRequest, so the
        /// false branch depends on the current user and company being available unless restrictions
        /// are off.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations) return GetBy(strWhere, new ContextRequest());
            else return GetBy(strWhere, new ContextRequest(), "");
        }

        /// <summary>
        /// Filters by a lambda on IdRegister rather than a text filter, so the include lambdas
        /// reach the expression overload that turns them into a comma list.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetByKey(System.Int32 idRegister, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, object>>[] includes)
        {
            string strWhere = "IdRegister = " + idRegister.ToString();

            Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate 
			= p => p.IdRegister == idRegister;
            return GetBy(predicate, includes).FirstOrDefault();
        }
        /// <summary>
        /// Text-filter lookup by key. The includes string passes through unchanged, and the first
        /// match or null is returned.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetByKey(System.Int32 idRegister, string includes)
        {
            string strWhere = "IdRegister = " + idRegister.ToString();
            return GetBy(strWhere, includes).FirstOrDefault();
        }
        /// <summary>
        /// Delegates with no ContextRequest, so the four-argument overload builds one marked as a
        /// by-key query.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetByKey(System.Int32 idRegister, string usemode, string includes)
        {
            return GetByKey(idRegister, usemode, null, includes);
        }
        /// <summary>
        /// A supplied context is used as given: its CustomQuery keeps whatever filter and IsByKey
        /// values the caller set, and usemode is not applied. Only when context is null is a new
        /// one flagged IsByKey and given the "IdRegister = n" filter and the use mode.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetByKey(System.Int32 idRegister, string usemode, ContextRequest context, string includes)
        {
            string strWhere = "IdRegister = " + idRegister.ToString();
            
            if (context == null)
            {
                context = new SOLLAVO.Core.My.ContextRequest();
                context.CustomQuery = new CustomQuery();
				context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = strWhere;
                context.UseMode = usemode;
            }
            return GetBy(strWhere, context, includes).FirstOrDefault();
        }
        /// <summary>
        /// Paging without ordering; page and pageSize are nullable and pass through untouched.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, int? pageSize, int? page)
        {
            return GetBy(predicate, pageSize, page, null, null);
            
        }
        /// <summary>
        /// Routes to the string-includes overload with an empty include list.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }
        /// <summary>
        /// Turns each include lambda into its path string with Utils.IncludeToString and joins the
        /// paths with commas; e.g. two lambdas give "A,B". A null array or an empty one yields an
        /// empty include string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, ContextRequest contextRequest, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, object>>[] includes)
        {            
            StringBuilder builder = new StringBuilder();
            if (includes != null)
            {
                foreach (Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, object>> includeExpression in includes)
                {
                    if (builder.Length > 0) builder.Append(",");
                    builder.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(includeExpression));
                }
            }
            return GetBy(predicate, contextRequest, builder.ToString());
        }

        /// <summary>
        /// The context built here carries no user or company and an empty filter string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, string includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Unlike the string-includes sibling, this overload attaches the current user and company
        /// unless security restrictions are off, then hands the lambdas to the overload that turns
        /// them into strings.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, params Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, object>>[] includes)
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
        /// A null predicate becomes always-true. The remaining locals are starting values for the
        /// eleven-argument GetBy, which receives the new EFContext and runs inside this using
        /// block, so the context is disposed once it returns.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            using (EFContext efContext = new EFContext())
            {
                string predicateString = "";
                List<string> addExtraFreeText = new List<string>();
                if (predicate == null) predicate = PredicateBuilder.True<SOLLAVO.Core.Security.BusinessObjects.Register>();
                string cacheKey = null;
                Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> cachePredicate = null;
                bool preventDefaultPredicate = false;
                string extraFreeText = null;
                Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> extraPredicate = null;
                return GetBy(efContext, predicate, contextRequest, includes, predicateString, addExtraFreeText, extraFreeText, cacheKey, preventDefaultPredicate, cachePredicate, extraPredicate);
            }
        }

        /// <summary>
        /// Core text-filter query. A predicateString with a pipe is read as "filter|free text":
        /// "Email = 1|ann" sends "Email = 1" to Filter.ProcessText, and sends "ann" both to
        /// contextRequest.FreeText and, through GetSpecificFilter, to the "ft" filter part. Without
        /// a pipe the whole string goes to ProcessText. A null string throws at Contains.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            using (EFContext efContext = new EFContext(contextRequest))
            {
                SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e = null;
                Filter filter = new Filter();
                if (predicateString.Contains("|")) {
                    string filterPart = GetSpecificFilter(predicateString, contextRequest);
                    if (!string.IsNullOrEmpty(filterPart))
                        filter.SetFilterPart("ft", filterPart);
                    // Only the segment between the first pipe and any later pipe is taken as free
                    // text.
                    contextRequest.FreeText = predicateString.Split(char.Parse("|"))[1];
                    string textPart = predicateString.Split(char.Parse("|"))[0];
                    if (!string.IsNullOrEmpty(textPart)) {
                        filter.ProcessText(textPart);
                    }
                } else {
                    filter.ProcessText(predicateString);
                }

                // Includes arrive as one comma-separated string and are split into the list that
                // QueryBuild trims and projects.
                List<string> includesList = new List<string>();
                if (!string.IsNullOrEmpty(includes)) {
                    includesList = includes.Split(char.Parse(",")).ToList();
                }

                List<SOLLAVO.Core.Security.BusinessObjects.Register> items = new List<SOLLAVO.Core.Security.BusinessObjects.Register>();
                
                // QueryBuild changes contextRequest.CustomQuery (specific properties and selected
                // fields) and includesList in place; it returns nothing.
                QueryBuild(predicateString, filter, efContext, contextRequest, "getby", includesList);
                
                
                if (e != null) {
                    contextRequest = e.ContextRequest;
                }
                if (e != null) {
                    if (e.Cancel) {
                        this.context = null;
                        return e.Items;
                    }

                    if (!string.IsNullOrEmpty(e.StringIncludes)) includes = e.StringIncludes;
                }


                 

                if (items == null) items = new List<SOLLAVO.Core.Security.BusinessObjects.Register>();
                if (e != null) {
                    e.Items = items;
                }

                // The CustomQuery is replaced after the query is built, so a caller that reuses
                // this ContextRequest does not carry over this call's filter, paging or
                // projection.
                contextRequest.CustomQuery = new CustomQuery();
                if (e != null) {
                    items = e.Items;
                }
                return items;
            }
        }

        /// <summary>
        /// fields is a comma-separated list of properties for the summary function and must not be
        /// null, since it is split here. The blank Register item and the null or empty locals are
        /// passed to GetSummaryOperation as starting values.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext efContext = new EFContext(contextRequest))
            {
                string predicateString = "";
                List<string> addExtraFreeText = new List<string>();
                string cacheKey = null;
                string includes = null;
                bool preventDefaultPredicate = false;
                string cachePredicate = null;
                string extraPredicate = null;

                SOLLAVO.Core.Security.BusinessObjects.Register item = new SOLLAVO.Core.Security.BusinessObjects.Register();

                return GetSummaryOperation(efContext, item, function, filterString, usemode, cacheKey, includes, preventDefaultPredicate, cachePredicate, extraPredicate, predicateString, contextRequest, fields.Split(char.Parse(",")).ToArray());
            }
        }

        /// <summary>
        /// Fills the projection on contextRequest.CustomQuery before a query runs. The method
        /// string selects the extra steps: "getby" and "sum" get key, order-by and include
        /// handling, while other values only get the default properties and selected fields.
        /// </summary>
        protected override void QueryBuild(string predicate, Filter filter, Microsoft.EntityFrameworkCore.DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList) {

            // Only when the caller chose no specific properties are the seven Register properties
            // listed below used as the default set.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {

            contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.Register.PropertyNames.UserName);
            contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.Register.PropertyNames.Email);
            contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.Register.PropertyNames.Password);
            contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.Register.PropertyNames.Password2);
            contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.Register.PropertyNames.FirstName);
            contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.Register.PropertyNames.LastName);
            contextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.Register.PropertyNames.Buttons);
            }

            // Restricted to "getby" and "sum" so that the key is always in the rows read back.
            if (method == "getby" || method == "sum")
            {
                // FORCE ADD KEYS TO SELECT
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("IdRegister"))
                {
                contextRequest.CustomQuery.SpecificProperties.Add("IdRegister");
                }

                // FORCE ADD ORDER BY PROPERTY
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    // For a dotted OrderBy only the first segment is added; e.g. OrderBy "A.B"
                    // adds "A" to the specific properties, and "UserName" adds itself unless it is
                    // already present.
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

            bool isInUI = contextRequest.IsFromUI("Registers", SOLLAVO.Core.My.UIActions.GetForDetails, contextRequest);
            string queryPredicate = predicate + filter.GetFilterComplete();
            
            if (isInUI || !string.IsNullOrEmpty(predicate))
            {
            }

               
            
            if (method == "sum") {

            }

            SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e;
           
            // Selected fields are built only when none were given, each using the property name
            // both as Name and as its Linq text.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string key in contextRequest.CustomQuery.SpecificProperties)
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SOLLAVO.Core.BR.SelectedField()
                    {
                        Name = key,
                        Linq = key
                    });
                    if (method == "getby" || method == "sum")
                    {

                        // An include that is already a plain selected property is dropped so the
                        // same name is not projected twice.
                        if (includesList.Contains(key)) includesList.Remove(key);
                    }
                }
            }
            if (method == "getby" || method == "sum")
            {
                // Each remaining non-empty include becomes a projected field; e.g. include "X"
                // gives Linq "it.X as X".
                foreach (string include in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    
                    contextRequest.CustomQuery.SelectedFields.Add(new SOLLAVO.Core.BR.SelectedField()
                    {
                        Name = include,
                        Linq = "it." + include + " as " + include
                    });
                } 
            }

            e = null;
            if (!contextRequest.PreventInterceptors) {
            
                }
           

            if (e != null) {
                contextRequest = e.ContextRequest;
            }

            
        }

        
        /// <summary>
        /// Either branch ends in the three-argument expression overload with an empty include
        /// string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            
            if (!loadRelations) return GetBy(predicate, contextRequest);
            else return GetBy(predicate, contextRequest, "");
        }        

        /// <summary>
        /// Builds a ContextRequest that holds only the paging and ordering values, with no user or
        /// company, and routes it through the expression overload.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, int? pageSize, int? page, string orderBy, SOLLAVO.Core.Data.SortDirection? sortDirection)
        {
            return GetBy(predicate, new ContextRequest(){ CustomQuery = new CustomQuery{ Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }
        
        /// <summary>
        /// Unlike most expression overloads this one also sets CurrentContext, then runs with no
        /// includes and a null filter string.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Builds a free-text filter from the part of filter after the first pipe, and returns ""
        /// when there is no pipe or the free text is empty. E.g. "x|ann" yields
        /// UserName.Contains("ann") OR Email.Contains("ann") OR ... across the six string
        /// properties listed.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {

            string specificFilter = "";
            string freeText = string.Empty;
            
            if (filter.Contains("|")) {
                freeText = filter.Split(char.Parse("|"))[1];
            }
            
            if (!string.IsNullOrEmpty(freeText))
            {
                StringBuilder builderComplete = new StringBuilder();
                // The free text is escaped before it is placed inside the quoted Contains
                // literals, so a quote in the search text cannot end the literal early.
                string text = EscapeFilterLiteral(freeText);
                StringBuilder builder = new StringBuilder();

                int numDossier = 1;
                builder.Append(string.Format("UserName.Contains(\"{0}\")", text));
                builder.Append(" OR ");
                builder.Append(string.Format("Email.Contains(\"{0}\")", text));
                builder.Append(" OR ");
                builder.Append(string.Format("Password.Contains(\"{0}\")", text));
                builder.Append(" OR ");
                builder.Append(string.Format("Password2.Contains(\"{0}\")", text));
                builder.Append(" OR ");
                builder.Append(string.Format("FirstName.Contains(\"{0}\")", text));
                builder.Append(" OR ");
                builder.Append(string.Format("LastName.Contains(\"{0}\")", text));
                specificFilter = builder.ToString();

            }
            return specificFilter;
        }

        /// <summary>
        /// Doubles each backslash and each double quote; e.g. a"b\c becomes a""b\\c. Null or empty
        /// input is returned unchanged.
        /// </summary>
        private static string EscapeFilterLiteral(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Replace("\\", "\\\\").Replace("\"", "\"\"");
        }

        

        
   

        /// <summary>
        /// Step in the overload chain that adds a null usemode.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Main paged text query. OrderBy defaults to "UserName", and direction is descending only
        /// when orderDir is "desc" in any letter case, otherwise ascending. A null context is
        /// created, and an existing UseMode wins over usemode, while ExtraParams, ordering and
        /// paging always overwrite the CustomQuery values.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {

            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "UserName";
            }
            SortDirection direction = SortDirection.Ascending;

            if (!string.IsNullOrEmpty(orderDir))
            {
                if (orderDir.ToLower() == "desc") direction = SortDirection.Descending;
            }

            if (context == null) context = new ContextRequest();
            if (context.UseMode == null && usemode != null) context.UseMode = usemode;
            if (context.CustomQuery == null) context.CustomQuery = new CustomQuery();
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = direction;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            



            // With restrictions on and no CurrentContext on the request, the current user and
            // company are copied in. An exception is thrown if the current context, its user or
            // its company is missing. A request that already has a CurrentContext skips this and
            // keeps its own user and company.
            if (!preventSecurityRestrictions)
            {
                if (context.CurrentContext == null) {
                    if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
                    {
                        context.User = SOLLAVO.Core.My.Context.CurrentContext.User;context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                    }
                    else
                    {
                        throw new Exception("The security rule require a specific user and company");
                    }
                
                }

                
            }
            
            // GetBy(filter, context) runs a second user and company check before the core query.
            return GetBy(filter, context);
        }

        /// <summary>
        /// Fills user and company from the current context when either is missing, and throws if
        /// the current context lacks either. A caller-supplied request needs a non-null
        /// CustomQuery, because the filter string is written into it before the core query runs
        /// with no includes.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string strWhere, ContextRequest contextRequest)
        {
            string clearWhere = strWhere.Replace("*extraFreeText*", "").Replace("()", "");
            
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
            return GetBy(strWhere, contextRequest, ""); ;
        }

        /// <summary>
        /// No user or company is attached, and includes is null, which the core overload treats as
        /// no includes because it tests IsNullOrEmpty.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string strWhere)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, null); ;
        }
        /// <summary>
        /// Same as the overload above, but with a comma-separated include list.
        /// </summary>
        public List<SOLLAVO.Core.Security.BusinessObjects.Register> GetBy(string strWhere, string includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, includes); ;
        }

        
        /// <summary>
        /// Copies the current user and company into a fresh request; Context.CurrentContext must be
        /// set or this throws.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register Create(SOLLAVO.Core.Security.BusinessObjects.Register entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Create(entity, contextRequest);
        }

        /// <summary>
        /// Opens its own EFContext and clears the instance context field. When no event arguments
        /// supply an item, the entity passed in is the return value.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register Create(SOLLAVO.Core.Security.BusinessObjects.Register entity, ContextRequest contextRequest)
        {
            
            bool retSendEvent = false;
            bool preventIntercept = false;
            // PreventInterceptors on the request turns off the interceptor branches for this call.
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                preventIntercept = true;
            }
            using (EFContext context = new EFContext())
            {
                SOLLAVO.Core.Security.BusinessObjects.Register newItem = new SOLLAVO.Core.Security.BusinessObjects.Register();
                if (!preventSecurityRestrictions)
                {
                
                }

                SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e = null;
                if (!preventIntercept)
                {
                    
                }

                if (e != null)
                {
                    if (e.Cancel)
                    {
                        this.context = null;
                        return e.Item;
                    }
                }

                

                this.context = null;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventIntercept = true;
                }
                if (!preventIntercept)
                {
                }
                if (e != null && e.Item != null)
                {
                    return e.Item;
                }
                return entity;
            }
        }

        /// <summary>
        /// Runs Create once per entity in list order, each with the same request built from the
        /// current user and company.
        /// </summary>
        public void Create(List<SOLLAVO.Core.Security.BusinessObjects.Register> entities)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            Create(entities, contextRequest);
        }

        
        /// <summary>
        /// An exception from one Create stops the loop, so later entities in the list are not
        /// processed.
        /// </summary>
        public void Create(List<SOLLAVO.Core.Security.BusinessObjects.Register> entities, ContextRequest contextRequest)
        {          
            foreach(SOLLAVO.Core.Security.BusinessObjects.Register entity in entities)
            {
                Create(entity, contextRequest);
            }            
        }
        /// <summary>
        /// The public bulk path uses action key "cu", which falls to the insert-or-update branch.
        /// </summary>
        public void CreateOrUpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.Register> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// Does nothing on an empty list; a null list throws at Count. Action "c" maps to
        /// BulkInsert, "u" to BulkUpdate and any other key to BulkInsertOrUpdate, all from
        /// EFCore.BulkExtensions. The whole list goes in one call on a context opened and disposed
        /// here.
        /// </summary>
        private void CreateOrUpdateBulk(List<SOLLAVO.Core.Security.BusinessObjects.Register> entities, string actionKey, ContextRequest contextRequest)
        {
            
            if (entities.Count() > 0)
            {

                bool retSendEvent = false;
                bool preventIntercept = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventIntercept = true;
                }

                
                foreach (SOLLAVO.Core.Security.BusinessObjects.Register entity in entities)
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
                        context.BulkInsert<SOLLAVO.Core.Security.BusinessObjects.Register>(entities);
                    }
                    else if (actionKey == "u")
                    { 
                        context.BulkUpdate<SOLLAVO.Core.Security.BusinessObjects.Register>(entities);
                    }
                    else
                    { 
                        context.BulkInsertOrUpdate<SOLLAVO.Core.Security.BusinessObjects.Register>(entities);
                    }
                    
                }

            }
        }

        /// <summary>
        /// Insert-only bulk path.
        /// </summary>
        public void CreateBulk(List<SOLLAVO.Core.Security.BusinessObjects.Register> entities, ContextRequest contextRequest)
        {
            
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        


        /// <summary>
        /// Builds the request from the current user and company.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register Update(SOLLAVO.Core.Security.BusinessObjects.Register entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

        /// <summary>
        /// A null request is replaced by one holding the current user and company. The value
        /// returned is newEntity, set to a new Register when still null, so callers get that object
        /// rather than the argument. A cancelling event returns its Item instead.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register Update(SOLLAVO.Core.Security.BusinessObjects.Register entity, ContextRequest contextRequest)
        {
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                    contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            SOLLAVO.Core.Security.BusinessObjects.Register newEntity = null;
            
            using (EFContext context = new EFContext())
            {
                SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e = null;
                bool preventIntercept = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    preventIntercept = true;
                }
                if (!preventIntercept)
                {
                   
                    
                }
                if (e != null)
                {
                    if (e.Cancel)
                    {
                        return e.Item;
                    }
                }

                if (newEntity == null) newEntity = new SOLLAVO.Core.Security.BusinessObjects.Register();
                if (!preventIntercept)
                {
                    
                }
                return newEntity;
            }            
        }
        
        /// <summary>
        /// Save maps straight to the single-entity Create with the current user and company.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register Save(SOLLAVO.Core.Security.BusinessObjects.Register entity)
        {
            return Create(entity);
        }
        /// <summary>
        /// The count returned is the size of the list passed in, not a number read back from
        /// storage.
        /// </summary>
        public int Save(List<SOLLAVO.Core.Security.BusinessObjects.Register> entities)
        {
            Create(entities);
            return entities.Count();
        }

        public void Delete(SOLLAVO.Core.Security.BusinessObjects.Register entity)
        {                              
            Delete(entity, null);      
        }

        public void Delete(SOLLAVO.Core.Security.BusinessObjects.Register entity, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.Register> entities = new List<SOLLAVO.Core.Security.BusinessObjects.Register>();
            entities.Add(entity);
            Delete(entities, contextRequest);

        }

        /// <summary>
        /// Loads the targets through a new RegistersBR built by the default constructor, so
        /// security restrictions are on for the lookup whatever this instance's setting. The guids
        /// travel as CustomQuery.ExtraParams, with default ordering by UserName.
        /// </summary>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest) {
            
            RegistersBR RegistersBR = new RegistersBR();
            List<SOLLAVO.Core.Security.BusinessObjects.Register> entities = RegistersBR.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(entities, contextRequest);


        }
        /// <summary>
        /// Per-entity delete. Unless the shared args e ask to PreventPartialPropagate, it builds
        /// its own event args extraE for this entity. A cancelling extraE ends the call and clears
        /// the instance context.
        /// </summary>
        public void Delete(SOLLAVO.Core.Security.BusinessObjects.Register entity, ContextRequest contextRequest, SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e = null)
        {
            
            using (EFContext context = new EFContext())
            {
                SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> extraE = null;

                List<SOLLAVO.Core.Security.BusinessObjects.Register> entities = new List<SOLLAVO.Core.Security.BusinessObjects.Register>();
                entities.Add(entity);

                if (e == null || !e.PreventPartialPropagate) {
 
                }

                
                
                if (extraE != null)
                {
                    if (extraE.Cancel)
                    {
                        this.context = null;
                        return;
                    }
                }
                if (e == null || !e.PreventPartialPropagate) {
                if (extraE == null) extraE = new SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register>() {
                    ContextRequest = contextRequest,
                    Item = entity,
                    Items = null
                };
                }

            }
        }

        /// <summary>
        /// Builds one shared event args e2 for the batch. Items holds the whole list, while Item is
        /// set only when exactly one entity is given; e.g. a one-item list sets Item to that
        /// entity, and three items leave it null.
        /// </summary>
        public void Delete(List<SOLLAVO.Core.Security.BusinessObjects.Register> entities, ContextRequest contextRequest = null)
        {

            SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e = null;
            if (e != null)
            {
                if (e.Cancel)
                {
                    this.context = null;
                    return;
                }
            }
            bool done = true;
            SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e2 = new SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register>();
            if (e != null)
            {
                e2 = e;
            }
            else
            {
                e2 = new SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register>()
                {
                    ContextRequest = contextRequest,
                    Item = entities.Count == 1 ? entities[0]: null,
                    Items= entities
                };
            }

             // Each entity is deleted separately. A failure is logged through EventLog.Error and
             // the loop goes on with the rest, with done recording that at least one failed.
             foreach (SOLLAVO.Core.Security.BusinessObjects.Register entity in entities)
             {
                 try
                 {
                    Delete( entity, contextRequest, e2);
                 }
                 catch (Exception ex)
                 {
                    SOLLAVO.Core.My.EventLog.Error(ex);
                    done = false;                     
                 }
                         
             }
            
            if (e == null) e = new SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register>()
            {
                ContextRequest = contextRequest,
                CountResult = entities.Count(),
                Item = null,
                Items = entities
            };

        }

        /// <summary>
        /// Counts with the current user and company attached.
        /// </summary>
        public int GetCount(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Returns CountResult only when event arguments exist and are cancelled; otherwise the
        /// result is 0.
        /// </summary>
        public int GetCount(Expression<Func<SOLLAVO.Core.Security.BusinessObjects.Register, bool>> predicate, ContextRequest contextRequest)
        {
            
            SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e = null;
            if (e != null)
            {
                if (e.Cancel)
                {
                    return e.CountResult;
                }
            }
            return 0;
        }


        /// <summary>
        /// Step in the overload chain that adds a null usemode.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }
        public int GetCount(string predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        public int GetCount(string predicate, string usemode)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, usemode, contextRequest);
        }

        /// <summary>
        /// The predicate is first rewritten by GetSpecificFilter, so only its free-text part after
        /// a pipe survives: "x|ann" becomes the six-way Contains filter, and a string with no pipe
        /// becomes "".
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            predicate = GetSpecificFilter(predicate, contextRequest);
            
            SOLLAVO.Core.BR.BusinessRulesEventArgs<SOLLAVO.Core.Security.BusinessObjects.Register> e = null;


            if (e != null)
            {
                if (e.Cancel)
                {
                    return e.CountResult;
                }
            }
            return 0;
        }
        /// <summary>
        /// Counts all rows through the expression path with an always-true predicate.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }

        /// <summary>
        /// Reassigns a relation on each Register matched by query and ids. The module comes from
        /// the "area" route value or query parameter. relationValue is parsed as a Guid when
        /// non-empty, and a malformed value throws FormatException.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest) {

            List<SOLLAVO.Core.Security.BusinessObjects.Register> items = GetBy(query, null, null, null, null, null, contextRequest, ids);
            SOLLAVO.Core.Security.BusinessObjects.secModule module = Caching.SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
            foreach (SOLLAVO.Core.Security.BusinessObjects.Register item in items)
            {
                Guid? idNew = null;
                if (!string.IsNullOrEmpty(relationValue))
                {
                    idNew = Guid.Parse(relationValue);
                }
                
                // Dotted form "A.B|C": A is a list property on the item, and its element type
                // comes from GetTypeFromList. A new element gets B set to the item's key and C set
                // to the Guid in relationValue. The element is then created through
                // Integration.CreateItemFromApp, using its static EntityName and EntitySetName
                // fields and the module namespace.
                if (relation.Contains(".")) {
                    // The relation must also contain a pipe here, or reading relations[1] throws.
                    string[] relations = relation.Split(char.Parse("|"));
                    string[] firstRelation = relations[0].Split(char.Parse("."));
                    string propertyName = firstRelation[0];
                    string propertyRelationName = firstRelation[1];
                    string propertyValueKey = relations[1];
                    
                    PropertyInfo prop = item.GetType().GetProperty(propertyName);
                    Type TypeCollection = SOLLAVO.Core.Entities.Utils.GetTypeFromList(prop);

                    var instance = Activator.CreateInstance(TypeCollection);
                    PropertyInfo propChild = instance.GetType().GetProperty(propertyRelationName);

                    var attributeModel = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(TypeCollection);

                    PropertyInfo propChildId = instance.GetType().GetProperty(propertyValueKey);
                    // Nothing is created when B or C is not a property of the element type, or
                    // when that type has no EntityInfoAttribute.
                    if (propChild != null && attributeModel != null && propChildId != null) {
                        var att = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                        object idValue = item.GetType().GetProperty(att.PropertyKeyName).GetValue(item);
                        // A null key on the item leaves B unset.
                        if (idValue != null)
                        propChild.SetValue(instance, idValue);
                        // relationValue must be non-empty in this branch, since Guid.Parse runs on
                        // it directly.
                        propChildId.SetValue(instance, Guid.Parse(relationValue));

                        var entityName = instance.GetType().GetField("EntityName").GetValue(null);
                        var entitySetName = instance.GetType().GetField("EntitySetName").GetValue(null);
                        SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, instance, contextRequest);

                    }
                }
                else
                {
                    // Plain form: relation names a single navigation property whose type carries
                    // EntityInfoAttribute. With a Guid, a new instance holding only that key is
                    // assigned; otherwise the property is set to null. The item is then saved
                    // through Update. If the type has no attribute, the item is left untouched.
                    PropertyInfo PropertyRelation = item.GetType().GetProperty(relation);
                    var attributeModel = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(PropertyRelation.PropertyType);
                    if (attributeModel != null) {
                        var instance = Activator.CreateInstance(PropertyRelation.PropertyType);
                        if (idNew.HasValue)
                        {
                            PropertyRelation.PropertyType.GetProperty(attributeModel.PropertyKeyName).SetValue(instance, idNew);
                            item.GetType().GetProperty(relation).SetValue(item, instance);
                        }
                        else {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }
                        Update(item, contextRequest);
                    }
                }

                
                
               
            }
           
        }

        /// <summary>
        /// Backing field for Instance; static, so one object is shared by all callers in the
        /// process.
        /// </summary>
        private static RegistersBR singlenton = null;
        
    }
}
