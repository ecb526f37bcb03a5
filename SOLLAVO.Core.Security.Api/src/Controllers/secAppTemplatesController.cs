/*
 * Exposes create, bulk create, query, count, get-by-key, delete and update endpoints for app
 * template records. Incoming models are turned into business objects and handed to the
 * secAppTemplatesBR singleton, and the results are wrapped through ResolveApiResponse. Reads go
 * through GetByForShow, which fetches business objects, binds each one into a model, builds a UI
 * model with GetContextModel and lets Showing apply layout settings. GetContextModel relies on
 * GetProperties, which builds the property metadata once per controller instance and caches it in
 * _properties. That cached list is shared state: later calls get the first list back, along with
 * any visibility changes made to it since. Five of the virtual UI hooks are overridden with empty
 * bodies.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Net.Http;
using System.Net.Http.Headers;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using Newtonsoft;
using Newtonsoft.Json;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secAppTemplates;
using SOLLAVO.Core.Security.Api.Models;
namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The area and controller tokens make the route "SOLLAVOCoreSecurity/secAppTemplates", because
    /// ASP.NET Core drops the "Controller" suffix from the class name.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secAppTemplatesController : ControllerBase<secAppTemplateModel>
    {
        /// <summary>
        /// This override does not call the base, so any base behaviour for this hook does not run.
        /// The same applies to the four empty hooks below. IgnoreApi keeps each of them out of the
        /// generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secAppTemplateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secAppTemplateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secAppTemplateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secAppTemplateModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secAppTemplateModel>> e)
        {

        }

        /// <summary>
        /// Hands back the result already computed in the event args, so this controller adds no
        /// authorization rule of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// The response payload depends on ReturnType. When it is null there is no payload. When it
        /// is "key", only the Id of the created record is returned. Any other non-null value, for
        /// example "model", returns the full model built from what Create handed back.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secAppTemplateModel> data, ContextRequest contextRequest)
        {
            // The response is built from the object Create returns, not from the incoming item, so
            // values assigned during creation show up in the reply.
            var model = secAppTemplatesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                secAppTemplateModel m = new secAppTemplateModel(model);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, m.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, m);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }

        /// <summary>
        /// Every item is converted before anything is stored, and the whole list goes to CreateBulk
        /// in one call. The reply never carries the created records.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secAppTemplateModel> data, ContextRequest contextRequest)
        {
            List<secAppTemplate> objects = new List<secAppTemplate>();
            foreach (var item in data.Items)
            {
                objects.Add(item.GetBusinessObject());
            }
            secAppTemplatesBR.Instance.CreateBulk(objects, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Routes the API query straight to GetByJson, which supplies the context fallback and the
        /// REST error wrapping.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The passed context is replaced when it is null, has no Company, or has no User. When
            // it is null, the || short-circuits and User is never read.
            if (!(contextRequest != null && contextRequest.Company != null) || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // For non-REST callers, exceptions propagate to the caller. REST callers get a JSON
            // body instead, with responseKey "error" and a generic error message.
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
                    return Json(new { responseKey = "error", responseType = "exception", responseMessage = "An error occurred while processing the request." });
                }
            }
        }


        /// <summary>
        /// Counts with the raw filter only; paging and ordering play no part in the number
        /// returned.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int count = secAppTemplatesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing dec = true makes GetByKey parse id directly as a Guid instead of decoding
            // it. A key with no matching record still answers "success", with a null payload.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Conversion happens before the try, so an exception while building the business objects
        /// escapes the error handling below. All items are then deleted in a single Delete call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secAppTemplateModel> models, ContextRequest contextRequest)
        {
            List<secAppTemplate> data = new List<secAppTemplate>();
            foreach (var m in models)
            {
                data.Add(m.GetBusinessObject());
            }

            try
            {
                secAppTemplatesBR.Instance.Delete(data, contextRequest);
                // REST callers receive the standard wrapped response. Other callers get plain "ok"
                // text, or a generic error message serialized as JSON.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Each model is converted outside the try, as in ApiDeleteGen. If contextRequest or its
        /// CustomQuery is null, the access below throws inside the try and ends up as the error
        /// response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secAppTemplateModel> models, ContextRequest contextRequest)
        {
            List<secAppTemplate> data = new List<secAppTemplate>();
            foreach (var m in models)
            {
                data.Add(m.GetBusinessObject());
            }
            try
            {
                // When specific properties are listed, every item goes through UpdateAgile;
                // otherwise every item goes through Update. Items are sent one call each, in list
                // order, so an exception stops the loop and the remaining items are never sent.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var m in data)
                    {
                        secAppTemplatesBR.Instance.UpdateAgile(m,
                            contextRequest);
                    }
                }
                else
                {
                    foreach (var m in data)
                    {
                        secAppTemplatesBR.Instance.Update(m, contextRequest);
                    }
                }
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }
        
        
        private void Validations(secAppTemplateModel model)
        {
        }
        
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Builds a fresh context request that sets only ordering, by Title ascending, and passes
        /// no paging. The result is every business object returned for an empty filter string.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secAppTemplateModel> GetAll()
        {
            List<secAppTemplate> businessObjects = secAppTemplatesBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    OrderBy = "Title",
                    SortDirection = Data.SortDirection.ASC
                }
            });
            List<secAppTemplateModel> models = new List<secAppTemplateModel>();
            secAppTemplateModel model = null;
            // A new model is created on each pass, so every list entry is a distinct instance even
            // though the variable is reused.
            foreach (var obj in businessObjects)
            {
                model = new secAppTemplateModel();
                model.Bind(obj);
                models.Add(model);
            }
            return models;
        }

        private ControllerEventArgs<secAppTemplateModel> e = null;
        
        /// <summary>
        /// Filled on the first GetProperties call and never reset in this class. Every later call
        /// on the same instance returns this list, whatever uiModel, decripted, id or
        /// specificProperties it passes.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Delegates with decripted = false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // Any non-empty specificProperties switches to selective mode. Null or an empty array
            // means every property is described.
            bool allFields = true;

            if (specificProperties != null && specificProperties.Length != 0)
            {
                allFields = false;
            }

            List<CustomProperty> customProps = new List<CustomProperty>();

            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                string entityTmp = GetRouteDataOrQueryParam("id");
                if (entityTmp != null)
                {
                    if (!decripted)
                    {
                        entityTmp = Utils.GetPropertyKey(entityTmp.Replace("-", "/"), "GuidAppTemplate");
                    }
                    else
                    {
                        if (id.HasValue)
                            entityTmp = id.Value.ToString();
                    }
                }
                
                bool needsLoad = true;
                bool isUpdating = false;
                if (uiModel.ContextType == UIModelContextTypes.Update || uiModel.ContextType == UIModelContextTypes.Insert
                    || uiModel.ContextType == UIModelContextTypes.DataGrid)
                    isUpdating = true;

                // needsLoad is reset from allFields before each block. In selective mode a
                // property is therefore included only when its name is listed. When
                // specificProperties is null, allFields is true and the || short-circuits, so
                // Contains never runs on null. For example, specificProperties {"Title", "Bytes"}
                // yields only Title (Order 101) and Bytes (Order 105).
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("GuidAppTemplate"))
                {
                    customProps = new List<CustomProperty>();
                    // This is the key column that GetContextModel names as PropertyKeyName. It
                    // starts hidden and is tagged GuidString. That tag is why the Update and
                    // Insert branches of GetContextModel treat it differently from the other
                    // system properties.
                    properties.Add(new PropertyDefinition()
                    {   Order = 100,
                        CustomProperties = customProps,
                        PropertyName = "GuidAppTemplate",
                        MaxLength =0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.GuidString,
                        IsDefaultProperty = false,
                        SortBy = "GuidAppTemplate",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("Title"))
                {
                    customProps = new List<CustomProperty>();
                    // Title is the only definition here flagged IsDefaultProperty, and it is
                    // capped at 255 characters.
                    properties.Add(new PropertyDefinition()
                    {   Order = 101,
                        CustomProperties = customProps,
                        PropertyName = "Title",
                        MaxLength =255,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "Title",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("RelativeHttpPath"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {   Order = 102,
                        CustomProperties = customProps,
                        PropertyName = "RelativeHttpPath",
                        MaxLength =1000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "RelativeHttpPath",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("GuidExclusiveModule"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {   Order = 103,
                        CustomProperties = customProps,
                        PropertyName = "GuidExclusiveModule",
                        MaxLength =0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidExclusiveModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("Description"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {   Order = 104,
                        CustomProperties = customProps,
                        PropertyName = "Description",
                        MaxLength =0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Description",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("Bytes"))
                {
                    customProps = new List<CustomProperty>();
                    // Bytes carries a system property tag other than GuidString, so the Update
                    // branch of GetContextModel hides it. CreatedDate and UpdatedDate are hidden
                    // the same way.
                    properties.Add(new PropertyDefinition()
                    {   Order = 105,
                        CustomProperties = customProps,
                        PropertyName = "Bytes",
                        MaxLength =0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.InSystem,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("CreatedDate"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {   Order = 106,
                        CustomProperties = customProps,
                        PropertyName = "CreatedDate",
                        MaxLength =0,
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
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("UpdatedDate"))
                {
                    customProps = new List<CustomProperty>();
                    // Order is 117, not the next value 107. Wherever Order is compared, it
                    // therefore ranks after the two collection properties (108 and 109).
                    // GetContextModel also uses this column as the default sort.
                    properties.Add(new PropertyDefinition()
                    {   Order = 117,
                        CustomProperties = customProps,
                        PropertyName = "UpdatedDate",
                        MaxLength =0,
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
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("secModules"))
                {
                    customProps = new List<CustomProperty>();
                    // This describes a one-to-many collection of secModule records. Its custom
                    // properties hold the foreign key name, the path used for filtering and the
                    // set name. Sorting goes through the related Name column.
                    customProps.Add(new CustomProperty() { Name = "Fk", Value = "secAppTemplate" });
                    customProps.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModules.GuidModule" });
                    customProps.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
                    properties.Add(new PropertyDefinition()
                    {   Order = 108,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        CustomProperties = customProps,
                        PropertyName = "secModules",
                        MaxLength =0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModules.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModules"
                    });
                }
                
                needsLoad = allFields;
                if (needsLoad || specificProperties.Contains("secCompanyModules"))
                {
                    // This describes the same kind of collection for secCompanyModule records,
                    // sorted through the related CustomDomain column.
                    customProps = new List<CustomProperty>();
                    customProps.Add(new CustomProperty() { Name = "Fk", Value = "secAppTemplate" });
                    customProps.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompanyModules.GuidCompanyModule" });
                    customProps.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanyModules" });
                    properties.Add(new PropertyDefinition()
                    {   Order = 109,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompanyModule",
                        BusinessObjectSet = "secCompanyModules",
                        CustomProperties = customProps,
                        PropertyName = "secCompanyModules",
                        MaxLength =0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanyModules.CustomDomain",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompanyModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompanyModules"
                    });
                }
                
                // The list itself is cached, not a copy. IsHidden changes made later by
                // GetContextModel or Showing therefore stay in the list seen by every later call
                // on this instance.
                _properties = properties;
                return properties;
            }
            else
            {
                return _properties;
            }
        }

        /// <summary>
        /// Runs the layout hook on the UI model, then applies the AllFields override. The ref
        /// parameter lets the caller receive the UI model held in the event args after the hook has
        /// run, even if a handler put a different one there.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secAppTemplateModel> uiModel)
        {
            MyEventArgs<UIModel<secAppTemplateModel>> e = new MyEventArgs<UIModel<secAppTemplateModel>>()
            {
                UIModel = uiModel
            };
            this.OnVirtualLayoutSettings(this, e);
            // When the API wrapper requests all fields, every property is unhidden. Because the
            // property list is the shared cache, this also affects later UI models built by this
            // instance.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);

            if (e != null)
            {
                uiModel = e.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secAppTemplateModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            // Unlike GetByJson, this only fills in a context when none was passed; it does not
            // check Company or User.
            if(contextRequest == null) {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            List<secAppTemplate> objects;


                // The current use mode and any extra parameters are passed through. The business
                // objects are then bound into new models in the order they come back.
                objects = secAppTemplatesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
                secAppTemplateModel model = null;
                List<secAppTemplateModel> models = new List<secAppTemplateModel>();
                
                foreach (var obj in objects)
                {
                    model = new secAppTemplateModel();
                    model.Bind(obj);
                    models.Add(model);
                }

                // Building the context in Show mode makes Title, UpdatedDate and GuidAppTemplate
                // visible, provided they are in the property list.
                UIModel<secAppTemplateModel> uiModel = GetContextModel(UIModelContextTypes.Show,
                                                                       null);

                uiModel.Items = models;
                Showing(ref uiModel);
                return uiModel;

        }

        /// <summary>
        /// Runs the full show pipeline, including Showing, but returns only the bound items and
        /// drops the UI metadata.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secAppTemplateModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {

            UIModel<secAppTemplateModel> model = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return model.Items;

        }

        /// <summary>
        /// Delegates with no includes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secAppTemplateModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Delegates with no context request, so the main overload falls back to GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secAppTemplateModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secAppTemplateModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secAppTemplateModel m = null;
            ControllerEventArgs<secAppTemplateModel> e = null;
            // Dashes are turned into slashes before decoding, for example "abc-def" becomes
            // "abc/def". The value is computed even when dec is true, but it is used only when dec
            // is false.
            string encodedId = id.Replace("-", "/");
            bool cancel = false;
            secAppTemplateModel model = null;
            if (e != null)
            {
                cancel = e.Cancel;
                model = e.Item;
            }

            if (!cancel && model == null)
            {
                Guid key = Guid.Empty;
                // With dec true, id must already be in a format the Guid constructor accepts;
                // otherwise that constructor throws a FormatException. With dec false, the decoded
                // string from Utils.GetPropertyKey is what gets parsed.
                if (dec)
                {
                    key = new Guid(id);
                }
                else
                {
                    key = new Guid(Utils.GetPropertyKey(encodedId));
                }
                
                m = new secAppTemplateModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // The includes value is passed through untouched and is null from the overloads
                // that do not take it. A missing record returns null before IsNew is set.
                secAppTemplate businessObject = secAppTemplatesBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);
                if (businessObject != null)
                    m.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                m = model;
            }
            // A record loaded by key is always marked as existing, not new.
            m.IsNew = false;
            return m;
        }

        /// <summary>
        /// Delegates without the decrypt flag or id, so GetProperties reads the route or query id
        /// in its encoded form.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secAppTemplateModel> GetContextModel(UIModelContextTypes formMode, secAppTemplateModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Fixed identifiers, the cached property list and a default sort of UpdatedDate descending
        /// come first. The per-mode visibility rules are then applied to that shared list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secAppTemplateModel> GetContextModel(UIModelContextTypes formMode, secAppTemplateModel model, bool decript, Guid? id)
        {
            UIModel<secAppTemplateModel> uiModel = new UIModel<secAppTemplateModel>(true, "secAppTemplates");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secAppTemplate";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secAppTemplate";
            uiModel.EntitySetName = "secAppTemplates";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secAppTemplates";
            uiModel.PropertyKeyName = "GuidAppTemplate";
            // No specific properties are passed, so a first call builds all eleven definitions.
            // Later calls return whatever was cached, which may be a smaller list built earlier
            // with specific properties.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.DESC;
            switch (formMode)
            {
                case UIModelContextTypes.Update:
                    // Everything except "Id" and foreign keys is unhidden first. Then every system
                    // property except GuidString is hidden through SetHide. The order matters:
                    // with the steps reversed, the unhide would undo the hiding. The result is
                    // that GuidAppTemplate shows, while Bytes, CreatedDate and UpdatedDate are
                    // hidden.
                    uiModel.Properties.Where(p => p.PropertyName != "Id"
                    && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.GuidString).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Insert:
                    // The GuidString key is excluded from unhiding. GuidAppTemplate therefore
                    // keeps the IsHidden value it already has, which is true when the list is
                    // first built. Every other non-foreign-key property is made visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.GuidString
                    && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    { 
                    }
                    break;

                case UIModelContextTypes.EditOnGrid:

                    break;

                case UIModelContextTypes.DataGrid:

                    break;
                case UIModelContextTypes.Show:


                    // The Find checks matter because the cached list may have been built with only
                    // some properties. Without them, a missing Title, UpdatedDate or
                    // GuidAppTemplate would cause a null dereference.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidAppTemplate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidAppTemplate").IsHidden = false;
                    }
                    break;


                default:

                    break;
            }
            SetDefaultProperties(uiModel);
            return uiModel;
        }

	}
}
