/*
 * Exposes the secBizPropertyDescription entity over an API controller for create, bulk create,
 * paged query, count, get by key, update and delete. Each operation passes through the
 * business-rules singleton BR.secBizPropertyDescriptionsBR.Instance, turning models into business
 * objects with GetBusinessObject and entities back into models with Bind. Reads go through
 * GetByForShow, which loads entities, binds them into models and wraps them in a UIModel from
 * GetContextModel; Showing then applies layout settings. GetContextModel takes its column list
 * from GetProperties, which builds property definitions once and caches them in _properties, so
 * later calls on the same instance reuse that first list. Update and delete catch exceptions and
 * return a generic error, wrapped for REST requests and as plain content otherwise.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secBizPropertyDescriptions;
using BR = SOLLAVO.Core.Security.BR;
using BO = SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route template resolves to "SOLLAVOCoreSecurity/secBizPropertyDescriptions", because
    /// ASP.NET Core drops the "Controller" suffix when filling [controller].
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
    public class secBizPropertyDescriptionsController : ControllerBase<secBizPropertyDescriptionModel>
    {
		private ControllerEventArgs<secBizPropertyDescriptionModel> e = null;
		/// <summary>
		/// Cache for GetProperties. It is filled on the first call and returned as is afterwards,
		/// so every later caller shares the same PropertyDefinition objects.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

	#region Virtual methods Controller (Module)
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secBizPropertyDescriptionModel>> e)
		{
			
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secBizPropertyDescriptionModel>> e)
		{
			
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secBizPropertyDescriptionModel>> e)
		{
			
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secBizPropertyDescriptionModel>> e)
		{
			
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secBizPropertyDescriptionModel>> e)
		{
			
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			// Returns the validity result already carried by the event args, so this controller
			// adds no authorization rule of its own.
			return e.ValidResult;
		}

		#endregion

	#region Gen Methods

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(Entities.ApiWrapperCreate<secBizPropertyDescriptionModel> data, ContextRequest contextRequest)
        {
			// The incoming model becomes a business object before Create runs. The model built
			// below comes from what Create returns, so values set during creation appear in the
			// response.
			BO.secBizPropertyDescription item = BR.secBizPropertyDescriptionsBR.Instance
			              .Create(data.Item.GetBusinessObject(), contextRequest);
			// A null ReturnType replies with status only. "key" replies with just the new Id, and
			// any other value replies with the full model. For example, ReturnType "key" returns
			// model.Id and nothing else.
			if (data.ReturnType != null)
            {
				secBizPropertyDescriptionModel model = new secBizPropertyDescriptionModel(item);

            	if (data.ReturnType == "key")
            	    return ResolveApiResponse("success", null, null, model.Id);
            	else
					return ResolveApiResponse("success", null, null, model);
            }
            else
            {
				return ResolveApiResponse("success");
            }
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(Entities.ApiWrapperCreate<secBizPropertyDescriptionModel> data, ContextRequest contextRequest)
        {
			// Every item is converted first, in request order, and then all are passed to one
			// CreateBulk call. No created models come back to the caller.
			List<BO.secBizPropertyDescription> entities = new List<BO.secBizPropertyDescription>();
			foreach (var model in data.Items)
			{
		    	entities.Add(model.GetBusinessObject());
			}
			// No try-catch surrounds this call, so an exception from CreateBulk or from a
			// conversion above reaches the caller unhandled.
			BR.secBizPropertyDescriptionsBR.Instance.CreateBulk(entities, contextRequest);

			return ResolveApiResponse("success");
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy,
            string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The override only forwards to GetByJson, which carries the context and error
            // handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
	
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy,
            string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context missing entirely, or lacking a Company or User, is swapped for
            // GetContextRequest(), so the query always runs with a full caller context.
            if (contextRequest == null || contextRequest?.Company == null || contextRequest?.User == null)
                contextRequest = GetContextRequest();
				
            // For non-REST requests, exceptions from GetByJsonBase propagate. Only REST requests
            // get them turned into the JSON error body below.
            if (!IsRESTRequest)
			{
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			// *** Try-catch added to enable exceptions in REST API requests >>>
			else
			{
				try 
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					// The error body carries a generic error message, with
					// status "error" and code "exception".
					return Json(new { status = "error", code = "exception", data = "An error occurred while processing the request." });
				}
			}
			// <<<
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The same filter string used by the list query is counted by the business layer, and
            // the number is returned as the response data.
            int count = BR.secBizPropertyDescriptionsBR.Instance.GetCount(filter, contextRequest);

			return ResolveApiResponse("success", null, null, count);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// dec is true here, so id must already be a plain Guid string. A value that is not a
			// Guid makes the Guid constructor in GetByKey throw. A missing record yields null,
			// which is returned as the data of a "success" response.
			secBizPropertyDescriptionModel model = GetByKey(id, contextRequest, true);

			return ResolveApiResponse("success", null, null, model);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secBizPropertyDescriptionModel> models, ContextRequest contextRequest)
        {
			// All models are converted before the try block, so a failing conversion is not caught
			// by the handler below.
			List<BO.secBizPropertyDescription> entities = new List<BO.secBizPropertyDescription>();
			foreach (var model in models)
			{
		    	entities.Add(model.GetBusinessObject());
			}
			try
            {
            	// One Delete call receives the whole list, so every entity goes to the business
            	// layer together.
            	BR.secBizPropertyDescriptionsBR.Instance.Delete(entities, contextRequest);
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success");
				}
				// Non-REST callers get the plain text "ok" on success and a generic error message as
				// JSON on failure, instead of the wrapped response.
				return Content("ok");
            }
            catch (Exception)
            {
            	// The caught exception is discarded. REST callers get an "error" status with code
            	// "exception", and other callers get only the message serialized as JSON.
            	if (IsRESTRequest)
            	{
            		return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
            	}
            	return Json("An error occurred while processing the request.");
            }
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secBizPropertyDescriptionModel> models, ContextRequest contextRequest)
        {
			List<BO.secBizPropertyDescription> entities = new List<BO.secBizPropertyDescription>();
			foreach (var model in models)
			{
		    	entities.Add(model.GetBusinessObject());
			}
			try
            {
				// A non-empty SpecificProperties list selects UpdateAgile, which receives the same
				// context and its property list; otherwise the full Update runs. A null
				// contextRequest fails on this line inside the try and ends in the generic error
				// reply.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var entity in entities)
                    {
	                    // Entities are updated one at a time. If one throws, the loop stops there,
	                    // and entities earlier in the list have already been passed to the
	                    // business layer.
	                    BR.secBizPropertyDescriptionsBR.Instance.UpdateAgile(entity, contextRequest);
                    }
				}
				else
				{
					foreach (var entity in entities)
					{
						BR.secBizPropertyDescriptionsBR.Instance.Update(entity, contextRequest);
					}
				}
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success");
				}
				return Content("ok");
            }
            catch (Exception)
            {
            	// The same error mapping as in ApiDeleteGen: a wrapped "error"/"exception" reply
            	// for REST, or a JSON string for other callers.
            	if (IsRESTRequest)
            	{
            		return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
            	}
            	return Json("An error occurred while processing the request.");
            }
        }
    #endregion
    #region Generic functions

        private void Validations(secBizPropertyDescriptionModel model)
        {
        }

    #region Module functions

		[ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Hands the given context back unchanged.
            return context;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        public List<secBizPropertyDescriptionModel> GetAll()
        {
            // Runs an empty filter with a fresh ContextRequest sorted by Name ascending. Unlike
            // GetByJson, it does not call GetContextRequest, so no company or user is filled in
            // here.
            var data = BR.secBizPropertyDescriptionsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.ASC } });
            List<secBizPropertyDescriptionModel> models = new List<secBizPropertyDescriptionModel>();
            secBizPropertyDescriptionModel model = null;
            foreach (var entity in data)
            {
                // Each entity is bound into a new model, so the returned list holds one model per
                // entity in the order the business layer gave them.
                model = new secBizPropertyDescriptionModel();
                model.Bind(entity);
                models.Add(model);
            }
            return models;
        }
    #endregion
    #region Properties, Fields and other methods

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // This overload keeps decripted false and id null, so only the requested property
            // names matter.
            return GetProperties(uiModel, false, null, specificProperties);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means every definition is built. Otherwise only
            // the listed names are included.
            bool all = true; 
            if (specificProperties != null && specificProperties.Length > 0)
				all = false;
				
            List<CustomProperty> customProperties = new List<CustomProperty>();

            // The list is built only while _properties is still null. After that,
            // specificProperties is ignored and the cached list is returned.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
				
                // ***
                // *** Resolve guid encrypted if from url!
                // ***
                var guid = GetRouteDataOrQueryParam("id");
                if (guid != null)
                {
                    if (!decripted)
                        guid = Utils.GetPropertyKey(guid.Replace("-", "/"), "GuidBizPropertyDescription");
					else
                    {
                        if (id != null)
                            guid = id.ToString();
                    }
                }

				// Each block below follows the same pattern. It runs when all are wanted or its
				// name is listed, and it gets its own fresh customProperties list so definitions
				// never share one. Order runs from 100 upward.
				if (all || specificProperties.Contains("GuidBizPropertyDescription")){
				customProperties = new List<CustomProperty>();

				
				// The primary key is required, hidden by default and tagged IdProperty.
				// GetContextModel uses that tag to keep it out of the system-property hiding and
				// the filter form.
				properties.Add(
					  new PropertyDefinition() {
						  Order = 100,
           					CustomProperties = customProperties,
           					PropertyName = "GuidBizPropertyDescription",
           		  			MaxLength = 0,IsRequired = true,
						 IsHidden = true,
						SystemProperty = SystemProperties.IdProperty,
						IsDefaultProperty = false,
						SortBy = "GuidBizPropertyDescription",
           					TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Scalar foreign-key column. Its navigation counterpart secBizObjProperty is
				// defined further down with Order 116.
				if (all || specificProperties.Contains("GuidBizObjProperty")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 101,
						IsForeignKey = true,
           					CustomProperties = customProperties,
           					PropertyName = "GuidBizObjProperty",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidBizObjProperty",
           					TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Culture code limited to 5 characters and nullable.
				if (all || specificProperties.Contains("UICulture")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 102,
           					CustomProperties = customProperties,
           					PropertyName = "UICulture",
           		  			MaxLength = 5,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UICulture",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// The only definition marked IsDefaultProperty, and the widest string column here
				// at 1000 characters. The grid mode in GetContextModel always unhides it.
				if (all || specificProperties.Contains("Name")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 103,
           					CustomProperties = customProperties,
           					PropertyName = "Name",
							IsDefaultProperty = true,
           		  			MaxLength = 1000,Nullable = true,
						SortBy = "Name",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				if (all || specificProperties.Contains("ShortDescription")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 104,
           					CustomProperties = customProperties,
           					PropertyName = "ShortDescription",
           		  			MaxLength = 255,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "ShortDescription",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				if (all || specificProperties.Contains("ShortWarning")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 105,
           					CustomProperties = customProperties,
           					PropertyName = "ShortWarning",
           		  			MaxLength = 255,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "ShortWarning",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				if (all || specificProperties.Contains("LongDescription")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 106,
           					CustomProperties = customProperties,
           					PropertyName = "LongDescription",
           		  			MaxLength = 4000,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "LongDescription",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Scalar foreign key to the business object. secBusinessObject below is its
				// navigation property.
				if (all || specificProperties.Contains("GuidBusinessObject")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 107,
						IsForeignKey = true,
           					CustomProperties = customProperties,
           					PropertyName = "GuidBusinessObject",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidBusinessObject",
           					TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Guid foreign key kept under the name OwnerComptany. Since IsForeignKey is set,
				// the edit and filter modes in GetContextModel do not unhide it.
				if (all || specificProperties.Contains("OwnerComptany")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 108,
						IsForeignKey = true,
           					CustomProperties = customProperties,
           					PropertyName = "OwnerComptany",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "OwnerComptany",
           					TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				if (all || specificProperties.Contains("ResourceKey")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 109,
           					CustomProperties = customProperties,
           					PropertyName = "ResourceKey",
           		  			MaxLength = 255,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "ResourceKey",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				if (all || specificProperties.Contains("PluralName")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 110,
           					CustomProperties = customProperties,
           					PropertyName = "PluralName",
           		  			MaxLength = 100,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "PluralName",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Tagged AuditCreatedDate. In showEditDetail mode this tag causes it to be hidden
				// through SetHide.
				if (all || specificProperties.Contains("CreatedDate")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 111,
           					CustomProperties = customProperties,
           					PropertyName = "CreatedDate",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "CreatedDate",
						SystemProperty = SystemProperties.AuditCreatedDate,
           					TypeName = "DateTime",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Besides the audit tag, IsUpdatedDate marks this column. It is also the default
				// sort column, descending, set in GetContextModel, and the grid mode unhides it.
				if (all || specificProperties.Contains("UpdatedDate")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 131,
           					CustomProperties = customProperties,
           					PropertyName = "UpdatedDate",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UpdatedDate",
						IsUpdatedDate = true,
						SystemProperty = SystemProperties.AuditUpdatedDate,
           					TypeName = "DateTime",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Audit column for the updating user, stored as a Guid.
				if (all || specificProperties.Contains("UpdatedBy")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 113,
           					CustomProperties = customProperties,
           					PropertyName = "UpdatedBy",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UpdatedBy",
						SystemProperty = SystemProperties.AuditUpdatedBy,
           					TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// The Int32 size column tagged ByteSize. Like the other system-tagged columns,
				// showEditDetail hides it.
				if (all || specificProperties.Contains("Bytes")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 114,
           					CustomProperties = customProperties,
           					PropertyName = "Bytes",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Bytes",
						SystemProperty = SystemProperties.ByteSize,
           					TypeName = "Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				if (all || specificProperties.Contains("PlaceHolder")){
				customProperties = new List<CustomProperty>();

				
				properties.Add(
					  new PropertyDefinition() {
						  Order = 115,
           					CustomProperties = customProperties,
           					PropertyName = "PlaceHolder",
           		  			MaxLength = 255,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "PlaceHolder",
           					TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
				});
				
				}



				// Navigation to the related secBizObjProperty record, shown as a FilteredCombo.
				// Options come from that set's GetAll, with GuidBizObjProperty as the value and
				// Name as the text. The custom properties give the foreign-key owner, the path
				// used for filtering and the target set name. Sorting uses the related Name.
				if (all || specificProperties.Contains("secBizObjProperty")){
				customProperties = new List<CustomProperty>();

				    customProperties.Add(new CustomProperty() { Name = "Fk",Value="secBizPropertyDescriptions"});				    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName",Value="secBizObjProperty.GuidBizObjProperty"});				    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName",Value="secBizObjProperties"});
				properties.Add(
					  new PropertyDefinition() {
						  Order = 116,
           					ModuleKey = "SOLLAVOCoreSecurity",BusinessObjectKey = "secBizObjProperty",			  			BusinessObjectSet = "secBizObjProperties",
           					PropertyNavigationKey = "GuidBizObjProperty",
           					PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.FilteredCombo,
						GetMethodName = "GetAll",
           					GetMethodParameters = "",
           					GetMethodDisplayText = "Name",
           					GetMethodDisplayValue = "GuidBizObjProperty",
						CustomProperties = customProperties,
           					PropertyName = "secBizObjProperty",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secBizObjProperty.Name",
           					TypeName = "SOLLAVOCoreSecurityModel.secBizObjProperty",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secBizObjProperties"
				});
				
				}



				// Same navigation shape for secBusinessObject, keyed by GuidBusinessObject and
				// filtered through secBusinessObject.GuidBusinessObject.
				if (all || specificProperties.Contains("secBusinessObject")){
				customProperties = new List<CustomProperty>();

				    customProperties.Add(new CustomProperty() { Name = "Fk",Value="secBizPropertyDescriptions"});				    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName",Value="secBusinessObject.GuidBusinessObject"});				    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName",Value="secBusinessObjects"});
				properties.Add(
					  new PropertyDefinition() {
						  Order = 117,
           					ModuleKey = "SOLLAVOCoreSecurity",BusinessObjectKey = "secBusinessObject",			  			BusinessObjectSet = "secBusinessObjects",
           					PropertyNavigationKey = "GuidBusinessObject",
           					PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.FilteredCombo,
						GetMethodName = "GetAll",
           					GetMethodParameters = "",
           					GetMethodDisplayText = "Name",
           					GetMethodDisplayValue = "GuidBusinessObject",
						CustomProperties = customProperties,
           					PropertyName = "secBusinessObject",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secBusinessObject.Name",
           					TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secBusinessObjects"
				});
				
				}



				// Navigation to secCompany, keyed by GuidCompany. It uses a plain Combo instead of
				// the FilteredCombo used by the other two navigation properties.
				if (all || specificProperties.Contains("secCompany")){
				customProperties = new List<CustomProperty>();

				    customProperties.Add(new CustomProperty() { Name = "Fk",Value="secBizPropertyDescriptions"});				    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName",Value="secCompany.GuidCompany"});				    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName",Value="secCompanies"});
				properties.Add(
					  new PropertyDefinition() {
						  Order = 118,
           					ModuleKey = "SOLLAVOCoreSecurity",BusinessObjectKey = "secCompany",			  			BusinessObjectSet = "secCompanies",
           					PropertyNavigationKey = "GuidCompany",
           					PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.Combo,
						GetMethodName = "GetAll",
           					GetMethodParameters = "",
           					GetMethodDisplayText = "Name",
           					GetMethodDisplayValue = "GuidCompany",
						CustomProperties = customProperties,
           					PropertyName = "secCompany",
           		  			MaxLength = 0,Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secCompany.Name",
           					TypeName = "SOLLAVOCoreSecurityModel.secCompany",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secCompanies"
				});
				
				}

                // The cache is set only after the full build, so the first call's
                // specificProperties decide what is cached. For example, a first call asking only
                // for "Name" caches a one-element list, and a later call with no names still
                // returns that single definition.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }

        }

		[ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secBizPropertyDescriptionModel> uiModel)
        {
			// The UI model is wrapped in event args so OnVirtualLayoutSettings can change or
			// replace it before it is handed back.
			MyEventArgs<UIModel<secBizPropertyDescriptionModel>> e = 
			    new MyEventArgs<UIModel<secBizPropertyDescriptionModel>>() { UIModel = uiModel };
			OnVirtualLayoutSettings(this, e);
			// When the API wrapper asks for AllFields, every property is unhidden, overriding the
			// visibility set by GetContextModel.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null &&
				 ContextRequest.ApiWrapper.AllFields == true)
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);

			// Assigning through the ref parameter lets the caller see a UIModel that the layout
			// hook replaced.
			if (e != null)
				uiModel = e.UIModel;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secBizPropertyDescriptionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			// With no HTTP request available, the decoded filter is used alone. For example,
			// filter "a%3Db" with q "x" becomes "a=bx".
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
			// A missing context is created here from My.Context.CurrentContext, not from
			// GetContextRequest as in GetByJson and GetByKey.
			if (contextRequest == null) {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            // Paging, ordering, the use mode and extraParams all go to the business layer in one
            // query. The list is built only from the entities it returns.
            var data = BR.secBizPropertyDescriptionsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secBizPropertyDescriptionModel model = null;
            List<secBizPropertyDescriptionModel> models = new List<secBizPropertyDescriptionModel>();

            UIModel<secBizPropertyDescriptionModel> uiModel;
            foreach (var entity in data)
            {
                model = new secBizPropertyDescriptionModel();
                model.Bind(entity);
                models.Add(model);
            }

            // The grid context mode is used with no single model, and the bound list becomes its
            // Items before Showing runs, so layout hooks see the data.
            uiModel = GetContextModel(UIModelContextTypes.showEditDetailGrid, null);
            uiModel.Items = models;
            Showing(ref uiModel);
            
            return uiModel;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secBizPropertyDescriptionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Builds the full UI model and returns only its items, so the visibility work is done
            // but discarded.
            UIModel<secBizPropertyDescriptionModel> item = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return item.Items;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected secBizPropertyDescriptionModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Forwards with no includes. The three-argument overloads differ only in whether
            // includes or a context is supplied.
            return GetByKey(id, null, contextRequest, dec);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected secBizPropertyDescriptionModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected secBizPropertyDescriptionModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secBizPropertyDescriptionModel item = null;
            ControllerEventArgs<secBizPropertyDescriptionModel> e = null;

            // Dashes become slashes before key decoding, for example "ab-cd" becomes "ab/cd". This
            // form is used only when dec is false.
            string replacedKey = id.Replace("-", "/");
            bool cancel = false; secBizPropertyDescriptionModel ret = null;
            if (e != null){ cancel = e.Cancel; ret = e.Item; }

            if (!cancel && ret == null)
            {
                Guid guid = Guid.Empty;
                // When dec is true, id is parsed directly as a Guid. Otherwise
                // Utils.GetPropertyKey first turns the slash form into the Guid text. In both
                // cases, text that is not a Guid makes the constructor throw.
                if (dec)
                {
                    guid = new Guid(id);
                }
                else
                {
                    guid = new Guid(Utils.GetPropertyKey(replacedKey));
                }

                item = new secBizPropertyDescriptionModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes is passed through to the business layer along with the use mode and
                // context.
                var data = BR.secBizPropertyDescriptionsBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);

                // A key with no matching record returns null instead of an empty model, so callers
                // must check for null.
                if (data != null)
					item.Bind(data);
				else
					return null;
            }
            else
            {
                item = ret;
            }

            // Every model returned here is marked as existing, not new.
            item.IsNew = false;

            return item;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secBizPropertyDescriptionModel> GetContextModel(UIModelContextTypes formMode, secBizPropertyDescriptionModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secBizPropertyDescriptionModel> GetContextModel(UIModelContextTypes formMode, secBizPropertyDescriptionModel model, bool decript, Guid? id)
        {
            // A new UIModel is built on each call, but its Properties list comes from the shared
            // cache. The visibility changes below therefore stay on those definitions for later
            // calls on this instance.
            UIModel<secBizPropertyDescriptionModel> uiModel = new UIModel<secBizPropertyDescriptionModel>(true, "secBizPropertyDescriptions");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;


            uiModel.Id = "secBizPropertyDescription";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secBizPropertyDescription";
            uiModel.EntitySetName = "secBizPropertyDescriptions";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secBizPropertyDescriptions";
            uiModel.PropertyKeyName = "GuidBizPropertyDescription";
			// No specific names are passed, so a first call builds every definition.
			uiModel.Properties = GetProperties(uiModel, decript, id);

            // Default grid order is newest update first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.DESC;

            switch (formMode)
            {
                case UIModelContextTypes.showEditDetail:
                    // Unhides every property not marked as a foreign key, then hides those with a
                    // system tag other than IdProperty. Of the definitions above, that hides
                    // CreatedDate, UpdatedDate, UpdatedBy and Bytes.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden= false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IdProperty ).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.showFilter:
                    // The filter form unhides everything except the key and the foreign-key
                    // columns.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IdProperty && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden= false);
                    break;
                case UIModelContextTypes.showFilterFromDetail:
                     break;
                case UIModelContextTypes.showDetail:
                     break;
                case UIModelContextTypes.showEditDetailGrid:
                    // Each Find is checked for null because the cached list may have been built
                    // from a subset of names without these properties.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidBizPropertyDescription") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "GuidBizPropertyDescription").IsHidden = false;

                    break;
                default:
                    break;
            }

            // SetDefaultProperties runs last, after all visibility choices have been made.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
    #endregion
    #endregion
    }
}
