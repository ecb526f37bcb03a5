/*
 * Serves audit records of the security module through an ASP.NET Core controller, turning API
 * wrappers and query parameters into calls on the secAuditsBR business singleton and wrapping the
 * results in ResolveApiResponse, Content or Json results. Create, bulk create, update and delete
 * convert each secAuditModel into a secAudit before handing it to the business layer. Queries go
 * through GetByForShow, which binds each result into a model and attaches the list to a Browse UI
 * model. GetContextModel describes a screen by asking GetProperties for field definitions, which
 * are built once per controller instance and then reused, and it adjusts their hidden flags per
 * form mode before SetDefaultProperties runs. GetByKey accepts either plain Guid text or an
 * encoded key whose slashes travel as dashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

using System.Web;


using SOLLAVO.Core.My;
using SOLLAVO.Core.Web;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secAudits;

using System.Security.Cryptography.X509Certificates;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Security.Api;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Attribute routing joins the area and controller names, so requests reach this controller
    /// under SOLLAVOCoreSecurity/secAudits. ApiController turns on the framework's API conventions,
    /// such as attribute routing being required and automatic responses to invalid model state. The
    /// generic base class is closed over secAuditModel, so every override below receives and
    /// returns that model type.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
	  [Route("[area]/[controller]")]
	  [ApiController]
    public class secAuditsController : ControllerBase<secAuditModel>
    {
        public secAuditsController() { }

        #region Helpers
        ControllerEventArgs<secAuditModel> e = null;
        /// <summary>
        /// Cache of field definitions. It stays null until GetProperties first builds it and is
        /// assigned nowhere else, so one list serves every later call made on the same controller
        /// instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secAuditModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secAuditModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secAuditModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secAuditModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secAuditModel>> e)
        {
        }

        /// <summary>
        /// This override adds no rule of its own. It returns whatever ValidResult the event
        /// arguments already carry, so it neither grants nor denies anything beyond that value.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }        
        #endregion        

        #region Base

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secAuditModel> data, ContextRequest contextRequest)
        {
            // The response carries only the key when ReturnType is "key", the full model for any
            // other non-null value, and no payload when ReturnType is null.
            var bo = secAuditsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                // The model is built from the object that Create returned, not from the request
                // item, so the key or model in the response reflects what the business layer
                // produced.
                var res = new secAuditModel(bo);

                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, res.Id);
                else
                    return ResolveApiResponse("success", null, null, res);
            }
            else
                return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secAuditModel> data, ContextRequest contextRequest)
        {
            var objects = new List<secAudit>();
            // Every item is converted before the bulk create runs, so a conversion failure happens
            // before anything is saved.
            foreach (var m in data.Items)
            {
                objects.Add(m.GetBusinessObject());
            }

            // CreateBulk receives the whole converted list in one call. Unlike the update and
            // delete paths, no try/catch surrounds it, so an exception from it propagates to the
            // caller. A null Items list makes the foreach above throw before this call.
            secAuditsBR.Instance.CreateBulk(objects, contextRequest);

            // Bulk create never returns the created items, whatever ReturnType holds.
            return ResolveApiResponse("success", null, null, null);
        }
        

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string  orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Every argument passes through unchanged. Context completion and REST error handling
            // happen in GetByJson.
            return GetByJson(filter, pageSize,  page,  orderBy,  orderDir, contextRequest, extraParams);
        }

        #region GetByJson

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string  orderDir, ContextRequest contextRequest, params object[] extraParams)
		    {
            // An incomplete context, one missing its company or user, is replaced as a whole with
            // the request's own context.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Outside REST requests, GetByJsonBase runs with no try/catch, so its exceptions reach
            // the caller unchanged.
            if (!IsRESTRequest)
            {
            	return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else // REST Request
            {
				        // For REST calls, a failure is returned as a JSON error object carrying
				        // a generic error message instead of being allowed to propagate.
				        try
				        {
					        return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				        }
				        catch(Exception)
				        {
					        return Json(new { result = "error", type = "exception", exception = "An error occurred while processing the request." });
				        }
            }
    	    }    

        #endregion

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
        // Unlike GetByJson, this path does not complete the context first, so the business layer
        // receives contextRequest exactly as given, along with the unchanged filter.
        var count = secAuditsBR.Instance.GetCount(filter, contextRequest);
        // The count is sent as the payload of a success response.
        return ResolveApiResponse("success", null, null, count);
    	  }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing true for dec means this endpoint expects plain Guid text, not the encoded
            // key form. A key with no record still produces a success response.
            var res = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, res);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secAuditModel> models, ContextRequest contextRequest)
        {
            // All models are converted up front, and the whole list is deleted in one call.
            var objects = new List<secAudit>();
            // Conversion runs before the try block, so a failure while building a business object
            // escapes as an exception instead of becoming the error response built below.
            foreach (var m in models)
            {
                objects.Add(m.GetBusinessObject());
            }

            try
            {
                // deleting businessobject and all his components
                secAuditsBR.Instance.Delete(objects, contextRequest);

                // REST callers get the standard wrapped response, and other callers get the plain
                // text ok.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                return Content("ok");
            }
            catch (Exception)
            {
                // Failures carry the same generic message either way: wrapped for REST callers and
                // as a JSON string otherwise. The exception's own details are dropped.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secAuditModel> models, ContextRequest contextRequest)
        {
            var objects = new List<secAudit>();
            // As in delete, conversion happens outside the try, so only failures of the update
            // calls themselves are turned into the error response.
            foreach (var m in models)
            {
                objects.Add(m.GetBusinessObject());
            }

            try
            {
                // When the query names specific properties, each object gets a partial
                // UpdateAgile; otherwise each gets a full Update. Updates run one by one, so if
                // one throws, the objects already processed stay updated and an error response is
                // returned.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // A null contextRequest or CustomQuery makes the condition above throw inside
                    // the try, so the caller gets the generic error response rather than an
                    // exception.
                    foreach (var e in objects)
                    {
                        secAuditsBR.Instance.UpdateAgile(e, contextRequest);
                    }
                }
                else
                {
                    foreach (var e in objects)
                    {
                        secAuditsBR.Instance.Update(e, contextRequest);
                    }
                }

                // This point is reached only after every object in the list has been updated
                // without an exception.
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

        private void Validations(secAuditModel model)
        {
        }

        /// <summary>
        /// Declared with new, so it hides any base member with the same signature instead of
        /// overriding it, and a call through a base-class reference does not reach this version. It
        /// hands the context back unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public new object Authorization(object context)
        {
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secAuditModel> GetAll()
        {
            // GetAll uses a fresh, empty context and an empty filter, sorted by actionkey in
            // ascending order.
            var res = secAuditsBR.Instance.GetBy("", new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    OrderBy = "actionkey",
                    SortDirection = SortDirection.Asc
                }
            }
            );

            // Each business object is bound into a new model in the order the business layer
            // returned, so the list keeps the actionkey sort. An empty result gives an empty list,
            // not null.
            var items = new List<secAuditModel>();
            secAuditModel model = null;

            foreach (var e in res)
            {
                model = new secAuditModel();
                model.Bind(e);
                items.Add(model);
            }

            return items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Delegates to the full overload with decripted false and no id, keeping the caller's
            // property names.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // For example, passing actionkey and AuditId makes allProperties false, so only those
            // two blocks add definitions and the list holds Order 100 and 109. Names are matched
            // with ordinary case-sensitive string equality, so actionKey would match nothing.
            bool allProperties = true;
            // A null or empty specificProperties array means every field is described; otherwise
            // only the named fields are added.
            if (specificProperties != null && specificProperties.Length > 0)
                allProperties = false;

            var customProps = new List<CustomProperty>();
            // The definitions are built once per controller instance and cached in _properties. A
            // later call gets the cached list even if it passes a different specificProperties set
            // or id, so the first call decides which fields exist.
            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();
                string paramValue = GetRouteDataOrQueryParam("id");
                if (paramValue != null)
                {
                    // The route or query id is decoded unless the caller says it is already
                    // decrypted, in which case the explicit id argument replaces it when one is
                    // given.
                    if (!decripted)
                        paramValue = SOLLAVO.Core.Entities.Utils.GetPropertyKey(paramValue.Replace("-", "/"), "AuditId");
                    else
                        if(id.HasValue)
                            paramValue = id.Value.ToString();
                }
                
                bool includeProperty = true;
                bool isVitual = false;

                // Edit, Create and CustomProperty screens are flagged as virtual contexts; the
                // other context types keep isVitual false.
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.CustomProperty)
                    isVitual = true;

                // Todos los campos de la tabla(entity)		
				
				#region actionkey
				
				includeProperty = allProperties;
                // Each block below adds one field when all fields are wanted or when its name was
                // requested. Order sets the display sequence, and SortBy is the expression used to
                // sort by the field.
                if (includeProperty || specificProperties.Contains("actionkey"))
                {
                    // Each block gives its definition a fresh CustomProperties list, so no two
                    // definitions share a list. When allProperties is true, the || short-circuits
                    // before Contains, so a null specificProperties array is never searched.
                    customProps = new List<CustomProperty>();
                    // actionkey is the only definition in this list with IsDefaultProperty set to
                    // true.
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 100,
                      
                        CustomProperties = customProps,
                        PropertyName = "actionkey",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "actionkey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region RevisionStamp
				
				includeProperty = allProperties;
                // RevisionStamp is typed DateTime. Its MaxLength 0 is the value every non-string
                // field here uses, and four string fields use it too.
                if (includeProperty || specificProperties.Contains("RevisionStamp"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 101,
                      
                        CustomProperties = customProps,
                        PropertyName = "RevisionStamp",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "RevisionStamp",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region ExtraInfo
				
				includeProperty = allProperties;
                // String fields carry a length limit in MaxLength. ExtraInfo's limit is 300, and
                // ExtraSystemInfo's below is 500.
                if (includeProperty || specificProperties.Contains("ExtraInfo"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 102,
                      
                        CustomProperties = customProps,
                        PropertyName = "ExtraInfo",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ExtraInfo",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region ExtraSystemInfo
				
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("ExtraSystemInfo"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 103,
                      
                        CustomProperties = customProps,
                        PropertyName = "ExtraSystemInfo",
                        MaxLength = 500,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ExtraSystemInfo",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region TableName
				
				includeProperty = allProperties;
                // TableName carries a MaxLength of 50, the same as actionkey.
                if (includeProperty || specificProperties.Contains("TableName"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 104,
                      
                        CustomProperties = customProps,
                        PropertyName = "TableName",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TableName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region Actions
				
				includeProperty = allProperties;
                // Actions is a string field whose MaxLength of 1 is the smallest positive limit in
                // this list.
                if (includeProperty || specificProperties.Contains("Actions"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 105,
                      
                        CustomProperties = customProps,
                        PropertyName = "Actions",
                        MaxLength = 1,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Actions",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region ChangedColumns
				
				includeProperty = allProperties;
                // ChangedColumns has the largest limit in this list, 1000.
                if (includeProperty || specificProperties.Contains("ChangedColumns"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 106,
                      
                        CustomProperties = customProps,
                        PropertyName = "ChangedColumns",
                        MaxLength = 1000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ChangedColumns",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region OldData
				
				includeProperty = allProperties;
                // OldData and NewData below are strings with MaxLength 0, the value the non-string
                // fields use. Most other string fields set a positive limit instead.
                if (includeProperty || specificProperties.Contains("OldData"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 107,
                      
                        CustomProperties = customProps,
                        PropertyName = "OldData",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "OldData",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region NewData
				
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("NewData"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 108,
                      
                        CustomProperties = customProps,
                        PropertyName = "NewData",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "NewData",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region AuditId
				
				includeProperty = allProperties;
                // AuditId is the key field. It is required, hidden by default and tagged
                // SystemProperties.Id, and unlike the other fields it sets no Nullable value.
                // GetContextModel relies on that Id tag to leave it out of the Create hiding and
                // the Edit unhiding, and Browse unhides it by name.
                if (includeProperty || specificProperties.Contains("AuditId"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 109,
                     
                    CustomProperties= customProps,
                    PropertyName = "AuditId",
                    MaxLength = 0,
                    IsRequired = true,
                    IsHidden = true, 
                    SystemProperty = SystemProperties.Id,
                    IsDefaultProperty = false,
                        SortBy = "AuditId",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });                    
                }
				
				#endregion

				
				#region BusinessObjectKey
				
				includeProperty = allProperties;
                // BusinessObjectKey carries a MaxLength of 255. The secBusinessObject navigation
                // below keys on GuidBusinessObject, not on this field.
                if (includeProperty || specificProperties.Contains("BusinessObjectKey"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 110,
                      
                        CustomProperties = customProps,
                        PropertyName = "BusinessObjectKey",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "BusinessObjectKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region GuidBusinessObject
				
				includeProperty = allProperties;
                // GuidBusinessObject is the only definition with IsForeignKey set. That flag keeps
                // it out of the unhiding that GetContextModel does for Create and Edit, and the
                // secBusinessObject navigation names it as its stored value.
                if (includeProperty || specificProperties.Contains("GuidBusinessObject"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 111,
                      IsForeignKey=true,
                        CustomProperties = customProps,
                        PropertyName = "GuidBusinessObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidBusinessObject",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region GuidUser
				
				includeProperty = allProperties;
                // GuidUser is a nullable Guid with no foreign-key flag and no navigation entry, so
                // the Create and Edit unhiding in GetContextModel does include it.
                if (includeProperty || specificProperties.Contains("GuidUser"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 112,
                      
                        CustomProperties = customProps,
                        PropertyName = "GuidUser",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidUser",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region Format
				
				includeProperty = allProperties;
                // Format is a nullable Int32 and, like the other numeric and date fields, sets
                // MaxLength 0.
                if (includeProperty || specificProperties.Contains("Format"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 113,
                      
                        CustomProperties = customProps,
                        PropertyName = "Format",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Format",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region Bytes
				
				includeProperty = allProperties;
                // Bytes is tagged SystemProperties.Length, so on Create GetContextModel hides it
                // through SetHide together with the two timestamp fields.
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 114,
                      
                        CustomProperties = customProps,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.Length,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region CreatedDate
				
				includeProperty = allProperties;
                // CreatedDate is tagged SystemProperties.CreatedTimestamp. Like Bytes, it is
                // hidden on Create and unhidden on Edit.
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProps = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 115,
                      
                        CustomProperties = customProps,
                        PropertyName = "CreatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate", 
                        SystemProperty = SystemProperties.CreatedTimestamp,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region UpdatedDate
				
				includeProperty = allProperties;
                // UpdatedDate is the only field flagged IsUpdatedDate. It is also the default sort
                // column that GetContextModel sets, in descending order.
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProps = new List<CustomProperty>();
                    // UpdatedDate uses Order 139, out of step with the 100 to 121 range of its
                    // neighbours, so it sorts after every other field.
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 139,
                      
                        CustomProperties = customProps,
                        PropertyName = "UpdatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.UpdatedTimestamp,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region secBusinessObject
				
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secBusinessObject"))
                {
                    // The navigation entry points the generic screens at the secBusinessObjects
                    // set. Choices are loaded through GetAll, shown by Name and stored through
                    // GuidBusinessObject.
                    customProps = new List<CustomProperty>();                    			customProps.Add(new CustomProperty() { Name = "Fk", Value = "secAudits" });
        			customProps.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
        			customProps.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
        		  
                    // SortBy names a path through the navigation, secBusinessObject.Name, so
                    // sorting on this column orders audits by the related business object's name
                    // and not by a column of the audit itself.
                    properties.Add(new PropertyDefinition()
                    {
					  Order  = 117,
					  ModuleKey="SOLLAVOCoreSecurity",
					  BusinessObjectKey="secBusinessObject",
					  BusinessObjectSet="secBusinessObjects",
					  PropertyNavigationKey="GuidBusinessObject",
					  PropertyNavigationText="Name",
					  NavigationPropertyType=NavigationPropertyTypes.CompleteObject,							
                      CustomProperties = customProps,
                      GetMethodName="GetAll",
                      GetMethodParameters="",
                      GetMethodDisplayText="Name",
                      GetMethodDisplayValue="GuidBusinessObject",
                        PropertyName = "secBusinessObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secBusinessObject.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secBusinessObjects"
                    });
                    
                }
				
				#endregion

				
				#region secCompany
				
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secCompany"))
                {
                    // This entry has the same shape as the secBusinessObject one but points at the
                    // secCompanies set. Choices are shown by Name and identified by GuidCompany,
                    // and sorting follows secCompany.Name.
                    customProps = new List<CustomProperty>();                    			customProps.Add(new CustomProperty() { Name = "Fk", Value = "secAudits" });
        			customProps.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
        			customProps.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });
        		  
                    properties.Add(new PropertyDefinition()
                    {
					  Order  = 118,
					  ModuleKey="SOLLAVOCoreSecurity",
					  BusinessObjectKey="secCompany",
					  BusinessObjectSet="secCompanies",
					  PropertyNavigationKey="GuidCompany",
					  PropertyNavigationText="Name",
					  NavigationPropertyType=NavigationPropertyTypes.CompleteObject,							
                      CustomProperties = customProps,
                      GetMethodName="GetAll",
                      GetMethodParameters="",
                      GetMethodDisplayText="Name",
                      GetMethodDisplayValue="GuidCompany",
                        PropertyName = "secCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompany.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secCompanies"
                    });
                    
                }
				
				#endregion

				
				#region secAuditProperties
				
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secAuditProperties"))
                {
                    // This is a one-to-many navigation (IsNavigationPropertyMany), so it lists
                    // child audit property rows instead of choosing a single related record.
                    customProps = new List<CustomProperty>();                    			customProps.Add(new CustomProperty() { Name = "Fk", Value = "secAudit" });
        			customProps.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secAuditProperties.GuidProperty" });
        			customProps.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secAuditProperties" });
        		  
                    // Unlike the two single-object navigations, this entry sets no GetMethod
                    // values and no NavigationPropertyType, and its Fk value is the singular
                    // secAudit. Its sort follows the child's PropertyName.
                    properties.Add(new PropertyDefinition()
                    {
					  Order  = 119,
					  ModuleKey="SOLLAVOCoreSecurity",
					  BusinessObjectKey="secAuditProperty",
					  BusinessObjectSet="secAuditProperties",			
                      CustomProperties = customProps,
                        PropertyName = "secAuditProperties",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secAuditProperties.PropertyName",
                        TypeName = "SOLLAVOCoreSecurityModel.secAuditProperty",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secAuditProperties"
                    });
                    
                }
				
				#endregion

				
				#region UserDef
				
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UserDef"))
                {
                    customProps = new List<CustomProperty>();
                    			// UserDef is filled from the record's creator, as marked by the
                    			// UserDefinition custom property set to CreatedBy.
                    			customProps.Add(new CustomProperty() { Name = "UserDefinition", Value = "CreatedBy" });
        		  
                    // UserDef sets no SortBy, the only definition in this list without one.
                    properties.Add(new PropertyDefinition()
                    {
				      Order  = 120,		      
                      CustomProperties = customProps,
                        PropertyName = "UserDef",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				
				#region BusinessObjectName
				
				includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("BusinessObjectName"))
                {
                    customProps = new List<CustomProperty>();
                    			// BusinessObjectName is marked as a computed LINQ value, and the
                    			// Edit form hides it.
                    			customProps.Add(new CustomProperty() { Name = "ComputedLinq", Value = "true" });
        		  
                    properties.Add(new PropertyDefinition()
                    {
                        Order  = 121,
                        
                        CustomProperties = customProps,
                        PropertyName = "BusinessObjectName",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "BusinessObjectName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                    
                }
				
				#endregion

				// The list is cached only after every block has run. If a step before this throws,
				// _properties stays null and the next call rebuilds from the start.
				_properties = properties;                
                return _properties;
            }
            else
            {
                // This returns the same list object as the first call, so every caller on this
                // controller shares, and can change, one set of PropertyDefinition objects.
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secAuditModel> uiModel)
    		{            
            // The event arguments wrap the caller's UI model, so the layout hook can adjust it or
            // swap in another one.
            var e = new MyEventArgs<UIModel<secAuditModel>>()
            {
                UIModel = uiModel
            };
            // OnVirtualLayoutSettings gets a chance to adjust the UI model before the all-fields
            // override is applied.
            OnVirtualLayoutSettings(this, e);

            // ContextRequest here is the controller's own property, not a parameter. Each link in
            // the chain is checked, so a missing context or wrapper simply skips the override.
            if (ContextRequest != null && 
                ContextRequest.ApiWrapper != null && 
                ContextRequest.ApiWrapper.AllFields)
            {
                // When the API wrapper asks for all fields, every property is unhidden regardless
                // of the context rules.
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // The UI model held by the event arguments after the hook is written back through the
            // ref parameter, so GetByForShow sees any replacement.
            if (e != null)
                uiModel = e.UIModel;
        	}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secAuditModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string  orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            List<secAuditModel> models = new List<secAuditModel>();

            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, a filter abc and a q value def combine into abcdef before the query
            // runs.
            if (Request != null && !string.IsNullOrEmpty(Request.Query["q"].ToString()))
                filter += Request.Query["q"].ToString();

            // Without a context, one is built from the current ambient context so the query still
            // has a user and company to run under.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // The combined filter goes to the business layer.
            var res = SOLLAVO.Core.Security.BR.secAuditsBR.Instance.GetBy(
                filter,
                pageSize,
                page,
                orderBy,
                orderDir, GetUseMode(),                
                contextRequest, extraParams);

            secAuditModel model = null;

            // Each result is bound into a fresh model. An empty result leaves Items as an empty
            // list rather than null.
            foreach (var item in res)
            {
                model = new secAuditModel();
                model.Bind(item);
                models.Add(model);
            }

            // The Browse context model supplies the field definitions and their visibility. The
            // loaded items are then attached, and Showing applies the layout hook and the
            // all-fields override.
            UIModel<secAuditModel> uiModel = GetContextModel(UIModelContextTypes.Browse, null);
            uiModel.Items = models;
            
            Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secAuditModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string  orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // This goes through the full UI-model path and then keeps only the items, so the hooks
            // in Showing still run even though their layout settings are dropped.
            UIModel<secAuditModel> res = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return res.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secAuditModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {            
            // Delegates with no includes, so only the base record is requested.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secAuditModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, so the full overload falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secAuditModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secAuditModel model = null;
            ControllerEventArgs<secAuditModel> e = null;
            // The key arrives with "/" written as "-" so it can travel in a URL path; the dash is
            // turned back into a slash before the encoded key is parsed.
            string value = id.Replace("-", "/");
            bool cancel = false;
            secAuditModel modl = null;
            if (e != null)
            {
                cancel = e.Cancel;
                modl = e.Item;
            }
            if (!cancel && modl == null)
            {
                // With dec true, the untouched id is parsed, so a Guid's own dashes survive. Only
                // the encoded path uses the value with dashes turned into slashes.
                Guid _v = Guid.Empty;
                // When dec is true the id must already be a plain Guid string; anything else makes
                // the Guid constructor throw a FormatException, which is not caught here.
                if (dec)
                {
                    _v = new Guid(id);
                }
                else
                {
                    // When dec is false the id is an encoded property key; GetPropertyKey extracts
                    // the Guid text, and the Guid constructor throws if that text is not a valid
                    // Guid.
                    _v = new Guid(Entities.Utils.GetPropertyKey(value, null));
                }

                model = new secAuditModel();
                // The context is filled in only after the key has parsed, so an invalid key fails
                // before any context is fetched.
                if (contextRequest == null)
                    contextRequest = GetContextRequest();
                // GetUseMode and the includes string go straight to the business layer. Includes
                // is null on the path that starts at ApiGetByKeyJson.
                var bo = secAuditsBR.Instance.GetByKey(_v, GetUseMode(), contextRequest,includes);
                // A key with no matching record yields null rather than an empty model, so callers
                // such as ApiGetByKeyJson pass null on as the response payload.
                if (bo != null)
                    model.Bind(bo);
                else
                    return null;
            }
            else
            {
                model = modl;
            }
            // Models loaded by key are marked as existing, so later saves treat them as updates
            // rather than inserts.
            model.IsNew = false;

            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secAuditModel> GetContextModel(UIModelContextTypes formMode, secAuditModel model)
        {
            // Delegates with decript false and no id.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secAuditModel> GetContextModel(UIModelContextTypes formMode, secAuditModel model, bool decript, Guid? id)
        {
            UIModel<secAuditModel> uiModel = new UIModel<secAuditModel>(true, "secAudits");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secAudit";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secAudit";
            uiModel.EntitySetName = "secAudits";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secAudits";
            // PropertyKeyName names AuditId, the definition tagged SystemProperties.Id.
            uiModel.PropertyKeyName = "AuditId";

            // Because these definitions come from the per-instance cache, the IsHidden changes
            // below alter the same objects that later calls on this controller receive. A flag set
            // for one mode stays set until another mode changes it.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            // Lists default to the newest changes first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                // No definition is named Id, so the first step here unhides every field except
                // GuidBusinessObject, the single foreign key, and that includes AuditId.
                case UIModelContextTypes.Create:
                    // On Create every non key field is shown, then every system-managed field
                    // other than Id is hidden again. Timestamps and length are filled by the
                    // system and not typed by the user.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // With the full list, this step hides Bytes, CreatedDate and UpdatedDate,
                    // which are tagged Length, CreatedTimestamp and UpdatedTimestamp. AuditId's Id
                    // tag keeps it out.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Edit:
                    // AuditId is excluded by its Id tag and GuidBusinessObject by its foreign-key
                    // flag, so both keep whatever hidden flag they already had, while Bytes and
                    // the timestamps become visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    // Find returns null when BusinessObjectName is absent, for example when the
                    // cached definitions were built for a narrower property set. This line then
                    // throws a NullReferenceException.
                    uiModel.Properties.Find(p => p.PropertyName == "BusinessObjectName").IsHidden = true;

                    if (model != null)
                    {
                    }
                    break;

                case UIModelContextTypes.ShowedProperties:

                    break;

                case UIModelContextTypes.CustomProperty:

                    break;

                case UIModelContextTypes.Browse:

                    // Browse lists show only the action key, the update time and the id by
                    // default. Each is checked for null first because the property set may have
                    // been narrowed.
                    if (uiModel.Properties.Find(p => p.PropertyName == "actionkey") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "actionkey").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "AuditId") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "AuditId").IsHidden = false;
                    }

                    break;

                case UIModelContextTypes.Default:

                    break;
            }

            // SetDefaultProperties runs after the per-mode visibility changes, so it sees the
            // final hidden flags.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
        #endregion

    }
}
