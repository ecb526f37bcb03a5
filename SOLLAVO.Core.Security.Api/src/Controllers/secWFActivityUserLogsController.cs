/*
 * Exposes workflow activity user log records through a routed API controller that fills in the
 * hooks of a generic base controller. Create, bulk create, update and delete convert incoming API
 * models to business objects with GetBusinessObject and hand them to the secWFActivityUserLogsBR
 * singleton. Reads go the other way, binding each returned business object into a fresh model.
 * GetContextModel builds the UIModel that describes the entity for one form mode, taking its field
 * metadata from GetProperties, which builds that list once per controller instance and caches it
 * in _properties. List reads run GetByForShow, which queries, binds, wraps the results in a
 * List-mode UIModel and then lets Showing apply layout hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection; 
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVOCoreSecurityApi =  SOLLAVO.Core.Security.Api;
using SOLLAVOCoreSecurityBO =  SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVOCoreSecurityBR =  SOLLAVO.Core.Security.BR;
using SOLLAVOCoreSecurityModels =  SOLLAVO.Core.Security.Api.Models;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Routing resolves [area] from the Area attribute and [controller] from the class name minus
	/// its Controller suffix, so the base route is SOLLAVOCoreSecurity/secWFActivityUserLogs.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController()]
	public class secWFActivityUserLogsController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>
	{
		/// <summary>
		/// Cache of field metadata, filled by the first GetProperties call and kept for the life of
		/// this controller instance. Once set, it is returned unchanged whatever arguments later
		/// calls pass.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		#region Bases 

		#region Events

		/// <summary>
		/// IgnoreApi keeps this and the other marked members out of the API explorer metadata.
		/// These event hooks are left empty, so filter, export, download, show and UI-settings
		/// events get no entity-specific handling here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>> e)
        {

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			// Returns the verdict already in the event args unchanged, so authorization for this
			// entity is whatever was computed into ValidResult before this hook ran.
			return e.ValidResult;
		}

		#endregion

		#region ApiCreate

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen( SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// The business-rules singleton receives the converted object, and the response model
			// is then built from the object Create returns rather than from the request item.
			SOLLAVOCoreSecurityBO.secWFActivityUserLog secWFActivityUserLog = SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType chooses the payload: null gives a success with no data, "key" returns
            // only the model's Id, and any other value returns the whole model.
            if (data.ReturnType != null)
            {
				SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model = new SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel(secWFActivityUserLog);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, model.Id); 
                }
                else
                {
                    return ResolveApiResponse("success", null, null, model);   
                }
            }
             return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// Every item is converted first and then passed in one CreateBulk call. Unlike single
			// create, the response carries no data whatever ReturnType holds.
			List<SOLLAVOCoreSecurityBO.secWFActivityUserLog> secWFActivityUserLogs = new List<SOLLAVOCoreSecurityBO.secWFActivityUserLog>();
            foreach (var item in data.Items)
            {
                secWFActivityUserLogs.Add(item.GetBusinessObject());
            }
            SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.CreateBulk(secWFActivityUserLogs, contextRequest);
            return ResolveApiResponse("success", null, null, null);
		}

		#endregion

		#region ApiGet

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// Delegates to GetByJson so that its context check and REST error handling also apply
			// to API list reads.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
			// A context missing either Company or User is discarded as a whole and replaced by the
			// controller's own, so a partial context never reaches the query.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();
			// Non-REST calls let exceptions propagate to the caller; REST calls turn them into a
			// JSON error object carrying a generic error message.
			if (!IsRESTRequest)
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
            else
			{
                try {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                } catch (System.Exception) {
                    return Json(new { result = "error", error_type = "exception", error_text = "An error occurred while processing the request." });
                }
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// GetCount receives the raw filter string, and the resulting count is sent as the
			// success payload.
			int count = SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// With dec true, the id is parsed directly as a Guid string with no key decoding. If
			// no record matches, GetByKey returns null and the success response carries null data.
			SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel secWFActivityUserLogModel = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, secWFActivityUserLogModel);
		}

		#endregion

		#region ApiDelete

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// All models are converted before the try block, so an exception from
			// GetBusinessObject is not caught by the handler below and does not become an error
			// response.
			List<SOLLAVOCoreSecurityBO.secWFActivityUserLog> lo = new List<SOLLAVOCoreSecurityBO.secWFActivityUserLog>();
			foreach (SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model in models)
			{	
				lo.Add(model.GetBusinessObject());
			}

            try { 
				// All records go to the business layer in a single Delete call. REST callers get
				// the standard success envelope and other callers get the plain text ok.
				SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.Delete(lo, contextRequest);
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
				// REST callers get a structured error; other callers get a generic error message
				// serialized as a JSON string.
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

		#region ApiUpdate

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// As in delete, conversion happens outside the try block, so only failures from the
			// update calls themselves are turned into error responses.
			List<SOLLAVOCoreSecurityBO.secWFActivityUserLog> lo = new List<SOLLAVOCoreSecurityBO.secWFActivityUserLog>();
			foreach (SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model in models)
			{	
				lo.Add(model.GetBusinessObject());
			}

            try { 
				// A non-empty SpecificProperties list in the custom query selects UpdateAgile for
				// every record, and an empty list selects the full Update. Records are sent one at
				// a time, so if one call throws, the loop stops and the records after it are not
				// attempted.
				if ( contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var secWFActivityUserLog in lo)
                    {
						SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.UpdateAgile(secWFActivityUserLog, contextRequest);
                    }
				}
				else
				{
					foreach (var secWFActivityUserLog in lo)
					{
						SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.Update(secWFActivityUserLog, contextRequest);
					}
				}
				// The reply format follows IsRESTRequest: a success envelope for REST callers and
				// plain text ok otherwise.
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
				// This is the same split as in delete: REST callers get an error envelope and
				// others get a JSON-serialized message string. The exception details are not
				// passed on in either case.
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

		#region Validations

		private void Validations(SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model)
		{
		}
		#endregion 

		#region Others

		[ApiExplorerSettings(IgnoreApi = true)] 
		public  object Authorization(object context)
		{
			// Returns its argument unchanged.
			return context;
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		public  List<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> GetAll()
		{
			// Loads every record (empty filter) sorted by Comments ascending. It uses a fresh
			// ContextRequest on which only CustomQuery is set, rather than the current request's
			// context.
			List<SOLLAVOCoreSecurityBO.secWFActivityUserLog> secWFActivityUserLogs = SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery { OrderBy = "Comments", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
            List <SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> models = new List<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>();
			SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model = null;

			// Each business object is bound into a new model, and the list keeps the order GetBy
			// returned.
			foreach (SOLLAVOCoreSecurityBO.secWFActivityUserLog item in secWFActivityUserLogs)
			{
				model = new SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel();
                model.Bind(item);
                models.Add(model);
			}
			return models;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
			// This short overload treats the key as encoded (decripted false) and passes no id.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
			// allProperties is true when specificProperties is null or empty; otherwise only
			// definitions whose PropertyName appears in it are built. For example, {"Comments",
			// "secUser"} yields just the Order 108 and Order 118 definitions, provided the cache
			// was still empty.
			bool allProperties = true;
			if (specificProperties != null && specificProperties.Length > 0) allProperties = false;

            List<CustomProperty> cp = new List<CustomProperty>();
			// Only the first call builds the list; every later call takes the else branch and gets
			// the same list and objects. Visibility changes made to one UIModel's properties
			// therefore also appear in the next UIModel built by this instance.
			if (_properties == null)
			{
				List<PropertyDefinition> properties = new List<PropertyDefinition>();
				string propertyKeyValue = GetRouteDataOrQueryParam("id");
				if (propertyKeyValue != null)
				{
					if(!decripted)
                        propertyKeyValue = Entities.Utils.GetPropertyKey(propertyKeyValue.Replace("-", "/"), "GuidWFActivityUserLog");
                    else
                    {
                        if (id.HasValue) propertyKeyValue = id.Value.ToString();
                    }
				}
				bool includeProperty = true;
				bool setShowProperty = false;
				if (uiModel.ContextType == UIModelContextTypes.Find || uiModel.ContextType == UIModelContextTypes.Report || uiModel.ContextType == UIModelContextTypes.Edit) setShowProperty = true;
				includeProperty = allProperties;
                // When specificProperties is null, allProperties is true, so the
                // short-circuit skips Contains and no null dereference occurs.
                if (includeProperty || specificProperties.Contains("GuidWFActivityUserLog"))
				{
					// cp is replaced with a fresh list before each definition, so no two
					// definitions share a CustomProperties list and adding to one never changes
					// another.
					cp = new List<CustomProperty>();
					// The database key is required and hidden by default. List mode in
					// GetContextModel unhides it, while Report mode leaves it out of its unhide
					// step.
					properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = cp, PropertyName = "GuidWFActivityUserLog", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.DbKey, IsDefaultProperty = false, SortBy = "GuidWFActivityUserLog", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
				{
					cp = new List<CustomProperty>();
					// SystemProperty tags the audit fields as Created, OwnerUser, ModifiedUser and
					// Modified. Find mode in GetContextModel hides every property carrying a
					// SystemProperty other than DbKey.
					properties.Add(new PropertyDefinition() { Order = 101, CustomProperties = cp, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.Created, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CreatedBy"))
                {  
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = cp, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.OwnerUser, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UpdatedBy"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 103, CustomProperties = cp, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.ModifiedUser, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
				{
					cp = new List<CustomProperty>();
					// Order 129 is higher than every other Order here (100 to 122), so any
					// ordering by Order puts UpdatedDate after all the rest. GetContextModel also
					// uses this field as the default descending sort.
					properties.Add(new PropertyDefinition() { Order = 129, CustomProperties = cp, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.Modified, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidUser"))
				{
					cp = new List<CustomProperty>();
					// The Guid foreign-key columns carry IsForeignKey, which keeps them out of the
					// Find and Report unhide steps. Their readable counterparts are the navigation
					// definitions further down.
					properties.Add(new PropertyDefinition() { Order = 105, IsForeignKey = true, CustomProperties = cp, PropertyName = "GuidUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUser", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidStateBefore"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 106, IsForeignKey = true, CustomProperties = cp, PropertyName = "GuidStateBefore", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidStateBefore", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Decision"))
				{
					cp = new List<CustomProperty>();
					// Decision and Waiting are required Booleans, whereas Completed is a nullable
					// Boolean.
					properties.Add(new PropertyDefinition() { Order = 107, CustomProperties = cp, PropertyName = "Decision", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "Decision", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Comments"))
				{
					cp = new List<CustomProperty>();
					// Comments is the only definition marked IsDefaultProperty, and it is also the
					// field GetAll sorts by.
					properties.Add(new PropertyDefinition() { Order = 108, CustomProperties = cp, PropertyName = "Comments", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Comments", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidBusinessObject"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 109, IsForeignKey = true, CustomProperties = cp, PropertyName = "GuidBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidBusinessObject", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("OrigId"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 110, CustomProperties = cp, PropertyName = "OrigId", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "OrigId", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidWFActivity"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 111, IsForeignKey = true, CustomProperties = cp, PropertyName = "GuidWFActivity", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidWFActivity", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidStateAfter"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 112, IsForeignKey = true, CustomProperties = cp, PropertyName = "GuidStateAfter", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidStateAfter", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidWFActivityUser"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 113, IsForeignKey = true, CustomProperties = cp, PropertyName = "GuidWFActivityUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidWFActivityUser", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Waiting"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 114, CustomProperties = cp, PropertyName = "Waiting", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "Waiting", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Completed"))
				{
					cp = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 115, CustomProperties = cp, PropertyName = "Completed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Completed", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Bytes"))
				{
					cp = new List<CustomProperty>();
					// Bytes is tagged CreatedSize, so, like the audit fields, it is hidden in Find
					// mode.
					properties.Add(new PropertyDefinition() { Order = 116, CustomProperties = cp, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.CreatedSize, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secBusinessObject"))
				{
					cp = new List<CustomProperty>();
					// Each navigation definition carries three custom properties: the Fk name, the
					// dotted path used for filtering, and the target set name.
					cp.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityUserLogs" });
					cp.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
					cp.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
					// GetMethodName, GetMethodDisplayText and GetMethodDisplayValue name the
					// lookup method and its text and value fields: here Name is shown and
					// GuidBusinessObject is stored. SortBy orders by the related record's display
					// field, not by its Guid.
					properties.Add(new PropertyDefinition() { Order = 117, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects", PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject", CustomProperties = cp, PropertyName = "secBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secBusinessObject.Name", TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secBusinessObjects" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secUser"))
				{
					cp = new List<CustomProperty>();
					cp.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityUserLogs" });
					cp.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
					cp.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secUsers" });
					// secUser shows and sorts by UserName, whereas the other navigations use Name
					// or Title.
					properties.Add(new PropertyDefinition() { Order = 118, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser", BusinessObjectSet = "secUsers", PropertyNavigationKey = "GuidUser", PropertyNavigationText = "UserName", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "UserName", GetMethodDisplayValue = "GuidUser", CustomProperties = cp, PropertyName = "secUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser.UserName", TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secWFActivity"))
				{
					cp = new List<CustomProperty>();
					cp.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityUserLogs" });
					cp.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFActivity.GuidWFActivity" });
					cp.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFActivities" });
					properties.Add(new PropertyDefinition() { Order = 119, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secWFActivity", BusinessObjectSet = "secWFActivities", PropertyNavigationKey = "GuidWFActivity", PropertyNavigationText = "Title", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidWFActivity", CustomProperties = cp, PropertyName = "secWFActivity", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secWFActivity.Title", TypeName = "SOLLAVOCoreSecurityModel.secWFActivity", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secWFActivities" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secWFActivityUser"))
				{
					cp = new List<CustomProperty>();
					cp.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityUserLogs" });
					cp.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFActivityUser.GuidWFActivityUser" });
					cp.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFActivityUsers" });
					properties.Add(new PropertyDefinition() { Order = 120, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secWFActivityUser", BusinessObjectSet = "secWFActivityUsers", PropertyNavigationKey = "GuidWFActivityUser", PropertyNavigationText = "Title", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidWFActivityUser", CustomProperties = cp, PropertyName = "secWFActivityUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secWFActivityUser.Title", TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secWFActivityUsers" });
                }
                includeProperty = allProperties;
                // The before-state and after-state navigations point at the same secWFStates set
                // and GuidWFState key. They differ only by PropertyName, filter path and Fk value.
                if (includeProperty || specificProperties.Contains("secState_Before_WFState"))
				{
					cp = new List<CustomProperty>();
					cp.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityUserLogs" });
					cp.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secState_Before_WFState.GuidWFState" });
					cp.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFStates" });
					properties.Add(new PropertyDefinition() { Order = 121, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secWFState", BusinessObjectSet = "secWFStates", PropertyNavigationKey = "GuidWFState", PropertyNavigationText = "Title", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidWFState", CustomProperties = cp, PropertyName = "secState_Before_WFState", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secState_Before_WFState.Title", TypeName = "SOLLAVOCoreSecurityModel.secWFState", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secWFStates" });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secState_After_WFState"))
				{
					cp = new List<CustomProperty>();
					// The after state uses the Fk value secWFActivityUserLogs1, so its relation
					// name differs from the before state's secWFActivityUserLogs.
					cp.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityUserLogs1" });
					cp.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secState_After_WFState.GuidWFState" });
					cp.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFStates" });
					properties.Add(new PropertyDefinition() { Order = 122, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secWFState", BusinessObjectSet = "secWFStates", PropertyNavigationKey = "GuidWFState", PropertyNavigationText = "Title", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidWFState", CustomProperties = cp, PropertyName = "secState_After_WFState", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secState_After_WFState.Title", TypeName = "SOLLAVOCoreSecurityModel.secWFState", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secWFStates" });
                }
				// Stores the built list so later calls return it without rebuilding.
				_properties = properties;
				return _properties;
			}
            else
			{
				return _properties;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		private  void Showing(ref UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> uiModel)
		{
			// Wraps the UIModel in event args so that OnVirtualLayoutSettings can change or
			// replace it before it is copied back through the ref parameter.
			MyEventArgs<UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>> myArgs = new MyEventArgs<UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>> { UIModel = uiModel };

			OnVirtualLayoutSettings(this, myArgs);

			// When the API wrapper asks for AllFields, every property is unhidden, overriding the
			// per-mode visibility GetContextModel set. Because these are the cached property
			// objects, the change also carries into later UIModels from this instance.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				myArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

			// Copies the possibly replaced UIModel back to the caller.
			if (myArgs != null)  uiModel = myArgs.UIModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = System.Web.HttpUtility.UrlDecode(filter);
			if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // A null context gets a new ContextRequest carrying only the current ambient context.
            // Unlike GetByJson, a non-null context missing Company or User is passed through as it
            // is.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
			// Paging, ordering, the controller's use mode and the extra parameters all go to GetBy
			// untouched.
			List<SOLLAVOCoreSecurityBO.secWFActivityUserLog> secWFActivityUserLogs = SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model = null;
			List<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> models = new List<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>();
			foreach (SOLLAVOCoreSecurityBO.secWFActivityUserLog item in secWFActivityUserLogs)
			{
				model = new SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel();
                model.Bind(item);
                models.Add(model);
			}
            // List mode gives this UIModel the List visibility rules from GetContextModel before
            // Showing runs its hooks.
            UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> uiModel = this.GetContextModel(UIModelContextTypes.List, null);
			uiModel.Items = models;
			Showing(ref uiModel);
			return uiModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override List<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// Runs the full display path, layout hooks included, and returns only the items,
			// discarding the UI metadata.
			UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> uiModel = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
			// Forwards with no includes.
			return this.GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel GetByKey(string id, string includes, bool dec)
        {
			// Forwards with no context; the four-argument form then fills it from
			// GetContextRequest.
			return this.GetByKey(id, includes, null, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model = null;
            ControllerEventArgs<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> cea = null;
            // Dashes are turned back into slashes before the key is decoded; this form is used
            // only when dec is false.
            var pID = id.Replace("-", "/");
            bool cancel = false;
            SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel entity = null;
            if (cea != null)
            {
                cancel = cea.Cancel;
                entity = cea.Item;
            }
			if (!cancel && entity == null)
			{
                Guid pkid = Guid.Empty;
                // With dec true the id must already be a Guid string; otherwise it is first
                // decoded with GetPropertyKey. Either way, the Guid constructor throws
                // FormatException if the text is not a valid Guid, and that exception is not
                // caught here.
                if (dec)
                {
                    pkid = new Guid(id);
                }
                else
                {
                    pkid = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(pID, null));
                }
				model = new SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel();
				if (contextRequest == null)
				{
					contextRequest = this.GetContextRequest();
				}
				// includes and the use mode are passed through to the business layer. A null
				// result makes the method return null rather than an empty model.
				SOLLAVOCoreSecurityBO.secWFActivityUserLog secWFActivityUserLog = SOLLAVOCoreSecurityBR.secWFActivityUserLogsBR.Instance.GetByKey(pkid, this.GetUseMode(), contextRequest, includes);
				if (secWFActivityUserLog != null)
					model.Bind(secWFActivityUserLog);
				else
					return null;
			}
			else
			{
				model = entity;
			}
			// Marks the loaded model as an existing record rather than a new one.
			model.IsNew = false;
			return model;
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		protected override UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> GetContextModel(UIModelContextTypes formMode, SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model)
        {
			return this.GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)] 
		private  UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> GetContextModel(UIModelContextTypes formMode, SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel model, bool decript, Guid? id)
        {
			
			// Fills the UIModel with fixed identity strings for this entity. PropertyKeyName
			// matches the PropertyName of the DbKey definition, GuidWFActivityUserLog.
			UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel> uiModel = new UIModel<SOLLAVOCoreSecurityApi.Models.secWFActivityUserLogs.secWFActivityUserLogModel>(true, "secWFActivityUserLogs");
			uiModel.UseMode = this.GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = this.GetOverrideApp();
            uiModel.ContextType = formMode;
			uiModel.Id = "secWFActivityUserLog";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity"; 
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security"; 
			uiModel.EntityKey = "secWFActivityUserLog";
			uiModel.EntitySetName = "secWFActivityUserLogs";
			uiModel.AreaAction = "SOLLAVOCoreSecurity"; 
			uiModel.ControllerAction = "secWFActivityUserLogs";
			uiModel.PropertyKeyName = "GuidWFActivityUserLog"; 
            // Returns the cached definitions when they are already built, so decript and id only
            // have an effect on the first call.
            uiModel.Properties = GetProperties(uiModel, decript, id);  
            
            // The default sort is by most recent update first.
            uiModel.SortBy = "UpdatedDate"; 
            uiModel.SortDirection = UIModelSortDirection.Descending; 
			// Overrides properties visibility
			if (formMode == SOLLAVO.Core.Api.UIModelContextTypes.Find) 
			{
			  // Find mode first unhides every non-foreign-key property not named Id, then hides
			  // every property with a SystemProperty other than DbKey. The hiding step runs second
			  // so that a system property unhidden by the first step ends up hidden; CreatedDate,
			  // for example, finishes hidden.
			  uiModel.Properties.Where(p => p.PropertyName!= "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
			  uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.DbKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
			}
			else if (formMode == SOLLAVO.Core.Api.UIModelContextTypes.Report) 
			{
			  // Report mode unhides everything except the DbKey, foreign keys and anything named
			  // Id. A null SystemProperty compares unequal to DbKey, so ordinary properties
			  // qualify, and nothing is hidden in this mode.
			  uiModel.Properties.Where(p => p.SystemProperty!= SystemProperties.DbKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
			}
			else if (formMode == SOLLAVO.Core.Api.UIModelContextTypes.Show) 
			{
            }
            else if (formMode == SOLLAVO.Core.Api.UIModelContextTypes.Edit)  
            {
            } 
			else if (formMode == SOLLAVO.Core.Api.UIModelContextTypes.List) 
			{
			  // List mode unhides just UpdatedDate, Comments and the key. Each one is looked up
			  // first because a specific-property list may have left it out of the definitions.
			  if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) {uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;};					
			  if (uiModel.Properties.Find(p => p.PropertyName == "Comments") != null) {uiModel.Properties.Find(p => p.PropertyName == "Comments").IsHidden = false;};					
			  if (uiModel.Properties.Find(p => p.PropertyName == "GuidWFActivityUserLog") != null) {uiModel.Properties.Find(p => p.PropertyName == "GuidWFActivityUserLog").IsHidden = false;};					
			}
			else
			{
			}
			// Base defaults are applied last, after the per-mode visibility changes.
			SetDefaultProperties(uiModel);
			return uiModel;
		}
		#endregion
		#endregion
	}
}
