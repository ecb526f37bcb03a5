/*
 * Exposes secNoSQLOption records through the base controller's API hooks for create, bulk create,
 * filtered query, count, fetch by key, update and delete. Each write hook converts the incoming
 * models to business objects and hands them to the secNoSQLOptionsBR singleton, then answers with
 * ResolveApiResponse, plain content or JSON depending on IsRESTRequest. Reads flow GetBy →
 * GetByForShow → the BR's GetBy, bind each business object into a model, and place the models in a
 * UIModel built by GetContextModel. GetContextModel takes property metadata from GetProperties and
 * adjusts visibility per context type. Property definitions are built once per controller instance
 * and cached in _properties, so later calls return, and mutate, that same list.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secNoSQLOptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// This controller is Auto Generated 
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secNoSQLOptionsController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secNoSQLOptions.secNoSQLOptionModel>
    {
        private ControllerEventArgs<secNoSQLOptionModel> e = null;
        /// <summary>
        /// Cache of property definitions, filled by the first GetProperties call on this controller
        /// instance and returned unchanged by every later call.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secNoSQLOptions.secNoSQLOptionModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secNoSQLOptions.secNoSQLOptionModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secNoSQLOptionModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secNoSQLOptionModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secNoSQLOptionModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Passes on the authorization result already computed in the event arguments, without
            // changing it.
            return e.ValidResult;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secNoSQLOptionModel> data, ContextRequest contextRequest)
        {
            // The incoming model is converted to a business object and persisted by the BR
            // singleton; the object it returns is the source of any response payload below.
            SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption ret = SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // With no ReturnType the caller gets only a success status; "key" returns just the new
            // Id, and any other non-null value returns the full model rebuilt from the persisted
            // object.
            if (data.ReturnType != null)
            {
                var m = new secNoSQLOptionModel(ret);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, m.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, m);
                }
            }
            else {
                return ResolveApiResponse("success");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secNoSQLOptionModel> data, ContextRequest contextRequest)
        {
            // Every item is converted first, so the business layer receives the whole batch in a
            // single CreateBulk call.
            List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption> ret = new List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption>();
            foreach (var item in data.Items)
            {
                ret.Add(item.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.CreateBulk(ret, contextRequest);
            return ResolveApiResponse("success");

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Delegates to GetByJson, which adds context recovery and REST error wrapping around
            // the base query.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // A context missing its Company or User is replaced wholesale by the one
            // GetContextRequest builds, so any other values in a partially filled context are
            // discarded.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }


            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                // Only REST callers get exceptions wrapped as a JSON error with a generic error
                // message. Other callers see the exception thrown.
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return Json(new { status = "error", meta = "exception", data = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts matching records in the business layer using the raw filter string; no paging
            // or ordering applies.
            int count = SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing true makes GetByKey treat id as plain Guid text rather than an encoded key.
            // When no record matches, GetByKey returns null and that null is sent as the success
            // payload.
            secNoSQLOptionModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secNoSQLOptionModel> models, ContextRequest contextRequest)
        {

            // Conversion runs outside the try block, so an exception while building business
            // objects is not turned into the error responses below.
            List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption>();
            foreach (var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // All business objects go to the BR in one Delete call.
                SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.Delete(businessObjects, contextRequest);

                // REST callers get the standard success envelope; other callers get the plain text
                // "ok".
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
                // REST callers get the standard error envelope. Other callers get a generic
                // error message serialized as JSON.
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

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secNoSQLOptionModel> models, ContextRequest contextRequest)
        {

            List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption>();
            foreach (var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            try
            {
                // The choice between UpdateAgile and Update is made once for the whole batch: when
                // the request names specific properties, every object goes through UpdateAgile.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var object_ in businessObjects)
                    {
                        SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.UpdateAgile(object_, contextRequest);
                    }
                }
                else
                {
                    // Objects are updated one at a time, so an exception midway stops the loop
                    // after earlier objects were already passed to Update, and the whole request
                    // reports an error.
                    foreach (var object_ in businessObjects)
                    {
                        SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.Update(object_, contextRequest);
                    }
                }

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

        private void Validations(secNoSQLOptionModel model) 
        {

        }

        #region Other Actions

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged.
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secNoSQLOptionModel> GetAll()
        {
            // Uses an empty filter and a fresh ContextRequest sorted by Name ascending, with no
            // paging values.
            List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption> list = SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.ASC } });
            List<secNoSQLOptionModel> retList = new List<secNoSQLOptionModel>();
            secNoSQLOptionModel model = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption object_ in list)
            {
                model = new secNoSQLOptionModel();
                // Each business object is bound into a new model, so callers receive models rather
                // than business objects.
                model.Bind(object_);
                retList.Add(model);
            }
            return retList;
        }

        #endregion 

        //Properties 
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted set to false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means all definitions are built; for example,
            // ["Name"] sets this to false, so only the Name definition (Order 101) is added.
            bool bringAllProperties = true;
            //if the user request specific properties, we do not bring all
            if (specificProperties != null && specificProperties.Length > 0)
            {
                bringAllProperties = false;
            }
            List<CustomProperty> customProperties = new List<CustomProperty>();
            // The list is built only while the cache is empty. After the first call the cached
            // list is returned as is, and the specificProperties, decripted and id arguments of
            // later calls do not change it.
            if (_properties == null) {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                #region Property detiniton values
                // Reads id from route data or the query string. An encoded id has "-" mapped back
                // to "/" before Utils.GetPropertyKey resolves it; for decrypted calls, a supplied
                // id replaces it.
                string routeId = GetRouteDataOrQueryParam("id"); //Rise support to either pattern
                if (routeId != null)
                {
                    if (!decripted)
                    {
                        string code = Utils.GetPropertyKey(routeId.Replace("-", "/"), "GuidNoSQLOption");
                        routeId = code;
                    }
                    else
                    {
                        if (id.HasValue)
                            routeId = id.Value.ToString();
                    }

                }

                bool includeProperty = true;

                includeProperty = bringAllProperties;
                // Each definition is added when all are requested or when its name appears in
                // specificProperties. Order values 100, 101 and 102 follow the declaration order.
                if (includeProperty || specificProperties.Contains("GuidNoSQLOption"))
                {
                    customProperties = new List<CustomProperty>();
                    // The key definition is required, hidden and tagged SystemProperties.Guid,
                    // which GetContextModel checks when deciding visibility per context type.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidNoSQLOption",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Guid,
                        IsDefaultProperty = false,
                        SortBy = "GuidNoSQLOption",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = bringAllProperties;
                if (includeProperty || specificProperties.Contains("Name"))
                {
                    customProperties = new List<CustomProperty>();
                    // Name is the required default property, limited to 255 characters.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "Name",
                        MaxLength = 255,
                        IsRequired = true,
                        IsDefaultProperty = true,
                        SortBy = "Name",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = bringAllProperties;
                if (includeProperty || specificProperties.Contains("NameKey"))
                {
                    customProperties = new List<CustomProperty>();
                    // NameKey is optional and limited to 100 characters.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "NameKey",
                        MaxLength = 100,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "NameKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion
                _properties = properties;
                return _properties;
            }
            else {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref UIModel<secNoSQLOptionModel> uiModel)
        {
            // Wraps the model so the OnVirtualLayoutSettings hook can adjust or replace it before
            // it is handed back.
            MyEventArgs<UIModel<secNoSQLOptionModel>> e = new MyEventArgs<UIModel<secNoSQLOptionModel>>();
            e.UIModel = uiModel;
            OnVirtualLayoutSettings(this, e);

            // When the API wrapper asks for AllFields, every property is unhidden after the hook
            // runs, overriding any hiding the hook applied.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields == true)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (e != null)
            {
                // Writes the possibly replaced UIModel back to the caller through the ref
                // parameter.
                uiModel = e.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secNoSQLOptionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {

            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // When Request is null, the q value is skipped and only the decoded filter is used.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();//set q parameter
            // A missing context is replaced by a new one carrying My.Context.CurrentContext, not
            // by one from GetContextRequest.
            if (contextRequest == null) { contextRequest = new ContextRequest(); contextRequest.CurrentContext = My.Context.CurrentContext; }//Support to old code

            //Pass data to call UseMode, here is the only place where it is ok to call UIModelContextTypes.Search
            List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption> list = SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secNoSQLOptionModel model = null;
            List<secNoSQLOptionModel> retListModels = new List<secNoSQLOptionModel>();

            // Each business object becomes a new bound model, in the order the BR returned them.
            foreach (SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption object_ in list)
            {
                model = new secNoSQLOptionModel();
                model.Bind(object_);
                retListModels.Add(model);
            }

            // Builds a Search-mode UIModel with no current model, which unhides Name and
            // GuidNoSQLOption when they are present.
            var uiModel = GetContextModel(UIModelContextTypes.Search, null);

            //Item Colection
            uiModel.Items = retListModels;
            // Runs the layout hook and the AllFields override on the finished model.
            Showing(ref uiModel);

            return uiModel;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secNoSQLOptionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full display path, including hooks and visibility settings, and keeps only
            // the items.
            UIModel<secNoSQLOptionModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secNoSQLOptionModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Forwards with no includes.
            return this.GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secNoSQLOptionModel GetByKey(string id, string includes, bool dec)
        {
            // Forwards with no context; the four-argument overload then fills one from
            // GetContextRequest.
            return this.GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secNoSQLOptionModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {

            secNoSQLOptionModel model = null;
            ControllerEventArgs<secNoSQLOptionModel> e = null;

            //We handle the ID condition here as we have to basically replace the "-" to "/"
            string key = id.Replace("-", "/");

            bool cancel = false;
            secNoSQLOptionModel retModel = null;

            if (e != null)
            {
                cancel = e.Cancel;
                retModel = e.Item;
            }
            if (!cancel && retModel == null)
            {//Only if events have not set the value
                Guid GuidNoSQLOption = Guid.Empty;
                // For encoded ids, "-" in the URL form has already been mapped back to "/" in key,
                // and Utils.GetPropertyKey resolves it to Guid text. Decoded ids must already be
                // Guid text. In either case, new Guid throws FormatException on malformed text.
                if (!dec)
                {
                    GuidNoSQLOption = new Guid(Utils.GetPropertyKey(key, null));
                }
                else
                {
                    GuidNoSQLOption = new Guid(id);
                }

                model = new secNoSQLOptionModel();

                // A missing context is filled from GetContextRequest, unlike GetByForShow, which
                // builds one from My.Context.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes is forwarded unchanged to the BR. A null result makes the method return
                // null instead of an empty model.
                var data = SOLLAVO.Core.Security.BR.secNoSQLOptionsBR.Instance.GetByKey(GuidNoSQLOption, GetUseMode(), contextRequest, includes);
                if (data != null)
                    model.Bind(data);
                else
                    return null;
            }
            else
            {
                model = retModel;
            }
            // Marks the returned model as an existing record.
            model.IsNew = false;
            return model;

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secNoSQLOptionModel> GetContextModel(UIModelContextTypes formMode, secNoSQLOptionModel model)
        {
            // Forwards with decript set to false and no id.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        UIModel<secNoSQLOptionModel> GetContextModel(UIModelContextTypes formMode, secNoSQLOptionModel model, bool decript, Guid? id)
        {
            //Only Constructor of UIModelContained allow to show return FormMode.Collection or FormMode.Search; it is intended
            UIModel<secNoSQLOptionModel> ret = new UIModel<secNoSQLOptionModel>(true, "secNoSQLOptions");
            ret.UseMode = GetUseMode();
            ret.Controller = this;
            ret.OverrideApp = GetOverrideApp();
            ret.ContextType = formMode;
            ret.Id = "secNoSQLOption";
            ret.ModuleKey = "SOLLAVOCoreSecurity";
            ret.ModuleNamespace = "SOLLAVO.Core.Security";
            ret.EntityKey = "secNoSQLOption";
            ret.EntitySetName = "secNoSQLOptions";
            ret.AreaAction = "SOLLAVOCoreSecurity";
            ret.ControllerAction = "secNoSQLOptions";
            ret.PropertyKeyName = "GuidNoSQLOption";
            // Properties come from the list cached by GetProperties, so the visibility changes
            // below alter the shared definitions and carry over to later context models built by
            // this controller instance.
            ret.Properties = GetProperties(ret, decript, id);

            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // Create first unhides every property other than Id and foreign keys, then
                    // hides system properties other than Guid. Since none of the three definitions
                    // sets another system property, all three end up visible.
                    ret.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false); //note that I´m not reseting properties with IsNotMapped, but in homolog properties are not there
                    ret.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Guid).ToList().ForEach(p => ret.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit unhides every non-Guid, non-foreign-key property other than Id, so Name
                    // and NameKey become visible while GuidNoSQLOption keeps its current hidden
                    // state.
                    ret.Properties.Where(p => p.SystemProperty != SystemProperties.Guid && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null) { } //There are no props to be controlled
                    break;
                case UIModelContextTypes.View:
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.Search:
                    // Find returns null when specificProperties left a definition out, which is
                    // why each lookup is checked before it is unhidden.
                    if (ret.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        ret.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (ret.Properties.Find(p => p.PropertyName == "GuidNoSQLOption") != null)
                    {
                        ret.Properties.Find(p => p.PropertyName == "GuidNoSQLOption").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Back:
                    break;
                default:
                    break;
            }
            // SetDefaultProperties runs after the visibility settings for every context type.
            SetDefaultProperties(ret);
            return ret;

        }
    }
}
