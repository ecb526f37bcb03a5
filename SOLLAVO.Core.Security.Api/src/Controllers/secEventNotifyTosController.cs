/*
 * Serves the REST and screen endpoints for records that link an event notification to a recipient
 * (user, email, recipient type and message template). Incoming models are turned into business
 * objects with GetBusinessObject and passed to secEventNotifyTosBR.Instance; business objects read
 * back are bound into new models for the response. Reads go through GetByForShow, which fills a
 * find-screen UIModel and passes it through Showing, while GetContextModel builds the UI metadata
 * from GetProperties and then shows or hides properties per screen mode. GetProperties caches its
 * list in _properties, so the first call on a controller instance fixes the property set for later
 * calls on it. REST callers get ResolveApiResponse envelopes, other callers plain content or JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using BR = SOLLAVO.Core.Security.BR;
using Models = SOLLAVO.Core.Security.Api.Models;
using BusinessObjects = SOLLAVO.Core.Security.BusinessObjects;

#pragma warning disable 1591

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Routed under the SOLLAVOCoreSecurity area as SOLLAVOCoreSecurity/secEventNotifyTos; the base
    /// controller calls the Api* and On* overrides below, which are hidden from the API explorer.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secEventNotifyTosController : ControllerBase<Models.secEventNotifyTos.secEventNotifyToModel>
    {
        /// <summary>
        /// The On* hooks here are empty overrides, so filter, export, download, show and
        /// UI-settings events keep no extra behaviour for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<Models.secEventNotifyTos.secEventNotifyToModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<Models.secEventNotifyTos.secEventNotifyToModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<Models.secEventNotifyTos.secEventNotifyToModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<Models.secEventNotifyTos.secEventNotifyToModel>> e)
        {
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<Models.secEventNotifyTos.secEventNotifyToModel>> e)
        {
        }

        /// <summary>
        /// Leaves authorization as the base computed it by returning e.ValidResult unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record; ReturnType picks the payload: null sends no data, "key" sends only
        /// the new model's Id, and any other value sends the whole model built from the created
        /// business object.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<Models.secEventNotifyTos.secEventNotifyToModel> data, ContextRequest contextRequest)
        {
            // The business object returned by Create, not the submitted item, is what gets mapped
            // back, so values set during creation appear in the response.
            BusinessObjects.secEventNotifyTo businessObject = BR.secEventNotifyTosBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                Models.secEventNotifyTos.secEventNotifyToModel viewModel = new Models.secEventNotifyTos.secEventNotifyToModel(businessObject);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, viewModel.Id);
                }
                return ResolveApiResponse("success", null, null, viewModel);
            }
            return ResolveApiResponse("success", null, null, null);
        }
        
        /// <summary>
        /// Converts every submitted item before calling CreateBulk once with the whole list; the
        /// response carries no data whatever was created.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secEventNotifyTos.secEventNotifyToModel> data, ContextRequest contextRequest)
        {
            List<BusinessObjects.secEventNotifyTo> businessEntities = new List<BusinessObjects.secEventNotifyTo>();
            foreach (Models.secEventNotifyTos.secEventNotifyToModel item in data.Items)
            {
                businessEntities.Add(item.GetBusinessObject());
            }
            BR.secEventNotifyTosBR.Instance.CreateBulk(businessEntities, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Forwards to GetByJson, passing extraParams on as a single array.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Fills in a missing context, then queries through GetByJsonBase; only REST requests have
        /// their exceptions caught.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context lacking Company or User is replaced whole with GetContextRequest(), not
            // merged with the one passed in.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // For non-REST callers any exception from GetByJsonBase propagates to the caller.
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
                catch (Exception exception)
                {
                    // REST callers get a fixed error JSON object in place of the exception text.
                    return Json(new { result = "error", error = "exception", message = "An error occurred while processing the request." }); 
                }
            }
        }

        /// <summary>
        /// Counts records matching filter through the business layer and returns the number in a
        /// success envelope.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int count = BR.secEventNotifyTosBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Loads one record; dec is true, so GetByKey parses id directly as a Guid instead of
        /// decoding it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            Models.secEventNotifyTos.secEventNotifyToModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Deletes the given records in one Delete call; all models are converted first, so the
        /// business layer receives the full list together.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<Models.secEventNotifyTos.secEventNotifyToModel> models, ContextRequest contextRequest)
        {
            List<BusinessObjects.secEventNotifyTo> businessObjects = new List<BusinessObjects.secEventNotifyTo>();
            foreach (Models.secEventNotifyTos.secEventNotifyToModel model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            try
            {
                BR.secEventNotifyTosBR.Instance.Delete(businessObjects, contextRequest);
                // REST requests get a success envelope; other callers get the plain text "ok".
                if (IsRESTRequest) { return ResolveApiResponse("success", null, null, null); }
                return Content("ok");
            }
            catch (Exception)
            {
                // Any exception from Delete becomes a generic error: an error envelope for REST, a
                // JSON string otherwise.
                if (IsRESTRequest) { return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null); }
                return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Updates each record in turn, choosing UpdateAgile when the request names specific
        /// properties and Update otherwise.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<Models.secEventNotifyTos.secEventNotifyToModel> models, ContextRequest contextRequest)
        {
            List<BusinessObjects.secEventNotifyTo> businessObjects = new List<BusinessObjects.secEventNotifyTo>();
            foreach (Models.secEventNotifyTos.secEventNotifyToModel model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // SpecificProperties is read without a null check, so contextRequest and its
                // CustomQuery must be set by the caller.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (BusinessObjects.secEventNotifyTo businessObject in businessObjects)
                    {        
                        // One call per record; if one throws, the loop stops and records earlier
                        // in the list have already been passed to the business layer.
                        BR.secEventNotifyTosBR.Instance.UpdateAgile(businessObject, contextRequest);
                    }
                }
                else
                {
                    foreach (BusinessObjects.secEventNotifyTo businessObject in businessObjects)
                    {        
                        BR.secEventNotifyTosBR.Instance.Update(businessObject, contextRequest);
                    }
                }
                if (IsRESTRequest) { return ResolveApiResponse("success", null, null, null); }
                return Content("ok");
            }
            catch (Exception)
            {
                // Same error shape as in ApiDeleteGen: an envelope for REST, a JSON string
                // otherwise.
                if (IsRESTRequest) { return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null); }
                return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Has an empty body, so a call to it checks nothing.
        /// </summary>
        private void Validations(Models.secEventNotifyTos.secEventNotifyToModel model)
        {
        }

        /// <summary>
        /// Returns the given context unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        ControllerEventArgs<Models.secEventNotifyTos.secEventNotifyToModel> e = null;

        /// <summary>
        /// Returns every record with no filter, ordered by Email ascending, each bound into a new
        /// model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<Models.secEventNotifyTos.secEventNotifyToModel> GetAll()
        {
            // A fresh ContextRequest with only a CustomQuery is used here, so no company or user
            // from the current request is passed on.
            List<BusinessObjects.secEventNotifyTo> businessObjects = BR.secEventNotifyTosBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "Email", SortDirection = Data.SortDirection.Asc } });
            List<Models.secEventNotifyTos.secEventNotifyToModel> models = new List<Models.secEventNotifyTos.secEventNotifyToModel>();
            Models.secEventNotifyTos.secEventNotifyToModel model = null; 
            foreach (BusinessObjects.secEventNotifyTo businessObject in businessObjects)
            {
                model = new Models.secEventNotifyTos.secEventNotifyToModel();
				model.Bind(businessObject);
				models.Add(model);
            }
            return models;
        }
        
        /* Properties */

        private List<PropertyDefinition> _properties = null;
        /// <summary>
        /// Shortcut for the full overload with decripted false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the property definitions the UI uses for this entity; when specificProperties is
        /// null or empty every property is included, otherwise only those named.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool allProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }

            List<CustomProperty> customProperties = new List<CustomProperty>();
            // The list is built only when _properties is null; after that the cached list is
            // returned as is, whatever specificProperties a later call passes.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                // Reads the id route value or query parameter; without decripted, dashes become
                // slashes and the result goes through Utils.GetPropertyKey, and with it the raw
                // Guid from id, if given, is used.
                string editScreenGuidKey = GetRouteDataOrQueryParam("id");
                if (editScreenGuidKey != null)
                {
                    if (!decripted)
                    {
                        editScreenGuidKey = Utils.GetPropertyKey(editScreenGuidKey.Replace("-", "/"), "GuidEventNotifyTo");
                    }
                    else
                    {
                        if (id.HasValue) editScreenGuidKey = id.Value.ToString();
                    }
                }
			
                // Each block below adds one definition when all properties are wanted or its name
                // is listed; customProperties is replaced per block so no definition shares
                // another's list.
                if (allProperties || specificProperties.Contains("GuidEventNotifyTo"))
                {
                    customProperties = new List<CustomProperty>(){};
                    // Primary key: required, hidden by default and marked SystemProperties.PK,
                    // which GetContextModel uses to hide or show it per mode.
                    properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = customProperties, PathName = "SOLLAVOCoreSecurity/", PropertyName = "GuidEventNotifyTo", TypeName = "Guid", MaxLength = 0, IsRequired = true, SortBy = "GuidEventNotifyTo", IsDefaultProperty = false,IsHidden = true, IsNavigationProperty = false, IsNavigationPropertyMany = false, SystemProperty = SystemProperties.PK });
                }
				
                   
                if (allProperties || specificProperties.Contains("GuidEventNotify"))
                {
                    customProperties = new List<CustomProperty>(){};
                    // Marked IsForeignKey, so the UpdateHeader and Layout modes in GetContextModel
                    // leave it hidden.
                    properties.Add(new PropertyDefinition() { Order = 101, IsForeignKey = true, CustomProperties = customProperties, PathName = "SOLLAVOCoreSecurity/", PropertyName = "GuidEventNotify", TypeName = "Guid", MaxLength = 0, SortBy = "GuidEventNotify", IsDefaultProperty = false, Nullable = true, IsNavigationProperty = false, IsNavigationPropertyMany = false, });
                }
                     
                if (allProperties || specificProperties.Contains("GuidUser"))
                {
                    customProperties = new List<CustomProperty>(){};
                    properties.Add(new PropertyDefinition() { Order = 102, PathName = "SOLLAVOCoreSecurity/", PropertyName = "GuidUser", TypeName = "Guid", MaxLength = 0, SortBy = "GuidUser", IsDefaultProperty = false, Nullable = true, IsNavigationProperty = false, IsNavigationPropertyMany = false, CustomProperties = customProperties });
                }
				  
                if (allProperties || specificProperties.Contains("Email"))
                {
                    customProperties = new List<CustomProperty>(){};
                    // Email is the default property and is capped at 255 characters, matching the
                    // StringLength on the model.
                    properties.Add(new PropertyDefinition() { Order = 103, PathName = "SOLLAVOCoreSecurity/", PropertyName = "Email", TypeName = "String", MaxLength = 255, SortBy = "Email", IsDefaultProperty = true, Nullable = true, IsNavigationProperty = false, IsNavigationPropertyMany = false, CustomProperties = customProperties });
                }
				  
                if (allProperties || specificProperties.Contains("GuidDestinataryType"))
                {
                    customProperties = new List<CustomProperty>(){};
                    properties.Add(new PropertyDefinition() { Order = 104, IsForeignKey = true, CustomProperties = customProperties, PathName = "SOLLAVOCoreSecurity/", PropertyName = "GuidDestinataryType", TypeName = "Guid", MaxLength = 0, SortBy = "GuidDestinataryType", IsDefaultProperty = false, Nullable = true, IsNavigationProperty = false, IsNavigationPropertyMany = false, });
                }
                     
                if (allProperties || specificProperties.Contains("GuidMessageTemplate"))
                {
                    customProperties = new List<CustomProperty>(){};
                    properties.Add(new PropertyDefinition() { Order = 105, PathName = "SOLLAVOCoreSecurity/", PropertyName = "GuidMessageTemplate", TypeName = "Guid", MaxLength = 0, SortBy = "GuidMessageTemplate", IsDefaultProperty = false, Nullable = true, IsNavigationProperty = false, IsNavigationPropertyMany = false, CustomProperties = customProperties });
                }
				  
                if (allProperties || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>(){};
                    // Marked as a hidden system property; UpdateHeader mode hides every system
                    // property except the PK.
                    properties.Add(new PropertyDefinition() { Order = 106, PathName = "SOLLAVOCoreSecurity/", PropertyName = "Bytes", TypeName = "Int32", MaxLength = 0, SortBy = "Bytes", IsDefaultProperty = false, Nullable = true, SystemProperty = SystemProperties.Hidden, IsNavigationProperty = false, IsNavigationPropertyMany = false, CustomProperties = customProperties });
                }
				  
                if (allProperties || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>(){};
                    properties.Add(new PropertyDefinition() { Order = 107, PathName = "SOLLAVOCoreSecurity/", PropertyName = "CreatedDate", TypeName = "DateTime", MaxLength = 0, SortBy = "CreatedDate", IsDefaultProperty = false, Nullable = true, SystemProperty = SystemProperties.CreatedDate, IsNavigationProperty = false, IsNavigationPropertyMany = false, CustomProperties = customProperties });
                }
				 if (allProperties || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>(){};
                    // Order 119 places UpdatedDate after the navigation properties (109 and 110)
                    // when definitions are sorted by Order; IsUpdatedDate marks it as the entity's
                    // update timestamp.
                    properties.Add(new PropertyDefinition() { Order = 119, PathName = "SOLLAVOCoreSecurity/", PropertyName = "UpdatedDate", TypeName = "DateTime", MaxLength = 0, SortBy = "UpdatedDate", IsDefaultProperty = false, IsUpdatedDate = true, Nullable = true, SystemProperty = SystemProperties.UpdatedDate, IsNavigationProperty = false, IsNavigationPropertyMany = false, CustomProperties = customProperties });
                }
				 // Navigation property to secEventNotify: matched through GuidEventNotify,
				 // displays its Conditions text, sorts on secEventNotify.Conditions, and looks up
				 // choices with GetAll.
				 if (allProperties || specificProperties.Contains("secEventNotify"))
                {
                    customProperties = new List<CustomProperty>(){};
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secEventNotifyTos" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secEventNotify.GuidEventNotify" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secEventNotifies" });
                    properties.Add(new PropertyDefinition() { Order = 109, PathName = "SOLLAVOCoreSecurity/secEventNotifies", ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secEventNotify", BusinessObjectSet = "secEventNotifies", PropertyNavigationKey = "GuidEventNotify", PropertyNavigationText = "Conditions", NavigationPropertyType = NavigationPropertyTypes.Detail, PropertyName = "secEventNotify", TypeName = "SOLLAVOCoreSecurityModel.secEventNotify", MaxLength = 0, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Conditions", GetMethodDisplayValue = "GuidEventNotify", Nullable = true, SortBy = "secEventNotify.Conditions", IsDefaultProperty = false, IsNavigationProperty = true, IsNavigationPropertyMany = false, CustomProperties = customProperties  });
                }
					// Navigation property to secReusableCatalogValue, displayed and sorted by
					// Title and matched on GuidReusableCatalogValue.
					if (allProperties || specificProperties.Contains("secReusableCatalogValue"))
                {
                    customProperties = new List<CustomProperty>(){};
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secEventNotifyTos" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValue.GuidReusableCatalogValue" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
                    properties.Add(new PropertyDefinition() { Order = 110, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues", ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues", PropertyNavigationKey = "GuidReusableCatalogValue", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.Detail, PropertyName = "secReusableCatalogValue", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", MaxLength = 0, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidReusableCatalogValue", Nullable = true, SortBy = "secReusableCatalogValue.Title", IsDefaultProperty = false, IsNavigationProperty = true, IsNavigationPropertyMany = false, CustomProperties = customProperties  });
                }
						
                // Only this branch stores the list, so a first call with a subset of names caches
                // just that subset.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        /// <summary>
        /// Runs the layout-settings hook, optionally unhides every property, and hands back the
        /// possibly replaced UIModel through ref.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<Models.secEventNotifyTos.secEventNotifyToModel> uiModel)
        {
            MyEventArgs<UIModel<Models.secEventNotifyTos.secEventNotifyToModel>> settingsArgs = new MyEventArgs<UIModel<Models.secEventNotifyTos.secEventNotifyToModel>> { UIModel = uiModel };
            // The hook may change or replace settingsArgs.UIModel, which is why the model is read
            // back from settingsArgs below.
            OnVirtualLayoutSettings(this, settingsArgs);

            // When the API wrapper asks for all fields, every property is unhidden, overriding the
            // hidden flags set by GetContextModel.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                settingsArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (settingsArgs != null)
            {
                uiModel = settingsArgs.UIModel;
            }
        }
		
        /// <summary>
        /// Queries the business layer and wraps the bound models in a find-screen UIModel.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Models.secEventNotifyTos.secEventNotifyToModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            #region QueryString
            
            // The filter is URL-decoded, then any q query value is appended as is with no
            // separator; for filter "a" and q "b" the final filter is "ab".
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            
            #endregion

            // Without a context, a new one carrying only My.Context.CurrentContext is used.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }

            List<BusinessObjects.secEventNotifyTo> businessObjects = BR.secEventNotifyTosBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            Models.secEventNotifyTos.secEventNotifyToModel model = null;
            List<Models.secEventNotifyTos.secEventNotifyToModel> models = new List<Models.secEventNotifyTos.secEventNotifyToModel>();
            foreach (BusinessObjects.secEventNotifyTo businessObject in businessObjects)
            {
                model = new Models.secEventNotifyTos.secEventNotifyToModel();
                model.Bind(businessObject);
                models.Add(model);
            }
            // The UI metadata is built after the query and the models are attached to it before
            // Showing runs its hook.
            var uiModel = GetContextModel(UIModelContextTypes.Findscreen, null);
            uiModel.Items = models; 
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Returns only the items of the UIModel that GetByForShow builds, so the query and layout
        /// hook still run.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Models.secEventNotifyTos.secEventNotifyToModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        /// <summary>
        /// This overload and the next both delegate to the full GetByKey, passing null for the
        /// argument they lack.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secEventNotifyTos.secEventNotifyToModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secEventNotifyTos.secEventNotifyToModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Resolves id to a Guid, loads the business object and binds it into a model marked as not
        /// new; returns null when nothing is found.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secEventNotifyTos.secEventNotifyToModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            #region QueryString


            #endregion

            Models.secEventNotifyTos.secEventNotifyToModel model = null;
            ControllerEventArgs<Models.secEventNotifyTos.secEventNotifyToModel> eArgs = null;

            // Dashes are turned back into slashes before Utils.GetPropertyKey decodes the key when
            // dec is false.
            string editScreenGuidKey = id.Replace("-", "/");

            #region Adaptador
            var _cancel = false; Models.secEventNotifyTos.secEventNotifyToModel _item = null;
            // eArgs is assigned null just above, so this leaves _cancel false and _item null and
            // the lookup branch below always runs.
            if (eArgs != null) { _cancel = eArgs.Cancel; _item = eArgs.Item; };
            #endregion

            if (_cancel == false && _item == null)
            {
                Guid guidKey = Guid.Empty;
                
                if (dec)
                {
                    // new Guid throws FormatException when the string is not in a Guid format, so
                    // a malformed id makes the call throw.
                    guidKey = new Guid(id);
                }
                else
                {
                    guidKey = new Guid(Utils.GetPropertyKey(editScreenGuidKey, null));
                }
                
                model = new Models.secEventNotifyTos.secEventNotifyToModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                BusinessObjects.secEventNotifyTo businessObject = BR.secEventNotifyTosBR.Instance.GetByKey(guidKey, GetUseMode(), contextRequest, includes);
                // A missing record returns null at once, skipping the IsNew assignment below.
                if (businessObject != null) model.Bind(businessObject); else return null;
            }
            else
            {
                model = _item;
            }
            // Loaded records are marked as existing so later saves treat them as updates.
            model.IsNew = false;
            return model;
        }

        /// <summary>
        /// Shortcut that builds the UI model without a decrypted id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Models.secEventNotifyTos.secEventNotifyToModel> GetContextModel(UIModelContextTypes formMode, Models.secEventNotifyTos.secEventNotifyToModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Fills the UIModel's entity, module and routing keys, loads its property definitions,
        /// sets the default sort to UpdatedDate descending, then adjusts visibility for the given
        /// form mode.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<Models.secEventNotifyTos.secEventNotifyToModel> GetContextModel(UIModelContextTypes formMode, Models.secEventNotifyTos.secEventNotifyToModel model, bool decript, Guid? id)
        {
            UIModel<Models.secEventNotifyTos.secEventNotifyToModel> uiModel = new UIModel<Models.secEventNotifyTos.secEventNotifyToModel>(true, "secEventNotifyTos");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secEventNotifyTo";

        
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secEventNotifyTo";
            uiModel.EntitySetName = "secEventNotifyTos";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secEventNotifyTos";
            
            uiModel.PropertyKeyName = "GuidEventNotifyTo";
            // Visibility changes below act on the definitions returned here, which come from the
            // cached _properties after the first call.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                case UIModelContextTypes.UpdateHeader:
                    // UpdateHeader first unhides every non-foreign-key property, then hides every
                    // system property other than the PK through SetHide, so Bytes, CreatedDate and
                    // UpdatedDate end up hidden.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PK).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Layout:
                    // Layout shows every property except the PK and foreign keys.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.SystemProperty != SystemProperties.PK && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    break;
                case UIModelContextTypes.CreateScreen:
                    break;
                case UIModelContextTypes.EditScreen:
                    break;
                case UIModelContextTypes.Findscreen:
                    // The find screen unhides only Email, UpdatedDate and the key, each only if it
                    // is in the list, since a subset request may leave it out.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Email") != null) { uiModel.Properties.Find(p => p.PropertyName == "Email").IsHidden = false; }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) { uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false; }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidEventNotifyTo") != null) { uiModel.Properties.Find(p => p.PropertyName == "GuidEventNotifyTo").IsHidden = false; }
                    break;
                default:
                    break;
            }
            // Base defaults are applied last, after the mode-specific visibility changes.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
    }
}
#pragma warning restore 1591
