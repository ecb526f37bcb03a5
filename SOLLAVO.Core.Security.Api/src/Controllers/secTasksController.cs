/*
 * Exposes secTask records over an ASP.NET Core controller and links HTTP-level models to the
 * secTasksBR business layer. Write calls turn each secTaskModel into a business object with
 * GetBusinessObject and pass it to secTasksBR.Instance. Their results are wrapped either by
 * ResolveApiResponse or by plain Content/Json, depending on IsRESTRequest. Reads go through
 * GetByForShow: it fetches business objects, binds them into models and places them in a UIModel
 * built by GetContextModel. GetContextModel takes its field metadata from GetProperties, which
 * builds the list once per controller instance and caches it in _properties.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secTasks;
using System.Data;
using Microsoft.Extensions.Primitives;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using System.IO.Compression;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secTasksController : ControllerBase<secTaskModel>
    {
        private ControllerEventArgs<secTaskModel> e = null;
        /// <summary>
        /// Cache filled by the first GetProperties call and returned by every later call on this
        /// instance. GetContextModel and Showing change IsHidden on these same objects, so those
        /// changes carry over to later calls on the instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// These UI hooks are overridden with empty bodies, so the filter, export, download, show
        /// and UI-settings events do nothing here. IgnoreApi keeps each of them out of the
        /// generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secTaskModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secTaskModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secTaskModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secTaskModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secTaskModel>> e) { }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Passes through the result already computed in the event args, adding no rule of its
            // own.
            return e.ValidResult; ;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secTaskModel> data, ContextRequest contextRequest)
        {
            // The response model is built from the object that Create returns, not from the
            // incoming item. Any values set during creation therefore appear in the reply.
            SOLLAVO.Core.Security.BusinessObjects.secTask businessObject = secTasksBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                secTaskModel model = new secTaskModel(businessObject);

                // The match is exact and case-sensitive. For example, ReturnType "key" returns
                // only model.Id, "Key" or "full" returns the whole model, and null returns success
                // with no data.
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

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secTaskModel> data, ContextRequest contextRequest)
        {
            // Every item is converted first and then sent in a single CreateBulk call. There is no
            // try/catch here, so a failure propagates to the caller, and success is always
            // reported without data.
            List<SOLLAVO.Core.Security.BusinessObjects.secTask> list = new List<SOLLAVO.Core.Security.BusinessObjects.secTask>();

            foreach (secTaskModel item in data.Items)
            {
                list.Add(item.GetBusinessObject());
            }

            secTasksBR.Instance.CreateBulk(list, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, Nullable<int> pageSize, Nullable<int> page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The params array is passed on as a plain array to the non-virtual GetByJson, which
            // holds the actual logic.
            return GetByJson(filter, pageSize,  page,  orderBy,  orderDir, contextRequest,  extraParams) ;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, Nullable<int> pageSize, Nullable<int> page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If any one of the request, its Company or its User is missing, the whole request is
            // replaced by GetContextRequest(). Any other settings on the passed request are then
            // lost.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Only REST requests have exceptions caught and turned into an error object. Non-REST
            // callers receive the exception from GetByJsonBase unchanged.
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
                    // A generic error message goes back to the REST caller
                    // in errorMessage.
                    return Json(new { answer = "error", error = "exception", errorMessage = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to the business layer as is. The total is returned as the
            // response data, with no paging applied.
            int total = SOLLAVO.Core.Security.BR.secTasksBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, total);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // The dec flag is true here, so id must be a plain Guid string; a malformed id makes
            // new Guid throw. An unknown id yields a success response with null data.
            secTaskModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secTaskModel> models, ContextRequest contextRequest)
        {
            // The conversion happens before the try block, so an exception from GetBusinessObject
            // is not caught by the handler below.
            List<SOLLAVO.Core.Security.BusinessObjects.secTask> list = new List<SOLLAVO.Core.Security.BusinessObjects.secTask>();
            foreach (secTaskModel model in models)
            {
                list.Add(model.GetBusinessObject());
            }
            try
            {

                // All models are deleted in one call to the business layer. A REST caller gets the
                // standard success envelope, while other callers get the text "ok".
                SOLLAVO.Core.Security.BR.secTasksBR.Instance.Delete(list, contextRequest);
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
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    // Non-REST callers get a generic error message as a bare JSON string, not the
                    // answer/error envelope.
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secTaskModel> models, ContextRequest contextRequest)
        {
            // Models are converted outside the try block, just as in ApiDeleteGen.
            List<SOLLAVO.Core.Security.BusinessObjects.secTask> list = new List<SOLLAVO.Core.Security.BusinessObjects.secTask>();
            foreach (secTaskModel model in models)
            {
                list.Add(model.GetBusinessObject());
            }

            try
            {

                // When the request names specific properties, UpdateAgile is used per item;
                // otherwise the full Update runs. CustomQuery must be non-null: a null value
                // throws inside the try and comes back as the generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are sent one at a time. If one throws, the earlier items have already
                    // gone to the business layer and the later items are never sent.
                    foreach (var item in list)
                    {
                        SOLLAVO.Core.Security.BR.secTasksBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in list)
                    {
                        SOLLAVO.Core.Security.BR.secTasksBR.Instance.Update(item, contextRequest);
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

        private void Validations(secTaskModel model)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged.
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secTaskModel> GetAll()
        {
            // A brand-new ContextRequest is used, so no company or user from the current HTTP
            // request is attached. The query uses an empty filter and sorts ascending by
            // UrlEndPoint.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery() { OrderBy = "UrlEndPoint", SortDirection = SortDirection.ASC };

            List<SOLLAVO.Core.Security.BusinessObjects.secTask> list = SOLLAVO.Core.Security.BR.secTasksBR.Instance.GetBy("", contextRequest);
            List<secTaskModel> models = new List<secTaskModel>();
            secTaskModel model = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secTask businessObject in list)
            {
                model = new secTaskModel();
                model.Bind(businessObject);
                models.Add(model);
            }
         
            return models;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Delegates with decripted set to false and no explicit id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Nullable<Guid> id, params string[] specificProperties)
        {
            bool validAll = true;
            // With no specificProperties every definition is produced. Otherwise only the names
            // listed are produced, matched exactly and case-sensitively. For example,
            // {"StartDT","Bytes"} yields two definitions, Order 101 and 110. This filter applies
            // only to the first call on the instance, because later calls return the cache.
            if (specificProperties != null && specificProperties.Length > 0)
            {
                validAll = false;
            }

            List<CustomProperty> _customProperties = new List<CustomProperty>();

            if (_properties == null)
            {
                List<PropertyDefinition> list = new List<PropertyDefinition>();

                string _id = GetRouteDataOrQueryParam("id");
                if (_id != null)
                {
                    if (!decripted)
                    {
                        _id = SOLLAVO.Core.Entities.Utils.GetPropertyKey(_id.Replace("-", "/"), "GuidTask");
                    }
                    else
                    {
                        if (id.HasValue) _id = id.Value.ToString();
                    }
                }

                bool valid = true;

                bool showMode = false;
                if (uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Default)
                    showMode = true;

                #region GuidTask - 100

                // Each region below follows the same pattern: reset valid to validAll, turn it on
                // if the name was requested, then append one PropertyDefinition.
                valid = validAll;
                if (!valid && specificProperties.Contains("GuidTask"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    // GuidTask starts hidden and is marked as the ObjectID system property.
                    // GetContextModel uses that marker to leave it out of the Edit unhiding step
                    // and out of the Create hiding step.
                    list.Add(new PropertyDefinition() { Order = 100, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "GuidTask", MaxLength = 0, IsRequired = true, IsHidden = (true), SystemProperty = SystemProperties.ObjectID, IsDefaultProperty = false, SortBy = "GuidTask", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region StartDT - 101
                valid = validAll;
                if (!valid && specificProperties.Contains("StartDT"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    // StartDT is the only definition given the UIShowTime custom property.
                    _customProperties.Add(new CustomProperty() { Name = "UIShowTime", Value = "true" });
                    list.Add(new PropertyDefinition() { Order = 101, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "StartDT", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "StartDT", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region RepeatEachHr - 102
                valid = validAll;
                if (!valid && specificProperties.Contains("RepeatEachHr"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition() { Order = 102, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "RepeatEachHr", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "RepeatEachHr", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region UrlEndPoint - 103
                valid = validAll;
                if (!valid && specificProperties.Contains("UrlEndPoint"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    // UrlEndPoint is the only definition marked IsDefaultProperty, and it allows
                    // up to 1000 characters.
                    list.Add(new PropertyDefinition() { Order = 103, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "UrlEndPoint", MaxLength = 1000, Nullable = (true), IsDefaultProperty = true, SortBy = "UrlEndPoint", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region CompanyOwner - 104
                valid = validAll;
                if (!valid && specificProperties.Contains("CompanyOwner"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition() { Order = 104, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "CompanyOwner", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "CompanyOwner", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region GuidModule - 105
                valid = validAll;
                if (!valid && specificProperties.Contains("GuidModule"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    // GuidModule is flagged as a foreign key, so the Create and Edit branches of
                    // GetContextModel do not unhide it.
                    list.Add(new PropertyDefinition() { Order = 105, IsForeignKey = (true), CustomProperties = _customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region CreatedBy - 106
                valid = validAll;
                if (!valid && specificProperties.Contains("CreatedBy"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    // CreatedBy, UpdatedBy, CreatedDate, UpdatedDate and Bytes carry
                    // SystemProperty values. In Create mode they are therefore hidden through
                    // SetHide.
                    list.Add(new PropertyDefinition() { Order = 106, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatorUser, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region UpdatedBy - 107
                valid = validAll;
                if (!valid && specificProperties.Contains("UpdatedBy"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition() { Order = 107, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.ModifierUser, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region CreatedDate - 108
                valid = validAll;
                if (!valid && specificProperties.Contains("CreatedDate"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition() { Order = 108, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region UpdatedDate - 122
                valid = validAll;
                if (!valid && specificProperties.Contains("UpdatedDate"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    // Order 122 is only a metadata value. The list keeps insertion order, so
                    // UpdatedDate sits before Bytes (Order 110).
                    list.Add(new PropertyDefinition() { Order = 122, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.ModifiedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  

                #region Bytes - 110
                valid = validAll;
                if (!valid && specificProperties.Contains("Bytes"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    list.Add(new PropertyDefinition() { Order = 110, IsForeignKey = false, CustomProperties = _customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.sfsbigint, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/" });
                }

                #endregion  
                #region secModule - 111
                valid = validAll;
                if (!valid && specificProperties.Contains("secModule"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    _customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secTasks" });
                    _customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    _customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
                    // This is a single-reference navigation to secModule, keyed by GuidModule and
                    // shown by Name. Sorting on it uses secModule.Name.
                    list.Add(new PropertyDefinition() { Order = 111, IsForeignKey = false,ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.ManyReferences, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = _customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false,   PathName = "SOLLAVOCoreSecurity/secModules" });
                }

                #endregion

                #region secTaskHistories - 112
                valid = validAll;
                if (!valid && specificProperties.Contains("secTaskHistories"))
                    valid = true;

                if (valid)
                {
                    _customProperties = new List<CustomProperty>();
                    _customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secTask" });
                    _customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secTaskHistories.GuidTaskHistory" });
                    _customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secTaskHistories" });
                    // This is a collection navigation (IsNavigationPropertyMany), sorted by the
                    // secTaskHistories.UrlReponse path exactly as written.
                    list.Add(new PropertyDefinition() { Order = 112, IsForeignKey = false, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secTaskHistory", BusinessObjectSet = "secTaskHistories", CustomProperties = _customProperties, PropertyName = "secTaskHistories", MaxLength = 0, Nullable = (true), IsDefaultProperty = false, SortBy = "secTaskHistories.UrlReponse", TypeName = "SOLLAVOCoreSecurityModel.secTaskHistory", IsNavigationProperty = true, IsNavigationPropertyMany = true,   PathName = "SOLLAVOCoreSecurity/secTaskHistories" });
                }

                #endregion  

                // The list is cached here, so later calls ignore their uiModel, decripted, id and
                // specificProperties arguments.
                _properties = list;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secTaskModel> uiModel)
        {
            // The model is wrapped so that the layout hook can adjust or replace it. The final
            // assignment copies evArgs.UIModel back through the ref parameter.
            var evArgs = new MyEventArgs<UIModel<secTaskModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, evArgs);
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // When the API wrapper asks for all fields, every property is made visible,
                // whatever the layout hook or context mode set.
                evArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (evArgs != null) uiModel = evArgs.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secTaskModel> GetByForShow(string filter, Nullable<int> pageSize, Nullable<int> page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // Example: filter "A%3D1" decodes to "A=1", and with ?q=B the final filter is "A=1B".
            if (this.Request != null)
                if (!String.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter += this.Request.Query["q"].ToString();

            // Unlike GetByJson, a null request is replaced by a new one that carries only
            // CurrentContext, not GetContextRequest().
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // Paging, ordering, the use mode and extraParams all go straight to the business
            // layer, which returns the page of business objects.
            List<SOLLAVO.Core.Security.BusinessObjects.secTask> list = SOLLAVO.Core.Security.BR.secTasksBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secTaskModel model = null;
            List<secTaskModel> models = new List<secTaskModel>();
            foreach (SOLLAVO.Core.Security.BusinessObjects.secTask businessObject in list)
            {
                model = new secTaskModel();
                model.Bind(businessObject);
                models.Add(model);
            }

            // The Show context is always used, so UrlEndPoint, UpdatedDate and GuidTask are
            // unhidden before Showing runs.
            var _uiModel = GetContextModel(UIModelContextTypes.Show, null);
            _uiModel.Items = models;

            Showing(ref _uiModel);

            return _uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secTaskModel> GetBy(string filter, Nullable<int> pageSize, Nullable<int> page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Builds the full UI model and returns only its Items list.
            UIModel<secTaskModel> _model = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return _model.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secTaskModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Routes to the main overload with no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secTaskModel GetByKey(string id, string includes, bool dec)
        {
            // Routes to the main overload with no context request; the main overload then falls
            // back to GetContextRequest().
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secTaskModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secTaskModel model = null;
            ControllerEventArgs<secTaskModel> evArgs = null;

            // Dashes are turned back into slashes before the encoded key is decoded. This form is
            // used only when dec is false.
            var __id = id.Replace("-", "/");

            bool cancel = false;
            secTaskModel _item = null;
            if (evArgs != null)
            {
                cancel = evArgs.Cancel;
                _item = evArgs.Item;
            }

            if (!cancel && _item == null)
            {
                Guid _id = Guid.Empty;
                // With dec true, id must already be a Guid string. Otherwise it is decoded through
                // Utils.GetPropertyKey, and the resulting string is parsed as a Guid.
                if (dec)
                {
                    _id = new Guid(id);
                }
                else
                {
                    _id = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(__id));
                }

                model = new secTaskModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // The includes string is passed through so the business layer can load related
                // data alongside the task.
                SOLLAVO.Core.Security.BusinessObjects.secTask businessObject = SOLLAVO.Core.Security.BR.secTasksBR.Instance.GetByKey(_id, GetUseMode(), contextRequest, includes);

                // An unknown key returns null instead of an empty model.
                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                model = _item;
            }

            // The model is marked as an existing record, not a new one.
            model.IsNew = false;

            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secTaskModel> GetContextModel(UIModelContextTypes formMode, secTaskModel model)
        {
            // Routes to the private overload without decryption or an explicit id.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secTaskModel> GetContextModel(UIModelContextTypes formMode, secTaskModel model, bool decript, Guid? id)
        {
            // Sets the fixed identity of the UI model: module, entity, route names and key
            // property. The default sort is UpdatedDate, descending.
            var _uiModel = new UIModel<secTaskModel>(true, "secTasks");

            _uiModel.UseMode = GetUseMode();
            _uiModel.Controller = this;
            _uiModel.OverrideApp = GetOverrideApp();
            _uiModel.ContextType = formMode;
            _uiModel.Id = "secTask";
            _uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            _uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            _uiModel.EntityKey = "secTask";
            _uiModel.EntitySetName = "secTasks";
            _uiModel.AreaAction = "SOLLAVOCoreSecurity";
            _uiModel.ControllerAction = "secTasks";
            _uiModel.PropertyKeyName = "GuidTask";
            // No specificProperties are passed, so the first build on an instance contains every
            // definition.
            _uiModel.Properties = GetProperties(_uiModel, decript, id);
            _uiModel.SortBy = "UpdatedDate";
            _uiModel.SortDirection = UIModelSortDirection.DESC;

            switch (_uiModel.ContextType)
            {
                case UIModelContextTypes.Default:
                    break;
                case UIModelContextTypes.Show:
                    if (_uiModel.Properties.Find(p => p.PropertyName == "UrlEndPoint") != null)
                        _uiModel.Properties.Find(p => p.PropertyName == "UrlEndPoint").IsHidden = false;
                    if (_uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        _uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    if (_uiModel.Properties.Find(p => p.PropertyName == "GuidTask") != null)
                        _uiModel.Properties.Find(p => p.PropertyName == "GuidTask").IsHidden = false;

                    break;
                case UIModelContextTypes.Create:
                    // Create first unhides every definition that is not a foreign key and not
                    // named "Id"; this includes GuidTask. The next line then hides each system
                    // property except ObjectID. For example, StartDT and GuidTask end up visible,
                    // while CreatedBy and Bytes are hidden.
                    _uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    _uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.ObjectID).ToList().ForEach(p => _uiModel.SetHide(p.PropertyName));

                    break;
                case UIModelContextTypes.Edit:
                    // Edit unhides everything except the ObjectID property and foreign keys.
                    // Because the list is cached, GuidTask keeps whatever visibility an earlier
                    // call on this instance left it with.
                    _uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.ObjectID && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;

                case UIModelContextTypes.Duplicate:
                    break;

                case UIModelContextTypes.Generic:
                    break;

                default:
                    break;
            }

            // Defaults are applied after the context-specific visibility, once the switch above
            // has run.
            SetDefaultProperties(_uiModel);

            return _uiModel;
        }

    }
}
