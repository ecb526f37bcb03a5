/*
 * Serves the secSetting entity over HTTP by filling in the hooks of a generic ControllerBase.
 * Writes (create, bulk create, update and delete) turn each secSettingModel into a business object
 * with GetBusinessObject and pass it to the shared secSettingsBR.Instance, then reply through
 * ResolveApiResponse, Content or Json. Reads go through GetByForShow, which fetches business
 * objects, binds each into a new model and wraps the list in a UIModel from GetContextModel.
 * GetContextModel sets the entity metadata and asks GetProperties for the field definitions, which
 * are built once and kept in _properties, then sets which fields are hidden for the requested form
 * mode. Single records come from the GetByKey overloads, which turn the route id into a Guid
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secSettings;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security.Api.Models;


namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Area plus the route template give this controller the path SOLLAVOCoreSecurity/secSettings,
    /// because the [controller] token drops the Controller suffix from the class name;
    /// ApiController turns on attribute-routing checks and automatic replies for invalid model
    /// state.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secSettingsController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secSettings.secSettingModel>
    {
        private ControllerEventArgs<secSettingModel> e = null;
        #region Virtual Methods

        /// <summary>
        /// This and the following empty overrides switch the matching base-class hooks off for this
        /// entity; IgnoreApi, set on most members here, keeps them out of API explorer output.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secSettingModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secSettingModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secSettingModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secSettingModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secSettingModel>> e) { }

        /// <summary>
        /// Adds no rule of its own: the base class's verdict in ValidResult is passed back as is,
        /// null included.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }
        /// <summary>
        /// Creates one record. ReturnType picks the reply payload: null gives a bare success, "key"
        /// gives only the new model's Id, and any other string gives the whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secSettingModel> data, ContextRequest contextRequest)
        {
            // There is no try/catch here, so a failure in the BR layer leaves this method as an
            // exception rather than an error reply.
            BusinessObjects.secSetting o= Security.BR.secSettingsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            
            if(data.ReturnType!=null)
            {
                // The reply model is built from the object Create returned, not from data.Item, so
                // it reflects what the BR layer handed back rather than what the caller sent.
                secSettingModel m = new secSettingModel(o);
                // The comparison is exact and case-sensitive, so a ReturnType of "Key" falls to
                // the else branch and returns the full model.
                if(data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, m.Id);
                else return ResolveApiResponse("success", null, null, m);
            }
            else return ResolveApiResponse("success", null, null, null);
        }
        /// <summary>
        /// Converts every item first and then makes a single CreateBulk call. As in ApiCreateGen,
        /// there is no try/catch, and the reply carries no payload whatever ReturnType holds.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secSettingModel> data, ContextRequest contextRequest)
        {
            List<BusinessObjects.secSetting> ds = new List<BusinessObjects.secSetting>();
            foreach(secSettingModel m in data.Items)
            {    
                ds.Add(m.GetBusinessObject());
            }
            Security.BR.secSettingsBR.Instance.CreateBulk(ds, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }
        /// <summary>
        /// Hands the request straight to GetByJson, which checks the context and handles errors.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Fills in a missing context and calls the base GetByJsonBase; only REST requests have
        /// their exceptions turned into a JSON error object.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // A context that lacks Company or User is replaced whole by GetContextRequest(), so
            // any other values it carried are dropped. The null test comes first, so the later
            // member reads only run on a non-null object.
            if(contextRequest==null || (contextRequest != null && contextRequest.Company==null) || contextRequest.User==null)
            {
                contextRequest = GetContextRequest();
            }
            // Non-REST calls have no try/catch, so an exception reaches the caller or the
            // framework unchanged.
            if(IsRESTRequest == false)
            return GetByJsonBase(filter, pageSize, page, orderBy, orderDir,contextRequest, extraParams);
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir,contextRequest, extraParams);
                }
                catch(Exception)
                {
                    // The reply is an anonymous object with result, errorType and exception
                    // fields; the text of the caught exception is not included.
                    return Json(new { result = "error", errorType = "exception", exception = "An error occurred while processing the request." }); 
                }
            }
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the records matching filter through the BR layer and returns the number as
            // the success payload, for example 7 when seven records match.
            int d = Security.BR.secSettingsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, d);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so id must already be a plain Guid string, and any other string makes
            // the Guid constructor throw FormatException. A key with no record yields null, which
            // is sent as the success payload.
            secSettingModel d = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, d);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secSettingModel> models, ContextRequest contextRequest)
        {
            // All models are deleted in one call. REST callers get a wrapped reply; other callers
            // get plain "ok" or a generic error message as JSON.
            List<BusinessObjects.secSetting> ds = new List<BusinessObjects.secSetting>();
            // Every model is converted before the try block, so an exception from
            // GetBusinessObject escapes instead of becoming the error reply.
            foreach(secSettingModel m in models)
            {
                ds.Add(m.GetBusinessObject());
            }
            try
            {
                // A single Delete call receives the whole list.
                Security.BR.secSettingsBR.Instance.Delete(ds, contextRequest);
                if(IsRESTRequest == true)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else return Content("ok");
            }
            catch
            (Exception)
            {
                if(IsRESTRequest == true)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else return Json("An error occurred while processing the request.");
            }
        }
        /// <summary>
        /// Updates each model in its own BR call. When the request names specific properties,
        /// UpdateAgile is used for every item, otherwise the full Update; the choice is made once
        /// for the whole batch.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secSettingModel> models, ContextRequest contextRequest)
        {
            // Conversion runs outside the try block, so errors there are not turned into the
            // generic error reply.
            List<BusinessObjects.secSetting> ds = new List<BusinessObjects.secSetting>();
            foreach(secSettingModel m in models)
            {
                ds.Add(m.GetBusinessObject());
            }
            // Both loops send items one at a time. If the third of five throws, the calls for the
            // first two have already been made, the last two are skipped, and the error reply is
            // returned.
            try
            {
                // contextRequest and its CustomQuery are read without a null check; a null here
                // throws inside the try and is reported as the generic error.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (BusinessObjects.secSetting d in ds)
                    {
                        Security.BR.secSettingsBR.Instance.UpdateAgile(d, contextRequest);
                    }
                }
                else
                {
                    foreach (BusinessObjects.secSetting d in ds)
                    {
                        Security.BR.secSettingsBR.Instance.Update(d, contextRequest);
                    }
                }
                // REST callers get the wrapped success reply; other callers get the plain text ok.
                if(IsRESTRequest == true)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else return Content("ok");
            }
            catch
            (Exception)
            {
                if(IsRESTRequest == true)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else return Json("An error occurred while processing the request.");
            }
        }
        void Validations(secSettingModel model)
        {
            
        }

        #endregion
        #region Methods

        #region Authorization
        /// <summary>
        /// Returns the given context object unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return (context);
        }
        #endregion
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secSettings.secSettingModel> GetAll()
        {
            // Fetches every record with an empty filter, sorted by Name ascending, and binds each
            // into a new model. It builds its own ContextRequest holding only the sort instead of
            // using the request's context.
            var lst = SOLLAVO.Core.Security.BR.secSettingsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery() { OrderBy = "Name", SortDirection = SOLLAVO.Core.Data.SortDirection.Asc } });
            List<secSettingModel> list = new List<secSettingModel>();
            secSettingModel m = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secSetting obj in lst)
            {
                m = new secSettingModel();
                m.Bind(obj);
                list.Add(m);
            }
            return list;
        }

        #region
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // Short form: passes decripted as false and no Guid.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the field definitions that drive the UI model. The list is made on the first call
        /// and stored in _properties, and later calls on the same controller instance return that
        /// stored list, ignoring uiModel, decripted, id and specificProperties. If the first call
        /// names only "Name", every later call gets just that one definition.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool processAll = true;
            // A null or empty specificProperties means every field. A non-empty array limits the
            // result to the fields it names, matched exactly and case-sensitively.
            if (specificProperties != null && specificProperties.Length > 0) { processAll = false; }
            // Each field block below replaces this list with a fresh one, so no two definitions
            // share the same CustomProperties list.
            List<SOLLAVO.Core.Api.Models.CustomProperty> lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
            if (_properties == null)
            {
                List<SOLLAVO.Core.Api.Models.PropertyDefinition> ps = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
                string curKey = GetRouteDataOrQueryParam("id");
                if (curKey != null)
                {
                    if (!decripted)
                    {
                        curKey = Core.Entities.Utils.GetPropertyKey(curKey.Replace("-","/"), "GuidSetting");
                    }
                    else
                    {
                        if (id.HasValue)
                            curKey = id.Value.ToString();
                    }
                }
                bool includeProperty = true;
                bool modelReadonlyContext = false;
                if (uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Process) modelReadonlyContext = true;
                // includeProperty is reset to processAll after every field block. When processAll
                // is true the Contains check is skipped, so a null specificProperties is never
                // read.
                includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("GuidSetting"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // GuidSetting is the key field: required, hidden by default and tagged
                    // SystemProperties.Property, a tag GetContextModel uses to keep it hidden on
                    // Create and visible on Edit.
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 100, CustomProperties = lstCustomProperties, PropertyName = "GuidSetting", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Property, IsDefaultProperty = false, SortBy = "GuidSetting", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("NameKey"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 101, CustomProperties = lstCustomProperties, PropertyName = "NameKey", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "NameKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("Name"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Name is the only field flagged IsDefaultProperty; the text fields carry
                    // their length limits in MaxLength.
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 102, CustomProperties = lstCustomProperties, PropertyName = "Name", MaxLength = 255, Nullable = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("Description"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 103, CustomProperties = lstCustomProperties, PropertyName = "Description", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "Description", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("GuidModule"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // GuidModule and GuidSettingVaue are flagged IsForeignKey, which keeps them
                    // out of the Edit and Create unhide steps in GetContextModel; the related
                    // records appear through the secModule and secSettingValue navigation entries
                    // further down.
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 104, IsForeignKey=true, CustomProperties = lstCustomProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("GuidSettingVaue"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 105, IsForeignKey=true, CustomProperties = lstCustomProperties, PropertyName = "GuidSettingVaue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidSettingVaue", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("TypeDataOption"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 106, CustomProperties = lstCustomProperties, PropertyName = "TypeDataOption", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "TypeDataOption", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Bytes is an Int32 field tagged SystemProperties.CreatedBy, so
                    // GetContextModel treats it like the audit dates and hides it again on Edit.
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 107, CustomProperties = lstCustomProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.CreatedBy, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 108, CustomProperties = lstCustomProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // UpdatedDate also carries IsUpdatedDate and is the default sort column that
                    // GetContextModel sets.
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 124, CustomProperties = lstCustomProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate=true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("secComModSettings"))
                {
                    // Each collection navigation (IsNavigationPropertyMany true) carries Fk,
                    // FiltrablePropertyPathName and BusinessObjectSetName custom properties and a
                    // dotted SortBy path into the related set.
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secSetting"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secComModSettings.GuidCompModSetting"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secComModSettings"});
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 110, ModuleKey=@"SOLLAVOCoreSecurity", BusinessObjectKey=@"secComModSetting", BusinessObjectSet=@"secComModSettings", CustomProperties = lstCustomProperties, PropertyName = "secComModSettings", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secComModSettings.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secComModSetting", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secComModSettings"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("secSettingValues"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secSetting"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSettingValues.GuidSettingVaue"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secSettingValues"});
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 111, ModuleKey=@"SOLLAVOCoreSecurity", BusinessObjectKey=@"secSettingValue", BusinessObjectSet=@"secSettingValues", CustomProperties = lstCustomProperties, PropertyName = "secSettingValues", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSettingValues.Title", TypeName = "SOLLAVOCoreSecurityModel.secSettingValue", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secSettingValues"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("secModuleSettings"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secSetting"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleSettings.GuidModuleSetting"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleSettings"});
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 112, ModuleKey=@"SOLLAVOCoreSecurity", BusinessObjectKey=@"secModuleSetting", BusinessObjectSet=@"secModuleSettings", CustomProperties = lstCustomProperties, PropertyName = "secModuleSettings", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModuleSettings.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secModuleSetting", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secModuleSettings"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("secModule"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secSettings"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules"});
                    // The single-item navigations secModule and secSettingValue set
                    // IsNavigationPropertyMany to false and add PropertyNavigationKey,
                    // PropertyNavigationText and the GetMethod settings. Here they pair the local
                    // key GuidModule with the related Name column.
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 113, ModuleKey=@"SOLLAVOCoreSecurity", BusinessObjectKey=@"secModule", BusinessObjectSet=@"secModules", PropertyNavigationKey = @"GuidModule", PropertyNavigationText = @"Name", NavigationPropertyType=NavigationPropertyTypes.add, GetMethodName = @"GetAll", GetMethodParameters = @"", GetMethodDisplayText = @"Name", GetMethodDisplayValue = @"GuidModule", CustomProperties = lstCustomProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secModules"});}includeProperty = processAll;
                if (includeProperty || specificProperties.Contains("secSettingValue"))
                {
                    lstCustomProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secSettings"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSettingValue.GuidSettingVaue"});
                    lstCustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secSettingValues"});
                    ps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order= 114, ModuleKey=@"SOLLAVOCoreSecurity", BusinessObjectKey=@"secSettingValue", BusinessObjectSet=@"secSettingValues", PropertyNavigationKey = @"GuidSettingVaue", PropertyNavigationText = @"Title", NavigationPropertyType=NavigationPropertyTypes.add, GetMethodName = @"GetAll", GetMethodParameters = @"", GetMethodDisplayText = @"Title", GetMethodDisplayValue = @"GuidSettingVaue", CustomProperties = lstCustomProperties, PropertyName = "secSettingValue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSettingValue.Title", TypeName = "SOLLAVOCoreSecurityModel.secSettingValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secSettingValues"});}includeProperty = processAll;
            // The finished list is stored before it is returned, so this build runs only while
            // _properties is still null.
            _properties=ps;
                return _properties;
            }
            return _properties;
        }

        /// <summary>
        /// Runs the layout hook on a finished UI model and writes any replacement back through ref.
        /// When the request's ApiWrapper asks for AllFields, every property is shown after the
        /// hook, overriding the hidden flags set by both the hook and the form mode.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secSettingModel> uiModel)
        {
            MyEventArgs<UIModel<secSettingModel>> e = new MyEventArgs<UIModel<secSettingModel>>() {UIModel = uiModel };
            // The hook gets the event args and may change or replace e.UIModel; the ref assignment
            // below carries that result back to the caller.
            OnVirtualLayoutSettings(this, e);
            if(ContextRequest!=null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields==true)
            {
                e.UIModel.Properties.ForEach((p) => p.IsHidden=false);
            }
            if (e != null) uiModel = e.UIModel;
        }

        /// <summary>
        /// Fetches one page of records and returns them in a List-mode UI model after the layout
        /// hook has run.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secSettingModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // Without a caller context, a new one is built around the ambient
            // SOLLAVO.Core.My.Context.CurrentContext; unlike GetByJson, this path does not use
            // GetContextRequest().
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // Paging, order and GetUseMode() go to the BR layer unchanged, and the filter here
            // already includes any q value.
            var objs = SOLLAVO.Core.Security.BR.secSettingsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest,  extraParams);
            secSettingModel m = null;
            List<secSettingModel> ms = new List<secSettingModel>();
            foreach (var obj in objs)
            {
                m = new secSettingModel();
                m.Bind(obj);
                ms.Add(m);
            }
            // The List context unhides Name, UpdatedDate and GuidSetting, so those are the visible
            // columns before Showing runs.
            var uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = ms;
            // Showing may replace uiModel, so the returned object can differ from the one built
            // just above.
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Returns only the items, yet still runs the full GetByForShow path, layout hook included.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secSettingModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSettingModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Passes no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSettingModel GetByKey(string id, string includes, bool dec)
        {
            // Passes no context, so the main overload falls back to GetContextRequest().
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Returns the bound model for id, or null when no record has that key.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSettingModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secSettingModel curModel = null;
            ControllerEventArgs<secSettingModel> e = null;
            // idGen replaces each "-" with "/" and is used only when dec is false.
            string idGen = id.Replace("-","/");
            bool c = false;
            secSettingModel ci = null;
            if (e != null)
            {
                c = e.Cancel;
                ci = e.Item;
            }
            if (!c && ci == null)
            {
                Guid curKey = Guid.Empty;
                // When dec is true, id is parsed directly as a Guid. When dec is false, the
                // dash-to-slash form goes through Utils.GetPropertyKey and that result is parsed.
                // In both cases a string that is not a Guid makes the constructor throw
                // FormatException.
                if (dec)
                {
                    curKey = new Guid(id);
                }
                else
                {
                    curKey = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(idGen, null));
                }

                curModel = new secSettingModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes is passed through to the BR lookup and is null when the caller gave
                // none.
                SOLLAVO.Core.Security.BusinessObjects.secSetting curObj = SOLLAVO.Core.Security.BR.secSettingsBR.Instance.GetByKey(curKey, GetUseMode(), contextRequest, includes);
                if (curObj != null)
                    curModel.Bind(curObj);
                else return null;
            }
            else
            {
                curModel = ci;
            }
            // IsNew false marks the model as an existing record.
            curModel.IsNew = false;
            return curModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secSettingModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secSettings.secSettingModel model)
        {
            // Short form with no decryption flag and no id.
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds a fresh UIModel on each call with this entity's fixed metadata, then sets
        /// property visibility for formMode before SetDefaultProperties runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        UIModel<secSettingModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secSettings.secSettingModel model, bool decript, Guid? id)
        {
            UIModel<secSettingModel> m = new UIModel<secSettingModel>(true, "secSettings");
            m.UseMode= GetUseMode();
            m.Controller = this;
            m.OverrideApp= GetOverrideApp(null);
            m.ContextType = formMode;
            m.Id = "secSetting";
            m.ModuleKey = "SOLLAVOCoreSecurity";
            m.ModuleNamespace = "SOLLAVO.Core.Security";
            m.EntityKey = "secSetting";
            m.EntitySetName = "secSettings";
            m.AreaAction = "SOLLAVOCoreSecurity";
            m.ControllerAction = "secSettings";
            m.PropertyKeyName = "GuidSetting";
            // GetProperties returns the cached list itself, so the IsHidden changes below alter
            // the same PropertyDefinition objects that later calls on this controller instance
            // receive.
            m.Properties = GetProperties(m, decript, id);
            // Default ordering puts the newest UpdatedDate first.
            m.SortBy = "UpdatedDate";
            m.SortDirection = UIModelSortDirection.Desc;
            switch (formMode)
            {
                case UIModelContextTypes.Edit:
                    // Edit shows every field except one named Id and the foreign keys; GuidSetting
                    // is not a foreign key, so it is shown here.
                    m.Properties.Where((p) => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach((p) => p.IsHidden = false);
                    // Then each field with a system tag other than Property is hidden again:
                    // Bytes, CreatedDate and UpdatedDate. GuidSetting is tagged Property and stays
                    // visible.
                    m.Properties.Where((p) => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Property).ToList().ForEach((p) => m.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Create:
                    // Create shows the fields whose SystemProperty is not Property, including
                    // fields with no tag, since a null compares unequal. So Name and CreatedDate
                    // are shown, while GuidSetting and the foreign keys stay hidden.
                    m.Properties.Where((p) => p.SystemProperty != SystemProperties.Property && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach((p) => p.IsHidden = false);
                    if(model!=null)
                    {
                    }
                    break;
                case UIModelContextTypes.Show:
                    break;
                case UIModelContextTypes.Process:
                    break;
                case UIModelContextTypes.List:
                    // List shows Name, UpdatedDate and GuidSetting on top of whatever was already
                    // visible. Each is looked up first because a list built from
                    // specificProperties may not contain it.
                    if (m.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        m.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (m.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        m.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (m.Properties.Find(p => p.PropertyName == "GuidSetting") != null)
                    {
                        m.Properties.Find(p => p.PropertyName == "GuidSetting").IsHidden = false;
                    }

                    break;
                case UIModelContextTypes.Unknown:
                    break;
            }
            // SetDefaultProperties runs last, after the form-mode visibility changes.
            SetDefaultProperties(m);
            return m;
        }
        /// <summary>
        /// Cache for GetProperties: null until the first call fills it, and never cleared in this
        /// class.
        /// </summary>
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

        #endregion
        #endregion
    }
}
