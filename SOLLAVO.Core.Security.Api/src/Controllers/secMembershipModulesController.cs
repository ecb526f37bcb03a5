/*
 * Serves the membership-module records of the security area over HTTP, and builds the UI metadata
 * that describes them. The base controller's hooks are overridden here: create, bulk create,
 * update and delete turn each incoming model into a business object with GetBusinessObject. They
 * then pass it to the secMembershipModulesBR.Instance singleton and wrap the outcome with
 * ResolveApiResponse, Content or Json. Reads go the other way: business objects come back from the
 * same singleton and are bound into fresh secMembershipModuleModel instances. For list reads,
 * GetByForShow places those models into a UIModel built by GetContextModel and adjusted by
 * Showing. GetContextModel draws its property definitions from GetProperties, which builds them
 * once and keeps them in the _properties field. Later calls on the same instance reuse and mutate
 * those same definition objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secMembershipModules;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// With ASP.NET Core token replacement, the area attribute and the controller name give this
    /// controller the route prefix SOLLAVOCoreSecurity/secMembershipModules.
    /// </summary>
    [ApiController]
    [Route("[area]/[controller]")]
    [Area("SOLLAVOCoreSecurity")]
    public class secMembershipModulesController : SOLLAVO.Core.Api.Controllers.ControllerBase<secMembershipModuleModel>
    {
    /// <summary>        
        /// virtualmethod    onvirtualfiltershowing
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMembershipModuleModel>> e)
        {
        }


    
    /// <summary>        
        /// virtualmethod    onvirtualexportactionscreated
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMembershipModuleModel>> e)
        {
        }

    /// <summary>        
        /// virtualmethod    onvirtualdownloading
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]        
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMembershipModuleModel>> e)
        {
        }
    /// <summary>        
        /// virtualmethod    onvirtualshowing
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMembershipModuleModel>> e)
        {
        }

    /// <summary>        
        /// virtualmethod    onvirtualuisettings
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMembershipModuleModel>> e)
        {
        }
    /// <summary>        
        /// virtualmethod    onauthorizationbase
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Passes the base class's own verdict through unchanged, so this controller neither
            // grants nor denies anything beyond what the caller already computed.
            return e.ValidResult;
        }



        
    /// <summary>        
        /// virtualmethod    apicreategen
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secMembershipModuleModel> data, ContextRequest contextRequest)
        {
            // The model is converted to a business object before the create call, and the business
            // object returned by Create is what any response payload is built from, not the
            // incoming model.
            var secMembershipModule = secMembershipModulesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            
            // ReturnType picks the payload: null sends no data, the exact string "key" sends only
            // the new Id, and any other non-null value sends the whole bound model.
            if (data.ReturnType != null)
            {
                var returnModel = new secMembershipModuleModel(secMembershipModule);
                if (data.ReturnType == "key")
                {
                    // For example, a request with ReturnType "key" gets back only returnModel.Id,
                    // taken from the object Create returned.
                    return ResolveApiResponse("success", null, null, returnModel.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, returnModel);
                }
            }
            else
            {
                // No exception handling wraps Create here, so a failure in the business layer
                // propagates out of this method instead of producing an error response.
                return ResolveApiResponse("success",null, null, null);
            }
        }

    /// <summary>        
        /// virtualmethod    apicreatebulkgen
/// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMembershipModuleModel> data, ContextRequest contextRequest)
        {
            // Every item is converted first, and the full list goes to CreateBulk in a single
            // call; a conversion failure on any item stops the request before anything is passed
            // to the business layer.
            var bos = new List<secMembershipModule>();
            foreach (var item in data.Items)
            {
                bos.Add(item.GetBusinessObject());
            }
            secMembershipModulesBR.Instance.CreateBulk(bos, contextRequest);

            // Bulk creation always answers with an empty success payload; nothing from the created
            // objects is returned.
            return ResolveApiResponse("success",null, null, null);

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Forwards unchanged to GetByJson, which supplies the context fallback and the REST
            // error handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the context is null or lacks a company or user, it is replaced entirely by
            // GetContextRequest(); nothing from the caller's partial context is merged into the
            // new one.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Only REST requests have exceptions turned into a generic JSON error object with
            // status, type and message fields; for other requests the exception propagates to the
            // caller.
            if (this.IsRESTRequest)
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                        return Json(new { status = "error", type = "exception", message = "An error occurred while processing the request." });
                }
            }
            else
            {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
        }

        //---------------- Web Api Code -------------------

        

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string is handed to the business layer as is, and the resulting count
            // becomes the success payload.
            int records = secMembershipModulesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success",null, null, records);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing true for dec makes GetByKey parse id directly as a Guid; when no record
            // exists the model is null and is still sent back under a "success" status.
            secMembershipModuleModel model = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success",null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secMembershipModuleModel> models, ContextRequest contextRequest)
        {
            // Conversion to business objects happens before the try block, so an exception from
            // GetBusinessObject is not caught by the handler below.
            var modelsBO = new List<secMembershipModule>();
            foreach (var item in models)
            {
                modelsBO.Add(item.GetBusinessObject());
            }
            try
            {
                // The whole list is deleted in one business-layer call rather than item by item.
                secMembershipModulesBR.Instance.Delete(modelsBO, contextRequest);
                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                // Non-REST callers get the plain text "ok" on success and a JSON-encoded message
                // string on failure, instead of the ResolveApiResponse envelope.
                return Content("ok");
            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    // The exception detail is dropped; REST callers only see the fixed generic
                    // message with status "error" and type "exception".
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secMembershipModuleModel> models, ContextRequest contextRequest)
        {
            var modelsBO = new List<secMembershipModule>();
            foreach (var item in models)
            {
                modelsBO.Add(item.GetBusinessObject());
            }
            try
            {
                // A non-empty SpecificProperties list routes every item through UpdateAgile, and
                // an empty one routes every item through Update. The choice is made once for the
                // whole batch, not per item.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one at a time, so if a later item throws, the earlier ones
                    // have already been passed to the business layer before the catch runs.
                    foreach (var item in modelsBO)
                        secMembershipModulesBR.Instance.UpdateAgile(item, contextRequest);
                }
                else
                {
                    foreach (var item in modelsBO)
                        secMembershipModulesBR.Instance.Update(item, contextRequest);
                }
                
                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }

                // Same response convention as delete: text "ok" for non-REST callers, the success
                // envelope for REST callers.
                return Content("ok");
            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }

                return Json("An error occurred while processing the request.");
            }
        }

        private void Validations(secMembershipModuleModel model)
        {
        }
        //Business methods

    /// <summary>        
        /// method    authorization 
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {

            // Returns its argument unchanged; no check is applied to the context object.
            return context;
        }

        

        [ApiExplorerSettings(IgnoreApi = true)]        
        public List<secMembershipModuleModel> GetAll()
        {
            // Reads every record with an empty filter, sorted by Name ascending, using a new
            // ContextRequest that carries only the sort settings. The lookup definitions in
            // GetProperties name a parameterless GetAll method on their related sets, and this
            // method has that shape for this set.
            var secMembershipModules = secMembershipModulesBR.Instance.GetBy("", new ContextRequest {CustomQuery=new CustomQuery{OrderBy="Name", SortDirection= Data.SortDirection.Ascending } });
            var secMembershipModuleModels = new List<secMembershipModuleModel>();
            secMembershipModuleModel secMembershipModuleModel = null;
            foreach (var bo in secMembershipModules)
            {
                // Each business object gets its own model instance filled through Bind, so the
                // returned list holds no shared model objects.
                secMembershipModuleModel = new secMembershipModuleModel();
                secMembershipModuleModel.Bind(bo);
                secMembershipModuleModels.Add(secMembershipModuleModel);
            }
            return secMembershipModuleModels;
        }        
        


        [ApiExplorerSettings(IgnoreApi = true)]        
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Short form used by callers without decryption settings; it passes false for
            // decripted and null for id into the full overload.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        private ControllerEventArgs<secMembershipModuleModel> e = null;

        /// <summary>
        /// Holds the definition list built on the first GetProperties call. Later calls on the same
        /// controller instance return this same list whatever uiModel or specificProperties they
        /// pass.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // When a non-empty specificProperties list is given, only the named properties are
            // included; otherwise every property below is added.
            bool defaultProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
                defaultProperties = false;

            List<CustomProperty> customProperties = new List<CustomProperty>();

            // The whole build runs only when nothing is cached yet; the list is built from the
            // arguments of that first call alone.
            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();

                string Id = GetRouteDataOrQueryParam("id");

                if (Id != null)
                {
                    if (!decripted)
                    {
                        //Assign proprties to Id
                        Id = Entities.Utils.GetPropertyKey(Id.Replace("-", "/"), "GuidMembershipModule");
                    }
                    else
                    {
                        if (id != null)
                            Id = id.ToString();
                    }

                }

                bool showOnUIModel = true;
                bool showOnDefaultProperties = false;               
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Delete || uiModel.ContextType == UIModelContextTypes.ExportOptions)
                    showOnDefaultProperties = true;

                // Each block below follows one rule: add the definition when no specific list was
                // given, or when its name is in the list. For example, specificProperties
                // {"Name","Price"} yields only the Name (Order 102) and Price (Order 105)
                // definitions. A null specificProperties leaves defaultProperties true, so
                // Contains is short-circuited and never called on null.
                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("GuidModule"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Foreign-key Guid column that the secModule lookup definition further down
                    // uses as its navigation key.
                    properties.Add(new PropertyDefinition { Order = 100,  IsForeignKey = true,     CustomProperties = customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "GuidModule"    ,   TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("GuidMembershipLevel"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Foreign-key Guid column that the secMembershipLevel lookup definition
                    // further down uses as its navigation key.
                    properties.Add(new PropertyDefinition { Order = 101,  IsForeignKey = true,     CustomProperties = customProperties, PropertyName = "GuidMembershipLevel", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "GuidMembershipLevel"    ,   TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("Name"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Name is the only definition in this list marked IsDefaultProperty, and the
                    // List context later unhides it explicitly.
                    properties.Add(new PropertyDefinition { Order = 102,                           CustomProperties = customProperties, PropertyName = "Name", MaxLength = 300, Nullable = true, IsDefaultProperty = true             , SortBy = "Name"    ,   TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("Name_ES"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Name_ES and Name_EN below share Name's 300-character limit but are not
                    // default properties.
                    properties.Add(new PropertyDefinition { Order = 103,                           CustomProperties = customProperties, PropertyName = "Name_ES", MaxLength = 300, Nullable = true, IsDefaultProperty = false            , SortBy = "Name_ES"    ,   TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("Name_EN"))
                {
                    customProperties = new List<CustomProperty>() { };
                    properties.Add(new PropertyDefinition { Order = 104,                           CustomProperties = customProperties, PropertyName = "Name_EN", MaxLength = 300, Nullable = true, IsDefaultProperty = false            , SortBy = "Name_EN"    ,   TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("Price"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Decimal column; Price_USD and Price_MXN further down are separate decimal
                    // columns with their own definitions.
                    properties.Add(new PropertyDefinition { Order = 105,                           CustomProperties = customProperties, PropertyName = "Price", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "Price"    ,   TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("DaysFree"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Int32 column with no length limit; MaxLength 0 is used on every non-string
                    // definition here.
                    properties.Add(new PropertyDefinition { Order = 106,                           CustomProperties = customProperties, PropertyName = "DaysFree", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "DaysFree"    ,   TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("RequireCardFree"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Boolean column, nullable like the other plain columns.
                    properties.Add(new PropertyDefinition { Order = 107,                           CustomProperties = customProperties, PropertyName = "RequireCardFree", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "RequireCardFree"    ,   TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("GuidMembershipModule"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // The record key: the only definition here marked required and tagged
                    // SystemProperties.Id, and hidden by default. The List context unhides it, and
                    // Edit leaves its hidden flag untouched.
                    properties.Add(new PropertyDefinition { Order = 108,       IsRequired = true,  CustomProperties = customProperties, PropertyName = "GuidMembershipModule", MaxLength = 0,  IsHidden = true,  SystemProperty = SystemProperties.Id, IsDefaultProperty = false            , SortBy = "GuidMembershipModule"    ,   TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // This definition is added tenth, but its Order value 128 is the highest in
                    // the list. The position in the list and the Order value therefore differ.
                    properties.Add(new PropertyDefinition { Order = 128,                           CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "UpdatedDate"    , IsUpdatedDate=true    ,SystemProperty = SystemProperties.UpdatedDate,  TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // CreatedDate, UpdatedBy, CreatedBy and Bytes below carry SystemProperty tags,
                    // so the Delete context hides them through SetHide.
                    properties.Add(new PropertyDefinition { Order = 110,                           CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "CreatedDate"    ,SystemProperty = SystemProperties.CreatedDate,  TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>() { };
                    properties.Add(new PropertyDefinition { Order = 111,                           CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "UpdatedBy"    ,SystemProperty = SystemProperties.UpdatedBy,  TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>() { };
                    properties.Add(new PropertyDefinition { Order = 112,                           CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "CreatedBy"    ,SystemProperty = SystemProperties.CreatedBy,  TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("Price_USD"))
                {
                    customProperties = new List<CustomProperty>() { };
                    properties.Add(new PropertyDefinition { Order = 113,                           CustomProperties = customProperties, PropertyName = "Price_USD", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "Price_USD"    ,   TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("Price_MXN"))
                {
                    customProperties = new List<CustomProperty>() { };
                    properties.Add(new PropertyDefinition { Order = 114,                           CustomProperties = customProperties, PropertyName = "Price_MXN", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "Price_MXN"    ,   TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>() { };
                    // Int32 column tagged SystemProperties.Bytes, which puts it among the system
                    // properties hidden in the Delete context.
                    properties.Add(new PropertyDefinition { Order = 115,                           CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false            , SortBy = "Bytes"    , SystemProperty = SystemProperties.Bytes,      TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false                                      , PathName = "SOLLAVOCoreSecurity/" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("secMembershipLevel"))
                {
                    //secMembershipLevel is of type secMembershipLevel
                    //secMembershipLevel.Name
                    customProperties = new List<CustomProperty>() { new CustomProperty { Name = "Fk", Value = "secMembershipModules" } , new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMembershipLevel.GuidMembershipLevel" } , new CustomProperty { Name = "BusinessObjectSetName", Value = "secMembershipLevels" } };
                    // Single-valued lookup to a membership level. It stores GuidMembershipLevel,
                    // shows the related Name, loads options through the related set's GetAll, and
                    // sorts by secMembershipLevel.Name.
                    properties.Add(new PropertyDefinition { Order = 116,      ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secMembershipLevel",    BusinessObjectSet="secMembershipLevels"    , PropertyNavigationKey="GuidMembershipLevel", PropertyNavigationText="Name", NavigationPropertyType= NavigationPropertyTypes.Lookup     , GetMethodName="GetAll", GetMethodParameters="" , GetMethodDisplayText="Name", GetMethodDisplayValue="GuidMembershipLevel" ,    CustomProperties = customProperties, PropertyName = "secMembershipLevel", MaxLength = 0, Nullable = true, IsDefaultProperty = false                                        , SortBy = "secMembershipLevel.Name" ,   TypeName = "SOLLAVOCoreSecurityModel.secMembershipLevel", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secMembershipLevels" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("secModule"))
                {
                    //secModule is of type secModule
                    //secModule.Name
                    customProperties = new List<CustomProperty>() { new CustomProperty { Name = "Fk", Value = "secMembershipModules" } , new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" } , new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" } };
                    // Single-valued lookup to a module, built the same way as the membership-level
                    // lookup. It is keyed on GuidModule and displays and sorts by secModule.Name.
                    properties.Add(new PropertyDefinition { Order = 117,      ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secModule",    BusinessObjectSet="secModules"    , PropertyNavigationKey="GuidModule", PropertyNavigationText="Name", NavigationPropertyType= NavigationPropertyTypes.Lookup     , GetMethodName="GetAll", GetMethodParameters="" , GetMethodDisplayText="Name", GetMethodDisplayValue="GuidModule" ,    CustomProperties = customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false                                        , SortBy = "secModule.Name" ,   TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });
                }

                showOnUIModel = defaultProperties;
                if (showOnUIModel || specificProperties.Contains("secMemberModuleComps"))
                {
                    //secMemberModuleComps is of type List<secMemberModuleComp>
                    //secMemberModuleComps.Bytes
                    customProperties = new List<CustomProperty>() { new CustomProperty { Name = "Fk", Value = "secMembershipModule" } , new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMemberModuleComps.GuidMemberModuleComp" } , new CustomProperty { Name = "BusinessObjectSetName", Value = "secMemberModuleComps" } };
                    // One-to-many collection marked IsNavigationPropertyMany. Unlike the two
                    // lookups, it has no navigation key, display text or GetMethod settings, and
                    // it sorts by secMemberModuleComps.Bytes.
                    properties.Add(new PropertyDefinition { Order = 118,      ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secMemberModuleComp",    BusinessObjectSet="secMemberModuleComps"    ,    CustomProperties = customProperties, PropertyName = "secMemberModuleComps", MaxLength = 0, Nullable = true, IsDefaultProperty = false                                        , SortBy = "secMemberModuleComps.Bytes" ,   TypeName = "SOLLAVOCoreSecurityModel.secMemberModuleComp", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secMemberModuleComps" });
                }
                // Caching the list here means later calls get these same definition objects, so
                // IsHidden changes made by GetContextModel stay on them for the rest of this
                // instance's life.
                _properties = properties;

                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secMembershipModuleModel> uiModel)
        {
            // The UIModel is wrapped in event args so OnVirtualLayoutSettings can adjust it, or
            // swap it, before it is returned through the ref parameter.
            var e = new MyEventArgs<UIModel<secMembershipModuleModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, e);

            // When the API wrapper asks for all fields, every property is unhidden after layout
            // settings have run, overriding any hiding done earlier.
            if (ContextRequest?.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);

            if (e != null)
            {
                uiModel = e.UIModel;
            }
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMembershipModuleModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The filter is URL-decoded first, and then a non-empty "q" query value is appended by
            // plain concatenation with no separator. For example, filter "a" with q=b becomes
            // "ab".
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if(Request!=null)
            if(!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                filter += Request.Query["q"].ToString(); 
            if (contextRequest == null)
            { 
                // A missing context is replaced by a new one holding only the current context,
                // unlike GetByJson, which calls GetContextRequest().
                contextRequest = new ContextRequest(); contextRequest.CurrentContext = Context.CurrentContext; 
            }

            // Paging, ordering, the use mode from GetUseMode() and any extra parameters all go to
            // the business layer in one query; no further filtering happens here.
            var secMembershipModules = secMembershipModulesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secMembershipModuleModel secMembershipModuleModel = null;
            var secMembershipModuleModels = new List<secMembershipModuleModel>();
            foreach (var bo in secMembershipModules)
            {
                secMembershipModuleModel = new secMembershipModuleModel();
                secMembershipModuleModel.Bind(bo);
                secMembershipModuleModels.Add(secMembershipModuleModel);
            }

            UIModel<secMembershipModuleModel> uiModel;
            // The List context model supplies the property metadata and visibility rules, and its
            // Items are then replaced by the freshly bound models.
            uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = secMembershipModuleModels;

            //Controller callback method
            Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secMembershipModuleModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Returns only the items, but still goes through GetByForShow, so the layout hook and
            // the all-fields rule run on this path too.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMembershipModuleModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Overload without includes; it passes null so the business layer loads the record
            // without extra related data.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMembershipModuleModel GetByKey(string id, string includes, bool dec)
        {
            // Overload without a context; the full overload falls back to GetContextRequest() when
            // it receives null.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMembershipModuleModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secMembershipModuleModel model = null;
            ControllerEventArgs<secMembershipModuleModel> e = null;

            // Dashes are turned into slashes for the encoded-key path only; the dec path below
            // parses the original id. A null id fails here, before either path is reached.
            var ids = id.Replace("-", "/");

            var cancel = false;
            secMembershipModuleModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            if (!cancel && item == null)
            {
                Guid secMembershipModuleId = Guid.Empty;

                if (dec)
                {
                    // With dec true, the id must already be Guid text; the Guid constructor throws
                    // FormatException for any other format.
                    secMembershipModuleId = new Guid(id);
                }
                else
                {
                    // With dec false, the slash-form id is first resolved through
                    // Entities.Utils.GetPropertyKey, and the result is then parsed as a Guid.
                    secMembershipModuleId = new Guid(Entities.Utils.GetPropertyKey(ids, null));
                }
                model = new secMembershipModuleModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // A missing record makes the method return null rather than an empty model, and
                // the callers pass that null on.
                secMembershipModule secMembershipModule = secMembershipModulesBR.Instance.GetByKey(secMembershipModuleId, GetUseMode(), contextRequest, includes);
                if (secMembershipModule != null)
                    model.Bind(secMembershipModule);
                else
                    return null;
            }
            else
                model = item;

            // Models loaded from storage are always flagged as not new before they are returned.
            model.IsNew = false;
            return model;
       }

        [ApiExplorerSettings(IgnoreApi = true)]
         protected override UIModel<secMembershipModuleModel> GetContextModel(UIModelContextTypes formMode, secMembershipModuleModel model)
        {
            // Public-facing overload with no decryption settings; it passes false and null into
            // the private builder.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secMembershipModuleModel> GetContextModel(UIModelContextTypes formMode, secMembershipModuleModel model, bool decript, Guid? id)
        {
            //////////////////////////////////////            
            //Model Settings
            UIModel<secMembershipModuleModel> uiModel = new UIModel<secMembershipModuleModel>(true, "secMembershipModules");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secMembershipModule";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secMembershipModule";
            uiModel.EntitySetName = "secMembershipModules";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secMembershipModules";
            uiModel.PropertyKeyName = "GuidMembershipModule";
            // No specific properties are passed, so the first call builds every definition; later
            // calls get the cached list from _properties.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            //Properties

            
            //Sorting
            uiModel.SortBy = "UpdatedDate";
            // Lists default to the newest UpdatedDate first.
            uiModel.SortDirection = UIModelSortDirection.Desc;
            
            switch (formMode)
            {
                case UIModelContextTypes.Delete:
                    // Delete first unhides every property that is not a foreign key. It then hides
                    // every system property except the key through SetHide, so UpdatedDate,
                    // CreatedDate, UpdatedBy, CreatedBy and Bytes end up hidden while
                    // GuidMembershipModule is shown.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit unhides every property except the key, foreign keys and anything named
                    // Id. GuidModule, GuidMembershipLevel and GuidMembershipModule keep whatever
                    // hidden state they already had.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                case UIModelContextTypes.Export:
                    break;
                case UIModelContextTypes.ExportOptions:
                    break;
                case UIModelContextTypes.List:
                    // List unhides only Name, UpdatedDate and GuidMembershipModule, and each
                    // lookup guards against the property being absent from the definition list.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidMembershipModule") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidMembershipModule").IsHidden = false;
                    }

                    break;
                case UIModelContextTypes.Filter:
                    break;
            }
            // Runs after the per-context visibility changes, so its settings are applied to the
            // already adjusted model.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        

    }


}
