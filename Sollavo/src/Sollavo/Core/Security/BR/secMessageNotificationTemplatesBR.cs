/*
 * Applies the business rules for secMessageNotificationTemplate records: reading them through
 * expression or string filters, creating, updating, soft and physical deletion, counting, and
 * seeding two global templates. Most read overloads only fill in a ContextRequest (paging, order,
 * filter text, and user and company from the ambient Context.CurrentContext), then call one of two
 * workers, the expression GetBy or the string GetBy. Those workers add the not-deleted filter and,
 * when the request names a company, a GuidCompany tenant filter before calling the base class. The
 * QueryBuild override decides which columns and navigation values are projected. Writes stamp
 * audit fields unless preventSecurityRestrictions is set. The static Instance and the EFContext
 * held in its context field are shared by every caller that goes through that property.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.My;
using LinqKit;
using System;
using System.Collections.Generic;
using System.Linq; 
using System.Linq.Expressions;
using System.Text;
using System.Data;

using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using Microsoft.Extensions.Primitives;
using System.Reflection;
using static SOLLAVO.Core.Cache.Caching;
using SOLLAVO.Core.Web;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Utilities;
using static Microsoft.EntityFrameworkCore.EF;
using EFCore.BulkExtensions;

namespace SOLLAVO.Core.Security.BR
{	
	/// <summary> 
	/// Business rules for the message notification body templates
	/// </summary>
	public class secMessageNotificationTemplatesBR : BRBase<secMessageNotificationTemplate>
    {
		#region "BR Events and pipeline process"

		#region Virtual methods

		/// <summary>
		/// All four virtual hooks are empty, so getting, counting, taking and summary operations
		/// add no rule of their own for this entity in this class.
		/// </summary>
		protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secMessageNotificationTemplate> e) {}
        protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secMessageNotificationTemplate> e) {}
        protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secMessageNotificationTemplate> e) {}
        protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secMessageNotificationTemplate> e) {}

        #endregion

        #endregion

		#region Constructors and instances
		/// <summary>
		/// Backing field for Instance: null until Instance is first read, then the single object
		/// that property hands out.
		/// </summary>
		private static secMessageNotificationTemplatesBR singlenton;

        /// <summary>
        /// Instance of BR for optimize the request. It uses One entity Framework instance and all the request use the same instance
        /// </summary>
        private EFContext context;

		/// <summary>
		/// Create a new Instance of the BR
		/// </summary>
		/// <returns></returns>
		public static secMessageNotificationTemplatesBR NewInstance()
		{
			// Unlike Instance, each call returns a separate object with its own EFContext and
			// default flags. Changing preventSecurityRestrictions or other settings on it
			// therefore does not affect the shared instance.
			return new secMessageNotificationTemplatesBR();
		}

		/// <summary>
		/// Created on first read and reused afterwards. The GetTemplateFor_* methods call through
		/// this property rather than through this, so their reads and writes use the shared
		/// object's flags.
		/// </summary>
		public static secMessageNotificationTemplatesBR Instance
		{
			get
			{
				if (singlenton == null)
					singlenton = new secMessageNotificationTemplatesBR();
				return singlenton;
			}
		}       

        /// <summary>
        /// Prevent to store the audit trail since this method is called from other codes, like EventLog
        /// </summary>
        public bool PreventAuditTrail { get; set; }
		 /// <summary>
        /// Initialization of the layer
        /// </summary>
        public secMessageNotificationTemplatesBR()
        {
			// AppNameKey and EntityKey identify this entity to the base class. The same two
			// strings are passed again, in the other order of arguments, to the base Create.
			AppNameKey = "SOLLAVOCoreSecurity";
			EntityKey = "secMessageNotificationTemplate";
            // This EFContext stays in the context field for the object's lifetime. The bulk insert
            // and update calls in CreateOrUpdateBulk run against it, while the other writers and
            // readers open their own EFContext per call.
            context = new EFContext();
        }

        /// <summary>
        /// Constructor for prevent security 
        /// </summary>
        /// <param name="preventSecurity"></param>
        public secMessageNotificationTemplatesBR(bool preventSecurity)
        {
			AppNameKey = "SOLLAVOCoreSecurity";
			EntityKey = "secMessageNotificationTemplate";
            // With preventSecurity true, the readers leave User and Company unset, so no tenant
            // filter is added. Create and the bulk writers also skip audit and company stamping,
            // and GetCount skips its company filter.
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }
		#endregion

		#region "Базовые методы"

		#region "Get"

		/// <summary>
        /// Get simple query 
        /// </summary>
        /// <returns></returns>
        public IQueryable<secMessageNotificationTemplate> Get()
        {
            // This is the only reader that returns a query that has not run yet. The EFContext it
            // opens is not disposed, because disposing it would make the query fail when the
            // caller later enumerates it. No soft-delete or company filter is applied here.
            EFContext context = new EFContext();
            {

                return context.secMessageNotificationTemplates.AsQueryable();

            }
        }

        /// <summary>
		/// Get all the elements of secMessageNotificationTemplate
		/// </summary>
		/// <returns>List of secMessageNotificationTemplates</returns>
		public List<secMessageNotificationTemplate> GetAll()
		{
			// p => true selects every row, but GetBy(predicate) still adds the not-deleted filter
			// and, with security on, the ambient company filter. So 'all' means every row visible
			// to the current user's company.
			return GetBy(p => true);
		}

		/// <summary>
        /// Get all the elements of secMessageNotificationTemplate
        /// </summary>
        /// <returns>List of secMessageNotificationTemplates</returns>
        public List<secMessageNotificationTemplate> GetAll(string includes)
        {
            // This path goes through GetBy(predicate, includes), which sets no User or Company.
            // Only soft-deleted rows are excluded, whatever the ambient company is.
            return GetBy(p => true, includes);
        }

		/// <summary>
        /// Get by primary key secMessageNotificationTemplate
        /// </summary>
        /// <returns>List of secMessageNotificationTemplates</returns>
        public secMessageNotificationTemplate GetByKey(Guid guidMessageTemplate)
        {
            // Uses loadIncludes = true, so the lookup goes through the includes path and skips the
            // user/company check done by GetBy(strWhere, contextRequest).
            return GetByKey(guidMessageTemplate, true);
        }

        /// <summary>
        /// Get by primary key secMessageNotificationTemplate
        /// </summary>
        /// <returns>List of secMessageNotificationTemplates</returns>
        public secMessageNotificationTemplate GetByKey(Guid guidMessageTemplate, bool loadIncludes)
        {
            var predicate = PredicateBuilder.True<secMessageNotificationTemplate>();
            // Builds a filter in the dynamic-expression syntax of the string readers, of the form
            // GuidMessageTemplate = Guid("<key>"). Guid.ToString() yields the hyphenated
            // 36-character form that this syntax parses.
            string queryString = "GuidMessageTemplate = Guid(\"" + guidMessageTemplate.ToString() + "\")";
           
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = queryString;
            // FirstOrDefault gives null when the key is absent or soft-deleted. With loadIncludes
            // false, it also gives null when the row belongs to a company other than the current
            // one.
            return GetBy(queryString, loadIncludes, contextRequest).FirstOrDefault();

        }
		/// <summary>
		/// Get all the elements of secMessageNotificationTemplate by some query
		/// </summary>
		/// <returns>List of secMessageNotificationTemplates</returns>
        public List<secMessageNotificationTemplate> GetBy(string strWhere, bool loadRelations, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Both branches end in GetBy(strWhere, contextRequest, "") with the same includes. The
            // false branch first passes through GetBy(strWhere, contextRequest), which fills User
            // and Company from the ambient context (or throws) and overwrites
            // FilterExpressionString with strWhere.
            if (!loadRelations) {
                return GetBy(strWhere, contextRequest);
            } else {
                return GetBy(strWhere, contextRequest,"");
            }
        }

        /// <summary>
        /// Same split as the overload above, but each call starts from a fresh ContextRequest. Only
        /// the false branch therefore picks up the ambient user and company and the tenant filter
        /// that follows from them.
        /// </summary>
        public List<secMessageNotificationTemplate> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations) {
                return GetBy(strWhere, new SOLLAVO.Core.My.ContextRequest());
            } else {
                return GetBy(strWhere, new SOLLAVO.Core.My.ContextRequest(), "");
            }

        }
        
       

        /// <summary>
        /// Get by pk with includes
        /// </summary>
        /// <param name="guidMessageTemplate"></param>
        /// <param name="includes">Childs tables to be opened in SQL: "Username|LastAccess"</param>
        /// <returns></returns>
        public secMessageNotificationTemplate GetByKey(Guid guidMessageTemplate, params Expression<Func<secMessageNotificationTemplate, object>>[] includes)
        {
            string key = "GuidMessageTemplate = Guid(\"" + guidMessageTemplate.ToString() + "\")";
            // Goes through GetBy(predicate, params includes), which puts the ambient User and
            // Company on the request unless security is prevented. A template owned by another
            // company therefore comes back as null.
            Expression<Func<secMessageNotificationTemplate, bool>> predicateKey = p => p.GuidMessageTemplate == guidMessageTemplate;

            return GetBy(predicateKey, includes).FirstOrDefault();
        }

        /// <summary>
        /// Get by pk by optimized way
        /// </summary>
        /// <param name="guidMessageTemplate"></param>
        /// <param name="includes">"Childs tables to be opened in SQL: "Username|LastAccess""</param>
        /// <returns></returns>
        public secMessageNotificationTemplate GetByKey(Guid guidMessageTemplate, string includes)
        {
            string key = "GuidMessageTemplate = Guid(\"" + guidMessageTemplate.ToString() + "\")";
            // String lookup with a fresh request carrying no User or Company, so only the
            // soft-delete clause is added. The includes string is passed through unchanged.
            return GetBy(key, includes).FirstOrDefault();
        }

        public secMessageNotificationTemplate GetByKey(Guid guidMessageTemplate, string usemode, string includes)
        {
            // Passing null as the context makes the next overload build a request marked IsByKey,
            // with this usemode and the key as its filter text.
            return GetByKey(guidMessageTemplate, usemode, null, includes);
        }

        public secMessageNotificationTemplate GetByKey(Guid guidMessageTemplate, string usemode, SOLLAVO.Core.My.ContextRequest context, string includes) {
            string key = "GuidMessageTemplate = Guid(\"" + guidMessageTemplate.ToString() + "\")";
            
            // A caller-supplied context keeps its own UseMode and FilterExpressionString; the
            // usemode argument is ignored in that case. That context must already carry a
            // CustomQuery, since IsByKey is set on it below without a null check.
            if (context == null) {
                context = new SOLLAVO.Core.My.ContextRequest();

                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true;
                context.CustomQuery.FilterExpressionString = key;
                context.UseMode = usemode;
            } 

            context.CustomQuery.IsByKey = true;
            return GetBy(key, context, includes).FirstOrDefault();
        }
        /// <summary>
        /// Get some elements based on a condition without includes
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate, int? pageSize, int? page)
        {
            // Passes null order and direction. The five-argument overload builds a request with no
            // User or Company, so paged results here get no tenant filter.
            return GetBy(predicate, pageSize, page, null, null);
        }


        /// <summary>
        /// Get some elements based on a condition without includes
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Empty includes string. With the default projection, secMessageNotification comes
            // back as the reduced object built in QueryBuild rather than the full related row.
            return GetBy(predicate, contextRequest, "");
        }

        /// <summary>
        /// Get some elements based on a condition with includes to load all the relationships in the BO
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate,
            SOLLAVO.Core.My.ContextRequest contextRequest,
            params Expression<Func<secMessageNotificationTemplate, object>>[] includes)
        {
            // Each include expression is turned into its property path by
            // Linq.Utils.IncludeToString, and the paths are joined with commas. Two includes give
            // A,B; a null or empty array gives the empty string, the same as passing no includes.
            StringBuilder includesString = new StringBuilder();

            if (includes != null) {
                foreach (var item in includes) {
                    if (includesString.Length > 0) {
                        includesString.Append(",");
                    }
                    includesString.Append(Linq.Utils.IncludeToString<secMessageNotificationTemplate>(item));
                }
            }

            return GetBy(predicate, contextRequest, includesString.ToString());

        }

        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate, string includes)
        {
            // No User or Company is placed on this request, so the worker adds no company filter
            // whatever preventSecurityRestrictions says. FilterExpressionString is the empty
            // string rather than null.
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }

        /// <summary>
        /// Get some elements based on a condition
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate,
            params Expression<Func<secMessageNotificationTemplate, object>>[] includes)
        {
            
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();         
            // With security on, the request gets the ambient User and Company. Company is what
            // later makes the expression worker build the GuidCompany filter. CurrentContext
            // itself is not copied here, unlike in GetBy(predicate).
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
        /// Get some elements based on a condition
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate,
            SOLLAVO.Core.My.ContextRequest contextRequest,
            string includes)
        {
            // Expression worker. It opens its own EFContext and returns a List, so the rows are
            // read before the using block disposes the context.
            using (EFContext context = new EFContext())
            {
                string entity = "secMessageNotification";
                List<string> embedded = new List<string>();
                // A null predicate means "no caller condition". It becomes PredicateBuilder.True
                // so the And calls below still have a left operand.
                if (predicate == null)
                    predicate = PredicateBuilder.True<secMessageNotificationTemplate>();
                
                // Soft-delete rule: rows with IsDeleted true are dropped, and rows with false or
                // null pass.
                var predicateDeleted = PredicateBuilder.And<secMessageNotificationTemplate>(predicate, p => p.IsDeleted != true || p.IsDeleted == null);
                string FKCompanyName = "IsDeleted";

                //SI CUENTA TENANT        

                bool IsTenantByCompanyAccount = false;
                Expression<Func<secMessageNotificationTemplate, bool>> predicateTenant = null;
                if (contextRequest != null && contextRequest.Company != null)
                {
                    // The tenant predicate exists only when the request names a company. It is
                    // built on the caller's predicate, not on predicateDeleted. The base GetBy
                    // receives both, along with GuidCompany as the tenant column name.
                    predicateTenant = PredicateBuilder.And<secMessageNotificationTemplate>(predicate, p => p.GuidCompany == contextRequest.Company.GuidCompany);
                }
                string Tenant = "GuidCompany";
               return GetBy(context, predicate, contextRequest, includes, entity, embedded, Tenant, FKCompanyName, IsTenantByCompanyAccount, predicateDeleted, predicateTenant);
            }
        }


        public List<secMessageNotificationTemplate> GetBy(string predicateString, SOLLAVO.Core.My.ContextRequest contextRequest,
            string includes)
        {
            // String worker. Unlike the expression worker, it builds its EFContext from
            // contextRequest.
            using (EFContext context = new EFContext(contextRequest))
            {
                string debugGenerated = "";
                string entity = "secMessageNotification";
                List<string> embedded = new List<string>();

                // The same soft-delete rule as the expression worker, written in the
                // dynamic-expression syntax that the string filters use.
                string filterString = "(IsDeleted != true OR IsDeleted = null)";
                string FKCompanyName = "IsDeleted";

                //SI CUENTA TENANT        

                bool IsTenantByCompanyAccount = false;
                string predicateTenant = null;
                if (contextRequest != null && contextRequest.Company != null)
                {
                    // The company key is written into the filter as a Guid literal, giving a
                    // clause of the form (GuidCompany = Guid("<company key>")).
                    predicateTenant = "(GuidCompany = Guid(\""+ contextRequest.Company.GuidCompany.ToString() + "\"))";
                }
                string Tenant = "GuidCompany";
                return GetBy(context, predicateString, contextRequest, includes, entity, embedded, Tenant, FKCompanyName, IsTenantByCompanyAccount, filterString, predicateTenant, debugGenerated);
            }
        }


        /// <summary>
        /// Runs the aggregate named by function over the rows that pass filterString, the
        /// soft-delete clause and the tenant clause. The result comes back from GetSummaryOperation
        /// as a secMessageNotificationTemplate.
        /// </summary>
        public secMessageNotificationTemplate GetFromOperation(string function, string filterString, string usemode, string fields, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                string debugGenerated = "";

                string predicateFilter = "(IsDeleted != true OR IsDeleted = null)";
                string FKCompanyName = "IsDeleted";

                //SI CUENTA TENANT        

                bool IsTenantByCompanyAccount = false;
                string predicateTenant = null;
                if (contextRequest != null && contextRequest.Company != null)
                {
                    // Here the tenant clause uses a named parameter instead of an inline literal.
                    // SetParam stores the company key under GuidCompanyMultiTenant, so
                    // contextRequest.CustomQuery must be non-null whenever a company is set.
                    predicateTenant = "(GuidCompany = @GuidCompanyMultiTenant)";
                    contextRequest.CustomQuery.SetParam<Guid?>("GuidCompanyMultiTenant", contextRequest.Company.GuidCompany);
                }
                string Tenant = "GuidCompany";
                // fields is split on commas without trimming or dropping empty entries.
                // "Title,FromName" gives ["Title", "FromName"]; "Title, FromName" keeps the
                // leading space on the second name. A null fields throws before any query runs.
                return GetSummaryOperation<secMessageNotificationTemplate>(context, new secMessageNotificationTemplate(), function, filterString, usemode, Tenant, FKCompanyName, IsTenantByCompanyAccount, predicateFilter, predicateTenant, debugGenerated, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());



            }
        }


        /// <summary>
        /// Build the Entity Framework query, setting the specific properties and the selected fields to load
        /// </summary>
        /// <param name="predicate"></param>
        /// <param name="filter"></param>
        /// <param name="efContext"></param>
        /// <param name="contextRequest"></param>
        /// <param name="method"></param>
        /// <param name="includesList"></param>
        protected override void QueryBuild(string predicate, Linq.Filter filter, DbContext efContext, SOLLAVO.Core.My.ContextRequest contextRequest, string method, List<string> includesList)
        {
            // When the caller asked for no specific properties, the 20 scalar properties listed
            // here plus the secMessageNotification navigation are selected. GuidMessageTemplate is
            // not in this list; it is added just below for getby and sum.
            if (contextRequest.CustomQuery.SpecificProperties.Count == 0) {
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.FromEmail);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.TemplateHtml);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.FromName);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.GuidMessageNotification);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.IsBase);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.GuidCompany);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.CreatedDate);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.UpdatedDate);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.CreatedBy);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.UpdatedBy);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.IsDeleted);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.ActionGroupKey);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.Title);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.MessageSubject);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.ToCC);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.Description_RU);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.Description_EN);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.TitleMessage_EN);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.TitleMessage_RU);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.Bytes);
				contextRequest.CustomQuery.SpecificProperties.Add(secMessageNotificationTemplate.PropertyNames.secMessageNotification);
			}

            //RETURN OBJECT
            if ((method == "getby" || method == "sum"))
            {                  
                //Asegurarnos que por lo menos cargue el key para que pueda ser retornado el objeto de forma correcta
                if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidMessageTemplate"))
                {
					// Added only if absent, so a caller list that already names the key is not
					// given a duplicate.
					contextRequest.CustomQuery.SpecificProperties.Add("GuidMessageTemplate");
                }

                //Asegurarnos que guarde propiedades usadas en el order by y group by ya que ese query se compila antes que el quer principal
                if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
                {
                    string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
                    if (contextRequest.CustomQuery.OrderBy.Contains(".")) {
                        // Only the first segment of a dotted OrderBy is kept.
                        // secMessageNotification.ActionKey yields secMessageNotification, so the
                        // navigation is projected and can be ordered on; a plain Title stays
                        // Title.
                        existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."), StringSplitOptions.None)[0];
                    }

                    //Solo agrega el key en caso que no esta en la lista
                    if (!contextRequest.CustomQuery.SpecificProperties.Exists(p => p == existPropertyOrderBy)) {
                        // The Exists check keeps the list free of duplicates. With the default
                        // list, an order on any scalar such as UpdatedDate is already present and
                        // nothing is added.
                        contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
                    }
                }
            }

            bool isFromView = contextRequest.IsFromUI("secMessageNotificationTemplates", UIActions.GetForDetails, contextRequest);
            string strSqlMasterResult = predicate + filter.GetFilterComplete();     

            // SelectedFields is built from SpecificProperties only when the caller selected
            // nothing. A caller-provided SelectedFields list bypasses the per-property Linq text
            // below, including the special handling of the navigation.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {
                foreach (string specificProperty in contextRequest.CustomQuery.SpecificProperties)
                {
                    // For an ordinary property, the projection text is just the property name.
                    string linqProperty = specificProperty;


                    if (specificProperty == "secMessageNotification") {
                        if (includesList.Contains(specificProperty)){
                            // Requested as an include, so the whole related object is projected
                            // under its own name.
                            linqProperty = "it.secMessageNotification as secMessageNotification";
                        } else {
                            // Not included: when a related row exists, a new
                            // secMessageNotification is built from only GuidMessageNotification
                            // and ActionKey; otherwise the value is null. Only those two values of
                            // the related object come from the query.
                            linqProperty = "iif(it.secMessageNotification != null, new secMessageNotification(it.secMessageNotification.GuidMessageNotification, it.secMessageNotification.ActionKey), null) as secMessageNotification";
                        }
                    } 

                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = specificProperty, Linq = linqProperty });


                    //Eliminar los includes ya que si tiene una propiedad específica no es necesario garantiza por lo menos el key sin embargo siempre que se envia algo se debe proporcionar el key debido a que de no ser asi no genera resultado
                    if ((method == "getby" || method == "sum"))
                    {
                        // A property already projected is removed from includesList, so the loop
                        // after this one does not add it to SelectedFields a second time. The
                        // removal changes the list the caller passed in.
                        if (includesList.Contains(specificProperty)) {
                            includesList.Remove(specificProperty);
                        }
                    }

                }
            }



            if ((method == "getby" || method == "sum"))
            {
                foreach (string includes in (from p in includesList where !string.IsNullOrEmpty(p) select p)) {
                    // Each remaining non-empty include is projected whole as it.X as X. With the
                    // default properties and includesList ["secMessageNotification"], the
                    // navigation was already removed above, so nothing is added here.
                    contextRequest.CustomQuery.SelectedFields.Add(new SelectedField() { Name = includes, Linq = "it." + includes + " as " + includes });
                }
            }







            BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgs = null;

            if (eventArgs != null)
                contextRequest = eventArgs.ContextRequest;

        }



        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate, bool loadRelations, SOLLAVO.Core.My.ContextRequest contextRequest) {

            // loadRelations false goes through GetBy(predicate, contextRequest), which itself
            // calls the worker with an empty includes string. Both branches therefore reach the
            // worker with the same arguments.
            if (!loadRelations) {
                return GetBy(predicate, contextRequest);
            }

            return GetBy(predicate, contextRequest, "");




        }

        /// <summary>
        /// Get some elements based on a condition with paging and sorting
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            // Builds a request holding only paging and sorting; null Page or PageSize values are
            // passed through as they are. No User or Company is set, so no company filter follows.
            return GetBy(predicate, new SOLLAVO.Core.My.ContextRequest() { CustomQuery = new CustomQuery() { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
        }

        /// <summary>
        /// Get some elements based on a condition for the current user and company
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(Expression<Func<secMessageNotificationTemplate, bool>> predicate)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                // This is the only expression overload that copies CurrentContext onto the request
                // as well as User and Company.
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");
        }

        #endregion

        #region Searchs


        /// <summary>
        /// Turns free-text search into an OR of Contains tests over 11 text columns plus the
        /// related notification's ActionKey. The search text is the second |-separated segment:
        /// "x|mail" gives mail and "a|b|c" gives b. A filter with no | or nothing after it yields
        /// the empty string, meaning no extra filter. filter itself must not be null.
        /// </summary>
        protected override string GetSpecificFilter(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            string specificFilter = "";

            string searchText = string.Empty;


            if (filter.Contains("|")) {

                searchText = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];
            }

            if (!String.IsNullOrEmpty(searchText)) {

                // Backslashes are doubled first and quotes escaped second, so each input stays one
                // string literal in the generated expression; an input of say "hi" becomes say
                // \"hi\". Reversing the order would double the backslashes the quote escaping had
                // just added.
                var searchString = searchText.Replace("\\", "\\\\").Replace("\"", "\\\"");
                StringBuilder predicateFilter = new StringBuilder();
				predicateFilter.Append("FromEmail.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("TemplateHtml.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("FromName.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("ActionGroupKey.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("Title.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("MessageSubject.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("ToCC.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("Description_RU.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("Description_EN.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("TitleMessage_EN.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("TitleMessage_RU.Contains(\"" + searchString + "\")");
                predicateFilter.Append(" OR ");
                predicateFilter.Append("it.secMessageNotification.ActionKey.Contains(\"" + searchString + "\")");
                // Twelve clauses in all; a row matches when any one of them contains the text.
                specificFilter = predicateFilter.ToString();
            }

            return specificFilter;
        }
       

		#endregion

		#region "Querys by SQL"

		/// <summary>
        /// Get some elements based on a sqlfunction and params
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(string filter,
                int? pageSize,
                int? page,
                string orderBy,
                string orderDir,
                params object[] extraParams)
        {
            // Forwards with usemode null. In the next overload, a null usemode leaves the
            // context's UseMode untouched.
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

        /// <summary>
        /// Get some elements based on a sqlfunction and params
        /// </summary>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(string filter,
            int? pageSize,
            int? page,
            string orderBy,
            string orderDir,
            string usemode,
            params object[] extraParams)
        {
            // A null context makes the next overload build a fresh one. With security on, that
            // overload then takes User and Company from the ambient context or throws.
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);

        }

        /// <summary>
		/// Get some elements based on a sqlfunction and params
		/// </summary>
		/// <param name="context"></param>
		/// <returns>List of secMessageNotificationTemplate</returns>
		public List<secMessageNotificationTemplate> GetBy(string filter,
            int? pageSize,
            int? page,
            string orderBy,
            string orderDir,
            string usemode,
            SOLLAVO.Core.My.ContextRequest context,
            params object[] extraParams)
        {

            if (string.IsNullOrEmpty(orderBy)) {
                // When no orderBy is given, results are sorted on UpdatedDate.
                orderBy = "UpdatedDate";
            }

            SortDirection sortDirectionX = SortDirection.Ascending;
            // Only the exact lowercase desc gives Descending. DESC, Desc or any other value sorts
            // ascending.
            if (!string.IsNullOrEmpty(orderDir)) {
                if (orderDir == "desc")
                    sortDirectionX = SortDirection.Descending;
            }

            if (context == null) {
                context = new SOLLAVO.Core.My.ContextRequest();
            }

            //Parametros configurados en el filtro

            if (context.UseMode == null && usemode != null) {
                // A UseMode already set on the context takes precedence over the usemode argument.
                context.UseMode = usemode;
            }

            if (context.CustomQuery == null) {
                context.CustomQuery = new CustomQuery();
            }
            // These five settings overwrite whatever the caller's CustomQuery held, so a supplied
            // context cannot keep its own paging or order through this overload. extraParams is
            // stored as ExtraParams for the string filter; Delete, UnDelete and UpdateAssociation
            // pass their guid arrays through here.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDirectionX;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // This check runs only when the context has no CurrentContext. A context that carries
            // one goes straight to GetBy(filter, context), which still requires User and Company.
            if (!preventSecurityRestrictions && context.CurrentContext == null) {
                if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null) {
                    context.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                    context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                } else {
                    throw new Exception("The security rule require a specific user and company");
                }
            }




            return GetBy(filter, context);
        }

        /// <summary>
        /// Get some elements based on a context
        /// </summary>
        /// <param name="contextRequest"></param>
        /// <returns>List of secMessageNotificationTemplate</returns>
        public List<secMessageNotificationTemplate> GetBy(string strWhere, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // A null request is replaced by a fresh one with a CustomQuery. A supplied request
            // must already have a CustomQuery, because FilterExpressionString is set on it below.
            if (contextRequest == null) {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();

                if (contextRequest.CustomQuery == null) {
                    contextRequest.CustomQuery = new CustomQuery();
                }
            }
            if (!preventSecurityRestrictions)
            {
                if (contextRequest.User == null || contextRequest.Company == null) {

                        // A missing User or Company is taken from Context.CurrentContext, which
                        // must itself be non-null. If either ambient value is absent, the read
                        // throws instead of running without a tenant filter.
                        if (SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null) {
                            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                        } else {
                            throw new Exception("The security rule require a specific User and Company ");
                        }
                  
                }
            }
            // strWhere is stored as FilterExpressionString and also passed as the predicate
            // string; no includes are requested.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, "");


        }
        /// <summary>
        /// Ejecutar el filtro de una manera simple sin parametros externos
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public List<secMessageNotificationTemplate> GetBy(string strWhere)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            // No User or Company, so the string worker adds only the soft-delete clause. Includes
            // are passed as null rather than the empty string.
            return GetBy(strWhere, contextRequest, null);
        }

        public List<secMessageNotificationTemplate> GetBy(string strWhere, string includes) 
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, includes);
        }

		#endregion

		#region "Create"

        /// <summary>
        /// Save in DB the new object secMessageNotificationTemplate
        /// </summary>
        /// <param name="entity"></param>        
        /// <returns></returns>
		public secMessageNotificationTemplate Create(secMessageNotificationTemplate entity)
        {
            // User and Company come from Context.CurrentContext, which must be non-null; the
            // request is given no CustomQuery.
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Create(entity, contextRequest);
        }

		/// <summary>
        /// Save in DB the new object secMessageNotificationTemplate
        /// </summary>
        /// <param name="entity"></param>        
        /// <returns></returns>
		public secMessageNotificationTemplate Create(secMessageNotificationTemplate entity, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            bool prevent = false;
            if (contextRequest != null && contextRequest.PreventInterceptors) {
                prevent = true;
            }
            using (EFContext context = new EFContext())
            {
                // entityItem is the object actually added to the EFContext. The caller's entity is
                // not tracked; its values are copied onto entityItem after stamping, so both end
                // up with the same key and audit fields.
                secMessageNotificationTemplate entityItem = new SOLLAVO.Core.Security.BusinessObjects.secMessageNotificationTemplate();

				//TIENE QUE IR AQUI 
				if (!preventSecurityRestrictions) {
                    //Grabar después del include para que este pueda comparar si es create
                    if (entity.CreatedDate == null) {
                        // Audit stamping happens only with security on. CreatedDate and
                        // UpdatedDate are filled in UTC only when empty. CreatedBy and UpdatedBy
                        // are overwritten with the request's user whenever one is set, and
                        // GuidCompany with the request's company.
                        entity.CreatedDate = System.DateTime.Now.ToUniversalTime();
                    }
                    // contextRequest is dereferenced here without a null check, so with security
                    // on a null request throws. The null checks further down only matter when
                    // security is off.
                    if (contextRequest.User != null) {
                        entity.CreatedBy = contextRequest.User.GuidUser;
                    }
                    if (entity.UpdatedDate == null) {
                        entity.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                    }
                    if (contextRequest.User != null) {
                        entity.UpdatedBy = contextRequest.User.GuidUser;
                    }
                    if (contextRequest?.Company != null) {
                        entity.GuidCompany = contextRequest.Company.GuidCompany;
                    }

                }


				BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgs = null;



                if (!(eventArgs != null && eventArgs.Cancel)) {

                    // A key is generated only for Guid.Empty; a key the caller already set is kept
                    // as it is.
                    if (entity.GuidMessageTemplate == Guid.Empty)
                        entity.GuidMessageTemplate = UUID.NewSequential();


					entityItem.GuidMessageTemplate = entity.GuidMessageTemplate;

					entityItem.GuidMessageTemplate = entity.GuidMessageTemplate;
					entityItem.FromEmail = entity.FromEmail;
					entityItem.TemplateHtml = entity.TemplateHtml;
					entityItem.FromName = entity.FromName;
					entityItem.GuidMessageNotification = entity.GuidMessageNotification;
					entityItem.IsBase = entity.IsBase;
					entityItem.GuidCompany = entity.GuidCompany;
					entityItem.CreatedDate = entity.CreatedDate;
					entityItem.UpdatedDate = entity.UpdatedDate;
					entityItem.CreatedBy = entity.CreatedBy;
					entityItem.UpdatedBy = entity.UpdatedBy;
					entityItem.IsDeleted = entity.IsDeleted;
					entityItem.ActionGroupKey = entity.ActionGroupKey;
					entityItem.Title = entity.Title;
					entityItem.MessageSubject = entity.MessageSubject;
					entityItem.ToCC = entity.ToCC;
					entityItem.Description_RU = entity.Description_RU;
					entityItem.Description_EN = entity.Description_EN;
					entityItem.TitleMessage_EN = entity.TitleMessage_EN;
					entityItem.TitleMessage_RU = entity.TitleMessage_RU;
					entityItem.Bytes = entity.Bytes;

					// The item is added to this method's EFContext and then handed to the base
					// Create, together with that same context, the entity and app keys, and the
					// request.
					context.secMessageNotificationTemplates.Add(entityItem);
                    
					    Create(entityItem, context, "secMessageNotificationTemplate", "SOLLAVOCoreSecurity", contextRequest);

                    if (contextRequest != null && contextRequest.PreventInterceptors) {
                        prevent = true;
                    }
                    if (eventArgs != null) {
                        if (eventArgs.Item != null) {
                           

                                return eventArgs.Item;
                            
                        } else {
                           
                                return entity;
                           
                        }
                    } else {                       
                                                
                            // The caller's entity is returned, now carrying the generated key and
                            // audit values; entityItem itself is not returned.
                            return entity;
                       
                    }
                } else {

                    this.context = null;
                    
                        return eventArgs.Item;
                   

                }
            }
        }

        #region "Bulk operations"
        /// <summary>
        /// Create in bulk a new secMessageNotificationTemplate list, contextRequest status protected is required the operation
        /// </summary>
        /// <param name="entities"></param>        
        /// <returns></returns>
        public void Create(List<secMessageNotificationTemplate> entities)
        {


			
			
			// The ambient user and company go onto a request without a CustomQuery, and each item
			// is then created on its own.
			SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;

            Create(entities, contextRequest);
        }

        /// <summary>
        /// Create in bulk a new secMessageNotificationTemplate list
        /// </summary>
        /// <param name="entities"></param>        
        /// <returns></returns>
        public void Create(List<secMessageNotificationTemplate> entities, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            foreach (secMessageNotificationTemplate item in entities)
            {
                // One Create call per item, each opening its own EFContext. An exception on one
                // item leaves the loop, after the earlier items have already gone through Create.
                Create(item, contextRequest);
            }
        }

        /// <summary>
        /// Create or Update in bulk using pk for detact it is c or u
        /// </summary>
        /// <param name="entities"></param>        
        /// <returns></returns>
        public void CreateOrUpdateBulk(List<secMessageNotificationTemplate> entities, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // cu selects the insert-or-update branch of the worker.
            CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// Create or Update in bulk using pk for detact it is c or u
        /// </summary>
        /// <param name="entities"></param>        
        /// <returns></returns>
        private void CreateOrUpdateBulk(List<secMessageNotificationTemplate> entities, string actionKey, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // An empty list does nothing. Otherwise every item is prepared in place and then all
            // are sent in a single bulk call.
            if (entities.Count() > 0)
            {
				
				foreach (var item in entities)
                {				
					// Items without a key get a new sequential one before the bulk call, so every
					// row has a key for the cu match.
					if(item.GuidMessageTemplate == Guid.Empty)
						item.GuidMessageTemplate = UUID.NewSequential();



                    //En caso de tener credenciales entonces puede actualizar los RECORDS						
                    if (!preventSecurityRestrictions)
                    {
                        // Creation stamps are skipped for u, so an update keeps the CreatedDate
                        // and CreatedBy values the items already hold.
                        if (actionKey != "u")
                        {
                            if (item.CreatedDate == null) {
                                item.CreatedDate = System.DateTime.Now.ToUniversalTime();
                            }
                            if (contextRequest.User != null) {
                                item.CreatedBy = contextRequest.User.GuidUser;
                            }
                        }
                        if (item.UpdatedDate == null) {
                            item.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                        }
                        if (contextRequest.User != null) {
                            item.UpdatedBy = contextRequest.User.GuidUser;
                        }

                        // Company is stamped only when both User and Company are present;
                        // otherwise GuidCompany stays as the caller set it.
                        if (contextRequest != null && contextRequest.User != null && contextRequest.Company != null)
                        {
                            item.GuidCompany = contextRequest.Company.GuidCompany;
                        }
                    }
                    
                    //Set the variables for Included Entities since they are being changed in every time using tempMessageNotificationTemplate
                    if (item.secMessageNotification != null)
                    {
                        // When the navigation object is set, its key overwrites
                        // GuidMessageNotification so the foreign key column matches the attached
                        // object.
                        item.GuidMessageNotification = item.secMessageNotification.GuidMessageNotification;                        
                    }
                    										                  
                }
                
                using (new EFContext())
                {
                    // The bulk calls go through the context field created in the constructor. c
                    // inserts, u updates, and any other key (cu here) inserts or updates matched
                    // on the primary key.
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


        /// <summary>
        /// Create in bulk a new secMessageNotificationTemplate list
        /// </summary>
        /// <param name="entities"></param>        
        /// <returns></returns>
        public void CreateBulk(List<secMessageNotificationTemplate> entities, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // c forces a plain insert; rows whose keys already exist are not updated.
            CreateOrUpdateBulk(entities, "c", contextRequest);
        }

        #endregion

        #endregion

        #region "Update"

        /// <summary>
        /// Update agile forze to use mapping instead of setting up individual parameters 
        /// </summary>
        /// <param name="item"></param>
        public void UpdateAgile(secMessageNotificationTemplate item, params string[] fields)
        {
            // With a null request, no copy is made and the base update receives null as its
            // request.
            UpdateAgile(item, null, fields);
        }

        /// <summary>
        /// Update agile forze to use mapping instead of setting up individual parameters 
        /// </summary>
        /// <param name="item"></param>
        public void UpdateAgile(secMessageNotificationTemplate item, SOLLAVO.Core.My.ContextRequest contextRequest, params string[] fields)
        {
            

            SOLLAVO.Core.My.ContextRequest contextRequestGeneratedForIntegration = null;
            if (contextRequest != null)
            {
                // The base update receives the object returned by BuildContextRequestCopySafe, not
                // the caller's request, and the field names added below are appended to that
                // object.
                contextRequestGeneratedForIntegration = Context.BuildContextRequestCopySafe(contextRequest);
            }


            bool prevent = false;
            if (contextRequest != null && contextRequest.PreventInterceptors) {
                prevent = true;
            }


            BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgsBr = null;
            if (eventArgsBr != null && eventArgsBr.Cancel) {
                return;
            }

            using (EFContext context = new EFContext())
            {


                //Indicate the change of updated date
                item.UpdatedDate = System.DateTime.Now.ToUniversalTime();

                // UpdatedDate is always set in UTC on the item. Its name is added to
                // SpecificProperties only when that list already has entries, so an empty list
                // stays empty.
                if (contextRequestGeneratedForIntegration != null) {
                    if (contextRequestGeneratedForIntegration.CustomQuery?.SpecificProperties.Count() > 0)
                    {
                        if (!contextRequestGeneratedForIntegration.CustomQuery.SpecificProperties.Contains("UpdatedDate")) {
                            contextRequestGeneratedForIntegration.CustomQuery.SpecificProperties.Add("UpdatedDate");
                        }
                    }
                }


                //Indicate the user making the change
                if (contextRequest?.User != null) {
                    // UpdatedBy changes only when the original request has a user; otherwise the
                    // item's UpdatedBy stays as the caller set it.
                    item.UpdatedBy = contextRequest.User.GuidUser;
                    if (contextRequestGeneratedForIntegration != null) {
                        if (contextRequestGeneratedForIntegration.CustomQuery?.SpecificProperties.Count() > 0)
                        {
                            if (!contextRequestGeneratedForIntegration.CustomQuery.SpecificProperties.Contains("UpdatedBy")) {
                                contextRequestGeneratedForIntegration.CustomQuery.SpecificProperties.Add("UpdatedBy");
                            }
                        }
                    }
                }
                

                // fields is passed on as a list. The soft delete in Delete calls this with
                // IsDeleted, UpdatedBy and UpdatedDate.
                base.UpdateAgile(item, context, contextRequestGeneratedForIntegration, fields.ToList());
            }
        }



		#region "Bulk operations"
		/// <summary>
        /// Update in bulk a secMessageNotificationTemplate list only for the given fields
        /// </summary>
        /// <param name="items"></param>        
        /// <returns></returns>
        public void UpdateBulk(List<secMessageNotificationTemplate> items, params string[] fields)
        {
            // The request carries only the field names and no User, so UpdateBulk below fills
            // UpdatedDate only when it is empty and never sets UpdatedBy. UnDelete therefore sets
            // both on the items before calling.
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            foreach (string field in fields) {
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }

            UpdateBulk(items, contextRequest);
        }

        public void DeleteBulk(List<secMessageNotificationTemplate> entities, SOLLAVO.Core.My.ContextRequest contextRequest = null)
        {
            using (EFContext context = new EFContext())
            {
                foreach (secMessageNotificationTemplate entityDel in entities)
                {
                    // Physical delete that bypasses the soft-delete path. Each key is attached as
                    // a stub holding only GuidMessageTemplate and marked Deleted, and one
                    // SaveChanges removes them all.
                    secMessageNotificationTemplate entity = new secMessageNotificationTemplate() { GuidMessageTemplate = entityDel.GuidMessageTemplate };
                    context.Entry(entity).State = EntityState.Deleted;
                }
                int changes = context.SaveChanges();
                // SaveChanges returns the number of rows affected. A count that differs from the
                // list size is written to EventLog and not thrown.
                if (changes != entities.Count)
                {
                    EventLog.Error("Has been changed " + changes.ToString() + " items but the expected value is: " + entities.Count.ToString());
                }



            }
        }

        /// <summary>
        /// Update in bulk secMessageNotificationTemplate list
        /// </summary>
        /// <param name="items"></param>        
        /// <returns></returns>
        public void UpdateBulk(List<secMessageNotificationTemplate> items, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // An empty list skips the database entirely.
            if (items.Count() > 0)
            {
                foreach (var item in items) {
                    //En caso de tener credenciales entonces puede actualizar los RECORDS						
                    if (!preventSecurityRestrictions) {
                        // With security on, UpdatedDate is filled only when empty and UpdatedBy
                        // only when the request has a user; contextRequest must be non-null here.
                        if (item.UpdatedDate == null) {
                            item.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                        }
                        if (contextRequest.User != null) {
                            item.UpdatedBy = contextRequest.User.GuidUser;
                        }
                    }
                    //Set the variables for Included Entities since they are being changed in every time using tempMessageNotificationTemplate
                    if (item.secMessageNotification != null) {
                        item.GuidMessageNotification = item.secMessageNotification.GuidMessageNotification;
                    }

                }
                using (EFContext context = new EFContext())
                {
                    // GuidMessageTemplate is named as the key column for the base BulkUpdate. The
                    // request is passed on, and with it any SpecificProperties the caller listed.
                    BulkUpdate(context, items, contextRequest, "GuidMessageTemplate");
                }

            }
        }


		#endregion

		/// <summary>
        /// Alter in DB existing secMessageNotificationTemplate
        /// </summary>
        /// <param name="entity"></param>
        public secMessageNotificationTemplate Update(secMessageNotificationTemplate entity)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

		/// <summary>
        /// Alter in DB existing secMessageNotificationTemplate
        /// </summary>
        /// <param name="entity"></param>
        public secMessageNotificationTemplate Update(secMessageNotificationTemplate entity, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // A null request is replaced by one built from the ambient user and company.
            if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }

            using (EFContext context = new EFContext())
            {
                BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgs = null;
                bool prevent = false;
                if (contextRequest != null && contextRequest.PreventInterceptors) {
                    prevent = true;
                }
                if (!(eventArgs != null && eventArgs.Cancel)) {
                    SOLLAVO.Core.My.ContextRequest contextRequestSafe = contextRequest.CopySafe();
                    contextRequestSafe.CustomQuery.IncludeDeleted = true;
                    contextRequestSafe.CustomQuery.IncludeAllCompanies = true;
                    contextRequestSafe.PreventInterceptors = true;
                    secMessageNotificationTemplatesBR _secMessageNotificationTemplatesBR = new secMessageNotificationTemplatesBR(true);


                    // The stored row is loaded by key into this context. The key must exist,
                    // because entityOriginal is used below without a null check.
                    secMessageNotificationTemplate entityOriginal = context.secMessageNotificationTemplates.FirstOrDefault(p => p.GuidMessageTemplate == entity.GuidMessageTemplate);
                    // SetValues copies every scalar property of the passed entity onto the tracked
                    // row, including nulls, so properties the caller left empty are written as
                    // empty.
                    context.Entry(entityOriginal).CurrentValues.SetValues(entity);
                    //Indicate the change of updated date
                    entityOriginal.UpdatedDate = System.DateTime.Now.ToUniversalTime();
                    //Indicate the user making the change
                    if (contextRequest.User != null) {
                        entityOriginal.UpdatedBy = contextRequest.User.GuidUser;
                    }

                    //Omit set values and attach not request fields
                    context.Entry(entityOriginal).Property(x=>x.GuidCompany).IsModified = false;
                    context.Entry(entityOriginal).Property(x=>x.CreatedDate).IsModified = false;
                    context.Entry(entityOriginal).Property(x=>x.CreatedBy).IsModified = false;
                    context.Entry(entityOriginal).Property(x=>x.IsDeleted).IsModified = false;
                    context.Entry(entityOriginal).Property(x=>x.Bytes).IsModified = false;
                    // By this point GuidCompany, CreatedDate, CreatedBy, IsDeleted and Bytes are
                    // marked unmodified. SaveChanges writes the other changed columns while those
                    // five keep their stored values, which is why the soft delete in Delete goes
                    // through UpdateAgile instead.
                    context.SaveChanges();
                    // The argument is returned as it was passed in. The UpdatedDate and UpdatedBy
                    // set above live on the tracked row, not on this object.
                    return entity;
                } else {
                    return eventArgs.Item;
                }
            }
        }

		#endregion

		#region "Save (Create or Update)"

        /// <summary>
        /// Method to save a secMessageNotificationTemplate
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public secMessageNotificationTemplate Save(secMessageNotificationTemplate entity)
        {
            // Save always creates; an entity whose key already exists is not routed to Update.
            return Create(entity);
        }

        /// <summary>
        /// Method to save a List of secMessageNotificationTemplate
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        public int Save(List<secMessageNotificationTemplate> entities)
        {
            Create(entities);
            // Returns the number of entities passed in.
            return entities.Count;
        }
        #endregion

        #region "Delete (logical and physical)"

        /// <summary>
        /// Logical delete of element
        /// </summary>
        /// <param name="entity"></param>
		public void Delete(secMessageNotificationTemplate entity)
        {
            // A null request reaches the single-item Delete, which then leaves UpdatedBy unchanged
            // and passes null on to UpdateAgile.
            Delete(entity, null);
        }

        /// <summary>
        /// Logical delete of element
        /// </summary>
        /// <param name="entity"></param>
		public void Delete(secMessageNotificationTemplate entity, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<secMessageNotificationTemplate> EFCollection = new List<secMessageNotificationTemplate>();
            EFCollection.Add(entity);
            // Wrapped in a one-item list so the per-item error logging of the list Delete also
            // applies to single deletes.
            Delete(EFCollection, contextRequest);
        }

        /// <summary>
        /// Logical delete of element
        /// </summary>
        /// <param name="query"></param>
		public void Delete(string query, Guid[] guids, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            secMessageNotificationTemplatesBR _secMessageNotificationTemplatesBR = new secMessageNotificationTemplatesBR();
            // Rows are read through the string filter with guids as extra parameters, using a new
            // BR with security on. That read needs User and Company either on contextRequest or
            // from the ambient context.
            List<secMessageNotificationTemplate> EFCollection = _secMessageNotificationTemplatesBR.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(EFCollection, contextRequest);
        }


        public void Delete(secMessageNotificationTemplate entity, SOLLAVO.Core.My.ContextRequest contextRequest, BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgs = null)
		{
			using (EFContext context = new EFContext())
			{

                BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgs2 = null;
                List<secMessageNotificationTemplate> EFCollection = new List<secMessageNotificationTemplate>();

                EFCollection.Add(entity);

                if (eventArgs == null || !eventArgs.PreventPartialPropagate) {
                    if (eventArgs != null) {
                       // Unless the shared event args ask to stop partial propagation, their Item
                       // is pointed at the entity currently being deleted.
                       eventArgs.Item = entity;
                    }
                }

                if (eventArgs2 != null && eventArgs2.Cancel)
                {
                    this.context = null;
                    return;
                }


                bool deleteByCleaningColumns = true;
                if (entity.IsDeleted == true) {
                    //Si se debe de seguir actualizando entonces continua la actualizacion, esto ocurre cuando queremos borrar un registro que ya se encuentra borrado pero tenemos que 
                    //borrarlo de las tablas analiticas por ejemplo. 
                    deleteByCleaningColumns = false;
                }
                if (deleteByCleaningColumns) {
                    // Soft delete: the flag, user and UTC time are set on the caller's object, and
                    // PreventInterceptors is switched on in the caller's own request. Only those
                    // three fields are then sent through UpdateAgile.
                    entity.IsDeleted = true;
                    if (contextRequest != null && contextRequest.User != null) {
                        entity.UpdatedBy = contextRequest.User.GuidUser;
                    }
                    entity.UpdatedDate = System.DateTime.UtcNow;
                    if (contextRequest != null) {
                        contextRequest.PreventInterceptors = true;
                    }
                    UpdateAgile(entity, contextRequest, "IsDeleted", "UpdatedBy", "UpdatedDate");
                } else {
                    // Physical delete: the caller's object is attached to this method's context
                    // and removed by key with SaveChanges.
                    context.Entry(entity).State = EntityState.Deleted;
                    context.SaveChanges();
                }

        



                if (eventArgs == null || !eventArgs.PreventPartialPropagate) {
                    if (eventArgs2 == null) {
                        eventArgs2 = new BusinessRulesEventArgs<secMessageNotificationTemplate>() { ContextRequest = contextRequest, Item = entity, Items = null };                       
                    }
                }
            }
		}




        public void UnDelete(string query, Guid[] guids, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Reads through a BR with security prevented and with IncludeDeleted on, so
            // soft-deleted rows are found. contextRequest and its CustomQuery must be non-null,
            // since IncludeDeleted is set on it directly.
            secMessageNotificationTemplatesBR _secMessageNotificationTemplatesBR = new secMessageNotificationTemplatesBR(true);
            contextRequest.CustomQuery.IncludeDeleted = true;
            List<secMessageNotificationTemplate> EFCollection = _secMessageNotificationTemplatesBR.GetBy(query, null, null, null, null, null, contextRequest, guids);

            foreach (secMessageNotificationTemplate item in EFCollection) {
                item.IsDeleted = false;
                if (contextRequest != null && contextRequest.User != null) {
                    item.UpdatedBy = contextRequest.User.GuidUser;
                }
                item.UpdatedDate = System.DateTime.UtcNow;                            
            }
            // Only the three listed fields go into the bulk update's SpecificProperties. Its
            // request has no user, so the UpdatedBy and UpdatedDate set above are kept.
            UpdateBulk(EFCollection, "IsDeleted", "UpdatedBy", "UpdatedDate");
        }


        /// <summary>
        /// Delete of elements
        /// </summary>
        /// <param name="entities"></param>
        public void Delete(List<secMessageNotificationTemplate> entities, SOLLAVO.Core.My.ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgsBr = null;

            if (eventArgsBr != null && eventArgsBr.Cancel)
            {
                context = null;
                return;
            }

            BusinessRulesEventArgs<secMessageNotificationTemplate> eventArgs = new BusinessRulesEventArgs<secMessageNotificationTemplate>();
            if (eventArgsBr != null) {
                eventArgs = eventArgsBr;
            } else {
                // With a single entity, the shared args carry it as Item; with several, Item is
                // null and Items holds the whole list.
                eventArgs = new BusinessRulesEventArgs<secMessageNotificationTemplate>() { ContextRequest = contextRequest, Item = (entities.Count == 1) ? entities[0] : null, Items = entities };
            }



            foreach (var item in entities)
            {
                try
                {
                    // Each item is deleted separately. An exception is logged with EventLog.Error
                    // and the loop continues, so one failing row does not stop the rest and the
                    // caller sees no exception.
                    Delete(item, contextRequest, eventArgs);
                }
                catch (Exception ex)
                {
                    EventLog.Error(ex);
                }
            }

            if (eventArgsBr == null) {
                eventArgsBr = new BusinessRulesEventArgs<secMessageNotificationTemplate>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };
            }


        }
        #endregion

        #region "Count"
        public int GetCount(Expression<Func<secMessageNotificationTemplate, bool>> predicate)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            // The ambient user and company go onto a request without a CustomQuery.
            return GetCount(predicate, contextRequest);
        }

        /// <summary>
        /// Get number of items of secMessageNotificationTemplate
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int GetCount(Expression<Func<secMessageNotificationTemplate, bool>> predicate, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                if (predicate == null)
                    predicate = PredicateBuilder.True<secMessageNotificationTemplate>();
                // Same soft-delete rule as the readers. LinqKit's And composes the expressions,
                // and AsExpandable below lets the combined predicate be translated into SQL.
                predicate = PredicateBuilder.And<secMessageNotificationTemplate>(predicate, p => p.IsDeleted != true || p.IsDeleted == null);


                //If has Tenant
                if (!preventSecurityRestrictions && contextRequest?.User != null && contextRequest?.Company != null && contextRequest?.CustomQuery.IncludeAllCompanies == false)
                {
                    //SI CUENTA TENANT
                    predicate = PredicateBuilder.And<secMessageNotificationTemplate>(predicate, p => p.GuidCompany == contextRequest.Company.GuidCompany);
                }
                else if (preventSecurityRestrictions)
                {
                    // With security prevented, no company filter is added, and the flag is then
                    // cleared on this object. Later calls on the same instance therefore apply the
                    // user and company rules again.
                    preventSecurityRestrictions = false;                    
                }


                // The company filter was added only with security on, both User and Company
                // present, and IncludeAllCompanies false. The count runs in the database through
                // Count(predicate).
                return context.secMessageNotificationTemplates.AsQueryable().AsExpandable().Count(predicate);
            }
        }

        public int GetCount(string predicate, SOLLAVO.Core.My.ContextRequest contextRequest)
        {

            // Passes a null usemode to the three-argument string count.
            return GetCount(predicate, null, contextRequest);
            
        }

        public int GetCount(string predicate)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        public int GetCount(string predicate, string usemode)
        {
            SOLLAVO.Core.My.ContextRequest contextRequest = new SOLLAVO.Core.My.ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, usemode, contextRequest);
        }

        /// <summary>
        /// Get number of items of secMessageNotificationTemplate
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int GetCount(string predicate, string usemode, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                string debugSQL = "";
                List<string> embedded = new List<string>();

                //Se agrega el filtro de la eliminación para evitar que no los tome en cuenta

                string filterString = "(IsDeleted != true OR IsDeleted = null)";
                string FKCompanyName = "IsDeleted";

                //SI CUENTA TENANT        
                bool IsTenantByCompanyAccount = false;
                string predicateTenant = null; if (contextRequest != null && contextRequest.Company != null) {
                    // Same inline Guid-literal tenant clause as the string reader.
                    predicateTenant = "(GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\"))";
                }
                // The base GetCount receives the same soft-delete and tenant clauses that the
                // string reader uses.
                string Tenant = "GuidCompany"; return GetCount(context, predicate, usemode, contextRequest, embedded, Tenant, FKCompanyName, IsTenantByCompanyAccount, filterString, predicateTenant, debugSQL);
            }
        }

        public int GetCount()
        {

            // Counts every row that is not soft-deleted, limited to the ambient company when
            // security is on.
            return GetCount(p => true);

        }
        #endregion

        #region "Advanced operations null, multiple"
        /// <summary>
        /// Applies one relation change to every row matched by query and ids. relation either names
        /// a reference property of this entity, or has the form Collection.LocalKey|RemoteKey. In
        /// the second case a new link object is created through Integration.CreateItemFromApp and
        /// the row itself is not updated.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<secMessageNotificationTemplate> EFCollection = this.GetBy(query, null, null, null, null, null, contextRequest, ids);

            // The module comes from the area route value or query parameter and supplies the
            // namespace for CreateItemFromApp. contextRequest.ContextAccessor is read here, so the
            // request must be non-null.
            secModule module = SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));


            foreach (var item in EFCollection)
            {
                Guid? keyRelation = null; ;
                if (!string.IsNullOrEmpty(relationValue))
                {
                    // An empty relationValue leaves keyRelation null, which in the plain-property
                    // branch clears the relation.
                    keyRelation =  Guid.Parse(relationValue);
                }

                if (relation.Contains("."))
                {

                    // Example: relation Items.GuidParent|GuidOther gives propertyRelationToAdd
                    // Items, propertyKeyLocal GuidParent and propertyKeyRemote GuidOther. A dotted
                    // relation must also contain |, since parts[1] is read.
                    string[] parts = relation.Split(char.Parse("|"));
                    string[] partsDetail = parts[0].Split(char.Parse("."));

                    string propertyRelationToAdd = partsDetail[0];
                    string propertyKeyLocal = partsDetail[1];
                    string propertyKeyRemote = parts[1];

                    Type localType = Entities.Utils.GetTypeFromList(item.GetType().GetProperty(propertyRelationToAdd));
                    // The link type is the one Entities.Utils.GetTypeFromList returns for the
                    // named property, and a fresh instance of it is filled through reflection.
                    object instanceLocal = Activator.CreateInstance(localType);

                    PropertyInfo propertyLocalRelation = instanceLocal.GetType().GetProperty(propertyKeyLocal);
                    EntityInfoAttribute attPK = localType.GetMyAttribute<EntityInfoAttribute>();
                    PropertyInfo propertyLocalRemote = instanceLocal.GetType().GetProperty(propertyKeyRemote);
                    // Nothing is created unless both key properties exist on the link type and
                    // that type carries EntityInfoAttribute.
                    if (propertyLocalRelation != null && attPK != null && propertyLocalRemote != null)
                    {

                        //Llenar pk
                        EntityInfoAttribute attKey = item.GetType().GetMyAttribute<EntityInfoAttribute>();
                        // The row's own key is read through the PropertyKeyName of its
                        // EntityInfoAttribute and copied into the link's local key; a null key
                        // leaves the local key unset.
                        object keyValue = item.GetType().GetProperty(attKey.PropertyKeyName).GetValue(item);
                        if (keyValue != null)
                        { 
                            propertyLocalRelation.SetValue(instanceLocal, keyValue);                        
                        }


                        //Del otro lado
                        propertyLocalRemote.SetValue(instanceLocal, Guid.Parse(relationValue));




                        // EntityName and EntitySetName are read as static fields of the link type,
                        // so that type must declare both.
                        object entityNameSingular = instanceLocal.GetType().GetField("EntityName").GetValue(null);
                        object entityNameMultiple = instanceLocal.GetType().GetField("EntitySetName").GetValue(null);

                        //Ir a crear al otro lado
                        SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityNameSingular.ToString(), entityNameMultiple.ToString(), module.ModuleNamespace, instanceLocal, contextRequest);

                    }

                }
                else
                {
                    //ej. User es el campo el cual va a referenciar quien está 
                    PropertyInfo obj = item.GetType().GetProperty(relation);
                    // relation must name an existing property. Only a property whose type carries
                    // EntityInfoAttribute is treated as a relation; for any other property the row
                    // is neither changed nor updated.
                    EntityInfoAttribute att2 = obj.PropertyType.GetMyAttribute<EntityInfoAttribute>();
                    if (att2 != null)
                    {
                        //Es una relación

                        object objValue = Activator.CreateInstance(obj.PropertyType);
                        // A key sets a new object holding only that key as the related value; no
                        // key sets the property to null.
                        if (keyRelation != null)
                        {
                            //Establecer la relación activa
                            obj.PropertyType.GetProperty(att2.PropertyKeyName).SetValue(objValue, keyRelation);
                            item.GetType().GetProperty(relation).SetValue(item, objValue);
                        }
                        else
                        {
                            //Establecer la relación inactiva setteando null al valor
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }

                        // Each changed row is saved through Update, which copies its scalar values
                        // onto the stored row.
                        Update(item, contextRequest);
                    }
                }
            }
        } 
        #endregion

		#region "Custom Batches"

		#region "Schemas functions"
		/// <summary>
        /// Gets the global template for the e-mail validation, creating it or refreshing its body
        /// </summary>
        /// <returns></returns>
        public secMessageNotificationTemplate GetTemplateFor_EmailValidation()
        {            
            bool isEditing = true;
            


            // Looks up the notification header by its action key and, on first use, creates one
            // with a fixed GuidMessageNotification, so the templates below have a header to attach
            // to.
            secMessageNotification templateHeader = secMessageNotificationsBR.Instance.GetBy(p => p.ActionKey == "email-validation").FirstOrDefault();
            if (templateHeader == null) {
                templateHeader = new secMessageNotification();
                templateHeader.ActionKey = "email-validation";
                templateHeader.TitleMessage = "Validación de correo electrónico";
                templateHeader.GuidMessageNotification = new Guid("{56F6B52A-B900-470B-9FD8-42F6E36C5051}");
                templateHeader = secMessageNotificationsBR.Instance.Create(templateHeader);
            }

            // Reads every non-deleted template of that header through the shared Instance, limited
            // to the ambient company when security is on.
            var templates = secMessageNotificationTemplatesBR.Instance.GetBy(p => p.secMessageNotification.GuidMessageNotification == templateHeader.GuidMessageNotification);


            secMessageNotificationTemplate template = null;

            // The body is a literal with MessageTokens values concatenated in for the recipient,
            // the registered address, the verification code and the validation link, which appears
            // both as the href and as the link text.
            string TemplateHtml = @"
<p>
    Hola " + MessageTokens.TO_USER + @",</p>
<p>
    Este correo es para comprobar la propiedad de la dirección de correo electrónico que haz registrado: <b>" + MessageTokens.EMAILUSER + @"</b>
</p>
<p>
   El código de verificación es:
</p>
<p>
    <STRONG><h1>" + MessageTokens.EMAILVERIFICATIONCODE + @"</h1></STRONG>
</p>
<p>
    Haz click en la siguiente dirección para verificar tu dirección de correo electrónico:
</p>

<p>
    <a href='" + MessageTokens.URLEMAILVALIDATION + @"'>" + MessageTokens.URLEMAILVALIDATION + @"</a>
    <br />

</p>


                    
                ";

            // With no template, a global one is created for the header, with this title and group
            // key. Otherwise only the first one found has its body replaced by this text and is
            // saved with Update, so its title and group key keep their stored values. Every call
            // rewrites the stored body.
            if (templates.Count == 0) {
                template = new secMessageNotificationTemplate();
                template.secMessageNotification = templateHeader;
                template.TemplateHtml = TemplateHtml;
                template.Title = "Plantilla global para validación de email";
                template.ActionGroupKey = "email-validation-global";
                template = secMessageNotificationTemplatesBR.Instance.Create(template);
            } else {
                if (isEditing) {
                    template = templates.FirstOrDefault();
                    template.TemplateHtml = TemplateHtml;
                    template = secMessageNotificationTemplatesBR.Instance.Update(template);

                } else {
                    template = templates.FirstOrDefault();
                }
            }


            // Returns the created template, or the object returned by Update when one already
            // existed.
            return template;

        }
        
        /// <summary>
        /// Gets the global template for the UI message shown when the e-mail is not validated, creating it or refreshing its body
        /// </summary>
        /// <returns></returns>
        public secMessageNotificationTemplate GetTemplateFor_UIMessageEmailNotValidated()
        {            
            bool isEditing = true;
            


            // The same header-then-template sequence as the e-mail validation method, keyed on
            // ui-email-not-validated and using its own fixed header key.
            secMessageNotification templateHeader = secMessageNotificationsBR.Instance.GetBy(p => p.ActionKey == "ui-email-not-validated").FirstOrDefault();
            if (templateHeader == null) {
                templateHeader = new secMessageNotification();
                templateHeader.ActionKey = "ui-email-not-validated";
                templateHeader.TitleMessage = "Mensaje que se muestra al usuario cuando su correo aún no ha sido validado";
                templateHeader.GuidMessageNotification = new Guid("{8AEA88AE-7AEE-4EE1-8BA3-808929887BD6}");
                templateHeader = secMessageNotificationsBR.Instance.Create(templateHeader);
            }

            var templates = secMessageNotificationTemplatesBR.Instance.GetBy(p => p.secMessageNotification.GuidMessageNotification == templateHeader.GuidMessageNotification);


            secMessageNotificationTemplate template = null;

            // Unlike the e-mail body, this text uses a single token, the global sender address.
            // Its label markup is stored as plain HTML in TemplateHtml.
            string TemplateHtml = @"
                Tu dirección correo electrónico <span class='label label-warning'> no ha sido validada</span> y 
                es necesario que sea verificada por medio de un código o haciendo click en un link 
                que se ha enviado a tu correo electrónico. Por favor verifica que la dirección <strong>" + MessageTokens.EMAILGLOBALSENDER + @"</strong>
                no se encuentre bloqueda en tu bandeja de entrada. Verifica si el correo que te enviamos 
                se encuentra en la carpeta de spam, si es así, por favor marca nuestro correo como
                NO Spam para que te podamos enviar alguna notificación importante relacionada con tu
                cuenta de seguridad.
                    
                ";

            // As in the e-mail method, an existing template only has its body overwritten on each
            // call. The title and ui-email-not-validated-global group key are set only when the
            // template is first created.
            if (templates.Count == 0) {
                template = new secMessageNotificationTemplate();
                template.secMessageNotification = templateHeader;
                template.TemplateHtml = TemplateHtml;
                template.Title = "Plantilla global para mensaje cuando el correo no ha sido validado";
                template.ActionGroupKey = "ui-email-not-validated-global";
                template = secMessageNotificationTemplatesBR.Instance.Create(template);
            } else {
                if (isEditing) {
                    template = templates.FirstOrDefault();
                    template.TemplateHtml = TemplateHtml;
                    template = secMessageNotificationTemplatesBR.Instance.Update(template);

                } else {
                    template = templates.FirstOrDefault();
                }
            }


            return template;

        }

        #endregion

        #endregion

        #endregion
    }
}
