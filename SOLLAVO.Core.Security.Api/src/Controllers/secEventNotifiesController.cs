/*
 * Exposes secEventNotify records through the SOLLAVO API. Incoming models are turned into business
 * objects with GetBusinessObject and passed to the secEventNotifiesBR singleton to create, bulk
 * create, update, delete, count and look up by key. Results come back as models bound from the
 * business objects. List reads go through GetByForShow, which fetches, binds each item and wraps
 * the list in a UIModel built by GetContextModel. GetContextModel takes its property definitions
 * from GetProperties, which builds them once per controller instance and caches them in
 * _properties, then adjusts their visibility for the form mode; Showing runs last so a layout hook
 * and the AllFields flag can still change what is visible.
 */
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;


namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Controller that manages all methods to handle instances of the 'secEventNotify' business object.
	/// </summary>
	[ApiController, Area("SOLLAVOCoreSecurity"), Route("[area]/[controller]")]
	public class secEventNotifiesController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>
	{

		private SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> e = null;
		/// <summary>
		/// Cache of property definitions filled by the first GetProperties call on this controller
		/// instance. Every later call returns this same list, and GetContextModel changes IsHidden
		/// on its entries in place, so those changes carry over to later context models built by
		/// the same instance.
		/// </summary>
		private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

		#region " Overridable custom actions "

		/// <summary>
		/// These UI hooks are empty overrides, so this controller adds no behaviour at those
		/// stages.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
		{
			// Passes through the authorization result the event args already carry, so this
			// controller adds no rule of its own.
			return e.ValidResult;
		}

		#endregion

		#region " Api Actions "

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// The response model is built from the object that Create returns rather than from the
			// posted model, so values set by Create appear in the reply.
			var newObj = SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// ReturnType picks the payload: null gives a success response with no data, "key"
			// gives only the new Id, and any other value gives the full model.
			if (data.ReturnType != null)
			{
				var newObjResponse = new SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel(newObj);
				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, newObjResponse.Id);
				}
				else
				{
					return ResolveApiResponse("success", null, null, newObjResponse);
				}
			}
			else
			{
				return ResolveApiResponse("success", null, null, null);
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// All items are converted first and then passed to CreateBulk in one call, so a
			// conversion failure stops before anything reaches the business layer.
			List<SOLLAVO.Core.Security.BusinessObjects.secEventNotify> listResult = new List<SOLLAVO.Core.Security.BusinessObjects.secEventNotify>();
			foreach(var model in data.Items)
			{
				listResult.Add(model.GetBusinessObject());
			}

			SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.CreateBulk(listResult, contextRequest);
			// No created data is returned, whatever ReturnType holds.
			return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
			// Delegates to GetByJson so that its context check and REST error handling also apply
			// to API calls.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
			// A context missing its company or user is replaced whole by the one from
			// GetContextRequest, not merged, so any other settings on the passed context are
			// dropped in that case.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = GetContextRequest();
			}
			// Only REST callers get exceptions turned into a JSON error carrying a generic
			// message; other callers see the exception propagate.
			if (!IsRESTRequest)
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else
			{
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					return Json(new { status = "error", type = "exception", message = "An error occurred while processing the request." });
				}
			}
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// The filter goes to GetCount as given. Unlike GetByForShow, it is not URL-decoded and
			// no "q" query value is appended, so the same request can filter differently here than
			// in list reads.
			int count = SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// dec is true, so id must be a plain GUID string, parsed directly rather than decoded
			// through Utils.GetPropertyKey. A record that is not found still yields a success
			// status with null data.
			var response = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, response);
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// Every model is converted outside the try block, so an exception from
			// GetBusinessObject propagates instead of becoming the generic error reply.
			List<SOLLAVO.Core.Security.BusinessObjects.secEventNotify> listResult = new List<SOLLAVO.Core.Security.BusinessObjects.secEventNotify>();
			foreach(var model in models)
			{
				listResult.Add(model.GetBusinessObject());
			}
			try
			{
				// The whole list goes to Delete in a single call.
				SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.Delete(listResult, contextRequest);
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				else
				{
					return Content("ok");
				}
			}
			catch (Exception)
			{
				// Non-REST callers get "ok" as plain content on success and a generic error message
				// as JSON on failure.
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			List<SOLLAVO.Core.Security.BusinessObjects.secEventNotify> listResult = new List<SOLLAVO.Core.Security.BusinessObjects.secEventNotify>();
			foreach(var model in models)
			{
				listResult.Add(model.GetBusinessObject());
			}
			try
			{
				// When the request names specific properties, each item goes to UpdateAgile with
				// an empty string array; otherwise each goes to Update. A null CustomQuery or
				// SpecificProperties throws here and ends in the catch below as the generic error.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var item in listResult)
					{
						SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.UpdateAgile(item, contextRequest, new string[]{ });
					}
				}
				else
				{
					// Items are updated one at a time, so when one throws, the items before it
					// have already been passed to Update and the rest are not attempted.
					foreach (var item in listResult)
					{
						SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.Update(item, contextRequest);
					}
				}
				
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				else
				{
					return Content("ok");
				}
			}
			catch (Exception)
			{
				// The reply shape matches ApiDeleteGen: REST callers get an error response, and
				// other callers get the message as a JSON string.
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}

		#endregion

		private void Validations(SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel model)
		{
			
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public List<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> GetAll()
		{
			// Reads every record with an empty filter, sorted by Conditions ascending. It uses a
			// fresh ContextRequest that holds only that sort, with no company or user set here.
			var list = SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery { OrderBy = "Conditions", SortDirection = SortDirection.Ascending } });
			var uiList = new List<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>();
			SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel model = null;
			foreach(var item in list)
			{
				// A new model is created for each item; reusing one instance would make every list
				// entry the same object.
				model = new SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel();
				model.Bind(item);
				uiList.Add(model);
			}
			return uiList;
		}

		#region " Private Methods "

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
		{
			// Forwards with decripted false and no id.
			return GetProperties(uiModel, false, null, specificProperties);
		}



		/// <summary>
		/// Gets the business properties of the business object and maps them to UI properties
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// allProperties stays true when specificProperties is null or empty; otherwise only
			// the named properties are defined. Example: specificProperties {"Title"} yields just
			// the Title definition with Order 103, but only while the cache is still empty.
			bool allProperties = true;
			if(specificProperties != null && specificProperties.Length > 0)
			{
				allProperties = false;
			}
	
			List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
			// Only the first call builds the list. Later calls take the else branch and return the
			// cached list without looking at uiModel, decripted, id or specificProperties.
			if(_properties == null)
			{
				var propDefinitions = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
				string idRouteValue = GetRouteDataOrQueryParam("id");
				if(idRouteValue != null)
				{
					if(!decripted)
					{
						idRouteValue = Utils.GetPropertyKey(idRouteValue.Replace("-", "/"), "GuidEventNotify");
					}
					else
					{                            
						if (id != null) idRouteValue = id.Value.ToString();
					}
				}
                bool addProp = true;
                bool fillMemberData = false;
                if (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Update || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Create 
					|| uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Show)
                {
                    fillMemberData = true;
                }
                // addProp is reset from allProperties before each block. Each block adds its
                // definition when all properties are wanted or when its name is listed in
                // specificProperties.
                addProp = allProperties;
				if(addProp || specificProperties.Contains("GuidEventNotify"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					// The key is required and hidden and is marked SystemProperties.Key.
					// GetContextModel relies on that mark to keep it out of the Create hiding pass
					// and the Update unhiding pass.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidEventNotify", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Key, IsDefaultProperty = false                                                                           ,SortBy = "GuidEventNotify" , TypeName = "Guid"    , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("GuidEventApp"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					// IsForeignKey excludes this column from the Create and Update unhiding passes
					// in GetContextModel.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidEventApp", MaxLength = 0, Nullable = true, IsDefaultProperty = false                                                                                  ,SortBy = "GuidEventApp" , TypeName = "Guid"    , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("Conditions"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					// Conditions is the only definition with IsDefaultProperty true, and GetAll
					// sorts by it.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "Conditions", MaxLength = 0, Nullable = true, IsDefaultProperty = true                                                                                   ,SortBy = "Conditions" , TypeName = "String"    , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("Title"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					// Title is the only definition given a MaxLength, 255; all others use 0.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "Title", MaxLength = 255, Nullable = true, IsDefaultProperty = false                                                                                     ,SortBy = "Title" , TypeName = "String"    , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("Enabled"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "Enabled", MaxLength = 0, Nullable = true, IsDefaultProperty = false                                                                                     ,SortBy = "Enabled" , TypeName = "Boolean"    , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("Bytes"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					// Bytes is marked as the concurrency field. Together with CreatedDate and
					// UpdatedDate it carries a non-key SystemProperty, so Create mode hides all
					// three through SetHide.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.ConcurrencyField, TypeName = "Int32"    , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("CreatedDate"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 106, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate, TypeName = "DateTime" , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("UpdatedDate"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					// Order 118 is higher than the 108 and 109 of the navigation properties below.
					// GetContextModel uses this column, descending, as the default sort.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 118, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate, TypeName = "DateTime"                   , IsNavigationProperty = false, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("secEventApp"))
				{
					// Each navigation block starts its own custom property list, naming the
					// foreign key, the filter path and the related set.
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secEventNotifies" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secEventApp.GuidEventApp" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secEventApps" });
					// A single-valued navigation to secEventApp shown as a static list. Options
					// come from a GetAll method with no parameters, display NameKey and store
					// GuidEventApp, and sorting uses secEventApp.NameKey.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 108, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secEventApp", BusinessObjectSet = "secEventApps", PropertyNavigationKey = "GuidEventApp", PropertyNavigationText = "NameKey", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.StaticList, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "NameKey", GetMethodDisplayValue = "GuidEventApp", CustomProperties = customProperties, PropertyName = "secEventApp", MaxLength = 0, Nullable = true, IsDefaultProperty = false                                                   , SortBy = "secEventApp.NameKey" , TypeName = "SOLLAVOCoreSecurityModel.secEventApp"    , IsNavigationProperty = true, IsNavigationPropertyMany = false,PathName= "SOLLAVOCoreSecurity/secEventApps" });
				}
				addProp = allProperties;
				if(addProp || specificProperties.Contains("secEventNotifyTos"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secEventNotify" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secEventNotifyTos.GuidEventNotifyTo" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secEventNotifyTos" });
					// A many-valued navigation to secEventNotifyTo records, with no static-list
					// settings; sorting uses the related Email.
					propDefinitions.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 109, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secEventNotifyTo", BusinessObjectSet= "secEventNotifyTos", CustomProperties = customProperties, PropertyName = "secEventNotifyTos", MaxLength = 0, Nullable = true, IsDefaultProperty = false                                                   , SortBy = "secEventNotifyTos.Email" , TypeName = "SOLLAVOCoreSecurityModel.secEventNotifyTo"    , IsNavigationProperty = true, IsNavigationPropertyMany = true,PathName= "SOLLAVOCoreSecurity/secEventNotifyTos" });
				}
				
				// Stored before returning so the next call on this instance takes the else branch.
				_properties = propDefinitions;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> uiModel)
		{
			SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>> e = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>>
			{
				UIModel = uiModel
			};
			
			// The layout hook runs first, so the AllFields check below unhides every property even
			// if the hook hid some.
			OnVirtualLayoutSettings(this, e);
			if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				//set all hidden properties to visible
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			if (e != null)
			{
				// Copying back through the ref parameter lets a hook that swapped e.UIModel
				// replace the caller's model.
				uiModel = e.UIModel;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = System.Web.HttpUtility.UrlDecode(filter);
			if(Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();

			// A null context gets a new ContextRequest that holds only the current context. A
			// non-null one is used as it is, even without a company or user, unlike in GetByJson.
			if (contextRequest == null)
            {
				contextRequest = new SOLLAVO.Core.My.ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}
			// Paging, ordering and the use mode from GetUseMode all go to the business layer; this
			// method only binds the results.
			var secEventNotifies = SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel objSec = null;
			var listSecResult = new List<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>();
			foreach(var obj in secEventNotifies)
			{
				objSec = new SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel();
				objSec.Bind(obj);
				listSecResult.Add(objSec);
			}
			// Index mode decides which columns GetContextModel unhides for the list.
			var contextModel = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.Index, null);
			contextModel.Items = listSecResult;
			Showing(ref contextModel);
			return contextModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			var contextModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			
			// Only the bound items are returned. The UIModel metadata and any property changes
			// made by Showing are dropped.
			return contextModel.Items;
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			// The short overloads pass null for the missing argument. A null context is replaced
			// later by GetContextRequest.
			return GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel result = null;
			SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> e = null;
			// Dashes in the id become slashes before decoding; only the dec false path uses this
			// converted value.
			string primaryKey = id.Replace("-", "/");

			var cancel = false;
			SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel p_model = null;

			if (e != null)
			{
				cancel = e.Cancel;
				p_model = e.Item;
			}
			if (!cancel && p_model == null)
			{
				Guid primaryKeyValue = Guid.Empty;
				// With dec true, id is parsed directly as a GUID, which throws FormatException for
				// any other text. With dec false, primaryKey is decoded through
				// Utils.GetPropertyKey and its result is parsed.
				if(dec){
					primaryKeyValue = new Guid(id);
				}
				else{
					primaryKeyValue = new Guid(Utils.GetPropertyKey(primaryKey, null));
				}

				result = new SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel();
				if(contextRequest == null){
					contextRequest = GetContextRequest();
				}
				// includes is passed through to the business layer. A null lookup result makes the
				// method return null instead of an empty model.
				var eventNotify = SOLLAVO.Core.Security.BR.secEventNotifiesBR.Instance.GetByKey(primaryKeyValue, GetUseMode(), contextRequest, includes);
				if (eventNotify != null)
					result.Bind(eventNotify);
				else
					return null;
			}
			else
			{
				result = p_model;
			}
			// Every non-null result is marked as an existing record.
			result.IsNew = false;
			return result;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel model, bool decript, Guid? id)
		{
			UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel> contextModel = new UIModel<SOLLAVO.Core.Security.Api.Models.secEventNotifies.secEventNotifyModel>(true, "secEventNotifies");
			contextModel.UseMode = this.GetUseMode();
			contextModel.Controller = this;
			contextModel.OverrideApp = GetOverrideApp(null);
			contextModel.ContextType = formMode;
			contextModel.Id = "secEventNotify";
			contextModel.ModuleKey = "SOLLAVOCoreSecurity";
			contextModel.ModuleNamespace = "SOLLAVO.Core.Security";
			contextModel.EntityKey = "secEventNotify";
			contextModel.EntitySetName = "secEventNotifies";
			contextModel.AreaAction = "SOLLAVOCoreSecurity";
			contextModel.ControllerAction = "secEventNotifies";
			contextModel.PropertyKeyName = "GuidEventNotify";
			// The definitions come from the per-instance cache, so the visibility changes below
			// modify shared objects.
			contextModel.Properties = GetProperties(contextModel, decript, id);
			contextModel.SortBy = "UpdatedDate";
			contextModel.SortDirection = UIModelSortDirection.Descending;
			switch (formMode)
			{
				case SOLLAVO.Core.Api.UIModelContextTypes.Create:
					// Create first unhides every property that is neither named Id nor a foreign
					// key. It then hides again, through SetHide, each property with a non-key
					// SystemProperty: Bytes, CreatedDate and UpdatedDate. The order matters,
					// because swapping the two passes would show those system columns again.
					contextModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					contextModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Key).ToList().ForEach(p => contextModel.SetHide(p.PropertyName));
					break;
				case SOLLAVO.Core.Api.UIModelContextTypes.Update:
					// Update unhides everything except the key, foreign keys and Id. System
					// columns such as Bytes and the two dates therefore stay visible in this mode,
					// unlike in Create.
					contextModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					break;
				case SOLLAVO.Core.Api.UIModelContextTypes.Preview:
					break;
				case SOLLAVO.Core.Api.UIModelContextTypes.Show:
					break;
				case SOLLAVO.Core.Api.UIModelContextTypes.Index:
					// Index shows Conditions, UpdatedDate and the key. Each is checked for
					// presence first because specificProperties may have left it out of the cached
					// list.
					if (contextModel.Properties.Find(p => p.PropertyName == "Conditions") != null) contextModel.Properties.Find(p => p.PropertyName == "Conditions").IsHidden = false;
					if (contextModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) contextModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					if (contextModel.Properties.Find(p => p.PropertyName == "GuidEventNotify") != null) contextModel.Properties.Find(p => p.PropertyName == "GuidEventNotify").IsHidden = false;
					break;
				default:
					break;

			}
			SetDefaultProperties(contextModel);
			return contextModel;
		}


		#endregion
	}
}
