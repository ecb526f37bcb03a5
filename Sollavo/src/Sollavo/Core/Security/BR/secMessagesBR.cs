/*
 * Holds the business rules for secMessage records: it builds queries, filters out soft-deleted
 * rows, fills default values on create and update, and runs bulk, delete and association
 * operations, each through its own EFContext. The many read overloads fill in a ContextRequest
 * (user, company, paging, sort, filter string) and end in one of two core GetBy methods. Those
 * pass the IsDeleted exclusion and the computed fields Readed and SendedToOther to the base class.
 * The base calls back into the overrides here: QueryBuild chooses the projected properties and
 * registers the computed expressions, GetSpecificFilter turns free text into a search clause, and
 * the getting, counting and taken hooks limit "myall" lists to the current user's messages and
 * mark outgoing titles. Deletes go in two steps: a record not yet flagged is only marked
 * IsDeleted, and a record already flagged is removed from the table.
 */
namespace SOLLAVO.Core.Security.BR
{
    #region Using Directives
    using System;
    using System.Linq;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.BR;
    using System.Linq.Dynamic.Core;
    using System.Linq.Expressions;
    using System.Collections.Generic;
    using SOLLAVO.Core.Security.BusinessObjects;
    using System.Data;
    using System.Text;
    using Microsoft.EntityFrameworkCore;
    using SOLLAVO.Core.Common;
    using SOLLAVO.Core;
    using SOLLAVO.Core.My;
    using LinqKit;
    using EFCore.BulkExtensions;
    #endregion
    /// <summary>
    /// Rules for secMessage built on BRBase; an instance keeps an EFContext in a field, while most
    /// methods below open and dispose their own EFContext.
    /// </summary>
    public class secMessagesBR : BRBase<secMessage>
    {
        /// <summary>
        /// Backing field for Instance, created on first read and then shared by every caller of
        /// Instance.
        /// </summary>
        private static secMessagesBR singlenton;
        /// <summary>
        /// Created in both constructors; the query and update methods declare their own local
        /// context, and the cancel paths in Create and Delete set this field to null.
        /// </summary>
        private EFContext context;

        #region Virtual Methods
        /// <summary>
        /// Runs from Create before the entity is copied to the stored row, unless the request sets
        /// PreventInterceptors. A missing SendDate becomes the current UTC time. When the entity
        /// has no secUser object and the request carries a user, it gets a stub secUser that holds
        /// only the requester's GuidUser.
        /// </summary>
        private void OnCreating(object sender, BusinessRulesEventArgs<secMessage> e)
        {

            if (!e.Item.SendDate.HasValue)
                e.Item.SendDate = DateTime.UtcNow;
            if (e.Item.secUser == null && e.ContextRequest.User != null)
            {
                e.Item.secUser = new secUser() { GuidUser = e.ContextRequest.User.GuidUser };
            }
        }

        /// <summary>
        /// Acts only when UseMode is "myall". Both clauses use the Guid of the ambient current
        /// user, not the user in the request.
        /// </summary>
        private void OnGetting(object sender, BusinessRulesEventArgs<secMessage> e)
        {
            if (e.ContextRequest.UseMode == "myall")
            {
                if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    // With free text, the extra clause keeps only messages where the current user
                    // appears among the secMessageToUsers recipients; messages the user owns but
                    // did not receive are not added to the search.
                    e.AddQueryToFreeSearch(string.Format("AND (it.secMessageToUsers.Any( it.secUser.GuidUser = Guid(\"{0}\")) = True)", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString(), e.ContextRequest.FreeText));
                }
                else
                {
                    // By-key lookups skip this filter, so GetByKey in "myall" mode still finds the
                    // message. Otherwise, for user Guid G, the filter keeps messages where G is a
                    // recipient or where G is the message's own GuidUser.
                    if (!e.ContextRequest.CustomQuery.IsByKey)
                        e.FilterExpressionString = string.Format("AND (it.secMessageToUsers.Any( it.secUser.GuidUser = Guid(\"{0}\")) = True OR it.GuidUser = Guid(\"{0}\"))", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString());
                }
            }
        }
        /// <summary>
        /// Query hook called by the base; all of its logic is in OnGetting.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secMessage> e)
        {
            OnGetting(sender, e);
        }

        /// <summary>
        /// Count hook; OnCounting builds the same clauses as OnGetting, so a "myall" count matches
        /// the rows a "myall" list returns.
        /// </summary>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secMessage> e)
        {
            OnCounting(sender, e);
        }

        /// <summary>
        /// Runs after rows are read. SendedToOther is the computed flag from OnQuerySettings: it is
        /// true when the requesting user has no recipient row for the message. A title "Report" on
        /// such a row becomes "--&gt;Report". A null or false flag, or a flag that was never
        /// projected, leaves the title unchanged.
        /// </summary>
        private void OnTaken(object sender, BusinessRulesEventArgs<secMessage> e)
        {
            foreach (var item in e.Items)
            {
                if (item.SendedToOther.HasValue)
                {
                    if (item.SendedToOther.Value)
                    {
                        item.TitleMessage = "-->" + item.TitleMessage;
                    }
                }
            }
        }

        /// <summary>
        /// Post-read hook; delegates to OnTaken.
        /// </summary>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secMessage> e)
        {
            OnTaken(sender, e);
        }

