/*
 * Serves the secCompanyModule entity through an ASP.NET Core API controller by overriding hooks of
 * a shared generic controller base. Create, bulk create, list, count, get-by-key, update and
 * delete requests are converted between API models and business objects and handed to the
 * singleton secCompanyModulesBR.Instance. Reads go through GetByForShow, which fetches business
 * objects, binds each one to a model and wraps the list in a UIModel built by GetContextModel.
 * GetContextModel takes property metadata from GetProperties, which builds it once per controller
 * object and caches it in _properties, and then changes which properties are hidden for the
 * requested form mode. REST requests get responses from ResolveApiResponse and other callers get
 * plain Content or Json results, and several paths replace exceptions with a generic error
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using MVCModels = SOLLAVO.Core.Security.Api.Models.secCompanyModules;
using ApiModels = SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	#region Generated Controller
	/// <summary>
	/// The route template resolves to the area name followed by the controller name without its
	/// "Controller" suffix, so requests arrive under SOLLAVOCoreSecurity/secCompanyModules. Every
	/// member below carries ApiExplorerSettings(IgnoreApi = true), which keeps it out of API
	/// explorer listings; the base class decides which hooks run for which request.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController()]
	public class secCompanyModulesController : SOLLAVO.Core.Api.Controllers.ControllerBase<MVCModels.secCompanyModuleModel>
	{
		#region Private variables
		/// <summary>
		/// Holds event arguments that GetByKey inspects before any database lookup. When this is
		/// non-null, its Cancel flag and its preset Item decide whether the business layer is
		/// queried at all, so setting it changes the result of every later key lookup on this
		/// controller object.
		/// </summary>
		private SOLLAVO.Core.Api.ControllerEventArgs<MVCModels.secCompanyModuleModel> e = null;
		/// <summary>
		/// Caches the full property metadata list after the first GetProperties call on this
		/// controller object. Later calls return this same list, and the same PropertyDefinition
		/// objects, whatever arguments they pass. IsHidden changes made by GetContextModel or
		/// Showing therefore stay on these shared definitions.
		/// </summary>
		private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
		#endregion
		#region Public View Methods

		#region Event Handlers
        /// <summary>
        /// Launched before query database for form filter object graph and dropdowns data
        /// </summary>
        /// <param name="sender">Origin</param>
        /// <param name="e">Contains the object UIModel&lt;secCompanyModuleModel&gt;</param>
        /// <remarks>If you need modify UIModel before query database, you can call this method by override</remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel>> e)
        {
#region Code Customized
#endregion //Code Customized
        }

        /// <summary>
        /// Launched after create model context module
        /// </summary>
        /// <param name="sender">Origin</param>
        /// <param name="e">Contains the object UIModel&lt;secCompanyModuleModel&gt;</param>
        /// <remarks>If you need modify UIModel before send to Views, you can call this method by override</remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel>> e)
        {
#region Code Customized
#endregion //Code Customized
        }
		
		  
        /// <summary>
        /// Launched when the generic methods finish download process
        /// </summary>
        /// <param name="sender">Origin</param>
        /// <param name="e">Contains the object ContextActionModel&lt;secCompanyModuleModel&gt;</param>
        /// <remarks>If you need modify ContextActionModel before send to Views, you can call this method by override</remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<ApiModels.secCompanyModules.secCompanyModuleModel>> e)
        {
#region Code Customized
#endregion //Code Customized
        }

        /// <summary>
        /// Launched after prepare filter UIModel, useful for final calculations, create custom columns or manipulate UIModel
        /// </summary>
        /// <param name="sender">Origin</param>
        /// <param name="e">Contains the object UIModel&lt;secCompanyModuleModel&gt;</param>
        /// <remarks>Useful to execute calculations of UIModel</remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel>> e)
        {
#region Code Customized
#endregion //Code Customized
        }
        /// <summary>
        /// Launched after prepare data model UIModel
        /// </summary>
        /// <param name="sender">Origin</param>
        /// <param name="e">Contains the object UIModel&lt;secCompanyModuleModel&gt;</param>
        /// <remarks>Useful to execute calculations of UIModel</remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel>> e)
        {
#region Code Customized
#endregion //Code Customized
        }
        /// <summary>
        /// Launched After authorize any access to the module, generally triggered by implicit Authorize attribute on class
        /// </summary>
        /// <param name="e">Contains the ValidResult object to permit or cancel authorization and return a custom message</param>
        /// <returns>True if should allow execute the method or False if should cancel access to the method</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
#region Code Customized
            // Hands back the ValidResult that arrived in the event arguments without changing it,
            // so the decision made before this hook stands as it is. A nullable bool is returned,
            // so true, false and null all pass through exactly as received.
            return e.ValidResult;
#endregion //Code Customized
        }
		#endregion //Event Handlers
		#region Generic Methods

		        /// <summary>
		/// Executes business object set of methods to create a new data entity
		/// </summary>
		/// <param name="data">Provides the data filled from client using the model and helps with the context of the request</param>
		/// <param name="contextRequest">Provides the context of the request</param>
		/// <returns>Ok if the generic methods finish successfully and Error if any error was raised, also set auto mapping for error back to UI</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(ApiWrapperCreate<ApiModels.secCompanyModules.secCompanyModuleModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
					{
            // The posted API model becomes a business object before Create is called. The response
            // is built from the entity that Create returns, not from the posted data, so the
            // client sees the entity in the form the business layer hands back.
            var businessObject = data.Item.GetBusinessObject();
		    SOLLAVO.Core.Security.BusinessObjects.secCompanyModule model = SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.Create(businessObject, contextRequest);
		    
					
#region Resolve Return type
				// ReturnType chooses the response payload. Null gives a bare success. "key" sends
				// only the new entity's Id. Any other non-null string, including an empty one,
				// sends the whole model. For example, ReturnType "key" returns graph.Id, while
				// "full" returns graph itself.
				if (data.ReturnType != null)
            {
                // The response model is built only when some return type was asked for, and it
                // wraps the entity that Create returned. Its Id therefore comes from the stored
                // entity, not from the request.
                ApiModels.secCompanyModules.secCompanyModuleModel graph = new ApiModels.secCompanyModules.secCompanyModuleModel(model);
				
                if (data.ReturnType == "key")
                    {
                        
                        return ResolveApiResponse("success", null, null, graph.Id);
                    }
					else
					{
						
						return ResolveApiResponse("success", null, null, graph);
					}
            }
            else
            {
                return ResolveApiResponse("success");
            }
#endregion

		}
        
        /// <summary>
		/// Executes business object set of methods to create a bulk of new data entities
		/// </summary>
		/// <param name="data">Provides the data filled from client using the model and helps with the context of the request</param>
		/// <param name="contextRequest">Provides the context of the request</param>
		/// <returns>Ok if the generic methods finish successfully and Error if any error was raised, also set auto mapping for error back to UI</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<ApiModels.secCompanyModules.secCompanyModuleModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Each posted item is converted in request order, and the whole list goes to the
            // business layer in a single CreateBulk call. There is no try block here, so an
            // exception from conversion or from CreateBulk leaves this method unhandled.
            List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule>();
            foreach (ApiModels.secCompanyModules.secCompanyModuleModel graph in data.Items)
            {
                businessObjects.Add(graph.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.CreateBulk(businessObjects, contextRequest);
			
#region Resolve Return type
			
			// A bulk create reports only success. No keys or models of the created entities are
			// sent back, whatever ReturnType the request carried, because this method never reads
			// it.
			return ResolveApiResponse("success");

#endregion

		}
				
					
		/// <summary>
		/// Executes methods to retrieve entities from method and return an Html view, Json Object, or a simple text
		/// </summary>
		/// <param name="filter">A filter string</param>
		/// <param name="pageSize">Number of rows per page</param>
		/// <param name="page">Page number</param>
		/// <param name="orderBy">Order by a column or alias</param>
		/// <param name="orderDir">Sort direction, 0 = Ascending, 1 = Descending</param>
		/// <param name="contextRequest">Provides the context of the request</param>
		/// <param name="extraParams">Additional parameters that are passed to the method by URI</param>	
		/// <returns>Html view, Json Object, or a simple text</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
			// Passes every argument unchanged to GetByJson, so changes to list behaviour belong in
			// that method rather than here.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}
		
#region Custom GetByJson Methods
		/// <summary>
		/// Executes methods to retrieve entities from method and return an Html view, Json Object, or a simple text
		/// </summary>
		/// <param name="filter">A filter string</param>
		/// <param name="pageSize">Number of rows per page</param>
		/// <param name="page">Page number</param>
		/// <param name="orderBy">Order by a column or alias</param>
		/// <param name="orderDir">Sort direction, 0 = Ascending, 1 = Descending</param>
		/// <param name="contextRequest">Provides the context of the request</param>
		/// <param name="extraParams">Additional parameters that are passed to the method by URI</param>	
		/// <returns>Html view, Json Object, or a simple text</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // The request context is replaced with GetContextRequest() when it is null, has no
            // Company, or has no User. For example, a context that has a Company but a null User
            // is still swapped out. Because the check short-circuits, a null contextRequest never
            // has its members read.
            if (!(contextRequest != null && contextRequest.Company != null) || contextRequest.User == null)
                contextRequest = GetContextRequest();
            // Non-REST requests go to GetByJsonBase outside the try block, so any exception they
            // raise propagates to the caller instead of becoming a JSON error.
            if (!IsRESTRequest)
#region Code Customized
                return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
#endregion //Code Customized
            // Only REST requests run inside this try. If GetByJsonBase throws, the response is a
            // JSON object with result "error", type "exception" and a fixed message, and no detail
            // from the caught exception is included.
            try
            {
#region Code Customized
                return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
#endregion //Code Customized
            }
#region Code Customized
			// | omit this catch line for get unhandler exceptions
            catch (Exception)
            {
                // A generic error message is returned in the response
                // body.
                return Json(new { result = "error", type = "exception", exception = "An error occurred while processing the request."});
            }
#endregion //Code Customized
        }
#endregion
#region Custom GetByRange Methods
		/// <summary>
		/// Executes methods to retrieve entities from method and return the count number
		/// </summary>
		/// <param name="filter">A filter string</param>
		/// <returns>Count number</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        { 
            // The filter string goes straight to the business layer's GetCount. The resulting
            // integer is then placed in the data slot of a success response rather than in the
            // message slots.
            int val = SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.GetCount(filter, contextRequest);
            
			// The count is the fourth argument, the same slot that other success responses use for
			// a model or a key.
			return ResolveApiResponse("success", null, null, val);
		}

#endregion
		#region Custom GetByKeyJson Methods
		/// <summary>
		/// Executes methods to retrieve entities from method and return an Json Object
		/// </summary>
		/// <param name="id">Identity to retrieve entity from the database</param>
		/// <param name="contextRequest">Provides the context of the request</param>
		/// <returns>Json Object</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// The true flag makes GetByKey parse id directly as Guid text, so a value such as
			// "3f2504e0-4f89-11d3-9a0c-0305e82c3301" works as is. Text that is not a valid Guid
			// makes the Guid constructor throw a FormatException. When no entity matches, the null
			// model is still sent back with status "success".
			MVCModels.secCompanyModuleModel model = GetByKey(id, contextRequest, true);
		    
			return ResolveApiResponse("success", null, null, model);
		}
#endregion
		#region Custom Delete Methods
		/// <summary>
		/// Executes methods to remove entities from method and return an Html view, Json Object, or a simple text
		/// </summary>
		/// <param name="models">List of models of the entity to remove</param>
		/// <param name="contextRequest">Provides the context of the request</param>
		/// <returns>Html view, Json Object, or a simple text</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<MVCModels.secCompanyModuleModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
						// The models are converted to business objects before the try block. An
						// exception thrown during conversion is therefore not turned into the
						// generic error response below.
						List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule>();
			foreach (MVCModels.secCompanyModuleModel graph in models)
            {
                businessObjects.Add(graph.GetBusinessObject());
			}
            try
            {
                // All objects are deleted in one call; an exception is returned to the client as
                // a generic error text instead of being rethrown.
                SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.Delete(businessObjects, contextRequest);
#region Resolve Response
				// A successful delete gives REST callers a structured success response and other
				// callers the literal text "ok".
				if (IsRESTRequest)
							return ResolveApiResponse("success");
                else
                		return Content("ok");
#endregion				

			}
			catch (Exception)
            {
#region Resolve Error
				// REST callers get a structured error response, other callers a bare JSON string
				// holding a generic error message.
				if (IsRESTRequest)
						return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                else
                		return Json("An error occurred while processing the request.");
#endregion
            }
		}
#endregion

		#region Custom Update Methods
		/// <summary>
		/// Executes methods to update entities from method and return an Html view, Json Object, or a simple text
		/// </summary>
		/// <param name="models">List of models of the entity to update</param>
		/// <param name="contextRequest">Provides the context of the request</param>
		/// <returns>Html view, Json Object, or a simple text</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<MVCModels.secCompanyModuleModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
						// As in the delete path, every model is converted before the try block, so
						// only failures after conversion, including the lookup of
						// SpecificProperties, reach the catch below.
						List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule>();
			foreach (MVCModels.secCompanyModuleModel graph in models)
            {
                businessObjects.Add(graph.GetBusinessObject());
			}
            try
            {
                // Chooses the update style: if the request's CustomQuery names any specific
                // properties, each object goes through UpdateAgile, and otherwise through Update.
                // contextRequest and its CustomQuery must both be set, and because this check sits
                // inside the try, a missing one ends in the generic error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var businessObject in businessObjects)
                    {
                        // Objects are sent one call at a time, each with an empty string array as
                        // the third argument. If one call throws, the loop stops and the catch
                        // answers, while the objects before it have already been passed to the
                        // business layer.
                        SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.UpdateAgile(businessObject, contextRequest, new string[] { });
                    }
                }
                else
                {
                    foreach (var businessObject in businessObjects)
                    {
                        // Full update, one business-layer call per object in request order. A
                        // failure part way through leaves the earlier objects already sent.
                        SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.Update(businessObject, contextRequest);
                    }
                }

#region Resolve Response
				// Same response rule as delete: a structured success for REST callers and the
				// plain text "ok" for everyone else.
				if (IsRESTRequest)
							return ResolveApiResponse("success");
                else
                		return Content("ok");
#endregion				

			}
			catch (Exception)
            {
#region Resolve Error
				// REST callers get status "error" with type "exception". Other callers get the
				// message as a bare JSON string, and no detail from the caught exception is
				// included in either case.
				if (IsRESTRequest)
						return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                else
                		return Json("An error occurred while processing the request.");
#endregion
            }
		}
#endregion
		#endregion

		#region Common View Functions
		private void Validations(MVCModels.secCompanyModuleModel model)
		{
		
		}
        #endregion
		#region Application Actions
		#region Code Customized

		/// <summary>
		/// Returns whatever object it is given, unchanged and uninspected.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}


		#endregion
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<MVCModels.secCompanyModuleModel> GetAll()
		{
			// Lists every entity through an empty filter and a context created right here, sorted
			// by CustomDomain in ascending order. No page size, company or user from the current
			// request is passed, so the result depends only on what the business layer does with
			// this bare context.
			List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule> list = SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.GetBy("", new ContextRequest() 
			{ 
				CustomQuery = new CustomQuery() 
				{ 
                   OrderBy = "CustomDomain", SortDirection = SortDirection.Ascending 
				} 
			});
			// Each business object is bound into a new model, which keeps the business layer's
			// ordering. An empty result gives an empty list, never null.
			List<MVCModels.secCompanyModuleModel> mvclist = new List<MVCModels.secCompanyModuleModel>();
			MVCModels.secCompanyModuleModel model = null;
			foreach (SOLLAVO.Core.Security.BusinessObjects.secCompanyModule o in list)
			{
				model = new MVCModels.secCompanyModuleModel();
				model.Bind(o);
				mvclist.Add(model);
			}
			return mvclist;
		}
		#endregion //Application Actions
        #region DataModel
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Convenience overload that assumes the route id is not yet decoded (decripted false)
            // and that no explicit id is supplied.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // When specificProperties is null or empty, every definition is built. Otherwise only
            // definitions whose PropertyName appears in it are built.
            bool allProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
                allProperties = false;
            // A fresh list is also created inside each block below, so no two definitions share
            // one CustomProperties list.
            List<CustomProperty> customProperties = new List<CustomProperty>();
			// Metadata is built only on the first call. The filter arguments of any later call are
			// ignored, because the cached list is returned as it is.
			if (_properties == null)
            {
            List<SOLLAVO.Core.Api.Models.PropertyDefinition> res = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
            // Reads "id" from the route or the query string. When the value is not yet decoded,
            // its hyphens are turned into slashes and it goes through Utils.GetPropertyKey with
            // the key name "GuidCompanyModule". When it is already decoded and an id argument is
            // present, the argument's string form is used.
            string qId = GetRouteDataOrQueryParam("id");
            if (qId != null)
			{
				if (!decripted)
					qId = Utils.GetPropertyKey(qId.Replace("-", "/"), "GuidCompanyModule");
				else
				{
					if (id.HasValue)
						qId = id.Value.ToString();
				}
			}
            // Each block follows the same pattern and is gated on an exact, case-sensitive name
            // match. For example, specificProperties { "GuidModule", "CustomDomain" } yields only
            // the definitions with Order 100 and 121, and "guidmodule" matches nothing.
            if (allProperties || specificProperties.Contains("GuidModule"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // GuidModule is flagged as a foreign key. GetContextModel's Create and Update branches
            // skip foreign-key properties when they unhide fields, so this one keeps whatever
            // IsHidden it had.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 100, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("GuidCompanyModule"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // The primary key is required and hidden by default. GetContextModel names it as
            // PropertyKeyName, the Create branch shows it, and the ShowFiltered branch makes it
            // visible in lists.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 101, CustomProperties = customProperties, PropertyName = "GuidCompanyModule", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.PrimaryKey, IsDefaultProperty = false, SortBy="GuidCompanyModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalBytes"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 102, CustomProperties = customProperties, PropertyName = "TotalBytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalBytes", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalDeleted"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 103, CustomProperties = customProperties, PropertyName = "TotalDeleted", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalDeleted", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalDeletedBytes"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 104, CustomProperties = customProperties, PropertyName = "TotalDeletedBytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalDeletedBytes", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalItems"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 105, CustomProperties = customProperties, PropertyName = "TotalItems", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalItems", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("UpdatedDateTotals"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 106, CustomProperties = customProperties, PropertyName = "UpdatedDateTotals", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="UpdatedDateTotals", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("GuidAppTemplate"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 107, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidAppTemplate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="GuidAppTemplate", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("StartDate"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 108, CustomProperties = customProperties, PropertyName = "StartDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="StartDate", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("Bytes"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // Bytes is marked as the Sequence system property. Because it is a system property
            // other than the primary key, the Create branch hides it through SetHide.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 109, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="Bytes", SystemProperty= SystemProperties.Sequence, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("CreatedDate"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // CreatedDate carries the CreateDate system property, so the Create branch hides it
            // and the Update branch unhides it.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 110, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="CreatedDate", SystemProperty= SystemProperties.CreateDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("UpdatedDate"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // UpdatedDate has Order 158, outside the run from 100 to 144 used by the others, and
            // it is the one definition with IsUpdatedDate set. GetContextModel also uses it as the
            // default sort column, in descending order.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 158, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="UpdatedDate", IsUpdatedDate = true, SystemProperty=  SystemProperties.UpdateDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalUsers"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 112, CustomProperties = customProperties, PropertyName = "TotalUsers", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalUsers", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalUserRoles"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 113, CustomProperties = customProperties, PropertyName = "TotalUserRoles", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalUserRoles", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalAuditCatalogs"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 114, CustomProperties = customProperties, PropertyName = "TotalAuditCatalogs", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalAuditCatalogs", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("CompanyChildren"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 115, CustomProperties = customProperties, PropertyName = "CompanyChildren", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="CompanyChildren", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("ChildrenTotalBytes"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 116, CustomProperties = customProperties, PropertyName = "ChildrenTotalBytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="ChildrenTotalBytes", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalBytesWithChildren"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 117, CustomProperties = customProperties, PropertyName = "TotalBytesWithChildren", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalBytesWithChildren", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("TotalUserRolesWithChildren"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 118, CustomProperties = customProperties, PropertyName = "TotalUserRolesWithChildren", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="TotalUserRolesWithChildren", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("DefaultInPublic"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 119, CustomProperties = customProperties, PropertyName = "DefaultInPublic", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="DefaultInPublic", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("HideFromPublic"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 120, CustomProperties = customProperties, PropertyName = "HideFromPublic", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="HideFromPublic", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("CustomDomain"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // CustomDomain is the only definition with IsDefaultProperty set to true. It allows up
            // to 100 characters, GetAll sorts by it, and the ShowFiltered mode shows it.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 121, CustomProperties = customProperties, PropertyName = "CustomDomain", MaxLength = 100, Nullable = true, IsDefaultProperty = true, SortBy="CustomDomain", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("DisableThirdPartyProviders"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 122, CustomProperties = customProperties, PropertyName = "DisableThirdPartyProviders", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="DisableThirdPartyProviders", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("FaceBookAppId"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // The provider id and secret strings that follow allow up to 300 characters. The
            // Recaptcha and Office365 strings further down allow 255.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 123, CustomProperties = customProperties, PropertyName = "FaceBookAppId", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy="FaceBookAppId", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("FacebookAppSecret"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 124, CustomProperties = customProperties, PropertyName = "FacebookAppSecret", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy="FacebookAppSecret", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("MicrosoftClientId"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 125, CustomProperties = customProperties, PropertyName = "MicrosoftClientId", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy="MicrosoftClientId", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("MicrosoftClientSecret"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 126, CustomProperties = customProperties, PropertyName = "MicrosoftClientSecret", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy="MicrosoftClientSecret", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("GoogleClientId"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 127, CustomProperties = customProperties, PropertyName = "GoogleClientId", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy="GoogleClientId", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("GoogleClientSecret"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 128, CustomProperties = customProperties, PropertyName = "GoogleClientSecret", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy="GoogleClientSecret", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("PreventChangeCompany"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 129, CustomProperties = customProperties, PropertyName = "PreventChangeCompany", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy="PreventChangeCompany", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("RecaptchaPublicKey"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // Recaptcha and Office365 values use a MaxLength of 255, unlike the 300 used for the
            // earlier provider strings.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 130, CustomProperties = customProperties, PropertyName = "RecaptchaPublicKey", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy="RecaptchaPublicKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("RecaptchaPrivateKey"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 131, CustomProperties = customProperties, PropertyName = "RecaptchaPrivateKey", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy="RecaptchaPrivateKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("Office365ClientId"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 132, CustomProperties = customProperties, PropertyName = "Office365ClientId", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy="Office365ClientId", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("Office365ClientSecret"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 133, CustomProperties = customProperties, PropertyName = "Office365ClientSecret", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy="Office365ClientSecret", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("Office365Authority"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 134, CustomProperties = customProperties, PropertyName = "Office365Authority", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy="Office365Authority", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            if (allProperties || specificProperties.Contains("secAppTemplate"))
            {
			customProperties = new List<CustomProperty>();
            // The three custom properties give the foreign-key set name, the path used to filter
            // by the related key, and the related set name. Single lookups here use the plural
            // "secCompanyModules" as the Fk value, while the collection blocks below use the
            // singular.
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModules" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secAppTemplate.GuidAppTemplate" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secAppTemplates" });
            #region Code Customized
            #endregion //Code Customized
            // A single-valued lookup navigation. It is filled by calling GetAll on the
            // secAppTemplates set, shows Title, stores GuidAppTemplate, and sorts by
            // secAppTemplate.Title.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 135, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secAppTemplate", BusinessObjectSet="secAppTemplates", PropertyNavigationKey="GuidAppTemplate", PropertyNavigationText="Title", NavigationPropertyType=NavigationPropertyTypes.Lookup, GetMethodName="GetAll", GetMethodParameters="", GetMethodDisplayText="Title", GetMethodDisplayValue="GuidAppTemplate", CustomProperties = customProperties, PropertyName = "secAppTemplate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secAppTemplate.Title", TypeName = "SOLLAVOCoreSecurityModel.secAppTemplate", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secAppTemplates" });
            }
            if (allProperties || specificProperties.Contains("secComModSettings"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModule" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secComModSettings.GuidCompModSetting" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secComModSettings" });
            #region Code Customized
            #endregion //Code Customized
            // A collection navigation (IsNavigationPropertyMany). Unlike the lookups, it sets no
            // PropertyNavigationKey, display text or GetMethod fields, and it sorts on a column of
            // the child entity.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 136, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secComModSetting", BusinessObjectSet="secComModSettings", CustomProperties = customProperties, PropertyName = "secComModSettings", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secComModSettings.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secComModSetting", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secComModSettings" });
            }
            if (allProperties || specificProperties.Contains("secCompany"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModules" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });
            #region Code Customized
            #endregion //Code Customized
            // Company lookup, built the same way as the template lookup but with Name as the
            // display and sort column and GuidCompany as the stored value.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 137, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secCompany", BusinessObjectSet="secCompanies", PropertyNavigationKey="GuidCompany", PropertyNavigationText="Name", NavigationPropertyType=NavigationPropertyTypes.Lookup, GetMethodName="GetAll", GetMethodParameters="", GetMethodDisplayText="Name", GetMethodDisplayValue="GuidCompany", CustomProperties = customProperties, PropertyName = "secCompany", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompany.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secCompanies" });
            }
            if (allProperties || specificProperties.Contains("secModule"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModules" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
            #region Code Customized
            #endregion //Code Customized
            // Module lookup, filled from secModules through GetAll. It shows Name and stores
            // GuidModule, the same name as the foreign-key property defined at Order 100.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 138, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secModule", BusinessObjectSet="secModules", PropertyNavigationKey="GuidModule", PropertyNavigationText="Name", NavigationPropertyType=NavigationPropertyTypes.Lookup, GetMethodName="GetAll", GetMethodParameters="", GetMethodDisplayText="Name", GetMethodDisplayValue="GuidModule", CustomProperties = customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secModules" });
            }
            if (allProperties || specificProperties.Contains("secCompModConfigs"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModule" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompModConfigs.GuidCompModConfig" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompModConfigs" });
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 139, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secCompModConfig", BusinessObjectSet="secCompModConfigs", CustomProperties = customProperties, PropertyName = "secCompModConfigs", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompModConfigs.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secCompModConfig", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secCompModConfigs" });
            }
            if (allProperties || specificProperties.Contains("secCompAppBizObjects"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModule" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompAppBizObjects.GuidCompAppBizObject" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompAppBizObjects" });
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 140, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secCompAppBizObject", BusinessObjectSet="secCompAppBizObjects", CustomProperties = customProperties, PropertyName = "secCompAppBizObjects", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompAppBizObjects.TotalDeleted", TypeName = "SOLLAVOCoreSecurityModel.secCompAppBizObject", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secCompAppBizObjects" });
            }
            if (allProperties || specificProperties.Contains("secCompAppFeatures"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModule" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompAppFeatures.GuidCompAppFeature" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompAppFeatures" });
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 141, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secCompAppFeature", BusinessObjectSet="secCompAppFeatures", CustomProperties = customProperties, PropertyName = "secCompAppFeatures", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompAppFeatures.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secCompAppFeature", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secCompAppFeatures" });
            }
            if (allProperties || specificProperties.Contains("secCompAppHistories"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModule" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompAppHistories.GuidCompAppHistory" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompAppHistories" });
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 142, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secCompAppHistory", BusinessObjectSet="secCompAppHistories", CustomProperties = customProperties, PropertyName = "secCompAppHistories", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompAppHistories.TotalCreated", TypeName = "SOLLAVOCoreSecurityModel.secCompAppHistory", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secCompAppHistories" });
            }
            if (allProperties || specificProperties.Contains("secInvoices"))
            {
			customProperties = new List<CustomProperty>();
            customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyModule" });
            customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secInvoices.GuidInvoice" });
            customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secInvoices" });
            #region Code Customized
            #endregion //Code Customized
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 143, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secInvoice", BusinessObjectSet="secInvoices", CustomProperties = customProperties, PropertyName = "secInvoices", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secInvoices.CurrencyCode", TypeName = "SOLLAVOCoreSecurityModel.secInvoice", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secInvoices" });
            }
            if (allProperties || specificProperties.Contains("SizeTextComputed"))
            {
            customProperties = new List<CustomProperty>();
            #region Code Customized
            #endregion //Code Customized
            // SizeTextComputed is the only definition here that sets no SortBy, and its TypeName
            // is the lowercase "string" rather than the "String" the other text properties use.
            res.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order = 144, CustomProperties = customProperties, PropertyName = "SizeTextComputed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "string", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
            }
            #region Code Customized
			#endregion //Code Customized
            // The list is stored before it is returned, so even a call that asked for only a few
            // specific properties leaves behind a cache holding just that subset.
            _properties = res;
            return _properties;
            }
            else
            {
                // Returns the shared cached instance, so callers that change IsHidden on these
                // definitions change them for every later UIModel built on this controller object.
                return _properties;
            }
        }
        #endregion
		#region UIModel
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel> uiModel)
        {
			// The event arguments wrap the UIModel, and the override invoked here is
			// OnVirtualLayoutSettings. Any replacement UIModel it sets on the arguments is carried
			// back to the caller below.
			var OnVirtualShowingEventArgs = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, OnVirtualShowingEventArgs);
			// When the request's ApiWrapper asks for all fields, every property is unhidden. Those
			// are the cached definitions, so later UIModels built on this controller object show
			// them as well.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
            OnVirtualShowingEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

            // Writes the possibly replaced UIModel back through the ref parameter, which is how
            // GetByForShow picks up changes made by the layout hook.
            if (OnVirtualShowingEventArgs != null)
                uiModel = OnVirtualShowingEventArgs.UIModel;

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // The "q" value is added only when a Request exists and q is non-empty. For example,
            // filter "a%3Db" decodes to "a=b", and with q "c" the filter becomes "a=bc".
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
			// With no context supplied, a new one is created that carries only the current
			// Context.CurrentContext, and no company or user is filled in here.
			if (contextRequest == null)
			{
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
			}
            // The combined filter goes to the business layer.
            List<SOLLAVO.Core.Security.BusinessObjects.secCompanyModule> list = SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            // Each returned business object is bound into its own new model, which keeps the
            // business layer's order. An empty result leaves Items as an empty list.
            MVCModels.secCompanyModuleModel model = null;
            List<MVCModels.secCompanyModuleModel> mvclist = new List<MVCModels.secCompanyModuleModel>();
            foreach (SOLLAVO.Core.Security.BusinessObjects.secCompanyModule o in list)
            {
                model = new MVCModels.secCompanyModuleModel();
                model.Bind(o);
                mvclist.Add(model);
            }

            // The UIModel is built in ShowFiltered mode with no single model, so the ShowFiltered
            // branch of GetContextModel decides which columns are visible before Items are
            // attached.
            SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel> uiModel = GetContextModel(UIModelContextTypes.ShowFiltered, null);
            uiModel.Items = mvclist;
			
			// Showing runs last, so the layout hook and the all-fields rule see the finished
			// UIModel with its items attached.
			Showing(ref uiModel); //Prepare Get By type
            return uiModel;
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<MVCModels.secCompanyModuleModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// Reuses the full display path, including GetContextModel and Showing, and then keeps
			// only the bound items.
			SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        
      
        [ApiExplorerSettings(IgnoreApi = true)]
        protected MVCModels.secCompanyModuleModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			// Overload with no includes. It passes the given context through, and the main
			// overload fills in a context when that one is null.
			return GetByKey(id, null, contextRequest, dec);
		}
		
        [ApiExplorerSettings(IgnoreApi = true)]
        protected MVCModels.secCompanyModuleModel GetByKey(string id, string includes, bool dec)
		{
			// Overload with no context. The main overload then falls back to GetContextRequest().
			return GetByKey(id, includes, null, dec);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
        protected MVCModels.secCompanyModuleModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            MVCModels.secCompanyModuleModel model = null;
			// The hyphen-to-slash form is used only when the id is not decoded. The decoded path
			// parses the original id instead.
			string qId = id.Replace("-", "/");
            bool cancel = false;
            MVCModels.secCompanyModuleModel item = null;
            // Preset event arguments can block the lookup (Cancel) or supply a ready model (Item).
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            #region Code Customized

            #endregion //Code Customized
            // The business layer is queried only when nothing cancelled the lookup and no item was
            // preset.
            if (!cancel && item == null)
            {
                Guid gId = Guid.Empty;
				// Decoded ids are parsed directly as Guid text, so a malformed value throws a
				// FormatException from the Guid constructor.
				if (dec)
				{
					gId = new Guid(id);
				}
				else
				{
					// Undecoded ids go through Utils.GetPropertyKey first, and its result must be
					// Guid text for the constructor to succeed.
					gId = new Guid(Utils.GetPropertyKey(qId, null));
				}
                model = new MVCModels.secCompanyModuleModel();
				
				// The context is resolved only here, after the Guid has been parsed, so an
				// unparseable id fails before any context is fetched.
				if (contextRequest == null)
				{
				    contextRequest = GetContextRequest();
				}
                // When the key is not found, the method returns null at once, and the new model is
                // discarded without having IsNew set.
                SOLLAVO.Core.Security.BusinessObjects.secCompanyModule o = SOLLAVO.Core.Security.BR.secCompanyModulesBR.Instance.GetByKey(gId, GetUseMode(), contextRequest, includes);
                if (o != null)
                    model.Bind(o);
                else
                    return null;
				}
            else
            {
                // The preset item is returned in place of a database result, and it still gets
                // IsNew cleared below.
                model = item;
            }

            // Every model returned from here is marked as existing, both one bound from the
            // database and one taken from the preset item.
            model.IsNew = false;
            return model;
        }
        #endregion

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel> GetContextModel(UIModelContextTypes formMode, MVCModels.secCompanyModuleModel model)
        {
            // Public overload that passes decript false and no id through to GetProperties.
            return GetContextModel(formMode, model, false, null);
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<MVCModels.secCompanyModuleModel> GetContextModel(UIModelContextTypes formMode, MVCModels.secCompanyModuleModel model, bool decript, Guid? id)
        {
            // Builds the UIModel and fills in the fixed identifiers for this entity: module,
            // namespace, entity and set names, routing names and the key property name.
            UIModel<MVCModels.secCompanyModuleModel> uiModel = new UIModel<MVCModels.secCompanyModuleModel>(true, "secCompanyModules");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secCompanyModule";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secCompanyModule";
            uiModel.EntitySetName = "secCompanyModules";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secCompanyModules";
            uiModel.PropertyKeyName = "GuidCompanyModule";
            // Properties come from GetProperties and may be the cached list, so the hiding changes
            // made below apply to shared definitions.
            uiModel.Properties = GetProperties(uiModel, decript, id);
			// Default ordering is UpdatedDate with the newest first, set before the mode switch so
			// a branch could still change it.
			uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;
            switch (formMode)
            {
                // Create first shows every property not named "Id" and not a foreign key, and then
                // hides system properties other than the primary key. For example,
                // GuidCompanyModule becomes visible while Bytes, CreatedDate and UpdatedDate are
                // hidden through SetHide.
                case UIModelContextTypes.Create:
					#region Code Customized
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					#endregion //Code Customized
					break;
				
                // Update shows properties that are not named "Id", not the primary key and not
                // foreign keys. A property with no SystemProperty compares as not equal to
                // PrimaryKey, so it counts here. GuidCompanyModule therefore stays hidden, while
                // CreatedDate, UpdatedDate and Bytes become visible.
                case UIModelContextTypes.Update:
					#region Code Customized
					uiModel.Properties.Where(p => p.PropertyName != "Id" && (p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey)).ToList().ForEach(p => p.IsHidden = false);
					if (model != null)
					{
                        #region Hide internal behavior values

                        #endregion
					}
					#endregion //Code Customized
					break;
					
				
			    // ShowFilteredAllFields, Show and Filter leave the definitions exactly as
			    // GetProperties returned them.
			    case UIModelContextTypes.ShowFilteredAllFields:
					break;
					
                case UIModelContextTypes.Show:
					break;
					
				
                // List views show three columns explicitly: UpdatedDate, CustomDomain and the
                // otherwise hidden GuidCompanyModule. Each is changed only when the property list
                // contains it, which matters when the cache holds only a subset of the properties.
                case UIModelContextTypes.ShowFiltered:
					#region Code Customized
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "CustomDomain") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "CustomDomain").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyModule") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyModule").IsHidden = false;
					}
					#endregion //Code Customized
					break;
                case UIModelContextTypes.Filter:
					break;
            }
            // SetDefaultProperties runs after every mode-specific change, so whatever it applies
            // sees the visibility settings that the branch above has just made.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion //Common View Functions
	}
	#endregion //Generated Controller
}
