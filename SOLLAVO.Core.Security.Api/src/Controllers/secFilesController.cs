/*
 * Serves file records over an API: it turns incoming secFileModel objects into secFile business
 * objects, hands them to the secFilesBR singleton for create, bulk create, update, delete, count
 * and lookup, and wraps each outcome with ResolveApiResponse, or with plain text or JSON for
 * non-REST calls. Read paths go the other way: business objects are bound into models and placed
 * in a UIModel. The UIModel gets its field list from GetProperties, which builds a fixed set of
 * PropertyDefinitions on the first call and caches it in _properties for the rest of the
 * controller instance. GetContextModel then shows or hides those definitions according to the form
 * mode before SetDefaultProperties runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;

using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secFiles;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The area and controller tokens give this controller the route
    /// "SOLLAVOCoreSecurity/secFiles", because ASP.NET Core drops the "Controller" suffix from the
    /// class name.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secFilesController : ControllerBase<secFileModel>
    {
        /// <summary>
        /// Filled on the first GetProperties call and returned unchanged after that, so later calls
        /// ignore their specificProperties, decripted and id arguments. The same list object is
        /// reused, so IsHidden changes made by GetContextModel or Showing stay on these definitions
        /// for the rest of this instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        //Validation and auth events overriding
        #region  Overriding

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFiles.secFileModel>> e)
        {         
        }

        /// <summary>
        /// Like the other empty overrides here, this does not call the base implementation, so the
        /// event does nothing in this controller. IgnoreApi keeps these members out of the API
        /// explorer listing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFiles.secFileModel>> e)
        {   
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secFiles.secFileModel>> e)
        {        
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFiles.secFileModel>> e)
        {            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFiles.secFileModel>> e)
        {
        }        

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Passes back the result already carried by the event arguments, so this controller
            // adds no authorization check of its own.
            return e.ValidResult;
        }

        #endregion

        //Help methods
        #region  CRUD actions core 

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secFileModel> data, ContextRequest contextRequest)
        {
            // The model is converted to a business object before the create call, and r is the
            // object that Create returns. The response is built from r, not from the request data.
            var r = secFilesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            
            // With a null ReturnType the response carries no payload. With "key" it carries only
            // the new Id. Any other non-null value returns the whole model bound from r.
            if(data.ReturnType != null){
                var model = new secFileModel(r);

                if(data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }

            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secFileModel> data, ContextRequest contextRequest)
        {
            // Every item is converted before the single CreateBulk call, so an item that fails to
            // convert stops the batch before anything is sent. A null Items list throws in the
            // foreach.
            var r = new List<secFile>();

            foreach(var item in data.Items){
                r.Add(item.GetBusinessObject());
            }

            secFilesBR.Instance.CreateBulk(r, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A pass-through, so REST and non-REST paged queries share the context and error
            // handling in GetByJson.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the context is null or lacks either Company or User, the whole context is
            // replaced with one from the current request, not just the missing part.
            if(contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // For non-REST calls, exceptions propagate to the caller. Only REST calls turn them
            // into a JSON error with a generic message.
            if(!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            
            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {                
                // The exception is discarded, and the caller gets a status/type/msg object with a
                // fixed message and no detail.
                return Json(new { status = "error", type = "exception", msg = "An error occurred while retrieving the records."});
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the records matching the raw filter string with no paging, and the number is
            // returned as the payload.
            var count = secFilesBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true here, so id must already be a plain Guid string. It is not decoded
            // through Utils.GetPropertyKey.
            var r = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, r);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secFileModel> models, ContextRequest contextRequest)
        {
            // The conversion runs outside the try block, so a failure in GetBusinessObject
            // propagates instead of becoming an error response.
            var r = new List<secFile>();
            
            foreach (var item in models)
            {
                r.Add(item.GetBusinessObject());
            }
            
            try
            {
                // All models are deleted in one business-layer call.
                secFilesBR.Instance.Delete(r, contextRequest);

                if(IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }

                // Non-REST callers get plain "ok" text on success and a generic error message as JSON
                // on failure.
                return Content("ok");
            }
            catch (Exception)
            {
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }

                // Serializes the message string itself as JSON, unlike the status object returned
                // to REST callers.
                return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secFileModel> models, ContextRequest contextRequest)
        {
            // As in delete, the conversion runs before the try block, so conversion errors are not
            // turned into an error response.
            var r = new List<secFile>();
            
            foreach (var item in models)
            {                
                r.Add(item.GetBusinessObject());
            }
            
            try
            {              
                // When the query names specific properties, each item goes through UpdateAgile;
                // otherwise it goes through the full Update. CustomQuery is dereferenced without a
                // null check, and a resulting exception lands in the catch below. Items are sent
                // one at a time in list order, and an exception stops the loop so the remaining
                // items are not sent.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in r)
                    {
                        secFilesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in r)
                    {
                        secFilesBR.Instance.Update(item, contextRequest);
                    }
                }

                if(IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }

                return Content("ok");
            }
            catch (Exception)
            {
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }

                return Json("An error occurred while processing the request.");
            }
        }

        void Validations(secFileModel model)
        {
        }
        #endregion

        #region "Base Actions"
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged.
            return context;
        }
        #endregion

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secFileModel> GetAll()
        {
            // Uses an empty filter and a new ContextRequest that holds only a sort on FileName
            // ascending, so there is no paging and no company or user is set.
            var l = secFilesBR.Instance.GetBy("", new ContextRequest() {CustomQuery = new CustomQuery() {OrderBy = "FileName", SortDirection = SortDirection.Ascending}});
            
            var models = new List<secFileModel>();
            secFileModel model = null;

            foreach (var item in l)
            {
                // Each business object gets its own model instance, so the list entries never
                // share state.
                model = new secFileModel();
                model.Bind(item);
                models.Add(model);
            }

            return models;
        }

        #region Get Optinos Helpers for UIModel+Properties

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Delegates with decripted false and no id, so a route id, when present, goes through
            // the decoding branch.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // all stays true unless at least one property name is given. A null array and an empty
            // array both mean every definition.
            bool all = true;
            
            if(specificProperties != null && specificProperties.Length > 0)
            {
                all = false;
            }

            var customProperties = new List<CustomProperty>();

            // Builds the definitions only when nothing is cached. The else branch returns the
            // cached list as it is.
            if(_properties == null)
            {
                var properties = new List<PropertyDefinition>();
                // When not already decrypted, dashes in the route id become slashes before
                // Utils.GetPropertyKey is called with "GuidFile". For example, "ab-cd" is passed
                // as "ab/cd". When decrypted, a supplied id is used as its string form.
                var routeId = GetRouteDataOrQueryParam("id");
                
                if(routeId != null)
                {
                    if(decripted == false)
                        routeId = Utils.GetPropertyKey(routeId.Replace("-", "/"), "GuidFile");
                    else if(id.HasValue)
                        routeId = id.Value.ToString();
                }

                
                bool requestKey = true;

                // requestKey is reset to all before each block, so a definition is added when
                // every property is wanted or its own name is listed. For example,
                // {"FileName","Tags"} yields only the definitions with Order 102 and 108.
                requestKey = all;    if(requestKey == true || specificProperties.Contains("GuidFile")){
                    customProperties = new List<CustomProperty>();
                // The key definition is required and hidden by default, and has no custom
                // properties.
                properties.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidFile", MaxLength = 0, IsRequired = true, IsHidden = true , SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidFile", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("FileType")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "FileType", Value = "default"});

                properties.Add(new PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "FileType", MaxLength = 50, Nullable = true , IsDefaultProperty = false, SortBy = "FileType", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("FileName")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "FileName", Value = "default"});

                properties.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "FileName", MaxLength = 200, Nullable = true , IsDefaultProperty = true, SortBy = "FileName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("FileData")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "FileData", Value = "default"});
            customProperties.Add(new CustomProperty{ Name= "IsImage", Value = "true"});

                // The binary definition names its sibling fields (FileSize, FileType, FileName,
                // GuidFile) as strings. Renaming any of those properties without updating these
                // strings breaks the link.
                properties.Add(new PropertyDefinition { Order = 103, FileDataField = "FileData", FileSizeField = "FileSize", FileTypeField = "FileType", FileNameField = "FileName", FileIdField = "GuidFile", AditionalViewData = null, CustomProperties = customProperties, PropertyName = "FileData", MaxLength = 0, Nullable = true, IsImage = true , IsDefaultProperty = false, SortBy = "FileData", TypeName = "Binary", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("FileSize")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "FileSize", Value = "default"});

                properties.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "FileSize", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "FileSize", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("CreatedDate")){
                    customProperties = new List<CustomProperty>();

                properties.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, IsRequired = true , IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("UpdatedBy")){
                    customProperties = new List<CustomProperty>();

                properties.Add(new PropertyDefinition { Order = 106, CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("CreatedBy")){
                    customProperties = new List<CustomProperty>();

                properties.Add(new PropertyDefinition { Order = 107, CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("Tags")){
                    customProperties = new List<CustomProperty>();

                properties.Add(new PropertyDefinition { Order = 108, CustomProperties = customProperties, PropertyName = "Tags", MaxLength = 200, Nullable = true , IsDefaultProperty = false, SortBy = "Tags", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("Bytes")){
                    customProperties = new List<CustomProperty>();

                properties.Add(new PropertyDefinition { Order = 109, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("UpdatedDate")){
                    customProperties = new List<CustomProperty>();

                // Sets IsUpdatedDate as well as the UpdatedDate system property. GetContextModel
                // uses this field as the default sort.
                properties.Add(new PropertyDefinition { Order = 131, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("FileStorage")){
                    customProperties = new List<CustomProperty>();

                properties.Add(new PropertyDefinition { Order = 111, CustomProperties = customProperties, PropertyName = "FileStorage", MaxLength = 500, Nullable = true , IsDefaultProperty = false, SortBy = "FileStorage", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("secUsers")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "Fk", Value = "secFile"});
            customProperties.Add(new CustomProperty{ Name= "FiltrablePropertyPathName", Value = "secUsers.GuidUser"});
            customProperties.Add(new CustomProperty{ Name= "BusinessObjectSetName", Value = "secUsers"});

                // Each of the six navigation definitions from here on is a one-to-many collection.
                // Each carries the same three custom properties: Fk, a FiltrablePropertyPathName
                // pointing at the related key, and BusinessObjectSetName. SortBy uses a field of
                // the related entity, here UserName.
                properties.Add(new PropertyDefinition { Order = 112, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser", BusinessObjectSet = "secUsers", CustomProperties = customProperties, PropertyName = "secUsers", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "secUsers.UserName", TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secUsers"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("secCompanies")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "Fk", Value = "secFile"});
            customProperties.Add(new CustomProperty{ Name= "FiltrablePropertyPathName", Value = "secCompanies.GuidCompany"});
            customProperties.Add(new CustomProperty{ Name= "BusinessObjectSetName", Value = "secCompanies"});

                properties.Add(new PropertyDefinition { Order = 113, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompany", BusinessObjectSet = "secCompanies", CustomProperties = customProperties, PropertyName = "secCompanies", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "secCompanies.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompanies"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("secInvPaymentFiles")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "Fk", Value = "secFile"});
            customProperties.Add(new CustomProperty{ Name= "FiltrablePropertyPathName", Value = "secInvPaymentFiles.GuidInvPaymentFile"});
            customProperties.Add(new CustomProperty{ Name= "BusinessObjectSetName", Value = "secInvPaymentFiles"});

                properties.Add(new PropertyDefinition { Order = 114, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secInvPaymentFile", BusinessObjectSet = "secInvPaymentFiles", CustomProperties = customProperties, PropertyName = "secInvPaymentFiles", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "secInvPaymentFiles.Description", TypeName = "SOLLAVOCoreSecurityModel.secInvPaymentFile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secInvPaymentFiles"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("secUser_LoginProviders")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "Fk", Value = "secFile"});
            customProperties.Add(new CustomProperty{ Name= "FiltrablePropertyPathName", Value = "secUser_LoginProviders.GuidUserLoginProvider"});
            customProperties.Add(new CustomProperty{ Name= "BusinessObjectSetName", Value = "secUser_LoginProviders"});

                properties.Add(new PropertyDefinition { Order = 115, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser_LoginProviders", BusinessObjectSet = "secUser_LoginProviders", CustomProperties = customProperties, PropertyName = "secUser_LoginProviders", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "secUser_LoginProviders.UrlProfile", TypeName = "SOLLAVOCoreSecurityModel.secUser_LoginProviders", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secUser_LoginProviders"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("secContents")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "Fk", Value = "secFile"});
            customProperties.Add(new CustomProperty{ Name= "FiltrablePropertyPathName", Value = "secContents.GuidContent"});
            customProperties.Add(new CustomProperty{ Name= "BusinessObjectSetName", Value = "secContents"});

                properties.Add(new PropertyDefinition { Order = 116, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", CustomProperties = customProperties, PropertyName = "secContents", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "secContents.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContents"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("secContents1")){
                    customProperties = new List<CustomProperty>();
                    // secContents1 and secContents2 use the same secContents set and PathName as
                    // secContents. Only their property names and Fk values ("secFile1",
                    // "secFile2") tell the three relations apart.
                    customProperties.Add(new CustomProperty{ Name= "Fk", Value = "secFile1"});
            customProperties.Add(new CustomProperty{ Name= "FiltrablePropertyPathName", Value = "secContents1.GuidContent"});
            customProperties.Add(new CustomProperty{ Name= "BusinessObjectSetName", Value = "secContents"});

                properties.Add(new PropertyDefinition { Order = 117, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", CustomProperties = customProperties, PropertyName = "secContents1", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "secContents1.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContents"          });}

                requestKey = all;    if(requestKey == true || specificProperties.Contains("secContents2")){
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty{ Name= "Fk", Value = "secFile2"});
            customProperties.Add(new CustomProperty{ Name= "FiltrablePropertyPathName", Value = "secContents2.GuidContent"});
            customProperties.Add(new CustomProperty{ Name= "BusinessObjectSetName", Value = "secContents"});

                properties.Add(new PropertyDefinition { Order = 118, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", CustomProperties = customProperties, PropertyName = "secContents2", MaxLength = 0, Nullable = true , IsDefaultProperty = false, SortBy = "secContents2.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContents"          });}
           

                // From here on, every call on this instance returns this list.
                _properties = properties;

                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        #endregion


        #region Get Helpers for Show Actions

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secFileModel> uiModel)
        {
            // The layout hook runs first. After that, an AllFields request unhides every property,
            // overriding any visibility the hook or the form mode set.
            var e = new MyEventArgs<UIModel<secFileModel>>() {UIModel = uiModel};
            OnVirtualLayoutSettings(this, e);

            if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // Writes the event's UIModel back through the ref parameter, so the caller receives
            // whatever object the event arguments hold after the hook.
            if(e != null)
            {
                uiModel = e.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secFileModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // The Request check lets this method run without an HTTP request. For example, filter
            // "a%20b" with q "x" becomes "a bx".
            if(Request != null)
                if(!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // A missing context is built from the static current context here, unlike GetByJson
            // and GetByKey, which use GetContextRequest.
            if(contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // Paging, ordering, the use mode and extraParams all go to the business layer, so
            // paging happens there and not in this controller.
            var r = secFilesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secFileModel model = null;
            List<secFileModel> models = new List<secFileModel>();
            
            foreach (var item in r)
            {
                model = new secFileModel();
                model.Bind(item);
                models.Add(model);
            }

            // Always uses the ChooseMulti mode whatever the caller needs, so FileName, UpdatedDate
            // and GuidFile are made visible on the result.
            var uiModel = GetContextModel(UIModelContextTypes.ChooseMulti, null);
            uiModel.Items = models;

            Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secFileModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full show pipeline, layout hook included, and keeps only the items.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secFileModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Loads without extra includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secFileModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, so the main overload fills it from GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secFileModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            
            secFileModel model = null;
            ControllerEventArgs<secFileModel> e = null;

            // Dashes in the id are turned back into slashes before Utils.GetPropertyKey decodes it
            // with no property name. When dec is true, the id is parsed directly, and a non-Guid
            // string makes the Guid constructor throw a FormatException.
            var routeId = id.Replace("-", "/");
            bool cancel = false;
            secFileModel newItem = null;

            if(e != null)
            {
                cancel = e.Cancel;
                newItem = e.Item;
            }

            if(!cancel && newItem == null)
            {
                var key = Guid.Empty;

                if(dec == true)
                    key = new Guid(id);
                else
                    key = new Guid(Utils.GetPropertyKey(routeId, null));

                
                model = new secFileModel();
                
                
                if(contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // Includes are passed through to the business layer. A missing record returns null
                // instead of an empty model.
                var r = secFilesBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);
                
                if(r != null)
                    model.Bind(r);
                else
                    return null;
            }
            else
            {
                model = newItem;
            }

            // Marks the loaded model as an existing record.
            model.IsNew = false;

            return model;
        }

        #endregion

        #region Event/Layout/Properties Methods

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secFileModel> GetContextModel(UIModelContextTypes formMode, secFileModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secFileModel> GetContextModel(UIModelContextTypes formMode, secFileModel model, bool decript, Guid? id)
        {
            UIModel<secFileModel> context = new UIModel<secFileModel>(true, "secFiles");

            // Use mode and override app are read from the controller, and the remaining fields fix
            // the module, entity and key names used for this entity.
            context.UseMode = GetUseMode();
            context.Controller = this;

            context.OverrideApp = GetOverrideApp(null);

            context.ContextType = formMode;
            context.Id = "secFile";
            context.ModuleKey = "SOLLAVOCoreSecurity";
            context.ModuleNamespace = "SOLLAVO.Core.Security";
            context.EntityKey = "secFile";
            context.EntitySetName = "secFiles";
            context.AreaAction = "SOLLAVOCoreSecurity";
            context.ControllerAction = "secFiles";
            context.PropertyKeyName = "GuidFile";
            // No specific names are passed, so a fresh build includes every definition. A cached
            // list is returned as it stands.
            context.Properties = GetProperties(context, decript, id);
            // The default listing order is newest update first.
            context.SortBy = "UpdatedDate";
            context.SortDirection = UIModelSortDirection.Descending;
            
            switch (formMode)
            {
                case UIModelContextTypes.New:
                    // The order matters here. All non-"Id", non-foreign-key properties are shown
                    // first, then system properties other than the key are hidden again. For
                    // example, CreatedDate ends up hidden while GuidFile, a Key system property,
                    // stays visible.
                    context.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    context.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => context.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Edit:
                    // Edit shows non-key, non-foreign-key properties and does not re-hide system
                    // properties, so CreatedDate and UpdatedBy become visible while GuidFile keeps
                    // its hidden flag.
                    context.Properties.Where(p => p.SystemProperty != SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    
                    if(model != null)
                    {
                        
                    }

                    break;

                case UIModelContextTypes.Show:                

                    break;

                case UIModelContextTypes.Grid:

                    break;

                case UIModelContextTypes.ChooseMulti:
                    
                    
                    // The null checks matter because a cached list built from specific names may
                    // lack these properties.
                    if(context.Properties.Find(p => p.PropertyName == "FileName") != null){
                        context.Properties.Find(p => p.PropertyName == "FileName").IsHidden = false;
                    }

                    if(context.Properties.Find(p => p.PropertyName == "UpdatedDate") != null){
                        context.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if(context.Properties.Find(p => p.PropertyName == "GuidFile") != null){
                        context.Properties.Find(p => p.PropertyName == "GuidFile").IsHidden = false;
                    }

                    break;

                case UIModelContextTypes.ChooseSingle:

                    break;

                default:
                    break;
            }
            
            // Runs after the mode-specific visibility changes, so it works on the adjusted
            // property list.
            SetDefaultProperties(context);

            return context;
        }

        #endregion
    

    }
}
