/*
 * Exposes CRUD, listing and counting for secUpdate records over HTTP by turning incoming
 * secUpdateModel objects into business objects and handing them to the secUpdatesBR singleton,
 * then wrapping its results in API responses. Reads go the other way: business objects from
 * secUpdatesBR are bound into new models, which list calls place into a UIModel built by
 * GetContextModel. GetContextModel takes its field metadata from GetProperties and then shows or
 * hides fields for the form mode. The field list is built on the first GetProperties call and kept
 * in _properties, so every later call on the same controller instance returns that first list.
 * Several write handlers answer REST callers with ResolveApiResponse and other callers with plain
 * text or the exception text as JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.UI;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;

using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Routed under the SOLLAVOCoreSecurity area. Every member is marked IgnoreApi, so none of them
    /// shows up in API explorer output, and most of them override hooks of the generic
    /// ControllerBase.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secUpdatesController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>
    {

        #region Override props

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>> e)
        {

        }

        /// <summary>
        /// Adds no rule of its own and passes back whatever result the base authorization already
        /// put in e.ValidResult.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Boolean? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        #endregion

        #region Main methods API

        /// <summary>
        /// Creates one record, then uses data.ReturnType to choose the payload. A null ReturnType
        /// sends "success" with no payload, "key" sends only the Id of a model rebuilt from the
        /// created object, and any other value sends that whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> data, ContextRequest contextRequest)
        {
            var model = data.Item.GetBusinessObject();
            var instance = SOLLAVO.Core.Security.BR.secUpdatesBR.Instance;
            var value = instance.Create(model, contextRequest);
            if (data.ReturnType != null)
            {
                var newModel = new SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel(value);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, newModel.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, newModel);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null);
            }
        }

        /// <summary>
        /// Converts every item first and then makes a single CreateBulk call, so no business call
        /// is made if any conversion throws. The reply carries no created keys.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> data, ContextRequest contextRequest)
        {
            var models = new List<SOLLAVO.Core.Security.BusinessObjects.secUpdate>();
            foreach (var item in data.Items)
            {
                models.Add(item.GetBusinessObject());
            }
            var instance = SOLLAVO.Core.Security.BR.secUpdatesBR.Instance;
            instance.CreateBulk(models, contextRequest);
            return ResolveApiResponse("success", null, null);
        }



        /// <summary>
        /// Goes through GetByJson so that the context fallback and the REST error handling apply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Takes a fresh context from GetContextRequest when the one passed in is null or has no
        /// Company or User. Only REST requests turn an exception into an error JSON object. Other
        /// callers get the exception raised to them.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            if (IsRESTRequest)
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

                }
                catch (Exception)
                {
                    return Json(new { status = "error", errorCode = "exception", detail = "The records could not be listed." });
                }

            }
            else
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
        }

        /// <summary>
        /// The filter string goes to secUpdatesBR.GetCount without any change, and the count is
        /// sent back as the success payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            var value = SOLLAVO.Core.Security.BR.secUpdatesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, value);
        }

        /// <summary>
        /// Passes dec = true, so id must already be a plain Guid string. A missing record gives a
        /// success response with a null model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }


        /// <summary>
        /// Models are converted before the try block, so a failure during conversion is not caught
        /// here. Deletion is one call for the whole list. REST callers get a success or error
        /// response, and other callers get "ok" or the full exception text as JSON.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> models, ContextRequest contextRequest)
        {
            var businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secUpdate>();
            foreach (var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            try
            {
                var instance = SOLLAVO.Core.Security.BR.secUpdatesBR.Instance;
                instance.Delete(businessObjects, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null);
                }
                return Content("ok");

            }
            catch (Exception ex)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "The records could not be deleted.");
                }
                return Json(ex.ToString());
            }
        }



        /// <summary>
        /// Reads contextRequest.CustomQuery.SpecificProperties without a null check, so
        /// contextRequest and its CustomQuery must both be set.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> models, ContextRequest contextRequest)
        {
            {
                var businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secUpdate>();
                foreach (var model in models)
                {
                    businessObjects.Add(model.GetBusinessObject());
                }
                try
                {
                    // When specific properties are listed, every item goes through UpdateAgile;
                    // otherwise every item goes through a full Update. Items are sent one at a
                    // time, and an exception partway through is caught below without undoing calls
                    // already made for earlier items.
                    if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                    {
                        foreach (var bo in businessObjects)
                        {
                            SOLLAVO.Core.Security.BR.secUpdatesBR.Instance.UpdateAgile(bo, contextRequest);
                        }
                    }
                    else
                    {
                        foreach (var bo in businessObjects)
                        {
                            SOLLAVO.Core.Security.BR.secUpdatesBR.Instance.Update(bo, contextRequest);
                        }
                    }
                    if (IsRESTRequest)
                    {
                        return ResolveApiResponse("success", null, null);
                    }
                    return Content("ok");

                }
                catch (Exception ex)
                {
                    if (IsRESTRequest)
                    {
                        return ResolveApiResponse("error", "exception", "The records could not be updated.");
                    }
                    return Json(ex.ToString());
                }
            }
        }

        private void Validations(SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel model)
        {
        }

        #endregion

        #region Main methods

        /// <summary>
        /// Passes the context object back unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public Object Authorization(Object context)
        {
            return context;
        }

        /// <summary>
        /// Reads every record with an empty filter and a fresh ContextRequest sorted by VersionName
        /// ascending. It binds each business object into a new model in that same order.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> GetAll()
        {
            var BObjects = SOLLAVO.Core.Security.BR.secUpdatesBR.Instance.GetBy("", new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    OrderBy = "VersionName",
                    SortDirection = Data.SortDirection.Asc
                }
            });
            var model = new List<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>();
            SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel model1 = null;
            foreach (var bo in BObjects)
            {
                model1 = new SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel();
                model1.Bind(bo);
                model.Add(model1);
            }
            return model;
        }

        /// <summary>
        /// Same as the full overload with decripted = false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// all is true only when specificProperties is null or empty. While it is true, the ||
        /// never evaluates specificProperties.Contains, so a null array is never dereferenced.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            var all = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                all = false;
            }
            var customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
            // The list is built only when _properties is still null. After that, the cached list
            // comes back regardless of specificProperties, decripted or id, so a first call that
            // asks for a subset fixes that subset for the rest of the instance's life.
            if (_properties == null)
            {
                var properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();

                // value holds the route or query "id". Without decripted, its '-' characters
                // become '/' and it goes through Utils.GetPropertyKey for GuidUpdate. With
                // decripted, a supplied id overrides it.
                var value = GetRouteDataOrQueryParam("id");
                if (value != null)
                {
                    if (!decripted)
                    {
                        value = SOLLAVO.Core.Entities.Utils.GetPropertyKey(value.Replace("-", "/"), "GuidUpdate");
                    }
                    else
                    {
                        if (id != null) value = id.ToString();
                    }
                }

                // includeProperty is reset to all before each field so a single field's test can never
                // leak into the next one.
                var includeProperty = true;
                includeProperty = all;
                // GuidUpdate is the primary key. It starts hidden and only becomes visible when a
                // form mode or AllFields turns it on.
                if (includeProperty || specificProperties.Contains("GuidUpdate"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProps,
                        PropertyName = "GuidUpdate",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.PrimaryKey,
                        IsDefaultProperty = false,
                        SortBy = "GuidUpdate",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("VersionID"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProps,
                        PropertyName = "VersionID",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "VersionID",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                // VersionName is the only field flagged IsDefaultProperty, and it is capped at 255
                // characters. GetAll sorts on it.
                if (includeProperty || specificProperties.Contains("VersionName"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProps,
                        PropertyName = "VersionName",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "VersionName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("ScriptSQL"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProps,
                        PropertyName = "ScriptSQL",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ScriptSQL",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                // CreatedDate and UpdatedDate carry SystemProperty markers, so the Create form
                // mode hides them with SetHide.
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProps,
                        PropertyName = "CreatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("ExecutionResult"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProps,
                        PropertyName = "ExecutionResult",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ExecutionResult",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("ExecutionWithError"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 106,
                        CustomProperties = customProps,
                        PropertyName = "ExecutionWithError",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ExecutionWithError",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                // Its Order is 117 while GuidModule and secModule use 108 and 109. Sorting by
                // Order therefore puts UpdatedDate after both of them, for example 106, 108, 109,
                // 117.
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 117,
                        CustomProperties = customProps,
                        PropertyName = "UpdatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                // GuidModule is flagged as a foreign key, so the Create and Update form modes
                // leave its visibility as it is.
                if (includeProperty || specificProperties.Contains("GuidModule"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 108,
                        IsForeignKey = true,
                        CustomProperties = customProps,
                        PropertyName = "GuidModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = all;
                // secModule is the many-to-one navigation for GuidModule. It shows the related
                // module's Name, sorts by secModule.Name, and picks values through GetAll on the
                // secModules set.
                if (includeProperty || specificProperties.Contains("secModule"))
                {
                    customProps = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

                    // These custom properties record the referencing set, the path used to filter
                    // on the related key, and the name of the related set.
                    customProps.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secUpdates" });
                    customProps.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    customProps.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 109,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.ManyToOne,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidModule",
                        CustomProperties = customProps,
                        PropertyName = "secModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModule.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secModules",
                    });
                }
                // The finished list is stored before it is returned, which is what gives later
                // calls the cached list.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        #endregion

        #region Get
        /// <summary>
        /// Runs the layout hook on the model first. It then unhides every property when the
        /// request's ApiWrapper asks for AllFields, so that choice overrides any hiding done by the
        /// hook. The result is written back through the ref parameter.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> uiModel)
        {
            SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>> e1 = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>>() { UIModel = uiModel };
            {
                OnVirtualLayoutSettings(this, e1);
                if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                {
                    e1.UIModel.Properties.ForEach(p => p.IsHidden = false);
                }
            }
            if (e1 != null)
            {
                uiModel = e1.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The q query value is appended straight onto the filter with no separator. For
            // example, a filter of "A" and a q of "B" give "AB".
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // A null context is replaced with a new one that carries the current
            // Context.CurrentContext.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // The combined filter is URL-decoded here once before it reaches the business layer.
            var BObjects = SOLLAVO.Core.Security.BR.secUpdatesBR.Instance.GetBy(System.Web.HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel model1 = null;
            var items = new List<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>();
            foreach (var bo in BObjects)
            {
                model1 = new SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel();
                model1.Bind(bo);
                items.Add(model1);
            }
            // The list form mode means GetContextModel unhides VersionName, UpdatedDate and
            // GuidUpdate on top of the field defaults.
            var uiModel = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.List, null);
            uiModel.Items = items;
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Runs the full list-building path and keeps only the item list, throwing away the UIModel
        /// metadata.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Turns the id into a Guid and loads one record. It returns null when secUpdatesBR finds
        /// nothing, and otherwise returns a bound model marked IsNew = false.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel model = null;
            SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> e = null;
            {
                var _id = id.Replace("-", "/");
            }
            var Cancel = false;
            SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel Item = null;
            if (e != null)
            {
                Cancel = e.Cancel;
                Item = e.Item;
            }
            if (!Cancel && Item == null)
            {
                Guid value = Guid.Empty;
                // With dec set, id must be a plain Guid string. Otherwise its '-' characters
                // become '/' and Utils.GetPropertyKey resolves it before parsing. In both cases a
                // string that is not a valid Guid makes new Guid throw a FormatException.
                if (dec)
                {
                    value = new System.Guid(id);
                }
                else
                {
                    value = new System.Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(id.Replace("-", "/"), null));
                }
                model = new SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel();
                // When no context is passed, GetContextRequest supplies one.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                var BObject = SOLLAVO.Core.Security.BR.secUpdatesBR.Instance.GetByKey(value, GetUseMode(), contextRequest, includes);
                if (BObject != null) model.Bind(BObject); else return null;
            }
            else
            {
                model = Item;
            }
            model.IsNew = false;
            return model;
        }
        #endregion

        #region ContextForm


        /// <summary>
        /// Uses no decryption flag and no id, so GetProperties works from the route or query id as
        /// it stands.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Fills in the fixed identity of the secUpdates entity and attaches the property list,
        /// defaulting to UpdatedDate descending. It then adjusts IsHidden for the requested form
        /// mode before SetDefaultProperties runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel model, bool decript, Guid? id)
        {
            var uiModel = new SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel>(true, "secUpdates");
            {
                uiModel.UseMode = GetUseMode();
                uiModel.Controller = this;
                uiModel.OverrideApp = GetOverrideApp(null);
                uiModel.ContextType = formMode;
                uiModel.Id = "secUpdate";
                uiModel.ModuleKey = "SOLLAVOCoreSecurity";
                uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
                uiModel.EntityKey = "secUpdate";
                uiModel.EntitySetName = "secUpdates";
                uiModel.AreaAction = "SOLLAVOCoreSecurity";
                uiModel.ControllerAction = "secUpdates";
                uiModel.PropertyKeyName = "GuidUpdate";
                uiModel.Properties = GetProperties(uiModel, decript, id);
                uiModel.SortBy = "UpdatedDate";
                uiModel.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Desc;
                switch (formMode)
                {
                    // Create first unhides every field except "Id" and foreign keys, then hides
                    // system fields other than the primary key. That leaves CreatedDate and
                    // UpdatedDate hidden and GuidUpdate visible.
                    case SOLLAVO.Core.Api.UIModelContextTypes.Create:
                        uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                        uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                        break;
                    // Update unhides everything except the primary key, foreign keys and "Id".
                    // GuidUpdate therefore keeps its hidden default, and the date fields become
                    // visible.
                    case SOLLAVO.Core.Api.UIModelContextTypes.Update:
                        uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                        break;
                    case SOLLAVO.Core.Api.UIModelContextTypes.Delete:
                        break;
                    case SOLLAVO.Core.Api.UIModelContextTypes.Read:
                        break;
                    case SOLLAVO.Core.Api.UIModelContextTypes.List:
                        // The null checks are needed because a property list cached from a subset
                        // request may not contain these fields.
                        if (uiModel.Properties.Find(p => p.PropertyName == "VersionName") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "VersionName").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "GuidUpdate") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "GuidUpdate").IsHidden = false;
                        }
                        break;
                    case SOLLAVO.Core.Api.UIModelContextTypes.Validations:
                        break;
                }
                SetDefaultProperties(uiModel);
            }
            return uiModel;
        }
        #endregion

        private SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secUpdates.secUpdateModel> e = null;
        /// <summary>
        /// Cache of the property list for this controller instance. GetProperties fills it on the
        /// first call and never clears it.
        /// </summary>
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
    }
}
