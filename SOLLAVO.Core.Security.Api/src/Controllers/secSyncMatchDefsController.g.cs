using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SOLLAVO.Core.Api.Controllers;

//Server detua erabilitako klaseak
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    [Microsoft.AspNetCore.Mvc.ApiController]
    [Microsoft.AspNetCore.Mvc.Route("[area]/[controller]")]
    [Microsoft.AspNetCore.Mvc.Area("SOLLAVOCoreSecurity")]
    public class secSyncMatchDefsController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel>
    {

        #region Methods

        #region Virtual

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e) { return e.ValidResult; }

        #endregion

        #region ControllerBase

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef rObject = SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                secSyncMatchDefModel rBusinessObject = new secSyncMatchDefModel(rObject);
                if (data.ReturnType == "key") return ResolveApiResponse("success", null, null, rBusinessObject.Id);
                else return ResolveApiResponse("success", null, null, rBusinessObject);
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef> rObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef>();
            foreach (secSyncMatchDefModel rBusinessObject in data.Items)
            {
                rObjects.Add(rBusinessObject.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.CreateBulk(rObjects, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Get uimodel list by filter and paging params
        /// </summary>
        /// <param name="filter">Filter text. CustomQuery form name:CustomQuery.Filters.</param>
        /// <param name="pageSize">Rows count to show. CustomQuery form name:CustomQuery.PageSetting.PageSize.</param>
        /// <param name="page">Page. CustomQuery form name:CustomQuery.PageSetting.Page</param>
        /// <param name="orderBy">Order by property name. CustomQuery form name:CustomQuery.OrderBy.Value</param>
        /// <param name="orderDir">Order by direction. CustomQuery form name:CustomQuery.OrderBy.Direction</param>
        /// <param name="contextRequest">Conext request to use in business methods.</param>
        /// <param name="extraParams">Array of Type object with summaries of values in order or page, pageSize, order...</param>
        /// <returns>ActionResult object. It can return a Jsonresult or a View with uimodel list. It depends on REST method variable</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            if (IsRESTRequest)
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return Json(new { Type = "error", MsgResourceName = "exception", Message = "An error occurred while processing the request." });
                }
            }
            else
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            int count = SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            secSyncMatchDefModel rBusinessBaseViewModel = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, rBusinessBaseViewModel);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<secSyncMatchDefModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef> rObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef>();

            foreach (secSyncMatchDefModel rBusinessBaseViewModel in models)
            {
                rObjects.Add(rBusinessBaseViewModel.GetBusinessObject());
            }

            try
            {
                SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.Delete(rObjects, contextRequest);

                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<secSyncMatchDefModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef> rObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef>();

            foreach (secSyncMatchDefModel rBusinessBaseViewModel in models)
            {
                rObjects.Add(rBusinessBaseViewModel.GetBusinessObject());
            }

            try
            {
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef rBusinessBaseViewModel in rObjects)
                        SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.UpdateAgile(rBusinessBaseViewModel as SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef, contextRequest);
                }
                else
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef rBusinessBaseViewModel in rObjects)
                        SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.Update(rBusinessBaseViewModel as SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef, contextRequest);
                }

                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        private void Validations(secSyncMatchDefModel model)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        #endregion

        #endregion

        #region Custom Methods

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secSyncMatchDefModel> GetAll()
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef> items =  SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.GetBy("", new ContextRequest()
                                                                                                                                        {
                                                                                                                                            CustomQuery =   new CustomQuery()
                                                                                                                                                            {
                                                                                                                                                                OrderBy="Name",
                                                                                                                                                                SortDirection=SortDirection.Ascending
                                                                                                                                                            }
                                                                                                                                        });
            List<secSyncMatchDefModel> result = new List<secSyncMatchDefModel>();
            secSyncMatchDefModel rUiModel = null;

            foreach (SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef item in items)
            {
                rUiModel = new secSyncMatchDefModel();
                rUiModel.Bind(item);
                result.Add(rUiModel);
            }

            return result;
        }
        #endregion

        #region privates

        #region Properties

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool showAllFields = true;
            if (specificProperties != null && specificProperties.Length != 0)
            {
                showAllFields = false;
            }

            List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
            if (_properties != null)
                return _properties;

            _properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
            string routeId = GetRouteDataOrQueryParam("id");

            if (routeId != null)
            {
                if (!decripted)
                    routeId = SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId.Replace('-', '/'), "GuidSyncMatchDef");
                else
                {
                    if (id.HasValue)
                        routeId = id.Value.ToString();
                }
            }


            //HardBind data
            bool includeProperty = true;
            bool readOnly = false;
            if (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Update || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Create || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Execute)
                readOnly = true;

            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("GuidSyncMatchDef"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidSyncMatchDef", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidSyncMatchDef", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("Name"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "Name", MaxLength = 255, IsRequired = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("CreatedBy"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("CreatedDate"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("UpdatedBy"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("UpdatedDate"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 119, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("TypeSync"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 106, CustomProperties = customProperties, PropertyName = "TypeSync", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "TypeSync", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("UniqueDirectionObject"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 107, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "UniqueDirectionObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UniqueDirectionObject", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("UseSameId"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 108, CustomProperties = customProperties, PropertyName = "UseSameId", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "UseSameId", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("Bytes"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 109, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("secSyncIntegrators"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSyncMatchDef" });

                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncIntegrators.GuidSyncIntegrator" });
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncIntegrators" });
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 110, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secSyncIntegrator", BusinessObjectSet = "secSyncIntegrators", CustomProperties = customProperties, PropertyName = "secSyncIntegrators", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSyncIntegrators.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secSyncIntegrator", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secSyncIntegrators" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("secSyncMatchDefObjects"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSyncMatchDef" });

                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefObjects.GuidSyncMatchDefObject" });
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncMatchDefObjects" });
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 111, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secSyncMatchDefObject", BusinessObjectSet = "secSyncMatchDefObjects", CustomProperties = customProperties, PropertyName = "secSyncMatchDefObjects", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSyncMatchDefObjects.NameComputed", TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDefObject", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secSyncMatchDefObjects" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("secSyncMatchDefProps"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSyncMatchDef" });

                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefProps.GuidSyncMacthDefProp" });
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncMatchDefProps" });
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 112, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secSyncMatchDefProp", BusinessObjectSet = "secSyncMatchDefProps", CustomProperties = customProperties, PropertyName = "secSyncMatchDefProps", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSyncMatchDefProps.PropertyMacthName", TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDefProp", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secSyncMatchDefProps" });
            }
            includeProperty = showAllFields;
            if (includeProperty || specificProperties.Contains("secSyncMatchDefObject"))
            {
                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secSyncMatchDefs" });

                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefObject.GuidSyncMatchDefObject" });
                customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncMatchDefObjects" });
                _properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 113, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secSyncMatchDefObject", BusinessObjectSet = "secSyncMatchDefObjects", PropertyNavigationKey = "GuidSyncMatchDefObject", PropertyNavigationText = "NameComputed", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Selection, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "NameComputed", GetMethodDisplayValue = "GuidSyncMatchDefObject", CustomProperties = customProperties, PropertyName = "secSyncMatchDefObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSyncMatchDefObject.NameComputed", TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDefObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secSyncMatchDefObjects" });
            }

            return _properties;
        }

        #endregion

        #region Showing

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel> uiModel)
        {
            SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel>> e = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, e);

            if (ContextRequest != null && ContextRequest.ApiWrapper != null)
            {
                if (ContextRequest.ApiWrapper.AllFields)
                    e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (e != null)
                uiModel = e.UIModel;
        }
        #endregion

        #region GetByForShow

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            List<SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef> rBusinessObjects = SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secSyncMatchDefModel rViewModel = null;
            List<secSyncMatchDefModel> rViewModelResults = new List<secSyncMatchDefModel>();

            foreach (SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef rBusinessObject in rBusinessObjects)
            {
                rViewModel = new secSyncMatchDefModel();
                rViewModel.Bind(rBusinessObject);
                rViewModelResults.Add(rViewModel);
            }

            SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel> rUiModel = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.Show, null);
            rUiModel.Items = rViewModelResults;
            Showing(ref rUiModel);

            return rUiModel;
        }
        #endregion

        #region GetBy

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secSyncMatchDefModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        #endregion

        #region GetByKey

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSyncMatchDefModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSyncMatchDefModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secSyncMatchDefModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            secSyncMatchDefModel rViewModel = null;

            SOLLAVO.Core.Api.ControllerEventArgs<secSyncMatchDefModel> controllerEvent = null;
            string key = id.Replace('-', '/');

            bool cancel = false;
            secSyncMatchDefModel result = null;
            if (controllerEvent != null)
            {
                cancel = controllerEvent.Cancel;
                result = controllerEvent.Item;
            }

            //Retorna Uimodel. En caso de controller personalizar puede devolver otro tipo
            if (!cancel && result == null)
            {
                Guid guidKey = Guid.Empty;
                if (dec)
                    guidKey = new Guid(id);
                else
                    guidKey = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(key, null)); 

                rViewModel = new secSyncMatchDefModel();

                if (contextRequest == null) {
                  contextRequest = GetContextRequest();
                }
                
                SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef rBusinessObject = SOLLAVO.Core.Security.BR.secSyncMatchDefsBR.Instance.GetByKey(guidKey, GetUseMode(), contextRequest, includes);
                if (rBusinessObject != null)
                    rViewModel.Bind(rBusinessObject);
                else
                    return null;
            }
            else
            {
                rViewModel = result;
            }

            rViewModel.IsNew = false;
            return rViewModel;
        }

        #endregion

        #region GetContextModel

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secSyncMatchDefModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Get uimodel to work.
        /// </summary>
        /// <param name="formMode">It defines the type of form. List by default.</param>
        /// <param name="id">Object key</param>
        /// <returns>Uimodel</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secSyncMatchDefModel model, bool decript, Guid? id)
        {
            SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel> uiModel = new SOLLAVO.Core.Api.Models.UIModel<secSyncMatchDefModel>(true, "secSyncMatchDefs");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secSyncMatchDef";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secSyncMatchDef";
            uiModel.EntitySetName = "secSyncMatchDefs";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secSyncMatchDefs";
            uiModel.PropertyKeyName = "GuidSyncMatchDef";
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Descending;

            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.Create:
                    //All properties visible except id or ForeignKeyField
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey != true).ToList().ForEach(p => p.IsHidden = false);

                    //Hide sistem or internal properties
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Update:
                    //All properties visible except id or ForeignKeyField
                    uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id && p.IsForeignKey != true && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Delete:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Execute:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Show:
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidSyncMatchDef") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidSyncMatchDef").IsHidden = false;
                    }
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.List:
                    break;
                default:
                    break;
            }

            SetDefaultProperties(uiModel);
            return uiModel;
        }

        #endregion

        #endregion

        private SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs.secSyncMatchDefModel> e;
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties;
    }
}
