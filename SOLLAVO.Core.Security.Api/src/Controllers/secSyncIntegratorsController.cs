/*
 * Serves create, bulk create, count, query, key lookup, update and delete requests for
 * secSyncIntegrator records, turning incoming models into business objects and handing the data
 * work to the secSyncIntegratorsBR.Instance singleton. Listing requests run from GetBy through
 * GetByForShow: records are loaded and bound to models, then wrapped in a Find-mode UI model whose
 * property definitions come from GetProperties and are adjusted by Showing. GetProperties builds
 * the definition list once and caches it in _properties. GetContextModel then changes the IsHidden
 * flags on those same cached objects, so each context change carries into later calls on the same
 * instance. Key lookups turn the id string into a Guid, either by parsing it directly or by first
 * decoding it through Utils.GetPropertyKey.
 */
using System.Linq;
using System.IO;
using System.Data;
using System.Runtime.InteropServices;
using System;
using System.Web;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using Newtonsoft.Json;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Http;


namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// The route template joins the area name with the controller name, so every action here lives
	/// under the area segment followed by secSyncIntegrators.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secSyncIntegratorsController : ControllerBase<Models.secSyncIntegrators.secSyncIntegratorModel>
    {
		#region Events

		SOLLAVO.Core.Api.ControllerEventArgs<Models.secSyncIntegrators.secSyncIntegratorModel> e = null;

		//Overrridables
		/// <summary>
		/// Se dispara antes de que se muestre la vista cuando se buscan los datos para mostrar en la grilla de resultados.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<Models.secSyncIntegrators.secSyncIntegratorModel>> e)
		{
		}
		/// <summary>
		/// These overrides are empty, so the base class's event arguments pass through untouched;
		/// IgnoreApi keeps every member marked with it out of the generated API description.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<Models.secSyncIntegrators.secSyncIntegratorModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<Models.secSyncIntegrators.secSyncIntegratorModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<Models.secSyncIntegrators.secSyncIntegratorModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<Models.secSyncIntegrators.secSyncIntegratorModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
		{
			// Adds no authorization rule of its own and hands back whatever validity the arguments
			// already carry, including null.
			return e.ValidResult;
		}

		#endregion
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(ApiWrapperCreate<Models.secSyncIntegrators.secSyncIntegratorModel> data, ContextRequest contextRequest)
		{
			// The posted item is turned into a business object and created in one call; the
			// returned entity is used only when the caller asks for return data.
			var createdSecSyncIntegrator = SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            object returnData = null;
            // A null ReturnType leaves returnData null. The exact string "key" returns only the
            // new Id, and any other value returns the full model, so "Key" with a capital K yields
            // the whole model.
            if (data.ReturnType != null) {
                var model = new Models.secSyncIntegrators.secSyncIntegratorModel(createdSecSyncIntegrator);
                if(data.ReturnType == "key"){
                    returnData = model.Id ;
                }
                else {
                    returnData = model;
                }
            }

			// Success is reported even when returnData is null, so a caller that sent no
			// ReturnType gets an empty data payload.
			return ResolveApiResponse("success", null, null, returnData);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secSyncIntegrators.secSyncIntegratorModel> data, ContextRequest contextRequest)
		{
			// Every item is converted before anything is stored, so one failed conversion stops
			// the whole batch before CreateBulk runs.
			List<secSyncIntegrator> secSyncIntegrators = new List<secSyncIntegrator>();
            foreach (var model in data.Items) {
	            secSyncIntegrators.Add(model.GetBusinessObject());
            }
			// The whole list goes to the business layer in a single CreateBulk call, and the
			// response carries no created data or keys.
			SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.CreateBulk(secSyncIntegrators, contextRequest);

            return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			return GetByJson(filter,pageSize,page,orderBy,orderDir, contextRequest, extraParams);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{  
			// If any of the context, its Company or its User is missing, the whole context is
			// replaced by GetContextRequest(), so a partly filled context is discarded rather than
			// completed.
			if(contextRequest is null || contextRequest.Company is null || contextRequest.User is null) {
				contextRequest = GetContextRequest() ;
			}

            // For non-REST callers, exceptions from the base query propagate unchanged; only REST
            // callers get them turned into a JSON error object.
            if(!IsRESTRequest) {
				return GetByJsonBase(filter,pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}

			try {
				return GetByJsonBase(filter,pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			catch (Exception) {
				// The error body carries a generic error message.
				return Json(new {status="error",title="exception",errorMessage="An error occurred while processing the request."});
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The filter string goes straight to the business layer's GetCount, and the count is
			// wrapped in a success envelope.
			var result = SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, result);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// Passing true means the id must already be a plain Guid string. A missing record
			// yields a null result that is still reported as success.
			var result = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, result);
		}

 		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<Models.secSyncIntegrators.secSyncIntegratorModel> models, ContextRequest contextRequest)
		{
		    // Conversion happens outside the try block, so an exception from GetBusinessObject is
		    // not turned into the error responses below.
		    List<secSyncIntegrator> secSyncIntegrators = new List<secSyncIntegrator>();
            foreach (var model in models) {
				secSyncIntegrators.Add(model.GetBusinessObject());
            }
			
			try
			{
				// All models are deleted through one Delete call with the full list.
				SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.Delete(secSyncIntegrators, contextRequest); 
				if(IsRESTRequest) {
				    return ResolveApiResponse("success", string.Empty, string.Empty, null);
                }
				// Non-REST callers get the plain text "ok" instead of the status envelope.
				return Content("ok");
			}
			catch(Exception)
			{
                if(IsRESTRequest) {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
				// Non-REST callers receive a generic error message serialised as a JSON string rather
				// than the status envelope.
				return Json("An error occurred while processing the request.");
			}
		}
        			
 		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<Models.secSyncIntegrators.secSyncIntegratorModel> models, ContextRequest contextRequest)
		{
	        // As with delete, conversion runs before the try, so conversion failures escape the
	        // error handling.
	        List<secSyncIntegrator> secSyncIntegrators = new List<secSyncIntegrator>();
            foreach (var model in models) {
		         secSyncIntegrators.Add(model.GetBusinessObject());
            }
			try
			{
                // A non-empty SpecificProperties list sends each item through UpdateAgile; for
                // example, a list holding only "Bytes" selects UpdateAgile for every item. If
                // CustomQuery or SpecificProperties is null, the exception lands in the catch
                // below and becomes an error response.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0) {
                    foreach (var secSyncIntegrator in secSyncIntegrators) {
					    SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.UpdateAgile(secSyncIntegrator, contextRequest);
                    }
                } 
                else {
                    // Items are updated one at a time, so when a later item throws, the earlier
                    // ones have already been passed to the business layer.
                    foreach (var secSyncIntegrator in secSyncIntegrators) {
					    SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.Update(secSyncIntegrator, contextRequest);
                    }
                }
				if(IsRESTRequest) {
				    return ResolveApiResponse("success", string.Empty, string.Empty, null);
                }
				return Content("ok");
			}
			catch(Exception)
			{
                if(IsRESTRequest) {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
				return Json("An error occurred while processing the request.");
			}
		}
 
		private void Validations(Models.secSyncIntegrators.secSyncIntegratorModel model)
        {  
        }
     
		[ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
			return context;
        }
        
		[ApiExplorerSettings(IgnoreApi = true)]
        public List<Models.secSyncIntegrators.secSyncIntegratorModel> GetAll()
        {
			// Uses an empty filter and a new context request whose query sorts by Bytes in
			// ascending order. Unlike the other reads, no current context or use mode is passed.
			var source = SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.GetBy("", new ContextRequest() {
					CustomQuery = new CustomQuery() {OrderBy = "Bytes", SortDirection = SortDirection.Asc}
			});

            var results = new List<Models.secSyncIntegrators.secSyncIntegratorModel>();
            Models.secSyncIntegrators.secSyncIntegratorModel model = null;
            // Each entity is bound into a fresh model so that no model instance is shared between
            // items.
            foreach(var item in source) {
                model = new Models.secSyncIntegrators.secSyncIntegratorModel();
                model.Bind(item);
                results.Add(model);
            }
            return results;            
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Calls the full overload with decrypted set to false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties array selects all ten definitions; otherwise only
            // names that match exactly (case-sensitive) are added, e.g. {"Bytes","secCompany"}
            // yields the Order 105 and 107 entries.
            var getAllPropeties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                getAllPropeties = false;
            }
            List<CustomProperty> _extendedProperties = new List<CustomProperty>();
            // The list is built only while _properties is null; later calls return the cached list
            // as is, whatever specificProperties, decrypted or id they pass.
            if(_properties == null)
            {
                _properties = new List<PropertyDefinition>();
                var guidSyncIntegrator = GetRouteDataOrQueryParam("id");
                if( guidSyncIntegrator != null ){
                    if( !decripted ) {
                        guidSyncIntegrator = Utils.GetPropertyKey(guidSyncIntegrator.Replace(Uri.EscapeUriString("-"), "/"), "GuidSyncIntegrator");
                    }
                    else {
                        if (id.HasValue) guidSyncIntegrator = id.Value.ToString();
                    }
                }

				var showAllFields = false;
				if( uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Download ) showAllFields = true;
					
                if (getAllPropeties || specificProperties.Contains("GuidSyncIntegrator"))
                {
                    // A new CustomProperty list is created for every definition so that no
                    // definition shares or inherits another's custom properties.
                    _extendedProperties = new List<CustomProperty>();
                    // The key definition starts hidden and required and is tagged as the ID system
                    // property; GetContextModel relies on that tag to keep it hidden in New mode.
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 100, CustomProperties = _extendedProperties, PropertyName = "GuidSyncIntegrator", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.ID, IsDefaultProperty = false , SortBy = "GuidSyncIntegrator", TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"  });
                }
                if (getAllPropeties || specificProperties.Contains("GuidSyncMatchDef"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    // Foreign-key definitions are skipped by the unhide passes for Edit and New in
                    // GetContextModel, so they keep their flags there.
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 101, IsForeignKey = true, CustomProperties = _extendedProperties, PropertyName = "GuidSyncMatchDef", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "GuidSyncMatchDef", TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"  });
                }
                if (getAllPropeties || specificProperties.Contains("CreatedDate"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 102, CustomProperties = _extendedProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime",  IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"  });
                }
                if (getAllPropeties || specificProperties.Contains("CreatedBy"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 103, CustomProperties = _extendedProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"  });
                }
                if (getAllPropeties || specificProperties.Contains("OwnerCompany"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 104, IsForeignKey = true, CustomProperties = _extendedProperties, PropertyName = "OwnerCompany", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "OwnerCompany", TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"  });
                }
                if (getAllPropeties || specificProperties.Contains("Bytes"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    // Bytes is the only definition marked as the default property, and it is one
                    // of the three that Find mode unhides.
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 105, CustomProperties =_extendedProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32" , IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (getAllPropeties || specificProperties.Contains("UpdatedDate"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    // This definition is added seventh but carries Order 116, while the navigation
                    // entries that follow use 107 to 109.
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 116, CustomProperties =_extendedProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"})

					  ;
                }
                if (getAllPropeties || specificProperties.Contains("secCompany"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    // The navigation definition stores its foreign-key name, the path used for
                    // filtering (secCompany.GuidCompany) and the target set name as custom
                    // properties.
                    _extendedProperties.Add(new CustomProperty {Name = "Fk", Value = "secSyncIntegrators" });
                    _extendedProperties.Add(new CustomProperty {Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    _extendedProperties.Add(new CustomProperty {Name = "BusinessObjectSetName", Value = "secCompanies" });
                    // For lookups the definition names GetAll as the method to call, with Name as
                    // the display text and GuidCompany as the value; sorting goes through
                    // secCompany.Name.
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 107, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompany", BusinessObjectSet = "secCompanies", PropertyNavigationKey = "GuidCompany", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Simple, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidCompany", CustomProperties = _extendedProperties, PropertyName = "secCompany", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "secCompany.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany",  IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secCompanies"  });
                }
                if (getAllPropeties || specificProperties.Contains("secSyncMatchDef"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    _extendedProperties.Add(new CustomProperty {Name = "Fk", Value = "secSyncIntegrators" });
                    _extendedProperties.Add(new CustomProperty {Name = "FiltrablePropertyPathName", Value = "secSyncMatchDef.GuidSyncMatchDef" });
                    _extendedProperties.Add(new CustomProperty {Name = "BusinessObjectSetName", Value = "secSyncMatchDefs" });
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 108, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secSyncMatchDef", BusinessObjectSet = "secSyncMatchDefs", PropertyNavigationKey = "GuidSyncMatchDef", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Simple, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidSyncMatchDef", CustomProperties = _extendedProperties, PropertyName = "secSyncMatchDef", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "secSyncMatchDef.Name", TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDef",  IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secSyncMatchDefs"  });
                }
                if (getAllPropeties || specificProperties.Contains("secSyncItems"))
                {
                    _extendedProperties = new List<CustomProperty>();
                    _extendedProperties.Add(new CustomProperty {Name = "Fk", Value = "secSyncIntegrator" });
                    _extendedProperties.Add(new CustomProperty {Name = "FiltrablePropertyPathName", Value = "secSyncItems.GuidSyncItem" });
                    _extendedProperties.Add(new CustomProperty {Name = "BusinessObjectSetName", Value = "secSyncItems" });
                    // This is the only to-many navigation (IsNavigationPropertyMany true), and it
                    // sorts by secSyncItems.Bytes; no lookup method is set for it.
                    _properties.Add( new SOLLAVO.Core.Api.Models.PropertyDefinition {Order = 109, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secSyncItem", BusinessObjectSet = "secSyncItems", CustomProperties = _extendedProperties, PropertyName = "secSyncItems", MaxLength = 0, Nullable = true, IsDefaultProperty = false , SortBy = "secSyncItems.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secSyncItem",  IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secSyncItems"  });
                }

                // The list just built is the cached instance, so callers that change its
                // definitions change the cache.
                return _properties;
            }
            else
            {
                return _properties;
            }
		}

        /// <summary>
        /// Holds the property-definition cache for this controller instance; null means it has not
        /// been built yet.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

 		[ApiExplorerSettings(IgnoreApi = true)]
       	private void Showing(ref UIModel<Models.secSyncIntegrators.secSyncIntegratorModel> uiModel)
		{
			// The model is wrapped in event arguments so that OnVirtualLayoutSettings can change
			// it or replace it.
			var ev = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<Models.secSyncIntegrators.secSyncIntegratorModel>>() {
				UIModel = uiModel
			};
			OnVirtualLayoutSettings(this, ev);
			
			// When the wrapper asks for all fields, every definition is unhidden after the layout
			// hook runs, overriding any hiding done by the hook or by GetContextModel.
			if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields){
			    ev.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			
			// Assigning back through ref means a hook that swaps in a different UIModel changes
			// the caller's model too.
			if(ev != null) 
			    uiModel = ev.UIModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Models.secSyncIntegrators.secSyncIntegratorModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			// When no request is attached, only the decoded filter is used and the "q" query value
			// is ignored.
			if(Request != null)
				if(!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter = filter + Request.Query["q"].ToString();
					
			// A missing context is replaced by a new one carrying only Context.CurrentContext, not
			// the GetContextRequest() result used elsewhere.
			if(contextRequest == null) {
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}

			// Paging, ordering, the use mode and the extra parameters go to the business layer
			// unchanged; each returned entity is then bound into its own model.
			var source = SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			Models.secSyncIntegrators.secSyncIntegratorModel model = null;
			var models = new List<Models.secSyncIntegrators.secSyncIntegratorModel>();
			foreach(var item in source) {
				model = new Models.secSyncIntegrators.secSyncIntegratorModel();
				model.Bind(item);
				models.Add(model);
			}
			
			// The Find-mode context model supplies the property definitions and visibility, and
			// the loaded models become its Items before Showing runs.
			var newUIModel = GetContextModel(UIModelContextTypes.Find, null);
			newUIModel.Items = models;
			
			Showing(ref newUIModel);
			return newUIModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<Models.secSyncIntegrators.secSyncIntegratorModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Goes through the full display path, so filter decoding, the "q" append and Showing
			// all apply, and only the items are kept.
			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secSyncIntegrators.secSyncIntegratorModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// Includes are passed as null, so only the default related data is requested.
			return GetByKey(id, null, contextRequest, dec);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secSyncIntegrators.secSyncIntegratorModel GetByKey(string id,string includes, bool dec)
		{
			// A null context here is later replaced by GetContextRequest() inside the full
			// overload.
			return GetByKey(id,includes,null,dec);
		}
		
 		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secSyncIntegrators.secSyncIntegratorModel GetByKey(string id,string includes,ContextRequest contextRequest, bool dec)
		{
			Models.secSyncIntegrators.secSyncIntegratorModel model = null;
			SOLLAVO.Core.Api.ControllerEventArgs<Models.secSyncIntegrators.secSyncIntegratorModel> e = null;
			// Uri.EscapeUriString leaves "-" unchanged, so this turns every dash into a slash;
			// "ab-cd" becomes "ab/cd" before decoding.
			var routeId = id.Replace(Uri.EscapeUriString("-"), "/");
			
			var cancel = false;
			Models.secSyncIntegrators.secSyncIntegratorModel item = null;
			if(e != null)
			{
				cancel = e.Cancel;
				item = e.Item;
			}
			if(!cancel && item == null)
			{
				Guid toReturn = Guid.Empty;
				// With dec set, the raw id is parsed directly and routeId is not used; otherwise
				// routeId is decoded through Utils.GetPropertyKey and must produce a Guid string.
				if(dec)
				{
					
					// new Guid throws FormatException for a malformed string and
					// ArgumentNullException for null; neither is caught in this method.
					toReturn = new Guid(id);
				}
				else
				{
					toReturn = new Guid(Utils.GetPropertyKey(routeId, null));
				}
				

				model = new Models.secSyncIntegrators.secSyncIntegratorModel();
				if(contextRequest == null) {
					// The context is resolved only when a lookup is actually made.
					contextRequest = GetContextRequest();
				}
				
				var source = SOLLAVO.Core.Security.BR.secSyncIntegratorsBR.Instance.GetByKey(toReturn, GetUseMode(), contextRequest, includes);
				// A missing record returns null right away, so IsNew is set only on models that
				// were found.
				if(source != null)
                   model.Bind(source);
				else
				   return null;
			}
			else
			{
				model = item;
			}
			
			// Marks the model as an existing record so that it is not treated as new.
			model.IsNew = false;
			return model;
			
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Models.secSyncIntegrators.secSyncIntegratorModel> GetContextModel(UIModelContextTypes formMode, Models.secSyncIntegrators.secSyncIntegratorModel model)
		{
			return GetContextModel(formMode,model,false, null);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<Models.secSyncIntegrators.secSyncIntegratorModel> GetContextModel(UIModelContextTypes formMode, Models.secSyncIntegrators.secSyncIntegratorModel model, bool decript, Guid? id)
		{
			// A new UI model is built on every call, but the Properties assigned below are the
			// shared cached definitions.
			var uiModel = new UIModel<Models.secSyncIntegrators.secSyncIntegratorModel>(true, "secSyncIntegrators");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			
			uiModel.Id = "secSyncIntegrator";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secSyncIntegrator";
            uiModel.EntitySetName = "secSyncIntegrators";
           	uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secSyncIntegrators";            	
               	uiModel.PropertyKeyName = "GuidSyncIntegrator";
            
			// Because GetProperties returns the cached list, the visibility changes in the switch
			// below change the same definition objects for later calls on this controller
			// instance.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			
			// UI models default to sorting ascending by UpdatedDate, unlike GetAll, which sorts by
			// Bytes.
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Asc;
			
			switch(formMode) {
	
				case UIModelContextTypes.Edit:
					
					// Edit mode first unhides every definition that is not a foreign key and not
					// named "Id", so GuidSyncIntegrator becomes visible.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);

					// Each system property other than ID is then passed to SetHide by name, which
					// covers CreatedDate, CreatedBy, Bytes and UpdatedDate when they are present.
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.ID ).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					
					break;

				case UIModelContextTypes.New:
			
					// New mode unhides everything except the ID system property, foreign keys and
					// "Id", so GuidSyncIntegrator keeps its initial hidden flag.
					uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.ID && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					
					break;
				// ShowAll, Download and Show leave the flags as they are, which may include
				// changes left on the cached definitions by earlier calls.
				case UIModelContextTypes.ShowAll:
				
					break;
					
				case UIModelContextTypes.Download:
				
					break;
					
				case UIModelContextTypes.Find:
				
					// Find mode unhides Bytes, UpdatedDate and GuidSyncIntegrator, each only if it
					// is in the cached list; a list built from specificProperties may lack some of
					// them.
					if(uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
					}
		
					if(uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
		
					if(uiModel.Properties.Find(p => p.PropertyName == "GuidSyncIntegrator") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidSyncIntegrator").IsHidden = false;
					}

					break;
				case UIModelContextTypes.Show:
					
					break;
			}
			
			// Default properties are applied last, after the mode-specific visibility changes.
			SetDefaultProperties(uiModel);
			
			return uiModel;
		}
    }
}
