using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Linq.Expressions;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using LinqKit;
using SOLLAVO.Core.Linq;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Utilities;
using EFCore.BulkExtensions;

namespace SOLLAVO.Core.Security.BR
{
    
    /// <summary>
    /// This class wrap the operation, bussiness rules validations, applications events over the secModule entity
    /// and the access to internals DataSources. Use that class instead of the DataSource class.
    /// </summary>
    public class secModulesBR : SOLLAVO.Core.BR.BRBase<secModule>
    {
        #region Singlenton
        /// <summary>
        /// Backing field for Instance, created on the first read of that property and returned on
        /// every later read. It is built with the parameterless constructor, which never sets
        /// preventSecurityRestrictions, so the shared instance keeps whatever value the base class
        /// gives that field; code that needs an unrestricted reader creates its own instance with
        /// secModulesBR(true), as DeleteModule and GetModulesOfUser do.
        /// </summary>
        private static secModulesBR singlenton;

        /// <summary>
        /// Context created once per instance in each constructor. Most read and write methods open
        /// their own short-lived EFContext in a using block instead; the bulk insert, update and
        /// upsert calls in CreateOrUpdateBulk run on this field, so those calls share one context
        /// for the whole life of the instance.
        /// </summary>
        private EFContext context;
       

        /// <summary>
        /// Actions before updating
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnUpdating(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // CompanyDefaultId is the string form of the default company key; it is parsed into
            // the Guid column before the write so the stored value follows what the caller edited.
            // Guid.Parse accepts the usual GUID formats and throws FormatException on anything
            // else, including an empty string, which stops the update before the cache below is
            // touched. A null string leaves GuidDefaultCompany as it was.
            if (e.Item.CompanyDefaultId != null)
                e.Item.GuidDefaultCompany = Guid.Parse(e.Item.CompanyDefaultId);

            // Drops the cached list of allowed modules so the next reader rebuilds it from the
            // database. It is removed here, before the write, and again in OnUpdated after the
            // save, so an entry rebuilt by another request while the save is in flight is
            // discarded as well.
            Cache.Caching.RemoveInGlobal(Cache.GlobalObjectKeys.AllModulesAllowed);
        }

        /// <summary>
        /// Actions after updating
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnUpdated(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Second removal, once the row has been written; see OnUpdating for why the entry is
            // dropped on both sides of the write.
            Cache.Caching.RemoveInGlobal(Cache.GlobalObjectKeys.AllModulesAllowed);
        }

        /// <summary>
        /// Actions before creating
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnCreating(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Same conversion as in OnUpdating: a non-null CompanyDefaultId must be a valid GUID
            // string or Guid.Parse throws and the create stops. Create copies GuidDefaultCompany
            // into the stored row only after this hook has run, which is why the parse has to
            // happen here rather than later.
            if (e.Item.CompanyDefaultId != null)
                e.Item.GuidDefaultCompany = Guid.Parse(e.Item.CompanyDefaultId);

            // Clears the allowed-modules cache before the insert, mirroring the update path.
            Cache.Caching.RemoveInGlobal(Cache.GlobalObjectKeys.AllModulesAllowed);
        }


        /// <summary>
        /// Actions after creating
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnCreated(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Clears the allowed-modules cache again once the new row exists, so no reader keeps a
            // list that lacks it.
            Cache.Caching.RemoveInGlobal(Cache.GlobalObjectKeys.AllModulesAllowed);
        }

        /// <summary>
        /// Actions before getting through a listview
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnGetting(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Listing and counting share OnCountingGetting so the free-text rewrite is the same
            // for both; otherwise a page of rows and the total shown beside it could be filtered
            // differently.
            OnCountingGetting(sender, e);
        }

        /// <summary>
        /// Actions before getting through a listview
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Base-class hook raised before a list query runs; it only forwards to OnGetting.
            OnGetting(sender, e);
        }


