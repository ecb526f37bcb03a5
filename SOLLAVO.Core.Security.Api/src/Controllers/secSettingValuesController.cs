/*
 * Serves create, read, count, update and delete requests for setting-value records by turning API
 * models into business objects and handing them to the shared secSettingValuesBR.Instance rules
 * object. Writes call GetBusinessObject on each incoming model and then Create, CreateBulk,
 * Update, UpdateAgile or Delete. Reads go through GetByForShow, which fetches business objects,
 * binds each into a model and wraps the list in a UIModel. That UIModel comes from
 * GetContextModel, which takes its property metadata from GetProperties; GetProperties builds that
 * list once and keeps it in _properties for later calls on the same controller instance. Delete,
 * update and REST reads turn exceptions into a generic error body, while the other endpoints let
 * them propagate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secSettingValues;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    #region secSettingValuesController
    /// <summary>
    /// The route template expands to the area name followed by the controller name without its
    /// "Controller" suffix, so requests arrive under SOLLAVOCoreSecurity/secSettingValues.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secSettingValuesController
        : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>
    {
        #region events
        /// <summary>
        /// This override and the four below it have empty bodies, so the base class's filter,
        /// export, download, show and UI-settings hooks have no effect for this entity;
        /// ApiExplorerSettings keeps them out of generated API descriptions.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Returns the result already carried in the event args unchanged, so this controller
            // adds no authorization rule of its own.
            return e.ValidResult;
        }
        #endregion

        #region our methods

        #region API

        /// <summary>
        /// Creates a single record and shapes the reply by data.ReturnType: null gives a success
        /// reply with no data, "key" gives only the Id of the model rebuilt from the created
        /// business object, and any other non-null value, such as "item", gives that whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> data, ContextRequest contextRequest)
        {
            SOLLAVO.Core.Security.BusinessObjects.secSettingValue businessObject = Security.BR.secSettingValuesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // The model is rebuilt from the business object that Create returns rather than from
            // data.Item, so the reply reflects whatever the rules layer changed during creation.
            if (data.ReturnType != null)
            {
                var dataReturn = new SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel(businessObject);

                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, dataReturn.Id);
                }

                return ResolveApiResponse("success", null, null, dataReturn);
            }

            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Converts every entry in data.Items in order and passes the whole list to CreateBulk in
        /// one call. Nothing is caught here, so a conversion or creation failure propagates to the
        /// caller, and the success reply never carries the created items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> data, ContextRequest contextRequest)
        {
            System.Collections.Generic.List<SOLLAVO.Core.Security.BusinessObjects.secSettingValue> businessObjects = new List<Security.BusinessObjects.secSettingValue>();

            foreach (var model in data.Items)
            {
                businessObjects.Add(model.GetBusinessObject());
            }

            Security.BR.secSettingValuesBR.Instance.CreateBulk(businessObjects, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Hands the request straight to GetByJson with the same arguments.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the context, its company or its user is missing, the whole context is replaced by
            // GetContextRequest(), so any partial context the caller passed in is discarded rather
            // than filled in.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();

            // Non-REST callers get exceptions from GetByJsonBase propagated unchanged; REST
            // callers get a JSON object whose result is "error" instead. Both paths make the same
            // call.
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
                    // The error body carries a generic error message.
                    return Json(new { result = "error", @type = "exception", data = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the records matching the filter through the rules layer and returns the
            // number as the reply data.
            int allResults = Security.BR.secSettingValuesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, allResults);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so id must be a plain Guid string. A well-formed id with no matching
            // record makes GetByKey return null, and the reply is still "success" with null data.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Converts every model first, outside the try block, so a failing conversion propagates;
        /// only failures from Delete itself are turned into an error reply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> models, ContextRequest contextRequest)
        {
            System.Collections.Generic.List<SOLLAVO.Core.Security.BusinessObjects.secSettingValue> businessObjects = new List<Security.BusinessObjects.secSettingValue>();

            foreach (var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // All converted objects go to the rules layer in a single Delete call.
                Security.BR.secSettingValuesBR.Instance.Delete(businessObjects, contextRequest);

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }

                // Non-REST callers get the plain text "ok" on success and a JSON string with the
                // generic message on failure, instead of the ResolveApiResponse envelope.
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
        /// Converts every model before the try block, then updates the records one at a time.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> models, ContextRequest contextRequest)
        {
            System.Collections.Generic.List<SOLLAVO.Core.Security.BusinessObjects.secSettingValue> businessObjects = new List<Security.BusinessObjects.secSettingValue>();

            foreach (var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // When the request names specific properties, each object goes through
                // UpdateAgile; otherwise each goes through a full Update. This line dereferences
                // CustomQuery, so a null CustomQuery raises an exception that the catch below
                // turns into the generic error reply.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Updates run in list order, and the loop stops at the first exception;
                    // objects before that point have already been passed to the rules layer.
                    foreach (var businessObject in businessObjects)
                    {
                        Security.BR.secSettingValuesBR.Instance.UpdateAgile(businessObject, contextRequest);
                    }
                }
                else
                {
                    foreach (var businessObject in businessObjects)
                    {
                        Security.BR.secSettingValuesBR.Instance.Update(businessObject, contextRequest);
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
        #endregion

        #region validations
        private void Validations(SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel model)
        {
        }
        #endregion


        #region model definition methods

        /// <summary>
        /// Returns the given object as it is.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Loads every record with an empty filter and a fresh ContextRequest sorted by Title
        /// ascending, then binds each business object into a new model. The ordering of the result
        /// comes from that CustomQuery.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> GetAll()
        {
            //Se crea el filtro. Esta vacío porque acá queremos traer todos los registros.
            System.Collections.Generic.List<SOLLAVO.Core.Security.BusinessObjects.secSettingValue> businessObjects = SOLLAVO.Core.Security.BR.secSettingValuesBR.Instance.GetBy("", new ContextRequest
            {
                CustomQuery = new CustomQuery
                {
                    OrderBy = "Title",
                    SortDirection = SortDirection.Ascending
                }
            });
            System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> items = new List<Security.Api.Models.secSettingValues.secSettingValueModel>();
            SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel model = null;

            foreach (SOLLAVO.Core.Security.BusinessObjects.secSettingValue businessObject in businessObjects)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel();
                model.Bind(businessObject);
                items.Add(model);
            }
            return items;
        }

        #endregion

        #region UI MODEL

        /// <summary>
        /// Uses decripted false and a null id, so the route "id" value, if any, is treated as
        /// encoded.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override System.Collections.Generic.List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override System.Collections.Generic.List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, System.Nullable<System.Guid> id, params string[] specificProperties)
        {
            // With no specific properties requested, every definition below is included; otherwise
            // only those whose names appear in specificProperties. For example, passing "Title"
            // and "UpdatedDate" yields just those two definitions.
            bool allProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }

            ///Propiedades custom
            System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<CustomProperty>();

            // Once _properties is set, every later call returns that same list and the same
            // PropertyDefinition objects, whatever specificProperties, decripted or id it
            // receives. Changes that callers make to IsHidden therefore carry over into later
            // calls on this controller instance.
            if (_properties == null)
            {
                System.Collections.Generic.List<SOLLAVO.Core.Api.Models.PropertyDefinition> properties = new List<PropertyDefinition>();

                // The key value is read from route data or the query string under "id" and is null
                // when neither has it.
                string pkValue = GetRouteDataOrQueryParam("id");                

                if (pkValue != null)
                {
                    if (!decripted)
                    {
                        //Si viene idd, se asume que es hash, entonces se desencripta.
                        //Si es nulo viene de una solicitud delete, update o get by key y lo siguiente se omite.
                        pkValue = SOLLAVO.Core.Entities.Utils.GetPropertyKey(pkValue.Replace("-", "/"), "GuidSettingVaue");
                    }
                    else
                    {
                        // With decripted true, a supplied id replaces the route value; a null id
                        // leaves the route string as read.
                        if(id.HasValue) pkValue = id.Value.ToString();
                    }
                }

                #region Propiedades
                // isValid is reset to allProperties before each block, so one property's check
                // never affects the next one.
                bool isValid = allProperties;
                if (isValid || specificProperties.Contains("GuidSettingVaue"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // The primary key is tagged as the Id system property, required and hidden by
                    // default; GetContextModel unhides it for menu and result-set views but not
                    // for Create.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    {Order=100,PropertyName="GuidSettingVaue",TypeName="Guid",SortBy="GuidSettingVaue",SystemProperty= SOLLAVO.Core.Api.Models.SystemProperties.Id,IsRequired= true,IsHidden= true,MaxLength= 0,CustomProperties= customProperties,IsDefaultProperty= false,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("GuidSetting"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Marked as a foreign key, so the ShowFromMenu and Create branches of
                    // GetContextModel skip it when they unhide properties.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=101,IsForeignKey=true,PropertyName="GuidSetting",TypeName="Guid",SortBy="GuidSetting",Nullable= true,MaxLength= 0,CustomProperties= customProperties,IsDefaultProperty= false,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("ValueString"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=102,PropertyName="ValueString",TypeName="String",SortBy="ValueString",Nullable= true,MaxLength= 100,CustomProperties= customProperties,IsDefaultProperty= false,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("Title"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Title is the only definition with IsDefaultProperty set to true.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=103,PropertyName="Title",TypeName="String",SortBy="Title",Nullable= true,IsDefaultProperty= true,MaxLength= 255,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("Description"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=104,PropertyName="Description",TypeName="String",SortBy="Description",Nullable= true,IsDefaultProperty= false,MaxLength= 5000,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("Bytes"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Tagging as FileSize, like CreatedDate and UpdatedDate below, makes it a
                    // system property other than Id, which the ShowFromMenu branch hides through
                    // SetHide.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=105,PropertyName="Bytes",TypeName="Int32",SortBy="Bytes",Nullable= true,SystemProperty= SOLLAVO.Core.Api.Models.SystemProperties.FileSize,IsDefaultProperty= false,MaxLength= 0,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=106,PropertyName="CreatedDate",TypeName="DateTime",SortBy="CreatedDate",Nullable= true,SystemProperty= SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate,IsDefaultProperty= false,MaxLength= 0,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // UpdatedDate carries Order 119 although it is added eighth, and it is the
                    // field GetContextModel sorts by, in descending order.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=119,PropertyName="UpdatedDate",TypeName="DateTime",SortBy="UpdatedDate",Nullable= true,SystemProperty= SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate,IsDefaultProperty= false,IsUpdatedDate=true,MaxLength= 0,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/"}
                        );
                }
                isValid = allProperties;
                // secComModSettings, secModuleSettings and secSettings are many-valued navigation
                // properties. Each carries three custom properties: the foreign-key name, the path
                // used for filtering, and the business-object set name.
                if (isValid || specificProperties.Contains("secComModSettings"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSettingValue" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secComModSettings.GuidCompModSetting" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secComModSettings" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=108,IsNavigationProperty=true,IsNavigationPropertyMany=true,PropertyName="secComModSettings",TypeName="SOLLAVOCoreSecurityModel.secComModSetting",SortBy="secComModSettings.ValueString",Nullable= true,ModuleKey= "SOLLAVOCoreSecurity",BusinessObjectKey= "secComModSetting",BusinessObjectSet= "secComModSettings",IsDefaultProperty= false,MaxLength= 0,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/secComModSettings"}
                        );
                }
                isValid = allProperties;
                // This is the single-valued link to a setting and pairs with the GuidSetting
                // foreign key above.
                if (isValid || specificProperties.Contains("secSetting"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSettingValues" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSetting.GuidSetting" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secSettings" });
                    // Rendered as a dropdown whose options come from a GetAll method, showing Name
                    // as the text and storing GuidSetting as the value.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=109,IsNavigationProperty=true,IsNavigationPropertyMany=false,PropertyName="secSetting",PropertyNavigationKey="GuidSetting",PropertyNavigationText="Name",NavigationPropertyType=SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Dropdown,GetMethodName="GetAll",GetMethodParameters="",GetMethodDisplayText="Name",GetMethodDisplayValue="GuidSetting",TypeName="SOLLAVOCoreSecurityModel.secSetting",SortBy="secSetting.Name",Nullable= true,ModuleKey= "SOLLAVOCoreSecurity",BusinessObjectKey= "secSetting",BusinessObjectSet= "secSettings",IsDefaultProperty= false,MaxLength= 0,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/secSettings"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("secModuleSettings"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSettingValue" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModuleSettings.GuidModuleSetting" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secModuleSettings" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=110,IsNavigationProperty=true,IsNavigationPropertyMany=true,PropertyName="secModuleSettings",TypeName="SOLLAVOCoreSecurityModel.secModuleSetting",SortBy="secModuleSettings.ValueString",Nullable= true,ModuleKey= "SOLLAVOCoreSecurity",BusinessObjectKey= "secModuleSetting",BusinessObjectSet= "secModuleSettings",IsDefaultProperty= false,MaxLength= 0,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/secModuleSettings"}
                        );
                }
                isValid = allProperties;
                if (isValid || specificProperties.Contains("secSettings"))
                {
                    customProperties = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSettingValue" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSettings.GuidSetting" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secSettings" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                    { Order=111,IsNavigationProperty=true,IsNavigationPropertyMany=true,PropertyName="secSettings",TypeName="SOLLAVOCoreSecurityModel.secSetting",SortBy="secSettings.Name",Nullable= true,ModuleKey= "SOLLAVOCoreSecurity",BusinessObjectKey= "secSetting",BusinessObjectSet= "secSettings",IsDefaultProperty= false,MaxLength= 0,CustomProperties= customProperties,PathName= "SOLLAVOCoreSecurity/secSettings"}
                        );
                }
                #endregion
                // The list built on this first call becomes the cache returned by later calls.
                _properties = properties;
                return properties;
            }
            else
            {
                return _properties;
            }
        }

        #endregion

        #region UIModel methods
        /// <summary>
        /// Wraps the UIModel in event args, runs the layout hook on it, and writes the possibly
        /// replaced model back through the ref parameter.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> uiModel)
        {
            SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>> settings = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, settings);

            // When the request's ApiWrapper asks for all fields, every property is unhidden after
            // the layout hook has run, overriding any hiding done earlier.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                settings.UIModel.Properties.ForEach(delegate (SOLLAVO.Core.Api.Models.PropertyDefinition p) { p.IsHidden = false; });
            }
            if (settings != null)
            {
                uiModel = settings.UIModel;
            }
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // A missing context is replaced by a new one that carries only the current context.
            if (contextRequest == null) { contextRequest = new ContextRequest(); contextRequest.CurrentContext = Context.CurrentContext; }

            // Paging, ordering, the use mode and extraParams all go to the rules layer, which does
            // the filtering and paging; this method only binds the results.
            System.Collections.Generic.List<SOLLAVO.Core.Security.BusinessObjects.secSettingValue> businessObjects = SOLLAVO.Core.Security.BR.secSettingValuesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel model = null;
            System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> items = new System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>();
            SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> uiModelContext;

            foreach (SOLLAVO.Core.Security.BusinessObjects.secSettingValue secSettingValue in businessObjects)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel();
                model.Bind(secSettingValue);
                items.Add(model);
            }

            // The SearchResultSet context unhides Title, UpdatedDate and GuidSettingVaue, so
            // result lists show those columns.
            uiModelContext = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.SearchResultSet, null);
            uiModelContext.Items = items;

            Showing(ref uiModelContext);

            return uiModelContext;
        }

        /// <summary>
        /// Runs the full GetByForShow pipeline, including the Showing hook, and returns only the
        /// bound items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> uiModelContext = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModelContext.Items;
        }

        /// <summary>
        /// Passes null includes, so no related data is requested.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Passes a null context, which the main overload replaces with GetContextRequest().
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Loads one record by key. dec chooses whether id is a plain Guid string or an encoded
        /// key, and the method returns null when no record exists.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel model = null;
            // This local hides the class field of the same name. Because it is assigned null here,
            // cancel stays false and eventParameter stays null below, so the data-access branch
            // runs.
            SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> e = null;

            //Beginning hash
            var hash = id.Replace("-", "/");

            //Cancelación de operación desde antes de acceder a datos
            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel eventParameter = null;
            if (e != null)
            {
                cancel = e.Cancel;
                eventParameter = e.Item;
            }
            if (!cancel && eventParameter == null)
            {
                System.Guid guid = System.Guid.Empty;
                // With dec true the raw id is parsed directly, and a malformed string throws from
                // the Guid constructor. Otherwise the dashes are turned into slashes first and
                // GetPropertyKey turns the result into the Guid string.
                if (dec)
                {
                    guid = new System.Guid(id);
                }
                else
                {
                    guid = new System.Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(hash, null));
                }

                model = new SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                var businessObject = SOLLAVO.Core.Security.BR.secSettingValuesBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                // A missing record returns null before IsNew is set, so callers must check for
                // null.
                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;

            }
            else
            {
                model = eventParameter;
            }

            // Marks the model as an existing record rather than a new one.
            model.IsNew = false;

            return model;
        }

        /// <summary>
        /// Builds the context model with no decoding override and no explicit id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds a fresh UIModel on each call and fills in its identity, routing names and key
        /// name, with default sorting by UpdatedDate descending. Visibility is then adjusted by
        /// formMode, and SetDefaultProperties runs last.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel model, bool decript, System.Nullable<System.Guid> id)
        {
            //UiModelBase
            SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> uiModel = new SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel>(true, "secSettingValues");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secSettingValue";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secSettingValue";
            uiModel.EntitySetName = "secSettingValues";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secSettingValues";
            uiModel.PropertyKeyName = "GuidSettingVaue";
            // The returned list is the shared cache, so the IsHidden changes made below apply to
            // the cached definitions themselves.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Descending;

            switch (formMode)
            {
                // ShowFromMenu unhides everything except foreign keys and anything named "Id",
                // then hides every system property other than the key. For the full list this
                // shows GuidSettingVaue, ValueString, Title, Description and the navigation
                // properties, and hides Bytes, CreatedDate and UpdatedDate.
                case SOLLAVO.Core.Api.UIModelContextTypes.ShowFromMenu:
                    uiModel.Properties.Where(x => x.PropertyName != "Id" && x.IsForeignKey == false).ToList().ForEach(delegate (SOLLAVO.Core.Api.Models.PropertyDefinition p) { p.IsHidden = false; });
                    uiModel.Properties.Where(x => x.SystemProperty.HasValue && x.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id).ToList().ForEach(delegate (SOLLAVO.Core.Api.Models.PropertyDefinition p) { uiModel.SetHide(p.PropertyName); });
                    break;
                // Create unhides every property that is neither the Id system property nor a
                // foreign key, so GuidSettingVaue keeps its hidden default; properties with no
                // system property pass the check because null differs from Id.
                case SOLLAVO.Core.Api.UIModelContextTypes.Create:
                    uiModel.Properties.Where(x => x.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id && x.IsForeignKey == false && x.PropertyName != "Id").ToList().ForEach(delegate (SOLLAVO.Core.Api.Models.PropertyDefinition p) { p.IsHidden = false; });
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Edit:
                    //NA
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Search:
                    break;
                // Each property is looked up by name before it is unhidden, because the cached
                // list can lack it when it was first built from a restricted specificProperties
                // set.
                case SOLLAVO.Core.Api.UIModelContextTypes.SearchResultSet:
                    if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidSettingVaue") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidSettingVaue").IsHidden = false;
                    }
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.SearchWizard:
                    break;
            }
            // Runs after the mode-specific visibility changes, so anything it sets is applied on
            // top of them.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion

        #endregion

        #region attributes
        /// <summary>
        /// The GetByKey local variable named e hides this field inside that method.
        /// </summary>
        private SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secSettingValues.secSettingValueModel> e = null;
        /// <summary>
        /// Stays null until GetProperties first runs and then holds the property definitions for
        /// the rest of this controller instance's life.
        /// </summary>
        private System.Collections.Generic.List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
        #endregion
    }
    #endregion
}
