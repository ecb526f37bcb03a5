/*
 * Exposes create, bulk create, update, delete, count and query operations for
 * secSyncMatchDefObject records under an ASP.NET Core area route, and hands all persistence to the
 * singleton secSyncMatchDefObjectsBR.Instance. Write paths turn each incoming
 * secSyncMatchDefObjectModel into a business object with GetBusinessObject, and read paths bind
 * each returned business object into a fresh model. Query paths go through GetByForShow, which
 * loads the records, places them in a UI model built by GetContextModel, and runs that model
 * through Showing for layout hooks. GetContextModel takes its property metadata from
 * GetProperties, which builds the definitions once per controller instance and keeps them in
 * _properties, then changes their visibility according to the form mode. Most replies go through
 * ResolveApiResponse, while delete and update answer non-REST requests with plain content or JSON.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secSyncMatchDefObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;
using SOLLAVO.Core;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using System.Web;
	
namespace SOLLAVO.Core.Security.Api.Controllers
{      
	/// <summary>
	/// The route template expands to the area plus the controller name without its Controller
	/// suffix, so actions are reached under SOLLAVOCoreSecurity/secSyncMatchDefObjects. The Agile
	/// marker pairs throughout mark regions where custom code is inserted, and each override whose
	/// body holds only such markers does nothing of its own.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secSyncMatchDefObjectsController : ControllerBase<secSyncMatchDefObjectModel>
	{
//Agile->START_USER_CODE_DEFINITION_SCOPE
//Agile->END_USER_CODE_DEFINITION_SCOPE

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secSyncMatchDefObjectModel>> e)
		{ 	  
//Agile->START_USER_CODE_ONFILTERSHOWING
//Agile->END_USER_CODE_ONFILTERSHOWING
		} 		
		/// <summary>
		/// IgnoreApi true keeps this and the other hook methods out of generated API descriptions,
		/// so they are not listed as callable endpoints.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secSyncMatchDefObjectModel>> e)
		{ 	  
//Agile->START_USER_CODE_ONEXPORTACTIONSCREATED
//Agile->END_USER_CODE_ONEXPORTACTIONSCREATED
		} 		
		[ApiExplorerSettings(IgnoreApi = true)]
	    protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secSyncMatchDefObjectModel>> e)
        {
//Agile->START_USER_CODE_ONDOWNLOADING
//Agile->END_USER_CODE_ONDOWNLOADING
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secSyncMatchDefObjectModel>> e)
		{ 	  
//Agile->START_USER_CODE_OnShowing
//Agile->END_USER_CODE_OnShowing
		} 
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secSyncMatchDefObjectModel>> e)
		{ 	  
//Agile->START_USER_CODE_OnUISettings
//Agile->END_USER_CODE_OnUISettings
		} 		
		/// <summary>
		/// Passes through the validity result it received, so this controller adds no authorization
		/// decision of its own unless code is placed between the markers.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)  
		{  
//Agile->START_USER_CODE_Authorization
//Agile->END_USER_CODE_Authorization
			
			return e.ValidResult;
			
		}  
		/// <summary>
		/// Creates one record from data.Item and picks the reply from data.ReturnType. A null value
		/// returns success with no payload, "key" returns only the new Id, and any other value, for
		/// example "model", returns the whole bound model.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secSyncMatchDefObjectModel> data, ContextRequest contextRequest)
		{            
            secSyncMatchDefObject o = secSyncMatchDefObjectsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                // The reply model is built from the business object that Create returned, not from
                // the input, so the reply reflects what Create handed back, including its Id.
                secSyncMatchDefObjectModel returnModel = new secSyncMatchDefObjectModel(o);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, returnModel.Id);
                }
                else
                {               
                    return ResolveApiResponse("success", null, null, returnModel);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
		}
		/// <summary>
		/// Converts every model in data.Items before making a single CreateBulk call. The reply
		/// carries no data, and an exception from conversion or from CreateBulk is not caught here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secSyncMatchDefObjectModel> data, ContextRequest contextRequest)
		{
		    List<secSyncMatchDefObject> o = new List<secSyncMatchDefObject>();
            foreach (secSyncMatchDefObjectModel model in data.Items)
            {
                o.Add(model.GetBusinessObject());
            }
            secSyncMatchDefObjectsBR.Instance.CreateBulk(o, contextRequest);            
            return ResolveApiResponse("success", null, null, null);			
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// Delegates to GetByJson, which holds the REST error handling.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// A context that lacks its company or user is replaced wholesale by GetContextRequest,
			// so a partly filled context from the caller is discarded rather than merged.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();

			// Both branches run the same base query. The REST branch only adds a catch that swaps
			// any exception for a fixed object with responseType "error", so REST callers never
			// see exception details.
			if (!base.IsRESTRequest)
			{
				return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else
			{ 
				try
				{
//Agile->START_USER_CODE_RestApi_ApiGetByJson
//Agile->END_USER_CODE_RestApi_ApiGetByJson

					return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					return base.Json(new { responseType = "error", errorMessage = "exception", message = "An unexpected error occurred." });
				}
			}
			
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// Counts the records matching filter and returns that number as the success payload,
			// for example 0 when nothing matches.
			int count = secSyncMatchDefObjectsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
	    protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passes dec true, so id must already be a plain Guid string. When no record exists,
            // GetByKey returns null and the success reply carries a null model.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

		/// <summary>
		/// Converts all models first and then deletes them in one Delete call. REST requests get a
		/// success reply or a generic error reply through ResolveApiResponse. Other requests get
		/// the text "ok" on success, or the exception's full text as JSON on failure. Conversion
		/// runs outside the try block, so its exceptions are not caught here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secSyncMatchDefObjectModel> models, ContextRequest contextRequest)
		{            
            List<secSyncMatchDefObject> el = new List<secSyncMatchDefObject>();
            foreach (secSyncMatchDefObjectModel model in models)
            {
                el.Add(model.GetBusinessObject());
            }
			try
			{
                secSyncMatchDefObjectsBR.Instance.Delete(el, contextRequest);
                if (base.IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }
            }
			catch(Exception Ex)
			{
                if (base.IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }
                else
                {
                    return Json(Ex.ToString());
                }
            }
		}

		/// <summary>
		/// Converts every model before any update runs. The replies follow the same REST and
		/// non-REST split as ApiDeleteGen, and conversion is likewise outside the try block.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secSyncMatchDefObjectModel> models, ContextRequest contextRequest)
		{            
            List<secSyncMatchDefObject> el = new List<secSyncMatchDefObject>();
            foreach (secSyncMatchDefObjectModel model in models)
            {
                el.Add(model.GetBusinessObject());
            }
			try
			{
                // When the request names specific properties, each record goes through
                // UpdateAgile, otherwise through Update. Records are sent one at a time in list
                // order, and an exception stops the loop at that record and jumps to the error
                // branch. A null contextRequest or CustomQuery throws inside the try and so also
                // ends in that branch.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {             
                    foreach (secSyncMatchDefObject secSyncMatchDefObject in el)
                    {
                        secSyncMatchDefObjectsBR.Instance.UpdateAgile(secSyncMatchDefObject, contextRequest);
                    }                        
                }
                else
                {
                    foreach (secSyncMatchDefObject secSyncMatchDefObject in el)
                    {
                        secSyncMatchDefObjectsBR.Instance.Update(secSyncMatchDefObject, contextRequest);
                    }
                }
                if (base.IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }
            }
			catch(Exception Ex)
			{
                if (base.IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }
                else
                {
                    return Json(Ex.ToString());
                }
            }
		}

		private void Validations(secSyncMatchDefObjectModel model)
		{
//Agile->START_USER_CODE_Validations
//Agile->END_USER_CODE_Validations
		}

		/// <summary>
		/// Returns its argument unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			//important (don't delete)
			return context;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secSyncMatchDefObjectModel> GetAll()
		{
			// Loads every record with an empty filter and a new ContextRequest whose only setting
			// is sorting by NameComputed in ascending order. The context is not taken from the
			// current request.
			var BO = secSyncMatchDefObjectsBR.Instance.GetBy("", new ContextRequest() {CustomQuery = new My.CustomQuery() {OrderBy = "NameComputed", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending} });
			var l = new List<secSyncMatchDefObjectModel>();
			secSyncMatchDefObjectModel model = null;
			foreach (secSyncMatchDefObject o in BO)
			{
				// Each record gets its own model instance, so the returned list holds no shared
				// models.
				model = new secSyncMatchDefObjectModel();
				model.Bind(o);
				l.Add(model);
			}
			return l;
		}

//Agile->START_USER_CODE_CUSTOM_CODE
//Agile->END_USER_CODE_CUSTOM_CODE

		ControllerEventArgs<secSyncMatchDefObjectModel> e = null;

		/// <summary>
		/// Holds the definitions built by GetProperties. Once set, this list is returned for every
		/// later call on this controller instance, whatever arguments those calls pass.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Short form that passes decripted false and no id.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
            // allProperties is true when specificProperties is null or empty. For example, passing
            // only "NameComputed" yields a single definition, provided the cache is still empty.
            bool allProperties = true; if (specificProperties != null && specificProperties.Length > 0) allProperties = false;
			List<CustomProperty> customProperties = new List<CustomProperty>();
			// Only the first call builds the list; see _properties.
			if (_properties == null)
			{
				var properties = new List<PropertyDefinition>();
				// The "id" value from the route or query has its dashes turned into slashes before
				// Utils.GetPropertyKey reads the GuidSyncMatchDefObject key from it. When
				// decripted is true, a supplied id is used as it is instead.
				string keyId = base.GetRouteDataOrQueryParam("id");
				if (keyId != null) {
					if (!decripted) {
						keyId = Utils.GetPropertyKey(keyId.Replace("-", "/"), "GuidSyncMatchDefObject");
					} else { 
						if (id.HasValue) keyId = id.Value.ToString();
					}
				}
				bool isNewRecord = true;
//Agile->START_USER_CODE_GetPropertiesInit
//Agile->END_USER_CODE_GetPropertiesInit
				bool isDefaultProperties = false;
//Agile->START_USER_CODE_GetPropertiesAdditionalDefaultPropertyValidation
//Agile->END_USER_CODE_GetPropertiesAdditionalDefaultPropertyValidation
				if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.CreateAndEdit) isDefaultProperties = true;
				// Each block below adds one definition only when all properties are wanted or its
				// name is listed. Each block starts a fresh customProperties list, so no two
				// definitions share one.
				if (allProperties || specificProperties.Contains("GuidSyncMatchDefObject"))
				{
					customProperties = new List<CustomProperty>();
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidSyncMatchDefObject", MaxLength = 0, IsRequired = true,IsHidden=true, SystemProperty=SystemProperties.IdPrimaryKey,IsDefaultProperty =false, SortBy = "GuidSyncMatchDefObject", TypeName="Guid", IsNavigationProperty = false,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// Marked IsForeignKey, which keeps the New and Edit steps in GetContextModel from
				// unhiding it.
				if (allProperties || specificProperties.Contains("GuidSyncMatchDef"))
				{
					customProperties = new List<CustomProperty>();
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidSyncMatchDef", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "GuidSyncMatchDef", TypeName="Guid", IsNavigationProperty = false,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (allProperties || specificProperties.Contains("GuidBusinessObject"))
				{
					customProperties = new List<CustomProperty>();
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 102, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidBusinessObject", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "GuidBusinessObject", TypeName="Guid", IsNavigationProperty = false,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// Bytes carries the Records system property and type Int32. Like CreatedDate and
				// UpdatedDate it is a system property, so New mode hides it.
				if (allProperties || specificProperties.Contains("Bytes"))
				{
					customProperties = new List<CustomProperty>();
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "Bytes", SystemProperty=SystemProperties.Records,TypeName="Int32", IsNavigationProperty = false,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (allProperties || specificProperties.Contains("CreatedDate"))
				{
					customProperties = new List<CustomProperty>();
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "CreatedDate", SystemProperty=SystemProperties.CreatedDate,TypeName="DateTime", IsNavigationProperty = false,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// Also flagged IsUpdatedDate, and it is the column GetContextModel sorts on by
				// default.
				if (allProperties || specificProperties.Contains("UpdatedDate"))
				{
					customProperties = new List<CustomProperty>();
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 117, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "UpdatedDate", IsUpdatedDate =true, SystemProperty=SystemProperties.UpdatedDate,TypeName="DateTime", IsNavigationProperty = false,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// A single reference to the related business object, chosen through an
				// AutoComplete control. The control is filled by a method named GetAll, shows Name
				// and uses GuidBusinessObject as the value. The custom properties record the
				// foreign key name and the path used for filtering.
				if (allProperties || specificProperties.Contains("secBusinessObject"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchDefObjects" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value="secBusinessObjects" });
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 106, ModuleKey = "SOLLAVOCoreSecurity" , BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects", PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.AutoComplete, GetMethodName = "GetAll",GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject", CustomProperties = customProperties, PropertyName = "secBusinessObject", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "secBusinessObject.Name", TypeName="SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/secBusinessObjects"});
				}
				// A one-to-many collection of sync items, marked IsNavigationPropertyMany and
				// sorted by the items' Bytes.
				if (allProperties || specificProperties.Contains("secSyncItems"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchDefObject" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncItems.GuidSyncItem" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value="secSyncItems" });
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 107, ModuleKey = "SOLLAVOCoreSecurity" , BusinessObjectKey = "secSyncItem", BusinessObjectSet = "secSyncItems", CustomProperties = customProperties, PropertyName = "secSyncItems", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "secSyncItems.Bytes", TypeName="SOLLAVOCoreSecurityModel.secSyncItem", IsNavigationProperty = true,IsNavigationPropertyMany=true, PathName = "SOLLAVOCoreSecurity/secSyncItems"});
				}
				if (allProperties || specificProperties.Contains("secSyncMatchProperties"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchDefObject" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchProperties.GuidSyncMatchProp" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value="secSyncMatchProperties" });
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 108, ModuleKey = "SOLLAVOCoreSecurity" , BusinessObjectKey = "secSyncMatchProperty", BusinessObjectSet = "secSyncMatchProperties", CustomProperties = customProperties, PropertyName = "secSyncMatchProperties", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "secSyncMatchProperties.ComputedEntityName", TypeName="SOLLAVOCoreSecurityModel.secSyncMatchProperty", IsNavigationProperty = true,IsNavigationPropertyMany=true, PathName = "SOLLAVOCoreSecurity/secSyncMatchProperties"});
				}
				// A single reference to the match definition, picked from a DropDownList rather
				// than AutoComplete. It pairs with the GuidSyncMatchDef foreign key defined above.
				if (allProperties || specificProperties.Contains("secSyncMatchDef"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchDefObjects" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDef.GuidSyncMatchDef" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value="secSyncMatchDefs" });
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 109, ModuleKey = "SOLLAVOCoreSecurity" , BusinessObjectKey = "secSyncMatchDef", BusinessObjectSet = "secSyncMatchDefs", PropertyNavigationKey = "GuidSyncMatchDef", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.DropDownList, GetMethodName = "GetAll",GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidSyncMatchDef", CustomProperties = customProperties, PropertyName = "secSyncMatchDef", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "secSyncMatchDef.Name", TypeName="SOLLAVOCoreSecurityModel.secSyncMatchDef", IsNavigationProperty = true,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/secSyncMatchDefs"});
				}
				// A collection navigation over the same secSyncMatchDef type as the single
				// reference above, sorted by Name.
				if (allProperties || specificProperties.Contains("secSyncMatchDefs"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchDefObject" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefs.GuidSyncMatchDef" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value="secSyncMatchDefs" });
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 110, ModuleKey = "SOLLAVOCoreSecurity" , BusinessObjectKey = "secSyncMatchDef", BusinessObjectSet = "secSyncMatchDefs", CustomProperties = customProperties, PropertyName = "secSyncMatchDefs", MaxLength = 0, Nullable = true,IsDefaultProperty =false, SortBy = "secSyncMatchDefs.Name", TypeName="SOLLAVOCoreSecurityModel.secSyncMatchDef", IsNavigationProperty = true,IsNavigationPropertyMany=true, PathName = "SOLLAVOCoreSecurity/secSyncMatchDefs"});
				}
				// The ComputedLinq expression joins the match definition's Name with the business
				// object's Name when both navigations are non-null, and yields String.Empty
				// otherwise. It is the only definition here with IsDefaultProperty true, and
				// GetAll sorts on it.
				if (allProperties || specificProperties.Contains("NameComputed"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "(p.secSyncMatchDef != null [AND] p.secBusinessObject != null ? p.secSyncMatchDef.Name  + [Quote] ([Quote]+ p.secBusinessObject.Name + [Quote]) [Quote] : String.Empty ) " });
//Agile->START_USER_CODE_samples
//Agile->END_USER_CODE_samples
					properties.Add(new PropertyDefinition { Order = 111, CustomProperties = customProperties, PropertyName = "NameComputed", MaxLength = 0, Nullable = true,IsDefaultProperty =true, SortBy = "NameComputed", TypeName="String", IsNavigationProperty = false,IsNavigationPropertyMany=false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// The list is cached even when only some properties were requested, so later calls
				// get that same subset.
				_properties = properties;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secSyncMatchDefObjectModel> uiModel)
		{
			// The UI model is wrapped in event args so OnVirtualLayoutSettings can change it, or
			// replace it, before it is copied back through the ref parameter.
			var oea = new MyEventArgs<UIModel<secSyncMatchDefObjectModel>>() {UIModel = uiModel};
//Agile->START_USER_CODE_OnShowingBegin
//Agile->END_USER_CODE_OnShowingBegin
			OnVirtualLayoutSettings(this, oea);
//Agile->START_USER_CODE_OnShowingEnd
//Agile->END_USER_CODE_OnShowingEnd
			if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields) 
				oea.UIModel.Properties.ForEach(p => p.IsHidden = false);
			// Any un-hiding done just above for an API wrapper that asked for all fields overrides
			// the hiding set by mode rules and layout hooks. The possibly replaced model is then
			// handed back to the caller.
			if (oea != null)
			{
				uiModel = oea.UIModel;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secSyncMatchDefObjectModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// A "q" query value, when present, is appended to filter, and the combined text is
			// URL-decoded below. For example, filter "" with q "Name%3Dx" becomes "Name=x".
			// Without a request, q is ignored.
			if(Request!=null)
				if (!String.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();

            // A null context is replaced by one that carries only the current context, not by
            // GetContextRequest as used elsewhere.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

			var businessObjects = secSyncMatchDefObjectsBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, this.GetUseMode(),contextRequest, extraParams);
			secSyncMatchDefObjectModel model = null;
			var l = new List<secSyncMatchDefObjectModel>();
			foreach (secSyncMatchDefObject o in businessObjects)
			{
				model = new secSyncMatchDefObjectModel();
				model.Bind(o);
				l.Add(model);
			}
			// The items go into a Find-mode UI model, so the Find visibility rules apply, and then
			// run through Showing.
			var uiModel = GetContextModel(UIModelContextTypes.Find,null);
			uiModel.Items = l;
			Showing(ref uiModel);
			return uiModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secSyncMatchDefObjectModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Returns only the items, but layout hooks in Showing still run on the way.
			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secSyncMatchDefObjectModel GetByKey(string id, ContextRequest contextRequest, Boolean dec)
		{
			// Fills includes with null and passes to the four-argument GetByKey, as the overload
			// below does with the context.
			return GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secSyncMatchDefObjectModel GetByKey(string id, string includes, Boolean dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		/// <summary>
		/// With dec true, id is parsed directly as a Guid. Otherwise dashes become slashes and
		/// Utils.GetPropertyKey extracts the key first. Either way, a malformed value makes the
		/// Guid constructor throw FormatException. Returns null when no record is found, and
		/// otherwise a model with IsNew set to false.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secSyncMatchDefObjectModel GetByKey(string id, string includes, ContextRequest contextRequest, Boolean dec)
		{
			secSyncMatchDefObjectModel model = null;
				var fullKey = id.Replace("-", "/");
				secSyncMatchDefObject o = null;
				bool Cancel = false;
				secSyncMatchDefObjectModel Item = null;
				// When the field e holds event args, a preset Item there is returned instead of
				// looking the record up.
				if (e != null) 
				{
					Cancel = e.Cancel;
					Item = e.Item;
				}
				
				if (!Cancel && Item == null)
				{
					var IdIs = Guid.Empty;
					if (dec)
					{
						IdIs = new Guid(id);
					}
					else
					{
						IdIs = new  Guid(Utils.GetPropertyKey(fullKey, null));
					}
					model = new secSyncMatchDefObjectModel();
                    // A missing context is filled from GetContextRequest before the business layer
                    // is queried.
                    if (contextRequest == null)
                    {
                        contextRequest = GetContextRequest();
                    }
                    o = secSyncMatchDefObjectsBR.Instance.GetByKey(IdIs ,this.GetUseMode(), contextRequest, includes);
					if (o != null) model.Bind(o); else return null;
				}
				else
				{
					model = Item;
				}
				model.IsNew = false;
			return model;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secSyncMatchDefObjectModel> GetContextModel(UIModelContextTypes formMode, secSyncMatchDefObjectModel model)
		{
			// Public entry point with no key decoding and no id.
			return GetContextModel(formMode, model, false, null); 
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secSyncMatchDefObjectModel> GetContextModel(UIModelContextTypes formMode, secSyncMatchDefObjectModel model, bool decript, Guid? id) 
		{
			// A fresh UI model is built on every call, filled with identity and routing names, and
			// given the property definitions. The switch below sets IsHidden on those definitions.
			// The list is the same object cached in _properties, so these changes carry into later
			// calls on the same controller instance.
			var uiModel = new UIModel<secSyncMatchDefObjectModel>(true, "secSyncMatchDefObjects");
			uiModel.UseMode = this.GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = this.GetOverrideApp();
			uiModel.ContextType = formMode;
			uiModel.Id = "secSyncMatchDefObject";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secSyncMatchDefObject";
			uiModel.EntitySetName = "secSyncMatchDefObjects";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction= "secSyncMatchDefObjects";
			uiModel.PropertyKeyName = "GuidSyncMatchDefObject";
//Agile->START_USER_CODE_GetContextModelPropertiesInit
//Agile->END_USER_CODE_GetContextModelPropertiesInit
			uiModel.Properties = this.GetProperties(uiModel, decript, id);
			// The default sort puts the most recent UpdatedDate first.
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.DESC;
			switch (formMode)
			{
				// Order matters. The first step unhides everything except a property named "Id"
				// and the foreign keys, and the second step hides system properties other than the
				// primary key. For example, CreatedDate is unhidden and then hidden again, while
				// GuidSyncMatchDefObject stays visible.
				case UIModelContextTypes.New:
					uiModel.Properties.Where((PropertyDefinition p) => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where((PropertyDefinition p) => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IdPrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
//Agile->START_USER_CODE_ModelNew
//Agile->END_USER_CODE_ModelNew
					break;
				case UIModelContextTypes.Edit:
					// Unhides everything that is not the primary key, a foreign key or named "Id",
					// so GuidSyncMatchDefObject keeps its hidden flag. Find returns null when
					// NameComputed is absent, so the next line expects that definition to be in
					// the list.
					uiModel.Properties.Where((PropertyDefinition p) => p.SystemProperty != SystemProperties.IdPrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Find((PropertyDefinition p) => p.PropertyName == "NameComputed").IsHidden = true;
					if(model != null){
//Agile->START_USER_CODE_ModelEdit
//Agile->END_USER_CODE_ModelEdit
					}
					break;
				case UIModelContextTypes.List:
//Agile->START_USER_CODE_ModelList
//Agile->END_USER_CODE_ModelList
					break;
				case UIModelContextTypes.Delete:
//Agile->START_USER_CODE_ModelDelete
//Agile->END_USER_CODE_ModelDelete
					break;
				case UIModelContextTypes.Find:
					// Shows UpdatedDate, NameComputed and the key column, each only if its
					// definition exists. This matters when the cached list was built for specific
					// properties.
					if (uiModel.Properties.Find((PropertyDefinition p) => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find((PropertyDefinition p) => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if (uiModel.Properties.Find((PropertyDefinition p) => p.PropertyName == "NameComputed") != null)
					{
						uiModel.Properties.Find((PropertyDefinition p) => p.PropertyName == "NameComputed").IsHidden = false;
					}
					if (uiModel.Properties.Find((PropertyDefinition p) => p.PropertyName == "GuidSyncMatchDefObject") != null)
					{
						uiModel.Properties.Find((PropertyDefinition p) => p.PropertyName == "GuidSyncMatchDefObject").IsHidden = false;
					}
//Agile->START_USER_CODE_ModelFind
//Agile->END_USER_CODE_ModelFind
					break;
				case UIModelContextTypes.BulkEdit:
//Agile->START_USER_CODE_ModelBulk_Edit
//Agile->END_USER_CODE_ModelBulk_Edit
					break;
			}
			// Defaults are applied after the mode rules, so they see the visibility that those
			// rules set.
			this.SetDefaultProperties(uiModel);
//Agile->START_USER_CODE_ModelEnd
//Agile->END_USER_CODE_ModelEnd
			return uiModel;
		}
	}
}
