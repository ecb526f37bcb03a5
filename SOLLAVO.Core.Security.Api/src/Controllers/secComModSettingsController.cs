/*
 * Exposes the secComModSetting entity over HTTP by turning incoming models into business objects
 * and passing them to secComModSettingsBR.Instance for create, bulk create, count, read by key,
 * update and delete. Results go back through ResolveApiResponse, or through plain Content or Json
 * when the request is not a REST request. Lists are read through GetBy, then GetByForShow, then
 * the business layer's GetBy, and each result is bound into a model. GetContextModel then wraps
 * the list in a UIModel. That UIModel's property definitions come from GetProperties, which builds
 * them once per controller instance and keeps them in _properties. As a result, visibility changes
 * made for one form mode stay on the same definition objects for any later call on that instance.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
    using SOLLAVO.Core;
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Api.Controllers;
    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Security.Api.Models;
    using SOLLAVO.Core.Security.Api.Models.secComModSettings;
    using SOLLAVO.Core.Security.BR;
    using SOLLAVO.Core.Security.BusinessObjects;
    using Microsoft.AspNetCore.Mvc;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Net;

    /// <summary>
    /// Routes under the SOLLAVOCoreSecurity area; the controller name forms the second path segment.
    /// </summary>
    [ApiController]
    [Route("[area]/[controller]")]
    [Area("SOLLAVOCoreSecurity")]
    public class secComModSettingsController : ControllerBase<secComModSettingModel>
    {
        #region OnVirtuals

        /// <summary>
        /// Cache for the property definitions built by GetProperties; once it is non-null, every
        /// later GetProperties call on this instance returns this same list regardless of its
        /// arguments.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        ControllerEventArgs<secComModSettingModel> e = null;

        #endregion

        #region Api

        /// <summary>
        /// These hook overrides have empty bodies, so filter showing, export actions, downloading,
        /// showing and UI settings add no behaviour of their own in this controller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secComModSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secComModSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secComModSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secComModSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secComModSettingModel>> e)
        {
        }

        /// <summary>
        /// Passes through the result the base authorization already computed, without adding any
        /// entity-specific rule.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record and shapes the response by data.ReturnType: null returns success with
        /// no payload, "key" returns only the new model's Id, and any other value returns the full
        /// model built from the created business object.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secComModSettingModel> data, ContextRequest contextRequest)
        {
            // The business layer returns the created business object; building the response model
            // from it, rather than from data.Item, lets the response carry whatever the create
            // step filled in.
            var bo = secComModSettingsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                var model = new secComModSettingModel(bo);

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
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }


        /// <summary>
        /// Converts every posted item and hands the whole list to a single CreateBulk call; the
        /// response carries no created keys or models, whatever ReturnType says.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secComModSettingModel> data, ContextRequest contextRequest)
        {
            var bos = new List<secComModSetting>();

            foreach (var item in data.Items)
            {
                bos.Add(item.GetBusinessObject());
            }

            secComModSettingsBR.Instance.CreateBulk(bos, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Delegates directly to GetByJson so the REST and non-REST error handling below applies to
        /// this entry point too.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Only REST requests have exceptions caught and turned into a generic error object; for
        /// non-REST requests any exception from GetByJsonBase propagates to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context that is missing, or lacks a company or a user, is replaced wholesale by
            // GetContextRequest, so a caller-supplied context with only a company set is
            // discarded.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();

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
                    return Json(new { state = "error", responseType = "exception", response = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The count comes straight from the business layer for the raw filter string; no
            // paging or ordering applies here.
            var response = secComModSettingsBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, response);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // The true flag makes GetByKey parse id directly as a Guid, so this endpoint expects a
            // plain Guid string rather than an encoded key.
            var response = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, response);
        }

        /// <summary>
        /// Deletes all given models in one business-layer call; REST callers get a success or error
        /// response object, while other callers get the text "ok" or a JSON string message.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secComModSettingModel> models, ContextRequest contextRequest)
        {
            var bos = new List<secComModSetting>();

            foreach (var item in models)
            {
                bos.Add(item.GetBusinessObject());
            }

            try
            {
                // Every model is converted before this call, so a failure while converting happens
                // outside the try block and is not turned into the error response.
                secComModSettingsBR.Instance.Delete(bos, contextRequest);

                if (this.IsRESTRequest)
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
                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        /// <summary>
        /// Updates each model separately; a non-empty SpecificProperties list in the request's
        /// custom query selects UpdateAgile for every item, otherwise the full Update is used.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secComModSettingModel> models, ContextRequest contextRequest)
        {
            var bos = new List<secComModSetting>();

            foreach (var item in models)
            {
                bos.Add(item.GetBusinessObject());
            }

            try
            {
                // The choice is made once for the whole batch, so all items in one request follow
                // the same update path.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in bos)
                    {
                        secComModSettingsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    // If the update of one item throws, the loop stops there; items earlier in the
                    // list have already been passed to the business layer, and the caller only
                    // receives the generic error.
                    foreach (var item in bos)
                    {
                        secComModSettingsBR.Instance.Update(item, contextRequest);
                    }
                }

                if (this.IsRESTRequest)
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
                if (this.IsRESTRequest)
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

        #region Modelized

        private void Validations(secComModSettingModel model)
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

        /// <summary>
        /// Loads every record with an empty filter, sorted by ValueString ascending, using a fresh
        /// ContextRequest rather than the current request's context, and binds each business object
        /// into a new model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secComModSettingModel> GetAll()
        {
            var bos = secComModSettingsBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "ValueString", SortDirection = SortDirection.Ascending } });

            var results = new List<secComModSettingModel>();

            secComModSettingModel model = null;

            foreach (var bo in bos)
            {
                model = new secComModSettingModel();

                model.Bind(bo);

                results.Add(model);
            }

            return results;
        }

        /// <summary>
        /// Convenience overload that asks for encoded-key handling (decripted false) and no
        /// explicit id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the property definitions for the UI model: with no specificProperties every
        /// definition is added, otherwise only those whose PropertyName is listed. For example,
        /// specificProperties {"ValueInt", "secSetting"} yields two definitions, Order 104 and
        /// Order 112. The result is cached in _properties, so only the first call on an instance
        /// decides which definitions exist.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            var any = true;

            // When any stays true, the `add || specificProperties.Contains(...)` checks below
            // short-circuit, so a null specificProperties array never reaches Contains.
            if (specificProperties != null && specificProperties.Length > 0) any = false;

            // Each definition below gets its own fresh cps list, so custom properties added for
            // one definition never leak into the next one.
            List<CustomProperty> cps = new List<CustomProperty>();

            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();

                string _keyClient = GetRouteDataOrQueryParam("id");
                if (_keyClient != null)
                {
                    if (!decripted)
                    {
                        _keyClient = Utils.GetPropertyKey(_keyClient.Replace("-", "/"), "GuidCompModSetting");
                    }
                    else
                    {
                        if (id != null) _keyClient = id.ToString();
                    }
                }

                bool add = true;
                bool _isNewMode = false;

                if (uiModel.ContextType == UIModelContextTypes.Show
                    || uiModel.ContextType == UIModelContextTypes.Update
                    || uiModel.ContextType == UIModelContextTypes.Create)
                    _isNewMode = true;

                // PRIMARY KEY
                add = any; if (add || specificProperties.Contains(("GuidCompModSetting")))
                {
                    cps = new List<CustomProperty>();
                    // The primary key is marked required, hidden and SystemProperties.Id;
                    // GetContextModel keys its visibility rules for Create and Update off that
                    // system flag.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = cps,
                        PropertyName = "GuidCompModSetting",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompModSetting",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("GuidCompanyModule")))
                {
                    cps = new List<CustomProperty>();
                    // GuidCompanyModule, GuidSetting and GuidSettingVaue are flagged IsForeignKey,
                    // which keeps them out of the Create and Update unhide steps in
                    // GetContextModel.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 101,
                        IsForeignKey = true,
                        CustomProperties = cps,
                        PropertyName = "GuidCompanyModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompanyModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("GuidSetting")))
                {
                    cps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 102,
                        IsForeignKey = true,
                        CustomProperties = cps,
                        PropertyName = "GuidSetting",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidSetting",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("GuidSettingVaue")))
                {
                    cps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 103,
                        IsForeignKey = true,
                        CustomProperties = cps,
                        PropertyName = "GuidSettingVaue",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidSettingVaue",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("ValueInt")))
                {
                    cps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 104,
                        CustomProperties = cps,
                        PropertyName = "ValueInt",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ValueInt",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                add = any; if (add || specificProperties.Contains(("ValueBoolean")))
                {
                    cps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 105,
                        CustomProperties = cps,
                        PropertyName = "ValueBoolean",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ValueBoolean",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                add = any; if (add || specificProperties.Contains(("ValueDecimal")))
                {
                    cps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 106,
                        CustomProperties = cps,
                        PropertyName = "ValueDecimal",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ValueDecimal",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("ValueString")))
                {
                    cps = new List<CustomProperty>();
                    // ValueString is the only definition here with IsDefaultProperty set, and it
                    // is limited to 255 characters; GetAll also sorts by it.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 107,
                        CustomProperties = cps,
                        PropertyName = "ValueString",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "ValueString",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("Bytes")))
                {
                    cps = new List<CustomProperty>();
                    // Bytes is typed Int32 and tagged SystemProperties.VersionNumber, so like
                    // CreatedDate and UpdatedDate it is hidden through SetHide in Create mode.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 108,
                        CustomProperties = cps,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.VersionNumber,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("CreatedDate")))
                {
                    cps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 109,
                        CustomProperties = cps,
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

                add = any; if (add || specificProperties.Contains(("UpdatedDate")))
                {
                    cps = new List<CustomProperty>();
                    // UpdatedDate is the only definition flagged IsUpdatedDate, and
                    // GetContextModel uses it as the default sort column, newest first.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 126,
                        CustomProperties = cps,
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

                add = any; if (add || specificProperties.Contains(("secSettingValue")))
                {
                    cps = new List<CustomProperty>();
                    // The FiltrablePropertyPathName built below joins navigation name and key with
                    // a dot, giving "secSettingValue.GuidSettingVaue".
                    cps.Add(new CustomProperty { Name = "Fk", Value = "secComModSettings" });
                    cps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSettingValue" + "." + "GuidSettingVaue" });
                    cps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secSettingValues" });
                    // The lookup is described as secSettingValues.GetAll, showing Title and
                    // storing GuidSettingVaue, so SortBy uses the navigated
                    // "secSettingValue.Title" rather than the key.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 111,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSettingValue",
                        BusinessObjectSet = "secSettingValues",
                        PropertyNavigationKey = "GuidSettingVaue",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Auto,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidSettingVaue",
                        CustomProperties = cps,
                        PropertyName = "secSettingValue",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secSettingValue.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secSettingValue",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secSettingValues"
                    });
                }

                add = any; if (add || specificProperties.Contains(("secSetting")))
                {
                    cps = new List<CustomProperty>();
                    cps.Add(new CustomProperty { Name = "Fk", Value = "secComModSettings" });
                    cps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSetting" + "." + "GuidSetting" });
                    cps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secSettings" });
                    // Same navigation pattern for secSetting: the lookup shows Name, stores
                    // GuidSetting, and filters through "secSetting.GuidSetting".
                    properties.Add(new PropertyDefinition
                    {
                        Order = 112,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSetting",
                        BusinessObjectSet = "secSettings",
                        PropertyNavigationKey = "GuidSetting",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Auto,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidSetting",
                        CustomProperties = cps,
                        PropertyName = "secSetting",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secSetting.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secSetting",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secSettings"
                    });
                }

                add = any; if (add || specificProperties.Contains(("secCompanyModule")))
                {
                    cps = new List<CustomProperty>();
                    cps.Add(new CustomProperty { Name = "Fk", Value = "secComModSettings" });
                    cps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompanyModule" + "." + "GuidCompanyModule" });
                    cps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanyModules" });
                    // Same navigation pattern for secCompanyModule, which is displayed and sorted
                    // by CustomDomain and keyed by GuidCompanyModule.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 113,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompanyModule",
                        BusinessObjectSet = "secCompanyModules",
                        PropertyNavigationKey = "GuidCompanyModule",
                        PropertyNavigationText = "CustomDomain",
                        NavigationPropertyType = NavigationPropertyTypes.Auto,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "CustomDomain",
                        GetMethodDisplayValue = "GuidCompanyModule",
                        CustomProperties = cps,
                        PropertyName = "secCompanyModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanyModule.CustomDomain",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompanyModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secCompanyModules"
                    });
                }
                add = any; if (add || specificProperties.Contains(("SettingKey")))
                {
                    cps = new List<CustomProperty>();
                    // SettingKey is tagged with the ComputedLinq custom property set to "true";
                    // GetContextModel hides it explicitly in Update mode.
                    cps.Add(new CustomProperty { Name = "ComputedLinq", Value = "true" });
                    properties.Add(new PropertyDefinition
                    {
                        Order = 114,
                        CustomProperties = cps,
                        PropertyName = "SettingKey",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "SettingKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                add = any; if (add || specificProperties.Contains(("CustomValueText")))
                {
                    cps = new List<CustomProperty>();
                    // CustomValueText has no SortBy set, unlike every other definition in this
                    // list.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 115,
                        CustomProperties = cps,
                        PropertyName = "CustomValueText",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "string",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                // Storing the list here is what makes later calls on this instance return the same
                // list, including any IsHidden changes made to its items afterwards.
                _properties = properties;

                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        /// <summary>
        /// Runs the layout-settings hook on the model and then copies args.UIModel back through the
        /// ref parameter, so a hook that replaces the model changes what the caller returns.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secComModSettingModel> uiModel)
        {
            var args = new MyEventArgs<UIModel<secComModSettingModel>> { UIModel = uiModel };

            OnVirtualLayoutSettings(this, args);

            // When the API wrapper asks for AllFields, every property is unhidden after the hook
            // runs, overriding whatever visibility the hook or the form mode set.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                args.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (args != null) uiModel = args.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secComModSettingModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();

            // Only a null context is replaced here, with a new one bound to
            // Context.CurrentContext; unlike GetByJson, a context missing its company or user is
            // passed on as is.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // Paging, ordering, the use mode and extraParams all go to the business layer, so the
            // controller only binds the page of results it gets back.
            var bos = secComModSettingsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secComModSettingModel model = null;

            List<secComModSettingModel> results = new List<secComModSettingModel>();

            foreach (var bo in bos)
            {
                model = new secComModSettingModel();

                model.Bind(bo);

                results.Add(model);
            }

            // The list view model is built after the query and receives the bound results as Items
            // before Showing applies the hook and any AllFields override.
            UIModel<secComModSettingModel> uiModel = GetContextModel(UIModelContextTypes.List, null);

            uiModel.Items = results;

            Showing(ref uiModel);

            return uiModel;
        }

        /// <summary>
        /// Goes through the full GetByForShow pipeline, including the "q" query append and Showing,
        /// and returns only the items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secComModSettingModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var response = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return response.Items;
        }



        /// <summary>
        /// Overload without includes; the related-data string reaching the business layer is null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secComModSettingModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Overload without a context; the main GetByKey then fills it from GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secComModSettingModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Resolves a key to a model. With dec true, id is parsed directly as a Guid; otherwise
        /// dashes are turned into slashes and Utils.GetPropertyKey turns the result into the Guid
        /// string. It returns null when the business layer finds no record, otherwise a bound model
        /// marked IsNew = false.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secComModSettingModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secComModSettingModel result = null;

            var args = (ControllerEventArgs<secComModSettingModel>)null;

            // For example, an encoded id "ab-cd" becomes "ab/cd" before it is handed to
            // Utils.GetPropertyKey.
            var _key = id.Replace("-", "/");

            bool cancel = false;

            secComModSettingModel model = null;

            if (args != null)
            {
                cancel = args.Cancel;
                model = args.Item;
            }

            if (cancel == false && model == null)
            {
                Guid myKey = Guid.Empty;

                if (dec)
                {
                    // new Guid throws FormatException when id is not a valid Guid string, so a
                    // malformed id makes this method throw rather than return null.
                    myKey = new Guid(id);
                }
                else
                {
                    myKey = new Guid(Utils.GetPropertyKey(_key, null));
                }



                result = new secComModSettingModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                secComModSetting bo = secComModSettingsBR.Instance.GetByKey(myKey, GetUseMode(), contextRequest, includes);

                if (bo != null)
                    result.Bind(bo);
                else
                    return null;
            }
            else
            {
                result = model;
            }

            // Marks the model as an existing record so later handling of it does not treat it as a
            // new one.
            result.IsNew = false;

            return result;
        }



        /// <summary>
        /// Public override that always uses encoded-key handling and no explicit id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secComModSettingModel> GetContextModel(UIModelContextTypes formMode, secComModSettingModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds a UIModel with this entity's fixed area, controller, module and key names,
        /// attaches the property definitions, sets the default sort, adjusts visibility for the
        /// form mode, and then applies SetDefaultProperties last.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secComModSettingModel> GetContextModel(UIModelContextTypes formMode, secComModSettingModel model, bool decript, Guid? id)
        {
            UIModel<secComModSettingModel> uiModel = new UIModel<secComModSettingModel>(true, "secComModSettings");

            #region Basics

            uiModel.UseMode = GetUseMode();

            uiModel.Controller = this;

            uiModel.OverrideApp = GetOverrideApp(null);

            uiModel.ContextType = formMode;

            uiModel.Id = "secComModSetting";

            uiModel.ModuleKey = "SOLLAVOCoreSecurity";

            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";

            uiModel.EntityKey = "secComModSetting";

            uiModel.EntitySetName = "secComModSettings";

            uiModel.AreaAction = "SOLLAVOCoreSecurity";

            uiModel.ControllerAction = "secComModSettings";

            uiModel.PropertyKeyName = "GuidCompModSetting";

            #endregion

            // This is the point where the cached definitions are attached; the visibility changes
            // below modify those shared objects, not copies.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            uiModel.SortBy = "UpdatedDate";

            uiModel.SortDirection = UIModelSortDirection.Descending;

            switch (formMode)
            {
                case UIModelContextTypes.Create:

                    // Create unhides every non-foreign-key property, including GuidCompModSetting,
                    // since its name is not "Id"; the three foreign-key Guids keep their existing
                    // visibility.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey)
                        .ToList().ForEach(p => p.IsHidden = false);

                    // Then every property carrying a system role other than Id, which here means
                    // Bytes, CreatedDate and UpdatedDate, is hidden through uiModel.SetHide.
                    uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Id)
                        .ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    break;

                case UIModelContextTypes.Update:

                    // Update unhides everything except the Id-tagged primary key and the three
                    // foreign-key Guids, so Bytes, CreatedDate and UpdatedDate become visible
                    // here.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id")
                        .ToList().ForEach(p => p.IsHidden = false);

                    // Find is dereferenced without a null check, so this step needs SettingKey to
                    // be present in the property list.
                    uiModel.Properties.Find(p => p.PropertyName == "SettingKey")
                    .IsHidden = true;

                    break;

                case UIModelContextTypes.Show:

                    break;

                case UIModelContextTypes.List:
                    // List mode makes only ValueString, UpdatedDate and GuidCompModSetting visible
                    // explicitly; each is checked for null first because a cached list built from
                    // specificProperties may lack it.
                    if (uiModel.Properties.Find(p => p.PropertyName == "ValueString") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "ValueString")
                    .IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate")
                    .IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompModSetting") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidCompModSetting")
                    .IsHidden = false;
                    }

                    break;

                case UIModelContextTypes.Get:



                    break;
                default:
                    break;
            }

            // Runs after all mode-specific changes, so default-property settings see the final
            // visibility.
            SetDefaultProperties(uiModel);

            return uiModel;
        }

        #endregion
    }
}
