/*
 * Reads and writes secMenuForm records, each with four related objects: a business object, a
 * parent menu form, a module and a permission. Reads go through a chain of GetBy overloads. Each
 * builds a ContextRequest with a CustomQuery, fills in the user and company from
 * Context.CurrentContext unless preventSecurityRestrictions is set, and ends in base.GetBy with
 * the four related objects as default includes. The QueryBuild and GetSpecificFilter overrides
 * give the base class the column projection and the free-text filter for those queries. Writes
 * open a new EFContext per call, and the bulk variants use EFCore.BulkExtensions.
 * UpdateAssociation reuses the read path to find records and then attaches a relation to each one.
 */
using System; 
using System.IO;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LinqKit;
using FastMember;

using SOLLAVO.Core;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Notifications;
using SOLLAVO.Core.Security.BusinessObjects;
using EFCore.BulkExtensions;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Business-rule class for secMenuForm. The base class gets its app and entity keys from the
    /// constructors below.
    /// </summary>
    public class secMenuFormsBR : BRBase<secMenuForm>
    {
        /// <summary>
        /// Holds the object returned by Instance. It is created on the first read and reused by
        /// every later read.
        /// </summary>
        private static secMenuFormsBR singlenton;
        /// <summary>
        /// Created in both constructors. Most methods below declare a local variable named context
        /// that hides this field inside their using blocks.
        /// </summary>
        EFContext context;

        /// <summary>
        /// Empty override: no extra rule runs for secMenuForm when the base raises this hook. The
        /// same holds for the three overrides that follow.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secMenuForm> e)
        {

        }

        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secMenuForm> e)
        {
            

        }

        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secMenuForm> e)
        {

        }

        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secMenuForm> e)
        {

        }
        /// <summary>
        /// Returns a new object on each call, unlike Instance. Settings such as PreventAuditTrail
        /// or DisableCache made on it are therefore not shared with other callers.
        /// </summary>
        public static secMenuFormsBR NewInstance()
        {
            return new secMenuFormsBR();
        }
        
        
        /// <summary>
        /// Lazily creates the shared object with the default constructor, so
        /// preventSecurityRestrictions keeps its default value for it.
        /// </summary>
        public static secMenuFormsBR Instance
        {
            get
            {
                if (singlenton == null)
                {
                    singlenton = new secMenuFormsBR();

                }
                
                return singlenton;
            }
        }
        public bool PreventAuditTrail { get; set; }
        /// <summary>
        /// AppNameKey and EntityKey are the same pair of strings that Create passes to the base
        /// Create call as "secMenuForm" and "SOLLAVOCoreSecurity".
        /// </summary>
        public secMenuFormsBR()
            : base()
        {
            

            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secMenuForm";
            
            this.context = new EFContext();

        }
        /// <summary>
        /// Passing true skips several steps. The GetBy overloads no longer copy the user and
        /// company or throw when they are missing. Create and the bulk methods no longer fill in
        /// missing timestamps.
        /// </summary>
        public secMenuFormsBR(bool preventSecurity)
            : base()
        {
            

            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secMenuForm";
            
            this.preventSecurityRestrictions = preventSecurity;

            this.context = new EFContext();

        }

        /// <summary>
        /// The context stays open so the returned query can be enumerated after this method
        /// returns.
        /// </summary>
        public IQueryable<secMenuForm> Get()
        {
            // Gives back the raw DbSet as a query. None of the filters, includes, projections or
            // user and company rules of the GetBy overloads are applied to it.
            EFContext context = new EFContext();
            {
                return context.secMenuForms.AsQueryable();
            }
        }

        /// <summary>
        /// The always-true predicate matches every row. Overload resolution picks GetBy(predicate)
        /// below, which adds CurrentContext, user and company.
        /// </summary>
        public List<secMenuForm> GetAll()
        {
            Expression<Func<secMenuForm, bool>> predicate = p => true;


            return this.GetBy(predicate);
        }

        /// <summary>
        /// Passes through GetBy(predicate, string), which sets an empty filter string and no user
        /// or company.
        /// </summary>
        public List<secMenuForm> GetAll(string includes)
        {
            Expression<Func<secMenuForm, bool>> predicate = p => true;


            return this.GetBy(predicate, includes);
        }

        /// <summary>
        /// Loads the record with the four default related objects.
        /// </summary>
        public secMenuForm GetByKey(Guid guidForm)
        {

            return this.GetByKey(guidForm, true);
        }
        public secMenuForm GetByKey(Guid guidForm, bool loadIncludes)
        {
            // Builds a dynamic-LINQ filter string. Guid.ToString gives the 8-4-4-4-12 hex form, so
            // the text reads GuidForm = Guid("…") with that key inside the quotes.
            string whereClausule = "GuidForm = Guid(\"" + guidForm.ToString() + "\")";

            var r = new ContextRequest();
            r.CustomQuery = new CustomQuery();
            r.CustomQuery.FilterExpressionString = whereClausule;


            // FirstOrDefault returns null when no row has this key.
            return this.GetBy(whereClausule, loadIncludes, r).FirstOrDefault();

        }
        /// <summary>
        /// With loadRelations false, the call goes through GetBy(strWhere, contextRequest). That
        /// overload fills in or demands a user and company. With true, it goes straight to the
        /// string core with empty includes, so only the default includes apply and no user or
        /// company check is made here.
        /// </summary>
        public List<secMenuForm> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
                return GetBy(strWhere, contextRequest);

            return GetBy(strWhere, contextRequest, "");
        }
        /// <summary>
        /// Same branching as the overload above, but each branch starts from a fresh
        /// ContextRequest.
        /// </summary>
        public List<secMenuForm> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations)
                return GetBy(strWhere, new ContextRequest());

            return GetBy(strWhere, new ContextRequest(), "");
        }
        
        
        

        /// <summary>
        /// Turns the key into an expression predicate. The include lambdas are turned into text by
        /// the params overload further down.
        /// </summary>
        public virtual secMenuForm GetByKey(Guid guidForm, params Expression<Func<secMenuForm, object>>[] includes)
        {
            Expression<Func<secMenuForm, bool>> predForm = p => p.GuidForm == guidForm;

            return this.GetBy(predForm, includes).FirstOrDefault();
        }



        /// <summary>
        /// Takes the GetBy(string, string) route, which sets the filter string but not the user or
        /// company.
        /// </summary>
        public virtual secMenuForm GetByKey(Guid guidForm, string includes)
        {
            string whereClausule = "GuidForm = Guid(\"" + guidForm.ToString() + "\")";



            return this.GetBy(whereClausule, includes).FirstOrDefault();
        }
        public secMenuForm GetByKey(Guid guidForm, string usemode, string includes)
        {
            return GetByKey(guidForm, usemode, null, includes);
        }
        /// <summary>
        /// When the caller supplies a context, its CustomQuery must already exist because the code
        /// below dereferences it. The caller's filter string and UseMode are kept, and only IsByKey
        /// is forced to true. A new context gets the key filter and usemode.
        /// </summary>
        public secMenuForm GetByKey(Guid guidForm, string usemode, ContextRequest context, string includes)
        {
            string whereClausule = "GuidForm = Guid(\"" + guidForm.ToString() + "\")";

            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;

                context.CustomQuery.FilterExpressionString = whereClausule;

                context.UseMode = usemode;
            }

            context.CustomQuery.IsByKey = true;



            return this.GetBy(whereClausule, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Paging without sort: orderBy and sortDirection are passed as null.
        /// </summary>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate, int? pageSize, int? page)
        {
            return this.GetBy(predicate, pageSize, page, null, null);
        }

        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate,
                ContextRequest contextRequest)
        {
            return this.GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Joins the text that IncludeToString gives for each include expression, separated by
        /// commas. A null or empty array yields "", so only the default includes apply.
        /// </summary>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate,
                ContextRequest contextRequest, params Expression<Func<secMenuForm, object>>[] includes)
        {
            StringBuilder incldes = new StringBuilder();

            if (includes != null)
            {
                foreach (var includeExpression in includes)
                {
                    if (incldes.Length > 0)
                        incldes.Append(",");

                    incldes.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(includeExpression));
                }
            }

            return this.GetBy(predicate, contextRequest, incldes.ToString());
        }







        /// <summary>
        /// Sets an empty FilterExpressionString and no user or company, whatever
        /// preventSecurityRestrictions is.
        /// </summary>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate, string includes)
        {

            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";

            return this.GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Unlike the string-includes overload above, this one copies the user and company unless
        /// security restrictions are switched off.
        /// </summary>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate, params Expression<Func<secMenuForm, object>>[] includes)
        {

            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!this.preventSecurityRestrictions)
            {
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;

            }

            contextRequest.CustomQuery.FilterExpressionString = "";

            return this.GetBy(predicate, contextRequest, includes);
        }


        public bool DisableCache { get; set; }

        /// <summary>
        /// Core of the expression-predicate reads. A null predicate becomes PredicateBuilder.True,
        /// which matches every row. The context is disposed when this method returns, so only the
        /// List built by base.GetBy survives it. The four related objects are always passed as
        /// default includes alongside the caller's includes.
        /// </summary>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate
                                        , ContextRequest contextRequest
                                        , string includes)
        {
            using (EFContext context = new EFContext())
            {
                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<secMenuForm>();
                }

                return base.GetBy
                        (
                        context, predicate, contextRequest, includes
                         , "secBusinessObject,secMenuParent,secModule,secPermission" // the includes by default
                         , new List<string>() // the includes by default
                         , null, null
                         , false, null, null);
            }

        }

        /// <summary>
        /// Core of the string-predicate reads. Unlike the expression core, the EFContext here is
        /// built from contextRequest, and the filter travels as text.
        /// </summary>
        public List<secMenuForm> GetBy(string predicateString
                                , ContextRequest contextRequest
                                , string includes)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                return base.GetBy(context, predicateString, contextRequest, includes
                        , "secBusinessObject,secMenuParent,secModule,secPermission" // the includes by default
                        , new List<string>() // the includes by default
                        , null, null, false
                        , null, null, "");
            }

        }
        /// <summary>
        /// fields is split on commas: "Title,Url" becomes ["Title","Url"] and is passed as the
        /// specific properties. A null fields throws before any query runs. The result is a
        /// secMenuForm filled in by the base summary operation named by function.
        /// </summary>
        public secMenuForm GetFromOperation(string function, string filterString,
                    string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                var specificProps = fields.Split(',');

                return base.GetSummaryOperation(context, new secMenuForm(), function
                                        , filterString, usemode, null, null, false, null, null, "", contextRequest, specificProps);
            }

        }
        /// <summary>
        /// Shapes the projection for a query. It first fills in default columns when none were
        /// asked for. For "getby" and "sum" it then adds the key and the sort column. Each column
        /// becomes a SelectedField holding a dynamic-LINQ expression, unless the caller already
        /// supplied SelectedFields. Includes not yet covered are added as extra fields at the end.
        /// </summary>
        protected override void QueryBuild(string predicate, Filter filter, DbContext efContext
            , ContextRequest contextRequest, string method, List<string> includesList)
        {
            // The default list has fourteen scalar columns and the four navigation names. GuidForm
            // is not in it; the key is added only for "getby" and "sum" below.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {


                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.Url                        );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.FormKey                    );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.Title                      );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.GuidModule                 );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.GuidBusinessObject         );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.GuidPermission             );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.ParentGuidForm             );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.ActionName                 );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.OverrideApp                );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.UseMode                    );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.LangResource               );


                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.Bytes                      );


                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.CreatedDate                );
                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.UpdatedDate                );


                contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.secBusinessObject);contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.secMenuParent           );contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.secModule                   );contextRequest.CustomQuery.SpecificProperties.Add(secMenuForm.PropertyNames.secPermission               );    

            }
            // Other method values, such as a count, leave out the key and the sort column.
            if (method == "getby" || method == "sum")
            {

                // the pk has to be included
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidForm"))
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidForm");


                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    var existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;

                    // For a path such as "secModule.Name", only the root "secModule" is added.
                    // This pulls the whole related object into the projection so the sort can
                    // reach its Name.
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                    {
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split('.')[0];
                    }

                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }
            }

            bool isConsoleRequest = contextRequest.IsFromUI("secMenuForms", UIActions.GetForDetails, contextRequest);

            string predicateComplete = predicate + filter.GetFilterComplete();


            BusinessRulesEventArgs<secMenuForm> e = null;
            // Caller-supplied SelectedFields take precedence: when any exist, the loop is skipped
            // and the projection is left as given.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
                foreach (var property in contextRequest.CustomQuery.SpecificProperties)
                {

                    // Scalar columns keep their own name as the expression, so "Title" becomes
                    // Name "Title" and Linq "Title".
                    string itPrefix = property;

                    switch (property)
                    {

                        // If the caller asked for this include, the full related object is
                        // projected. Otherwise a light secBusinessObject is built from its key and
                        // Name, or null when there is no related row. This lets lists show the
                        // name without loading the whole entity.
                        case "secBusinessObject":
                            if (includesList.Contains(property))
                            {
                                itPrefix = "it.secBusinessObject as secBusinessObject";
                            }
                            else
                            {
                                itPrefix = "iif(it.secBusinessObject != null, new secBusinessObject(it.secBusinessObject.GuidBusinessObject, it.secBusinessObject.Name), null) as secBusinessObject";
                            }
                            break;
                        // Same pattern for the parent form. Its light copy carries GuidForm and
                        // Url.
                        case "secMenuParent":
                            if (includesList.Contains(property))
                            {
                                itPrefix = "it.secMenuParent as secMenuParent";
                            }
                            else
                            {
                                itPrefix = "iif(it.secMenuParent != null, new secMenuForm(it.secMenuParent.GuidForm, it.secMenuParent.Url), null) as secMenuParent";
                            }
                            break;
                        // Same pattern for the module, using GuidModule and Name.
                        case "secModule":
                            if (includesList.Contains(property))
                            {
                                itPrefix = "it.secModule as secModule";
                            }
                            else
                            {
                                itPrefix = "iif(it.secModule != null, new secModule(it.secModule.GuidModule, it.secModule.Name), null) as secModule";
                            }
                            break;
                        // Same pattern for the permission, using GuidPermission and Name.
                        case "secPermission":
                            if (includesList.Contains(property))
                            {
                                itPrefix = "it.secPermission as secPermission";
                            }
                            else
                            {
                                itPrefix = "iif(it.secPermission != null, new secPermission(it.secPermission.GuidPermission, it.secPermission.Name), null) as secPermission";
                            }
                            break;


                    }




                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = property, Linq = itPrefix });

                    // An include already covered as a column is removed here so the loop below
                    // does not add it a second time.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(property))
                            includesList.Remove(property);
                    }

                }

            // Every remaining non-empty include becomes a field in the form "it.X as X". For
            // example, "secMenuChildren" from the loadRelations overload becomes
            // "it.secMenuChildren as secMenuChildren".
            if (method == "getby" || method == "sum")
            {
                foreach (var include in includesList.Where(p => !String.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = include, Linq = "it." + include + " as " + include });
                }
            }

            e = null;
            if (e != null)
            {
                contextRequest = e.ContextRequest;
            }

        }


        /// <summary>
        /// With loadRelations, "secMenuChildren" is requested as well as the four default related
        /// objects.
        /// </summary>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
                return this.GetBy(predicate, contextRequest);


            return this.GetBy(predicate, contextRequest, "secMenuChildren");
        }

        /// <param name="predicate">An LINQ predicate method of secMenuForm type to get the data</param>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate
                                        , int? pageSize, int? page
                                            , String orderBy, SortDirection? sortDirection)
        {
            // Only paging and sort go into the request. No user or company is set on this path.
            ContextRequest contextRequest = new ContextRequest { CustomQuery = new CustomQuery { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } };

            return this.GetBy(predicate, contextRequest);
        }

        /// <param name="predicate">An LINQ predicate method of secMenuForm type to get the data</param>
        public List<secMenuForm> GetBy(Expression<Func<secMenuForm, bool>> predicate)
        {
            // Unlike most overloads, this one also copies CurrentContext itself, not only the user
            // and company. FilterExpressionString is set to null rather than "".
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!this.preventSecurityRestrictions)
            {
                contextRequest.CurrentContext = Context.CurrentContext;
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }

            contextRequest.CustomQuery.FilterExpressionString = null;

            return this.GetBy(predicate, contextRequest, "");
        }


        /// <summary>
        /// The free-text part is whatever sits after the first '|'. "x|menu" gives "menu", and
        /// "a|b|c" gives "b". A filter with no pipe, or with nothing after it, returns "", which
        /// adds no condition. Otherwise the text is matched with Contains, joined by OR, across
        /// seven text columns and the display field of each of the four related objects.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string filterRet = "";
            string filterText = string.Empty;

            if (filter.Contains("|"))
                filterText = filter.Split('|')[1];

            if (!string.IsNullOrEmpty(filterText))
            {
                // Escaping keeps user text inside the quoted literals. Input a"b becomes a\"b, so
                // the quote cannot end the string early.
                string text = EscapeFilterText(filterText);
                StringBuilder filterBuilder = new StringBuilder();

                filterBuilder.Append($"Url.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"FormKey.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"Title.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"ActionName.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"OverrideApp.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"UseMode.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"LangResource.Contains(\"{text}\")");

                filterBuilder.Append(" OR ");
                filterBuilder.Append($"it.secBusinessObject.Name.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"it.secMenuParent.Url.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"it.secModule.Name.Contains(\"{text}\")");
                filterBuilder.Append(" OR ");
                filterBuilder.Append($"it.secPermission.Name.Contains(\"{text}\")");


                filterRet = filterBuilder.ToString();

            }

            return filterRet;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        /// are not doubled again. For example, \" becomes \\" after the first Replace and \\\"
        /// after the second.
        /// </summary>
        private static string EscapeFilterText(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }



        /// <summary>
        /// Forwards with no usemode and no ContextRequest. The extraParams travel on to
        /// CustomQuery.ExtraParams.
        /// </summary>
        public List<secMenuForm> GetBy(string filter, int? pageSize, int? page,
                String orderBy, String orderDir, params object[] extraParams)
        {

            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        public List<secMenuForm> GetBy(string filter, int? pageSize, int? page,
                String orderBy, String orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Fills in defaults and then takes the string read path. Sorting defaults to UpdatedDate
        /// ascending. Only the exact lowercase "desc" gives descending, so "DESC" stays ascending.
        /// A missing request or CustomQuery is created. A usemode is used only when the request has
        /// none of its own. Order, page and extra parameters always overwrite what the request
        /// held.
        /// </summary>
        public List<secMenuForm> GetBy(string filter, int? pageSize, int? page,
                String orderBy, String orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "UpdatedDate";
            }

            SortDirection sdirection = SortDirection.Ascending;

            if (!string.IsNullOrEmpty(orderDir) && orderDir == "desc")
            {
                sdirection = SortDirection.Descending;
            }
            if (context == null)
            {
                context = new ContextRequest();
            }
            if (context.UseMode == null && usemode != null)
            {
                context.UseMode = usemode;
            }
            if (context.CustomQuery == null)
            {
                context.CustomQuery = new CustomQuery();
            }

            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sdirection;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // The check runs only when the request carries no CurrentContext. The user and company
            // are then taken from the global context, and a missing context, user or company
            // throws. A request that carries CurrentContext skips this block and still meets the
            // User and Company check in GetBy(strWhere, contextRequest).
            if (!this.preventSecurityRestrictions)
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
            return this.GetBy(filter, context);
        }



        /// <summary>
        /// A null request is replaced by a new one with a CustomQuery. A caller passing its own
        /// request must give it a CustomQuery, because the filter string is written onto it below.
        /// </summary>
        public List<secMenuForm> GetBy(string strWhere, ContextRequest contextRequest)
        {
            strWhere.Replace("*extraFreeText*", "").Replace("()", "");
            
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                {
                    contextRequest.CustomQuery = new CustomQuery();
                }


            }

            // If either the user or the company is missing, both are taken from
            // Context.CurrentContext. The call throws when the global context lacks either of
            // them.
            if (!this.preventSecurityRestrictions)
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




            // The filter is stored on the request and also passed as the predicate. The empty
            // includes then leave only the four default related objects.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;


            
            return this.GetBy(strWhere, contextRequest, "");
        }
        /// <summary>
        /// No user or company is added, and includes are null.
        /// </summary>
        public List<secMenuForm> GetBy(string strWhere)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return this.GetBy(strWhere, contextRequest, null);
        }
        /// <summary>
        /// Like the overload above, but the caller's includes are passed on.
        /// </summary>
        public List<secMenuForm> GetBy(string strWhere, string includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return this.GetBy(strWhere, contextRequest, includes);
        }

        /// <summary>
        /// Takes the user and company from the current context, then creates the record.
        /// </summary>
        public secMenuForm Create(secMenuForm entity)
        {

            var contextRequest = new ContextRequest();

            contextRequest.User = Context.CurrentContext.User; 

            contextRequest.Company = Context.CurrentContext.Company; 

            return Create(entity, contextRequest);
        }



        /// <summary>
        /// The key and missing timestamps are written back onto the caller's entity. Scalar fields
        /// are then copied into a new secMenuForm, so navigation objects on the entity are not
        /// carried over. The related rows are linked only through the Guid foreign keys. The
        /// caller's entity, not the copy, is returned.
        /// </summary>
        public secMenuForm Create(secMenuForm entity, ContextRequest contextRequest)
        {

            bool isFromApp = false;

            if (contextRequest != null && contextRequest.PreventInterceptors)
            {

                isFromApp = true;
            }

            using (EFContext context = new EFContext())
            {
                secMenuForm newItem = new secMenuForm();

                // Timestamps are filled in only when security restrictions are on and only when
                // missing. Both use UTC now.
                if (!this.preventSecurityRestrictions) {
                    if (!entity.CreatedDate.HasValue)
                        entity.CreatedDate = DateTime.Now.ToUniversalTime();
                    
                    if (!entity.UpdatedDate.HasValue)
                        entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                }

                BusinessRulesEventArgs<secMenuForm> e = null;

                if (e != null && e.Cancel)
                {
                    this.context = null;

                    return e.Item;
                }



                // The key is set before the copy below, so newItem and the returned entity share
                // the same GuidForm.
                if (entity.GuidForm ==Guid.Empty )
                {
                    entity.GuidForm = SOLLAVO.Core.Utilities.UUID.NewSequential();
                }

                
                newItem.GuidForm = entity.GuidForm;
                newItem.Url = entity.Url;
                newItem.FormKey = entity.FormKey;
                newItem.Title = entity.Title;
                newItem.GuidModule = entity.GuidModule;
                newItem.GuidBusinessObject = entity.GuidBusinessObject;
                newItem.GuidPermission = entity.GuidPermission;
                newItem.GuidForm = entity.GuidForm;
                newItem.ParentGuidForm = entity.ParentGuidForm;
                newItem.ActionName = entity.ActionName;
                newItem.OverrideApp = entity.OverrideApp;
                newItem.UseMode = entity.UseMode;
                newItem.LangResource = entity.LangResource;
                newItem.Bytes = entity.Bytes;
                newItem.CreatedDate = entity.CreatedDate;
                newItem.UpdatedDate = entity.UpdatedDate;

                // newItem is tracked in this local context before the base Create is handed that
                // context, the entity and app keys, and the request.
                context.secMenuForms.Add(newItem);


                Create(newItem, context, "secMenuForm", "SOLLAVOCoreSecurity", contextRequest);

                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    isFromApp = true;

                }


                if (e != null && e.Item != null)
                {
                    return e.Item;
                }

                return entity;
            }
        }
        /// <summary>
        /// Fills in the user and company from the current context, then creates each entity.
        /// </summary>
        public void Create(List<secMenuForm> entities)
        {

            var contextRequest = new ContextRequest();

            contextRequest.User = Context.CurrentContext.User; 

            contextRequest.Company = Context.CurrentContext.Company; 

            Create(entities, contextRequest);
        }

        /// <summary>
        /// Each entity goes through the single Create with its own context. An exception partway
        /// through leaves the earlier entities already created.
        /// </summary>
        public void Create(List<secMenuForm> entities, ContextRequest contextRequest)
        {

            foreach (var entity in entities)
            {
                Create(entity, contextRequest);
            }

        }

        /// <summary>
        /// The "cu" action key makes the bulk call below an insert-or-update.
        /// </summary>
        public void CreateOrUpdateBulk(List<secMenuForm> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// The action key picks the bulk operation: "c" inserts, "u" updates, and any other value,
        /// "cu" included, upserts. An empty list does nothing. A first pass over the list assigns
        /// missing keys and timestamps and copies the keys of attached related objects into their
        /// foreign-key columns, because the bulk calls write column values.
        /// </summary>
        private void CreateOrUpdateBulk(List<secMenuForm> entities, string actionKey, ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                foreach (secMenuForm entity in entities)
                {
                    if (entity.GuidForm == Guid.Empty )
                    {
                        entity.GuidForm = SOLLAVO.Core.Utilities.UUID.NewSequential();
                    }


                    // Security using Preferences
                    if (!this.preventSecurityRestrictions)
                    {
                        // On a pure update, CreatedDate is left as given. A missing UpdatedDate is
                        // filled in for every action.
                        if (actionKey != "u")
                        {
                            if (!entity.CreatedDate.HasValue)
                                entity.CreatedDate = DateTime.Now.ToUniversalTime();
                        }
                            

                        if (!entity.UpdatedDate.HasValue)
                            entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }

                    // The related object wins over the stored foreign key. An entity with
                    // secModule set gets GuidModule = secModule.GuidModule, even if GuidModule
                    // held another value.
                    if (entity.secBusinessObject != null) { entity.GuidBusinessObject = entity.secBusinessObject.GuidBusinessObject; }
                    if (entity.secMenuParent != null) { entity.ParentGuidForm = entity.secMenuParent.GuidForm; }
                    if (entity.secModule != null) { entity.GuidModule = entity.secModule.GuidModule; }
                    if (entity.secPermission != null) { entity.GuidPermission = entity.secPermission.GuidPermission; }
                }
                using (EFContext context = new EFContext())
                {
                    if (actionKey == "c")
                    {
                        // The bulk call runs on the context opened in the using statement.
                        context.BulkInsert<secMenuForm>(entities);
                    }
                    else
                    if (actionKey == "u")
                    {
                        context.BulkUpdate<secMenuForm>(entities);
                    }
                    else
                    {
                        context.BulkInsertOrUpdate<secMenuForm>(entities);
                    }

                }


            }

        }
        /// <summary>
        /// The "c" action key makes the shared bulk routine insert only.
        /// </summary>
        public void CreateBulk(List<secMenuForm> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        /// <summary>
        /// Updates the given fields of the object.
        /// </summary>
        /// <param name="item">A secMenuForm object with the data to update </param>
        /// <param name="fields">The fields which are going to be updated</param>
        public void UpdateAgile(secMenuForm item, params string[] fields)
        {
            UpdateAgile(item, null, fields);
        }
        /// <summary>
        /// Always sets UpdatedDate to UTC now, whatever preventSecurityRestrictions is. When a
        /// request is given, the method works on the copy ctx returned by
        /// BuildContextRequestCopySafe. If that copy names specific properties, UpdatedDate is
        /// added to them so the new timestamp is part of the update.
        /// </summary>
        public void UpdateAgile(secMenuForm item, ContextRequest contextRequest, params string[] fields)
        {

            ContextRequest ctx = null;
            if (contextRequest != null)
            {
                ctx = Context.BuildContextRequestCopySafe(contextRequest);
            }

            bool isFromApp = false;

            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                isFromApp = true;
            }


            BusinessRulesEventArgs<secMenuForm> e = null;
            if (e != null && e.Cancel)
            {
                return;
            }

            using (EFContext context = new EFContext())
            {


                item.UpdatedDate = DateTime.Now.ToUniversalTime();
                if (ctx != null)
                {
                    // With a null CustomQuery the ?. makes the comparison false, so nothing is
                    // added.
                    if (ctx.CustomQuery?.SpecificProperties.Count() > 0)
                    {
                        if (!ctx.CustomQuery.SpecificProperties.Contains("UpdatedDate"))
                        { ctx.CustomQuery.SpecificProperties.Add("UpdatedDate"); }
                    }
                    
                }

                base.UpdateAgile(item, context, ctx, fields.ToList());

            }


        }
        /// <summary>
        /// The field names become the SpecificProperties of a new request, which is then passed to
        /// the list overload of UpdateBulk.
        /// </summary>
        public void UpdateBulk(List<secMenuForm> items, params string[] fields)
        {

            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();

            foreach (var field in fields)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }


            UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// We have taken Primary Key from the entities Passed.
        /// One by one create secMenuForm objects with Primary Key and delete
        /// all the matched data
        /// </summary>
        /// <param name="entities">List of secMenuForm Entities</param>
        /// <param name="contextRequest">Context of the request</param>
        public void DeleteBulk(List<secMenuForm> entities, ContextRequest contextRequest = null)
        {

            using (EFContext context = new EFContext())
            {
                foreach (var entity in entities)
                {
                    secMenuForm newItem = new secMenuForm { GuidForm = entity.GuidForm }; context.Entry(newItem).State = EntityState.Deleted;
                }
                int itemsChanged = context.SaveChanges();

                if (itemsChanged != entities.Count)
                    EventLog.Error("Has been changed " + itemsChanged.ToString() + " items but the expected value is: " + entities.Count.ToString());
            }


        }
        /// <summary>
        /// An empty list does nothing. A missing UpdatedDate is filled in, but one already set is
        /// kept, unlike UpdateAgile, which always overwrites it. Foreign keys are synced from
        /// attached related objects, then the base BulkUpdate runs with GuidForm as the key column.
        /// </summary>
        public void UpdateBulk(List<secMenuForm> items, ContextRequest contextRequest)
        {

            if (items.Count() > 0)
            {
                foreach (secMenuForm entity in items)
                {
                    if (!this.preventSecurityRestrictions)
                    {
                        if (!entity.UpdatedDate.HasValue)
                            entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }


                    if (entity.secBusinessObject != null) { entity.GuidBusinessObject = entity.secBusinessObject.GuidBusinessObject; }
                    if (entity.secMenuParent != null) { entity.ParentGuidForm = entity.secMenuParent.GuidForm; }
                    if (entity.secModule != null) { entity.GuidModule = entity.secModule.GuidModule; }
                    if (entity.secPermission != null) { entity.GuidPermission = entity.secPermission.GuidPermission; }

                }


                using (EFContext context = new EFContext())
                {
                    BulkUpdate(context, items, contextRequest, "GuidForm");
                }
            }



        }
        /// <summary>
        /// Fills in the user and company from the current context before updating.
        /// </summary>
        public secMenuForm Update(secMenuForm entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return Update(entity, contextRequest);
        }
        
        /// <summary>
        /// A null request is replaced by one carrying the global user and company. The stored row
        /// is loaded by GuidForm, and the entity's values are copied onto it with SetValues.
        /// UpdatedDate is set to now, and CreatedDate and Bytes keep their stored values. If no row
        /// has this key, oldItem is null and the Entry call throws.
        /// </summary>
        public secMenuForm Update(secMenuForm entity, ContextRequest contextRequest)
        {
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            using (EFContext context = new EFContext())
            {
                BusinessRulesEventArgs<secMenuForm> e = null;

                bool isFromApp = false;

                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    isFromApp = true;
                }
                if (e != null && e.Cancel)
                {
                    return e.Item;
                }

                ContextRequest contextRequestForDetails = contextRequest.CopySafe();
                contextRequestForDetails.CustomQuery.IncludeDeleted = true;
                contextRequestForDetails.CustomQuery.IncludeAllCompanies = true;
                contextRequestForDetails.PreventInterceptors = true;

                var oldItem = context.secMenuForms.FirstOrDefault(p => p.GuidForm == entity.GuidForm);



                context.Entry(oldItem).CurrentValues.SetValues(entity);


                oldItem.UpdatedDate = DateTime.Now.ToUniversalTime();


                // This must come after SetValues, which is what marks the changed properties as
                // modified. Clearing the flag afterward keeps these columns out of the UPDATE,
                // whatever the incoming entity holds.
                context.Entry(oldItem).Property(x => x.CreatedDate).IsModified = false;
                context.Entry(oldItem).Property(x => x.Bytes).IsModified = false;

                context.SaveChanges();

                // The caller's entity is returned, not the tracked row, so its UpdatedDate is the
                // value the caller sent rather than the new timestamp.
                return entity;

            }
        }


        /// <summary>
        /// Saves the object by creating it
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public secMenuForm Save(secMenuForm entity)
        {


            return this.Create(entity);

        }

        /// <summary>
        /// The count returned is the length of the input list.
        /// </summary>
        public int Save(List<secMenuForm> entities)
        {
            this.Create(entities);
            return entities.Count;
        }

        /// <summary>
        /// Delete object action
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(secMenuForm entity)
        {
            this.Delete(entity, null);
        }


        /// <summary>
        /// A single entity is wrapped in a list, so it goes through the same per-entity path and
        /// argument setup as a list delete.
        /// </summary>
        public void Delete(secMenuForm entity, ContextRequest contextRequest)
        {
            var list = new List<secMenuForm>();
            list.Add(entity);

            this.Delete(list, contextRequest);
        }

        /// <summary>
        /// The lookup runs on a new secMenuFormsBR made with the default constructor, so this
        /// object's preventSecurityRestrictions value does not carry over. The guids travel as
        /// extra parameters of the string read path, and the entities found are then deleted.
        /// </summary>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            var business = new secMenuFormsBR();


            List<secMenuForm> entities = business.GetBy(query, null, null, null, null, null, contextRequest, guids);

            Delete(entities, contextRequest);
        }
        /// <summary>
        /// Deletes one entity on a new context and saves at once. The entity needs only a correct
        /// GuidForm, because EF builds the delete from the key. Unless args asks to stop partial
        /// propagation, args.Item is set to this entity first.
        /// </summary>
        public void Delete(secMenuForm entity, ContextRequest contextRequest, BusinessRulesEventArgs<secMenuForm> args = null)
        {

            using (EFContext context = new EFContext())
            {
                BusinessRulesEventArgs<secMenuForm> e = null;
                List<secMenuForm> _items = new List<secMenuForm>();
                _items.Add(entity);


                if (args == null || !args.PreventPartialPropagate)
                {
                    if (args != null)
                    {
                        args.Item = entity;
                    }
                }

                if (e != null && e.Cancel)
                {
                    this.context = null;
                    return;
                }

                // Setting the state of an untracked entity attaches it to this context, so no read
                // happens before the delete.
                context.Entry(entity).State = EntityState.Deleted;


                context.SaveChanges();




                if (args == null || !args.PreventPartialPropagate)
                {

                    if (e == null)
                    {
                        e = new BusinessRulesEventArgs<secMenuForm>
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
        /// Deletes the passed entities one by one
        /// </summary>
        /// <param name="entities">List of secMenuForm Entities</param>
        /// <param name="contextRequest">Context of the request</param>
        public void Delete(List<secMenuForm> entities, ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<secMenuForm> e = null;



            if (e != null && e.Cancel)
            {
                this.context = null;
                return;
            }

            var args = new BusinessRulesEventArgs<secMenuForm>();
            if (e != null)
            {
                args = e;
            }
            else
            {
                args = new BusinessRulesEventArgs<secMenuForm>
                {
                    ContextRequest = contextRequest,
                    Item = entities.Count == 1 ? entities[0] : null,
                    Items = entities
                };
            }


            // Entities are deleted one at a time, each on its own context. A failure is logged and
            // thrown to the caller; the entities before it stay deleted.
            foreach (secMenuForm entity in entities)
            {
                try
                {
                    Delete(entity, contextRequest, args);
                }
                catch (Exception ex)
                {
                    EventLog.Error(ex);
                    throw;
                }

            }

            if (e == null)
            {
                e = new BusinessRulesEventArgs<secMenuForm>
                {
                    ContextRequest = contextRequest,
                    CountResult = entities.Count,
                    Item = null,
                    Items = entities
                };
            }


        }

        #region Extended Methods

        /// <summary>
        /// Gets number of items by a predicate LINQ way
        /// </summary>
        /// <returns>integer</returns>
        public int GetCount(System.Linq.Expressions.Expression<Func<secMenuForm, bool>> predicate)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return this.GetCount(predicate, contextRequest);

        }

        /// <summary>
        /// The count comes straight from the secMenuForms set filtered by the predicate. A null
        /// predicate counts every row.
        /// </summary>
        public int GetCount(System.Linq.Expressions.Expression<Func<secMenuForm, bool>> predicate
                                        , ContextRequest contextRequest)
        {

            int count = 0;

            using (EFContext context = new EFContext())
            {

                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<secMenuForm>();
                }

                // AsExpandable lets LinqKit expand predicates composed with PredicateBuilder
                // before EF translates them.
                count = context.secMenuForms.AsQueryable<secMenuForm>().AsExpandable().Where(predicate).Count<secMenuForm>();

            }


            return count;

        }


        /// <summary>
        /// Forwards with no usemode.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {

            return GetCount(predicate, null, contextRequest);


        }
        /// <summary>
        /// Gets number of items matching the specified condition by query String way
        /// </summary>
        /// <param name="predicate">String Query to match.</param>
        /// <returns>integer</returns>
        public int GetCount(string predicate)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return GetCount(predicate, contextRequest);
        }


        /// <summary>
        /// Same as above, but the usemode is passed on.
        /// </summary>
        public int GetCount(string predicate, string usemode)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return GetCount(predicate, usemode, contextRequest);
        }
        
        /// <summary>
        /// Gets number of items matching the specified condition by query String way
        /// </summary>
        /// <param name="predicate">String Query to match.</param>
        /// <returns>integer</returns>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                var includes = new List<string>();

                return GetCount(context, predicate, usemode, contextRequest, includes, null, null, false, null, null, "");

            }


        }



        /// <summary>
        /// Gets number of items by a predicate LINQ way
        /// </summary>
        /// <returns>integer</returns>
        public int GetCount()
        {

            return this.GetCount(predicate =>
                                                true
                                    );
        }



        #endregion

        /// <summary>
        /// Permite actualizar una entidad agregando solo las relaciones en la propiedad Relacion con el valor en la propiedad RelationValue
        /// </summary>
        /// <param name="relation">La relación/propiedad a actualizar</param>
        /// <param name="relationValue">Las guids de la relación a actualizar concatenadas por comma</param>
        /// <param name="ids">Las guids de los registros a actualizar</param>
        /// <param name="contextRequest">Opcional. Para pasar identificadores de contextos tal como el usuario, compañía y CurrentContext</param>
        public void UpdateAssociation(String relation, String relationValue, String query, Guid[] ids, ContextRequest contextRequest)
        {
            List<secMenuForm> entities = this.GetBy(query, null, null, null, null, null, contextRequest, ids);


            secModule module = Cache.Caching.SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));


            foreach (secMenuForm entity in entities)
            {
                Guid? candidateKeyValue = null;

                // An empty relationValue leaves the candidate null, which clears the relation
                // below. Text that is not a Guid throws FormatException here.
                if (!string.IsNullOrEmpty(relationValue))
                    candidateKeyValue = Guid.Parse(relationValue);

                if (relation.Contains("."))
                {
                    // For "A.B|C", the name A comes before the dot, B after it, and C after the
                    // pipe. A dotted relation with no pipe throws when it is indexed.
                    var pipeSplit = relation.Split('|');
                    var split = pipeSplit[0].Split('.');

                    var propertyName = split[0];
                    var propertyForeignKeyName = split[1];
                    var propertyRelationName = pipeSplit[1];

                    // The type of the new item comes from the property named A on the record.
                    Type relationType = SOLLAVO.Core.Entities.Utils.GetTypeFromList(entity.GetType().GetProperty(propertyName));

                    object newPropertyRelation = Activator.CreateInstance(relationType);

                    PropertyInfo propertyForeignObj = newPropertyRelation.GetType().GetProperty(propertyForeignKeyName);

                    EntityInfoAttribute entityInfoAttrRelation = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(relationType);

                    PropertyInfo propertyRelationObj = newPropertyRelation.GetType().GetProperty(propertyRelationName);

                    // The new item is created only when it has both the B and C properties and its
                    // type carries EntityInfoAttribute. Otherwise the record is skipped without an
                    // error.
                    if (propertyForeignObj != null && entityInfoAttrRelation != null && propertyRelationObj != null)
                    {
                        EntityInfoAttribute entityInfoAttribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(entity.GetType());

                        // The record's key is found through the property named by its own
                        // EntityInfoAttribute and written into B on the new item.
                        object keyProperyValue = entity.GetType().GetProperty(entityInfoAttribute.PropertyKeyName).GetValue(entity);

                        if (keyProperyValue != null)
                        {
                            propertyForeignObj.SetValue(newPropertyRelation, keyProperyValue);
                        }

                        // Here relationValue is parsed again without the empty check, so an empty
                        // value throws in dotted mode.
                        propertyRelationObj.SetValue(newPropertyRelation, Guid.Parse(relationValue));

                        // The static EntityName and EntitySetName fields of the new item's type
                        // tell the app integration which entity set to create the item in.
                        string entityName = newPropertyRelation.GetType().GetField("EntityName").GetValue(null).ToString();
                        string entitySetName = newPropertyRelation.GetType().GetField("EntitySetName").GetValue(null).ToString();


                        SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName, entitySetName, module.ModuleNamespace, newPropertyRelation, contextRequest);

                    }


                }
                else
                {
                    // Without a dot, relation must name a property on secMenuForm whose type
                    // carries EntityInfoAttribute. Other properties are left unchanged.
                    PropertyInfo property = entity.GetType().GetProperty(relation);

                    EntityInfoAttribute entitiAttribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(property.PropertyType);

                    if (entitiAttribute != null)
                    {
                        object newRelationItem = Activator.CreateInstance(property.PropertyType);

                        // With a value, a stub related object carrying only its key is assigned.
                        // With an empty relationValue, the property is set to null.
                        if (candidateKeyValue.HasValue)
                        {
                            property.PropertyType.GetProperty(entitiAttribute.PropertyKeyName).SetValue(newRelationItem, candidateKeyValue);

                            entity.GetType().GetProperty(relation).SetValue(entity, newRelationItem);
                        }
                        else
                        {
                            entity.GetType().GetProperty(relation).SetValue(entity, null);


                        }
                        // Each record is saved with its own Update call and its own context.
                        Update(entity, contextRequest);
                    }




                }

            }
        }


    }
}
