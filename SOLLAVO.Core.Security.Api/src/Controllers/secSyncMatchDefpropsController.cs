/*
 * Serves secSyncMatchDefProp records over HTTP by overriding the hooks of a generic base
 * controller. Create, bulk create, count, update and delete hooks turn API models into business
 * objects with GetBusinessObject. They pass them to the singleton secSyncMatchDefPropsBR and wrap
 * the outcome with ResolveApiResponse. Reads go from GetBy through GetByForShow, which loads
 * business objects, binds each into a model and places the list in a UIModel built by
 * GetContextModel. GetContextModel takes its column metadata from GetProperties, which builds it
 * once per controller instance and caches it in _properties, then adjusts hidden flags by form
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System.Data;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps;
using SOLLAVO.Core.Security.Api.Models;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Routed under the SOLLAVOCoreSecurity area by controller name. Each override and public
    /// method carries ApiExplorerSettings(IgnoreApi = true), so none of them appears in generated
    /// API descriptions.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secSyncMatchDefPropsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secSyncMatchDefPropModel>
    {
        /// <summary>
        /// The virtual UI hooks for filter display, export actions, downloads, showing and UI
        /// settings are left empty, so this controller adds nothing at those points.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefPropModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefPropModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<ContextActionModel<secSyncMatchDefPropModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secSyncMatchDefPropModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secSyncMatchDefPropModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Hands back whatever outcome the authorization arguments already hold, so this
            // controller neither grants nor denies beyond it.
            return e.ValidResult;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secSyncMatchDefPropModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The incoming model is converted and created in one call, and the object returned by
            // Create, not the input, feeds any model in the response.
            SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp item = SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType chooses the payload: null gives a success with no data, "key" gives only
            // the new model's Id, and any other value gives the whole model.
            if (data.ReturnType != null)
            {
                SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel model = new SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel(item);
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

        // Función para el método POST SaveBulkXXXXX
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secSyncMatchDefPropModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Every item is converted first and then all are created in a single CreateBulk call.
            // There is no try block here, so an exception from conversion or creation leaves this
            // method unhandled.
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp> items = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp>();
            foreach (var modelItem in data.Items)
            {
                items.Add(modelItem.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        // Función para el método Gel All XXXXXJson
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // Passes all arguments unchanged to GetByJson, which supplies a context when the given
            // one is incomplete.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // A context lacking a company or a user is replaced entirely by the one from
            // GetContextRequest, not merged with it.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // Non-REST calls let exceptions from GetByJsonBase propagate. REST calls turn any
            // exception into a fixed JSON object with status, type and message, so no exception
            // detail reaches the client.
            if (!IsRESTRequest)
            {
                return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                try
                {
                    return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return Json(new { status = "error", type = "exception", message = "An error occurred while processing the request." });
                }
            }
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Counts the records matching the filter through the business layer and returns the
            // number as the success payload.
            int count = SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        // Función para el método GetXXXXKey
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The true flag makes GetByKey parse id as a plain Guid string instead of an encoded
            // key. If no record matches, the null model is still returned with a success status.
            secSyncMatchDefPropModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        // Función para el método Delete XXXXXX
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secSyncMatchDefPropModel> models, ContextRequest contextRequest)
        {
            // Every model is converted before the try block, so a failure while converting is not
            // turned into the error responses below.
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp> items = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp>();
            foreach (var model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                // All items are deleted in a single call; on error REST callers get an error
                // response carrying a generic error message and other callers get that text as JSON.
                SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.Delete(items, contextRequest);

                // Success is reported as an API envelope for REST callers and as the plain text
                // "ok" for everyone else.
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

        // Función para el método Modificar XXXXXX
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secSyncMatchDefPropModel> models, ContextRequest contextRequest)
        {
            // Conversion of the whole batch happens before the try block, as in ApiDeleteGen.
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp> items = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp>();
            foreach (var model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                // When the request names specific properties, each item goes through UpdateAgile
                // instead of Update. The choice is made once for the whole batch. Items are
                // updated one at a time, so if one throws, those before it have already been sent
                // and the rest are skipped.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in items)
                    {
                        SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in items)
                    {
                        SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.Update(item, contextRequest);
                    }
                }

                // Same success reply as delete: an envelope for REST callers, "ok" text otherwise.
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

                // Any exception from the updates gets the same generic message as delete. REST
                // callers receive it in the envelope, and other callers receive it as a JSON
                // string.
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

        private void Validations(secSyncMatchDefPropModel model)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged.
            return context;
        }

        #region Combobox Methods
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel> GetAll()
        {
            // Loads every record with an empty filter, sorted ascending by PropertyMacthName. It
            // uses a fresh ContextRequest carrying only that query rather than the current
            // request's context.
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp> boItems = SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "PropertyMacthName", SortDirection = SortDirection.Ascending } });
            List<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel> items = new List<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel>();
            SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel model = null;
            foreach (var boItem in boItems)
            {
                // A new model is made for each record; reusing one instance would leave every list
                // entry pointing at the last record bound.
                model = new SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel();
                model.Bind(boItem);
                items.Add(model);
            }
            return items;
        }
        #endregion

        private ControllerEventArgs<secSyncMatchDefPropModel> e = null;
        /// <summary>
        /// Holds the definitions built by the first GetProperties call for the life of this
        /// controller instance; null means not built yet.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties builds every definition; otherwise only the
            // definitions whose names are listed are built.
            bool getAllProperties = true;
            if ((specificProperties != null) && (specificProperties.Length > 0))
                getAllProperties = false;

            List<CustomProperty> customProperties = new List<CustomProperty>();

            // The cache is filled only on the first call. Later calls return the same list
            // whatever uiModel, flags or specificProperties they pass, and GetContextModel changes
            // IsHidden on these shared objects.
            if (_properties == null)
            {
                List<PropertyDefinition> businessObjectModelProperties = new List<PropertyDefinition>();
                // The route or query id is decoded through Utils.GetPropertyKey after dashes are
                // turned back into slashes, unless decripted is set, in which case a supplied id
                // replaces it.
                string _id = GetRouteDataOrQueryParam("id");
                if (_id != null)
                {
                    if (!decripted)
                    {
                        _id = Utils.GetPropertyKey(_id.Replace("-", "/"), "GuidSyncMacthDefProp");
                    }
                    else
                    {
                        if (id.HasValue)
                            _id = id.ToString();
                    }
                }
                bool _isForLookup = true;
                bool showPropertyIsHidden = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Filter)
                    showPropertyIsHidden = true;

                #region //Inserto las propiedades

                // The key column is required, hidden by default and tagged as the Id system
                // property, which GetContextModel checks when deciding what to show on New and
                // Edit.
                if (getAllProperties || specificProperties.Contains("GuidSyncMacthDefProp"))
                {
                    customProperties = new List<CustomProperty>();

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidSyncMacthDefProp",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidSyncMacthDefProp",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // The display name is capped at 255 characters and is the only definition here
                // with IsDefaultProperty set to true.
                if (getAllProperties || specificProperties.Contains("PropertyMacthName"))
                {
                    customProperties = new List<CustomProperty>();

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "PropertyMacthName",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "PropertyMacthName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Marked as a foreign key, so the New and Edit branches of GetContextModel leave
                // its hidden flag as it is.
                if (getAllProperties || specificProperties.Contains("GuidSyncMatchDef"))
                {
                    customProperties = new List<CustomProperty>();

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidSyncMatchDef",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidSyncMatchDef",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Bytes, CreatedDate and UpdatedDate carry SystemProperty values other than Id, so
                // in New mode GetContextModel hides them again through SetHide.
                if (getAllProperties || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 103,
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

                if (getAllProperties || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 104,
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

                // Its Order of 113 is higher than the 106 and 107 of the navigation properties,
                // while CreatedDate has 104. IsUpdatedDate flags it as the update timestamp, and
                // GetContextModel sorts by it.
                if (getAllProperties || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 113,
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

                // One-to-many navigation to secSyncMatchProperty records. The custom properties
                // give the back-reference name, the child key path used for filtering and the set
                // name.
                if (getAllProperties || specificProperties.Contains("secSyncMatchProperties"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secSyncMatchDefProp" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSyncMatchProperties.GuidSyncMatchProp" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secSyncMatchProperties" });

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 106,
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

                // Single composite reference to the parent secSyncMatchDef. GuidSyncMatchDef is
                // the key and Name the text, and the GetMethod settings name GetAll with Name
                // shown and GuidSyncMatchDef as the value.
                if (getAllProperties || specificProperties.Contains("secSyncMatchDef"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secSyncMatchDefProps" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDef.GuidSyncMatchDef" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secSyncMatchDefs" });

                    businessObjectModelProperties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSyncMatchDef",
                        BusinessObjectSet = "secSyncMatchDefs",
                        PropertyNavigationKey = "GuidSyncMatchDef",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Composite,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidSyncMatchDef",
                        CustomProperties = customProperties,
                        PropertyName = "secSyncMatchDef",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secSyncMatchDef.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDef",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secSyncMatchDefs"
                    });
                }

                #endregion

                // The list is stored before it is returned, so the subset chosen by this first
                // call becomes the cached result for every later call.
                _properties = businessObjectModelProperties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secSyncMatchDefPropModel> uiModel)
        {
            // Wraps the model so OnVirtualLayoutSettings can change or replace it before it goes
            // back to the caller.
            SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefPropModel>> args = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefPropModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, args);
            // Solo para el getall a ponerlo como virtual.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // When the request's ApiWrapper asks for AllFields, every property is unhidden
                // after the layout hook, overriding earlier hidden flags on the shared cached
                // definitions.
                args.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // Copies the possibly replaced UIModel back through the ref parameter.
            if (args != null)
            {
                uiModel = args.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secSyncMatchDefPropModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            // A missing context is replaced by a new one tied only to the current ambient context,
            // unlike GetByJson, which uses GetContextRequest.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Core.My.Context.CurrentContext;
            }

            // Filter, paging, ordering, use mode and extra parameters all go to the business
            // layer; each returned object is then bound into its own new model.
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp> items = SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel itemModel = null;
            List<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel> itemsModel = new List<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel>();
            foreach (var item in items)
            {
                itemModel = new SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel();
                itemModel.Bind(item);
                itemsModel.Add(itemModel);
            }

            // The List_Data context model unhides only the name, updated date and key columns;
            // Showing then runs the layout hook and may unhide everything.
            UIModel<secSyncMatchDefPropModel> uiModel = GetContextModel(UIModelContextTypes.List_Data, null);

            uiModel.Items = itemsModel;

            Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secSyncMatchDefPropModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Only the Items of the UIModel are returned, so the layout work done in Showing
            // affects only the shared property definitions.
            UIModel<secSyncMatchDefPropModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            // Forwards with no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel GetByKey(string id, string includes, bool dec)
        {
            // Forwards with no context, so the full overload obtains one from GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel model = null;
            ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel> e = null;
            // Encoded keys arrive with dashes in place of slashes, so the slashes are restored
            // before Utils.GetPropertyKey decodes them.
            string _id = id.Replace("-", "/");
            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                Guid new_id = Guid.Empty;
                // With dec true, id is parsed directly as a Guid string; otherwise the restored
                // key is decoded first. A malformed value makes the Guid constructor throw
                // FormatException, which is not caught here.
                if (dec)
                {
                    new_id = new Guid(id);
                }
                else
                {
                    new_id = new Guid(Utils.GetPropertyKey(_id, null));
                }

                model = new SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // includes goes through to the business layer. A missing business object makes the
                // method return null rather than an empty model.
                SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp bo = SOLLAVO.Core.Security.BR.secSyncMatchDefPropsBR.Instance.GetByKey(new_id, GetUseMode(), contextRequest, includes);

                if (bo != null)
                    model.Bind(bo);
                else
                    return null;
            }
            else
            {
                model = item;
            }

            // Every model returned from here is marked as an existing record.
            model.IsNew = false;

            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secSyncMatchDefPropModel> GetContextModel(UIModelContextTypes formMode, secSyncMatchDefPropModel model)
        {
            // Forwards with no decryption and no id, which affects GetProperties only on its first
            // call, before the cache is filled.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secSyncMatchDefPropModel> GetContextModel(UIModelContextTypes formMode, secSyncMatchDefPropModel model, bool decript, Guid? id)
        {
            // Each call builds a fresh UIModel, but its Properties come from the shared cache, so
            // the IsHidden changes below carry over into later context models from the same
            // controller.
            UIModel<secSyncMatchDefPropModel> uiModel = new UIModel<secSyncMatchDefPropModel>(true, "secSyncMatchDefProps");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;

            uiModel.OverrideApp = GetOverrideApp(null);

            uiModel.ContextType = formMode;
            uiModel.Id = "secSyncMatchDefProp";

            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";

            uiModel.EntityKey = "secSyncMatchDefProp";
            uiModel.EntitySetName = "secSyncMatchDefProps";

            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secSyncMatchDefProps";

            uiModel.PropertyKeyName = "GuidSyncMacthDefProp";

            uiModel.Properties = GetProperties(uiModel, decript, id);

            // Lists default to the most recently updated records first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            switch (formMode)
            {
                // The first line unhides every property that is not a foreign key and not named
                // Id, then the second hides system properties other than the key through SetHide,
                // so their order matters. For example, Bytes is unhidden and then hidden again,
                // GuidSyncMacthDefProp becomes visible, and GuidSyncMatchDef keeps its flag.
                case UIModelContextTypes.New:
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Unhides everything except the key, foreign keys and any property named Id,
                    // so Bytes and the date columns become visible in Edit.
                    uiModel.Properties.Where(p => (p.SystemProperty != SystemProperties.Id) && p.IsForeignKey != true && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.Filter:
                    break;
                case UIModelContextTypes.List_Data:
                    // Each column is looked up before it is unhidden because a cached subset built
                    // with specificProperties may lack it.
                    if (uiModel.Properties.Find(p => p.PropertyName == "PropertyMacthName") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "PropertyMacthName").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidSyncMacthDefProp") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidSyncMacthDefProp").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.List:
                    break;
                default:
                    break;
            }

            // SetDefaultProperties runs last, after the mode-specific visibility changes.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
    }
}
