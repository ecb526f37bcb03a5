/*
 * Serves secBizObjProperty records over HTTP under the route
 * SOLLAVOCoreSecurity/secBizObjProperties. The Api* overrides turn incoming models into entities
 * with GetBusinessObject, hand them to secBizObjPropertiesBR.Instance to create, update, delete,
 * count or query, and wrap the result with ResolveApiResponse, Content or Json. GetProperties
 * builds the field definitions: scalar fields, one link to the owning business object and several
 * collection links. It caches them in _properties, so the first call on an instance fixes the list
 * for every later call. GetContextModel puts those definitions into a UIModel and sets field
 * visibility for each form mode. GetByForShow loads the matching items into a GridForm model and
 * passes it through Showing, and GetByKey loads one record by its decoded key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Entities;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.My;
using Newtonsoft.Json;
using SOLLAVO.Core.Security.Api.Models.secBizObjProperties;
using SOLLAVO.Core.Security.Api.Models.secBusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Class for secBizObjPropertiesController.
    /// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secBizObjPropertiesController : ControllerBase<secBizObjPropertyModel>
    {
		private ControllerEventArgs<secBizObjPropertyModel> e = null;
		/// <summary>
		/// Holds the field definitions built by GetProperties. It is null until the first call, and
		/// the same list object is handed out afterwards, so visibility flags that GetContextModel
		/// or Showing set on its entries remain for later users of this instance.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		/// <summary>
		/// ApiExplorerSettings(IgnoreApi = true), used on this and most members below, keeps the
		/// member out of the API Explorer metadata. This override has no body, so the
		/// filter-showing hook leaves the UI model exactly as the base passes it in.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secBizObjPropertyModel>> e)
        {
        }
		/// <summary>
		/// Has no body, so no export actions are added to or removed from the UI model.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secBizObjPropertyModel>> e)
        {
        }

		/// <summary>
		/// Has no body, so the download hook leaves the context action model unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<ContextActionModel<secBizObjPropertyModel>> e)
        {
        }
		/// <summary>
		/// Has no body, so the showing hook makes no change of its own.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secBizObjPropertyModel>> e)
        {
        }
		/// <summary>
		/// Has no body, so UI settings stay as the base class and GetContextModel left them.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secBizObjPropertyModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Returns the result the arguments already carry and adds no authorization decision of
            // its own.
            return e.ValidResult;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
        {
            // Returns its argument unchanged and has no other effect.
            return context;
        }

		#region Api

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secBizObjPropertyModel> data, ContextRequest contextRequest)
        {
            // The response model is built from the entity that Create returns, not from the
            // incoming one, so any values Create fills in appear in the reply.
            secBizObjProperty item = secBizObjPropertiesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // With no ReturnType, only a status is returned. "key" returns just the new Id, and
            // any other non-null value returns the whole model.
            if (data.ReturnType != null)
            {
                // Uses the constructor that takes an entity. GetAll and GetByForShow instead use
                // the parameterless constructor followed by Bind.
                secBizObjPropertyModel model = new secBizObjPropertyModel(item);
                // The == comparison is exact and case-sensitive. ReturnType "key" sends only
                // model.Id, while "Key" or "id" fall to the else branch and send the whole model.
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, model.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, model);
                }
            }
            else
                return ResolveApiResponse("success");
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secBizObjPropertyModel> data, ContextRequest contextRequest)
        {
            // Converts every incoming model before calling CreateBulk, so a conversion failure
            // aborts the batch before anything is created. An empty Items list still reaches
            // CreateBulk.
            List<secBizObjProperty> items = new List<secBizObjProperty>();
            // A null Items list throws when the loop starts, before CreateBulk is reached.
            foreach (var item in data.Items)
            {
                items.Add(item.GetBusinessObject());
            };
            // The reply carries only a status, whatever data.ReturnType holds, so callers get no
            // Ids for the created items.
            secBizObjPropertiesBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse("success");
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Forwards every argument unchanged. The params array is passed as one object[], not
            // spread into further arguments.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Falls back to the request's own context when the caller gives none, or gives one
            // missing its company or user.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
             contextRequest = GetContextRequest();
            // For REST callers, exceptions become a JSON error object that carries a generic
            // message. For other callers, exceptions propagate.
            if (!IsRESTRequest)
            {
                // Non-REST callers get whatever GetByJsonBase returns, exceptions included.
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
                    // The caught exception is discarded, so its details appear neither in the
                    // response nor in any log written here.
                    return Json(new { status = "error", type = "exception", msg = "The request could not be processed." });
                }
            }
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {                                         
            // Unlike GetByJson, this makes no fallback to GetContextRequest, so the count runs
            // with whatever context the caller passed in.
            int count = secBizObjPropertiesBR.Instance.GetCount(filter, contextRequest);
            // The count travels as the item of a "success" response. A filter that matches nothing
            // gives 0, not an error.
            return ResolveApiResponse("success", null, null, count);
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passes dec = true, so the id is parsed directly as a Guid string. GetByKey then
            // returns null for an unknown key, and null is sent as the item of a "success"
            // response.
            var model = GetByKey(id, contextRequest, true);
            // This call passes no includes, so no related data is requested for the model.
            return ResolveApiResponse("success", null, null, model);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secBizObjPropertyModel> models, ContextRequest contextRequest)
        {
            // The conversion loop runs before the try, so an exception from GetBusinessObject
            // escapes this method instead of becoming the error response below.
            List<secBizObjProperty> items = new List<secBizObjProperty>();
            foreach (var model in models)
            {
                // A null list of models throws at the foreach above, also outside the try.
                items.Add(model.GetBusinessObject());
            }
            try
            {
                // Deletes the whole list in one call. Errors are returned as text rather than
                // rethrown, in a format that depends on whether the caller is REST.
                secBizObjPropertiesBR.Instance.Delete(items, contextRequest);
                if (IsRESTRequest)
                {
                    // REST callers get a status-only success response after Delete returns.
                    return ResolveApiResponse("success");
                }
                else
                {
                    // Non-REST callers get plain text "ok" on success but a JSON string on
                    // failure, so the two outcomes differ in content type as well as in text.
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    // Passes status, type and message, the same fixed text whatever the exception
                    // was.
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secBizObjPropertyModel> models, ContextRequest contextRequest)
        {
            // As in ApiDeleteGen, every model is converted before the try, so a conversion failure
            // escapes rather than being reported as an error response.
            List<secBizObjProperty> items = new List<secBizObjProperty>();
            foreach (var model in models)
            {
                items.Add(model.GetBusinessObject());
            }
            // Reading contextRequest.CustomQuery.SpecificProperties happens inside this try, so a
            // null context, CustomQuery or SpecificProperties ends in the generic error response
            // rather than an unhandled exception.
            try
            {
                // If any specific properties are named in the request, every item goes through
                // UpdateAgile. Otherwise every item goes through the full Update. The choice
                // applies to the whole batch, not item by item.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one at a time. An exception stops the loop, so items
                    // earlier in the list stay updated, and the error text is returned.
                    foreach (secBizObjProperty item in items)
                    {
                        // Every item in the batch gets the same request context, including its
                        // SpecificProperties.
                        secBizObjPropertiesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    // The full-update branch also works one item at a time. An exception partway
                    // leaves the earlier items updated and skips the rest.
                    foreach (secBizObjProperty item in items)
                    {
                        // Update receives the whole converted entity, not just the properties
                        // named in the request.
                        secBizObjPropertiesBR.Instance.Update(item, contextRequest);
                    }
                }
                // Success is reported only after every item in the list has been updated. An empty
                // list reaches this point at once and reports success.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        
		#endregion

        #region Gets

		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secBizObjPropertyModel> GetAll()
        {
            // Reads all records with no filter or paging, sorted by Name ascending. Cost grows
            // with the table size.
            var items = secBizObjPropertiesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
            // Each record gets its own new model. The shared variable only holds the model being
            // filled on each pass.
            var models = new List<secBizObjPropertyModel>();
            secBizObjPropertyModel model = null;
            foreach (var item in items)
            {
                model = new secBizObjPropertyModel();
                // Bind copies the entity's values into the fresh model. The list keeps the order
                // GetBy returned, which is Name ascending.
                model.Bind(item);
                models.Add(model);
            }
            return models;
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted false and no id, so any id found in the route or query is
            // decoded from its dash form.
            return GetProperties(uiModel, false, null, specificProperties);
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means every field is described. Any non-empty
            // list limits the output to the names it contains, matched exactly and
            // case-sensitively.
            bool allProperties = true;
            // Example: specificProperties ["Name"] sets allProperties to false, so only the Name
            // block below adds a definition. An empty array counts the same as null.
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }
            #region ExtraProps
            List<CustomProperty> customProperties = new List<CustomProperty>();
            #endregion
            // The definitions are built once per controller instance and cached in _properties. A
            // later call with different specificProperties, uiModel or id still gets the first
            // list, so the first caller decides which fields are included.
            if (_properties == null)
            {
                // Filled in block order, which is the order callers see. It is not sorted by the
                // Order values.
                List<PropertyDefinition> list = new List<PropertyDefinition>();
                // When no id is in the route or query, idS stays null and no key decoding is
                // attempted. When decripted is false, dashes are turned back into slashes before
                // the key is extracted. When it is true, a non-null id argument replaces the raw
                // value.
                string idS = GetRouteDataOrQueryParam("id")?.ToString();
                if (idS != null)
                {
                    // idS and the locals withFk and editForm are computed but are never read by
                    // the definitions below. Changing them has no effect on the list that is
                    // returned.
                    if (!decripted)
                        idS = idS.Replace("-", "/").GetPropertyKey("GuidBizObjProperty");
                    else
                    {
                        if (id != null) idS = id.ToString();
                    }
                }
                var withFk = true;
                var editForm = false;
                // uiModel is read only on this uncached path, so a null uiModel throws on the
                // first call of an instance but not once _properties is set.
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.View || uiModel.ContextType == UIModelContextTypes.Filters) editForm = true;
                #region Properties
                // Order values run 100 to 104 for the scalar fields, 106 to 115 for the
                // navigations and 121 for UpdatedDate. No definition here uses 105.
                if (allProperties || specificProperties.Contains("GuidBizObjProperty"))
                {
                    // Each block assigns a fresh CustomProperties list before adding its
                    // definition, so no two definitions share one list.
                    customProperties = new List<CustomProperty>();
                    // The record key. It is required, hidden and the only definition tagged
                    // SystemProperties.Key, so View and Edit treat it apart from the other system
                    // fields.
                    list.Add(new PropertyDefinition
                    {
                        Order= 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidBizObjProperty",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Key,
        			    IsDefaultProperty = false,
        			    SortBy = "GuidBizObjProperty",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // Name is the only definition with IsDefaultProperty true. It is capped at 255
                // characters and is the field the GridForm case and GetAll rely on.
                if (allProperties || specificProperties.Contains("Name"))
                {
                    customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition
                    {
                        Order= 101,
                        CustomProperties = customProperties,
                        PropertyName = "Name",
        			    MaxLength = 255,
                        Nullable = true,
        			    IsDefaultProperty = true,
        			    SortBy = "Name",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // GuidBusinessObject is the only definition with IsForeignKey set. That excludes
                // it from the unhide passes in View and Edit. It is also the PropertyNavigationKey
                // of the secBusinessObject link below.
                if (allProperties || specificProperties.Contains("GuidBusinessObject"))
                {
                    customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition
                    {
                        Order= 102,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidBusinessObject",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "GuidBusinessObject",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // Tagged SystemProperties.Bytes with type Int32. Like CreatedDate and UpdatedDate,
                // it gets hidden in View mode through SetHide.
                if (allProperties || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition
                    {
                        Order= 103,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "Bytes",
        			    SystemProperty = SystemProperties.Bytes,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // Tagged SystemProperties.CreatedDate and typed DateTime. It is nullable, so
                // records without a value are still described by this definition.
                if (allProperties || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition
                    {
                        Order= 104,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedDate",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "CreatedDate",
        			    SystemProperty = SystemProperties.CreatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // The only definition flagged IsUpdatedDate. It is also the default sort field
                // that GetContextModel puts on the UI model.
                if (allProperties || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition
                    {
                        Order= 121,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedDate",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
        			    SystemProperty = SystemProperties.UpdatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // Single navigation to the owning business object. Pick lists load through GetAll,
                // show Name, store GuidBusinessObject, and sort by the related object's Name.
                if (allProperties || specificProperties.Contains("secBusinessObject"))
                {
                    customProperties = new List<CustomProperty>();
                    // This link's Fk value is "secBizObjProperties", while the collection links
                    // below with the plain name use "secBizObjProperty".
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secBizObjProperties" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
                    // Marked Complex, with IsNavigationPropertyMany false: a single related
                    // object, not a collection.
                    list.Add(new PropertyDefinition
                    {
                        Order= 106,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBusinessObject",
                        BusinessObjectSet = "secBusinessObjects",
                        PropertyNavigationKey = "GuidBusinessObject",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Complex,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidBusinessObject",
                        CustomProperties = customProperties,
                        PropertyName = "secBusinessObject",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secBusinessObject.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secBusinessObjects"
                    });
                }
                // Collection link (IsNavigationPropertyMany true) to sync match properties. Its
                // related rows sort by their ComputedEntityName.
                if (allProperties || specificProperties.Contains("secSyncMatchProperties"))
                {
                    customProperties = new List<CustomProperty>();
                    // The FiltrablePropertyPathName on this and the later links joins the property
                    // name to the related set's key field, for example
                    // secSyncMatchProperties.GuidSyncMatchProp.
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secBizObjProperty" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSyncMatchProperties.GuidSyncMatchProp" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secSyncMatchProperties" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 107,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSyncMatchProperty",
                        BusinessObjectSet = "secSyncMatchProperties",
                        CustomProperties = customProperties,
                        PropertyName = "secSyncMatchProperties",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secSyncMatchProperties.ComputedEntityName",
                        TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchProperty",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secSyncMatchProperties"
                    });
                }
                // First of the four links into secWFProcesses. It alone uses the Fk
                // "secBizObjProperty". Its rows sort by Title.
                if (allProperties || specificProperties.Contains("secWFProcesses"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secBizObjProperty" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFProcesses.GuidProcess" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFProcesses" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 108,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFProcess",
                        BusinessObjectSet = "secWFProcesses",
                        CustomProperties = customProperties,
                        PropertyName = "secWFProcesses",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secWFProcesses.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                    });
                }
                // First of two links into secWFStates, using the Fk "secBizObjProperty" and
                // sorting by Title.
                if (allProperties || specificProperties.Contains("secWFStates"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secBizObjProperty" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFStates.GuidWFState" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFStates" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 109,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFState",
                        BusinessObjectSet = "secWFStates",
                        CustomProperties = customProperties,
                        PropertyName = "secWFStates",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secWFStates.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFState",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFStates"
                    });
                }
                // Several fields point at the same secWFProcesses set with numeric suffixes. Each
                // one is told apart only by its Fk custom property, so the suffix and the Fk value
                // must stay paired.
                if (allProperties || specificProperties.Contains("secWFProcesses1"))
                {
                    // Fk "secPropertyUserWaiting". The SortBy and FiltrablePropertyPathName both
                    // start with the suffixed name secWFProcesses1, not the set name.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secPropertyUserWaiting" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFProcesses1.GuidProcess" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFProcesses" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 110,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFProcess",
                        BusinessObjectSet = "secWFProcesses",
                        CustomProperties = customProperties,
                        PropertyName = "secWFProcesses1",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secWFProcesses1.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                    });
                }
                // Collection link to workflow activity users through the Fk "secBizObjProperty",
                // sorted by Title.
                if (allProperties || specificProperties.Contains("secWFActivityUsers"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secBizObjProperty" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFActivityUsers.GuidWFActivityUser" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFActivityUsers" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 111,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFActivityUser",
                        BusinessObjectSet = "secWFActivityUsers",
                        CustomProperties = customProperties,
                        PropertyName = "secWFActivityUsers",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secWFActivityUsers.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUser",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFActivityUsers"
                    });
                }
                if (allProperties || specificProperties.Contains("secWFProcesses2"))
                {
                    customProperties = new List<CustomProperty>();
                    // This Fk differs from secWFProcesses1's only by the plural "Users". The two
                    // values are distinct keys and must stay as written.
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secPropertyUsersWaiting" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFProcesses2.GuidProcess" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFProcesses" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 112,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFProcess",
                        BusinessObjectSet = "secWFProcesses",
                        CustomProperties = customProperties,
                        PropertyName = "secWFProcesses2",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secWFProcesses2.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                    });
                }
                // Same pattern for states: secWFStates1 differs from secWFStates only by its Fk
                // value.
                if (allProperties || specificProperties.Contains("secWFStates1"))
                {
                    // Fk "secBizObjPropertySetFalse" is what separates this link from secWFStates,
                    // which shares its set, type and path.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secBizObjPropertySetFalse" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFStates1.GuidWFState" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFStates" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 113,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFState",
                        BusinessObjectSet = "secWFStates",
                        CustomProperties = customProperties,
                        PropertyName = "secWFStates1",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secWFStates1.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFState",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFStates"
                    });
                }
                if (allProperties || specificProperties.Contains("secWFProcesses3"))
                {
                    // Fourth link into secWFProcesses, told apart by the Fk "secAuthorProperty".
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secAuthorProperty" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFProcesses3.GuidProcess" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFProcesses" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 114,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFProcess",
                        BusinessObjectSet = "secWFProcesses",
                        CustomProperties = customProperties,
                        PropertyName = "secWFProcesses3",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secWFProcesses3.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                    });
                }
                if (allProperties || specificProperties.Contains("secBizPropertyDescriptions"))
                {
                    // Last collection link. It points at property descriptions through the Fk
                    // "secBizObjProperty", and its rows sort by Name rather than Title.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secBizObjProperty" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBizPropertyDescriptions.GuidBizPropertyDescription" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBizPropertyDescriptions" });
                    list.Add(new PropertyDefinition
                    {
                        Order= 115,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBizPropertyDescription",
                        BusinessObjectSet = "secBizPropertyDescriptions",
                        CustomProperties = customProperties,
                        PropertyName = "secBizPropertyDescriptions",
        			    MaxLength = 0,
                        Nullable = true,
        			    IsDefaultProperty = false,
        			    SortBy = "secBizPropertyDescriptions.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBizPropertyDescription",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secBizPropertyDescriptions"
                    });
                }
                #endregion
                #region Validation
                #endregion
                #region DefaultValidation
                #endregion
                // The list is stored before it is returned, so later calls on this instance reuse
                // it instead of rebuilding it.
                _properties = list;
                return _properties;
            }
            else
                return _properties;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secBizObjPropertyModel> uiModel)
        {

            #region Showing event
            // This local e hides the class field of the same name inside Showing.
            var e = new MyEventArgs<UIModel<secBizObjPropertyModel>>() { UIModel = uiModel };
            // The layout hook runs before the AllFields check, so AllFields unhides fields even
            // when the hook hid them. That check reads the controller's ContextRequest property,
            // not the contextRequest argument given to GetByForShow.
            OnVirtualLayoutSettings(this, e);
            // When the caller asks for all fields, every property is made visible, overriding the
            // hidden flags set by the context model, including the key.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            // e is assigned just above and is never null here. The layout handler may replace
            // UIModel, and the replacement is copied back through the ref parameter.
            if (e != null)
            {
                // Because uiModel is passed by ref, the caller's variable now points at whatever
                // UIModel the hook left in e.
                uiModel = e.UIModel;
            }
            #endregion
        }
        
		#region GetBy

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secBizObjPropertyModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Example: filter "A" with q "B" gives "AB". When Request is null or q is empty, the
            // filter stays as decoded.
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // A missing context is replaced by a new one that carries only the current context.
            // GetByJson and GetByKey use GetContextRequest instead.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // Items come back already paged and ordered by the business layer. The UI model below
            // only wraps them and does not re-sort them, even though its SortBy defaults to
            // UpdatedDate descending.
            var items = secBizObjPropertiesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secBizObjPropertyModel model = null;
            var models = new List<secBizObjPropertyModel>();
            foreach (var item in items)
            {
                model = new secBizObjPropertyModel();
                model.Bind(item);
                models.Add(model);
            }
            // The default model is null, which the GridForm case does not use. This call also
            // fills the _properties cache if GetProperties has not run yet.
            var uiModel = GetContextModel(UIModelContextTypes.GridForm, default(secBizObjPropertyModel));
            uiModel.Items = models;
            // Runs after Items is set, so the layout hook sees the loaded rows.
            Showing(ref uiModel);
            return uiModel;
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secBizObjPropertyModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            // Only the items are returned. Visibility and sort settings on the UI model are
            // discarded, although the items are the same objects it held.
            return uiModel.Items;

        }
		#endregion
		#region GetByKey
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secBizObjPropertyModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Passes no includes, so the business layer receives null for them.
            return GetByKey(id, null, contextRequest, dec);
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secBizObjPropertyModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, so the inner overload falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secBizObjPropertyModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secBizObjPropertyModel model = null;
            // This local e is always null, so cancel stays false and model_l stays null. Every
            // call goes through the load-by-key branch.
            ControllerEventArgs<secBizObjPropertyModel> e = null;

            // idR is read only when dec is false. Example: "x-y" becomes "x/y" before
            // GetPropertyKey extracts the key.
            var idR = id.Replace("-", "/");
            var cancel = false;
            secBizObjPropertyModel model_l = null;
            if (e != null)
            {
                cancel = e.Cancel;
                model_l = e.Item;
            }
            if (!cancel)
            {

                if (model_l == null)
                {
                    var _id = Guid.Empty;
                    // When dec is true, the id must already be a Guid string, and new Guid throws
                    // FormatException otherwise. When dec is false, the dash-to-slash form is
                    // decoded to a key first, and Guid.Parse throws if that result is not a Guid.
                    if (dec)
                    {
                		_id = new Guid(id);
                    }
                    else
                    {
                        _id = Guid.Parse(SOLLAVO.Core.Entities.Utils.GetPropertyKey(idR));    
                    }
                    model = new secBizObjPropertyModel();
                    if (contextRequest == null)
                    {
                        contextRequest = GetContextRequest();
                    }
                    // Uses the context and includes as given after the fallback above. A null
                    // includes string comes from the two-argument overload.
                    var item = secBizObjPropertiesBR.Instance.GetByKey(_id, GetUseMode(), contextRequest, includes);
                // Returns null rather than an empty model when no record matches the key.
                if (item != null)
                    {
                        model.Bind(item);
                }
                else
                    return null;
            }
            else
                {
                    model = model_l;
                }
                // A model built from a stored record is marked as existing, so later saves treat
                // it as an update.
                model.IsNew = false;
            }
            // Returns the bound model, with IsNew false whenever a record was found.
            return model;
        }
		#endregion

		#region GetContextModel
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secBizObjPropertyModel> GetContextModel(UIModelContextTypes formMode, secBizObjPropertyModel model)
        {
            // Forwards with decript false and no id, the same defaults the short GetProperties
            // overload uses.
            return GetContextModel(formMode, model, false, null);
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secBizObjPropertyModel> GetContextModel(UIModelContextTypes formMode, secBizObjPropertyModel model, bool decript, Guid? id)
        {
            // Named after the entity set, which matches EntitySetName and ControllerAction below.
            var uiModel = new UIModel<secBizObjPropertyModel>(true, "secBizObjProperties");
            // UseMode and OverrideApp come from the controller at call time, so two calls in
            // different modes can yield differently set UI models over the same cached
            // definitions.
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secBizObjProperty";
    		uiModel.ModuleKey = "SOLLAVOCoreSecurity";
    		uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
    		uiModel.EntityKey = "secBizObjProperty";
    		uiModel.EntitySetName = "secBizObjProperties";
    		uiModel.AreaAction = "SOLLAVOCoreSecurity";
    		uiModel.ControllerAction = "secBizObjProperties";
            // Must match the PropertyName of the key definition, GuidBizObjProperty, which is the
            // one GetProperties tags SystemProperties.Key.
            uiModel.PropertyKeyName = "GuidBizObjProperty";
            // Passes null specific properties, so all definitions are built. If _properties was
            // cached earlier from a narrower request, the narrower list is used instead.
            uiModel.Properties = GetProperties(uiModel, decript, id, null);
            // The default sort is newest change first. GetByForShow does not apply it to the rows
            // it loads.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            // Delete, Filters and None change no flags, so the key stays hidden as defined and the
            // other fields keep whatever visibility they already had.
            switch (formMode)
            {
                case UIModelContextTypes.View:
                    // In View mode, non-foreign-key fields are shown first. Then every system
                    // field except the key is hidden through SetHide, so Bytes, CreatedDate and
                    // UpdatedDate end up hidden.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // No definition here is named "Id", so that name test in the line above
                    // excludes nothing. Hiding goes through uiModel.SetHide by property name, not
                    // by setting IsHidden directly.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                // The foreign key GuidBusinessObject and the key keep their existing flags in Edit
                // mode.
                case UIModelContextTypes.Edit:
                    // In Edit mode, every field except the key, foreign keys and "Id" is shown.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.Filters:
                    break;
                case UIModelContextTypes.GridForm:
                    // In GridForm mode, only Name, UpdatedDate and the key are forced visible.
                    // Each is checked first, because a restricted definition list may not contain
                    // it.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        // Changes the shared cached definition itself, so the unhidden flag stays
                        // for later uses of _properties on this instance.
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidBizObjProperty") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidBizObjProperty").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.None:
                    break;
            }
            // Runs after the switch, so anything SetDefaultProperties sets takes precedence over
            // the per-mode flags above.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
		#endregion

		#region Validations
		/// <summary>
		/// Takes the model but has no body, so a model passed here leaves unchanged and no
		/// validation errors are raised.
		/// </summary>
		private void Validations(secBizObjPropertyModel model)
        {
        }
		#endregion

		#endregion

		#region ValidateNewModel
		#endregion
	}
}
