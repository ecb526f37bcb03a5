/*
 * Exposes create, read, update, delete and count operations for permission records (secPermission)
 * and describes their fields for the UI layer. Each Api* override turns incoming
 * secPermissionModel objects into business objects with GetBusinessObject and hands them to the
 * secPermissionsBR singleton. It then wraps the outcome through ResolveApiResponse, Content or
 * Json, depending on IsRESTRequest. Reads run the other way: GetByForShow and GetByKey fetch
 * business objects from secPermissionsBR and Bind them into fresh models. GetContextModel builds
 * the UIModel metadata from GetProperties, which fills the per-instance _properties cache on its
 * first call and reuses it afterwards, then adjusts visibility by form mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.IO;
using SOLLAVO.Core.Api.Controllers;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Authorization;
using SOLLAVO.Core.Security.Api.Models.secPermissions;


namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// All routes are served under the SOLLAVOCoreSecurity area, as
    /// SOLLAVOCoreSecurity/secPermissions.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]    
    public class secPermissionsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secPermissionModel>
    {       
        /// <summary>
        /// The five empty overrides that follow turn these base-class hooks into no-ops for this
        /// entity; the IgnoreApi setting keeps each of them out of the generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secPermissionModel>> e) {}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secPermissionModel>> e) {}


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<secPermissionModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secPermissionModel>> e) {}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secPermissionModel>> e) {}                

        /// <summary>
        /// Returns the ValidResult already carried by e, unchanged, so this controller adds no
        /// authorization rule of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }
        private ControllerEventArgs<secPermissionModel> e = null;


        /// <summary>
        /// Creates one record through secPermissionsBR.Create and shapes the response by
        /// data.ReturnType. Null gives a success response with no payload, "key" gives only the new
        /// Id, and any other non-null value gives the whole model. Exceptions from Create are not
        /// caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secPermissionModel> data, ContextRequest contextRequest)
        {
            secPermission createdBusinessObject = secPermissionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // The response model is built from the business object that Create returned, not from
            // the request, so values set by the business layer during creation appear in it.
            if (data.ReturnType != null)
            {                
                secPermissionModel createdModel = new secPermissionModel(createdBusinessObject);

                if (data.ReturnType == "key")
                {                    
                    return ResolveApiResponse("success", null, null, createdModel.Id);
                }
                else
                {                    
                    return ResolveApiResponse("success", null, null, createdModel);
                }                
            }

            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Converts every item of data.Items and sends them together in a single CreateBulk call.
        /// Nothing created is returned, and an empty Items list becomes an empty list for
        /// CreateBulk.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secPermissionModel> data, ContextRequest contextRequest)
        {
            List<secPermission> cBO = new List<secPermission>();

            foreach (var item in data.Items)
            {
                cBO.Add(item.GetBusinessObject());
            }                        
            
            secPermissionsBR.Instance.CreateBulk(cBO, contextRequest);                        
            
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Delegates straight to GetByJson, which adds the context and error handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }        

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, object[] extraParams)
        {

            // Replaces the context when it is null or has no Company or User. The null check comes
            // first, so the member accesses are never reached on a null context.
            if(contextRequest == null ||( contextRequest.Company == null || contextRequest.User == null))           
                contextRequest = GetContextRequest();                          
            
            // Only REST requests turn exceptions into a JSON error body with a generic error
            // message. Other requests let the exception propagate.
            if (!this.IsRESTRequest)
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
                    // The exception itself is discarded, so the caller only sees this fixed
                    // message with status "error".
                    return Json(new { status = "error", type = "exception", message = "An error occurred while processing the request." });
                }

            }            
        }


        /// <summary>
        /// Returns the number of records that match filter as the payload. count is nullable, so a
        /// null from GetCount is passed on as a null payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int? count = secPermissionsBR.Instance.GetCount(filter, contextRequest);
                       
            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Passes dec = true, so id must already be a plain GUID string such as
        /// "3f2504e0-4f89-11d3-9a0c-0305e82c3301"; a malformed id makes the Guid constructor throw
        /// FormatException. A missing record yields a null payload, still under a "success" status.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            var result = GetByKey(id, contextRequest, true);                                    
            
            return ResolveApiResponse("success", null, null, result);

        }

        /// <summary>
        /// Models are converted before the try block, so a failure during conversion propagates
        /// instead of becoming an error response. All converted objects go to one Delete call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secPermissionModel> models, ContextRequest contextRequest)
        {            
            List<secPermission>  businessObjects = new List<secPermission>();

            foreach (var model in models)
                businessObjects.Add(model.GetBusinessObject());

            try
            {                
                secPermissionsBR.Instance.Delete(businessObjects, contextRequest);

                // REST callers get the structured response. Other callers get the plain text "ok",
                // or, on failure, a JSON-encoded string holding the generic message.
                if (this.IsRESTRequest)
                    return ResolveApiResponse("success", null, null,null);

                return Content("ok");

            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);

                return Json("An error occurred while processing the request.");
            }
            
        }

        /// <summary>
        /// Converts every model first, then updates them one call at a time. If a call throws, the
        /// loop stops at that item, later items are never sent, and the caller gets the generic
        /// error.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secPermissionModel> models, ContextRequest contextRequest)
        {            
            List<secPermission> businessObjects = new List<secPermission>();

            foreach (var model in models)
            {                                                                                                        
                businessObjects.Add(model.GetBusinessObject());                               
            }

            try
            {
                                
                // A non-empty SpecificProperties list selects UpdateAgile for every item;
                // otherwise Update is used. This check sits inside the try, so a null context or
                // CustomQuery ends up as the generic error response rather than an unhandled
                // exception.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {                    
                    foreach (var item in businessObjects)              
                        secPermissionsBR.Instance.UpdateAgile(item, contextRequest);                    
                }
                else
                {
                    foreach (var item in businessObjects)
                        secPermissionsBR.Instance.Update(item, contextRequest);
                }

                // Same response split as in ApiDeleteGen: a structured result for REST callers,
                // plain text or a JSON string for the others.
                if (this.IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);

                return Content("ok");


            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);

                return Json("An error occurred while processing the request.");
            }
            
        }               

        private void Validations(secPermissionModel model)
        {
        }

       
        /// <summary>
        /// Returns context unchanged, whatever is passed in.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }                                      
       
        /// <summary>
        /// Loads every record with an empty filter, ordered by Name ascending. It builds a new
        /// ContextRequest here rather than calling GetContextRequest, so this method sets no
        /// Company or User on it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secPermissionModel> GetAll()
        {
            List<secPermission> businessObjects = secPermissionsBR.Instance.GetBy("", new My.ContextRequest { CustomQuery = new My.CustomQuery { OrderBy = "Name", SortDirection = SortDirection.Ascending } });
            List<secPermissionModel> models = new List<secPermissionModel>();                        
            
            secPermissionModel model = null;
            // Each business object is copied into a new model through Bind; an empty result gives
            // an empty list, not null.
            foreach (secPermission businessObject in businessObjects)
            {
                model = new secPermissionModel();
                model.Bind(businessObject);
                models.Add(model);
            }
            return models;
        }              
        
        /// <summary>
        /// Shorthand for the full overload with decripted = false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]                         
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the PropertyDefinition list that describes each field and relation of the entity,
        /// and specificProperties narrows it. For example, with {"Name", "Bytes"} only the Name
        /// (Order 100) and Bytes (Order 105) entries are added. Once the list is stored in
        /// _properties, every later call on this controller instance returns that same list,
        /// whatever arguments it gets.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {

            Boolean useAllProperties = true;                    
            // A null or empty specificProperties means all properties. When useAllProperties is
            // true, the || tests below short-circuit, so Contains is never called on a null array.
            if (specificProperties != null && specificProperties.Length != 0)
                useAllProperties = false;


            // Reassigned before each entry, so no two PropertyDefinitions share one
            // CustomProperties list.
            List<CustomProperty> _customProperties = new List<CustomProperty>();
            
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                var key = GetRouteDataOrQueryParam("id");                
                
                
                if (key != null)       
                    if (!decripted)
                        key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidPermission");
                    else
                    {
                        if (id.HasValue)
                            key = id.Value.ToString();
                    }                
                    

                Boolean includeProperty = true;
                Boolean blankTemplate = false;

                if (uiModel.ContextType == UIModelContextTypes.Details || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New)
                    blankTemplate = true;

                        
                    // Reset before each entry, but its value never changes between them, so each
                    // if depends only on useAllProperties and on whether the name appears in
                    // specificProperties.
                    includeProperty = useAllProperties;

                    // Name is required, holds up to 300 characters and is the entity's default
                    // property.
                    if (includeProperty || specificProperties.Contains("Name"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 100, 
                    CustomProperties = _customProperties, 
                    PropertyName = "Name", 
                    MaxLength = 300, 
                    IsRequired = true, 
                    IsDefaultProperty = true, 
                    SortBy = "Name", 
                    TypeName = "String", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });
                    }            
                    includeProperty = useAllProperties;

                    if (includeProperty || specificProperties.Contains("PermissionKey"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 101, 
                    CustomProperties = _customProperties, 
                    PropertyName = "PermissionKey", 
                    MaxLength = 50, 
                    IsRequired = true, 
                    IsDefaultProperty = false, 
                    SortBy = "PermissionKey", 
                    TypeName = "String", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });
                    }            
                    includeProperty = useAllProperties;

                    // GuidPermission is the record's identifier (SystemProperty Identifier) and
                    // starts hidden. GetContextModel unhides it explicitly in Grid mode, while its
                    // Details branch leaves identifier properties out of the unhiding.
                    if (includeProperty || specificProperties.Contains("GuidPermission"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 102, 
                    CustomProperties = _customProperties, 
                    PropertyName = "GuidPermission", 
                    MaxLength = 0, 
                    IsRequired = true, 
					IsHidden = true,
                    SystemProperty = SystemProperties.Identifier, 
                    IsDefaultProperty = false, 
                    SortBy = "GuidPermission", 
                    TypeName = "Guid", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });
                    }            
                    includeProperty = useAllProperties;

                    // Name_ES and Name_EN are optional (Nullable) text values of up to 300
                    // characters, unlike the required Name.
                    if (includeProperty || specificProperties.Contains("Name_ES"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 103, 
                    CustomProperties = _customProperties, 
                    PropertyName = "Name_ES", 
                    MaxLength = 300, 
                    Nullable= true, 
                    IsDefaultProperty = false, 
                    SortBy = "Name_ES", 
                    TypeName = "String", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });
                    }            
                    includeProperty = useAllProperties;

                    if (includeProperty || specificProperties.Contains("Name_EN"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 104, 
                    CustomProperties = _customProperties, 
                    PropertyName = "Name_EN", 
                    MaxLength = 300, 
                    Nullable= true, 
                    IsDefaultProperty = false, 
                    SortBy = "Name_EN", 
                    TypeName = "String", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });
                    }            
                    includeProperty = useAllProperties;

                    // Bytes, CreatedDate and UpdatedDate carry SystemProperty markers. In Edit
                    // mode GetContextModel hides every property whose SystemProperty is set and is
                    // not Identifier, which covers these three.
                    if (includeProperty || specificProperties.Contains("Bytes"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 105, 
                    CustomProperties = _customProperties, 
                    PropertyName = "Bytes", 
                    MaxLength = 0, 
                    Nullable= true, 
                    IsDefaultProperty = false, 
                    SortBy = "Bytes", 
                    SystemProperty = SystemProperties.SizeBytes, 
                    TypeName = "Int32", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });
                    }            
                    includeProperty = useAllProperties;

                    if (includeProperty || specificProperties.Contains("CreatedDate"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 106, 
                    CustomProperties = _customProperties, 
                    PropertyName = "CreatedDate", 
                    MaxLength = 0, 
                    Nullable= true, 
                    IsDefaultProperty = false, 
                    SortBy = "CreatedDate", 
                    SystemProperty = SystemProperties.CreatedDate, 
                    TypeName = "DateTime", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });
                    }            
                    includeProperty = useAllProperties;

                    // UpdatedDate has Order 121, higher than the navigation entries added after it
                    // (108 to 112). It is also the field GetContextModel uses as the default
                    // SortBy.
                    if (includeProperty || specificProperties.Contains("UpdatedDate"))
                    {
                        _customProperties = new List<CustomProperty> {
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 121, 
                    CustomProperties = _customProperties, 
                    PropertyName = "UpdatedDate", 
                    MaxLength = 0, 
                    Nullable= true,                     
                    IsDefaultProperty = false, 
                    SortBy = "UpdatedDate", 
                    IsUpdatedDate = true, 
                    SystemProperty = SystemProperties.UpdatedDate, 
                    TypeName = "DateTime", 
                    IsNavigationProperty = false, 
                    IsNavigationPropertyMany= false,
                    PathName = "SOLLAVOCoreSecurity/", 
                });                         
                    }            
                    includeProperty = useAllProperties;

                    // The five entries from here on are navigation properties with
                    // IsNavigationPropertyMany set. Each carries custom properties that name the
                    // owning side ("Fk" = "secPermission"), a path used for filtering and the
                    // related set name, and ModuleKey and BusinessObjectKey point at the related
                    // entity.
                    if (includeProperty || specificProperties.Contains("secMenuForms"))
                    {
                        _customProperties = new List<CustomProperty> {
                            new SOLLAVO.Core.Api.Models.CustomProperty{Name = "Fk", Value = "secPermission"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "FiltrablePropertyPathName", Value = "secMenuForms.GuidForm"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "BusinessObjectSetName", Value = "secMenuForms"}
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 108, 
                    ModuleKey = "SOLLAVOCoreSecurity", 
                    BusinessObjectKey = "secMenuForm", 
                    BusinessObjectSet = "secMenuForms", 
                    CustomProperties = _customProperties, 
                    PropertyName = "secMenuForms", 
                    MaxLength = 0, 
                    Nullable = true, 
                    IsDefaultProperty = false, 
                    SortBy = "secMenuForms.Url", 
                    TypeName = "SOLLAVOCoreSecurityModel.secMenuForm", 
                    IsNavigationProperty = true, 
                    IsNavigationPropertyMany= true,
                    PathName = "SOLLAVOCoreSecurity/secMenuForms", 
                });
                    }            
                    includeProperty = useAllProperties;

                    // For the three entries starting here, sorting follows the related set's Bytes
                    // field and filtering follows its GuidModule field.
                    if (includeProperty || specificProperties.Contains("secModuleObjectPermissions"))
                    {
                        _customProperties = new List<CustomProperty> {
                            new SOLLAVO.Core.Api.Models.CustomProperty{Name = "Fk", Value = "secPermission"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "FiltrablePropertyPathName", Value = "secModuleObjectPermissions.GuidModule"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "BusinessObjectSetName", Value = "secModuleObjectPermissions"}
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 109, 
                    ModuleKey = "SOLLAVOCoreSecurity", 
                    BusinessObjectKey = "secModuleObjectPermission", 
                    BusinessObjectSet = "secModuleObjectPermissions", 
                    CustomProperties = _customProperties, 
                    PropertyName = "secModuleObjectPermissions", 
                    MaxLength = 0, 
                    Nullable = true, 
                    IsDefaultProperty = false, 
                    SortBy = "secModuleObjectPermissions.Bytes", 
                    TypeName = "SOLLAVOCoreSecurityModel.secModuleObjectPermission", 
                    IsNavigationProperty = true, 
                    IsNavigationPropertyMany= true,
                    PathName = "SOLLAVOCoreSecurity/secModuleObjectPermissions", 
                });
                    }            
                    includeProperty = useAllProperties;

                    if (includeProperty || specificProperties.Contains("secRoleModuleObjectPermissions"))
                    {
                        _customProperties = new List<CustomProperty> {
                            new SOLLAVO.Core.Api.Models.CustomProperty{Name = "Fk", Value = "secPermission"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "FiltrablePropertyPathName", Value = "secRoleModuleObjectPermissions.GuidModule"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "BusinessObjectSetName", Value = "secRoleModuleObjectPermissions"}
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 110, 
                    ModuleKey = "SOLLAVOCoreSecurity", 
                    BusinessObjectKey = "secRoleModuleObjectPermission", 
                    BusinessObjectSet = "secRoleModuleObjectPermissions", 
                    CustomProperties = _customProperties, 
                    PropertyName = "secRoleModuleObjectPermissions", 
                    MaxLength = 0, 
                    Nullable = true, 
                    IsDefaultProperty = false, 
                    SortBy = "secRoleModuleObjectPermissions.Bytes", 
                    TypeName = "SOLLAVOCoreSecurityModel.secRoleModuleObjectPermission", 
                    IsNavigationProperty = true, 
                    IsNavigationPropertyMany= true,
                    PathName = "SOLLAVOCoreSecurity/secRoleModuleObjectPermissions", 
                });
                    }            
                    includeProperty = useAllProperties;

                    if (includeProperty || specificProperties.Contains("secRoleModulePermissions"))
                    {
                        _customProperties = new List<CustomProperty> {
                            new SOLLAVO.Core.Api.Models.CustomProperty{Name = "Fk", Value = "secPermission"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "FiltrablePropertyPathName", Value = "secRoleModulePermissions.GuidModule"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "BusinessObjectSetName", Value = "secRoleModulePermissions"}
                        };
                        properties.Add(
                    new PropertyDefinition {
                    Order= 111, 
                    ModuleKey = "SOLLAVOCoreSecurity", 
                    BusinessObjectKey = "secRoleModulePermission", 
                    BusinessObjectSet = "secRoleModulePermissions", 
                    CustomProperties = _customProperties, 
                    PropertyName = "secRoleModulePermissions", 
                    MaxLength = 0, 
                    Nullable = true, 
                    IsDefaultProperty = false, 
                    SortBy = "secRoleModulePermissions.Bytes", 
                    TypeName = "SOLLAVOCoreSecurityModel.secRoleModulePermission", 
                    IsNavigationProperty = true, 
                    IsNavigationPropertyMany= true,
                    PathName = "SOLLAVOCoreSecurity/secRoleModulePermissions", 
                });
                    }            
                    includeProperty = useAllProperties;

                    if (includeProperty || specificProperties.Contains("secModulePermissions"))
                    {
                        _customProperties = new List<CustomProperty> {
                            new SOLLAVO.Core.Api.Models.CustomProperty{Name = "Fk", Value = "secPermission"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "FiltrablePropertyPathName", Value = "secModulePermissions.GuidModule"}, new SOLLAVO.Core.Api.Models.CustomProperty{Name = "BusinessObjectSetName", Value = "secModulePermissions"}
                        };
                        // Unlike the three entries before it, this one sorts by the related
                        // GuidModule rather than by Bytes.
                        properties.Add(
                    new PropertyDefinition {
                    Order= 112, 
                    ModuleKey = "SOLLAVOCoreSecurity", 
                    BusinessObjectKey = "secModulePermission", 
                    BusinessObjectSet = "secModulePermissions", 
                    CustomProperties = _customProperties, 
                    PropertyName = "secModulePermissions", 
                    MaxLength = 0, 
                    Nullable = true, 
                    IsDefaultProperty = false, 
                    SortBy = "secModulePermissions.GuidModule", 
                    TypeName = "SOLLAVOCoreSecurityModel.secModulePermission", 
                    IsNavigationProperty = true, 
                    IsNavigationPropertyMany= true,
                    PathName = "SOLLAVOCoreSecurity/secModulePermissions", 
                });
                    }            

                // The first call stores its list for good. A first call made with
                // specificProperties therefore leaves later callers, GetContextModel included,
                // with only that subset.
                _properties = properties;
                return _properties;
            }                        
            else
                return _properties;
        }

        /// <summary>
        /// Per-instance cache for GetProperties; it stays null until the first call fills it.
        /// </summary>
        private List<PropertyDefinition> _properties = null;        

        /// <summary>
        /// Runs the OnVirtualLayoutSettings hook on the model, then unhides every property when the
        /// request's ApiWrapper asks for AllFields. Afterwards the UIModel held by args is written
        /// back through ref, so a hook that replaces args.UIModel changes what the caller receives.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]                
        private void Showing(ref UIModel<secPermissionModel> uiModel)
        {
            MyEventArgs<UIModel<secPermissionModel>> args = new MyEventArgs<UIModel<secPermissionModel>>{UIModel = uiModel};
            this.OnVirtualLayoutSettings(this, args);
            
            // Each link in this chain is null-checked, so a missing context or wrapper just skips
            // the unhiding.
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)            
                args.UIModel.Properties.ForEach(p => p.IsHidden = false);                           

            if (args != null)
                uiModel = args.UIModel;                        
        }

        /// <summary>
        /// The caller's filter is URL-decoded, then a non-empty "q" query value is appended to it
        /// with no separator.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secPermissionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {            
            // Decoding turns input such as "a%20b" into "a b"; a '+' also becomes a space.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // The null check lets the method run without a Request. Given filter "x" and q "y",
            // the filter becomes "xy".
            if (Request != null)            
                if (!String.IsNullOrEmpty((Request.Query["q"].ToString())))
                    filter += Request.Query["q"].ToString();            

            // A null context is replaced with a new ContextRequest tied to Context.CurrentContext.
            // Unlike GetByJson, a context that lacks a Company or User is passed on as it is.
            if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // GetUseMode supplies the query mode; the paging and ordering arguments go to the
            // business layer unchanged.
            List<secPermission> businessObjects = secPermissionsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, this.GetUseMode(), contextRequest, extraParams); 
            secPermissionModel model = null;
            List<secPermissionModel> models = new List<secPermissionModel>(); 
            foreach (secPermission businessObject in businessObjects)
            {
                model = new secPermissionModel();
                model.Bind(businessObject);
                models.Add(model);
            }

            // The grid UIModel is built with no model, then receives the bound items before
            // Showing applies the layout hooks.
            var uiModel = GetContextModel(UIModelContextTypes.Grid, default(secPermissionModel));

            uiModel.Items = models;
            this.Showing(ref uiModel);
            
            return uiModel;            
        }

        /// <summary>
        /// Returns just the items of the grid UIModel, so the same filter decoding, "q" appending
        /// and layout hooks apply here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secPermissionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {                        
            var binder = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            
            return binder.Items;
        }
        
        /// <summary>
        /// Overload without includes; it passes null includes to the full version.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secPermissionModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);        
        }

        /// <summary>
        /// Overload without a context; the full version then obtains one from GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]        
        protected secPermissionModel GetByKey(string id, string includes, bool dec)
        {            
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Loads one record by key. With dec = true, id is parsed directly as a GUID. Otherwise its
        /// dashes become slashes, the result goes through Utils.GetPropertyKey, and that output is
        /// parsed as a GUID. Returns null when the business layer finds no record, otherwise a
        /// bound model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secPermissionModel GetByKey(string id, string includes, My.ContextRequest contextRequest, bool dec)
        {
            secPermissionModel model = null;          
            
            ControllerEventArgs<secPermissionModel> args = null;            
            // Used only when dec is false.
            string propertyId = id.Replace("-", "/");

            Boolean cancel = false;
            secPermissionModel item = null;
            if (args != null)
            {
                cancel = args.Cancel;
                item = args.Item;
            }
            
            if (!cancel && item == null)
            {
                Guid propertyValueDecrypt = Guid.Empty;
                if (dec)
                {
                    propertyValueDecrypt = new Guid(id);
                }
                else
                {
                    propertyValueDecrypt = new Guid(Utils.GetPropertyKey(propertyId, null));
                }

                model = new secPermissionModel();
                
                // A context is fetched only when the caller supplied none.
                if (contextRequest == null)                                    
                    contextRequest = GetContextRequest();                                    
                
                secPermission businessObject = secPermissionsBR.Instance.GetByKey(propertyValueDecrypt, this.GetUseMode(), contextRequest, includes);

                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
                model = item;

            // Marks the returned model as an existing record rather than a new one.
            model.IsNew = false;
            
            return model;
        }

        /// <summary>
        /// Forwards to the private overload with decript = false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secPermissionModel> GetContextModel(UIModelContextTypes formMode, secPermissionModel model)
        {                    
            return GetContextModel(formMode, model, false, null);
        }
        
        /// <summary>
        /// Fills a UIModel with this entity's fixed module, entity and controller names and
        /// attaches the property list. It then adjusts visibility for the form mode before
        /// SetDefaultProperties runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secPermissionModel> GetContextModel(UIModelContextTypes formMode, secPermissionModel model, bool decript, Guid? id)
        {
            UIModel<secPermissionModel> getContextModel = new UIModel<secPermissionModel>(true, "secPermissions"); 

            getContextModel.UseMode = GetUseMode();            
            getContextModel.Controller = this;
            getContextModel.OverrideApp = GetOverrideApp(null);
            getContextModel.ContextType = formMode;
            getContextModel.Id = "secPermission";
            getContextModel.ModuleKey = "SOLLAVOCoreSecurity";
            getContextModel.ModuleNamespace = "SOLLAVO.Core.Security";
            getContextModel.EntityKey = "secPermission";
            getContextModel.EntitySetName = "secPermissions";
            getContextModel.AreaAction = "SOLLAVOCoreSecurity"; 
            getContextModel.ControllerAction = "secPermissions";
            // GuidPermission is named as the key property, matching the Identifier entry in
            // GetProperties.
            getContextModel.PropertyKeyName = "GuidPermission"; 
            
            // GetProperties is called here with no specificProperties, so a first call lists every
            // property, and later calls get whatever the cache already holds.
            getContextModel.Properties = GetProperties(getContextModel, decript, id);
            // Grids default to ascending UpdatedDate order, oldest change first.
            getContextModel.SortBy = "UpdatedDate";
            getContextModel.SortDirection = UIModelSortDirection.Ascending;            

            switch (formMode)
            {                                
                // Edit unhides everything except Id and foreign keys. It then hides system fields
                // other than the identifier (here Bytes, CreatedDate and UpdatedDate) through
                // SetHide.
                case UIModelContextTypes.Edit:
                    getContextModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    
                        getContextModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Identifier).ToList().ForEach(p => getContextModel.SetHide(p.PropertyName));
                    break;
                // Details unhides everything except the identifier, foreign keys and Id, so
                // GuidPermission keeps its hidden setting.
                case UIModelContextTypes.Details:
                    getContextModel.Properties.Where(p => p.SystemProperty != SystemProperties.Identifier && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                // New mode keeps the visibility the definitions start with.
                case UIModelContextTypes.New:                    
                    break;
                // Grid explicitly shows only Name, UpdatedDate and GuidPermission. The null checks
                // matter when the cached list was built from a subset and lacks one of them.
                case UIModelContextTypes.Grid:    
                    if (getContextModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        getContextModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (getContextModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        getContextModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (getContextModel.Properties.Find(p => p.PropertyName == "GuidPermission") != null)
                    {
                         getContextModel.Properties.Find(p => p.PropertyName == "GuidPermission").IsHidden = false;
                    }
                    break;
                
                default:
                    break;
                
            }            
            
            // Runs after the mode-specific changes above, so it sees the visibility they chose.
            SetDefaultProperties(getContextModel);

            return getContextModel;
        }
    }
}