        /// <summary>
        /// Summary operations get no extra rule for this entity.
        /// </summary>
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secMessage> e)
        {
        }

        /// <summary>
        /// Same logic as OnGetting, kept separate for the count path. Any change to the "myall"
        /// clauses must be made in both places.
        /// </summary>
        private void OnCounting(object sender, BusinessRulesEventArgs<secMessage> e)
        {
            if (e.ContextRequest.UseMode == "myall")
            {
                if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    e.AddQueryToFreeSearch(string.Format("AND (it.secMessageToUsers.Any( it.secUser.GuidUser = Guid(\"{0}\")) = True)", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString(), e.ContextRequest.FreeText));
                }
                else
                {
                    if (!e.ContextRequest.CustomQuery.IsByKey)
                        e.FilterExpressionString = string.Format("AND (it.secMessageToUsers.Any( it.secUser.GuidUser = Guid(\"{0}\")) = True OR it.GuidUser = Guid(\"{0}\"))", SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString());
                }
            }
        }

        /// <summary>
        /// Called from QueryBuild only when interceptors are not prevented. Both expressions are
        /// bound to e.ContextRequest.User, so that user must be set or reading GuidUser fails.
        /// Readed is true when this user's recipient row has a non-null Readed date. SendedToOther
        /// is true when the user has no recipient row at all, which is what OnTaken checks before
        /// prefixing the title.
        /// </summary>
        private void OnQuerySettings(object sender, BusinessRulesEventArgs<secMessage> e)
        {


            //Defining the calculated field Readed
            e.SetQueryComputedField(secMessage.PropertyNames.Readed, "it.secMessageToUsers.Any(Readed != null AND GuidUser == Guid(\"" + e.ContextRequest.User.GuidUser.ToString() + "\"))");

            //Defining the calculated field SendedToOther
            e.SetQueryComputedField(secMessage.PropertyNames.SendedToOther, "(it.secMessageToUsers.Any(GuidUser == Guid(\"" + e.ContextRequest.User.GuidUser.ToString() + "\")) == false)");
        }
        #endregion

        #region Singlenton
        /// <summary>
        /// Returns a new object on each call; its state is not shared with Instance.
        /// </summary>
        public static secMessagesBR NewInstance()
        {
            return new secMessagesBR();
        }

        /// <summary>
        /// Lazily created shared instance, built with the parameterless constructor, so security
        /// restrictions stay on.
        /// </summary>
        public static secMessagesBR Instance
        {
            get
            {
                if (singlenton == null)
                    singlenton = new secMessagesBR();
                return singlenton;
            }
        }
        #endregion

        #region Constructors
        public bool PreventAuditTrail { get; set; }
        /// <summary>
        /// AppNameKey and EntityKey are the identifiers that Create passes on to the base for this
        /// entity and application; preventSecurityRestrictions keeps the base default.
        /// </summary>
        public secMessagesBR()
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secMessage";
            context = new EFContext();
        }

        /// <summary>
        /// Passing true skips the user and company checks in the GetBy overloads and the
        /// CreatedDate/UpdatedDate stamping in Create and the bulk methods; UnDelete uses this
        /// form.
        /// </summary>
        public secMessagesBR(bool preventSecurity)
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secMessage";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }
        #endregion

        #region API
        /// <summary>
        /// Use only this method for OData operations, otherwise use GetBy methods for DataContext operations
        /// </summary>
        public IQueryable<secMessage> Get()
        {
            // The returned IQueryable runs later against this context, so the context is left open
            // rather than disposed. No IsDeleted filter and no user or company restriction is
            // applied here, unlike the GetBy methods.
            EFContext context = new EFContext();

            return context.secMessages.AsQueryable();

        }


        /// <summary>
        /// Goes through GetBy(predicate), which attaches the ambient user and company and excludes
        /// soft-deleted rows.
        /// </summary>
        public List<secMessage> GetAll()
        {
            return GetBy(p => true);
        }


        /// <summary>
        /// The request built by GetBy(predicate, includes) carries no user or company.
        /// </summary>
        public List<secMessage> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// Same as the two-argument overload with loadIncludes set to true.
        /// </summary>
        public secMessage GetByKey(Guid guidMessage)
        {
            return GetByKey(guidMessage, true);
        }

        /// <summary>
        /// Builds a Dynamic LINQ filter of the form GuidMessage = Guid("&lt;key&gt;") and returns
        /// the first match, or null when nothing matches. With loadIncludes true the request goes
        /// straight to the core string GetBy; with false it passes through GetBy(string,
        /// ContextRequest), which requires a user and company.
        /// </summary>
        public secMessage GetByKey(Guid guidMessage, bool loadIncludes)
        {

            var predicate = PredicateBuilder.True<secMessage>();
            string filter = "GuidMessage = " + "Guid(\"" + guidMessage.ToString() + "\")";

            ContextRequest context = new ContextRequest();
            context.CustomQuery = new CustomQuery();
            context.CustomQuery.FilterExpressionString = filter;

            return GetBy(filter, loadIncludes, context).FirstOrDefault();

        }

        /// <summary>
        /// With loadRelations false, the call goes through GetBy(strWhere, contextRequest), which
        /// fills in or demands a user and company. With true, it goes directly to the core method
        /// with an empty include list and skips that check.
        /// </summary>
        public List<secMessage> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
            {
                return GetBy(strWhere, contextRequest);
            }
            else
            {
                return GetBy(strWhere, contextRequest, "");
            }

        }

        /// <summary>
        /// Same split as the overload above, each branch with a new ContextRequest.
        /// </summary>
        public List<secMessage> GetBy(string strWhere, bool loadRelations)
        {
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
        /// Uses a typed predicate on GuidMessage rather than a filter string; the include
        /// expressions are turned into strings by the overload they are passed to.
        /// </summary>
        public secMessage GetByKey(Guid guidMessage, params System.Linq.Expressions.Expression<Func<secMessage, object>>[] includes)
        {
            string filter = "GuidMessage = " + "Guid(\"" + guidMessage.ToString() + "\")";
            System.Linq.Expressions.Expression<Func<secMessage, bool>> predicate = p => p.GuidMessage == guidMessage;

            return GetBy(predicate, includes).FirstOrDefault();
        }

        /// <summary>
        /// Uses the string GetBy, whose request has no user or company attached.
        /// </summary>
        public secMessage GetByKey(Guid guidMessage, string includes)
        {
            string filter = "GuidMessage = " + "Guid(\"" + guidMessage.ToString() + "\")";
            return GetBy(filter, includes).FirstOrDefault();
        }



        /// <summary>
        /// Forwards with a null context, so the next overload builds a new by-key request in the
        /// given use mode.
        /// </summary>
        public secMessage GetByKey(Guid guidMessage, string usemode, string includes)
        {
            return GetByKey(guidMessage, usemode, null, includes);
        }

        /// <summary>
        /// When no context is passed, a new one is built with the key filter and the use mode. A
        /// passed context keeps its own UseMode and filter. IsByKey is forced to true in both
        /// cases, so the "myall" hooks do not replace the key filter.
        /// </summary>
        public secMessage GetByKey(Guid guidMessage, string usemode, ContextRequest context, string includes)
        {
            string filter = "GuidMessage = " + "Guid(\"" + guidMessage.ToString() + "\")";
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
        /// Paging only; orderBy and sortDirection are passed as null.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, int? pageSize, int? page)
        {
            return GetBy(predicate, pageSize, page, null, null);
        }

        /// <summary>
        /// An empty include string means no extra navigation properties are requested.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Each include expression becomes a property path, and the paths are joined with commas;
        /// two includes yield "A,B". A null array produces an empty string.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, ContextRequest contextRequest, params System.Linq.Expressions.Expression<Func<secMessage, object>>[] includes)
        {
            StringBuilder strIncludes = new StringBuilder();
            if (includes != null)
            {
                foreach (var item in includes)
                {
                    if (strIncludes.Length > 0)
                        strIncludes.Append(",");

                    strIncludes.Append(SOLLAVO.Core.Linq.Utils.IncludeToString<secMessage>(item));
                }
            }
            return GetBy(predicate, contextRequest, strIncludes.ToString());
        }

        /// <summary>
        /// The request has an empty filter string and no user or company.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, string includes)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, cr, includes);
        }

        /// <summary>
        /// Attaches the ambient user and company unless restrictions are prevented; the include
        /// expressions go through the conversion overload above.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, params System.Linq.Expressions.Expression<Func<secMessage, object>>[] includes)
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
        /// Method using linq expresions for query the context
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            // The context is disposed when the base call returns, so the returned list must
            // already be materialized by then.
            using (EFContext context = new EFContext())
            {
                // Names the two user navigation properties, which are passed to the base as the
                // security includes.
                string includesSec = "secUser,secUser1" ;
                List<string> strIncludes = new List<string>();
                // A null predicate matches every row.
                if (predicate == null)
                    predicate = PredicateBuilder.True<secMessage>();

                // IsDeleted null or false passes this test and true does not, so rows that were
                // never flagged still appear.
                Expression<Func<secMessage, bool>> deletedExpression = PredicateBuilder.And(predicate, p => p.IsDeleted != true || p.IsDeleted == null);
                string propertyToSet = "IsDeleted";
                bool valueToSet = false;
                return base.GetBy(context, predicate, contextRequest, includes,includesSec, strIncludes, null
                    , propertyToSet, valueToSet, deletedExpression, null);
            }
        }

        /// <summary>
        /// Method Using Dynamic Linq expresions for query the context
        /// </summary>
        public List<secMessage> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            // Unlike the expression overload, the context here is built from the request.
            // funcFields lists, separated by "|", the computed properties registered in
            // OnQuerySettings.
            using (EFContext context = new EFContext(contextRequest))
            {
                string funcFields = "Readed|SendedToOther" ;
                string includesSec = "secUser,secUser1" ;
                List<string> strIncludes = new List<string>();
                // Same soft-delete test as the expression version, written in Dynamic LINQ syntax.
                string whereIsDeleted = "(IsDeleted != true OR IsDeleted = null)";
                string propertyToSet = "IsDeleted";
                bool valueToSet = false;

                return base.GetBy(context, predicateString, contextRequest,includes, includesSec,
                    strIncludes,null, propertyToSet, valueToSet, whereIsDeleted,null , funcFields);
            }
        }


        /// <summary>
        /// Method Using Dynamic Linq expresions for query the context
        /// </summary>
        public secMessage GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            // fields must not be null. "a,b" splits into ["a","b"], and because
            // StringSplitOptions.None keeps empty entries, an empty string gives one empty name.
            using (EFContext context = new EFContext(contextRequest))
            {
                string funcFields = "Readed|SendedToOther" ;

                string whereIsDeleted = "(IsDeleted != true OR IsDeleted = null)";
                string propertyToSet = "IsDeleted";
                bool valueToSet = false;

                return GetSummaryOperation(context, new secMessage(),
                    function, filterString, usemode, null, propertyToSet, valueToSet, whereIsDeleted,null, funcFields, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());
            }
        }
        /// <summary>
        /// Added Computed Field
        /// </summary>
        protected override void QueryBuild(string predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            // When the caller chose no properties, the default projection holds the listed columns
            // and the two user navigations; the key GuidMessage is added below only for "getby"
            // and "sum".
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.GuidUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.TitleMessage);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.ContentMessage);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.SendDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.ReadDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.ToUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.ToEmail);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.ToCC);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.FromCompany);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.IsDeleted);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.IsDraft);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.IsProcessed);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.Bytes);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.CreatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.UpdatedDate);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.secUser);
                contextRequest.CustomQuery.SpecificProperties.Add(secMessage.PropertyNames.secUser1);
            }

            // The "getby" and "sum" queries also need the key and the sort column in the
            // projection.
            if (method == "getby" || method == "sum")
            {
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidMessage"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidMessage");
                }

                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;

                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                    {
                        // A dotted sort path keeps only its root, so "secUser.UserName" adds
                        // "secUser" to the projection.
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."), StringSplitOptions.None)[0];
                    }
                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }
            }
            // A details request from the secMessages UI always projects both computed fields.
            bool isForUI = contextRequest.IsFromUI("secMessages", SOLLAVO.Core.My.UIActions.GetForDetails, contextRequest);
            // Predicate and full filter are joined only so the text can be searched for the names
            // of computed fields.
            string strWhere = predicate + filter.GetFilterComplete();

            // With no predicate and no UI request, the computed fields are not projected even when
            // the filter mentions them. The match is on substrings, so any clause that contains
            // "Readed" adds Readed.
            if (isForUI || !string.IsNullOrEmpty(predicate))
            {
                if (isForUI || strWhere.Contains("Readed"))
                    contextRequest.CustomQuery.SpecificProperties.Add("Readed");
                if (isForUI || strWhere.Contains("SendedToOther"))
                    contextRequest.CustomQuery.SpecificProperties.Add("SendedToOther");
            }

            // A caller that supplies its own SelectedFields bypasses all of the projection below.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string property in contextRequest.CustomQuery.SpecificProperties)
                {
                    string strQuery = property;
                    switch (property)
                    {
                        case "Readed":
                        case "SendedToOther":
                            //The default query will be a computed
                            strQuery = null;
                            break;
                        case "secUser":
                            if (includesList.Contains(property))
                            {
                                strQuery = "it.secUser as secUser";
                            }
                            else
                            {
                                // The stub keeps only GuidUser and UserName, and is null when the
                                // message has no related user.
                                strQuery = "iif(it.secUser != null, new secUser(it.secUser.GuidUser, it.secUser.UserName), null) as secUser";
                            }
                            break;
                        // Same choice as secUser, applied to the second user navigation.
                        case "secUser1":
                            if (includesList.Contains(property))
                            {
                                strQuery = "it.secUser1 as secUser1";
                            }
                            else
                            {
                                strQuery = "iif(it.secUser1 != null, new secUser(it.secUser1.GuidUser, it.secUser1.UserName), null) as secUser1";
                            }
                            break;
                        default:
                            break;
                    }
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = property, Linq = strQuery });

                    // Each projected property is removed from the include list, so the loop below
                    // does not add a second field with the same name.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(property))
                        {
                            includesList.Remove(property);
                        }
                    }
                }
            }
            if (method == "getby" || method == "sum")
            {
                //Get the results of referencedata properties
                foreach (string include in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    // Any remaining include becomes its own field; "secMessageToUsers" gives
                    // "it.secMessageToUsers as secMessageToUsers".
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = include, Linq = "" + "it." + include + " as " + include + "" });
                }
            }

            // When PreventInterceptors is set, e stays null, and the computed field expressions
            // from OnQuerySettings are not registered.
            BusinessRulesEventArgs<secMessage> e = null;
            if (!contextRequest.PreventInterceptors)
                OnQuerySettings(efContext, e = new BusinessRulesEventArgs<secMessage>() { Filter = filter, ContextRequest = contextRequest });


            if (e != null && e.ContextRequest != null)
                contextRequest = e.ContextRequest;
        }

        /// <summary>
        /// With relations, the recipient list secMessageToUsers is included.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
            {
                return GetBy(predicate, contextRequest);
            }
            else
            {
                return GetBy(predicate, contextRequest, "secMessageToUsers");
            }
        }

        /// <summary>
        /// The request has paging and sort but no user or company.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            return GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery() { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });

        }

        /// <summary>
        /// Unlike the includes-array overload, this one also copies the ambient CurrentContext into
        /// the request; the filter string is left null.
        /// </summary>
        public List<secMessage> GetBy(Expression<Func<secMessage, bool>> predicate)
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
        /// The text after the first "|" is the free text, and anything before it is ignored here;
        /// "x|hello|z" yields "hello". A filter with no pipe, or with empty free text, gives "".
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            string result = "";
            //here is a special filter, with pipe delimiters we can send a SearchExpression and FreeText

            string freeText = string.Empty;
            if (filter.Contains("|"))
            {
                freeText = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];
            }
            if (!string.IsNullOrEmpty(freeText))
            {
                // Backslashes are doubled before quotes are escaped; in the reverse order, the
                // backslashes added for quotes would be doubled too. So a"b becomes a\"b inside
                // the generated string literal.
                string text = freeText.Replace("\\", "\\\\").Replace("\"", "\\\"");
                StringBuilder q = new StringBuilder();

                // The result is an OR chain over title, content, ToEmail, ToCC and the user names
                // on both user navigations, and matches rows that contain the text in any of them.
                q.Append(string.Format("TitleMessage.Contains(\"{0}\")", text));
                q.Append(" OR ");
                q.Append(string.Format("ContentMessage.Contains(\"{0}\")", text));
                q.Append(" OR ");
                q.Append(string.Format("ToEmail.Contains(\"{0}\")", text));
                q.Append(" OR ");
                q.Append(string.Format("ToCC.Contains(\"{0}\")", text));
                q.Append(" OR ");
                q.Append(string.Format("it.secUser.UserName.Contains(\"{0}\")", text) + " OR " + (string.Format("it.secUser1.UserName.Contains(\"{0}\")", text)));

                result = q.ToString();
            }

            return result;
        }

        /// <summary>
        /// Forwards with a null use mode.
        /// </summary>
        public List<secMessage> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Forwards with a null context.
        /// </summary>
        public List<secMessage> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Sort defaults to UpdatedDate. Only an exact "desc" sorts descending; "DESC" or "asc"
        /// stay ascending.
        /// </summary>
        public List<secMessage> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {

            if (string.IsNullOrEmpty(orderBy))
                orderBy = "UpdatedDate";

            SortDirection ordDir = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))

                if (orderDir == "desc")
                    ordDir = SortDirection.Descending;

            if (context == null)
            {
                context = new ContextRequest();

            }
            // A use mode already on the context wins over the argument.
            if (context.UseMode == null && usemode != null)
                context.UseMode = usemode;

            if (context.CustomQuery == null)
            {
                context.CustomQuery = new CustomQuery();
            }

            // ExtraParams become the @0, @1… parameters of the Dynamic LINQ filter; Delete,
            // UnDelete and UpdateAssociation pass their Guid arrays here.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = ordDir;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // A context that already carries CurrentContext skips this step. Otherwise the ambient
            // user and company are required, and the call throws when either is missing.
            if (!preventSecurityRestrictions &&
                context.CurrentContext == null)
            {
                if (SOLLAVO.Core.My.Context.CurrentContext != null
                    && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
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
        /// A null request is replaced by a new one. Unless restrictions are prevented, a missing
        /// user or company is taken from the ambient context, or the call throws.
        /// </summary>
        public List<secMessage> GetBy(string strWhere, ContextRequest contextRequest)
        {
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

            // The filter is stored on the request as well as passed as the predicate string, so
            // the base and the hooks can read it from either place.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }


        /// <summary>
        /// Passes null includes, and no user or company is attached or checked.
        /// </summary>
        public List<secMessage> GetBy(string strWhere)
        {

            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, cr, null);
        }

        /// <summary>
        /// Same as the overload above with an explicit include string.
        /// </summary>
        public List<secMessage> GetBy(string strWhere, string includes)
        {
            ContextRequest cr = new ContextRequest();
            cr.CustomQuery = new CustomQuery();
            cr.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, cr, includes);
        }






        /// <summary>
        /// Use this method for create a new secMessage.
        /// </summary>
        /// <param name="entity">secMessage to insert.</param>
        public secMessage Create(secMessage entity)
        {
            // Uses the ambient user and company, which OnCreating may use as the sender.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Create(entity, contextRequest);
        }

        /// <summary>
        /// Use this method for create a new secMessage.
        /// </summary>
        /// <param name="entity">secMessage to insert.</param>
        public secMessage Create(secMessage entity, ContextRequest contextRequest)
        {
            // PreventInterceptors skips OnCreating, so SendDate and the sender stub are then not
            // filled in.
            bool preventSave = false;
            if (contextRequest != null && contextRequest.PreventInterceptors)
                preventSave = true;


            using (EFContext dbContext = new EFContext())
            {
                // The stored row is a new object filled column by column from entity below, so
                // entity itself is not added to the context.
                var item = new Security.BusinessObjects.secMessage();

                if (!preventSecurityRestrictions)
                {

                    // Dates are stamped in UTC only when restrictions are on and the value is
                    // missing; values supplied by the caller are kept.
                    if (!entity.CreatedDate.HasValue)
                        entity.CreatedDate = DateTime.Now.ToUniversalTime();
                    if (!entity.UpdatedDate.HasValue)
                        entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                }

                BusinessRulesEventArgs<secMessage> e = null;

                if (!preventSave)
                    OnCreating(this, e = new BusinessRulesEventArgs<secMessage>() { ContextRequest = contextRequest, Item = entity });

                // A hook that cancels stops the create before anything is added to the context,
                // and its item is returned.
                if (e != null && e.Cancel)
                {
                    context = null;
                    return e.Item;
                }

                //Need to be here because the code gen should be work in this method
                if (entity.GuidMessage == Guid.Empty)
                    entity.GuidMessage = SOLLAVO.Core.Utilities.UUID.NewSequential();

                // entity also gets the generated key, so the caller's object, the returned value
                // and the stored row share one GuidMessage.
                item.GuidMessage = entity.GuidMessage;
                item.GuidUser = entity.GuidUser;
                item.TitleMessage = entity.TitleMessage;
                item.ContentMessage = entity.ContentMessage;
                item.SendDate = entity.SendDate;
                item.ReadDate = entity.ReadDate;
                item.ToUser = entity.ToUser;
                item.ToEmail = entity.ToEmail;
                item.ToCC = entity.ToCC;
                item.GuidMessage = entity.GuidMessage;
                item.FromCompany = entity.FromCompany;
                item.IsDeleted = entity.IsDeleted;
                item.IsDraft = entity.IsDraft;
                item.IsProcessed = entity.IsProcessed;
                item.Bytes = entity.Bytes;
                item.CreatedDate = entity.CreatedDate;
                item.UpdatedDate = entity.UpdatedDate;

                // The tracked row goes to the base Create together with the entity and application
                // keys.
                dbContext.secMessages.Add(item);
                Create(item, dbContext, "secMessage", "SOLLAVOCoreSecurity", contextRequest);
                if (contextRequest != null && contextRequest.PreventInterceptors)
                    preventSave = true;

                //Specific Code
                if (e != null && e.Item != null)
                    return e.Item;
                else
                    return entity;

            }

        }

        /// <summary>
        /// Use this method for create a new secMessage.
        /// </summary>
        public void Create(List<secMessage> entities)
        {
            // Same as the list overload, with the ambient user and company.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            Create(entities, contextRequest);
        }

        /// <summary>
        /// Use this method for create a new secMessage.
        /// </summary>
        public void Create(List<secMessage> entities, ContextRequest contextRequest)
        {
            // Each entity goes through the single-item Create, in list order, with its own
            // EFContext.
            foreach (secMessage entity in entities)
            {
                Create(entity, contextRequest);
            }
        }


        /// <summary>
        /// "cu" matches neither "c" nor "u", so it reaches the insert-or-update branch.
        /// </summary>
        public void CreateOrUpdateBulk(List<secMessage> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// These bulk paths call no OnCreating hook. An empty list does nothing. In the loop, keys
        /// are generated, CreatedDate is stamped except for "u", and a missing UpdatedDate is
        /// stamped. Foreign keys are taken from the navigation objects when present, so an entity
        /// with secUser1 set gets ToUser = secUser1.GuidUser.
        /// </summary>
        private void CreateOrUpdateBulk(List<secMessage> entities, string actionKey, ContextRequest contextRequest)
        {
            if (entities.Count() > 0)
            {
                foreach (var entity in entities)
                {

                    if (entity.GuidMessage == Guid.Empty)
                        entity.GuidMessage = SOLLAVO.Core.Utilities.UUID.NewSequential();
                    if (!preventSecurityRestrictions)
                    {

                        if (actionKey != "u")
                        {
                            if (!entity.CreatedDate.HasValue)
                                entity.CreatedDate = DateTime.Now.ToUniversalTime();
                        }

                        if (!entity.UpdatedDate.HasValue)
                            entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
                    if (entity.secUser != null)
                    {
                        entity.GuidUser = entity.secUser.GuidUser;
                    }
                    if (entity.secUser1 != null)
                    {
                        entity.ToUser = entity.secUser1.GuidUser;
                    }

                }
                // EFCore.BulkExtensions writes the whole list in one batch operation.
                using (EFContext context = new EFContext())
                {
                    switch (actionKey)
                    {
                        case "c":
                            context.BulkInsert(entities);
                            break;
                        case "u":
                            context.BulkUpdate(entities);
                            break;
                        default:
                            context.BulkInsertOrUpdate(entities);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Insert only, with the same defaults as CreateOrUpdateBulk.
        /// </summary>
        public void CreateBulk(List<secMessage> entities, ContextRequest contextRequest)
        {
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        /// <summary>
        /// No request, so the update gets no copied request.
        /// </summary>
        public void UpdateAgile(secMessage item, params string[] fields)
        {
            UpdateAgile(item, null, fields);
        }
        /// <summary>
        /// Works on a copy of the request built by BuildContextRequestCopySafe, or on null when
        /// none is given. UpdatedDate is always overwritten with the current UTC time. When the
        /// copy limits SpecificProperties, UpdatedDate is added to them, so the new stamp is
        /// written too.
        /// </summary>
        public void UpdateAgile(secMessage item, ContextRequest contextRequest, params string[] fields)
        {
            ContextRequest copyContextRequest = null;
            if (contextRequest != null)
                copyContextRequest = SOLLAVO.Core.My.Context.BuildContextRequestCopySafe(contextRequest);

            bool preventSave = false;
            if (contextRequest != null && contextRequest.PreventInterceptors == true)
                preventSave = true;
            BusinessRulesEventArgs<secMessage> e = null;

            if (e != null && e.Cancel)
            {
                return;
            }
            using (EFContext context = new EFContext())
            {
                item.UpdatedDate = DateTime.Now.ToUniversalTime();
                if (copyContextRequest != null)
                {
                    if (copyContextRequest.CustomQuery?.SpecificProperties.Count() > 0 && !copyContextRequest.CustomQuery.SpecificProperties.Contains("UpdatedDate"))
                    {
                        copyContextRequest.CustomQuery.SpecificProperties.Add("UpdatedDate");
                    }
                }
                base.UpdateAgile(item, context, copyContextRequest, fields.ToList());
            }
        }


        /// <summary>
        /// Each field name becomes a SpecificProperty of a new request; ("IsDeleted","UpdatedDate")
        /// limits that request to those two properties.
        /// </summary>
        public void UpdateBulk(List<secMessage> items, params string[] fields)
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
        /// Removes rows outright, without the soft-delete flag or any hook. Each entry is attached
        /// as a key-only stub in the Deleted state, and the whole set is saved in one SaveChanges.
        /// Two entries with the same GuidMessage fail at Entry, because the context tracks one
        /// instance per key. A saved count that differs from the list size is logged, not thrown.
        /// </summary>
        public void DeleteBulk(List<secMessage> entities, ContextRequest contextRequest = null)
        {
            using (EFContext dbTarget = new EFContext())
            {

                foreach (var item in entities)
                {
                    secMessage efItem = new secMessage()
                    {
                        GuidMessage = item.GuidMessage,
                    };
                    dbTarget.Entry(efItem).State = EntityState.Deleted;
                }

                int cnt = dbTarget.SaveChanges();
                if (cnt != entities.Count)
                    SOLLAVO.Core.My.EventLog.Error("Has been changed " + cnt + " items but the expected value is: " + entities.Count);
            }

        }


        /// <summary>
        /// Unlike UpdateAgile, UpdatedDate is stamped only when missing. Foreign keys are copied
        /// from the navigation objects, and the base bulk update matches rows by GuidMessage.
        /// </summary>
        public void UpdateBulk(List<secMessage> items, ContextRequest contextRequest)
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
                    if (item.secUser != null)
                    {
                        item.GuidUser = item.secUser.GuidUser;
                    }
                    if (item.secUser1 != null)
                    {
                        item.ToUser = item.secUser1.GuidUser;
                    }
                }
                using (EFContext context = new EFContext())
                {
                    BulkUpdate(context, items, contextRequest, "GuidMessage");
                }
            }
        }

        /// <summary>
        /// Uses the ambient user and company.
        /// </summary>
        public secMessage Update(secMessage entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

        /// <summary>
        /// A null request is replaced by one with the ambient user and company.
        /// </summary>
        public secMessage Update(secMessage entity, ContextRequest contextRequest)
        {
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            using (EFContext context = new EFContext())
            {
                BusinessRulesEventArgs<secMessage> e = null;
                bool preventSave = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                    preventSave = true;
                if (e != null && e.Cancel)
                {
                    return e.Item;
                }


                var cr = contextRequest.CopySafe();
                cr.CustomQuery.IncludeDeleted = true;
                cr.CustomQuery.IncludeAllCompanies = true;
                cr.PreventInterceptors = true;

                var brMaster = new secMessagesBR(true);


                // The stored row is loaded by key. If no row has this key, item is null and the
                // Entry call below throws. SetValues copies the entity's scalar values onto the
                // tracked row.
                var item = context.secMessages.FirstOrDefault(p => p.GuidMessage == entity.GuidMessage);
                context.Entry(item).CurrentValues.SetValues(entity);

                // The new UpdatedDate goes only to the tracked row; the returned entity keeps its
                // old value.
                item.UpdatedDate = DateTime.Now.ToUniversalTime();
                if (entity.secUser != null)
                {
                    // Only UI edit or create requests, or the "updateRel" action, check that the
                    // related user exists. When the count is zero, SureCreateIntegratedItem is
                    // called and the Guid it returns replaces the navigation's key before that key
                    // is copied to GuidUser.
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        var cCnt = secUsersBR.Instance.GetCount(p => p.GuidUser == entity.secUser.GuidUser, contextRequest);
                        if (cCnt == 0)
                        {
                            entity.secUser.GuidUser = SOLLAVO.Core.Apps.Integration.SureCreateIntegratedItem(entity.secUser.GuidUser, "secUser", "secUsers", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                        }

                    }
                }
                if (entity.secUser1 != null)
                {
                    // Same existence check for the recipient user behind ToUser.
                    if (contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
                    {
                        var cCnt = secUsersBR.Instance.GetCount(p => p.GuidUser == entity.secUser1.GuidUser, contextRequest);
                        if (cCnt == 0)
                        {
                            entity.secUser1.GuidUser = SOLLAVO.Core.Apps.Integration.SureCreateIntegratedItem(entity.secUser1.GuidUser, "secUser", "secUsers", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
                        }

                    }
                }
                // A navigation object overrides the foreign key that SetValues copied from entity.
                if (entity.secUser != null)
                    item.GuidUser = entity.secUser.GuidUser;
                if (entity.secUser1 != null)
                    item.ToUser = entity.secUser1.GuidUser;
                // CreatedDate, IsDeleted and Bytes are left out of the UPDATE and keep their
                // stored values; soft-delete state changes only through Delete and UnDelete.
                context.Entry(item).Property(x => x.CreatedDate).IsModified = false;
                //Remove Maps so that these fields won't be updated


                context.Entry(item).Property(x => x.IsDeleted).IsModified = false;

                context.Entry(item).Property(x => x.Bytes).IsModified = false;
                context.SaveChanges();
                return entity;
            }
        }

        /// <summary>
        /// Use secMessagesBR.Instance.Create instead
        /// </summary>
        /// <param name="entity"></param>
        [ObsoleteAttribute("This method is deprecated. Please use Create instead.", false)]
        public secMessage Save(secMessage entity)
        {
            // Same as Create(entity).
            return Create(entity);
        }

        /// <summary>
        /// Use secMessagesBR.Instance.Create instead
        /// </summary>
        [ObsoleteAttribute("This method is deprecated. Please use CreateBulk instead.", false)]
        public int Save(List<secMessage> entities)
        {

            // Returns the size of the input list, not a count of saved rows.
            Create(entities);

            return entities.Count;
        }

        /// <summary>
        /// Use secMessagesBR.Instance.Delete instead.
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(secMessage entity)
        {
            // Runs through the list Delete with a null request.
            Delete(entity, null);
        }


        public void Delete(secMessage entity, ContextRequest contextRequest)
        {
            List<secMessage> entities = new List<secMessage>();
            entities.Add(entity);
            Delete(entities, contextRequest);

        }

        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            secMessagesBR brItem = new secMessagesBR();


            //Search the item by guid
            var entities = brItem.GetBy(query, null, null, null, null, null, contextRequest, guids);

            Delete(entities, contextRequest);


        }

        /// <summary>
        /// A record whose IsDeleted is not true is soft-deleted: it is flagged, stamped and updated
        /// through UpdateAgile. A record already flagged is removed from the table. So the first
        /// call on a record with IsDeleted null flags it, and a second call with the flagged entity
        /// deletes the row.
        /// </summary>
        public void Delete(secMessage entity, ContextRequest contextRequest, BusinessRulesEventArgs<secMessage> e = null)
        {

            using (EFContext dbContext = new EFContext())
            {

                BusinessRulesEventArgs<secMessage> eResult = null;

                List<secMessage> items = new List<secMessage>();
                items.Add(entity);

                // Unless propagation is blocked, the shared event args point at the entity being
                // processed.
                if (e == null || (e != null && !e.PreventPartialPropagate))
                {
                    if (e != null)
                    {
                        e.Item = entity;
                    }
                }


                if (eResult != null && eResult.Cancel)
                {
                    context = null;
                    return;
                }


                //Specific Code
                bool has_to_be_delete = true;


                if (entity.IsDeleted.HasValue)
                {
                    if (entity.IsDeleted.Value)
                    {
                        has_to_be_delete = false;
                    }
                }

                if (has_to_be_delete)
                {
                    entity.IsDeleted = true;
                    entity.UpdatedDate = DateTime.UtcNow;

                    // This sets PreventInterceptors on the caller's request itself, so it stays
                    // set for the remaining items of a list Delete and for later uses of that
                    // request.
                    if (contextRequest != null)
                        contextRequest.PreventInterceptors = true;
                    this.UpdateAgile(entity, contextRequest, "IsDeleted", "UpdatedDate");
                }
                else
                {
                    // The detached entity is attached to this new context in the Deleted state,
                    // and the row is removed by key.
                    dbContext.Entry(entity).State = EntityState.Deleted;
                    dbContext.SaveChanges();
                }


                if (e == null || (e != null && !e.PreventPartialPropagate))
                {
                    if (eResult == null)
                        eResult = new BusinessRulesEventArgs<secMessage>() { ContextRequest = contextRequest, Item = entity, Items = null };
                }


            }
        }



        //Recover deleted items
        public void UnDelete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            secMessagesBR brItem = new secMessagesBR(true);



            contextRequest.CustomQuery.IncludeDeleted = true;
            //Search the item by guid
            var entities = brItem.GetBy(query, null, null, null, null, null, contextRequest, guids);


            foreach (var item in entities)
            {
                item.IsDeleted = false;
                item.UpdatedDate = DateTime.UtcNow;
            }
            UpdateBulk(entities, "IsDeleted", "UpdatedDate");


        }

        /// <summary>
        /// All entities share one event args object, whose Item is set only when the list has
        /// exactly one entity. An exception on one entity is logged and the loop goes on, so a
        /// failure can leave the list partly deleted.
        /// </summary>
        public void Delete(List<secMessage> entities, ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<secMessage> eResult = null;

            if (eResult != null && eResult.Cancel)
            {
                context = null;
                return;
            }

            BusinessRulesEventArgs<secMessage> e = new BusinessRulesEventArgs<secMessage>();

            if (eResult != null)
            {
                e = eResult;
            }
            else
            {
                e = new BusinessRulesEventArgs<secMessage>() { ContextRequest = contextRequest, Item = (entities.Count == 1 ? entities[0] : null), Items = entities };
            }

            foreach (var entity in entities)
            {
                try
                {
                    Delete(entity, contextRequest, e);

                }
                catch (Exception ex)
                {
                    SOLLAVO.Core.My.EventLog.Error(ex);
                }
            }

            if (eResult == null)
                eResult = new BusinessRulesEventArgs<secMessage>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };

        }

        /// <summary>
        /// Builds a request from the ambient user and company, for the overload below.
        /// </summary>
        public int GetCount(Expression<Func<secMessage, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// AsExpandable from LinqKit lets the combined PredicateBuilder expression be translated to
        /// SQL. Soft-deleted rows are excluded, and a null predicate counts every other row.
        /// </summary>
        public int GetCount(Expression<Func<secMessage, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                if (predicate == null)
                    predicate = PredicateBuilder.True<secMessage>();
                predicate = PredicateBuilder.And(predicate, p => p.IsDeleted != true || p.IsDeleted == null);

                return context.secMessages.AsQueryable().AsExpandable().Count(predicate);
            }
        }

        /// <summary>
        /// Forwards with a null use mode.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }

        /// <summary>
        /// Default IsDeleted rule apply!!
        /// </summary>
        public int GetCount(string predicate)
        {
            // Uses the ambient user and company.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Default IsDeleted rule apply!!
        /// </summary>
        public int GetCount(string predicate, string usemode)
        {
            // Uses the ambient user and company with the given use mode.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            return GetCount(predicate, usemode, contextRequest);
        }

        /// <summary>
        /// Default IsDeleted rule apply!!
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            // Counts through the base with the same soft-delete clause and computed fields as the
            // string GetBy, so the use-mode hooks can apply.
            using (EFContext context = new EFContext())
            {
                string funcFields = "Readed|SendedToOther" ;
                List<string> strIncludes = new List<string>();
                string whereIsDeleted = "(IsDeleted != true OR IsDeleted = null)"; ;
                string propertyToSet = "IsDeleted";
                bool valueToSet = false;

                return GetCount(context, predicate, usemode, contextRequest, strIncludes, null
                    , propertyToSet, valueToSet, whereIsDeleted,null, funcFields);
            }
        }

        /// <summary>
        /// Counts every row that is not soft-deleted.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }

        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {

            var items = GetBy(query, null, null, null, null, null, contextRequest, ids);
            var module = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));

            foreach (var item in items)
            {

                Guid? relGuid = null;
                if (!string.IsNullOrEmpty(relationValue))
                {
                    relGuid = Guid.Parse(relationValue);
                }
                // A dotted relation must also have a "|" part. For example,
                // "secMessageToUsers.GuidMessage|GuidUser" gives relFirst "secMessageToUsers",
                // relLast "GuidMessage" and relProperty "GuidUser". Without "|", reading
                // relations[1] is out of range.
                if (relation.Contains("."))
                {
                    //Get the entity of the many to many
                    string[] relations = relation.Split(char.Parse("|"), StringSplitOptions.None);
                    string[] relationSplit = relations[0].Split(char.Parse("."), StringSplitOptions.None);

                    string relFirst = relationSplit[0];
                    string relLast = relationSplit[1];
                    string relProperty = relations[1];
                    // GET THE RELATION MEMBER
                    Type EntityType = SOLLAVO.Core.Entities.Utils.GetTypeFromList(item.GetType().GetProperty(relFirst));
                    // A new link entity of the collection's element type is built; its relLast
                    // property takes the item's key and its relProperty takes relationValue.
                    object relationMember = Activator.CreateInstance(EntityType);

                    var relLastInfo = relationMember.GetType().GetProperty(relLast);
                    var infoClassRelattion = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(EntityType);
                    var relPropertyInfo = relationMember.GetType().GetProperty(relProperty);

                    if (relLastInfo != null && infoClassRelattion != null && relPropertyInfo != null)
                    {
                        // se agregan las propiedades necesarias al objeto
                        var entityInfo = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                        var relInfo = item.GetType().GetProperty(entityInfo.PropertyKeyName).GetValue(item);

                        if (relInfo != null)
                            relLastInfo.SetValue(relationMember, relInfo);
                        // relationValue is parsed again here, so the dotted form throws on an
                        // empty value.
                        relPropertyInfo.SetValue(relationMember, Guid.Parse(relationValue));

                        var entityName = relationMember.GetType().GetField("EntityName").GetValue(null);
                        var entitySetName = relationMember.GetType().GetField("EntitySetName").GetValue(null);

                        // The link is created through the integration layer, with the static
                        // EntityName and EntitySetName fields of the link type.
                        SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), module.ModuleNamespace, relationMember, contextRequest);
                    }
                }

                else
                {
                    // GET THE RELATION BETWEEN THE PARENT AND CHILDREN
                    var relMember = item.GetType().GetProperty(relation);

                    //GET THE INFO FOR THE CLASS
                    var infoClassRelattion = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(relMember.PropertyType);

                    // A plain relation is a single navigation, whose type must carry
                    // EntityInfoAttribute to give its key property name.
                    if (infoClassRelattion != null)
                    {

                        var relattionMember = Activator.CreateInstance(relMember.PropertyType);

                        // With a value, a new stub holding only the key is set on the item;
                        // without one, the navigation is set to null.
                        if (relGuid.HasValue)
                        {
                            relMember.PropertyType.GetProperty(infoClassRelattion.PropertyKeyName).SetValue(relattionMember, relGuid);
                            item.GetType().GetProperty(relation).SetValue(item, relattionMember);
                        }
                        else
                        {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }
                        // Update copies the stub's key onto the foreign key, so each item is saved
                        // separately.
                        Update(item, contextRequest);
                    }

                }



            }



        }
        #endregion

        #region CustomMethods

        public void SendMessageFromContactPage(string fullName, string email, string phone,  string comments)
        {
        }

        public void SendMessageFromRequestApp(string fullName, string email, string phone, string comments, string moduleKey, string membership, string idCompany)
        {
        }
        #endregion

        #region Actions
        public void MarkAsReadedForCurrentUser(string query, Guid[] selectedKeys)
        {
            query = "@0.Contains(GuidMessage) AND GuidUser == Guid(\"" + SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser.ToString() + "\")";
            var cr = new ContextRequest();
            cr.CustomQuery.ExtraParams = new Object[1] { selectedKeys };
            cr.CustomQuery.SpecificProperties.Add("Readed");

            var messageToUsers = secMessageToUsersBR.Instance.GetBy(query, cr);
            foreach (var item in messageToUsers)
            {
                item.Readed = DateTime.UtcNow;
            }
            secMessageToUsersBR.Instance.UpdateBulk(messageToUsers, cr);


        }
        #endregion
    }
}
