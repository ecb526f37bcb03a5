using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using System.IO;
using SOLLAVO.Core.My;
using System.Linq.Dynamic.Core;
using System.Dynamic;
using LinqKit;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using EFCore.BulkExtensions;
using static SOLLAVO.Core.Cache.Caching;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Web;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.BR;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Business-rule class for secSyncItem built on BRBase. Both constructors set AppNameKey and
    /// EntityKey, which the base helpers receive. The preventSecurity flag turns off the user and
    /// company checks and the CreatedDate/UpdatedDate stamping in Create and the bulk writers.
    /// </summary>
    public class secSyncItemsBR : SOLLAVO.Core.BR.BRBase<secSyncItem>
    {
        #region Singleton

        /// <summary>
        /// Holds the object handed out by Instance. It stays null until Instance is first read, and
        /// NewInstance never touches it.
        /// </summary>
        private static secSyncItemsBR singlenton;


        /// <summary>
        /// EFContext opened in each constructor. The query and write methods below open their own
        /// EFContext in a using block instead, so their work does not run on this one; the cancel
        /// branches set it to null.
        /// </summary>
        EFContext context;

        #endregion

        #region Business Methods

        Guid? GuidMatchObject;
        Guid? GuidIntegrator;

        /// <summary>
        /// Runs before the row is removed and only for single-item deletes that come from the UI.
        /// It stores the match definition and the integrator keys in fields. Because these are instance fields and Instance is
        /// shared, two overlapping deletes can overwrite each other's values.
        /// </summary>
        private void OnDeleting(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            if (e.Item != null && e.ContextRequest.IsFromUI("secSyncItems", UIActions.Deleting, e.ContextRequest))
            {
                GuidMatchObject = e.Item.GuidSyncMatchDefObject;
                GuidIntegrator = e.Item.GuidSyncIntegrator;
            }
        }
        /// <summary>
        /// Runs after the row has been saved as deleted, under the same UI-delete test as
        /// OnDeleting. It finds the match definition with its business object and module, loads the
        /// app item named by OrigId, blanks that item's IntegrationID and writes back only that
        /// field, then deletes the integrator once it owns no items. If no match definition or no
        /// app item is found, nothing else happens, and that includes the integrator cleanup.
        /// </summary>
        private void OnDeleted(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            if (e.Item != null && e.ContextRequest.IsFromUI("secSyncItems", UIActions.Deleting, e.ContextRequest))
            {                
                // This reads the keys from e.Item, which is still in memory after the row is gone.
                var secMatch = secSyncMatchDefObjectsBR.Instance.GetBy(p => p.GuidSyncMatchDefObject == e.Item.GuidSyncMatchDefObject, i => i.secBusinessObject.secModule).FirstOrDefault();

                if (secMatch != null)
                {
                    // GetItemFromApp finds the app item from the business object key, its entity
                    // set name and the module namespace, keyed by the OrigId stored on this sync
                    // item.
                    var np = Apps.Integration.GetItemFromApp(secMatch.secBusinessObject.BusinessObjectKey, secMatch.secBusinessObject.EntitySetName, secMatch.secBusinessObject.secModule.ModuleNamespace, e.Item.OrigId, e.ContextRequest);
                    if (np != null)
                    {
                        // The app item's type must expose a writable IntegrationID property,
                        // because GetProperty is used without a null check. Passing only
                        // "IntegrationID" to UpdateItemFromApp limits the write to that one field.
                        np.GetType().GetProperty("IntegrationID").SetValue(np, null);
                        Apps.Integration.UpdateItemFromApp(secMatch.secBusinessObject.BusinessObjectKey, secMatch.secBusinessObject.EntitySetName, secMatch.secBusinessObject.secModule.ModuleNamespace, np, new string[] { "IntegrationID" });

                        // The integrator is reloaded with its secSyncItems after this row is gone,
                        // so the count shows what remains. With two items, deleting the first
                        // leaves one and the integrator stays; deleting the second leaves zero and
                        // the integrator is deleted.
                        var secInt = secSyncIntegratorsBR.Instance.GetBy(p => p.GuidSyncIntegrator == e.Item.GuidSyncIntegrator, i => i.secSyncItems).FirstOrDefault();
                        if (secInt != null && secInt.secSyncItems.Count == 0)
                        {
                            secSyncIntegratorsBR.Instance.Delete(secInt);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sets StringIncludes only while an ambient context exists. The string GetBy then uses it
        /// in place of the caller's includes, so each row comes back with the match definition's
        /// business object and module. Without an ambient context the caller's includes are kept.
        /// </summary>
        private void OnGetting(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            if (Context.CurrentContext != null)
            {
                e.StringIncludes = "secSyncMatchDefObject.secBusinessObject.secModule";
            }
        }

        /// <summary>
        /// Routes the base class's get hook into OnGetting, so queries driven by the base get the
        /// same include path.
        /// </summary>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            OnGetting(sender, e);
        }

        /// <summary>
        /// Left empty, so counts get no extra rule.
        /// </summary>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            
        }

        /// <summary>
        /// Fills TextComputed for each returned item that arrived with its secSyncMatchDefObject
        /// loaded, using the app item's ToString(). Each such item costs one match-definition
        /// lookup plus one GetItemFromApp call. Items whose navigation is null, for example when
        /// IncludeForeignKeyPaths is false, keep TextComputed unset.
        /// </summary>
        private void OnTaken(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            foreach(var item in e.Items)
            {
                if(item.secSyncMatchDefObject != null)
                {
                    // Reloads the definition by key with secBusinessObject.secModule included,
                    // passing the request's ContextRequest. The checks that follow skip items
                    // whose definition, business object or module is absent.
                    var bo = secSyncMatchDefObjectsBR.Instance.GetBy(p => p.GuidSyncMatchDefObject == item.secSyncMatchDefObject.GuidSyncMatchDefObject, e.ContextRequest, x => x.secBusinessObject.secModule).FirstOrDefault();
                    if (bo != null && bo.secBusinessObject != null && bo.secBusinessObject.secModule!=null)
                    {
                        var np = Apps.Integration.GetItemFromApp(bo.secBusinessObject.Name, bo.secBusinessObject.EntitySetName, bo.secBusinessObject.secModule.ModuleNamespace, item.OrigId, e.ContextRequest);
                        if(np != null)
                        {
                            // If the app item is null, TextComputed is left as it was.
                            item.TextComputed = np.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes the base class's taken hook into OnTaken, so results driven by the base also get
        /// TextComputed.
        /// </summary>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            OnTaken(sender, e);
        }

        /// <summary>
        /// Left empty, so summary operations get no extra rule.
        /// </summary>
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secSyncItem> e)
        {
            
        }

        /// <summary>
        /// Returns a separate object with its own fields and EFContext, unlike Instance, which all
        /// callers share.
        /// </summary>
        public static secSyncItemsBR NewInstance()
        {
            return new secSyncItemsBR();
        }

        public static secSyncItemsBR Instance
        {
            get
            {
                // Built on the first read and reused afterward. Every caller of Instance shares
                // its fields, including the match and integrator keys that OnDeleting stores.
                if (singlenton == null)
                {
                    singlenton = new secSyncItemsBR();
                }
                return singlenton;

            }
        }

        public bool PreventAuditTrail { get; set; }

        /// <summary>
        /// Constructor used by Instance and NewInstance. It leaves preventSecurityRestrictions at
        /// its default, so the user and company checks apply.
        /// </summary>
        public secSyncItemsBR()
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secSyncItem";
            this.context = new EFContext();
        }

        /// <summary>
        /// With preventSecurity true, the string GetBy overloads stop demanding a user and company,
        /// and the expression overloads stop copying them from the ambient context. Create and the
        /// bulk writers also leave CreatedDate and UpdatedDate untouched.
        /// </summary>
        public secSyncItemsBR(bool preventSecurity)
        {
            AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secSyncItem";
            preventSecurityRestrictions = preventSecurity;
            this.context = new EFContext();
        }

        #region Predicated

        /// <summary>
        /// 
        /// Get all the elements of the secSyncItems table.
        /// You can access the properties of the collection, e.g.:
        /// new secSyncItemsBR().Get()
        /// </summary>
        public IQueryable<secSyncItem> Get()
        {
            // The context stays open so the caller can enumerate the returned query.
            var context = new EFContext();
            return context.secSyncItems.AsQueryable();
        }


        /// <summary>
        /// Get all the elements of the secSyncItem table.
        /// You can access the properties of the collection, e.g.:
        /// new secSyncItemsBR().GetAll().Count
        /// </summary>
        public List<secSyncItem> GetAll()
        {
            // Goes through GetBy(predicate), which copies the ambient user and company unless
            // restrictions are off, so Context.CurrentContext must be set in that case.
            return GetBy(p => true);
        }

        public List<secSyncItem> GetAll(String includes)
        {
            // Uses an always-true predicate with a string include list. This overload builds a
            // bare request with no user or company.
            return GetBy(p => true, includes);
        }

        /// <summary>
        /// secSyncItemsBR
        /// Get the secSyncItem object that match with the primary key.
        /// You can access the properties of the object, e.g.:
        /// ...secSyncItemsBR().GetByKey()
        /// </summary>
        public secSyncItem GetByKey(System.Guid guidSyncItem)
        {
            // Defaults loadIncludes to true.
            return GetByKey(guidSyncItem, true);
        }


        public secSyncItem GetByKey(System.Guid guidSyncItem, bool loadIncludes)
        {
            Expression<Func<secSyncItem, bool>> predicate = PredicateBuilder.True<secSyncItem>();

            // Builds a dynamic-LINQ filter text that embeds the key in the Guid's default
            // hyphenated form and compares it with GuidSyncItem.
            String strWhere = "GuidSyncItem = Guid(\"" + guidSyncItem.ToString() + "\")";

            // Both branches reach the three-argument string GetBy with empty includes, where the
            // default foreign-key navigations are still added. The false branch first passes
            // through GetBy(string, ContextRequest), which fills in or demands the user and
            // company.
            if (loadIncludes)
            {
                return GetBy(strWhere, new ContextRequest()
                {
                    CustomQuery = new CustomQuery()
                    {
                        FilterExpressionString = strWhere
                    }
                }, "").FirstOrDefault();
            }
            else
            {
                return GetBy(strWhere, new ContextRequest() { CustomQuery = new CustomQuery() { FilterExpressionString = strWhere } }).FirstOrDefault();
            }
        }

        public List<secSyncItem> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
            {
                return this.GetBy(strWhere, contextRequest);
            }
            else
            {
                return this.GetBy(strWhere, contextRequest, "");
            }
        }

        public List<secSyncItem> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations)
            {
                return this.GetBy(strWhere, new ContextRequest());
            }
            else
            {
                return this.GetBy(strWhere, new ContextRequest(), "");
            }
        }


        /// <summary>
        /// Get the secSyncItem object that match with the primary key.
        /// You can access the properties of the object, e.g.:
        /// new secSyncItemsBR().GetByKey(guidSyncItem, i => i.secSyncIntegrator)
        /// </summary>
        public secSyncItem GetByKey(System.Guid guidSyncItem, params Expression<Func<secSyncItem, object>>[] includes)
        {
            String strWhere = "GuidSyncItem = Guid(\"" + guidSyncItem.ToString() + "\")";
            Expression<Func<secSyncItem, bool>> predicate = (secSyncItem p) => p.GuidSyncItem == guidSyncItem;

            // Uses a typed predicate rather than filter text, so the query takes the expression
            // path handled by the base class. On the way, the include lambdas are turned into a
            // comma-separated string.
            return GetBy(predicate, includes).FirstOrDefault();
        }

        public secSyncItem GetByKey(System.Guid guidSyncItem, String includes)
        {
            String strWhere = "GuidSyncItem = Guid(\"" + guidSyncItem.ToString() + "\")";

            // Goes straight to the three-argument string GetBy, so no user or company is filled in
            // here. The given includes are joined there with the default foreign-key navigations.
            return GetBy(strWhere, includes).FirstOrDefault();
        }

        public secSyncItem GetByKey(System.Guid guidSyncItem, String usemode, String includes)
        {
            // Passes a null request so the next overload builds one marked IsByKey.
            return GetByKey(guidSyncItem, usemode, null, includes);
        }

        public secSyncItem GetByKey(System.Guid guidSyncItem, String usemode, ContextRequest context, String includes)
        {

            String strWhere = "GuidSyncItem = Guid(\"" + guidSyncItem.ToString() + "\")";

            // Only a missing request gets the filter text and usemode. A supplied request keeps
            // its own values, but its CustomQuery must already exist, because IsByKey is set on it
            // next.
            if (context == null)
            {

                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = strWhere;
                context.UseMode = usemode;
            }

            context.CustomQuery.IsByKey = true;
            return GetBy(strWhere, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Get where pagination only
        /// </summary>
        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, Int32? pageSize, Int32? page)
        {
            // Pagination only: order and sort direction are left null.
            return GetBy(predicate, pageSize, page, null, null);
        }

        /// <summary>
        /// Get where
        /// </summary>
        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Get where
        /// </summary>
        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secSyncItem, object>>[] includes)
        {
            // Turns each include lambda into text with IncludeToString and joins them with commas.
            // A null or empty array yields an empty include string.
            var strb = new System.Text.StringBuilder();
            if (includes != null)
            {
                foreach (var item in includes)
                {
                    if (strb.Length > 0) { strb.Append(","); }
                    strb.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(item));
                }
            }
            return GetBy(predicate, contextRequest, strb.ToString());
        }

        /// <summary>
        /// Get where
        /// </summary>
        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, String includes)
        {
            // Builds a request with an empty filter text and no user or company.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
            return this.GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Get where
        /// </summary>
        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, params Expression<Func<secSyncItem, object>>[] includes)
        {
            // Copies the user and company from the ambient context unless restrictions are off;
            // Context.CurrentContext must be non-null in that case.
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();

            if (!preventSecurityRestrictions)
            {
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = "";
            return this.GetBy(predicate, contextRequest, includes);
        }

        public Boolean DisableCache { get; set; }

        /// <summary>
        /// Expression-path worker. A null predicate becomes an always-true one, and the query,
        /// paging and include handling are left to BRBase.GetBy, with secSyncMatchDefObject and
        /// secSyncIntegrator as the default includes.
        /// </summary>
        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, ContextRequest contextRequest, String includes)
        {
            using (EFContext context = new EFContext())
            {
                string defaultIncludes = "secSyncMatchDefObject,secSyncIntegrator";

                List<string> includesList = new List<string>();

                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<secSyncItem>();
                }

                String predicateString = null;

                Expression< Func < secSyncItem, bool >> predicate2 = null;
                Boolean clean = false;
                String complement = null;
                Expression<Func<secSyncItem, bool>> predicate3 = null;

                return base.GetBy(context, predicate, contextRequest, includes, defaultIncludes, includesList, complement, predicateString, clean, predicate2, predicate3);
            }
        }

        /// <summary>
        /// String-path worker, whose steps run in a fixed order: parse the filter, let OnGetting
        /// adjust the includes, add the foreign-key includes, filter the entity query, project the
        /// computed names, filter the projection, then order, skip, take, materialize and run
        /// OnTaken. predicateString must not be null, because Contains is called on it first.
        /// </summary>
        public List<secSyncItem> GetBy(String predicateString, ContextRequest contextRequest, String includes)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                 Filter filter = new Filter();

                // A "|" splits the text. The part after it is free text: GetSpecificFilter matches
                // it against EntityComputed and ModuleComputed, and it is stored as FreeText. The
                // part before it is parsed as a normal filter. For "|sales" the left part is
                // empty, so only the ft part is set. Only the second segment is read, so in
                // "a|b|c" the c is dropped.
                if (predicateString.Contains("|"))
                {
                    var specificFilter = GetSpecificFilter(predicateString, contextRequest);
                    if (!String.IsNullOrEmpty(specificFilter))
                    {
                        filter.SetFilterPart("ft", specificFilter);                      
                    }

                    contextRequest.FreeText = predicateString.Split(char.Parse("|"))[1];
                    var botherPart = predicateString.Split(char.Parse("|"))[0];
                    if (!String.IsNullOrEmpty(botherPart))
                    {
                        filter.ProcessText(botherPart);                        
                    }
                }
                else
                {
                    filter.ProcessText(predicateString);
                }

                List<string> includesListGetBy = new List<string>();
                if (!string.IsNullOrEmpty(includes))
                {
                    includesListGetBy = includes.Split(char.Parse(",")).ToList();
                }

                List<secSyncItem> ret = new List<secSyncItem>();                

                BusinessRulesEventArgs<secSyncItem> postFilterArgs = null;

                if(postFilterArgs != null)
                {
                    contextRequest = postFilterArgs.ContextRequest;
                }

                // The args object is always created here with the parsed filter and the request,
                // which lets OnGetting cancel the query or replace the includes.
                OnGetting(context, postFilterArgs ?? (postFilterArgs = new BusinessRulesEventArgs<secSyncItem>() { Filter = filter, ContextRequest = contextRequest }));
                if(postFilterArgs != null)
                {
                    if (postFilterArgs.Cancel)
                    {
                        this.context = null;
                        return postFilterArgs.Items;
                    }
                    // An include string set by OnGetting replaces the caller's includes instead of
                    // adding to them.
                    if (!string.IsNullOrEmpty(postFilterArgs.StringIncludes))
                    {
                        includes = postFilterArgs.StringIncludes;
                    }
                }

                // The two navigations are appended to the includes in play unless the request sets
                // IncludeForeignKeyPaths to false. With no request at all, an empty one is made so
                // later steps can read its CustomQuery.
                string foreignKeyIncludes = "secSyncMatchDefObject,secSyncIntegrator";

                if (contextRequest != null)
                {
                    if (contextRequest.CustomQuery != null)
                    {
                        if (contextRequest.CustomQuery.IncludeForeignKeyPaths.HasValue)
                        {
                            if (!contextRequest.CustomQuery.IncludeForeignKeyPaths.Value)
                            {
                                foreignKeyIncludes = "";
                            }
                        }
                    }
                }
                else
                {
                    contextRequest = new ContextRequest() { CustomQuery = new CustomQuery() };
                }

                // Example with an ambient context and no caller includes: includes becomes
                // "secSyncMatchDefObject.secBusinessObject.secModule,secSyncMatchDefObject,secSyncIntegrator",
                // and both flags below are true. With IncludeForeignKeyPaths false it becomes that
                // path followed by an empty entry, and both flags are false.
                if (!string.IsNullOrEmpty(includes))
                {
                    includes = string.Concat(includes, ",", foreignKeyIncludes);
                }
                else
                {
                    includes = foreignKeyIncludes;
                }

                var results = context.secSyncItems.AsQueryable();

                if (string.IsNullOrEmpty(includes))
                {
                    includes = "";
                }

                // The flags test whole comma-separated entries, so only the exact names count; a
                // dotted path that starts with secSyncMatchDefObject does not set the flag.
                bool includesecSyncMatchDefObject = ((IList<string>)includes.Split(char.Parse(","))).Contains("secSyncMatchDefObject");
                bool includesecSyncIntegrator = ((IList<string>)includes.Split(char.Parse(","))).Contains("secSyncIntegrator");

                StringBuilder postFilterGetBy = new StringBuilder();                          
                
                // The filter yields two texts. One is applied to the entity query before
                // projection; the other is applied to the projection, which is the only place
                // EntityComputed and ModuleComputed exist.
                filter.CleanAndProcess("EntityComputed|ModuleComputed");
                string strWhereParentComputed = filter.GetFilterParentAndCoumputed();
                string strWhereChildren = filter.GetFilterChildren();
                IQueryable<secSyncItem> query = results.AsQueryable();
                if (!String.IsNullOrEmpty(strWhereChildren))
                {
                    // ExtraParams supply the values for the @0, @1 placeholders in the
                    // dynamic-LINQ text. Delete(query, guids, ...) and UpdateAssociation pass
                    // their key arrays this way.
                    query = query.Where(strWhereChildren, contextRequest.CustomQuery.ExtraParams);
                }

                var specialProp = contextRequest.CustomQuery.SpecificProperties.Count;
                var includeList = new List<KeyValuePair<string, string>>();


                includeList.Add(new KeyValuePair<string, string>("",""));

                var joinQuery = query.AsExpandable();

                // Projects the stored columns and includes a navigation only when its flag is set.
                // EntityComputed is the business object's Name and ModuleComputed is its module's
                // Name, each falling back to an empty string when a link in the chain is null; a
                // definition whose business object has no module yields a name and an empty
                // module.
                var result = from p in joinQuery select new { 
                                GuidSyncItem = p.GuidSyncItem,
                                GuidSyncMatchDefObject = p.GuidSyncMatchDefObject,
                                OrigId = p.OrigId,
                                GuidSyncIntegrator = p.GuidSyncIntegrator,
                                Bytes = p.Bytes,
                                CreatedDate = p.CreatedDate,
                                UpdatedDate = p.UpdatedDate,
                                secSyncMatchDefObject = includesecSyncMatchDefObject ? p.secSyncMatchDefObject : null,
                                secSyncIntegrator = includesecSyncIntegrator ? p.secSyncIntegrator : null,
                                EntityComputed = p.secSyncMatchDefObject != null ? p.secSyncMatchDefObject.secBusinessObject != null ? p.secSyncMatchDefObject.secBusinessObject.Name : String.Empty : String.Empty,
                                ModuleComputed = p.secSyncMatchDefObject != null ? p.secSyncMatchDefObject.secBusinessObject != null && p.secSyncMatchDefObject.secBusinessObject.secModule != null ? p.secSyncMatchDefObject.secBusinessObject.secModule.Name : String.Empty : String.Empty
                                };

                if (!String.IsNullOrEmpty(strWhereParentComputed))
                {
                    // Runs on the projection so that filters over EntityComputed and
                    // ModuleComputed can be evaluated.
                    result = result.Where(strWhereParentComputed, contextRequest.CustomQuery.ExtraParams);
                }

                var queryBuilder = SOLLAVO.Core.Linq.ContextQueryBuilder.ApplyContextQuery(contextRequest);
                if (!String.IsNullOrEmpty(queryBuilder.OrderByAndSort))
                {
                    // A dotted OrderBy such as secSyncIntegrator.Bytes is prefixed to
                    // it.secSyncIntegrator.Bytes before OrderByAndSort is applied. Plain names and
                    // names that already start with it. are left alone.
                    if (queryBuilder.OrderBy.Contains(".") && (queryBuilder.OrderBy.StartsWith("it.") == false))
                    {
                        queryBuilder.OrderBy = string.Concat("it.", queryBuilder.OrderBy);
                    }
                    result = result.OrderBy(queryBuilder.OrderByAndSort);
                }

                // Order comes first, then Skip, then Take, so each page is cut from the sorted
                // rows. Skip and PageSize come from ContextQueryBuilder and are applied only when
                // set.
                if (queryBuilder.Skip.HasValue)
                {
                    result = result.Skip(queryBuilder.Skip.Value);
                }
                if (queryBuilder.PageSize.HasValue)
                {
                    result = result.Take(queryBuilder.PageSize.Value);
                }                 

                // ToList runs the query. The mapping happens in memory, so the returned items are
                // new secSyncItem objects, not instances tracked by the context.
                ret = result.ToList().Select(p => new secSyncItem()
                                        {
                                            GuidSyncItem = p.GuidSyncItem,
                                            GuidSyncMatchDefObject = p.GuidSyncMatchDefObject,
                                            OrigId = p.OrigId,
                                            GuidSyncIntegrator = p.GuidSyncIntegrator,
                                            Bytes = p.Bytes,
                                            CreatedDate = p.CreatedDate,
                                            UpdatedDate = p.UpdatedDate,
                                            secSyncMatchDefObject = p.secSyncMatchDefObject,
                                            secSyncIntegrator = p.secSyncIntegrator,
                                            EntityComputed = p.EntityComputed,
                                            ModuleComputed = p.ModuleComputed
                                        }).ToList();
                if (postFilterArgs != null)
                {
                    postFilterArgs.Items = ret;
                }
                
                // The request's CustomQuery is replaced after the query has run, so lookups that
                // OnTaken makes with this request start without the outer filter, ordering and
                // paging. Callers that reuse their request find it emptied.
                contextRequest.CustomQuery = new CustomQuery();                

                // postFilterArgs is never null here, so OnTaken receives the args that carry ret
                // as Items, and whatever Items holds afterward becomes the return value.
                OnTaken(this, postFilterArgs ?? (postFilterArgs = new BusinessRulesEventArgs<secSyncItem>() { Items = ret, IncludingComputedLinq = true, ContextRequest = contextRequest, FilterExpressionString = predicateString }));
                if (postFilterArgs != null)
                {
                    ret = postFilterArgs.Items;
                }

                return ret;

            }
        }

        /// <summary>
        /// Summary operation run by the base class. fields is split on commas and must not be null,
        /// and EntityComputed|ModuleComputed is passed as the default include text.
        /// </summary>
        public secSyncItem GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {                
                string defaultIncludes = "EntityComputed|ModuleComputed";
                List<string> includesList = new List<string>();
                string filterText = null;
                string filterId = null;
                bool includedeleted = false;
                string postFilter = null;
                string customKey = null;
                return base.GetSummaryOperation(context, new secSyncItem(), function, filterString, usemode, customKey, filterText, includedeleted, filterId, postFilter, defaultIncludes, contextRequest, fields.Split(char.Parse(",")));
            }
        }

        protected override void QueryBuild(String predicate,  SOLLAVO.Core.Linq.Filter filter,  Microsoft.EntityFrameworkCore.DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
            // When the caller asked for no specific properties, every stored column except the key
            // is selected, plus both navigations.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.GuidSyncMatchDefObject);

                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.OrigId);

                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.GuidSyncIntegrator);

                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.Bytes);

                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.CreatedDate);

                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.UpdatedDate);

                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.secSyncMatchDefObject);

                contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.secSyncIntegrator);

            }
            // For getby and sum the key GuidSyncItem is always selected, and so is the property
            // that OrderBy sorts on.
            if (method == "getby" || method == "sum")
            {
                if (!contextRequest.CustomQuery.SpecificProperties.Contains(secSyncItem.PropertyNames.GuidSyncItem))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.GuidSyncItem);
                }
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    var existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    // Only the first segment of a dotted OrderBy is needed as a property, so
                    // secSyncIntegrator.Bytes adds secSyncIntegrator.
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

            // IsFromUI with GetForDetails marks a details request, and a details request always
            // gets both computed names.
            bool detailsQuery = contextRequest.IsFromUI("secSyncItems", UIActions.GetForDetails, contextRequest);

            var allFilter = predicate + filter.GetFilterComplete();

            // Otherwise a computed name is added only when the predicate text is non-empty and the
            // combined predicate and filter text contains that name as a substring.
            if (detailsQuery || (!String.IsNullOrEmpty(predicate)))
            {
                if (detailsQuery || allFilter.Contains(secSyncItem.PropertyNames.EntityComputed))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.EntityComputed);
                }

                if (detailsQuery || allFilter.Contains(secSyncItem.PropertyNames.ModuleComputed))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.ModuleComputed);
                }                
            }                 

            bool isSum = method == "sum";                                                                                

            // SelectedFields are built only if the request has none. Otherwise the caller's
            // selection is kept and includesList is left untouched.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (var p in contextRequest.CustomQuery.SpecificProperties)
                {
                    if (p != "TextComputed")
                    {
                        string fieldName = p;

                        // Chooses the select expression for each property. Computed names get
                        // none, and a navigation not in includesList becomes a stub holding only
                        // its key (the integrator stub also holds Bytes). A navigation in
                        // includesList is taken whole, and any other property is selected by name.
                        // TextComputed is skipped; OnTaken fills it after the query.
                        string theLinq = p == "EntityComputed" ? null :
                            (p == "ModuleComputed") ? null :
                            (p == secSyncItem.PropertyNames.secSyncMatchDefObject && !includesList.Contains(p)) ?
                                 "iif(it.secSyncMatchDefObject != null, new secSyncMatchDefObject(it.secSyncMatchDefObject.GuidSyncMatchDefObject), null) as secSyncMatchDefObject" :
                            (p == secSyncItem.PropertyNames.secSyncMatchDefObject && includesList.Contains(p)) ?
                                 "it.secSyncMatchDefObject as secSyncMatchDefObject" :
                            (p == secSyncItem.PropertyNames.secSyncIntegrator && !includesList.Contains(p)) ?
                                "iif(it.secSyncIntegrator != null, new secSyncIntegrator(it.secSyncIntegrator.GuidSyncIntegrator, it.secSyncIntegrator.Bytes), null) as secSyncIntegrator" :
                            (p == secSyncItem.PropertyNames.secSyncIntegrator && includesList.Contains(p)) ?
                                 "it.secSyncIntegrator as secSyncIntegrator" :
                            p;


                        contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = fieldName, Linq = theLinq});
                    }

                    // Names handled as properties are removed from includesList so the loop below
                    // does not select them a second time.
                    if (method == "getby" || method == "sum")
                    {
                        if (includesList.Contains(p))
                        {
                            includesList.Remove(p);
                        }
                    }


                }
            }
                                                



            // Each remaining include is selected as "it.X as X"; empty names are skipped.
            if (method == "getby" || method == "sum")
            {
                foreach (var p in includesList.Where(p=> !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = p, Linq = "it." + p + " as " + p });
                }

            }
            BusinessRulesEventArgs<secSyncItem> postFilterArgs = null;
            if (postFilterArgs != null)
            {
                contextRequest = postFilterArgs.ContextRequest;
            }
        }

        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
            {
                return this.GetBy(predicate, contextRequest);
            }
            else
            {
                return this.GetBy(predicate, contextRequest, "");
            }
        }

        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate, Int32? pageSize, Int32? page, String orderBy, SortDirection? sortDirection)
        {

            // Packs paging and ordering into a new request with no user or company, then takes the
            // expression path.
            return this.GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery() { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } }); 

        }

        /// <summary>
        /// Get Where
        /// </summary>
        public List<secSyncItem> GetBy(Expression<Func<secSyncItem, bool>> predicate)
        {
            // Unlike the other expression overloads, this one also sets CurrentContext, and it
            // leaves FilterExpressionString null.
            ContextRequest contextRequest = new ContextRequest() { CustomQuery = new CustomQuery() };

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
        /// Builds the free-text filter from the part of filter after "|". With no "|", or with an
        /// empty part after it, it returns an empty string, which the string GetBy skips.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            var retVal = "";

            #region Process ParentComputed

            string filterWithoutFreeText = String.Empty;

            if (filter.Contains("|"))
            {
                filterWithoutFreeText = filter.Split(char.Parse("|"))[1];
            }
            if (!string.IsNullOrEmpty(filterWithoutFreeText))
            {
                var inner = EscapeStringLiteral(filterWithoutFreeText);

                {
                    StringBuilder newComplement = new StringBuilder();
                    // For the free text sales the result is EntityComputed.Contains("sales") OR
                    // ModuleComputed.Contains("sales").
                    newComplement.Append("EntityComputed.Contains(" + "\"" + inner + "\"" + ")");
                    newComplement.Append(" OR ");
                    newComplement.Append("ModuleComputed.Contains(" + "\"" + inner + "\"" + ")");

                    retVal = newComplement.ToString();
                }
            }


            #endregion
            return retVal;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so a\b becomes a\\b and a"b becomes
        /// a\"b. If quotes were escaped first, the backslash step would double the backslash just
        /// added to each quote.
        /// </summary>
        private static string EscapeStringLiteral(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        public List<secSyncItem> GetBy(string filter, Int32? pageSize, Int32? page, String orderBy, String orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        public List<secSyncItem> GetBy(string filter, Int32? pageSize, Int32? page, String orderBy, String orderDir, String usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Paged string query. A null request is created, and paging, ordering and extraParams are
        /// stored on it; then the security check runs and GetBy(filter, context) does the query.
        /// </summary>
        public List<secSyncItem> GetBy(string filter, Int32? pageSize, Int32? page, String orderBy, String orderDir, String usemode, ContextRequest context, params object[] extraParams)
        {

            // With no orderBy, rows are sorted by UpdatedDate.
            if (String.IsNullOrEmpty(orderBy))
            {
                orderBy = secSyncItem.PropertyNames.UpdatedDate;
            }
            SortDirection direction = SortDirection.Ascending;
            if (!String.IsNullOrEmpty(orderDir))
            {

                // Only the exact lowercase "desc" sorts descending; "DESC" or any other value
                // gives ascending.
                if (orderDir == "desc")
                {
                    direction = SortDirection.Descending;
                }
            }

            if(context == null)
            {
                context = new ContextRequest();
            }

            // A usemode already on the request wins over the argument.
            if (context.UseMode == null && usemode != null)
            {
                context.UseMode = usemode;
            }
            if (context.CustomQuery == null)
            {
                context.CustomQuery = new CustomQuery();
            }

            // These values overwrite any paging, ordering and extra parameters already on a
            // supplied request.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = direction;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;
            // A request that already carries CurrentContext skips this check. Otherwise the
            // ambient context must have both a user and a company, or an exception is thrown.
            if (!preventSecurityRestrictions && context.CurrentContext == null)
            {
                if(Context.CurrentContext != null && Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
                {
                    context.User = Context.CurrentContext.User;
                    context.Company = Context.CurrentContext.Company;
                }
                else
                {
                    throw new Exception("The security rule require a specific user and company");
                }
            }
            return GetBy(filter, context);
        }

        /// <summary>
        /// Get Where, returns a collection
        /// </summary>
        public List<secSyncItem> GetBy(string strWhere, ContextRequest contextRequest)
        {
                
            strWhere.Replace("*extraFreeText*", "").Replace("()", "");
            // A null request is replaced by one with an empty CustomQuery. A supplied request must
            // already have a CustomQuery, because FilterExpressionString is written to it below.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();

                if (contextRequest.CustomQuery == null)
                {
                    contextRequest.CustomQuery = new CustomQuery();
                }
            }


            // When restrictions apply and either the user or the company is missing, both are
            // taken from the ambient context, which must hold both or the call throws.
            if (!preventSecurityRestrictions)
            {
                if(contextRequest.User == null || contextRequest.Company == null)
                {
                    if (SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User!=null)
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

            // The filter text is recorded on the request before the worker runs with empty
            // includes, which the worker turns into the default foreign-key navigations.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Get where like a Gmail ;)
        /// </summary>
        public List<secSyncItem> GetBy(String strWhere)
        {
            // Calls the worker directly, so unlike GetBy(string, ContextRequest) no user or
            // company is filled in or checked.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, (String)null);
        }

        /// <summary>
        /// Get where like a Gmail ;)
        /// </summary>
        public List<secSyncItem> GetBy(String strWhere, String includes)
        {
            // Works like the one-argument overload but takes caller includes, which the worker
            // joins with the default foreign-key navigations.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, includes);
        }

        #endregion

        #region CRUD

        /// <summary>
        /// Create a secSyncItem element
        /// </summary>
        public secSyncItem Create(secSyncItem entity)
        {
            // Copies the ambient user and company into a new request; Context.CurrentContext must
            // be non-null.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return Create(entity, contextRequest);
        }

        /// <summary>
        /// Create a secSyncItem element
        /// </summary>
        public secSyncItem Create(secSyncItem entity, ContextRequest contextRequest)
        {
            Boolean customContext = false;
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                customContext = true;
            }

            // Works on a fresh EFContext for this call.
            using (EFContext context = new EFContext())
            {
                var np = new secSyncItem();
                // Missing CreatedDate and UpdatedDate are set to the current UTC time only while
                // restrictions apply; existing values are kept.
                if (!this.preventSecurityRestrictions)
                {
                    if (!entity.CreatedDate.HasValue)
                    {
                        entity.CreatedDate = DateTime.Now.ToUniversalTime();
                    }
                    if (!entity.UpdatedDate.HasValue)
                    {
                        entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
                }

                BusinessRulesEventArgs<secSyncItem> result = null;  

                if (result != null && result.Cancel)
                {
                    this.context = null;
                    return result.Item;
                }

                // An empty key is replaced with a sequential UUID, which is written back onto
                // entity so the caller sees the generated key.
                if (entity.GuidSyncItem == System.Guid.Empty)
                {
                    entity.GuidSyncItem = Utilities.UUID.NewSequential();
                }

                // Only scalar columns are copied onto a new object, so navigation objects on
                // entity are not added to the context with it.
                np.GuidSyncItem = entity.GuidSyncItem;                                         np.GuidSyncItem = entity.GuidSyncItem;  np.GuidSyncMatchDefObject = entity.GuidSyncMatchDefObject;  np.OrigId = entity.OrigId;  np.GuidSyncIntegrator = entity.GuidSyncIntegrator;  np.Bytes = entity.Bytes;  np.CreatedDate = entity.CreatedDate;  np.UpdatedDate = entity.UpdatedDate;                context.secSyncItems.Add(np);
                // The base Create receives the tracked copy, the context, the entity and app keys,
                // and the request.
                Create(np, context, "secSyncItem", "SOLLAVOCoreSecurity", contextRequest);


                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    customContext = true;
                }

                if (result != null && result.Item != null)
                {
                    return result.Item;
                }

                // Returns the caller's object, which now holds the key and any dates set above.
                return entity;

            }
        }

        /// <summary>
        /// Create secSyncItems elements
        /// <param name="entities">Entities that we want to create</param>
        /// </summary>
        /// <returns></returns>
        public void Create(List<secSyncItem> entities)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            this.Create(entities, contextRequest);
        }

        /// <summary>
        /// Create secSyncItems elements
        /// <param name="entities">Entities that we want to create</param>
        /// </summary>
        /// <returns></returns>
        public void Create(List<secSyncItem> entities, ContextRequest contextRequest)
        {

            // Each entity goes through the single-item Create, so each one uses its own EFContext.
            foreach (secSyncItem entity in entities)
            {
                this.Create(entity, contextRequest);
            }

        }

        /// <summary>
        ///  Create or update secSyncItems elements
        ///  <param name="entities">Entities that we want to update</param>
        /// </summary>
        /// <returns></returns>
        public void CreateOrUpdateBulk(List<secSyncItem> entities, ContextRequest contextRequest)
        {
            // "cu" selects insert-or-update in the private worker.
            this.CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        ///  Create or update secSyncItems elements
        ///  <param name="entities">Entities that we want to update</param>
        /// </summary>
        /// <returns></returns>
        private void CreateOrUpdateBulk(List<secSyncItem> entities, String actionKey, ContextRequest contextRequest)
        {
            // An empty list writes nothing. actionKey "c" inserts, "u" updates, and any other
            // value, such as "cu", inserts or updates.
            if (entities.Count() > 0)
            {
                Boolean customContext = false;
                if (contextRequest != null && contextRequest.PreventInterceptors)
                {
                    customContext = true;
                }
                foreach (secSyncItem entity in entities)
                {
                    // Keys are set on the caller's objects, so the caller sees any generated
                    // value.
                    if (entity.GuidSyncItem == System.Guid.Empty)
                    {
                        entity.GuidSyncItem = Utilities.UUID.NewSequential();
                    }
                    if (!preventSecurityRestrictions)
                    {
                        // Updates ("u") never set CreatedDate, while inserts and upserts fill it
                        // when it is missing. Every mode fills a missing UpdatedDate. All of this
                        // happens only while restrictions apply.
                        if (actionKey != "u")
                        {
                            if (!entity.CreatedDate.HasValue)
                            {
                                entity.CreatedDate = DateTime.Now.ToUniversalTime();
                            }
                        }
                        if (!entity.UpdatedDate.HasValue)
                        {
                            entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                        }
                    }

                    // Foreign-key columns are taken from any attached navigation object, so the
                    // bulk write stores the related object's key even when the Guid field held a
                    // different value.
                    if (entity.secSyncMatchDefObject != null)
                    {
                        entity.GuidSyncMatchDefObject = (System.Guid?)entity.secSyncMatchDefObject.GuidSyncMatchDefObject;
                    }
                    if (entity.secSyncIntegrator != null)
                    {
                        entity.GuidSyncIntegrator = (System.Guid?)entity.secSyncIntegrator.GuidSyncIntegrator;
                    }

                }

                using (EFContext efContext = new EFContext())
                {
                    // The bulk calls use efContext, which is created for this call only.
                    if (actionKey == "c")
                    {
                        efContext.BulkInsert(entities);
                    }
                    else if (actionKey == "u")
                    {
                        efContext.BulkUpdate(entities);
                    }
                    else
                    {
                        efContext.BulkInsertOrUpdate(entities);
                    }

                }
            }

        }

        /// <summary>
        ///  Create secSyncItems elements
        ///  <param name="entities">Entities that we want to create</param>
        /// </summary>
        /// <returns></returns>
        public void CreateBulk(List<secSyncItem> entities, ContextRequest contextRequest)
        {
            // "c" makes the worker bulk-insert.
            this.CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        /// <summary>
        /// Update secSyncItem element
        /// <param name="entity">Entity that we want to update</param>
        /// <param name="fields">Fields that we want to update</param>
        /// </summary>
        /// <returns></returns>
        public void UpdateAgile(secSyncItem item, params string[] fields)
        {
            // With a null request the copy step is skipped and the base receives no request.
            this.UpdateAgile(item, null, fields);
        }

        /// <summary>
        /// Update secSyncItem element
        /// <param name="entity">Entity that we want to update</param>
        /// <param name="fields">Fields that we want to update</param>
        /// </summary>
        /// <returns></returns>
        public void UpdateAgile(secSyncItem item, ContextRequest contextRequest, params string[] fields)
        {
            ContextRequest contextRequestAux = null;
            if (contextRequest != null)
            {
                // Works on a copy, so adding UpdatedDate to SpecificProperties below does not
                // change the caller's request.
                contextRequestAux = Context.BuildContextRequestCopySafe(contextRequest);
            }

            Boolean customContext = false;
            if (contextRequest != null && contextRequest.PreventInterceptors)
            {
                customContext = true;
            }

            BusinessRulesEventArgs<secSyncItem> result = null;                           

            if (result != null && result.Cancel)
            {
                return;
            }

            using (EFContext efContext = new EFContext())
            {
                // UpdatedDate is always overwritten with the current UTC time, whatever the item
                // held.
                item.UpdatedDate = DateTime.Now.ToUniversalTime();

                if (contextRequestAux != null)
                {
                    // When the copy names specific properties, UpdatedDate is added so the new
                    // timestamp is written along with them. An empty list or a missing CustomQuery
                    // leaves it alone.
                    if (contextRequestAux.CustomQuery?.SpecificProperties.Count() > 0 && !contextRequestAux.CustomQuery.SpecificProperties.Contains(secSyncItem.PropertyNames.UpdatedDate))
                    {
                        contextRequestAux.CustomQuery.SpecificProperties.Add(secSyncItem.PropertyNames.UpdatedDate);
                    }
                }

                // fields is passed to the base as a list and must not be null.
                base.UpdateAgile(item, efContext, contextRequestAux, fields.ToList());
            }
        }

        /// <summary>
        /// Update secSyncItems elements
        /// <param name="entity">Entities that we want to update</param>
        /// <param name="fields">Fields that we want to update</param>
        /// </summary>
        /// <returns></returns>
        public void UpdateBulk(List<secSyncItem> items, params string[] fields)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            // Each field name becomes a SpecificProperties entry on a new request, which is passed
            // to UpdateBulk.
            foreach (String field in fields)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }
            UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// Delete secSyncItem elements
        /// <param name="entities">Entities that we want to delete</param>
        /// </summary>
        /// <returns></returns>
        public void DeleteBulk(List<secSyncItem> entities, ContextRequest contextRequest=null)
        {
            using (EFContext context = new EFContext())
            {
                // Marks a key-only stub for each entity as deleted and saves once, so no row is
                // loaded and OnDeleting and OnDeleted do not run. If two entries share a
                // GuidSyncItem, the second Entry call fails because the context already tracks
                // that key.
                foreach (var np in entities)
                {
                    secSyncItem entity = new secSyncItem() { GuidSyncItem = np.GuidSyncItem };
                    context.Entry(entity).State = EntityState.Deleted;                
                }
                int effectedRows = context.SaveChanges();

                // A row count that differs from the list size is logged as an error, not thrown.
                if (effectedRows != entities.Count)
                {
                    EventLog.Error("Has been changed " + effectedRows.ToString() + " items but the expected value is: " + entities.Count.ToString());
                }
            }
        }

        /// <summary>
        /// Update secSyncItems elements
        /// <param name="entity">Entities that we want to update</param>
        /// <param name="fields">Fields that we want to update</param>
        /// </summary>
        /// <returns></returns>
        public void UpdateBulk(List<secSyncItem> items, ContextRequest contextRequest)
        {
            // An empty list writes nothing. Unlike UpdateAgile, an UpdatedDate that is already set
            // is kept; only a missing one is stamped, and only while restrictions apply. Foreign
            // keys are synced from navigation objects before BulkUpdate runs.
            if (items.Count() > 0)
            {
                foreach (secSyncItem entity in items)
                {
                    if (!preventSecurityRestrictions)
                    {
                        if (!entity.UpdatedDate.HasValue)
                        {
                            entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                        }
                    }

                    if (entity.secSyncMatchDefObject != null)
                    {
                        entity.GuidSyncMatchDefObject = (System.Guid?)entity.secSyncMatchDefObject.GuidSyncMatchDefObject;
                    }
                    if (entity.secSyncIntegrator != null)
                    {
                        entity.GuidSyncIntegrator = (System.Guid?)entity.secSyncIntegrator.GuidSyncIntegrator;
                    }
                }

                using (EFContext context = new EFContext())
                {
                    context.BulkUpdate(items);
                }
            }
        }

        /// <summary>
        /// Update a secSyncItems element
        /// <param name="entity">Entities that we want to update</param>
        /// </summary>
        /// <returns></returns>
        public secSyncItem Update(secSyncItem entity)
        {
            // Copies the ambient user and company; Context.CurrentContext must be non-null.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;
            return this.Update(entity, contextRequest);
        }

        /// <summary>
        /// Update a secSyncItems element
        /// <param name="entity">Entities that we want to update</param>
        /// </summary>
        /// <returns></returns>
        public secSyncItem Update(secSyncItem entity, ContextRequest contextRequest)
        {
            // A null request is replaced with one carrying the ambient user and company.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }
            using (EFContext context = new EFContext())
            {                                              
                    BusinessRulesEventArgs<secSyncItem> result = null;                                                                  
                    Boolean customContext = false;
                    if (contextRequest != null && contextRequest.PreventInterceptors)
                    {
                        customContext = true;
                    }

                    if (result != null && result.Cancel)
                    {
                        return result.Item;
                    }

                    ContextRequest subContexRequest = contextRequest.CopySafe();
                    subContexRequest.CustomQuery.IncludeDeleted = true;
                    subContexRequest.CustomQuery.IncludeAllCompanies = true;
                    subContexRequest.PreventInterceptors = true;
                    var instance = new secSyncItemsBR(true);

                    // Loads the tracked row by key and copies entity's values onto it with
                    // SetValues, which sets the entity type's properties and leaves navigation
                    // objects out.
                    var np = context.secSyncItems.FirstOrDefault(p => p.GuidSyncItem == entity.GuidSyncItem);
                    context.Entry(np).CurrentValues.SetValues(entity);
                    
                    np.UpdatedDate = DateTime.Now.ToUniversalTime();
                    // The stored row gets a fresh UTC UpdatedDate, while CreatedDate and Bytes are
                    // marked unmodified, so their stored values survive whatever entity carried.
                    context.Entry(np).Property(x => x.CreatedDate).IsModified = false;context.Entry(np).Property(x => x.Bytes).IsModified = false;
                    context.SaveChanges();                    

                    // Returns the caller's object, which does not carry the UpdatedDate stamped on
                    // the stored row.
                    return entity;
            }
        }

        /// <summary>
        /// Save a secSyncItem element
        /// <param name="entity">Entities that we want to create</param>
        /// </summary>
        /// <returns></returns>
        public secSyncItem Save(secSyncItem entity)
        {
            // Save always creates; it does not update an existing row.
            return Create(entity);
        }

        /// <summary>
        /// Save secSyncItems elements
        /// <param name="entities">Entities that we want to create</param>
        /// </summary>
        /// <returns></returns>
        public int Save(List<secSyncItem> entities)
        {
            this.Create(entities);
            // The count returned is the input list size, not a count of rows written.
            return entities.Count;
        }

        /// <summary>
        /// Delete a secSyncItem element
        /// <param name="entity">Entity that we want to delete</param>
        /// </summary>
        /// <returns></returns>
        public void Delete(secSyncItem entity)
        {
            // With a null second argument this call resolves to the two-parameter overload, which
            // wraps the entity in a list and takes the list path, not the overload that takes
            // postDeleteArgs.
            this.Delete(entity, null);
        }

        /// <summary>
        /// Delete a secSyncItem element
        /// <param name="entity">Entity that we want to delete</param>
        /// </summary>
        /// <returns></returns>
        public void Delete(secSyncItem entity, ContextRequest contextRequest)
        {
            List<secSyncItem> items = new List<secSyncItem>();
            items.Add(entity);
            this.Delete(items, contextRequest);
        }


        public void Delete(String query, System.Guid[] guids, ContextRequest contextRequest)
        {
            // A new instance runs the lookup. guids are passed as extraParams, so the query text
            // refers to them through @0-style placeholders. The paged GetBy used here orders by
            // UpdatedDate and requires a user and company unless the request carries
            // CurrentContext.
            var instance = new SOLLAVO.Core.Security.BR.secSyncItemsBR();
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem> items = instance.GetBy(query, null, null, null, null, null, contextRequest, guids);
            this.Delete(items, contextRequest);
        }

        /// <summary>
        /// Delete a secSyncItem element
        /// <param name="entity">Entity that we want to delete</param>
        /// </summary>
        /// <returns></returns>
        public void Delete(secSyncItem entity, ContextRequest contextRequest,BusinessRulesEventArgs<secSyncItem> postDeleteArgs = null)
        {
            // Per-item delete. Unless the args set PreventPartialPropagate, OnDeleting runs first
            // with Item set to this entity, and a Cancel from it stops the delete. OnDeleted runs
            // after SaveChanges with the same args.
            using (EFContext context = new EFContext())
            {                 
                BusinessRulesEventArgs<secSyncItem> result = null;                                   

                List<secSyncItem> entities = new List<secSyncItem>();
                entities.Add(entity);
                
                    if (postDeleteArgs == null || !postDeleteArgs.PreventPartialPropagate)
                    {
                        if (postDeleteArgs != null)
                        {
                             postDeleteArgs.Item = entity;
                        }
                        // When args are passed in, the same object is reused for every entity of a
                        // list delete, and its Item is reset to each entity in turn.
                        var args = postDeleteArgs ?? (postDeleteArgs = new BusinessRulesEventArgs<secSyncItem>() { ContextRequest = contextRequest, Item = entity, Items = null });
                        result = args;
                        OnDeleting(this, args);
                    }
                    if (result != null && result.Cancel)
                    {
                        this.context = null;
                        return;
                    }

                    // The entity is attached in the Deleted state, so EF issues the delete by key
                    // without loading the row.
                    context.Entry(entity).State = EntityState.Deleted;
                    context.SaveChanges();

                    
                    if (postDeleteArgs == null || !postDeleteArgs.PreventPartialPropagate)
                    {
                        if (postDeleteArgs == null)
                        {
                            postDeleteArgs = new BusinessRulesEventArgs<secSyncItem>() { ContextRequest = contextRequest, Item = entity, Items = null };
                        }
                        OnDeleted(this, postDeleteArgs);

                    
                }
            }
        }

        /// <summary>
        /// Delete secSyncItems elements
        /// <param name="entities">Entities that we want to delete</param>
        /// </summary>
        /// <returns></returns>
        public void Delete(List<secSyncItem> entities, ContextRequest contextRequest=null)
        {
            BusinessRulesEventArgs<secSyncItem> result = null;
            // The list-level OnDeleting runs with Item null, so the UI single-delete handling in
            // OnDeleting does not act here; it acts in the per-item calls below.
            BusinessRulesEventArgs<secSyncItem> sumPreDeleteArgs = new BusinessRulesEventArgs<secSyncItem>() { ContextRequest = contextRequest, Item = null, Items = entities };
            result = sumPreDeleteArgs;
            OnDeleting(this, sumPreDeleteArgs);
            
            if (result != null && result.Cancel)
            {
                this.context = null;
                return;
            }

            BusinessRulesEventArgs<secSyncItem> args = new BusinessRulesEventArgs<secSyncItem>();
            if (result != null)
            {
                args = result;
            }
            else
            {
                args = new BusinessRulesEventArgs<secSyncItem>() { ContextRequest = contextRequest, Item = entities.Count == 1 ? entities[0] : null, Items = entities };
            }
            // Each entity is deleted on its own context. A failure is logged and the loop moves
            // on, so one failing row does not stop the others.
            foreach (secSyncItem entity in entities)
            {
                try
                {
                    this.Delete(entity, contextRequest, args);
                }
                catch (Exception ex) {
                    EventLog.Error(ex);
                }
            }
            if (result == null)
            {
                result = new BusinessRulesEventArgs<secSyncItem>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };
            }
            OnDeleted(this, result);
        }

        /// <summary>
        /// Retrieve the secSyncItems entity count
        /// </summary>
        /// <returns></returns>
        public int GetCount(Expression<Func<secSyncItem, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Retrieve the secSyncItems entity count
        /// </summary>
        /// <returns></returns>
        public int GetCount(Expression<Func<secSyncItem, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {

                if (predicate == null)
                {
                    predicate = PredicateBuilder.True<secSyncItem>();
                }

                // Counts directly through EF. AsExpandable lets LinqKit predicates expand, and a
                // null predicate counts every row.
                return context.secSyncItems.AsQueryable().AsExpandable().Count(predicate);
            }
        }

        /// <summary>
        /// Retrieve the secSyncItems entity count
        /// </summary>
        /// <returns></returns>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            // Passes a null usemode to the three-argument count.
            return GetCount(predicate, null, contextRequest);
        }

        /// <summary>
        /// Retrieve the secSyncItems entity count
        /// </summary>
        /// <returns></returns>
        public int GetCount(string predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Retrieve the secSyncItems entity count
        /// </summary>
        /// <returns></returns>
        public int GetCount(string predicate, string usemode)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;
            contextRequest.Company = Context.CurrentContext.Company;

            return GetCount(predicate, usemode, contextRequest);
        }

        /// <summary>
        /// Retrieve the secSyncItems entity count
        /// </summary>
        /// <returns></returns>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {

                string defaultIncludes = "EntityComputed|ModuleComputed";

                List<string> includesList = new List<string>();


                String postFilter = null;

                String filterId = null;

                bool includeDeleted = false;

                string filterText = null;

                string customKey = null;

                // Delegates to the base count with EntityComputed|ModuleComputed as the default
                // include text, includeDeleted false, and no post filter, filter id or free text.
                return GetCount(context, predicate, usemode, contextRequest, includesList, postFilter, filterId, includeDeleted, filterText, customKey, defaultIncludes);
            }

        }

        /// <summary>
        /// Retrieve the secSyncItems entity count
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            // Counts every row through the overload that reads the ambient context, so
            // Context.CurrentContext must be non-null.
            return GetCount(p => true);
        }

        #endregion

        #region Utils         

        /// <summary>
        /// Sets one relation on each row matched by query and ids. The module comes from the
        /// request's "area" route or query value and is used only in the dotted branch.
        /// </summary>
        public  void UpdateAssociation(String relation, String relationValue, String query, System.Guid[] ids, ContextRequest contextRequest)
        {
            List<secSyncItem> rows = GetBy(query, null, null, null, null, null, contextRequest, ids);
            var module = SystemObjects.GetModuleByKey(contextRequest.ContextAccessor.GetRouteDataOrQueryParam("area"));
            foreach (secSyncItem row in rows)
            {
                // An empty relationValue leaves valueSet null, and a null valueSet clears the
                // relation in the single-object branch.
                Guid? valueSet = null;
                if (!string.IsNullOrEmpty(relationValue))
                {
                    valueSet = Guid.Parse(relationValue);
                }
                // A dotted relation has the form A.B|C. A is a list property on the row, B is the
                // property on its element type that receives the row's key, and C is the property
                // that receives relationValue; the new element is created through
                // CreateItemFromApp. This branch parses relationValue directly, so it must hold a
                // valid Guid.
                if (relation.Contains("."))
                {
                    string[] parts = relation.Split(Char.Parse("|"));
                    string[] parts2 = parts[0].Split(Char.Parse("."));
                    string attrib = parts2[0];
                    string attribProp = parts2[1];
                    string prop = parts[1];
                    // GetTypeFromList yields the element type of list property A.
                    // Activator.CreateInstance then needs a parameterless constructor on that
                    // type.
                    var t = Entities.Utils.GetTypeFromList(row.GetType().GetProperty(attrib));
                    var instance = Activator.CreateInstance(t);

                    var instanceProp = instance.GetType().GetProperty(attribProp);
                    EntityInfoAttribute info = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(t);
                    var instanceProp2 = instance.GetType().GetProperty(prop);
                    // Nothing is created unless the element type has EntityInfoAttribute and both
                    // named properties exist.
                    if (instanceProp != null && info != null && instanceProp2 != null)
                    {
                        // The row's key value is read through the property named by the row type's
                        // EntityInfoAttribute.
                        var propItem = row.GetType().GetProperty(MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(row.GetType()).PropertyKeyName).GetValue(row);
                        if (propItem != null)
                        {
                            instanceProp.SetValue(instance, propItem);
                        }
                        instanceProp2.SetValue(instance, Guid.Parse(relationValue));
                        // EntityName and EntitySetName are read as static fields of the element
                        // type, and both must exist.
                        var entityKey = instance.GetType().GetField("EntityName").GetValue(null);
                        Apps.Integration.CreateItemFromApp(entityKey.ToString(), instance.GetType().GetField("EntitySetName").GetValue(null).ToString(), module.ModuleNamespace, instance, contextRequest);
                    }
                }
                else
                {
                    // Single-object branch: relation names a navigation property, and nothing
                    // happens unless that property's type carries EntityInfoAttribute. A null
                    // valueSet sets the navigation to null; otherwise a new related object holding
                    // only the parsed key is assigned, and the row is passed to Update with the
                    // caller's request.
                    var prop = row.GetType().GetProperty(relation);
                    var relatedInfo = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(prop.PropertyType);
                    if (relatedInfo != null)
                    {
                        var anObject = Activator.CreateInstance(prop.PropertyType);
                        if (valueSet == null)
                        {
                            row.GetType().GetProperty(relation).SetValue(row, null);
                        }
                        else
                        {
                            prop.PropertyType.GetProperty(relatedInfo.PropertyKeyName).SetValue(anObject, valueSet);
                            row.GetType().GetProperty(relation).SetValue(row, anObject);
                        }
                        Update(row, contextRequest);
                    }
                }
            }
        }

        #endregion

        #endregion


    }
}
