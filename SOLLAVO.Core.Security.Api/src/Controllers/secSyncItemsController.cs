/*
 * Serves secSyncItem records under the SOLLAVOCoreSecurity area by converting between
 * secSyncItemModel and the business object and passing the work to the secSyncItemsBR singleton.
 * The Api* overrides cover create, bulk create, list, count, get by key, update and delete. REST
 * callers get results through ResolveApiResponse, while other callers get plain content, JSON with
 * the exception text, or an exception that is left to propagate. Read paths go through
 * GetByForShow, which queries the business layer, binds each result into a model and wraps the
 * list in a UIModel built by GetContextModel. GetContextModel takes its property metadata from
 * GetProperties, which builds the list once per controller instance, caches it in _properties, and
 * then has visibility adjusted per form mode.
 */
using System;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secSyncItems;
using Microsoft.AspNetCore.Mvc;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secSyncItemsController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>
    {

        #region Events

        /// <summary>
        /// The five event overrides are empty hooks, each marked with a custom area for
        /// entity-specific handling. ApiExplorerSettings(IgnoreApi = true), used on every member
        /// here, keeps these members out of generated API descriptions.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>> e)
        {
            //CUSTOM AREA : SECSYNCITEM ON FILTER SHOWING
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>> e)
        {
            //CUSTOM AREA : SECSYNCITEM ON EXPORT ACTIONS CREATED
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>> e)
        {
            //CUSTOM AREA : SECSYNCITEM ON DOWNLOADING
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>> e)
        {
            //CUSTOM AREA : SECSYNCITEM ON SHOWING
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>> e)
        {
            //CUSTOM AREA : SECSYNCITEM ON GETUISETTINGS
        }

        /// <summary>
        /// Passes the base authorization result through unchanged, so this entity adds no checks of
        /// its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }
        #endregion

        #region Methods

        #region Api

        /// <summary>
        /// Creates one record from data.Item. ReturnType decides the payload: null returns no data,
        /// "key" returns only the new model's Id, and any other non-null value, for example "item",
        /// returns the whole model rebuilt from the business object that Create returned.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> data, ContextRequest contextRequest)
        {
            SOLLAVO.Core.Security.BusinessObjects.secSyncItem businessObject = secSyncItemsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                // The model is built from the business object returned by Create rather than from
                // data.Item, so values set by the business layer, such as the key, appear in the
                // response.
                secSyncItemModel model = new secSyncItemModel(businessObject);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            else
                return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Converts every model first and then makes a single CreateBulk call, so the business
        /// layer receives the whole batch at once. The response never carries the created items or
        /// their keys.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> data, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem> items = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem>();
            foreach (secSyncItemModel model in data.Items)
            {
                items.Add(model.GetBusinessObject());
            }
            secSyncItemsBR.Instance.CreateBulk(items, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Guarantees a usable context before listing: a context with no Company or no User is
        /// replaced entirely by GetContextRequest, not merged. Exceptions escape to the caller for
        /// non-REST requests. REST requests get a generic error object instead, built directly with
        /// Json rather than ResolveApiResponse.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {
                return Json(new
                {
                    status = "error",
                    reason = "exception",
                    message = "An unexpected error occurred."
                });
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to the business layer unchanged, and the count is returned as
            // the success payload.
            int count = SOLLAVO.Core.Security.BR.secSyncItemsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing true treats id as a plain Guid string. If no record matches, GetByKey
            // returns null, and the response is still "success", with a null payload.
            SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Converts every model to a business object before the try block, so a conversion failure
        /// is not caught by the handler below. The whole list then goes to Delete in one call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> models, ContextRequest contextRequest)
        {
            //Delete list item
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem>();
            foreach (secSyncItemModel model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            try
            {
                secSyncItemsBR.Instance.Delete(businessObjects, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception ex)
            {
                // REST callers only see a generic message. Other callers receive the full
                // exception text serialized as JSON.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(ex.ToString());
            }
        }

        /// <summary>
        /// Chooses the update style once for the whole batch. When CustomQuery lists specific
        /// properties, each item goes through UpdateAgile, otherwise through Update. Items are sent
        /// one at a time, so an exception midway leaves the earlier items already passed to the
        /// business layer.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> models, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem>();
            foreach (secSyncItemModel model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            try
            {
                // contextRequest and its CustomQuery must be non-null here. The count of
                // SpecificProperties is the only thing checked.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var businessObject in businessObjects)
                    {
                        secSyncItemsBR.Instance.UpdateAgile(businessObject, contextRequest);
                    }
                }
                else
                {
                    foreach (var businessObject in businessObjects)
                    {
                        SOLLAVO.Core.Security.BR.secSyncItemsBR.Instance.Update(businessObject, contextRequest);
                    }
                }
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception ex)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(ex.ToString());
            }
        }
        #endregion

        #region Auxiliary

        private void Validations(SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel model)
        {
        }

        #endregion

        #region SDK
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Returns every record, with an empty filter and a fresh ContextRequest, sorted by Bytes
        /// ascending. It does not use the caller's context or GetUseMode.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secSyncItemModel> GetAll()
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem> list = SOLLAVO.Core.Security.BR.secSyncItemsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Bytes", SortDirection = Data.SortDirection.Asc } });
            List<secSyncItemModel> models = new List<secSyncItemModel>();
            secSyncItemModel model = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secSyncItem item in list)
            {
                model = new secSyncItemModel();
                model.Bind(item);
                models.Add(model);
            }
            return models;
        }

        #endregion

        #region GetProperties

        /// <summary>
        /// Shorthand that asks for the keys to be decoded (decripted false) and supplies no
        /// explicit id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the metadata list the UI uses for this entity. Each property block is added only
        /// when no specificProperties were given or when its name is among them. The first list
        /// built is cached in _properties and returned on every later call on this instance,
        /// whatever arguments those calls pass. For example, a first call with {"Bytes"} caches a
        /// one-element list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool allProperties = true;
            // A null or empty array means all properties. Because of the short-circuit in each
            // block condition, Contains is never called on a null array.
            if (specificProperties != null && specificProperties.Length > 0)
                allProperties = false;

            List<CustomProperty> customProperties = new List<CustomProperty>();

            if (_properties == null)
            {

                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                // Resolves the current record key. When decripted is false, dashes in the route or
                // query id are turned back into slashes and decoded through Utils.GetPropertyKey
                // for "GuidSyncItem". When decripted is true, the id argument replaces the key
                // only if it has a value.
                string key = GetRouteDataOrQueryParam("id");
                if (key != null)
                {
                    if (!decripted)
                        key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidSyncItem");
                    else
                    {
                        if (id.HasValue)
                            key = id.ToString();
                    }
                }

                // includeProperty is reset to allProperties before each block, so the result of
                // one block never carries over to the next.
                bool includeProperty = true;
                bool isOfType = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Delete)
                    isOfType = true;
                //***********
                //PROPERTY:GuidSyncItem
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidSyncItem"))
                {
                    // Every block assigns a new CustomProperty list, so definitions never share
                    // custom property collections.
                    customProperties = new List<CustomProperty>();
                    // The primary key, flagged as the Id system property and hidden by default.
                    // GetContextModel names it as PropertyKeyName and unhides it for Query and
                    // Create.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidSyncItem",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidSyncItem",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }


                //***********
                //PROPERTY:GuidSyncMatchDefObject
                //***********
                includeProperty = allProperties;
                // A nullable foreign key. Its IsForeignKey flag keeps it out of the bulk unhide
                // steps for Create and Edit in GetContextModel, and the secSyncMatchDefObject
                // navigation property refers to it through PropertyNavigationKey.
                if (includeProperty || specificProperties.Contains("GuidSyncMatchDefObject"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
                        Order = 101,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidSyncMatchDefObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidSyncMatchDefObject",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }


                //***********
                //PROPERTY:OrigId
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("OrigId"))
                {
                    customProperties = new List<CustomProperty>();
                    // Required Guid that has no system role and no foreign-key flag, so Create and
                    // Edit both unhide it.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "OrigId",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "OrigId",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }


                //***********
                //PROPERTY:GuidSyncIntegrator
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidSyncIntegrator"))
                {
                    customProperties = new List<CustomProperty>();
                    // The second nullable foreign key. The secSyncIntegrator navigation property
                    // uses it as its key.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 103,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidSyncIntegrator",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidSyncIntegrator",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }


                //***********
                //PROPERTY:Bytes
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    // The default property. Its system role of Text means the Create form hides
                    // it, because Create hides every system property except the Id. The Query form
                    // explicitly shows it.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.Text,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }


                //***********
                //PROPERTY:CreatedDate
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // Tagged with the CreatedDate system role, so the Create form hides it.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 105,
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
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }


                //***********
                //PROPERTY:UpdatedDate
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // Order 118 is higher than every other definition here (the rest run from 100
                    // to 111). It is the default sort column in GetContextModel, descending, and
                    // IsUpdatedDate marks it as the update timestamp field.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 118,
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
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }


                //***********
                //PROPERTY:secSyncMatchDefObject
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secSyncMatchDefObject"))
                {
                    customProperties = new List<CustomProperty>();
                    // Custom properties that name the inverse set (Fk), the key path used for
                    // filtering, and the related business object set.
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secSyncItems" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefObject.GuidSyncMatchDefObject" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncMatchDefObjects" });

                    // Navigation to the related secSyncMatchDefObject. It shows that object's
                    // NameComputed, stores GuidSyncMatchDefObject as the value, fills its choices
                    // through a method named GetAll with no parameters, and sorts on the related
                    // NameComputed.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 107,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSyncMatchDefObject",
                        BusinessObjectSet = "secSyncMatchDefObjects",
                        PropertyNavigationKey = "GuidSyncMatchDefObject",
                        PropertyNavigationText = "NameComputed",
                        NavigationPropertyType = NavigationPropertyTypes.BasicGrid,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "NameComputed",
                        GetMethodDisplayValue = "GuidSyncMatchDefObject",
                        CustomProperties = customProperties,
                        PropertyName = "secSyncMatchDefObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secSyncMatchDefObject.NameComputed",
                        TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDefObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secSyncMatchDefObjects",

                    });
                }

                //***********
                //PROPERTY:secSyncIntegrator
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secSyncIntegrator"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secSyncItems" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncIntegrator.GuidSyncIntegrator" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncIntegrators" });

                    // Same pattern for secSyncIntegrator, except that the display text and the
                    // sort column are the related object's Bytes.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 108,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSyncIntegrator",
                        BusinessObjectSet = "secSyncIntegrators",
                        PropertyNavigationKey = "GuidSyncIntegrator",
                        PropertyNavigationText = "Bytes",
                        NavigationPropertyType = NavigationPropertyTypes.BasicGrid,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Bytes",
                        GetMethodDisplayValue = "GuidSyncIntegrator",
                        CustomProperties = customProperties,
                        PropertyName = "secSyncIntegrator",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secSyncIntegrator.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secSyncIntegrator",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secSyncIntegrators",

                    });
                }

                //**************************
                //PROPERTY:EntityComputed
                //**************************
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("EntityComputed"))
                {
                    customProperties = new List<CustomProperty>();
                    // The ComputedLinq text walks item p to the match object's business object and
                    // yields its Name. A null at any step gives String.Empty, so the column never
                    // reads a null reference.
                    customProperties.Add(new CustomProperty
                    {
                        Name = "ComputedLinq",
                        Value = "(p.secSyncMatchDefObject != null ? (p.secSyncMatchDefObject.secBusinessObject != null ? p.secSyncMatchDefObject.secBusinessObject.Name : String.Empty) : String.Empty )"
                    });
                    properties.Add(new PropertyDefinition
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "EntityComputed",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "EntityComputed",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }

                //**************************
                //PROPERTY:ModuleComputed
                //**************************
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("ModuleComputed"))
                {
                    customProperties = new List<CustomProperty>();
                    // Same null-guarded walk, one level deeper, giving the module Name. A null
                    // match object, business object or module yields String.Empty.
                    customProperties.Add(new CustomProperty
                    {
                        Name = "ComputedLinq",
                        Value = "(p.secSyncMatchDefObject != null ? (p.secSyncMatchDefObject.secBusinessObject != null ? (p.secSyncMatchDefObject.secBusinessObject.secModule != null ? p.secSyncMatchDefObject.secBusinessObject.secModule.Name : String.Empty ) : String.Empty) : String.Empty )"
                    });
                    properties.Add(new PropertyDefinition
                    {
                        Order = 110,
                        CustomProperties = customProperties,
                        PropertyName = "ModuleComputed",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ModuleComputed",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }



                //***********
                //PROPERTY:TextComputed
                //***********
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("TextComputed"))
                {
                    customProperties = new List<CustomProperty>();
                    // The one definition here without a SortBy value.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "TextComputed",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }

                // The cache is filled only on this branch. Later calls return the same list
                // instance, so visibility changes that GetContextModel makes to the definitions
                // persist for the rest of the instance's life.
                _properties = properties;
                return _properties;

            }
            else
                return _properties;
        }

        #endregion

        #region Show

        private SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> e = null;

        /// <summary>
        /// Cache of the property definitions built by GetProperties, shared by every UIModel this
        /// instance creates.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// The ref parameter lets the layout hook replace the UIModel entirely. The caller then
        /// gets whatever instance the event args hold after the hook runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> uiModel)
        {
            MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>> myEventArgs = new MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, myEventArgs);

            // When the API wrapper requests all fields, every property is unhidden, which
            // overrides the per-mode hiding done in GetContextModel.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                myEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (myEventArgs != null)
            {
                uiModel = myEventArgs.UIModel;
            }
        }

        /// <summary>
        /// The filter is URL-decoded, and then any "q" query value is appended directly with no
        /// separator. For example, filter "a" and q "b" become "ab".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // A null context is replaced by a new one holding only the current context. A non-null
            // context is used as given, even if it is incomplete.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            List<SOLLAVO.Core.Security.BusinessObjects.secSyncItem> list = SOLLAVO.Core.Security.BR.secSyncItemsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secSyncItemModel model = null;
            List<secSyncItemModel> models = new List<secSyncItemModel>();

            foreach (SOLLAVO.Core.Security.BusinessObjects.secSyncItem item in list)
            {
                model = new secSyncItemModel();
                model.Bind(item);
                models.Add(model);
            }

            // The Query form mode decides which columns GetContextModel unhides for the listing.
            UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> query = GetContextModel(UIModelContextTypes.Query, null);
            query.Items = models;
            Showing(ref query);

            return query;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secSyncItemModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full show pipeline, including the layout hook, and returns only its items.
            UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> query = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return query.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSyncItemModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSyncItemModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Loads a single record as a model. With dec true, id must already be a Guid string; new
        /// Guid throws FormatException otherwise. With dec false, dashes become slashes and the key
        /// is decoded through Utils.GetPropertyKey before parsing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSyncItemModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secSyncItemModel model = null;
            SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> e = null;
            string idNotEnc = id.Replace("-", "/");
            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel virtualItem = null;
            if (e != null)
            {
                cancel = e.Cancel;
                virtualItem = e.Item;
            }

            if (!cancel && virtualItem == null)
            {
                Guid uid = Guid.Empty;
                if (dec)
                {
                    uid = new Guid(id);
                }
                else
                {
                    uid = new Guid(Utils.GetPropertyKey(idNotEnc, null));
                }
                model = new secSyncItemModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes is passed through to the business layer, so callers can request related
                // data on the same load.
                var businessObject = secSyncItemsBR.Instance.GetByKey(uid, GetUseMode(), contextRequest, includes);
                // A missing record returns null before IsNew is set, so callers must check for
                // null.
                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                model = virtualItem;
            }
            // Marks the model as an existing record rather than a new one.
            model.IsNew = false;
            return model;
        }
        #endregion

        #region GetContextModel

        /// <summary>
        /// Shorthand with no decoding flag and no explicit id, so GetProperties uses the raw route
        /// or query id path.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel model, bool decript, Guid? id)
        {
            // Fills in the fixed identity of this entity: module, entity and set keys plus the
            // route area and controller names, which must match the Area and Route attributes
            // above.
            UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel> uiModel = new UIModel<SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel>(true, "secSyncItems");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);

            //BASE
            uiModel.ContextType = formMode;
            uiModel.Id = "secSyncItem";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secSyncItem";
            uiModel.EntitySetName = "secSyncItems";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secSyncItems";

            uiModel.PropertyKeyName = "GuidSyncItem";
            // Called without specificProperties, so the first build on this instance includes
            // every property.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            // The default listing is newest update first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // Create shows every non-foreign-key property, then hides each system property
                    // except the Id. Traced: GuidSyncItem becomes visible, while Bytes,
                    // CreatedDate and UpdatedDate end up hidden through SetHide.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Edit:
                    // Edit shows everything except the Id system property, the foreign keys and
                    // any property named "Id". It then hides the two computed columns, which both
                    // exist here because the list was built in full on first use.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    uiModel.Properties.Find(p => p.PropertyName == "EntityComputed").IsHidden = true;
                    uiModel.Properties.Find(p => p.PropertyName == "ModuleComputed").IsHidden = true;

                    break;
                case UIModelContextTypes.Details:
                    break;

                case UIModelContextTypes.Delete:

                    break;

                case UIModelContextTypes.Query:
                    // Query checks that each property exists before changing it, so a definition
                    // missing from the list is simply skipped.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidSyncItem") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidSyncItem").IsHidden = false;
                    }
                    break;

                case UIModelContextTypes.Index:
                    break;
            }

            // The base defaults are applied last and can still change what the switch above set.
            base.SetDefaultProperties(uiModel);

            return uiModel;
        }

        #endregion

        #endregion
    }
}
