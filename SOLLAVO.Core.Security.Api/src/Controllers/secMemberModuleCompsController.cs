/*
 * Handles create, read, update, delete and count requests for member-module-company records, and
 * describes their fields for generated screens. Write handlers turn incoming models into business
 * objects with GetBusinessObject and pass them to the singleton secMemberModuleCompsBR. Their
 * results go back through ResolveApiResponse for REST callers, and as plain text or JSON
 * otherwise. Reads bind business objects into new models. List reads go through GetByForShow,
 * which builds a list-mode UI model with GetContextModel and GetProperties and then applies
 * Showing. Property definitions are cached in _properties per controller instance, so the first
 * GetProperties call decides what every later call on that instance returns.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;

using SOLLAVO.Core.Security.Api.Models.secMemberModuleComps;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using SOLLAVO.Core.My;
using System.Data.SqlTypes;
using Newtonsoft.Json;

using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models;
using Cs = global::SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    #region Api
 
    /// <summary>
    /// Back-office endpoint for the records linking a company's membership to licensed modules,
    /// routed under the SOLLAVOCoreSecurity area. Every override is hidden from API explorer output,
    /// so these handlers do not show up as separate operations in generated API descriptions.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
        [Route("[area]/[controller]")]
        [ApiController]
        public class secMemberModuleCompsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secMemberModuleCompModel>
    {
        /// <summary>
        /// Cache of field definitions for this controller instance. It stays null until the first
        /// GetProperties call fills it, and from then on that same list is returned whatever
        /// arguments later calls pass.
        /// </summary>
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

        #region Protected Virtual Methods

        /// <summary>
        /// This hook and the four after it have empty bodies, so filter showing, export actions,
        /// downloading, showing and UI settings add nothing in this controller beyond what the base
        /// class does before or after calling them.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<secMemberModuleCompModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secMemberModuleComps.secMemberModuleCompModel>> e)
        {                    
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secMemberModuleComps.secMemberModuleCompModel>> e)
        {            
            
        }
        #endregion

        #region AuthorizationBase
        /// <summary>
        /// Adds no rule of its own: the result the base already placed in ValidResult is handed
        /// back unchanged, so this entity is authorized exactly as the base decides.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // A null ValidResult is passed through as null, so the nullable outcome from the base
            // is kept as it is.
            return e.ValidResult;
        }
        #endregion

        
        #region JsonResult 

        #region ApiCreate
        /// <summary>
        /// Creates one record and picks the response shape from data.ReturnType: null gives a
        /// success response with no payload, "key" gives only the new Id, and any other value gives
        /// the whole rebuilt model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secMemberModuleCompModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The business layer returns the stored entity, which is rebuilt into a model below so
            // that values filled in during creation reach the caller.
            var item = Cs.secMemberModuleCompsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // For example, ReturnType "key" returns only model.Id, ReturnType "full" falls into
            // the else branch and returns the full model, and no ReturnType skips building a model
            // at all.
            if(data.ReturnType != null)
            {
                var model = new secMemberModuleCompModel(item);  
                // The comparison is an exact, case-sensitive string match, so "Key" takes the
                // full-model branch.
                if(data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, model.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, model);
                }          
            }
            
            // Reached only when ReturnType is null. Success is reported without data even though
            // the record was created.
            return ResolveApiResponse("success", null, null, null);
        }        
        #endregion

        #region ApiCreateBulk
        /// <summary>
        /// Unlike create, this handler has no try block and no ReturnType handling. Exceptions from
        /// conversion or CreateBulk leave the method, and success always carries no payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secMemberModuleCompModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<secMemberModuleComp> items = new List<secMemberModuleComp>();
            // Every model is converted before anything is stored. For example, three models become
            // three business objects that are handed over together in one CreateBulk call.
            foreach(var model in data.Items)
            {
                items.Add(model.GetBusinessObject());
            }
            // One call for the whole list, so whether a partial failure keeps some rows depends on
            // the business layer.
            Cs.secMemberModuleCompsBR.Instance.CreateBulk(items, contextRequest );
            return ResolveApiResponse("success", null, null, null); 
        }        
        #endregion

        #region ApiGetByJson
        /// <summary>
        /// Only forwards to GetByJson, which holds the context fallback and the REST error
        /// handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Returns a paged, filtered, sorted list as JSON through GetByJsonBase. REST callers get
        /// failures as a JSON error object; for other callers exceptions propagate.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // A context is replaced as a whole by the controller's current one if it is null or
            // lacks either Company or User. For example, a context with a Company but no User is
            // discarded, Company included.
            if(contextRequest == null || contextRequest.Company == null || contextRequest.User == null )
            {
                contextRequest = GetContextRequest();
            }
            
            // For non-REST calls the base call has no try, so exceptions reach the MVC pipeline.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                
            }
            else
            {
                // Both branches make the same call; the only difference is that REST requests get
                // the catch below.
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {                    
                    // The error text is a generic message without exception details,
                    // sent inside a normal JSON result instead of an error status code.
                    return Json(new { status = "error", msgtype = "exception", message = "An error occurred while processing the request." }); 
                }
            }
        }
        #endregion

        #region ApiGetByCount
        /// <summary>
        /// Returns the number of records that match the filter. The filter string goes to GetCount
        /// unchanged, and the count is the response payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // This path has no context fallback, so a null contextRequest reaches the business
            // layer as it is.
            int count = Cs.secMemberModuleCompsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }
        #endregion

        #region ApiGetByKeyJson
        /// <summary>
        /// Looks up one record by key and always reports success. When nothing matches, GetByKey
        /// returns null and the payload is null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // dec is true here, so id must be a plain Guid string. A malformed id makes new Guid
            // throw a FormatException, which this method does not catch.
            secMemberModuleCompModel model  = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }
        #endregion       

        #region ApiDelete
        /// <summary>
        /// Deletes the given models in one business call. The response shape depends on
        /// IsRESTRequest: a REST status object, or "ok" and a JSON error string for other callers.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secMemberModuleCompModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Conversion runs before the try, so an exception from GetBusinessObject is not turned
            // into the error responses below.
            List<secMemberModuleComp> items = new List<secMemberModuleComp>();
            foreach (var model in models)
            {
                items.Add(model.GetBusinessObject());
            }
            // Only the Delete call and the building of the response are guarded.
            try
            {                
                // All items go to the business layer in one call, not one call per record.
                Cs.secMemberModuleCompsBR.Instance.Delete(items, contextRequest);
                
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null); 
                }
                else
                {
                    // Non-REST callers get the plain text "ok" on success and, in the catch block,
                    // a generic error message as JSON. The REST shape is used only when IsRESTRequest
                    // is set.
                    return Content("ok");
                }
                
            }
            catch (Exception)
            {
                // Exception details are dropped in both branches; callers see only the generic
                // message.
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {       
                    // Json is given a bare string, so non-REST callers receive a JSON string
                    // literal and no status field.
                    return Json("An error occurred while processing the request.");
                }
                
            }
        }
        #endregion

        #region ApiUpdate

        /// <summary>
        /// Updates each model one by one. The update mode depends on whether the request names
        /// specific properties, and success and failure are reported the same way as in
        /// ApiDeleteGen.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secMemberModuleCompModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // As with delete, conversion happens outside the try, so its exceptions are not caught
            // here.
            var items= new List<secMemberModuleComp>();
            foreach(var model in models)
            {
                items.Add(model.GetBusinessObject());
             }

            try
            {
                // Runs inside the try, so a context without CustomQuery or SpecificProperties
                // raises an exception that becomes the generic error response, not a crash.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach(var item in items)
                    {
                        // With at least one specific property, for example SpecificProperties =
                        // ["DiscountPercent"], every item goes through UpdateAgile instead of the
                        // full Update.
                        Cs.secMemberModuleCompsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach(var item in items)
                    {
                        // With an empty SpecificProperties list each item gets the full Update.
                        // Items are processed in order, so a failure part way through leaves
                        // earlier items already passed to Update.
                        Cs.secMemberModuleCompsBR.Instance.Update(item, contextRequest);
                    }
                }
                
                if(IsRESTRequest)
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
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {       
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        #endregion

        #region Authorization
        /// <summary>
        /// Returns its argument unchanged; nothing in this class reads the result.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        #endregion
        
        #endregion
        
        #region Private Methods

        private void Validations(secMemberModuleCompModel model)
        {
            
        }

        #region GetAll
        #region GetAll
        /// <summary>
        /// Returns every record, unfiltered and unpaged, as bound models sorted by Bytes in
        /// ascending order.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secMemberModuleCompModel> GetAll()
        {
            // An empty filter and a fresh ContextRequest that sets only CustomQuery are used, so
            // neither the caller's context nor its company or user is passed along.
            List<secMemberModuleComp> items = Cs.secMemberModuleCompsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Bytes", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
            List<secMemberModuleCompModel> fullItems = new List<secMemberModuleCompModel>();
            secMemberModuleCompModel model = null;
            // Each entity is bound into a new model, so the list keeps the order set by OrderBy
            // above.
            foreach(secMemberModuleComp temp in items)
            {
                model = new secMemberModuleCompModel();
                model.Bind(temp);
                fullItems.Add(model); 
            }
            return fullItems;
        }
        #endregion
        #endregion
        
        #region GetProperties
        
        /// <summary>
        /// Shorthand that treats the key as encrypted (decripted false) and passes no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the field metadata that drives generated forms and lists, one PropertyDefinition
        /// per field, filtered by specificProperties. The result is stored in _properties, so only
        /// the first call's filter counts.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool all = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                all = false;
            }
            List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
            // The whole build runs only while the cache is empty; otherwise the branch at the end
            // returns the stored list.
            if(_properties == null)
            {
                _properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
                var key = GetRouteDataOrQueryParam("id");
                if( key != null)
                {   
                    if(!decripted)
                    {
                        key = SOLLAVO.Core.Entities.Utils.GetPropertyKey(key.Replace("-", "/"), "GuidMemberModuleComp");
                    }
                    else
                    {
                        if(id.HasValue) key = id.Value.ToString();
                    }
                }
                // The same test is repeated before every field: a null or empty specificProperties
                // array means all fields. For example, ["Bytes","secCompany"] yields only those
                // two definitions, and names are matched exactly.
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("GuidMemberModuleComp"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Field definitions are appended in source order, and Order holds the display
                    // ranking. The key is required and hidden by default, and is marked as
                    // SystemProperties.Key, which GetContextModel checks.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 100,CustomProperties =  customProperties, PropertyName = "GuidMemberModuleComp", MaxLength = 0,  IsRequired = true, IsHidden = true , SystemProperty  = SOLLAVO.Core.Api.Models.SystemProperties.Key ,  IsDefaultProperty = false, SortBy = "GuidMemberModuleComp", TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("GuidCompanyUse"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // IsForeignKey keeps this field out of the fields that GetContextModel unhides
                    // in Create and Edit modes.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 101,IsForeignKey = true,CustomProperties =  customProperties, PropertyName = "GuidCompanyUse", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "GuidCompanyUse", TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("StartDate"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 102,CustomProperties =  customProperties, PropertyName = "StartDate", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "StartDate", TypeName = "DateTime",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("StartDateFree"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 103,CustomProperties =  customProperties, PropertyName = "StartDateFree", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "StartDateFree", TypeName = "DateTime",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("DiscountAmount"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 104,CustomProperties =  customProperties, PropertyName = "DiscountAmount", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "DiscountAmount", TypeName = "Decimal",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("DiscountPercent"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 105,CustomProperties =  customProperties, PropertyName = "DiscountPercent", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "DiscountPercent", TypeName = "Decimal",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // UpdatedDate has Order 125, so it ranks after the fields numbered 107 to 117
                    // even though it is appended earlier. It is the field the UI model sorts on by
                    // default.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 125,CustomProperties =  customProperties, PropertyName = "UpdatedDate", MaxLength = 0,  Nullable = true,      IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true , SystemProperty  = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate , TypeName = "DateTime",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 107,CustomProperties =  customProperties, PropertyName = "CreatedDate", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty  = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate , TypeName = "DateTime",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 108,CustomProperties =  customProperties, PropertyName = "UpdatedBy", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty  = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedBy , TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 109,CustomProperties =  customProperties, PropertyName = "CreatedBy", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty  = SOLLAVO.Core.Api.Models.SystemProperties.CreatedBy , TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("GuidMembershipModule"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 110,IsForeignKey = true,CustomProperties =  customProperties, PropertyName = "GuidMembershipModule", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "GuidMembershipModule", TypeName = "Guid",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Bytes is the default property and is marked AutoIncrement. GetAll sorts on
                    // it, and list mode unhides it.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 111,CustomProperties =  customProperties, PropertyName = "Bytes", MaxLength = 0,  Nullable = true,  IsDefaultProperty = true, SortBy = "Bytes", SystemProperty  = SOLLAVO.Core.Api.Models.SystemProperties.AutoIncrement , TypeName = "Int32",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});
                }
                
                all = specificProperties == null || specificProperties.Length == 0;
                // Single navigation to the membership module. Its lookup is filled by calling
                // GetFromModule with the "Request" parameter, showing Text and storing Value.
                // Sorting uses the related record's Name.
                if (all || specificProperties.Contains("secMembershipModule"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    
                    // These custom properties repeat the lookup settings of the definition below
                    // as name/value pairs.
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "UIGetAction", Value = "GetFromModule" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "UIDisplayText", Value = "Text" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "UIDisplayValue", Value = "Value" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "UIGetParams", Value = "Request" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secMemberModuleComps" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMembershipModule.GuidMembershipModule" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secMembershipModules" });
                    // NavigationPropertyType Gen together with the GetMethod values tells the UI
                    // how to load lookup choices for this field.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 112,ModuleKey="SOLLAVOCoreSecurity",BusinessObjectKey="secMembershipModule",BusinessObjectSet="secMembershipModules",PropertyNavigationKey="Value",PropertyNavigationText="Text",NavigationPropertyType=SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Gen,GetMethodName="GetFromModule",GetMethodParameters="Request",GetMethodDisplayText="Text",GetMethodDisplayValue="Value",CustomProperties =  customProperties, PropertyName = "secMembershipModule", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "secMembershipModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secMembershipModule",  IsNavigationProperty = true, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/secMembershipModules"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                // Collection navigation (IsNavigationPropertyMany true) to cover records. It has
                // no lookup method and sorts on the related GuidMemberModuleComp.
                if (all || specificProperties.Contains("secMemberModuleCompCovers"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secMemberModuleComp" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMemberModuleCompCovers.GuidMemModuleCompCover" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secMemberModuleCompCovers" });
                    // No PropertyNavigationKey or GetMethodName is set, so this definition carries
                    // no lookup configuration, unlike the single navigations.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 113,ModuleKey="SOLLAVOCoreSecurity",BusinessObjectKey="secMemberModuleCompCover",BusinessObjectSet="secMemberModuleCompCovers",CustomProperties =  customProperties, PropertyName = "secMemberModuleCompCovers", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "secMemberModuleCompCovers.GuidMemberModuleComp", TypeName = "SOLLAVOCoreSecurityModel.secMemberModuleCompCover",  IsNavigationProperty = true, IsNavigationPropertyMany = true , PathName = "SOLLAVOCoreSecurity/secMemberModuleCompCovers"});
                }
                all = specificProperties == null || specificProperties.Length == 0;
                // Single navigation to the company. Its lookup calls GetAll with no parameters,
                // shows Name and stores GuidCompany.
                if (all || specificProperties.Contains("secCompany"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secMemberModuleComps" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" }); 
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanies" });
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 114,ModuleKey="SOLLAVOCoreSecurity",BusinessObjectKey="secCompany",BusinessObjectSet="secCompanies",PropertyNavigationKey="GuidCompany",PropertyNavigationText="Name",NavigationPropertyType=SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Gen,GetMethodName="GetAll",GetMethodParameters="",GetMethodDisplayText="Name",GetMethodDisplayValue="GuidCompany",CustomProperties =  customProperties, PropertyName = "secCompany", MaxLength = 0,  Nullable = true,   IsDefaultProperty = false, SortBy = "secCompany.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany",  IsNavigationProperty = true, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/secCompanies"});
                }
                
                all = specificProperties == null || specificProperties.Length == 0;
                // TrialOption and AcceptAgreement are required fields of TypeName "Include", laid
                // out as form fields, and they have no SortBy.
                if (all || specificProperties.Contains("TrialOption"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FormLayout", Value = "field" });
                    // No SortBy is set here, unlike the stored columns above.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 115,CustomProperties =  customProperties, PropertyName = "TrialOption", MaxLength = 0,  IsRequired = true,  IsDefaultProperty = false, TypeName = "Include",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});                   
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("Credits"))
                {
                    // Credits is shown in currency style and is read-only through both the
                    // UIReadOnly custom property and IsReadOnly on the definition.
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "UIStyle", Value = "Currency" });
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "UIReadOnly", Value = "true" });
                    // MaxLength 255 is set here, while every other field above uses 0.
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 116,CustomProperties =  customProperties, PropertyName = "Credits", MaxLength = 255,  Nullable = true, IsReadOnly = true,  IsDefaultProperty = false, TypeName = "Decimal",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});                   
                }
                all = specificProperties == null || specificProperties.Length == 0;
                if (all || specificProperties.Contains("AcceptAgreement"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FormLayout", Value = "field" });
                    _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 117,CustomProperties =  customProperties, PropertyName = "AcceptAgreement", MaxLength = 0,  IsRequired = true,  IsDefaultProperty = false, TypeName = "Include",  IsNavigationProperty = false, IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/"});                   
                }
                
                
                // The newly built list is cached and returned, even when the filter matched no
                // names and the list is empty.
                return _properties;
                          
            }
            else
            {
                // Cached path: specificProperties, decripted and id are all ignored.
                return _properties;
            }   
        }   
        #endregion

        #region Showing

        /// <summary>
        /// Applies layout hooks and the caller's "all fields" request to a UI model, writing the
        /// result back through ref.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel> uiModel)
        {
            SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel>> eventArgs = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel>>
            {
                UIModel = uiModel,                
            };
            // The layout hook runs first, so the AllFields override below wins over any hiding the
            // hook does.
            OnVirtualLayoutSettings(this, eventArgs );
            // When the request's ApiWrapper asks for AllFields, every property becomes visible,
            // including the key and properties hidden by GetContextModel.
            if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (eventArgs != null)
            {
                // Writing back through ref means a handler that replaces UIModel on the event args
                // changes the model the caller receives.
                uiModel = eventArgs.UIModel;
            }
        }
        #endregion


        #region GetByForShowing
        /// <summary>
        /// Runs a list query and wraps the bound models in a list-mode UI model with Showing
        /// applied. GetBy reuses it, so plain list reads get the same shaping.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if(this.Request != null) if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter += this.Request.Query["q"].ToString();
            // Only a null context is replaced here, with one carrying just CurrentContext. Unlike
            // GetByJson, a context missing Company or User is kept.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // GetUseMode passes the controller's use mode to the business layer along with paging,
            // sorting and extra parameters.
            List<secMemberModuleComp> items = Cs.secMemberModuleCompsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secMemberModuleCompModel model = null;
            List<secMemberModuleCompModel> models = new List<secMemberModuleCompModel>();
            foreach (secMemberModuleComp item in items)
            {
                model = new secMemberModuleCompModel();
                model.Bind(item); 
                models.Add(model); 
            }
            // The model argument is null, so the UI model describes the list as a whole and not a
            // single record.
            var uiModel = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.List, (secMemberModuleCompModel)null);
            uiModel.Items = models;
            // Applied last, after Items is set, so hooks see the loaded records.
            Showing(ref uiModel);     
            return uiModel;
        }
        #endregion

        #region GetBy
        /// <summary>
        /// Returns only the items from GetByForShow; the UI model work is still done and then
        /// discarded.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secMemberModuleCompModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;                               
        }

        #endregion


        #region GetByKey

        #region GetByKey
        /// <summary>
        /// Overload without includes; related data is loaded only as GetByKey in the business layer
        /// does by default for a null includes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMemberModuleCompModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Overload without a context; the full overload falls back to GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMemberModuleCompModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Resolves one record by key and returns its bound model with IsNew false, or null when no
        /// entity is found. dec tells whether id is already a plain Guid string or an encoded key.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMemberModuleCompModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            secMemberModuleCompModel model = null;
            
            SOLLAVO.Core.Api.ControllerEventArgs<secMemberModuleCompModel> eventArgs = null;
            // Dashes in the id are turned back into slashes before the encoded form is resolved;
            // the dec branch ignores this value and uses id directly.
            string key = id.Replace("-", "/");
            bool cancel = false;
            secMemberModuleCompModel modelTemp = null;
            if(eventArgs != null)
            {
                cancel = eventArgs.Cancel;  
                modelTemp = eventArgs.Item;
            }
            if (!cancel && modelTemp == null)
            {
                Guid guid = Guid.Empty;
                // With dec true, id goes straight to the Guid constructor, so an ill-formed id
                // throws a FormatException.
                if(dec)
                {
                    guid = new Guid(id);
                }
                else
                {
                    // With dec false, GetPropertyKey turns the encoded key into a string that must
                    // parse as a Guid, or the constructor throws.
                    guid = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(key, null));
                }
                model = new secMemberModuleCompModel();
                if(contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes is passed through, so callers choose which related data comes back with
                // the entity.
                secMemberModuleComp item = Cs.secMemberModuleCompsBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                // A missing entity returns null right away, so the IsNew flag below is set only on
                // models that were found.
                if (item != null)model.Bind(item); else return null;
            }
            else
            {
                model = modelTemp; 
            }
            // Marks the model as an existing record, which tells it apart from the new models
            // built for creation.
            model.IsNew = false;
            
            return model;
        }
        #endregion

        #endregion

            
        #region GetContextModel

        /// <summary>
        /// Shorthand using encrypted-key mode and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secMemberModuleCompModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds the UI model for one screen mode: it sets fixed module and entity names, loads
        /// property definitions, sets the default sort, then changes visibility per mode before
        /// SetDefaultProperties runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secMemberModuleCompModel model, bool decript, Guid? id)
        {
             // The boolean argument and the set name "secMemberModuleComps" go to the UIModel
             // constructor.
             var uiModel = new SOLLAVO.Core.Api.Models.UIModel<secMemberModuleCompModel>(true, "secMemberModuleComps");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            // OverrideApp comes from GetOverrideApp with a null argument.
            uiModel.OverrideApp = GetOverrideApp(null); 
            uiModel.ContextType = formMode; 
            uiModel.Id = "secMemberModuleComp"; 
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";   
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";  
            uiModel.EntityKey = "secMemberModuleComp";   
            uiModel.EntitySetName = "secMemberModuleComps";  
            uiModel.AreaAction = "SOLLAVOCoreSecurity";  
            uiModel.ControllerAction = "secMemberModuleComps";  
            // The header view name is derived from Id, which gives "HeadersecMemberModuleComp".
            uiModel.HeaderPartialView = "Header" + uiModel.Id;
            uiModel.PropertyKeyName ="GuidMemberModuleComp";
            // This is the first call on a new controller instance that fills _properties, so
            // decript and id count only here.
            uiModel.Properties = GetProperties(uiModel, decript, id );
            // The default sort is newest update first, unlike GetAll, which sorts by Bytes
            // ascending.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Descending;
            // Table, Find and None leave visibility as GetProperties set it.
            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.Create:
// Create mode first unhides every non-foreign-key property not named "Id". This includes the key
// GuidMemberModuleComp, which GetProperties marked hidden.
uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // The system fields UpdatedDate, CreatedDate, UpdatedBy, CreatedBy and Bytes
                    // are then hidden again through SetHide. The Key is excluded, so the key stays
                    // visible.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Edit:
                    // Edit mode unhides the same set as Create but skips the key, so the key keeps
                    // the hidden flag from GetProperties; system fields such as CreatedDate become
                    // visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);                    
                    if (model != null)
                    {
                        
                    }
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Table:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Find:
                    
                    break;
                // List mode unhides only three columns, and each is checked for presence first
                // because specificProperties may have left it out of the list.
                case SOLLAVO.Core.Api.UIModelContextTypes.List:
                    // UpdatedDate is unhidden as the default sort column.
                    if(uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if(uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }
                    
                    // The key column is also shown in lists, although it is hidden by default.
                    if(uiModel.Properties.Find(p => p.PropertyName == "GuidMemberModuleComp") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidMemberModuleComp").IsHidden = false;
                    }
                    
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.None:
                    break;
            }

            // Runs after the mode-specific visibility changes, so whatever it sets is applied on
            // top of them.
            SetDefaultProperties(uiModel);            
            return uiModel;
        }

        #endregion
        #endregion
    }
        #endregion
}
