/*
 * Serves the secModuleUserDevice records of the SOLLAVOCoreSecurity area through a REST controller
 * that fills in the overridable hooks of ControllerBase. Create, bulk create, delete and update
 * requests turn each incoming model into a business object with GetBusinessObject, pass it to the
 * secModuleUserDevicesBR singleton, and wrap the outcome with ResolveApiResponse, Content or Json.
 * Reads go the other way: business objects from secModuleUserDevicesBR are bound into new models.
 * List reads are wrapped in a UIModel built by GetContextModel, whose property definitions come
 * from GetProperties and are kept in _properties for the life of the controller instance. Showing
 * lets the layout hook adjust that UIModel before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Security.Api.Models.secModuleUserDevices;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Api.Models;
using Microsoft.AspNetCore.Http;
using SOLLAVO.Core.Api;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using System.IO;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The area and controller tokens make the route SOLLAVOCoreSecurity/secModuleUserDevices, the
    /// same names GetContextModel writes into AreaAction and ControllerAction.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secModuleUserDevicesController : ControllerBase<secModuleUserDeviceModel>
    {
        private ControllerEventArgs<secModuleUserDeviceModel> controllerEventArgs = null;
        /// <summary>
        /// Holds the PropertyDefinition list built by the first GetProperties call on this
        /// controller instance; once set, it is returned as is.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region "Event Members"

        /// <summary>
        /// This override and the four that follow have empty bodies, so the filter, export,
        /// download, showing and UI settings events add no behaviour for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secModuleUserDeviceModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secModuleUserDeviceModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secModuleUserDeviceModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secModuleUserDeviceModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secModuleUserDeviceModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]

        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Authorization is not decided here: whatever result the AuthorizationEventArgs
            // already carries is passed back unchanged.
            return e.ValidResult;
        }

        #endregion

        //Rest Implementation
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secModuleUserDeviceModel> data, ContextRequest contextRequest)
        {
            // The wrapped Item is converted to a business object and created through the BR
            // singleton, and any response body is built from the object that Create returns.
            var businessProccesData = secModuleUserDevicesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // ReturnType picks the response body. Null sends only a success status, "key" sends
            // just the new record's Id, and any other value sends the whole rebuilt model, so for
            // example "full" reaches the else branch.
            if (data.ReturnType != null)
            {
                var model = new secModuleUserDeviceModel(businessProccesData);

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
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secModuleUserDeviceModel> data, ContextRequest contextRequest)
        {
            // Every item in data.Items is converted first, and then the whole list goes to
            // CreateBulk in one call; nothing here catches an exception from either step.
            List<secModuleUserDevice> toProcess = new List<secModuleUserDevice>();

            foreach (var item in data.Items)
            {
                toProcess.Add(item.GetBusinessObject());
            }

            secModuleUserDevicesBR.Instance.CreateBulk(toProcess, contextRequest);
            // Bulk creation never returns the created data, whatever ReturnType holds.
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Forwards the same arguments to GetByJson.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // If the context lacks a Company or a User, it is replaced wholesale by
            // GetContextRequest, so any CustomQuery set on the passed context is dropped in that
            // case.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // Both branches call GetByJsonBase the same way and differ only in error handling.
            // Non-REST calls let exceptions propagate, while REST calls turn them into a JSON
            // object with status "error", type "exception" and the exception message as data.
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
                catch (Exception ex)
                {
                    return Json(new
                    {
                        status = "error",
                        type = "exception",
                        data = ex.Message
                    });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to the BR count unchanged, and the resulting number becomes
            // the data of a success response.
            int count = secModuleUserDevicesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so the id is parsed as a plain Guid string instead of going through
            // Utils.GetPropertyKey. A missing record gives a null model, which is still sent with
            // status success, and a malformed id makes the Guid constructor throw outside any try
            // here.
            secModuleUserDeviceModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secModuleUserDeviceModel> models, ContextRequest contextRequest)
        {
            // All models are converted before anything is deleted, and the whole list goes to one
            // Delete call.
            List<secModuleUserDevice> toProcess = new List<secModuleUserDevice>();
            foreach (var model in models)
            {
                toProcess.Add(model.GetBusinessObject()); ;
            }

            try
            {
                secModuleUserDevicesBR.Instance.Delete(toProcess, contextRequest);

                // Success comes back as a ResolveApiResponse for REST callers and as the plain
                // text "ok" for everyone else.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }

            }
            catch (Exception ex)
            {
                // Failures follow the same split: REST callers get an error response carrying the
                // message, and other callers get the message serialized as JSON.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", ex.Message, null);
                }
                else
                {
                    return Json(ex.Message);
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secModuleUserDeviceModel> models, ContextRequest contextRequest)
        {
            // Conversion happens outside the try, so an exception from GetBusinessObject escapes
            // this method instead of becoming an error response.
            List<secModuleUserDevice> toProcess = new List<secModuleUserDevice>();
            foreach (var model in models)
            {
                toProcess.Add(model.GetBusinessObject());
            }

            try
            {
                // When the request names specific properties, each item goes through UpdateAgile;
                // otherwise it goes through a full Update. Items are sent one at a time, so if the
                // third of five throws, the first two have already been passed on and the last two
                // are never tried. A null contextRequest or CustomQuery throws inside the try and
                // is reported as an error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in toProcess)
                    {
                        secModuleUserDevicesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in toProcess)
                    {
                        secModuleUserDevicesBR.Instance.Update(item, contextRequest);
                    }
                }

                // The success reply has the same REST or plain "ok" shape as in ApiDeleteGen.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception ex)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", ex.Message, null);
                }
                else
                {
                    return Json(ex.Message);
                }
            }
        }

        #region NotImplemented

        private void Validations(secModuleUserDeviceModel model)
        {
        }
        #endregion

        #region "Controller"

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns the given context unchanged.
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secModuleUserDeviceModel> GetAll()
        {
            // Reads every record with an empty filter, sorted by OS in descending order. It uses a
            // new ContextRequest that carries only this CustomQuery, not the current request's
            // context.
            var items = secModuleUserDevicesBR.Instance.GetBy("", new ContextRequest
            {
                CustomQuery = new CustomQuery
                {
                    OrderBy = "OS",
                    SortDirection = SortDirection.Descending
                }
            });
            var models = new List<secModuleUserDeviceModel>();
            secModuleUserDeviceModel obj = null;

            // A new model is created on each pass, so every list entry is a separate instance
            // bound to its own business object.
            foreach (var item in items)
            {
                obj = new secModuleUserDeviceModel();
                obj.Bind(item);
                models.Add(obj);
            }
            return models;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Delegates with decripted set to false and no id, so a route id would be decoded
            // through Utils.GetPropertyKey.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // allProperties stays true when specificProperties is null or empty; otherwise only
            // the definitions named in it are added. For example, {"OS", "DeviceID"} yields two
            // definitions, with Order 102 and 104.
            bool allProperties = true;

            if (specificProperties != null && specificProperties.Length > 0)
                allProperties = false;

            List<CustomProperty> customProperties = new List<CustomProperty>();

            // Definitions are built only when nothing is cached yet; any later call returns the
            // stored list without looking at its arguments.
            if (_properties == null)
            {
                var pDefs = new List<PropertyDefinition>();

                #region PropertyDefinition

                #region GuidModuleUserDevice

                // keyValue is the route or query id. With decripted false, its dashes are turned
                // into slashes and it is decoded through Utils.GetPropertyKey for
                // GuidModuleUserDevice; with decripted true, it is replaced by id when id has a
                // value.
                var keyValue = GetRouteDataOrQueryParam("id");

                if (keyValue != null)
                {
                    if (!decripted)
                    {
                        keyValue = Utils.GetPropertyKey(keyValue.Replace("-", "/"), "GuidModuleUserDevice");
                    }
                    else
                    {
                        if (id.HasValue) keyValue = id.Value.ToString();
                    }
                }

                bool allowModify = true;
                bool allowCreate = false;
                if (uiModel.ContextType == UIModelContextTypes.Form_Create
                    || uiModel.ContextType == UIModelContextTypes.Filter
                    || uiModel.ContextType == UIModelContextTypes.Export)
                    allowCreate = true;

                // The primary key definition is required and hidden by default, and
                // GetContextModel later unhides it for Grid and Filter.
                if (allProperties || specificProperties.Contains("GuidModuleUserDevice"))
                {
                    customProperties = new List<CustomProperty>();
                    pDefs.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidModuleUserDevice",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.PrimaryKey,
                        IsDefaultProperty = false,
                        SortBy = "GuidModuleUserDevice",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                    );
                }
                #endregion

                #region GuidModuleUser

                // GuidModuleUser is flagged as a foreign key, which keeps it out of the unhiding
                // done for Filter and Form_Create in GetContextModel.
                if (allProperties || specificProperties.Contains("GuidModuleUser"))
                {
                    customProperties = new List<CustomProperty>();
                    pDefs.Add(new PropertyDefinition
                    {
                        Order = 101,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidModuleUser",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidModuleUser",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                    );
                }
                #endregion

                #region OS

                // OS is the only definition marked IsDefaultProperty, and Grid mode unhides it;
                // its length limit of 10 is carried in MaxLength.
                if (allProperties || specificProperties.Contains("OS"))
                {
                    customProperties = new List<CustomProperty>();
                    pDefs.Add(new PropertyDefinition
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "OS",
                        MaxLength = 10,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "OS",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                    );
                }
                #endregion

                #region AppFirebaseNotificationToken

                // The token column is a nullable string with a MaxLength of 300.
                if (allProperties || specificProperties.Contains("AppFirebaseNotificationToken"))
                {
                    customProperties = new List<CustomProperty>();
                    pDefs.Add(new PropertyDefinition
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "AppFirebaseNotificationToken",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "AppFirebaseNotificationToken",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                    );
                }
                #endregion

                #region DeviceID

                // DeviceID is a nullable string with a MaxLength of 35.
                if (allProperties || specificProperties.Contains("DeviceID"))
                {
                    customProperties = new List<CustomProperty>();
                    pDefs.Add(new PropertyDefinition
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "DeviceID",
                        MaxLength = 35,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "DeviceID",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                    );
                }
                #endregion
                #region secModuleUser

                // Describes a single related secModuleUser. The custom properties name the inverse
                // set, the filter path secModuleUser.GuidModuleUser and the target set, and the
                // GetMethod fields name GetAll as the source, AppNotificationToken as the display
                // text and GuidModuleUser as the value. Sorting on this column uses
                // secModuleUser.AppNotificationToken.
                if (allProperties || specificProperties.Contains("secModuleUser"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secModuleUserDevices" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModuleUser.GuidModuleUser" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModuleUsers" });
                    pDefs.Add(new PropertyDefinition
                    {
                        Order = 105,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleUser",
                        BusinessObjectSet = "secModuleUsers",
                        PropertyNavigationKey = "GuidModuleUser",
                        PropertyNavigationText = "AppNotificationToken",
                        NavigationPropertyType = NavigationPropertyTypes.One,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "AppNotificationToken",
                        GetMethodDisplayValue = "GuidModuleUser",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleUser",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleUser.AppNotificationToken",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleUser",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secModuleUsers"
                    }
                    );
                }
                #endregion
                // The list is stored before it is returned, so later calls on this instance get
                // these same PropertyDefinition objects, including any IsHidden changes that
                // GetContextModel or Showing made to them.
                _properties = pDefs;
                return _properties;
                #endregion

            }
            else
            {
                return _properties;
            }
        }



        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secModuleUserDeviceModel> uiModel)
        {
            // The UIModel is wrapped in event args so that OnVirtualLayoutSettings can change or
            // replace it before it is written back through the ref parameter.
            var showArgs = new MyEventArgs<UIModel<secModuleUserDeviceModel>>
            {
                UIModel = uiModel
            };

            OnVirtualLayoutSettings(this, showArgs);

            // If the ApiWrapper has AllFields set, every property is unhidden after the layout
            // hook has run, overriding whatever the hook hid.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                showArgs.UIModel.Properties.ForEach(p =>
                p.IsHidden = false
                );
            }

            if (showArgs != null)
            {
                // The possibly replaced UIModel is copied back into the caller's variable.
                uiModel = showArgs.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModuleUserDeviceModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The filter is URL-decoded once, then a non-empty "q" query value (already decoded by
            // the framework) is appended straight onto it. A null filter becomes just the q text,
            // because string concatenation treats null as empty.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();


            // With no context at all, a new ContextRequest is created that carries only the
            // current Context. Unlike GetByJson, this method does not rebuild a context whose
            // Company or User is missing.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // The filter was decoded above, so it is passed on as it is.
            var items = secModuleUserDevicesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);


            secModuleUserDeviceModel model = null;
            var models = new List<secModuleUserDeviceModel>();
            // Each business object is bound into its own new model, in the order the BR layer
            // returned them.
            foreach (var item in items)
            {
                model = new secModuleUserDeviceModel();
                model.Bind(item);
                models.Add(model);
            }

            // Grid mode makes GetContextModel unhide OS and GuidModuleUserDevice before the items
            // are attached.
            UIModel<secModuleUserDeviceModel> contextModel = GetContextModel(UIModelContextTypes.Grid, null);

            contextModel.Items = models;

            // Showing runs last, so the layout hook and the AllFields override both see the filled
            // Items list.
            Showing(ref contextModel);
            return contextModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secModuleUserDeviceModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Builds the full grid UIModel, layout hooks included, and returns only its Items.
            var result = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return result.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleUserDeviceModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Fills in null for includes; the four-argument overload then replaces the null
            // context with GetContextRequest.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleUserDeviceModel GetByKey(string id, string includes, bool dec)
        {
            // Fills in a null contextRequest, which the four-argument overload replaces with
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleUserDeviceModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secModuleUserDeviceModel model = null;

            ControllerEventArgs<secModuleUserDeviceModel> eventArg = null;

            // Every dash in the id becomes a slash; pk is used only when dec is false, where
            // Utils.GetPropertyKey turns it back into a Guid string.
            string pk = id.Replace("-", "/");

            bool cancel = false;

            secModuleUserDeviceModel eventModel = null;

            if (eventArg != null)
            {
                cancel = eventArg.Cancel;
                eventModel = eventArg.Item;
            }

            if (!cancel && eventModel == null)
            {
                Guid nativeModelId = Guid.Empty;
                // With dec true, the id must already be a Guid string; with dec false, it is
                // decoded first. In both cases a malformed value makes the Guid constructor throw.
                if (dec)
                {
                    nativeModelId = new Guid(id);
                }
                else
                {
                    nativeModelId = new Guid(Utils.GetPropertyKey(pk));
                }
                model = new secModuleUserDeviceModel();

                if(contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // includes is passed through to the BR lookup, and a null result makes the method
                // return null instead of an empty model.
                var businessObject = secModuleUserDevicesBR.Instance.GetByKey(nativeModelId, GetUseMode(), contextRequest, includes);

                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                model = eventModel;
            }
            // Models read back here are flagged as not new before they are returned.
            model.IsNew = false;
            return model;
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModuleUserDeviceModel> GetContextModel(UIModelContextTypes formMode, secModuleUserDeviceModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        UIModel<secModuleUserDeviceModel> GetContextModel(UIModelContextTypes formMode, secModuleUserDeviceModel model, bool decript, Guid? id)
        {
            // A new UIModel is built on every call, but after the first call its Properties list
            // is the cached _properties list returned by GetProperties.
            UIModel<secModuleUserDeviceModel> uiModel = new UIModel<secModuleUserDeviceModel>(true, "secModuleUserDevices");

            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secModuleUserDevice";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secModuleUserDevice";
            uiModel.EntitySetName = "secModuleUserDevices";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secModuleUserDevices";
            uiModel.PropertyKeyName = "GuidModuleUserDevice";
            // No specificProperties are passed, so if nothing is cached yet, this call builds
            // definitions for all six properties.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            switch (formMode)
            {
                case UIModelContextTypes.Filter:
                    // Filter mode unhides every property that is not named Id and is not a foreign
                    // key. It then hides, through SetHide, any property with a system property
                    // other than the primary key, so the primary key stays visible.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Form_Create:

                    // Form_Create unhides the same kind of set but also skips the primary key,
                    // which keeps whatever hidden state it already has.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    if (model != null)
                    {
                    }
                    break;

                // Form_Edit, Export and Refresh leave the definitions exactly as GetProperties
                // returned them.
                case UIModelContextTypes.Form_Edit:

                    break;

                case UIModelContextTypes.Export:
                    break;

                case UIModelContextTypes.Grid:
                    // Grid mode unhides only OS and the primary key. Each Find is checked for null
                    // first, because a cached list built from specificProperties may not contain
                    // them.
                    if (uiModel.Properties.Find(p => p.PropertyName == "OS") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "OS").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidModuleUserDevice") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidModuleUserDevice").IsHidden = false;
                    }
                    break;

                case UIModelContextTypes.Refresh:
                    break;
            }

            // SetDefaultProperties runs after the visibility changes for the chosen mode.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion       
    }
}
