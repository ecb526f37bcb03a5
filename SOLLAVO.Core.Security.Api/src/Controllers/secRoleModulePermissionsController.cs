/*
 * Serves records that link a module, a role and a permission with an IsAllowed flag, and supplies
 * the UI metadata that describes them. Write actions convert each incoming model with
 * GetBusinessObject and pass it to the business singleton secRoleModulePermissionsBR.Instance,
 * while read actions bind each returned business object into a fresh model with Bind.
 * GetContextModel asks GetProperties for the column list, which is built once and kept in
 * _properties, then changes IsHidden on those columns for the form mode. GetByForShow joins both
 * halves: it fetches and binds the records, attaches ByCriteria metadata and passes the result
 * through Showing. Single records are found by a three-part Guid key in GetByKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route resolves to SOLLAVOCoreSecurity/secRoleModulePermissions, because [area] takes the
    /// Area value and [controller] takes the class name without its Controller suffix. The
    /// ApiExplorerSettings(IgnoreApi = true) attribute on the methods that carry it keeps each of
    /// them out of generated API descriptions.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secRoleModulePermissionsController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>
    {

        #region OnVirtual methods, these methods call a virtual to get context stuff

        /// <summary>
        /// This hook and the four that follow it have empty bodies, so the model carried by e goes
        /// back to the base class exactly as it arrived.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>> e)
        {
            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>> e)
        {
            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>> e)
        {
            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>> e)
        {
            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>> e)
        {
            
        }

        /// <summary>
        /// A null ValidResult stays null, since the nullable value is passed through as is.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Whatever result the base authorization produced is returned unchanged.
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record from data.Item. GetBusinessObject converts the posted model, and
        /// Create receives it together with the caller's context.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secRoleModulePermissionModel> data, ContextRequest contextRequest)
        {
            // The entity returned by Create is kept so that a response model reflects what the
            // business layer produced rather than what was posted.
            var responseElement = SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            
            // With no ReturnType only the status is returned. "key" returns just the new Id, and
            // any other value returns the whole created model.
            if (data.ReturnType!=null){
            
                // The response model is built only when a ReturnType was sent, and it wraps the
                // entity Create returned.
                var el = new secRoleModulePermissionModel(responseElement);
            
                // The comparison is exact and case sensitive: ReturnType "key" yields only el.Id,
                // while "Key" or "full" falls to the else branch and yields the whole model.
                if (data.ReturnType=="key")
                    return ResolveApiResponse("success", null, null, el.Id);
                else
                    return ResolveApiResponse("success", null, null, el);
            }

            // Reached only when ReturnType is null. An empty string is not null, so it takes the
            // branch above and returns the whole model.
            return ResolveApiResponse("success", null);
        }

        /// <summary>
        /// Creates every item in data.Items through a single CreateBulk call, unlike ApiCreateGen,
        /// which reads data.Item.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secRoleModulePermissionModel> data, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission> lt = new List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission>();
            // Every model is converted before the bulk create, so one failed conversion stops the
            // whole call before anything is sent to the business layer. Exceptions here are not
            // caught.
            foreach (secRoleModulePermissionModel el in data.Items)
            {
                lt.Add(el.GetBusinessObject());
            }

            // The response carries only the status. None of the created records or keys are
            // returned, even when ReturnType is set.
            SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.CreateBulk(lt, contextRequest);
            return ResolveApiResponse("success", null);
        }

        /// <summary>
        /// Forwards unchanged to GetByJson, which adds the context fallback and the REST error
        /// handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Returns the paged JSON list through GetByJsonBase after making sure a context with a
        /// company and a user is in place.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context lacking a company or a user is replaced entirely with the current request
            // context, not merged with it.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest  = GetContextRequest();

            // Only REST requests turn an exception into a JSON error body. For other requests the
            // exception propagates to the caller.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                // Both branches make the same GetByJsonBase call. They differ only in whether an
                // exception is caught.
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (System.Exception ex)
                {
                    // The error body is built here with Json directly, with the fields status,
                    // code and message, whereas the delete and update paths build theirs through
                    // ResolveApiResponse.
                    return Json(new { status = "error", code = "exception", message = ex.Message });
                }
            }

        }

        
        /// <summary>
        /// Returns how many records match filter from the business GetCount, without binding any
        /// models.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The count uses the same filter syntax as GetBy and returns a bare Int32 inside the
            // success wrapper.
            Int32 responseElement = SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, responseElement);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is passed as true, so id must be the plain pipe-separated key, for example
            // "A|B|C" with three Guid texts, not the dash-encoded form.
            secRoleModulePermissionModel responseElement = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, responseElement);
        }

        /// <summary>
        /// Deletes the given models as one batch after converting each one to a business object.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secRoleModulePermissionModel> models, ContextRequest contextRequest)
        {
            // Conversion happens outside the try block, so a failure while converting a model
            // escapes uncaught. Only the business call's errors become an error response.
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission> lt = new List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission>();
            // A null models list throws at this foreach before the try is entered. An empty list
            // still reaches Delete as an empty batch.
            foreach (secRoleModulePermissionModel model in models)
            {
                lt.Add(model.GetBusinessObject());
            }

            try
            {           
                // All records go to the business layer in one Delete call, so whether a failure
                // partway through leaves some of them deleted is decided there, not here.
                SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.Delete(lt, contextRequest);

                // REST callers get the standard wrapper; other callers get the plain text "ok".
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null);
                else
                    return Content("ok");
            }
            catch (System.Exception ex)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", ex.Message);
                else
                    return Json(ex.Message);
            }
        }

        /// <summary>
        /// Updates each model one at a time, choosing a partial or a full update from the request's
        /// CustomQuery.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secRoleModulePermissionModel> models, ContextRequest contextRequest)
        {
            // As in ApiDeleteGen, conversion sits before the try, so a model that fails to convert
            // stops the call before any update runs.
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission> lt = new List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission>();
            foreach (secRoleModulePermissionModel model in models)
            {
                lt.Add(model.GetBusinessObject());
            }

            // contextRequest and its CustomQuery must not be null, because
            // SpecificProperties.Count is read with no check. A null there raises an exception
            // that the catch below turns into an error response.
            try
            {
                // When the request names specific properties, each item goes through UpdateAgile
                // instead of a full Update. Items are sent one at a time, and an exception stops
                // the loop, so items after the failing one are not attempted.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission item in lt)
                    {
                        // UpdateAgile receives the same contextRequest, which still carries the
                        // SpecificProperties list that chose this branch.
                        SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission item in lt)
                    {
                        // With no named properties, each item goes through a full Update.
                        SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.Update(item, contextRequest);
                    }
                }
                // REST callers receive the standard response wrapper. Other callers receive the
                // plain text "ok" on success or the bare exception message as JSON on error.
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null);
                else
                    return Content("ok");
            }
            catch (System.Exception ex)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", ex.Message);
                else
                    return Json(ex.Message);
            }
        }
        #endregion



        private void Validations(secRoleModulePermissionModel model) {
            //Code for model validations
        }




        #region Autentication (login) Action Methods
        //Autentication Common Methods


        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Hands back the object it was given, unchanged.
            return context;
        }
        #endregion




        /// <summary>
        /// GetAll wrapper for LookUps
        /// </summary>
        /// <returns>Lis of Entity object</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secRoleModulePermissionModel> GetAll()
        {
            // An empty filter means every record is returned, sorted ascending by Bytes. No paging
            // is applied, and the context is built fresh without company or user.
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission> responseElement = SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy="Bytes",  SortDirection = SortDirection.Ascending } });
            // One new model is built and bound for each business object, so the list is empty when
            // no record exists.
            var returnData = new List<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>();

            SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel model = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission abo in responseElement)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel();
                // Bind copies the business object's values into the fresh model before it is
                // added.
                model.Bind(abo);
                returnData.Add(model);
            }

            return returnData;
        }




        #region Properties


        /// <summary>
        /// GetProperties is a common method
        /// </summary>
        /// <param name="uiModel"></param>
        /// <param name="specificProperties"></param>
        /// <returns>List Of PropertyDefinition class</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted false and no id. Once the column cache is filled, those
            // arguments no longer change the result.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Column cache for this controller instance, null until the first GetProperties call fills
        /// it. With the default per-request controller activation it lasts for one request.
        /// </summary>
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means every column is wanted. Otherwise only the
            // columns named in it are added.
            bool? propAsked = true;
            // For example, specificProperties {"Bytes","secRole"} sets propAsked to false, so only
            // the Bytes and secRole columns are added. An empty array leaves it true, and all
            // twelve columns are added.
            if (specificProperties != null && specificProperties.Length > 0)
                propAsked = false;


            List<SOLLAVO.Core.Api.Models.CustomProperty> cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

            #region define columns

            // The column list is built once per controller instance and stored in _properties.
            // Every later call returns that same list, whatever specificProperties, uiModel,
            // decripted or id it is given. Callers then change IsHidden on those shared objects,
            // so changes made in one context carry over into the next call on this instance.
            if (_properties == null)
            {
                var columns = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();

                // When decripted is false, dashes in the id become slashes and
                // Utils.GetPropertyKey extracts its GuidModule part. When decripted is true and id
                // has a value, that Guid's text replaces it. When decripted is true and id is
                // null, the raw value is kept.
                string routeValue = GetRouteDataOrQueryParam("id");
                if (routeValue != null)
                {
                    if (!decripted)
                        routeValue = Utils.GetPropertyKey(routeValue.Replace("-", "/"), "GuidModule");
                    else if (id.HasValue)
                        routeValue = id.Value.ToString();
                }

                bool containProps = true;

                bool hideForeignKeys = false;

                // hideForeignKeys becomes true only for the Edit, New and Show context types; for
                // ByCriteria, Delete and Undefined it stays false. uiModel must not be null while
                // the cache is still empty, because ContextType is read from it here.
                if (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Edit || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.New || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Show)
                    hideForeignKeys = true;

                #region UpdatedDate
                // Each column gets its own new CustomProperty list, so the lookup entries added
                // for one column never leak into another. The Order values run from 101 to 112.
                // UpdatedDate is added first but carries the highest Order, 112.
                containProps = propAsked == true || specificProperties.Contains("UpdatedDate");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    // Only this column sets IsUpdatedDate, and it is also the column
                    // GetContextModel sorts the list by.
                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 112,

                                CustomProperties = cstProperties,

                                PropertyName = "UpdatedDate",
                                
            MaxLength = 0,
            Nullable = true,

                                IsDefaultProperty = false,
                                SortBy = "UpdatedDate",
                                IsUpdatedDate = true,
                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate,
                                TypeName = "DateTime"


, IsNavigationProperty = false
, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region CreatedDate
                // CreatedDate carries Order 101, the lowest, even though it is added second.
                containProps = propAsked == true || specificProperties.Contains("CreatedDate");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 101,

                                CustomProperties = cstProperties,

                                PropertyName = "CreatedDate",
                                
            MaxLength = 0,
            Nullable = true,

                                IsDefaultProperty = false,
                                SortBy = "CreatedDate",
                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate,
                                TypeName = "DateTime"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region GuidModule
                containProps = propAsked == true || specificProperties.Contains("GuidModule");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    // GuidModule, GuidRole and GuidPermission are the three parts of the record's
                    // key. Each is marked required, hidden and ParentKey. The New and Edit
                    // branches of GetContextModel exclude ParentKey columns and foreign keys when
                    // they unhide fields, so these three stay hidden in forms.
                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                    Order = 102,
                                    IsForeignKey = true,
                                CustomProperties = cstProperties,

                                PropertyName = "GuidModule",
                                
            MaxLength = 0,
            IsRequired = true,
            IsHidden = true,

                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.ParentKey,

                                IsDefaultProperty = false,
                                
                                SortBy = "GuidModule",
                                TypeName = "Guid"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region GuidRole
                // GuidRole mirrors GuidModule apart from its name, its sort key and Order 103.
                containProps = propAsked == true || specificProperties.Contains("GuidRole");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                    Order = 103,
                                    IsForeignKey = true,
                                CustomProperties = cstProperties,

                                PropertyName = "GuidRole",
                                
            MaxLength = 0,
            IsRequired = true,
            IsHidden = true,

                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.ParentKey,

                                IsDefaultProperty = false,
                                
                                SortBy = "GuidRole",
                                TypeName = "Guid"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region GuidPermission
                // GuidPermission mirrors GuidModule apart from its name, its sort key and Order
                // 104.
                containProps = propAsked == true || specificProperties.Contains("GuidPermission");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                    Order = 104,
                                    IsForeignKey = true,
                                CustomProperties = cstProperties,

                                PropertyName = "GuidPermission",
                                
            MaxLength = 0,
            IsRequired = true,
            IsHidden = true,

                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.ParentKey,

                                IsDefaultProperty = false,
                                
                                SortBy = "GuidPermission",
                                TypeName = "Guid"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region UpdatedBy
                // UpdatedBy is tagged AuditUser, while CreatedBy below is tagged CreatedUser. Both
                // are nullable Guids.
                containProps = propAsked == true || specificProperties.Contains("UpdatedBy");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 105,

                                CustomProperties = cstProperties,

                                PropertyName = "UpdatedBy",
                                
            MaxLength = 0,
            Nullable = true,

                                IsDefaultProperty = false,
                                SortBy = "UpdatedBy",
                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.AuditUser,
                                TypeName = "Guid"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region CreatedBy
                containProps = propAsked == true || specificProperties.Contains("CreatedBy");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 106,

                                CustomProperties = cstProperties,

                                PropertyName = "CreatedBy",
                                
            MaxLength = 0,
            Nullable = true,

                                IsDefaultProperty = false,
                                SortBy = "CreatedBy",
                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedUser,
                                TypeName = "Guid"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region IsAllowed
                // IsAllowed sets no SystemProperty and is not a foreign key, so in New mode it is
                // unhidden and stays visible. It is the only non-navigation column a new-record
                // form shows, next to the three lookups.
                containProps = propAsked == true || specificProperties.Contains("IsAllowed");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 107,

                                CustomProperties = cstProperties,

                                PropertyName = "IsAllowed",
                                
            MaxLength = 0,
            Nullable = true,

                                IsDefaultProperty = false,
                                
                                SortBy = "IsAllowed",
                                TypeName = "Boolean"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region Bytes
                containProps = propAsked == true || specificProperties.Contains("Bytes");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();




                    // Bytes is the only column flagged as the default property and as the
                    // Description system property. It is also the sort key used by GetAll.
                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 108,

                                CustomProperties = cstProperties,

                                PropertyName = "Bytes",
                                
            MaxLength = 0,
            Nullable = true,

                                IsDefaultProperty = true,
                                SortBy = "Bytes",
                                SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Description,
                                TypeName = "Int32"
,
                                IsNavigationProperty = false
,
                                IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion



                #region secModule
                containProps = propAsked == true || specificProperties.Contains("secModule");
                if (containProps)
                {
                    // Each navigation column pairs a lookup with a foreign key. The lookup calls
                    // GetAll on the related set, displays its text field and stores its key field.
                    // The FiltrablePropertyPathName entry names the path a filter uses to reach
                    // that key. secRole shows RoleName; secModule and secPermission show Name.
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // The Fk entry carries this controller's own set name,
                    // secRoleModulePermissions, while BusinessObjectSetName carries the related
                    // set.
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secRoleModulePermissions" });
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });


                    // IsRequired is true but IsHidden is not set, so this lookup's visibility
                    // comes from the per-mode rules in GetContextModel. SortBy uses
                    // secModule.Name, the display text, rather than the GuidModule key.
                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 109,
                                ModuleKey = "SOLLAVOCoreSecurity",
                                BusinessObjectKey = "secModule",
                                BusinessObjectSet = "secModules",

                                PropertyNavigationKey = "GuidModule",
                                PropertyNavigationText = "Name",
                                NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.ManyToOne,
                                GetMethodName = "GetAll",
                                GetMethodParameters = "",
                                GetMethodDisplayText = "Name",
                                GetMethodDisplayValue = "GuidModule",

                                CustomProperties = cstProperties,

                                PropertyName = "secModule",
                                
            MaxLength = 0,
            IsRequired = true,

                                IsDefaultProperty = false,
                                
                                SortBy = "secModule.Name",

            TypeName = "SOLLAVOCoreSecurityModel.secModule"
, IsNavigationProperty = true
, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules"});
                }
                #endregion



                #region secRole
                // Built like secModule, with Order 110 and RoleName as both the display text and
                // the sort path.
                containProps = propAsked == true || specificProperties.Contains("secRole");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secRoleModulePermissions" });
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secRole.GuidRole" });
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secRoles" });


                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 110,
                                ModuleKey = "SOLLAVOCoreSecurity",
                                BusinessObjectKey = "secRole",
                                BusinessObjectSet = "secRoles",

                                PropertyNavigationKey = "GuidRole",
                                PropertyNavigationText = "RoleName",
                                NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.ManyToOne,
                                GetMethodName = "GetAll",
                                GetMethodParameters = "",
                                GetMethodDisplayText = "RoleName",
                                GetMethodDisplayValue = "GuidRole",

                                CustomProperties = cstProperties,

                                PropertyName = "secRole",
                                
            MaxLength = 0,
            IsRequired = true,

                                IsDefaultProperty = false,
                                
                                SortBy = "secRole.RoleName",

            TypeName = "SOLLAVOCoreSecurityModel.secRole"
, IsNavigationProperty = true
, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secRoles"});
                }
                #endregion



                #region secPermission
                // Built like secModule, with Order 111 and Name as the display text.
                containProps = propAsked == true || specificProperties.Contains("secPermission");
                if (containProps)
                {
                    cstProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secRoleModulePermissions" });
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secPermission.GuidPermission" });
                    cstProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secPermissions" });


                    columns.Add(
                            new SOLLAVO.Core.Api.Models.PropertyDefinition()
                            {
                                Order = 111,
                                ModuleKey = "SOLLAVOCoreSecurity",
                                BusinessObjectKey = "secPermission",
                                BusinessObjectSet = "secPermissions",

                                PropertyNavigationKey = "GuidPermission",
                                PropertyNavigationText = "Name",
                                NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.ManyToOne,
                                GetMethodName = "GetAll",
                                GetMethodParameters = "",
                                GetMethodDisplayText = "Name",
                                GetMethodDisplayValue = "GuidPermission",

                                CustomProperties = cstProperties,

                                PropertyName = "secPermission",
                                
            MaxLength = 0,
            IsRequired = true,

                                IsDefaultProperty = false,
                                
                                SortBy = "secPermission.Name",

            TypeName = "SOLLAVOCoreSecurityModel.secPermission"
, IsNavigationProperty = true
, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secPermissions"});
                }
                #endregion

                // For instance, a first call that asks only for {"Bytes"} leaves a one-column
                // cache, and a later full request on this instance still receives that single
                // column.
                _properties = columns;

                return _properties;
            }
            else
            { 
                return _properties;
            
            
            } //Get from cache
                




            #endregion

        }
        #endregion

        #region Showing
        SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel> e = null;



        /// <summary>
        /// Runs the layout hook on the UIModel, applies the AllFields override, and writes the
        /// result back through ref.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secRoleModulePermissionModel> uiModel)
        {
            SOLLAVO.Core.Api.MyEventArgs<UIModel<secRoleModulePermissionModel>> myEventArgs = new SOLLAVO.Core.Api.MyEventArgs<UIModel<secRoleModulePermissionModel>>() { UIModel = uiModel };
            // OnVirtualLayoutSettings receives the model inside myEventArgs. An override may
            // adjust it or replace myEventArgs.UIModel, and whatever that property holds
            // afterwards is what the caller gets.
            OnVirtualLayoutSettings(this, myEventArgs);

            // When the API wrapper asks for all fields, every column is unhidden, overriding the
            // per-mode hiding done in GetContextModel.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // The column objects come from the shared cache, so this unhiding stays on them
                // for later calls on the same instance.
                myEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // ref lets the caller's variable, ui in GetByForShow, point at the model left in
            // myEventArgs.
            if (myEventArgs != null)
                uiModel = myEventArgs.UIModel;
        }


        /// <summary>
        /// Fetches a page of records for the list view and returns them together with their
        /// ByCriteria UI metadata.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secRoleModulePermissionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {

            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // For example, filter "a%3D1" becomes "a=1", and with ?q=b the final filter is "a=1b".
            // The Request null check lets this run when no HTTP request is attached.
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))  filter += Request.Query["q"].ToString();

            // A missing context is built from the current global context, not from
            // GetContextRequest as the other paths do.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // Paging, ordering, the current use mode and extraParams go straight to the business
            // GetBy. No paging defaults are applied here.
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission> responseElement = SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel model = null;
            List<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel> returnData = new List<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>();
            // Each returned business object is bound into a new model. An empty result gives an
            // empty Items list.
            foreach (SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission item in responseElement)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel();
                model.Bind(item);
                returnData.Add(model);
            }

            // The UI metadata is always built for the ByCriteria list mode, whatever the caller
            // asked for.
            SOLLAVO.Core.Api.Models.UIModel<secRoleModulePermissionModel> ui = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.ByCriteria, null);
            ui.Items = returnData;

            // Showing runs last, so the layout hook and the AllFields override see the items
            // already attached.
            Showing(ref ui);
            return ui;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secRoleModulePermissionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Only the bound items are returned; the UI metadata built alongside them is
            // discarded.
            SOLLAVO.Core.Api.Models.UIModel<secRoleModulePermissionModel> responseElement = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            // Items comes from GetByForShow, so the filter decoding, the q suffix and the context
            // fallback there apply here too.
            return responseElement.Items;
        }

        #endregion

        #region GetByKey

        /// <summary>
        /// Looks up by key with no includes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secRoleModulePermissionModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Looks up with includes but no context. The four-argument overload then fills the context
        /// from GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secRoleModulePermissionModel GetByKey(string id, string includes, bool dec) {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Parses the key, loads the record and returns it as a model, or returns null when nothing
        /// matches.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secRoleModulePermissionModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel model = null;
            SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel> _e = null;
            // val is the dash-to-slash form, used only on the encoded path. The dec path splits
            // the untouched id, and a null id already throws here at id.Replace.
            string val = id.Replace("-", "/");
            bool cancel = false;
            secRoleModulePermissionModel item = null;
            if (_e != null)
            {
                cancel = _e.Cancel;
                item = _e.Item;
            }
            if (!cancel && item == null)
            {
                // The three parts of the key passed to the business GetByKey are read from the same
                // id, each by its own name (module, role, permission). When dec is true the id is the
                // plain key, "module|role|permission" as the business object's Key gives it, and each
                // part is taken by its place. Otherwise its dashes become slashes and
                // Utils.GetPropertyKey resolves it first. Either way, new Guid throws
                // FormatException on text it cannot parse, and that exception is not caught here.
                Guid guidModule = Guid.Empty;
                // Worked case with dec true: id "A|B|C", where A, B and C are Guid texts, gives
                // module A, role B and permission C. An id with fewer than three parts makes the
                // index read throw IndexOutOfRangeException.
                if (dec)
                    guidModule = new Guid(id.Split('|')[0]);
                else
                    guidModule = new Guid(Utils.GetPropertyKey(val, "GuidModule"));
                Guid guidRole = Guid.Empty;
                if (dec)
                    guidRole = new Guid(id.Split('|')[1]);
                else
                    guidRole = new Guid(Utils.GetPropertyKey(val, "GuidRole"));

                Guid guidPermission = Guid.Empty;
                if (dec)
                    guidPermission = new Guid(id.Split('|')[2]);
                else
                    guidPermission = new Guid(Utils.GetPropertyKey(val, "GuidPermission"));

                // model is created before the lookup. When nothing is found it is dropped and null
                // is returned.
                model = new SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel();
                // A missing context is filled from GetContextRequest, the same fallback GetByJson
                // uses.
                if (contextRequest == null)
                {
                    contextRequest =  GetContextRequest();
                }

                // includes is passed on as given. It is null when this is reached from the
                // three-argument overload that takes a context.
                SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission responseElement = SOLLAVO.Core.Security.BR.secRoleModulePermissionsBR.Instance.GetByKey(guidModule, guidRole, guidPermission, GetUseMode(), contextRequest, includes);
                // If no record matches the key, null is returned to the caller and IsNew is left
                // unset. ApiGetByKeyJson then passes that null on as a success response.
                if (responseElement != null)
                    model.Bind(responseElement);
                else
                    return null;
            }
            else
                model = item;

            // A loaded record is always flagged as existing, so a form built from it takes the
            // edit path rather than the create path.
            model.IsNew = false;
            return model;
        }

        #endregion

        #region get context properties

        /// <summary>
        /// Passes decript false and no id, so if GetProperties fills the cache on this call, it
        /// resolves the route id through Utils.GetPropertyKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secRoleModulePermissionModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secRoleModulePermissionModel model) { return GetContextModel(formMode, model, false, null); }


        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secRoleModulePermissionModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secRoleModulePermissionModel model, bool decript, Guid? id)
        {

            SOLLAVO.Core.Api.Models.UIModel<
            SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel
            > uiModel = new SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions.secRoleModulePermissionModel>(true, "secRoleModulePermissions");

            // UseMode holds the same GetUseMode() value that the business calls in GetByForShow
            // and GetByKey receive.
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);

            
            // ContextType must be set before GetProperties runs, because GetProperties reads it to
            // decide hideForeignKeys while building the columns.
            uiModel.ContextType = formMode;

            // Id and EntityKey use the singular name, while EntitySetName and ControllerAction use
            // the plural one that matches the route.
            uiModel.Id = "secRoleModulePermission";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secRoleModulePermission";
            uiModel.EntitySetName = "secRoleModulePermissions";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secRoleModulePermissions";
            uiModel.PropertyKeyName = "GuidModule";
            // decript and id matter only when the cache is still empty. Otherwise the stored list
            // comes back unchanged.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // The list opens newest first by UpdatedDate, while PropertyKeyName names only
            // GuidModule out of the three-part key.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Descending;
            // Each mode changes only IsHidden. No columns are added or removed here.
            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.New:
                    // The order of these two steps matters. Every field that is not a foreign key
                    // and not Id is unhidden first. Then every system field except the ParentKey
                    // ones is hidden again through SetHide, so audit columns and Bytes end up
                    // hidden on a new record.
                    uiModel.Properties.Where(p => p.PropertyName!= "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.ParentKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Edit:
                    // In Edit, system fields other than ParentKey stay visible. This includes
                    // audit dates and users, which New hides.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.ParentKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    { }
                    break;
                // Delete leaves every IsHidden as it is, so the columns keep the value they were
                // declared with or were left with by an earlier call.
                case SOLLAVO.Core.Api.UIModelContextTypes.Delete:

                    break;
                // Show likewise changes nothing, even though GetProperties computes
                // hideForeignKeys as true for this mode.
                case SOLLAVO.Core.Api.UIModelContextTypes.Show:

                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.ByCriteria:

                    // The list view unhides UpdatedDate, Bytes and the three key Guids. Each
                    // lookup is null-checked because a cached list built from specificProperties
                    // may lack any of them.
                    if (uiModel.Properties.Find(p=>p.PropertyName=="UpdatedDate")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p=>p.PropertyName=="Bytes")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p=>p.PropertyName=="GuidModule")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidModule").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p=>p.PropertyName=="GuidRole")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidRole").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p=>p.PropertyName=="GuidPermission")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidPermission").IsHidden = false;
                    }
                    
                    break;
                // Undefined and any other value also leave visibility untouched, as Delete and
                // Show do.
                case SOLLAVO.Core.Api.UIModelContextTypes.Undefined:
                    break;
                default:
                    break;
            }

            // The default properties are applied after the per-mode visibility changes, as the
            // last step before the model is returned.
            SetDefaultProperties(uiModel);
            // GetByForShow fills Items on this same instance after it is returned.
            return uiModel;
        }
        #endregion
    }
}
