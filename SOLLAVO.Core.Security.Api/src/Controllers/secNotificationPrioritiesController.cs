/*
 * Serves notification priority records, each with a Guid key, a Name and a collection of related
 * notifications, under an MVC area route. The API overrides turn incoming models into business
 * objects and hand them to the `secNotificationPrioritiesBR.Instance` singleton for create,
 * update, delete, count and lookup. Reads go from `GetBy` to `GetByForShow`, which fetches
 * business objects, binds each into a model and wraps the list in a UI model. That UI model is
 * built by `GetContextModel` from `GetProperties` and then passed through `Showing`. Property
 * definitions are cached in `_properties` on first use, so later calls on the same instance get
 * that first list whatever arguments they pass.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secNotificationPriorities;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// With ASP.NET Core token replacement, the route resolves to
    /// "SOLLAVOCoreSecurity/secNotificationPriorities", because `[controller]` drops the
    /// "Controller" suffix.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secNotificationPrioritiesController : ControllerBase<secNotificationPriorityModel>
    {
        #region "Events"

        /// <summary>
        /// Adds nothing to the base hook; the event args pass through untouched.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secNotificationPriorityModel>> e)
        {

        }

        /// <summary>
        /// Adds nothing to the base hook for export actions.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secNotificationPriorityModel>> e)
        {

        }

        /// <summary>
        /// Adds nothing to the base hook for downloads.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secNotificationPriorityModel>> e)
        {

        }
        /// <summary>
        /// Adds nothing to the base hook for showing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secNotificationPriorityModel>> e)
        {

        }

        /// <summary>
        /// Adds nothing to the base hook for UI settings.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secNotificationPriorityModel>> e)
        {

        }

        #endregion

        #region "Privates"
        /// <summary>
        /// The methods below that work with a variable named `e` each declare their own local or
        /// parameter of that name, which hides this field.
        /// </summary>
        private ControllerEventArgs<secNotificationPriorityModel> e = null;
        /// <summary>
        /// Filled by the first `GetProperties` call and returned as-is afterwards, so
        /// `specificProperties`, `id` and `uiModel` on later calls do not change the list.
        /// `GetContextModel` mutates `IsHidden` on these same objects, so those changes persist for
        /// later calls on this instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Returns the result already carried by the args and adds no checks of its own.
            return e.ValidResult;
        }
        #endregion
        #region "Methods Api"

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secNotificationPriorityModel> data, ContextRequest contextRequest)
        {
            // The model is converted to a business object and created in one call, so the returned
            // `item` is what the business layer produced.
            secNotificationPriority item = secNotificationPrioritiesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // A null `ReturnType` gives a bare success, "key" returns only the new Id, and any
            // other non-null value, for example "full", returns the whole model.
            if (data.ReturnType != null)
            {
                // The model is built from the created `item`, not from `data.Item`, so the Id it
                // reports is the one the business layer returned.
                secNotificationPriorityModel model = new secNotificationPriorityModel(item);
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
                return ResolveApiResponse("success");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secNotificationPriorityModel> data, ContextRequest contextRequest)
        {
            //Items as Business Objects
            List<secNotificationPriority> items = new List<secNotificationPriority>();
            // Each incoming model becomes one business object in the same order. An empty `Items`
            // list yields an empty list for `CreateBulk`.
            foreach (secNotificationPriorityModel model in data.Items)
            {
                items.Add(model.GetBusinessObject());
            }

            //Need a contextrequest
            secNotificationPrioritiesBR.Instance.CreateBulk(items, contextRequest);
            // There is no try/catch here, so an exception from `CreateBulk` propagates to the
            // caller instead of becoming an error response.
            return ResolveApiResponse("success");
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Forwards unchanged to the local `GetByJson`, which adds context and error handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the context, its Company or its User is missing, the whole context is replaced by
            // `GetContextRequest()`, not just the missing part.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Non-REST calls run outside the try, so their exceptions propagate. REST calls get
            // the same result but with exceptions caught.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }

            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception ex)
            {
                // Only the exception message goes back, inside a status/message/response object.
                return Json(new
                {
                    status = "error",
                    message = "exception",
                    response = ex.Message
                });
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            //Items
            int total = secNotificationPrioritiesBR.Instance.GetCount(filter, contextRequest);

            //Return
            return ResolveApiResponse("success", null, null, total);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            //Items
            secNotificationPriorityModel item = GetByKey(id, contextRequest, true);

            //Return
            return ResolveApiResponse("success", null, null, item);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secNotificationPriorityModel> models, ContextRequest contextRequest)
        {
            //convert models to business objects
            List<secNotificationPriority> items = new List<secNotificationPriority>();
            // Models are converted one by one so the whole set can be deleted in a single business
            // call.
            foreach (secNotificationPriorityModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            //Deletes
            try
            {
                // All items go to one `Delete` call; on failure the catch below reports only the
                // message.
                secNotificationPrioritiesBR.Instance.Delete(items, contextRequest);
                // REST callers get the wrapped response, while other callers get the plain text
                // "ok".
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                return Content("ok");
            }
            catch (Exception ex)
            {
                // REST callers get an error response carrying the message; others get the message
                // serialized as JSON.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", ex.Message, null);

                }
                return Json(ex.Message);
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secNotificationPriorityModel> models, ContextRequest contextRequest)
        {
            //convert models to business objects
            List<secNotificationPriority> items = new List<secNotificationPriority>();
            // Each model becomes a business object before any update is attempted.
            foreach (secNotificationPriorityModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }
            //Updates
            try
            {

                //agile
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // When the query names specific properties, each item goes through
                    // `UpdateAgile`. If `CustomQuery` or its `SpecificProperties` is null, the
                    // resulting exception is caught below and reported as an error.
                    foreach (secNotificationPriority item in items)
                    {
                        secNotificationPrioritiesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                //complet object
                else
                {
                    // Without specific properties each item is fully updated, one call per item. A
                    // failure stops the loop, and this code does not undo items updated before it.
                    foreach (secNotificationPriority item in items)
                    {
                        secNotificationPrioritiesBR.Instance.Update(item, contextRequest);
                    }
                }

                // Both update paths share this response: wrapped for REST, plain "ok" otherwise.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                return Content("ok");
            }
            catch (Exception ex)
            {
                // Error handling mirrors the delete path: a wrapped error for REST, a JSON message
                // otherwise.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", ex.Message, null);

                }
                return Json(ex.Message);
            }
        }

        #endregion
        #region "Validations"

        private void Validations(secNotificationPriorityModel model)
        {
          
        }

        #endregion

        #region "Methods Public Controller"
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secNotificationPriorityModel> GetAll()
        {
            // A fresh context with no company or user is built here, and it sorts results by Name
            // ascending.
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery
            {
                OrderBy = "Name",
                SortDirection = SortDirection.Ascending
            };
            List<secNotificationPriority> items = secNotificationPrioritiesBR.Instance.GetBy("", contextRequest);
            List<secNotificationPriorityModel> models = new List<secNotificationPriorityModel>();
            secNotificationPriorityModel model = null;
            foreach (secNotificationPriority item in items)
            {
                // Each business object is bound into a new model, keeping the business layer's
                // order.
                model = new secNotificationPriorityModel();
                model.Bind(item);
                models.Add(model);
            }
            return models;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with `decripted` false and no id, so any route id goes through
            // `Utils.GetPropertyKey`.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // All properties are emitted unless a non-empty list is given; with `{"Name"}` only
            // the Name definition (Order 101) is built.
            bool allprop = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allprop = false;
            }

            List<CustomProperty> pCustom = new List<CustomProperty>();

            // The list is built only while the cache is empty. Every later call returns the cached
            // list at the else branch.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                // `idKey` is read from route data or the query. When not decrypted, dashes become
                // slashes and the result goes through `Utils.GetPropertyKey` for
                // "GuidNotificationPriority"; when decrypted, a supplied `id` replaces it.
                string idKey = GetRouteDataOrQueryParam("id");
                if (idKey != null)
                {
                    if (!decripted)
                    {
                        idKey = Utils.GetPropertyKey(idKey.Replace("-", "/"), "GuidNotificationPriority");
                    }
                    else
                    {
                        if (id.HasValue) idKey = id.ToString();
                    }
                }
                //Only Id when loockup para s2options
                bool onlyid = true;

                //Fill Navigation
                bool fillNavigation = false;
                // Navigation filling is switched on for Edit, New and Detail contexts only.
                // `uiModel` must be non-null here.
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Detail) fillNavigation = true;

                // The key is defined as a required, hidden Guid system property.
                if (allprop || specificProperties.Contains("GuidNotificationPriority"))
                {
                    pCustom = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = pCustom,
                        PropertyName = "GuidNotificationPriority",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Guid,
                        IsDefaultProperty = false,
                        SortBy = "GuidNotificationPriority",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName= "SOLLAVOCoreSecurity/"
                    });
                }

                // Name is the default property, required, at most 255 characters, and sorted by
                // itself.
                if (allprop || specificProperties.Contains("Name"))
                {
                    pCustom = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 101,
                        CustomProperties = pCustom,
                        PropertyName = "Name",
                        MaxLength = 255,
                        IsRequired = true,
                        IsDefaultProperty = true,
                        SortBy = "Name",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName= "SOLLAVOCoreSecurity/"
                    });
                }

                // Custom properties tie this one-to-many navigation to secNotification: the
                // foreign key name, the filter path on `GuidNotification`, and the set name.
                if (allprop || specificProperties.Contains("secNotifications"))
                {
                    pCustom = new List<CustomProperty>();
                    pCustom.Add(new CustomProperty
                    {
                        Name = "Fk",
                        Value = "secNotificationPriority"
                    });
                    pCustom.Add(new CustomProperty
                    {
                        Name = "FiltrablePropertyPathName",
                        Value = "secNotifications.GuidNotification"
                    });
                    pCustom.Add(new CustomProperty
                    {
                        Name = "BusinessObjectSetName",
                        Value = "secNotifications"
                    });

                    // Navigation to the secNotifications set is marked as a many-side collection,
                    // nullable, and sorted by the related Title.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 102,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secNotification",
                        BusinessObjectSet = "secNotifications",

                        CustomProperties = pCustom,
                        PropertyName = "secNotifications",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secNotifications.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secNotification",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName= "SOLLAVOCoreSecurity/secNotifications"
                    });
                }

                // Stored before returning, so the cache holds exactly this list, including any
                // `specificProperties` restriction from the first call.
                _properties = properties;

                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secNotificationPriorityModel> uiModel)
        {
            // The local `e` created below hides the field of the same name. The layout hook may
            // replace the UI model through it.
            UIModel<secNotificationPriorityModel> result = uiModel;

            #region "Virtual Event"
            MyEventArgs<UIModel<secNotificationPriorityModel>> e = new MyEventArgs<UIModel<secNotificationPriorityModel>>();
            e.UIModel = result;
            OnVirtualLayoutSettings(this, e);
            // This runs after the hook, so when the wrapper asks for all fields, every property is
            // unhidden even if the hook hid some.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            // `e` was created above, so `result` always takes the UI model the hook left in it.
            if (e != null)
            {
                result = e.UIModel;
            }
            #endregion
            // The ref parameter is reassigned, so the caller's variable holds whatever the hook
            // produced.
            uiModel = result;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secNotificationPriorityModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {

            #region "Search"
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, filter "a" with q "b" becomes "ab". No query value is read when there
            // is no request.
            if (Request != null) if(!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // A missing context is replaced by a new one that carries only the current context.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // Paging, sorting and the use mode are all applied in the business layer.
            List<secNotificationPriority> businessObjects = secNotificationPrioritiesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            #endregion
            #region "Mapping"
            secNotificationPriorityModel model = null;
            List<secNotificationPriorityModel> models = new List<secNotificationPriorityModel>();
            foreach (secNotificationPriority businessObject in businessObjects)
            {

                // Each result is bound into a fresh model so `Items` mirrors the business objects
                // one to one.
                model = new secNotificationPriorityModel();
                model.Bind(businessObject);
                models.Add(model);
            }

            // The List context model unhides Name and the key; it uses the cached definitions when
            // `_properties` is already set.
            UIModel<secNotificationPriorityModel> uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = models;
            #endregion
            // Layout hooks and the AllFields override run last, after `Items` has been assigned.
            Showing(ref uiModel);
            return (uiModel);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secNotificationPriorityModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Builds the full UI model and keeps only its items.
            UIModel<secNotificationPriorityModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secNotificationPriorityModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Forwards with no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secNotificationPriorityModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, which the main overload replaces with `GetContextRequest()`.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secNotificationPriorityModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secNotificationPriorityModel model = null;
            // This local starts as null and is not assigned, so `cancel` stays false and `m` stays
            // null, and the lookup branch runs.
            ControllerEventArgs<secNotificationPriorityModel> e = null;

            // Dashes become slashes before key decoding, matching the encoding `GetProperties`
            // expects.
            string guid = id.Replace("-", "/");

            bool cancel = false;
            secNotificationPriorityModel m = null;
            if (e != null)
            {
                cancel = e.Cancel;
                m = e.Item;

            }

            if (!cancel && m == null)
            {
                Guid Id = Guid.Empty;
                // With `dec`, `id` is parsed directly as a Guid, and the Guid constructor throws
                // on malformed text. Otherwise the slash form is decoded by `Utils.GetPropertyKey`
                // with no property name, and that result is parsed.
                if (dec)
                {
                    Id = new Guid(id);
                }
                else
                {
                    Id = new Guid(Utils.GetPropertyKey(guid, null));
                }

                model = new secNotificationPriorityModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                secNotificationPriority businessObject = secNotificationPrioritiesBR.Instance.GetByKey(Id, GetUseMode(), contextRequest, includes);
                // A missing record returns null before `IsNew` is set, so callers must handle
                // null.
                if (businessObject != null) model.Bind(businessObject);
                else return null;

            }
            else
            {
                model = m;
            }

            // Loaded or supplied models are marked as existing, not new.
            model.IsNew = false;
            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secNotificationPriorityModel> GetContextModel(UIModelContextTypes formMode, secNotificationPriorityModel model)
        {
            // Forwards with no decryption and no id, so the route id is decoded when properties
            // are first built.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secNotificationPriorityModel> GetContextModel(UIModelContextTypes formMode, secNotificationPriorityModel model, bool decript, Guid? id)
        {
            // Identifiers below tie the UI model to this area, controller and the
            // `GuidNotificationPriority` key.
            UIModel<secNotificationPriorityModel> uiModel = new UIModel<secNotificationPriorityModel>(true, "secNotificationPriorities");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);

            uiModel.ContextType = formMode;
            uiModel.Id = "secNotificationPriority";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secNotificationPriority";
            uiModel.EntitySetName = "secNotificationPriorities";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secNotificationPriorities";
            uiModel.PropertyKeyName = "GuidNotificationPriority";
            // Because this list is the cached one, the visibility changes in the switch below
            // change the shared definitions.
            uiModel.Properties = GetProperties(uiModel, decript, id);


            switch (formMode)
            {
                case UIModelContextTypes.New:
                    // New unhides everything except "Id" and foreign keys. System properties other
                    // than Guid are then hidden again, so the Guid key stays visible.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Guid).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Edit:
                    // Edit unhides everything except the Guid system property, foreign keys and
                    // "Id", so the key keeps its hidden flag from the definition.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Guid && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {

                    }
                    break;

                case UIModelContextTypes.DetailResults:
                    break;

                case UIModelContextTypes.Detail:
                    break;

                case UIModelContextTypes.List:
                    // In List mode Name and the key are unhidden, so the key column appears in
                    // lists even though its definition marks it hidden.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidNotificationPriority") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidNotificationPriority").IsHidden = false;
                    }
                    break;

                case UIModelContextTypes.Model:
                    break;
            }

            // The base class's default properties are applied last, after the visibility changes
            // for each mode.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion
    }
}