        /// <summary>
        /// Actions before getting through a listview
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Base-class hook raised before a count query; forwards to OnCounting so counts get
            // the same free-text handling as listings.
            OnCounting(sender, e);
        }
        

        /// <summary>
        /// Actions before getting through a listview
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnTaken(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Runs on the rows just read and does the reverse of OnCreating and OnUpdating: the
            // Guid column is written back into the CompanyDefaultId string so the value
            // round-trips to callers that work with the string. Nullable<Guid>.ToString yields the
            // 36-character hyphenated lower-case form, so a stored key
            // 3f2504e0-4f89-11d3-9a0c-0305e82c3301 comes back as exactly that text. Rows whose
            // GuidDefaultCompany has no value keep CompanyDefaultId untouched.
            foreach (var item in e.Items)
            {
                if (item.GuidDefaultCompany.HasValue)
                    item.CompanyDefaultId = item.GuidDefaultCompany.ToString();
            }

        }

        /// <summary>
        /// Actions after getting through a listview
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Base-class hook raised after rows are read; forwards to OnTaken.
            OnTaken(sender, e);
        }

        /// <summary>
        /// Actions after executing a summary operation
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secModule> e)
        {
        }

        /// <summary>
        /// Actions before counting items through a listview
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnCounting(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Counting path of the same free-text rewrite used by OnGetting.
            OnCountingGetting(sender, e);
        }

        /// <summary>
        /// Called on query set
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnQuerySettings(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Hook called at the end of QueryBuild unless interceptors are turned off; a request
            // without a ContextRequest gets no computed field.
            if (e.ContextRequest != null)
            {
                // Only the UI list action for this entity set gets the computed column, so other
                // reads avoid counting related rows.
                if (e.ContextRequest.IsFromUI(secModule.EntitySetName, UIActions.List,e.ContextRequest))
                {
                    // Defines ComputedNumObjects in the dynamic query language as the number of
                    // secBusinessObjects linked to each module, where "it" is the row variable of
                    // the dynamic expression. The string GetBy, GetFromOperation and GetCount
                    // overloads list the same name as a computed field so the base treats it as
                    // derived rather than as a column.
                    e.SetQueryComputedField(secModule.PropertyNames.ComputedNumObjects, "it.secBusinessObjects.Count()");
                } 
            }

        }
        

        /// <summary>
        /// New instance for the Create/Update/Delete/Get operations in BR entities
        /// </summary>
        public static secModulesBR NewInstance()
        {
            // Returns a new, independent instance with its own context field, unlike Instance
            // which hands out the shared one; preventSecurityRestrictions is not set here either.
            return new secModulesBR();

        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static secModulesBR Instance
        {
            get
            {
                // Lazy creation on first access; later calls reuse the same object and therefore
                // the same context field and property values such as PreventAuditTrail and
                // DisableCache.
                if (singlenton == null)
                    singlenton = new secModulesBR();

                return singlenton;
            }
        }
        #endregion

        #region Operations

       
        /// <summary>
        /// Set The prevent Audit Trail
        /// </summary>

        public bool PreventAuditTrail { get; set; }
        /// <summary>
        /// Default constructor
        /// </summary>
        public secModulesBR()
        {
            // AppNameKey and EntityKey identify this entity to the base class; Create passes the
            // same two strings explicitly when it hands the row to the base Create.
            this.AppNameKey = "SOLLAVOCoreSecurity";
            this.EntityKey = "secModule";
            // Instance-level context used by the bulk operations; see the field.
            context = new EFContext();
        }

        /// <summary>For reads of the central security store (CurrentContextInfo): no security
        /// restrictions apply unless asked for.</summary>
        public secModulesBR(bool useCentralRepository, bool preventSecurity = true) : this(preventSecurity)
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public secModulesBR(bool preventSecurity)
        {
            // Same keys as the parameterless constructor; this overload also fixes
            // preventSecurityRestrictions. Passing true makes the GetBy overloads skip attaching
            // or demanding the ambient user and company, and makes Create and the bulk paths skip
            // audit dates; the two-argument constructor chains here and only its second argument
            // counts.
            this.AppNameKey = "SOLLAVOCoreSecurity";
            this.EntityKey = "secModule";
            this.preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }
        /// <summary>
        /// Get all the secModules
        /// </summary> 
        public IQueryable<secModule> Get()
        {
            // The context is not disposed here so the returned IQueryable can still run after this
            // method returns; the query executes when the caller enumerates it. It goes straight
            // to the table and skips every GetBy step: no security fields, no QueryBuild
            // projection and no interceptors.
            EFContext context = new EFContext();
            {
                return context.secModules.AsQueryable();
            } 
        }

        /// <summary>
        /// Get all the secModules
        /// </summary> 
        public List<secModule> GetAll()
        {
            // The one-argument expression overload is chosen over the params-includes overload
            // because it applies without expanding params; it attaches the current context, user
            // and company unless security restrictions are prevented.
            return GetBy(p => true);
        }

        /// <summary>
        /// Get all with relations the secModules
        /// </summary> 
        public List<secModule> GetAll(string includes)
        {
            // Goes through GetBy(expression, string), which builds a request with no user or
            // company, so this read never depends on the ambient context.
            return GetBy(p => true, includes);
    
        }

        /// <summary>
        /// Get an entry from its primary key
        /// </summary>
        /// <param name="guidModule">primary key</param>
        /// <returns> secModules</returns>
        public secModule GetByKey(Guid guidModule)
        {
            // Always asks for relations, so the string path is taken without the security check of
            // GetBy(string, ContextRequest).
            return GetByKey(guidModule, true);
        }

        /// <summary>
        /// Get an entry from its primary key
        /// </summary>
        /// <param name="guidModule">primary key</param>
        /// <param name="loadIncludes">load relational includes</param>
        /// <returns>secModules</returns>
        public secModule GetByKey(Guid guidModule, bool loadIncludes)
        {
            var pb = PredicateBuilder.True<secModule>();
            // Builds a dynamic-LINQ filter comparing the key with a Guid literal. Guid.ToString
            // uses the hyphenated form, so key 3f2504e0-4f89-11d3-9a0c-0305e82c3301 gives
            // GuidModule = Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"). The same text is stored
            // in the request's FilterExpressionString and passed as the predicate.
            string strWhere = "GuidModule = Guid(\"" + guidModule.ToString() + "\")";
            ContextRequest c = new ContextRequest();
            c.CustomQuery = new CustomQuery();
            c.CustomQuery.FilterExpressionString = strWhere;
          
            // FirstOrDefault returns null when no row has the key, so callers must check the
            // result.
            return GetBy(strWhere,loadIncludes,c).FirstOrDefault();
        }

        /// <summary>
        /// Get a collection of entries from a filter linq expression
        /// </summary>
        /// <param name="strWhere">The where filter helper to build the predicate of the linq language</param>
        /// <param name="loadRelations">If has some relation load it.</param>
        /// <returns>IList of the entries</returns>
        public List<secModule> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            // Both branches pass no explicit include paths; the difference is that the false
            // branch goes through GetBy(string, ContextRequest), which fills user and company from
            // the ambient context or throws when security applies, while the true branch goes
            // straight to the pipeline.
            if (!loadRelations)
                return GetBy(strWhere,contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");
        }

        /// <summary>
        /// Get a collection of entries from a filter linq expression
        /// </summary>
        /// <param name="strWhere">The where filter helper to build the predicate of the linq language</param>
        /// <param name="loadRelations">If has some relation load it.</param>
        /// <returns>IList of the entries</returns>
        public List<secModule> GetBy(string strWhere,bool loadRelations)
        {
            // Same split as the overload above, but with a fresh ContextRequest instead of a
            // caller-supplied one.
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
        /// Get an entry from its primary key
        /// </summary>
        /// <param name="guidModule">primary key</param>
        /// <param name="includes">relational persistence to be included in the linq query</param>
        /// <returns>a secModule instance</returns>
        public secModule GetByKey(Guid guidModule, params Expression<Func<secModule, object>>[] includes)
        {
            
            string strWhere = "GuidModule = Guid(\"" + guidModule.ToString() + "\")";
            // A plain expression is used here rather than the string filter, so this overload runs
            // through the expression pipeline instead of the dynamic-string one.
            Expression<Func<secModule, bool>> pb = p => p.GuidModule == guidModule;
            // The array resolves to the params-includes overload, which attaches the ambient user
            // and company when security applies and turns the include lambdas into a
            // comma-separated path string.
            return GetBy(pb, includes).FirstOrDefault();
        }
        
        /// <summary>
        /// Get an entry from its primary key
        /// </summary>
        /// <param name="guidModule">primary key</param>
        /// <param name="includes">relational persistence to be included in the linq query</param>
        /// <returns>a secModule instance</returns>
        public secModule GetByKey(Guid guidModule, string includes)
        {
            string strWhere = "GuidModule = Guid(\"" + guidModule.ToString() + "\")";
            // GetBy(string, string) builds a request holding the same filter text and passes the
            // include paths unchanged; no user or company is attached on this path.
            return GetBy(strWhere, includes).FirstOrDefault();
        }
        /// <summary>
        /// Get an entry from its primary key
        /// </summary>
        /// <param name="guidModule">primary key</param>
        /// <param name="includes">relational persistence to be included in the linq query</param>
        /// <returns>a secModule instance</returns>
        public secModule GetByKey(Guid guidModule, string usemode, string includes)
        {
            // Passing a null context makes the next overload build a by-key request with the given
            // use mode.
            return GetByKey(guidModule, usemode, null, includes);
        }
        /// <summary>
        /// Get an entry from its primary key
        /// </summary>
        /// <param name="guidModule">primary key</param>
        /// <param name="includes">relational persistence to be included in the linq query</param>
        /// <returns>a secModule instance.</returns>
        public secModule GetByKey(Guid guidModule, string usemode, ContextRequest context, string includes)
        {


            string strWhere = "GuidModule = Guid(\"" + guidModule.ToString() + "\")";
            // When the caller supplies a context, its own filter text and use mode are kept and
            // only IsByKey is forced below; such a context must already have a CustomQuery, or the
            // assignment that follows throws NullReferenceException.
            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = strWhere;
                context.UseMode = usemode;
            }

            // Flags the request as a single-row, by-key read for the base pipeline on both paths.
            context.CustomQuery.IsByKey = true;
            return GetBy(strWhere, context, includes).FirstOrDefault();
        }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="pageSize">number of records for paging</param>
        /// <param name="page">starting record for paging</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, int? pageSize, int? page)
        {
            // No ordering: orderBy and sortDirection are passed as null.
            return GetBy(predicate, pageSize, page, null, null);
        }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="contextRequest">Other context values</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, ContextRequest contextRequest)
        {
            // The empty string literal selects the string-includes overload, the entry point of
            // the expression pipeline.
            return GetBy(predicate, contextRequest, "");
        }
        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="contextRequest">Other context values</param>
        /// <param name="includes">related entities that will be loaded eagerly</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secModule, object>>[] includes)
        {
            // Each include lambda is turned into its path text by Utils.IncludeToString and the
            // paths are joined with commas, the format the string-includes overload expects; a
            // null or empty array yields an empty string, meaning no extra includes.
            StringBuilder includeString = new StringBuilder();
            if (includes != null)
            {
                foreach (var item in includes)
                {
                    if (includeString.Length > 0)
                        includeString.Append(",");
                    includeString.Append(SOLLAVO.Core.Linq.Utils.IncludeToString<secModule>(item));
                }
            }


            // The built value is a string, so this call lands on GetBy(expression, ContextRequest,
            // string) rather than recursing into this overload.
            return GetBy(predicate, contextRequest, includeString.ToString());
        }
        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="includes">related entities that will be loaded eagerly</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, string includes)
        {
            // Unlike the params-includes overload below, no user or company is attached, whatever
            // preventSecurityRestrictions says.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="includes">related entities that will be loaded eagerly</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, params Expression<Func<secModule, object>>[] includes)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            // The ambient user and company are copied only when security restrictions apply;
            // Context.CurrentContext must then be set or the read throws NullReferenceException.
            if (!preventSecurityRestrictions)
            {
                contextRequest.User = Context.CurrentContext.User;

                contextRequest.Company = Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }


        /// <summary>
        /// Propiedade para para la carga o no de las propiedades en cache
        /// </summary>
        public bool DisableCache { get; set; }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="contextRequest">Other context values</param>
        /// <param name="includes">related entities that will be loaded eagerly</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            // A fresh context per call, disposed when the base GetBy returns its List, so callers
            // receive materialized rows and the context never outlives the read. Unlike the string
            // overload, the request is not passed to the EFContext constructor here.
            using (EFContext context =  new EFContext())
            {
               


                // Names the four single-valued navigation properties handed to the base;
                // QueryBuild projects the same four with lightweight constructors when they are
                // not explicitly included.
                var relations = "secAppTemplate,secCompUISetting,secRole,secAutoserviceDefaultRole";
                var filterableFields = new List<string>();
                // A null predicate becomes always-true, so a null filter returns every row the
                // remaining request settings allow.
                if (predicate == null)
                    predicate = PredicateBuilder.True<secModule>();


                string computedString = null;
                Expression<Func<secModule, bool>> computedPredicate = null;

                // Name and DescriptionShort are the filterable columns; the string overloads and
                // the string GetCount pass the same two.
                filterableFields.Add("Name");
                filterableFields.Add("DescriptionShort");
                return GetBy(context, predicate, contextRequest, includes, relations, filterableFields, null, computedString, false, computedPredicate, null);

            }
        }


        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicateString">filter with the filter expression</param>
        /// <param name="contextRequest">Other context values</param>
        /// <param name="includes">related entities that will be loaded eagerly</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            // The string pipeline gives the request to the EFContext constructor, then passes
            // ComputedNumObjects as a computed field name so a filter or projection referring to
            // it is handled by the base rather than read as a column.
            using (EFContext context =  new EFContext(contextRequest))
            {
                var computedFields = "ComputedNumObjects";
                var relations = "secAppTemplate,secCompUISetting,secRole,secAutoserviceDefaultRole";
                var filterableFields = new List<string>();


                string computedString = null;
                string computedPredicate = null;

                filterableFields.Add("Name");
                filterableFields.Add("DescriptionShort");
                return GetBy(context, predicateString, contextRequest, includes, relations, filterableFields, null, computedString, false, computedPredicate, null, computedFields);

            }
        }

        /// <summary>
        /// Get the result of a summary operation over the entries of a filter expression 
        /// </summary>
        /// <param name="function">summary function</param>
        /// <param name="filterString">filter expression</param>
        /// <param name="usemode">use mode</param>
        /// <param name="fields">fields to be summarized</param>
        /// <param name="contextRequest">Other context values</param>
        /// <returns>a secModule with the results</returns>
        public secModule GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            // Summary path: the base applies the named function over the requested fields of the
            // rows matched by filterString and returns the result inside a new secModule.
            using (EFContext context = new EFContext(contextRequest))
            {
                var computedFields = "ComputedNumObjects";
               
                var filterableFields = new List<string>();


                string computedString = null;
                string computedPredicate = null;

                filterableFields.Add("Name");
                filterableFields.Add("DescriptionShort");
                // fields is split on commas with StringSplitOptions.None, so "Bytes,,Name" yields
                // an empty middle entry, and a null fields string throws NullReferenceException
                // before the base is called.
                return GetSummaryOperation<secModule>(context, new secModule(), function, filterString, usemode, null, computedString, false, computedPredicate, null, computedFields, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());

            }
        }

        /// <summary>
        /// Build the query settings
        /// </summary>
        protected override void QueryBuild(string predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest contextRequest,string method, List<string> includesList)
        {
            

            // Called by the base with a method name such as "getby" or "sum". When the caller
            // named no properties, every stored column and the four navigation names are added.
            // The list is added to the caller's own CustomQuery, so reusing a ContextRequest for a
            // second read starts from the list the first read filled in. ComputedNumObjects and
            // GuidModule are not in this default list; they are added further down when needed.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
            {
              
                // Add props to get
                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.Name);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.PathModule);
    
                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.ModuleParentId);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.TypeFullObject);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.ModuleKey);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.ExtensibleInfo);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.ModuleNamespace);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.IsAllowed);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.Name_EN);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.Name_ES);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.DescriptionShort);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.DescriptionShort_ES);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.DescriptionShort_EN);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.DomainApp);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.GuidAdminRole);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.Slogan);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.AllowAutoService);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.ListIDNewsletter);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.Langs);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.WithPublicPage);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.GuidAppTemplate);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.Bytes);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.CreatedDate);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.UpdatedDate);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.IsTest);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.FaceBookAppId);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.FacebookAppSecret);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.MicrosoftClientId);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.MicrosoftClientSecret);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.GoogleClientId);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.GoogleClientSecret);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.GuidAutoServiceRole);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.UsePersonalCompDefault);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.CustomDomain);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.DisableCustDomainCompany);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.HomeAppPath);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.HomePublicPath);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.HomeDefaultPath);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.GuidCompUISetting);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.RecaptchaPublicKey);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.RecaptchaPrivateKey);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.DisableThirdPartyProviders);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.HidePlatformBrand);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.PreventDomainByCompany);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.UseOwnUserRepo);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.GuidDefaultCompany);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.secAppTemplate);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.secCompUISetting);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.secRole);

                contextRequest.CustomQuery.SpecificProperties.Add(secModule.PropertyNames.secAutoserviceDefaultRole);

            }
            // Only record reads and sums need the key and the sort column in the projection; other
            // methods leave the property list as built.
            if (method == "getby" || method == "sum")
            {
                // The key is always projected for getby and sum, so each returned row can be
                // identified even when the caller asked for a few columns only.
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidModule"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("GuidModule");
                }


                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    var existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;

                    // A dotted order-by path is reduced to its first segment, because only the
                    // navigation object itself can be projected: OrderBy "secRole.RoleName" adds
                    // "secRole", which the switch below then projects with its key and RoleName.
                    if (contextRequest.CustomQuery.OrderBy.Contains("."))
                    {
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."), StringSplitOptions.None)[0];
                    }
                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy))
                    {
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);

                    }

                }
            }
            // True when the request comes from the UI GetForDetails action on the "secModules"
            // set; together with a computed-field reference in the filter this decides whether the
            // count is projected.
            var isListMode = contextRequest.IsFromUI("secModules",UIActions.GetForDetails, contextRequest);




            // Predicate text and the complete filter are concatenated only to search them for the
            // computed field name.
            string innerprediceWhere = predicate + filter.GetFilterComplete();

            // The count is added in that UI mode, or when a non-empty predicate is present and the
            // combined text mentions ComputedNumObjects; with an empty predicate a mention only in
            // the filter is not enough, because the outer test fails first.
            if (isListMode || !string.IsNullOrEmpty(predicate))
            {
                if (isListMode || innerprediceWhere.Contains("ComputedNumObjects"))
                {
                    contextRequest.CustomQuery.SpecificProperties.Add("ComputedNumObjects");
                }

            }
           
            // The projection is built only when the caller chose no SelectedFields; each property
            // then maps to a SelectedField whose Linq text is the property name itself unless the
            // switch overrides it. CompanyDefaultId is never projected, since OnTaken fills it
            // after the read from GuidDefaultCompany.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (var property in contextRequest.CustomQuery.SpecificProperties)
                {
                    if (property != "CompanyDefaultId")
                    {
                        string customField = property;
                        switch (property)
                        {
                             
                            case "ComputedNumObjects":
                                customField = null; // must to preventJoin
                                break;
                            // For each single-valued relation, an explicitly included one is
                            // projected whole; otherwise only a new instance carrying the key and
                            // a display field, Title or RoleName, is built, and iif keeps the
                            // result null when the row has no related record.
                            // secAutoserviceDefaultRole is projected as a secRole since its key
                            // and display field are those of a role.
                            case "secAppTemplate":
                                if (includesList.Contains(property))
                                    customField = "it.secAppTemplate as secAppTemplate";
                                else
                                    customField = "iif(it.secAppTemplate != null, new secAppTemplate(it.secAppTemplate.GuidAppTemplate, it.secAppTemplate.Title), null) as secAppTemplate";
                                break;
                            case "secCompUISetting":
                                if (includesList.Contains(property))
                                    customField = "it.secCompUISetting as secCompUISetting";
                                else
                                    customField = "iif(it.secCompUISetting != null, new secCompUISetting(it.secCompUISetting.GuidCompUISetting, it.secCompUISetting.Title), null) as secCompUISetting";
                                break;
                            case "secRole":
                                if (includesList.Contains(property))
                                    customField = "it.secRole as secRole";
                                else
                                    customField = "iif(it.secRole != null, new secRole(it.secRole.GuidRole, it.secRole.RoleName), null) as secRole";
                                break;
                            case "secAutoserviceDefaultRole":
                                if (includesList.Contains(property))
                                    customField = "it.secAutoserviceDefaultRole as secAutoserviceDefaultRole";
                                else
                                    customField = "iif(it.secAutoserviceDefaultRole != null, new secRole(it.secAutoserviceDefaultRole.GuidRole, it.secAutoserviceDefaultRole.RoleName), null) as secAutoserviceDefaultRole";
                                break;
                            default:
                                break;
                        }

                        // The SelectedField keeps the property name for the result and the Linq
                        // text for the dynamic select.
                        contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = property, Linq = customField });
                    }

                    // Besides the failure the note below describes, removing the include here
                    // keeps the later loop from adding the same relation a second time; includes
                    // that are not among the specific properties survive to that loop.
                    if (method == "getby" || method == "sum")
                    {
                        // the Include n-1 doesn't work with projections to anonymous types and it cause an exception
                        if (includesList.Contains(property))
                            includesList.Remove(property);
                    }
                }


            }

            // Includes left over, typically collections such as those listed by GetBy(expression,
            // true, ContextRequest), become plain "it.X as X" projections. With the default list
            // and includes "secRole,secBusinessObjects", secRole was dropped above and
            // "it.secBusinessObjects as secBusinessObjects" is added here. Empty entries from a
            // stray comma are skipped.
            if (method == "getby" || method == "sum")
            {
                // add independent Include of 1-1 relations
                foreach (var include in includesList.Where(p => !string.IsNullOrEmpty(p)))
                {
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = include, Linq = "it." + include + " as " + include });
                }

            }

            BusinessRulesEventArgs<secModule> e = null;
            // OnQuerySettings runs only when interceptors are allowed; the EF context is passed as
            // the sender and the filter and request travel in the event arguments.
            if(!contextRequest.PreventInterceptors)
            {
                e = new BusinessRulesEventArgs<secModule>();
                e.Filter = filter;
                e.ContextRequest = contextRequest;
                OnQuerySettings(efContext, e);
            }

            if(e != null)
            {
                contextRequest = e.ContextRequest;
            }
        }
        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="loadRelations">load all the relations</param>
        /// <param name="contextRequest">Other context values</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            // With relations requested, the collection navigations are passed as include paths;
            // through QueryBuild each becomes its own projected field, so every listed collection
            // is selected along with each module.
            if (!loadRelations)
                return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest,"secBusinessObjects,secMembershipModules,secMenuForms,secMessageNotifications," +
                        "secRoleModuleObjectPermissions,secRoleModulePermissions,secModuleObjectPermissions,secUserCompanies,secModuleOptions,secEventApps,secIssues,secEventLogs,secModuleSettings,secSettings,secTasks,secFeatureConcepts,secCompAppFeatures,secInvoices,secCompanyModules,secUpdates,secCompUISettings,secModuleUsers,secNotifications,secModuleUserCompanies,secChatGroups,secTutorials,secContents,secModulePermissions,secModuleRoles");
        }


        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <param name="pageSize">number of records for paging</param>
        /// <param name="page">starting record for paging</param>
        /// <param name="orderBy">sort direction and order by fields</param>
        /// <param name="sortDirection">sort direction</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            // The object initializer puts paging and sorting into a new CustomQuery; no user or
            // company is attached, and the call continues through GetBy(expression,
            // ContextRequest).
            return GetBy(predicate, new ContextRequest {CustomQuery = new CustomQuery { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="predicate">filter predicate with the filter expression</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(Expression<Func<secModule, bool>> predicate)
        {
            // Unlike the params-includes overload, this one also sets CurrentContext on the
            // request, besides user and company, when security applies.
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
        /// Get the free text filter expression 
        /// </summary>
        /// <param name="filter">filter predicate with the filter expression</param>
        /// <param name="contextRequest">Other context values</param>
        /// <returns>the filter expression</returns>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            // The free-text part is whatever follows the first "|" in the filter: "a|acme"
            // searches for "acme", "a|b|c" searches only for "b", and a filter with no "|"
            // produces an empty result, which adds no condition. A null filter throws
            // NullReferenceException at the Contains call.
            var predicateWhere = "";
            string filterString = string.Empty;

            if (filter.Contains("|"))
            {
                filterString = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];
            }

            if (!string.IsNullOrEmpty(filterString))
            {
                StringBuilder queryWhere = new StringBuilder(); ;


                // The text is escaped once and reused in every clause, so a quote in the search
                // text stays inside each string literal: acme"x becomes acme\"x.
                var filterText = EscapeFilterText(filterString);

                    // Builds one OR chain of Contains tests over the string columns and, through
                    // the it. prefix, over the title or role name of each single-valued relation;
                    // a row matches when any of them contains the text.
                    StringBuilder s = new StringBuilder();
                    s.Append(string.Format("Name.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("PathModule.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("TypeFullObject.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("ModuleKey.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("ExtensibleInfo.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("ModuleNamespace.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("Name_EN.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("Name_ES.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("DescriptionShort.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("DescriptionShort_ES.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("DescriptionShort_EN.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("DomainApp.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("Slogan.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("ListIDNewsletter.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("Langs.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("FaceBookAppId.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("FacebookAppSecret.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("MicrosoftClientId.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("MicrosoftClientSecret.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("GoogleClientId.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("GoogleClientSecret.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("CustomDomain.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("HomeAppPath.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("HomePublicPath.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("HomeDefaultPath.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("RecaptchaPublicKey.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("RecaptchaPrivateKey.Contains(\"{0}\")", filterText));
                    s.Append(" OR ");
                    s.Append(string.Format("it.secAppTemplate.Title.Contains(\"{0}\")", filterText) + " OR " + string.Format("it.secCompUISetting.Title.Contains(\"{0}\")", filterText) + " OR " + string.Format("it.secRole.RoleName.Contains(\"{0}\")", filterText) + " OR " + string.Format("it.secAutoserviceDefaultRole.RoleName.Contains(\"{0}\")", filterText));
                    

                // Only reached with non-empty text; otherwise the empty string set at the start is
                // returned.
                predicateWhere = s.ToString();
            }
            return predicateWhere;
        }
        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="filter">filter predicate with the filter expression</param>
        /// <param name="pageSize">number of records for paging</param>
        /// <param name="page">starting record for paging</param>
        /// <param name="orderBy">sort direction and order by fields</param>
        /// <param name="orderDir">sort direction</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            // Adds a null use mode and passes on.
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="filter">filter predicate with the filter expression</param>
        /// <param name="pageSize">number of records for paging</param>
        /// <param name="page">starting record for paging</param>
        /// <param name="orderBy">sort direction and order by fields</param>
        /// <param name="orderDir">sort direction</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode,  params object[] extraParams)
        {
            // Adds a null context, so the next overload builds a new one.
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
        }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="filter">filter predicate with the filter expression</param>
        /// <param name="pageSize">number of records for paging</param>
        /// <param name="page">starting record for paging</param>
        /// <param name="orderBy">sort direction and order by fields</param>
        /// <param name="orderDir">sort direction</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            // Defaults: a missing orderBy sorts by UpdatedDate, and only the exact lowercase value
            // "desc" sorts descending, so "DESC" or "Descending" stay ascending.
            if (String.IsNullOrEmpty(orderBy))
            {
                orderBy = "UpdatedDate";
            }

            SortDirection sortDir = SortDirection.Ascending;
            if (!String.IsNullOrEmpty(orderDir) && orderDir == "desc")
            {
                sortDir = SortDirection.Descending;
            }
            if (context == null)
                context = new ContextRequest();

            // The request's own use mode wins; usemode fills it only when the request has none.
            if (context.UseMode == null && usemode != null)
            {
                context.UseMode = usemode;
            }

            if (context.CustomQuery == null)
                context.CustomQuery = new CustomQuery();

            // extraParams travel to the base in CustomQuery.ExtraParams. Delete and
            // UpdateAssociation pass a Guid array here, which arrives as a one-element object
            // array holding that array, because Guid[] is not convertible to object[].
            context.CustomQuery.ExtraParams = extraParams;

            // Paging and ordering from the arguments overwrite any values the supplied request
            // already had.
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDir;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            if (!preventSecurityRestrictions)
            {
                // The ambient user and company are copied only when the request has no
                // CurrentContext of its own; with one present nothing is copied here, and the next
                // overload still demands both User and Company.
                if (context.CurrentContext == null)
                {
                    if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
                    {
                        context.User = SOLLAVO.Core.My.Context.CurrentContext.User;

                        context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                    }
                    else
                    {
                        // Thrown when security applies, the request has no CurrentContext and the
                        // ambient context lacks a user or a company.
                        throw new Exception("The security rule require a specific user and company");
                    }
                }
            }

            
            return GetBy(filter, context );
        }
        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="strWhere">filter predicate with the filter expression</param>
        /// <param name="contextRequest">Other context values</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(string strWhere, ContextRequest contextRequest)
        {
            // A null request is replaced by a new one with a CustomQuery; a supplied request is
            // assumed to carry a CustomQuery, since FilterExpressionString is written to it below.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null)
                    contextRequest.CustomQuery = new CustomQuery();
            }

            if (!preventSecurityRestrictions)
            {
                // If either User or Company is missing, both are taken from the ambient context
                // together, so a request with only a user gets the ambient company and also has
                // its user replaced. Context.CurrentContext itself must exist, as it is not
                // null-checked here.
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

            // The filter text overwrites any filter already in the request so the stored string
            // and the predicate argument match.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;

            return GetBy(strWhere, contextRequest, "");
        }

        
        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="strWhere">filter predicate with the filter expression</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(string strWhere)
        {
            // This method does no security check: the request gets no user or company and is
            // passed on with null includes; GetBy("") is how GetModulesFromCurrentUser reads every
            // module.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, null);
        }

        /// <summary>
        /// Get a collection of entries from a filter expression 
        /// </summary>
        /// <param name="strWhere">filter predicate with the filter expression</param>
        /// <returns>a IList of secModule</returns>
        public List<secModule> GetBy(string strWhere, string includes)
        {
            // Same as the overload above, but with include paths.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, includes);
        }

        /// <summary>
        /// Create a new entry in the persistence layer of type secModule.
        /// </summary>
        /// <param name="entity">the instance to be persisted</param>
        /// <returns>the entity created</returns>
        public secModule Create(secModule entity)
        {
            // Uses the ambient user and company, so Context.CurrentContext must be set.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;

            contextRequest.Company = Context.CurrentContext.Company;
            return Create(entity, contextRequest);
        }

        /// <summary>
        /// Create a new entry in the persistence layer of type secModule.
        /// </summary>
        /// <param name="entity">the instance to be persisted</param>
        /// <returns>the entity created</returns>
        public secModule Create(secModule entity, ContextRequest contextRequest)
        {
            
            // Interceptors are on unless the request says otherwise; a null request keeps them on.
            var preventInterceptors = false;

            if(contextRequest != null)
            {
                if (contextRequest.PreventInterceptors)
                {
                    preventInterceptors = true;
                }
            }
            // Each create uses its own context. The stored row is a separate secModule whose
            // scalar columns are copied from the caller's object, so navigation objects such as
            // secRole on the input are not copied and the foreign-key Guid columns must already
            // hold the right values.
            using (EFContext context = new EFContext())
            {
                secModule dbEntity = new secModule();

                // set audit trail
                if (!preventSecurityRestrictions)
                {
                    // Audit dates are filled in UTC only when security applies and only when the
                    // caller left them null, so a supplied CreatedDate is kept.
                    if (entity.CreatedDate == null) entity.CreatedDate = DateTime.Now.ToUniversalTime();
                    if (entity.UpdatedDate == null) entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                }

                BusinessRulesEventArgs<secModule> e = null;

                if (!preventInterceptors)
                {
                    e = new BusinessRulesEventArgs<secModule>();

                    e.ContextRequest = contextRequest;
                    e.Item = entity; 
                    // OnCreating runs before the copy below, so the GuidDefaultCompany it parses
                    // from CompanyDefaultId reaches the stored row; when interceptors are
                    // prevented that parse and the cache removal do not happen.
                    OnCreating(this, e);

                }
                if (e != null)
                {
                    // A hook that sets Cancel stops the create: nothing is added to the context
                    // and the possibly changed item is returned as is.
                    if (e.Cancel)
                    {
                        this.context = null;
                        return e.Item;
                    }
                }

            // Add all original fields values
            if (entity.GuidModule == Guid.Empty)
                {
                    // A missing key is generated by UUID.NewSequential and written to the caller's
                    // object before the copy, so the caller sees the same key the stored row gets.
                    entity.GuidModule = UUID.NewSequential();
                }
                
                dbEntity.GuidModule = entity.GuidModule;
                
                dbEntity.Name = entity.Name;
                
                dbEntity.PathModule = entity.PathModule;
                
                dbEntity.ModuleParentId = entity.ModuleParentId;
                
                dbEntity.TypeFullObject = entity.TypeFullObject;
                
                dbEntity.ModuleKey = entity.ModuleKey;
                
                dbEntity.ExtensibleInfo = entity.ExtensibleInfo;
                
                dbEntity.ModuleNamespace = entity.ModuleNamespace;
                
                dbEntity.GuidModule = entity.GuidModule;
                
                dbEntity.IsAllowed = entity.IsAllowed;
                
                dbEntity.Name_EN = entity.Name_EN;
                
                dbEntity.Name_ES = entity.Name_ES;
                
                dbEntity.DescriptionShort = entity.DescriptionShort;
                
                dbEntity.DescriptionShort_ES = entity.DescriptionShort_ES;
                
                dbEntity.DescriptionShort_EN = entity.DescriptionShort_EN;
                
                dbEntity.DomainApp = entity.DomainApp;
                
                dbEntity.GuidAdminRole = entity.GuidAdminRole;
                
                dbEntity.Slogan = entity.Slogan;
                
                dbEntity.AllowAutoService = entity.AllowAutoService;
                
                dbEntity.ListIDNewsletter = entity.ListIDNewsletter;
                
                dbEntity.Langs = entity.Langs;
                
                dbEntity.WithPublicPage = entity.WithPublicPage;
                
                dbEntity.GuidAppTemplate = entity.GuidAppTemplate;
                
                dbEntity.Bytes = entity.Bytes;
                
                dbEntity.CreatedDate = entity.CreatedDate;
                
                dbEntity.UpdatedDate = entity.UpdatedDate;
                
                dbEntity.IsTest = entity.IsTest;
                
                dbEntity.FaceBookAppId = entity.FaceBookAppId;
                
                dbEntity.FacebookAppSecret = entity.FacebookAppSecret;
                
                dbEntity.MicrosoftClientId = entity.MicrosoftClientId;
                
                dbEntity.MicrosoftClientSecret = entity.MicrosoftClientSecret;
                
                dbEntity.GoogleClientId = entity.GoogleClientId;
                
                dbEntity.GoogleClientSecret = entity.GoogleClientSecret;
                
                dbEntity.GuidAutoServiceRole = entity.GuidAutoServiceRole;
                
                dbEntity.UsePersonalCompDefault = entity.UsePersonalCompDefault;
                
                dbEntity.CustomDomain = entity.CustomDomain;
                
                dbEntity.DisableCustDomainCompany = entity.DisableCustDomainCompany;
                
                dbEntity.HomeAppPath = entity.HomeAppPath;
                
                dbEntity.HomePublicPath = entity.HomePublicPath;
                
                dbEntity.HomeDefaultPath = entity.HomeDefaultPath;
                
                dbEntity.GuidCompUISetting = entity.GuidCompUISetting;
                
                dbEntity.RecaptchaPublicKey = entity.RecaptchaPublicKey;
                
                dbEntity.RecaptchaPrivateKey = entity.RecaptchaPrivateKey;
                
                dbEntity.DisableThirdPartyProviders = entity.DisableThirdPartyProviders;
                
                dbEntity.HidePlatformBrand = entity.HidePlatformBrand;
                
                dbEntity.PreventDomainByCompany = entity.PreventDomainByCompany;
                
                dbEntity.UseOwnUserRepo = entity.UseOwnUserRepo;
                
                dbEntity.GuidDefaultCompany = entity.GuidDefaultCompany;
                

                // The copy is added to this method's context and handed to the base Create with
                // the entity and application keys; this method never calls SaveChanges itself.
                context.secModules.Add(dbEntity);

               Create(dbEntity, context, "secModule", "SOLLAVOCoreSecurity", contextRequest);
                // The flag is read again after the base call so OnCreated is skipped if
                // PreventInterceptors was set on the request meanwhile.
                if(contextRequest != null)
                {
                    if (contextRequest.PreventInterceptors)
                    {
                        preventInterceptors = true;
                    }
                }
                if (!preventInterceptors)
                {
                    // The before-create arguments are reused when they exist, so OnCreated sees
                    // any item a hook put there.
                    var newEventArgs = e;
                    if(e == null)
                    {
                        newEventArgs = new BusinessRulesEventArgs<secModule>();
                        newEventArgs.ContextRequest = contextRequest;
                        newEventArgs.Item = entity;
                    }
                    OnCreated(this, newEventArgs);
                }
                // The returned object is the caller's instance or whatever a hook placed in the
                // event arguments, never the copy handed to the base.
                if (e != null)
                {
                    if (e.Item != null)
                        return e.Item; 
                }
                return entity;

            }
        }

        /// <summary>
        /// Create a new entry in the persistence layer of type secModule.
        /// </summary>
        /// <param name="entities">the instances to be persisted</param>
        public void Create(List<secModule> entities)
        {
            // Ambient user and company again; Context.CurrentContext must exist.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;

            contextRequest.Company = Context.CurrentContext.Company;
            Create(entities, contextRequest);
        }

        /// <summary>
        /// Create a new entry in the persistence layer of type secModule.
        /// </summary>
        /// <param name="entities">the instances to be persisted</param>
        public void Create(List<secModule> entities, ContextRequest contextRequest)
        {
           
            // One context and one base Create per entity, each with the full hook sequence; an
            // exception stops the loop, and entities already handled are not undone here.
            foreach (secModule entity in entities)
            {
                this.Create(entity, contextRequest);
            }
        }
        public void CreateOrUpdateBulk(List<secModule> entities, ContextRequest contextRequest)
        {
            // "cu" selects insert-or-update in the private overload.
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        #region CreateOrUpdate Bulk
        private void CreateOrUpdateBulk(List<secModule> entities, string actionKey, ContextRequest contextRequest)
        {
            // An empty list does nothing. Each entity is prepared in place: missing keys are
            // generated, audit dates are filled unless security is prevented (CreatedDate is left
            // alone for pure updates), and foreign-key Guids are taken from any attached
            // navigation object, which wins over a differing Guid already set. No hooks run on
            // this path, so CompanyDefaultId is not parsed and the allowed-modules cache is not
            // cleared.
            if (entities.Count() > 0)
            {
                foreach (var entity in entities)
                {
                    if (entity.GuidModule == Guid.Empty)
                        entity.GuidModule = UUID.NewSequential();

                    // set audit trail
                    if (!preventSecurityRestrictions)
                    {
                        if (actionKey != "u")
                        {
                            if (entity.CreatedDate == null) entity.CreatedDate = DateTime.Now.ToUniversalTime();
                        }
                        if (entity.UpdatedDate == null) entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
                    
                    if (entity.secAppTemplate != null) 
                        entity.GuidAppTemplate = entity.secAppTemplate.GuidAppTemplate;
                    
                    if (entity.secCompUISetting != null) 
                        entity.GuidCompUISetting = entity.secCompUISetting.GuidCompUISetting;
                    
                    if (entity.secRole != null) 
                        entity.GuidAdminRole = entity.secRole.GuidRole;
                    
                    if (entity.secAutoserviceDefaultRole != null) 
                        entity.GuidAutoServiceRole = entity.secAutoserviceDefaultRole.GuidRole;
                    
                }
                using (new EFContext())
                {
                    // "c" maps to BulkInsert, "u" to BulkUpdate and anything else to
                    // BulkInsertOrUpdate of EFCore.BulkExtensions, which matches existing rows by
                    // primary key. These calls use the instance field context created in the
                    // constructor.
                    if (actionKey == "c")
                    {
                        context.BulkInsert(entities);
                    }
                    else if (actionKey == "u")
                    {
                        context.BulkUpdate(entities);
                    }
                    else
                        context.BulkInsertOrUpdate(entities);
                }
            }
        }

        /// <summary>
        /// Create a new entry in the persistence layer of type secModule.
        /// </summary>
        /// <param name="entities">the instances to be persisted</param>
        public void CreateBulk(List<secModule> entities, ContextRequest contextRequest)
        {
            // "c" selects plain bulk insert.
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }
        #endregion
        /// <summary>
        /// Modify a agile specific record in the persistence layer of type secModule.
        /// </summary>
        /// <param name="item">the instance to be persisted</param>
        public void UpdateAgile(secModule item, params string[] fields)
        {
            // With a null request no property list is extended and the four-argument UpdateAgile
            // receives a null request.
            UpdateAgile(item, null, fields);
        }
        /// <summary>
        /// Modify a agile specific record in the persistence layer of type secModule.
        /// </summary>
        /// <param name="item">the instance to be persisted</param>
        public void UpdateAgile(secModule item, ContextRequest contextRequest, params string[] fields)
        {
            ContextRequest innerContextRequest = null;

            if (contextRequest != null)
            {
                // Works on a copy of the caller's request so adding UpdatedDate below does not
                // change the caller's property list.
                innerContextRequest = Context.BuildContextRequestCopySafe(contextRequest);
            }

            using (EFContext context = new EFContext())
            {
                // UpdatedDate is stamped on every agile update, whatever
                // preventSecurityRestrictions says, unlike Create and UpdateBulk.
                item.UpdatedDate = DateTime.Now.ToUniversalTime();

                if (innerContextRequest != null)
                {
                    // When the request limits the update to listed properties, UpdatedDate joins
                    // the list so the new stamp is written too; an empty or missing list adds
                    // nothing.
                    if (innerContextRequest.CustomQuery?.SpecificProperties?.Count() > 0 && !innerContextRequest.CustomQuery.SpecificProperties.Contains(nameof(item.UpdatedDate)))
                    {
                        innerContextRequest.CustomQuery.SpecificProperties.Add(nameof(item.UpdatedDate));
                    }
                }
                
                // fields become a List for the four-argument UpdateAgile, which receives this
                // method's context.
                this.UpdateAgile(item, context, innerContextRequest, fields.ToList());

            }

        }
        /// <summary>
        /// Update bulk records
        /// </summary>
        /// <param name="items">items to persist</param>
        public void UpdateBulk(List<secModule> items, params string[] fields)
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            // Each field name goes into SpecificProperties of a new request before the list
            // overload runs.
            foreach (var field in fields)
            {
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }
            UpdateBulk(items, contextRequest);
        }

        /// <summary>
        /// Deletes a list of modules in one context, without hooks, so the allowed-modules cache is
        /// not cleared by this path.
        /// </summary>
        public void DeleteBulk(List<secModule> entities,ContextRequest contextRequest = null)
        {
            using (EFContext context = new EFContext())
            {
                foreach (var entity in entities)
                {
                    // Each row is deleted through a stub holding only its key, so nothing is
                    // loaded first; two entries with the same key make EF Core throw when the
                    // second stub is attached, because it already tracks an instance with that
                    // key.
                    secModule removedPersistence = new secModule { GuidModule = entity.GuidModule };

                    context.Entry(removedPersistence).State = EntityState.Deleted;
                }

                // One SaveChanges for the whole list.
                int success = context.SaveChanges();
                if (success != entities.Count)
                {
                    // The number of affected rows is compared with the list size, and a mismatch
                    // is logged rather than thrown.
                    EventLog.Error("Has been changed " + success.ToString() + " items but the expected value is: " + entities.Count.ToString());
                }
            }
        }

        /// <summary>
        /// Update bulk records
        /// </summary>
        /// <param name="items">items to persist</param>
        public void UpdateBulk(List<secModule> items, ContextRequest contextRequest)
        {
            // Same preparation as the bulk create path minus key generation and CreatedDate:
            // UpdatedDate is filled only when null, so rows keep a stamp the caller supplied, and
            // navigation objects set the foreign-key Guids.
            if (items.Count() > 0)
            {
                foreach (var entity in items)
                {
                    if (!preventSecurityRestrictions)
                    {
                        if (entity.UpdatedDate == null) entity.UpdatedDate = DateTime.Now.ToUniversalTime();
                    }
                    if (entity.secAppTemplate != null) 
                        entity.GuidAppTemplate = entity.secAppTemplate.GuidAppTemplate;
                    if (entity.secCompUISetting != null) 
                        entity.GuidCompUISetting = entity.secCompUISetting.GuidCompUISetting;
                    if (entity.secRole != null) 
                        entity.GuidAdminRole = entity.secRole.GuidRole;
                    if (entity.secAutoserviceDefaultRole != null) 
                        entity.GuidAutoServiceRole = entity.secAutoserviceDefaultRole.GuidRole;
                }

                using (EFContext context = new EFContext())
                {
                    // BulkUpdate writes the listed rows, matched on primary key, in one operation
                    // and without hooks.
                    context.BulkUpdate(items);

                }
            }
        }

        /// <summary>
        /// Update an an existing record of type secModule
        /// </summary>
        /// <param name="entity">the instance to be persisted</param>
        /// <returns>the entity updated</returns>
        public secModule Update(secModule entity)
        {
            // Ambient user and company; Context.CurrentContext must be set.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;

            contextRequest.Company = Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

        /// <summary>
        /// Update an an existing record of type secModule
        /// </summary>
        /// <param name="entity">the instance to be persisted</param>
        /// <returns>the entity updated</returns>
        public secModule Update(secModule entity, ContextRequest contextRequest)
        {
            secModule records;
            
            // A null request is built from the ambient user and company.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                
                contextRequest.User = Context.CurrentContext.User;

                contextRequest.Company = Context.CurrentContext.Company;
            }
            using (EFContext context =  new EFContext())
            {
                var preventInterceptors = false;
                if(contextRequest != null)
                {
                    if (contextRequest.PreventInterceptors)
                    {
                        preventInterceptors = true;
                    }
                }


                BusinessRulesEventArgs<secModule> e = null;

                if (!preventInterceptors)
                {
                    e = new BusinessRulesEventArgs<secModule>();
                    e.ContextRequest = contextRequest;
                    e.Item = entity;
                    // OnUpdating parses CompanyDefaultId into GuidDefaultCompany before the
                    // entity's values are copied onto the stored row, so the parsed key is part of
                    // the update.
                    OnUpdating(this, e);


                }
                if (e != null)
                {
                    // Cancel returns the item without touching the database.
                    if (e.Cancel)
                    {
                        return e.Item;
                    }

                }
                ContextRequest innerContext = contextRequest.CopySafe();
                innerContext.CustomQuery.IncludeDeleted = true;

                innerContext.CustomQuery.IncludeAllCompanies = true;

                innerContext.PreventInterceptors = true;

                secModulesBR baseLogicInner = new  secModulesBR(true);

                //
                // Has found the base item
                //
                var entityBase = context.secModules.FirstOrDefault(p => p.GuidModule == entity.GuidModule);

                //
                // Todos los campos enviados son los que valdrán.
                //
                context.Entry(entityBase).CurrentValues.SetValues(entity);

                // SetValues above copies every scalar property of the input onto the tracked row,
                // so a property left null in the input overwrites the stored value. The row must
                // exist: a missing key makes the lookup return null and Entry throw. UpdatedDate
                // is then stamped whatever the input held.
                entityBase.UpdatedDate = DateTime.Now.ToUniversalTime();
                
                // CreatedDate and Bytes are excluded from the UPDATE, so they keep their stored
                // values even though SetValues changed them in memory.
                context.Entry(entityBase).Property(x => x.CreatedDate).IsModified = false;
                
                context.Entry(entityBase).Property(x => x.Bytes).IsModified = false;
                

                // Single SaveChanges for this row; an exception here propagates to the caller and
                // skips OnUpdated.
                context.SaveChanges();

                // The caller's object is returned, not the tracked row, so its UpdatedDate is the
                // value it came with rather than the new stamp.
                records = entity;
                if (!preventInterceptors)
                {
                    e = new BusinessRulesEventArgs<secModule>();
                    e.ContextRequest = contextRequest;
                    e.Item = records;
                    OnUpdated(this, e);
                }
              

                return records;

            }
        }

        /// <summary>
        /// Save an existing or new record
        /// </summary>
        /// <param name="entity">entity to be saved</param>
        /// <returns></returns>
        public secModule Save(secModule entity)
        {
            // An already stored key goes through Update; any other entity goes through Create.
            if (entity.GuidModule != Guid.Empty && GetCount(p => p.GuidModule == entity.GuidModule) > 0)
                return Update(entity);
            // Reached for an empty key and for a key GetCount does not find; Create then generates
            // a key when needed. The count runs the key predicate directly on the table.
            return Create(entity);
        }

        /// <summary>
        /// Save a collection of entities
        /// </summary>
        /// <param name="entities">entities to be saved</param>
        /// <returns> entities count</returns>
        public int Save(List<secModule> entities)
        {
            // Every entity is created, none updated, and the input count is returned whether or
            // not hooks cancelled some of them.
            Create(entities);

            return entities.Count;
        }

        /// <summary>
        /// Delete an existing record of type secModule
        /// </summary>
        /// <param name="entity">the instance to be persisted</param>
        /// <returns></returns>
        public void Delete(secModule entity)
        {
          
            // The null resolves to Delete(secModule, ContextRequest), the overload without the
            // optional event-args parameter, which wraps the entity in a one-item list.
            Delete(entity, null);
        }

        /// <summary>
        /// Delete an existing record of type secModule
        /// </summary>
        /// <param name="entity">the instance to be persisted</param>
        /// <returns></returns>
        public void Delete(secModule entity, ContextRequest contextRequest)
        {
            List<secModule> itemsToDelete = new List<secModule>();
            itemsToDelete.Add(entity);
            // The list path sets up shared event arguments and logs failures instead of throwing.
            Delete(itemsToDelete, contextRequest);

           
        }

        /// <summary>
        /// Delete the records of type secModule found by a query
        /// </summary>
        /// <param name="query">filter of the records to delete</param>
        /// <returns></returns>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
            // A new instance with security applied runs the query, so the request or the ambient
            // context must supply user and company.
            secModulesBR baseLogic = new secModulesBR();
            
            // guids become the extra parameters; the null orderBy sorts by UpdatedDate ascending.
            List<secModule> itemsToDelete = baseLogic.GetBy(query, null, null, null, null, null, contextRequest, guids);

          
            Delete(itemsToDelete,contextRequest);
        }

        /// <summary>
        /// Delete an existing record of type secModule
        /// </summary>
        /// <param name="entity">the instance to be persisted</param>
        /// <returns></returns>
        public void Delete(secModule entity, ContextRequest contextRequest, SOLLAVO.Core.BR.BusinessRulesEventArgs<global::SOLLAVO.Core.Security.BusinessObjects.secModule> neweArgs = null )
        {
            using (EFContext context =  new EFContext())
            {
                // Item on the shared arguments is pointed at the entity being deleted unless
                // PreventPartialPropagate is set.
                if(neweArgs == null || !neweArgs.PreventPartialPropagate)
                {
                    if (neweArgs != null)
                        neweArgs.Item = entity;
                }

                // The entity is attached in Deleted state and saved in its own context; no hooks
                // run and the allowed-modules cache is left as it is.
                context.Entry(entity).State = EntityState.Deleted;

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Delete a collection of existing records of type secModule
        /// </summary>
        /// <param name="entities">list of records to delete</param>
        /// <returns></returns>
        public void Delete(List<secModule> entities,ContextRequest contextRequest=null)
        {
            // One set of event arguments serves the whole list: Item holds the only entity of a
            // one-element list and null otherwise, Items the full list.
            BusinessRulesEventArgs<secModule> neweArgs = new BusinessRulesEventArgs<secModule>();
            neweArgs.ContextRequest = contextRequest;
            if (entities.Count==1)
                neweArgs.Item = entities[0];
            else
                neweArgs.Item = null;
            neweArgs.Items = entities;


            foreach (var entity in entities)
            {
                // Each delete has its own try, so one failure is logged and the rest still run;
                // the caller never sees the exception.
                try
                {
                    Delete(entity,contextRequest, neweArgs);
                }
                catch (Exception ex)
                {
                    EventLog.Error(ex); 
                }
            }
        }

        /// <summary>
        /// Returns the entity count for a filter predicate 
        /// </summary>
        /// <param name="predicate">filter predicate</param>
        /// <returns> entity count for a filter predicate</returns>
        public int GetCount(Expression<Func<secModule, bool>> predicate)
        {
            // Fills the ambient user and company; Context.CurrentContext must be set.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;

            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Returns the entity count for a filter predicate 
        /// </summary>
        /// <param name="predicate">filter predicate</param>
        /// <returns> entity count for a filter predicate</returns>
        public int GetCount(Expression<Func<secModule, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext context =  new EFContext())
            {
                if (predicate == null)
                    predicate = PredicateBuilder.True<secModule>();

                // The count runs directly on the table; AsExpandable lets LinqKit expand
                // predicates composed with PredicateBuilder or Invoke before EF Core translates
                // them. A null predicate counts every row.
                return context.secModules.AsQueryable().AsExpandable().Count(predicate);
            }
        }


        /// <summary>
        /// Count item for like
        /// </summary>
        /// <param name="predicate">filter predicate</param>
        /// <returns>entity count for a filter</returns>
        public int GetCount(string predicate, ContextRequest contextRequest) { return GetCount(predicate  ,null, contextRequest); }




        /// <summary>
        /// Count item for like
        /// </summary>
        /// <param name="predicate">filter predicate</param>
        /// <returns>entity count for a filter</returns>
        public int GetCount(string predicate)
        {
            // Ambient user and company, then the string count with a null use mode.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;

            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Count item for like
        /// </summary>
        /// <param name="predicate">filter predicate</param>
        /// <returns>entity count for a filter</returns>
        public int GetCount(string predicate, string usemode)
        {
            // Ambient user and company, then the string count with the given use mode.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.User = Context.CurrentContext.User;

            contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, usemode, contextRequest);
        }


        /// <summary>
        /// Count item for like
        /// </summary>
        /// <param name="predicate">filter predicate</param>
        /// <returns>entity count for a filter</returns>
        public int GetCount(string predicate, string usemode ,ContextRequest contextRequest)
        {
            // Count through the base string pipeline, with ComputedNumObjects as a computed field
            // and the same two filterable columns as GetBy.
            using (EFContext context =  new EFContext())
            {
                var computedFields = "ComputedNumObjects";
                var filterableFields = new List<string>();


                string computedString = null;
                string computedPredicate = null;

                filterableFields.Add("Name");
                filterableFields.Add("DescriptionShort");
                return this.GetCount(context, predicate, usemode, contextRequest, filterableFields, null, computedString, false, computedPredicate, null, computedFields);
            }
        }

        /// <summary>
        /// Count entities for current filter
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            // Counts every row through the expression overload.
            return GetCount(p => true); 
        }


        /// <summary>
        /// Update an an existing based entity for an association
        /// </summary>
        /// <param name="relation">the relation to be updated</param>
        /// <param name="relationValue">the key of the related entity</param>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids,  ContextRequest contextRequest)
        {
            // Rows to change are read with the ids as extra parameters; moduleInstance is the
            // cached module whose key is the "area" route or query value, and only the dotted
            // branch uses it.
            List<secModule> itemsToUpdate = GetBy(query, null, null, null, null, null, contextRequest, ids);
            var moduleInstance = Cache.Caching.SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));


            foreach (secModule item in itemsToUpdate)
            {
                Guid? guid;
                guid = null;
                // An empty relationValue leaves guid null, which the plain branch treats as
                // clearing the relation.
                if (!string.IsNullOrEmpty(relationValue))
                {
                    guid = Guid.Parse(relationValue);
                }
                // A relation with a dot has the form "A.B|C": a new element of collection A's item
                // type is created with B set to this row's key and C set to relationValue. That
                // form must include the "|" part, and relationValue must be a GUID string, since
                // it is parsed directly.
                if (relation.Contains("."))
                {
                    //
                    //  Low levels with a explicit primary key defined in metadata
                    //

                    var relationFull = relation.Split(char.Parse("|"));

                    var relationProp = relationFull[0].Split(char.Parse("."));
                    var relationPropFirst = relationProp[0];
                    var relationPropSecond  = relationProp[1];
                    var relationPropSecondValue = relationFull[1];
                    
                    // Element type of the collection property; it needs an EntityInfoAttribute and
                    // both named properties, or the row is skipped without a message.
                    var typeInstance = Entities.Utils.GetTypeFromList(item.GetType().GetProperty(relationPropFirst));
                    var instance = Activator.CreateInstance(typeInstance);
                    var pinstance = instance.GetType().GetProperty(relationPropSecond);
                    SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute entityAttr = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(typeInstance);

                    var pinstancesp = instance.GetType().GetProperty(relationPropSecondValue);
                    if (pinstance != null && entityAttr != null && pinstancesp != null)
                    {
                        var entityAttrKey = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                        // The row's own key property name comes from its EntityInfoAttribute.
                        var keyValue = item.GetType().GetProperty(entityAttrKey.PropertyKeyName).GetValue(item);
                        if (keyValue != null)
                        {
                            pinstance.SetValue(instance, keyValue); 
                        }
                        pinstancesp.SetValue(instance, Guid.Parse(relationValue)); 
                        //
                        //  Create the entity in the correct platorm
                        //
                        var entityName = instance.GetType().GetField("EntityName").GetValue(null);
                        var entitySetname = instance.GetType().GetField("EntitySetName").GetValue(null);
                        // The new element is stored through the integration layer using the static
                        // EntityName and EntitySetName fields of its type, under the namespace of
                        // the module from the route.
                        SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetname.ToString(), moduleInstance.ModuleNamespace, instance, contextRequest);
                    }
                }
                else
                { 
                    // Plain form: relation names a navigation property whose type carries
                    // EntityInfoAttribute; a new instance of that type with only its key set
                    // replaces the navigation, or null clears it, and Update writes the row.
                    var prop = item.GetType().GetProperty(relation);

                    SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute entityAttr = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(prop.PropertyType);

                    if (entityAttr != null)
                    {
                        object instance = Activator.CreateInstance(prop.PropertyType);
                        if (guid.HasValue)
                        {
                            prop.PropertyType.GetProperty(entityAttr.PropertyKeyName).SetValue(instance, guid);

                            item.GetType().GetProperty(relation).SetValue(item, instance);
                        }
                        else
                        {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }


                        // Each row goes through Update with its hooks, one save per row.
                        Update(item, contextRequest);
                    }
                }
               

            }
            
            

        }
        /// <summary>
        /// Actions before getting through a listview
        /// </summary>
        /// <param name="sender">the object to be sent in the event</param>
        /// <param name="e">the arguments of the event</param>
        private void OnCountingGetting(object sender, BusinessRulesEventArgs<secModule> e)
        {
            // Only a request with FreeText changes the filter: the base free-text condition is
            // removed and replaced by a search on Name alone. FreeText acme"x appends
            // Name.Contains("acme\"x"). e.Filter must be set whenever FreeText is.
            if (e.ContextRequest != null)
            {
                if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
                {
                    e.Filter.RemoveFreeTextFilter();
                    e.Filter.AppendFilter("Name.Contains(\"" + EscapeFilterText(e.ContextRequest.FreeText) + "\")");
                }
            }
        }

        /// <summary>
        /// Escapes a text to be placed inside a string literal of a filter expression
        /// </summary>
        /// <param name="value">the text to escape</param>
        /// <returns>the escaped text</returns>
        private static string EscapeFilterText(string value)
        {
            // Null passes through as null.
            if (value == null)
                return null;
            // Backslashes are doubled before quotes are escaped, and the order matters. For a\"b
            // the first step gives a\\"b and the second a\\\"b, read back as a literal backslash
            // and a literal quote. Done the other way round, the backslash added before the quote
            // would itself be doubled and the quote would end the literal.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Get modules of current user from their roles 
        /// </summary>
        /// <returns>list of secModule</returns>
        public List<secModule> GetModulesFromCurrentUser()
        {
            List<secModule> modules = new List<secModule>();
            // A super-admin gets every module through GetBy(""), which adds no filter, user or
            // company.
            if (Context.CurrentContext.IsSuperAdmin())
                modules = GetBy("");
            else
            {
                // Roles come only from the current user's memberships in the current company.
                List<secRole> userRolesOfApp = secRolesBR.Instance.GetBy(p => p.secUserCompanies.Any(x => x.secUser.GuidUser == Context.CurrentContext.User.GuidUser && x.secCompany.GuidCompany == Context.CurrentContext.Company.GuidCompany));

                // Read permissions of all the user's roles are gathered into one list before
                // deduplication.
                List<secRoleModulePermission> userobpsReadOfApp = new List<secRoleModulePermission>();
                foreach (var role in userRolesOfApp) {
                    // Only permissions with key "r" that are explicitly allowed are gathered.
                    List<secRoleModulePermission> userobpReadOfApp = secRoleModulePermissionsBR.Instance.GetBy(p => p.secPermission.PermissionKey == "r" && p.IsAllowed == true && p.secRole.GuidRole == role.GuidRole);
                    // Only non-empty results are appended.
                    if(userobpReadOfApp.Count>0)
                        userobpsReadOfApp.AddRange(userobpReadOfApp);
                }

                // Modules are added in role-then-permission order and only the first permission
                // for a module adds it, so two roles both granting read on the same module yield
                // it once. The module object added is the one attached to the permission record.
                foreach (var rmp in userobpsReadOfApp)
                {
                    if (!modules.Exists(p => p.GuidModule == rmp.GuidModule))
                        modules.Add(rmp.secModule);
                }
            }

            // Empty when the user has no roles in the current company or none grants read.
            return modules;
        }

        #region Delete
        /// <summary>
        /// Removes the modules selected by query and ids together with the rows that depend on
        /// them, inside a process tracked by the current context.
        /// </summary>
        public void DeleteModule(string query, Guid[] guids, ContextRequest contextRequest)
        {
            // The process starts before the try, so a missing CurrentContext fails outright rather
            // than being reported through the process.
            var process =  contextRequest.CurrentContext.StartProcess("Eliminando app", "delete-module");
            try
            {
                // The ids are wrapped in an object array, the same shape the long GetBy overload
                // produces from a Guid array; the request's CustomQuery must already exist.
                contextRequest.CustomQuery.ExtraParams = new object[] { guids };
                // Every helper here is created with security prevented, so lookups are not limited
                // by user or company.
                var secModulesBR = new secModulesBR(true);
                var secSettingsBR = new secSettingsBR(true);
                var secModuleSettingsBR = new secModuleSettingsBR(true);
                var secModuleObjectPermissionsBR = new secModuleObjectPermissionsBR(true);
                var secFeatureConceptsBR = new secFeatureConceptsBR(true);
                var secCompAppFeaturesBR = new secCompAppFeaturesBR(true);
                var secCompAppHistoriesBR = new secCompAppHistoriesBR(true);
                var secCompAppBizObjectsBR = new secCompAppBizObjectsBR(true);
                var secCompanyModulesBR = new secCompanyModulesBR(true);
                var secInvoiceDetailsBR = new secInvoiceDetailsBR(true);
                var secInvoicesBR = new secInvoicesBR(true);
                var secUserCompaniesBR = new secUserCompaniesBR(true);

                // Modules selected by the query and ids; each is handled in turn.
                var items = secModulesBR.GetBy(query, contextRequest);
                foreach (var item in items)
                {

                    // Only modules flagged IsTest are removed; others are skipped without a
                    // message.
                    if (item.IsTest == true)
                    {
                        #region Delete Module settings

                        // Dependent rows are deleted before the rows they point at: settings,
                        // permissions and features first, histories and object types before the
                        // company modules, invoice details before invoices, descriptions and
                        // properties before business objects, and the module last. Each step reads
                        // with the shared request and deletes only when rows were found.
                        var secSettings = secSettingsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secSettings.Count > 0)
                        {
                            secSettingsBR.DeleteBulk(secSettings, contextRequest);
                        }

                        #endregion

                        #region Delete Module settings

                        var secModuleSettings = secModuleSettingsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secModuleSettings.Count > 0)
                        {
                            secModuleSettingsBR.DeleteBulk(secModuleSettings, contextRequest);
                        }

                        #endregion

                        #region Delete Module object permission

                        var secModuleObjectPermissions = secModuleObjectPermissionsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secModuleObjectPermissions.Count > 0)
                        {
                            secModuleObjectPermissionsBR.DeleteBulk(secModuleObjectPermissions, contextRequest);
                        }

                        #endregion
                        #region Delete Permission
                        #region Delete concepts caracteristicas tecnicas
                        var featureConcepts = secFeatureConceptsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (featureConcepts.Count > 0)
                        {
                            secFeatureConceptsBR.DeleteBulk(featureConcepts, contextRequest);
                        }
                        #endregion

                        #region Delete concepts de version
                        var secCompAppFeatures = secCompAppFeaturesBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secCompAppFeatures.Count > 0)
                        {
                            secCompAppFeaturesBR.DeleteBulk(secCompAppFeatures, contextRequest);
                        }
                        #endregion

                        #region Delete version history
                        // Histories are found through their company module, so they go before the
                        // company modules deleted below.
                        var secCompAppHistories = secCompAppHistoriesBR.GetBy(p => p.secCompanyModule.secModule.GuidModule == item.GuidModule, contextRequest);
                        if (secCompAppHistories.Count > 0)
                        {
                            secCompAppHistoriesBR.DeleteBulk(secCompAppHistories, contextRequest);
                        }
                        #endregion

                        #region Delete tipos de entidad de la aplicación
                        var secCompAppBizObjects = secCompAppBizObjectsBR.GetBy(p => p.secCompanyModule.GuidModule == item.GuidModule, contextRequest);
                        if (secCompAppBizObjects.Count > 0)
                        {
                            secCompAppBizObjectsBR.DeleteBulk(secCompAppBizObjects, contextRequest);
                        }
                        #endregion
                        #region Delete activacion de la aplicación para la empresa
                        var secCompanyModules = secCompanyModulesBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secCompanyModules.Count > 0)
                        {
                            secCompanyModulesBR.DeleteBulk(secCompanyModules, contextRequest);
                        }
                        #endregion

                        #region Delete secInvoiceDetails de la aplicación

                        // Invoice details are reached through their invoice and removed before the
                        // invoices themselves.
                        var secInvoiceDetails = secInvoiceDetailsBR.GetBy(p => p.secInvoice.secModule.GuidModule == item.GuidModule, contextRequest);
                        if (secInvoiceDetails.Count > 0)
                        {
                            secInvoiceDetailsBR.DeleteBulk(secInvoiceDetails, contextRequest);
                        }

                        #endregion
                        #region Delete secInvoicesh

                        var secInvoices = secInvoicesBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secInvoices.Count > 0)
                        {
                            secInvoicesBR.DeleteBulk(secInvoices, contextRequest);
                        }
                        #endregion
                        #region Delete secUserCompanies

                        var secUserCompanies = secUserCompaniesBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secUserCompanies.Count > 0)
                        {
                            secUserCompaniesBR.DeleteBulk(secUserCompanies, contextRequest);
                        }
                        #endregion

                        #region Delete role perimission
                        var secRoleModulePermissionsBR = new secRoleModulePermissionsBR(true);
                        var secRoleModulePermissions = secRoleModulePermissionsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secRoleModulePermissions.Count > 0)
                        {
                            secRoleModulePermissionsBR.DeleteBulk(secRoleModulePermissions, contextRequest);
                        }
                        #endregion
                        #region Delete role biz object perimission
                        var secRoleModuleObjectPermissionsBR = new secRoleModuleObjectPermissionsBR(true);
                        var secRoleModuleObjectPermissions = secRoleModuleObjectPermissionsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secRoleModuleObjectPermissions.Count > 0)
                        {
                            secRoleModuleObjectPermissionsBR.DeleteBulk(secRoleModuleObjectPermissions, contextRequest);
                        }
                        #endregion

                        #region Delete secAudits
                        var secAuditsBR = new secAuditsBR(true);
                        // Audits, descriptions and properties are found through their business
                        // object's module, so they go before the business objects.
                        var secAudits = secAuditsBR.GetBy(p => p.secBusinessObject.GuidModule == item.GuidModule, contextRequest);
                        if (secAudits.Count > 0)
                        {
                            secAuditsBR.DeleteBulk(secAudits, contextRequest);
                        }
                        #endregion
                        #region Delete secEventLogs
                        var secEventLogsBR = new secEventLogsBR(true);
                        var secEventLogs = secEventLogsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secEventLogs.Count > 0)
                        {
                            secEventLogsBR.DeleteBulk(secEventLogs, contextRequest);
                        }
                        #endregion
                        #region Delete secBizObjProperty
                        var secBizPropertyDescriptionsBR = new secBizPropertyDescriptionsBR(true);
                        var secBizPropertyDescriptions = secBizPropertyDescriptionsBR.GetBy(p => p.secBusinessObject.GuidModule== item.GuidModule, contextRequest);
                        if (secBizPropertyDescriptions.Count > 0)
                        {
                            secBizPropertyDescriptionsBR.DeleteBulk(secBizPropertyDescriptions, contextRequest);
                        }
                        #endregion
                        #region Delete secBizObjProperty
                        var secBizObjPropertiesBR = new secBizObjPropertiesBR(true);
                        var secBizObjProperties = secBizObjPropertiesBR.GetBy(p => p.secBusinessObject.GuidModule == item.GuidModule, contextRequest);
                        if (secBizObjProperties.Count > 0)
                        {
                            secBizObjPropertiesBR.DeleteBulk(secBizObjProperties, contextRequest);
                        }
                        #endregion
                        #region Delete secBusinessObjects
                        var secBusinessObjectsBR = new secBusinessObjectsBR(true);
                        var secBusinessObjects = secBusinessObjectsBR.GetBy(p => p.GuidModule == item.GuidModule, contextRequest);
                        if (secBusinessObjects.Count > 0)
                        {
                            secBusinessObjectsBR.DeleteBulk(secBusinessObjects, contextRequest);
                        }
                        #endregion
                        #endregion
                        #region Delete module
                        // The module goes through the list-based Delete, which logs a failure
                        // instead of throwing, so a module row that cannot be removed does not
                        // change the Ok result.
                        secModulesBR.Delete(item, contextRequest);
                        #endregion

                    }
                }

                // Any exception above is caught and recorded on the process as Error; deletions
                // already made stay, and the caller gets no exception.
                contextRequest.CurrentContext.FinishProcess(process, MessageResultTypes.Ok);
            }
            catch (Exception ex)
            {
                contextRequest.CurrentContext.FinishProcess(process, MessageResultTypes.Error, ex);
            }
        }
        #endregion

        /// <summary>
        /// Obtenemos los módulos del usuario consultando a los roles
        /// </summary>
        /// <param name="secUser"></param>
        /// <param name="company"></param>
        /// <returns></returns>
        public List<secModule> GetModulesOfUser(secUser secUser, secCompany company)
        {
            List<secModule> listModules = new List<secModule>();


            // Roles held by the given user in the given company.
            List<secRole> userRolesOfApp = secRolesBR.Instance.GetBy(p => p.secUserCompanies.Any(x => x.secUser.GuidUser == secUser.GuidUser && x.secCompany.GuidCompany == company.GuidCompany));



            foreach (var role in userRolesOfApp)
            {
                // Every permission of each role is read and filtered in memory: only permission
                // key "r" with IsAllowed true adds the permission's module, once per module key.
                // There is no super-admin shortcut here, unlike GetModulesFromCurrentUser.
                foreach (var rmp in secRoleModulePermissionsBR.Instance.GetBy(p => p.secRole.GuidRole == role.GuidRole))
                {
                    if (rmp.secPermission.PermissionKey == "r")
                    {
                        if (rmp.IsAllowed == true)
                        {
                            if (listModules.Find(p => p.GuidModule == rmp.secModule.GuidModule) == null)
                                listModules.Add(rmp.secModule);
                        }
                    }
                }
            }





            return listModules; 
        }

        /// <summary>
        /// Gets the modules of company in order to user
        /// </summary>
        /// <returns></returns>
        public List<secModule> GetModulesOfCompanyUser(secCompany secCompany, ContextRequest context)
        {
            // A missing request user is filled from the ambient context when one exists; if
            // neither supplies a user, reading GuidUser throws NullReferenceException.
            if (context.User == null && SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
                context.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            Guid guidUserCurrent = context.User.GuidUser;

            List<secModule> modules = new List<secModule>();

            Expression<Func<secUserCompany, bool>> regDefault = PredicateBuilder.False<secUserCompany>();
                
            // Collects the distinct modules that have any membership row in the company.
            foreach (secUserCompany companyRoleUser in secUserCompaniesBR.Instance.GetBy(p => p.secCompany.GuidCompany == secCompany.GuidCompany && p.secModule != null))
            {
                if(!modules.Exists(p => p.GuidModule == companyRoleUser.secModule.GuidModule))
                    modules.Add(companyRoleUser.secModule);
            }


            // A super-admin gets those plus the first module whose ModuleKey matches one of the
            // two core keys, with no role check and no duplicate check.
            if(context.CurrentContext.IsSuperAdmin())
            {
                //  En el caso de que sea supoer administrador siempre añadimos el core
                secModule moduleCore = null;
                moduleCore = secModulesBR.Instance.GetBy(p => p.ModuleKey == "SOLLAVOCoreSecurity" || p.ModuleKey == "VelvoBexFrameworkSecurity").FirstOrDefault();
                modules.Add(moduleCore);
            }
            else
            {
                //  Si es una empresa personalizada y los usuarios empresa está desactivado no funciona
                //  cargamos el nuevo objetos
                if(secCompany.secUser == null)
                {
                    // The company's owner user may not be loaded on the object passed in, so the
                    // company is reread with security prevented; if the reread finds nothing the
                    // original object is kept.
                    var newsecCompany = new secCompaniesBR(true).GetBy(p => p.GuidCompany == secCompany.GuidCompany).FirstOrDefault();
                    if (newsecCompany != null)
                        secCompany = newsecCompany;

                    if(secCompany.secUser != null)
                    {
                        // The owner of the company gets every collected module without the role
                        // check below.
                        if (secCompany.secUser.GuidUser == guidUserCurrent)
                        {
                            //  Si el usuario actual es el la empresa y la empresa está desactivado tiene permiso sin comprobación
                            return modules;
                        }
                    }
                }
                
                //  NEW  se comprueba si tiene acceso a la empresa
                foreach (var module in modules)
                {
                    // Builds an OR of one condition per module, starting from
                    // PredicateBuilder.False so an empty module list matches nothing. Each lambda
                    // captures its own module, because a foreach variable is fresh per iteration.
                    regDefault = PredicateBuilder.Or(regDefault, (p) => p.secModule.GuidModule == module.GuidModule && p.secCompany.GuidCompany == secCompany.GuidCompany && p.secRole != null);
                }
                // Membership rows that give a role in this company for one of the modules.
                List<secUserCompany> listmembershipsdefaults = secUserCompaniesBR.Instance.GetBy(regDefault);

                //  Quitar aplicaciones de usuario.s
                List<secModule> listModulesUser = new List<secModule>();
                // Modules without such a row are removed: with modules A and B and only A having a
                // role membership, the result is A. Removal happens after the scan so the list is
                // not changed while it is enumerated.
                foreach (var module in modules)
                {
                    if (!listmembershipsdefaults.Exists(p => p.secModule.GuidModule == module.GuidModule))
                    {
                        listModulesUser.Add(module);
                    }

                }
                foreach (var moduleToRemove in listModulesUser)
                {
                    modules.Remove(moduleToRemove);
                }
               
              
            }




            return modules;
        }

        #region Import

        /// <summary>
        /// Runs each selected module's permission setup inside a tracked process; the request needs
        /// CurrentContext and CustomQuery.
        /// </summary>
        public void ImportModuleUpdates(string query, Guid[] guids, ContextRequest contextRequest)
        {
            var process =  contextRequest.CurrentContext.StartProcess("inject-permissions","Inyectando permisos");
            try
            {
                contextRequest.CustomQuery.ExtraParams = new object[] { guids };
                var items = secModulesBR.Instance.GetBy(query, contextRequest);
                foreach (var item in items)
                {
                    // The assembly path is ApplicationPath + "/bin/" + module namespace +
                    // ".Web.Mvc.dll"; a missing file, a missing SecuritySettings type or a missing
                    // public static PermissionsInitialization method throws, which ends the loop
                    // and marks the process as Error.
                    var assembly = Assembly.LoadFrom(contextRequest.CurrentContext.ApplicationPath + "/bin/" + item.ModuleNamespace + ".Web.Mvc.dll");

                    Type t = assembly.GetType(item.ModuleNamespace + ".Web.Mvc.SecuritySettings");

                    // Get the method information using the method info class
                    MethodInfo mi = t.GetMethod("PermissionsInitialization", BindingFlags.Static | BindingFlags.Public);

                    // Invoke the method without parameters
                    mi.Invoke(null, null);
                }
                // Ok is recorded only after every module ran its initialization.
                contextRequest.CurrentContext.FinishProcess(process, MessageResultTypes.Ok);
            }
            catch (Exception ex)
            {
                contextRequest.CurrentContext.FinishProcess(process, MessageResultTypes.Error,ex);
            }
        }

        private  bool IsRelationProperty(PropertyInfo property, Type typeObj)
        {
            // Reports whether a resource key names a relation on typeObj. It defaults to true,
            // which also covers a null type and a key with no matching property; the name match
            // ignores case.
            bool val = true;
            if (typeObj != null)
            {
                PropertyInfo clrProp = typeObj.GetProperties().FirstOrDefault(p => p.Name.ToUpper() == property.Name.ToUpper());

                if (clrProp != null)
                {
                    Type propType = clrProp.PropertyType;

                    // Nullable<T> is unwrapped, so int? is judged as Int32.
                    if (propType.IsGenericType && propType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        propType = propType.GetGenericArguments()[0];
                    }
                    // Only the listed simple type names count as non-relations; any other type,
                    // such as a navigation or a collection (List`1), is treated as a relation. A
                    // DateTime? property gives false, a secRole property gives true.
                    switch (propType.Name)
                    {
                        case "Integer":
                        case "String":
                        case "Int32":

                        case "DateTime":
                        case "Guid":
                        case "Boolean":
                        case "Float":
                        case "Single":
                        case "Decimal":
                        case "Byte":
                        case "Binary":
                            val = false;
                            break;
                        default:
                            val = true;
                            break;
                    }
                }
            }
            return val;
        }

        private  bool IsPropertyForMigrate(PropertyInfo property)
        {
            bool val = true;
            // Filters out resource keys that are UI helpers rather than fields: names ending in
            // ADD_NEW, ADDED, DETAILS, LIST or EDIT, names starting with VAL_, the ResourceManager
            // and Culture members of a typed resource class, and exact upper-case audit and
            // bookkeeping names. Comparisons are case-sensitive, so "NAME_LIST" and "VAL_REQUIRED"
            // are dropped while "CreatedDate" is kept, because only "CREATEDDATE" matches.
            if (property.Name.EndsWith("ADD_NEW") ||
                property.Name.EndsWith("ADDED") ||
                property.Name.EndsWith("DETAILS") ||
                property.Name.EndsWith("LIST") ||
                property.Name.EndsWith("EDIT")  ||
                property.Name.Equals("ResourceManager") ||
                property.Name.Equals("Culture") ||
                property.Name.Equals("CREATEDDATE") ||
                property.Name.Equals("UPDATEDDATE") ||
                property.Name.Equals("CREATEDBY") ||
                property.Name.Equals("UPDATEDBY") ||
                property.Name.Equals("REQUIRED_FIELD") ||
                property.Name.Equals("ISDELETED") ||
                property.Name.Equals("GUIDCOMPANY") ||
                property.Name.StartsWith("VAL_"))
            {
                val = false;
            }


            return val;
        }
        /// <summary>
        /// Import resouces from assembly
        /// </summary>
        public  void ImportModuleResurces(string query, Guid[] guids, ContextRequest contextRequest)
        {
            // For each selected module, reads the typed resource classes of its Web.Mvc assembly
            // and syncs business objects, properties and their per-language descriptions with the
            // resource text.
            var process = contextRequest.CurrentContext.StartProcess("import-resources", "Importando recursos");
            try
            {
                contextRequest.CustomQuery.ExtraParams = new object[] { guids };
                var items = Instance.GetBy(query, contextRequest);
                foreach (var module in items)
                {
                    var assembly = Assembly.LoadFrom(contextRequest.CurrentContext.ApplicationPath + "/bin/" + module.ModuleNamespace + ".Web.Mvc.dll");

                    var t = assembly.GetType(module.ModuleNamespace + ".Web.Mvc.SecuritySettings");
                    Assembly oAssem = System.Reflection.Assembly.LoadFrom(contextRequest.CurrentContext.ApplicationPath + "/bin/" + module.ModuleNamespace + ".Web.Mvc.dll");

                    // Manifest resource names of the compiled resource files, each normally ending
                    // in ".resources".
                    var resources = oAssem.GetManifestResourceNames();

                    // Existing properties, descriptions and business objects of the module are
                    // loaded once; new descriptions are added to the in-memory list so later
                    // lookups see them.
                    var businessObjectsModule = secBizObjPropertiesBR.Instance.GetBy(p => p.secBusinessObject.secModule.GuidModule == module.GuidModule, contextRequest);
                    var businessObjectPropertyDescriptionsModule = secBizPropertyDescriptionsBR.Instance.GetBy(p => p.secBusinessObject.secModule.GuidModule == module.GuidModule, contextRequest, i => i.secBusinessObject.secModule );
                    var businessObjectsModule1 = secBusinessObjectsBR.Instance.GetBy(p => p.secModule.GuidModule == module.GuidModule, contextRequest);


                    foreach (var resource in resources)
                    {

                        var resToType = resource;
                        if (resToType.EndsWith(".resources"))
                        {
                            // Stripping the suffix gives the typed resource class name:
                            // "X.Web.Mvc.Resources.OrderResources.resources" becomes
                            // "X.Web.Mvc.Resources.OrderResources"; names without such a class in
                            // the assembly are skipped.
                            resToType = resToType.Remove(resToType.Length - ".resources".Length, ".resources".Length);
                        }
                    

                        var resType = oAssem.GetType(resToType);
                        
                        if (resType != null)
                        {
                            // The business-object key is the last segment minus a trailing
                            // "Resources": the example above yields "Order", and a class named
                            // "Order" yields "Order" as well.
                            var entityName = resToType.Split(char.Parse(".")).Last();
                            if (entityName.EndsWith("Resources"))
                            {
                                entityName = entityName.Remove(entityName.Length - "Resources".Length, "Resources".Length);
                            }
                            else
                            {
                                entityName = resToType.Split(char.Parse(".")).Last();
                            }

                            // A module business object with that key is reused; otherwise one is
                            // created with the resource type name as TypeId.
                            var businessObject = businessObjectsModule1.Where(p => p.BusinessObjectKey == entityName).FirstOrDefault();
                            if (businessObject == null)
                            {
                                //  Create new business
                                businessObject = new secBusinessObject();

                                businessObject.BusinessObjectKey = entityName;
                                businessObject.EntitySetName = null;
                                businessObject.secModule = module;
                                businessObject.TypeId = resToType;
                                businessObject = secBusinessObjectsBR.Instance.Create(businessObject,contextRequest);
                        }

                            // Import conceptos
                            var rm = new System.Resources.ResourceManager(resToType, oAssem);
                            Type tResource = null;
                            bool isSpecialResource = false;
                            if (businessObject.BusinessObjectKey != null)
                            {
                                 // First looks for the domain class in the module's
                                 // BusinessObjects assembly.
                                 tResource = System.Reflection.Assembly.LoadFrom(contextRequest.CurrentContext.ApplicationPath + "bin\\" + module.ModuleNamespace + ".BusinessObjects.dll").GetType(module.ModuleNamespace + ".BusinessObjects." + businessObject.BusinessObjectKey);
                            }

                            // Without a domain class the resource is treated as special: the type
                            // is looked up among the Web.Mvc resource classes, with and without
                            // the "Resources" suffix, and the relation check is skipped for its
                            // keys.
                            if (tResource == null)
                            {
                                isSpecialResource = true;
                                tResource = oAssem.GetType(module.ModuleNamespace + ".Web.Mvc.Resources." + businessObject.BusinessObjectKey);
                                if (tResource == null)
                                {
                                    tResource = oAssem.GetType(module.ModuleNamespace + ".Web.Mvc.Resources." + businessObject.BusinessObjectKey + "Resources");
                                }
                            }

                            // GetProperties returns the public static members of the resource
                            // class, one per string key, plus ResourceManager and Culture, which
                            // IsPropertyForMigrate drops.
                            PropertyInfo[] props = resType.GetProperties();
                            foreach (PropertyInfo prop in props)
                            {

                                secBizObjProperty businessObjectProperty = null;

                                if (prop.Name == "ENTITY_PLURAL" || prop.Name == "ENTITY_SINGLE")
                                {

                                    // module.Langs is a comma-separated culture list split without
                                    // trimming; each entry must be a culture name CultureInfo
                                    // accepts.
                                    foreach (var lang in module.Langs.Split(char.Parse(","),StringSplitOptions.None))
                                    {
                                        // The entity-level description of a culture is the one
                                        // with no property attached; more than one is logged and
                                        // the first is used.
                                        var descripcionConceptos = businessObjectPropertyDescriptionsModule.Where(p => p.secBusinessObject.GuidBusinessObject == businessObject.GuidBusinessObject && p.secBizObjProperty == null && p.UICulture == lang);
                                        if(descripcionConceptos.Count() > 1)
                                        {
                                            EventLog.Error(string.Format("Existe más de una descripción {0} de un objeto de negocio {1}",descripcionConceptos.First().Name,businessObject.Name), contextRequest);
                                        }
                                        secBizPropertyDescription descripcion = descripcionConceptos.FirstOrDefault();
                                        System.Globalization.CultureInfo langInfo = new System.Globalization.CultureInfo(lang);
                                        string valorDescripcion = rm.GetString(prop.Name, langInfo);
                                        // A missing description is created with the text in
                                        // PluralName or Name and added to the cached list, so the
                                        // other of the two keys finds it: if ENTITY_PLURAL comes
                                        // first it creates the row, and ENTITY_SINGLE for the same
                                        // culture then updates that row.
                                        if (descripcion == null)
                                        {
                                            //CREAR OBJETO DESCRIPCION
                                            descripcion = new secBizPropertyDescription();
                                            descripcion.secBusinessObject = businessObject;
                                            if(prop.Name == "ENTITY_PLURAL")
                                            {
                                                descripcion.PluralName = valorDescripcion;
                                            }
                                            else
                                            {
                                                descripcion.Name = valorDescripcion;
                                            }
                                            
                                            descripcion.UICulture =lang;
                                            descripcion = secBizPropertyDescriptionsBR.Instance.Create(descripcion,contextRequest);
                                            businessObjectPropertyDescriptionsModule.Add(descripcion);
                                        }
                                        else
                                        {
                                            descripcion.Name =  valorDescripcion;
                                            descripcion.UICulture = lang;
                                            descripcion = secBizPropertyDescriptionsBR.Instance.Update(descripcion, contextRequest);
                                            // The cached copy is kept in step with the stored
                                            // text.
                                            var conpPropDes = businessObjectPropertyDescriptionsModule.Find(p => p.GuidBizPropertyDescription == descripcion.GuidBizPropertyDescription);
                                            conpPropDes.Name = valorDescripcion;
                                        }
                                    }
                                }
                                else
                                {
                                    bool isRelationProperty = false;

                                        // Must to check for system field 
                                        //      Conventional: the same name without UI prefix
                                        //      Conventional: UI prefix for only UI fields, not domain fields like 'AreaM2'
                                        if(!isSpecialResource)

                                            isRelationProperty = IsRelationProperty(prop, tResource);

                                    // Keys that are UI helpers, or that name a relation on the
                                    // domain class, are not imported as properties.
                                    if (IsPropertyForMigrate(prop) && !isRelationProperty)
                                    {
                                        if (prop.Name != null && businessObject != null)
                                        {
                                            try
                                            {
                                                

                                                // Matches an existing property of this business
                                                // object by name, ignoring case.
                                                businessObjectProperty = businessObjectsModule.FirstOrDefault(p => p.secBusinessObject != null && p.secBusinessObject.GuidBusinessObject == businessObject.GuidBusinessObject && (p.Name != null && p.Name.ToUpper() == prop.Name.ToUpper()));
                                               
                                            }
                                            catch (Exception)
                                            {
                                                throw;
                                            }
                                            if (businessObjectProperty == null)
                                            {
                                                // crear propiedad 
                                                businessObjectProperty = new secBizObjProperty();
                                                try
                                                {
                                                    //  Propiedades de clase completas, no propias del framework/componente.
                                                    var property = tResource.GetProperties().FirstOrDefault(p => p.Name.ToUpper() == prop.Name.ToUpper());
                                                    //
                                                    //  Conventional: names in strict case
                                                    // los campo del componente no de la entidad se dejacon el nombre original
                                                    if(property != null)
                                                        businessObjectProperty.Name = property.Name;

                                                }
                                                catch (Exception)
                                                {
                                                    throw;
                                                }
                                                businessObjectProperty.secBusinessObject = businessObject;
                                                businessObjectProperty = secBizObjPropertiesBR.Instance.Create(businessObjectProperty,contextRequest);
                                            }
                                            if (businessObjectProperty != null)
                                            {
                                                // One description per culture, created when missing
                                                // and updated only when the resource text changed,
                                                // so a repeated import of unchanged text writes
                                                // nothing.
                                                foreach (var lang in module.Langs.Split(char.Parse(","), StringSplitOptions.None))
                                                {
                                                    System.Globalization.CultureInfo langInfo = new System.Globalization.CultureInfo(lang);
                                                    string valorDescripcion = rm.GetString(prop.Name, langInfo);


                                                    // Property-level descriptions are matched by
                                                    // business object, property and culture; duplicates
                                                    // are logged and the first is used.
                                                    var descripconesDesProp = businessObjectPropertyDescriptionsModule.Where(p => p.secBusinessObject != null && p.secBusinessObject.GuidBusinessObject == businessObject.GuidBusinessObject && p.secBizObjProperty != null && p.secBizObjProperty.GuidBizObjProperty == businessObjectProperty.GuidBizObjProperty && p.UICulture == lang);
                                                    if (descripconesDesProp.Count() > 1)
                                                    {
                                                        EventLog.Error(string.Format("Existe más de una descripción {0}  de propiedad {1} de un objeto de negocio {2}", descripconesDesProp.First().Name,businessObjectProperty.Name,businessObject.Name), contextRequest);
                                                    }
                                                    secBizPropertyDescription descripcionProp = descripconesDesProp.FirstOrDefault();
                                                    if (descripcionProp == null)
                                                    {
                                                        //CREAR OBJETO DESCRIPCION
                                                        descripcionProp = new secBizPropertyDescription();
                                                        descripcionProp.secBusinessObject = businessObject;
                                                        descripcionProp.secBizObjProperty = businessObjectProperty;
                                                        descripcionProp.Name = valorDescripcion;
                                                        descripcionProp.UICulture = lang;
                                                        descripcionProp = secBizPropertyDescriptionsBR.Instance.Create(descripcionProp, contextRequest);
                                                        businessObjectPropertyDescriptionsModule.Add(descripcionProp);
                                                    }
                                                    else
                                                    {
                                                        if (descripcionProp.Name != valorDescripcion)
                                                        {
                                                            descripcionProp.Name = valorDescripcion;
                                                            descripcionProp = secBizPropertyDescriptionsBR.Instance.Update(descripcionProp, contextRequest);
                                                        }
                                                        
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            var desc = new StringBuilder();
                                            if (prop.Name == null)
                                            {
                                                desc.Append("Propiedad " + prop.ToString());
                                            }
                                            if (businessObject == null)
                                            {
                                                desc.Append("businesObj of " + resToType);
                                            }


                                            SOLLAVO.Core.My.EventLog.Error(desc.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Ok only after every module and resource is processed; an exception anywhere
                // records Error and stops the import, leaving rows written so far.
                contextRequest.CurrentContext.FinishProcess(process, MessageResultTypes.Ok);
            }
            catch (Exception ex)
            {
                contextRequest.CurrentContext.FinishProcess(process, MessageResultTypes.Error, ex);
            }
        }
        #endregion

        /// <summary>
        /// Modules where the given user has any membership not marked deleted, across all
        /// companies.
        /// </summary>
        public List<secModule> GetModulesOfUser(secUser secUser)
        {
            var secModulesBR = new secModulesBR(true);
            // Read with security prevented, so the ambient user and company play no part in the
            // result.
            return secModulesBR.GetBy(p => p.secUserCompanies.Any(x => (x.IsDeleted == null || x.IsDeleted == false) && x.GuidUser == secUser.GuidUser));
            
        }
        #endregion
    }
}
