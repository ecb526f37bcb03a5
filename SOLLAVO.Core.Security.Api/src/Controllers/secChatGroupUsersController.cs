/*
 * Serves the records that link a user to a chat group by overriding hooks of ControllerBase under
 * the SOLLAVOCoreSecurity area route. Each record has its own Guid key, the two foreign keys, a
 * creation date and an owner flag. Incoming models become business objects through
 * GetBusinessObject and go to secChatGroupUsersBR.Instance for create, read, count, update and
 * delete. Read results are bound back into secChatGroupUserModel instances. UI field descriptions
 * are built by GetContextModel, which takes property definitions from GetProperties (cached in
 * _properties for the life of the controller instance) and then sets visibility per form mode.
 * Update and delete answer through ResolveApiResponse when IsRESTRequest is true, and with plain
 * content or JSON otherwise.
 */
using Microsoft.AspNetCore.Http.Features;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models.secChatGroupUsers;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.My;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Dynamic;
using System.Linq.Expressions;
using System.Data;
using Microsoft.AspNetCore.Mvc;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    ///     secChatGroupUsersController
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secChatGroupUsersController : ControllerBase<secChatGroupUserModel>
    {
        /// <summary>
        ///     Gets _properties.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
        private ControllerEventArgs<secChatGroupUserModel> e = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secChatGroupUserModel>> e)
        {
            //Executed when the Filter UIModel is generated
        }

        /// <summary>
        /// Used to add custom options to an Export action.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secChatGroupUserModel>> e)
        {
            //Used to extend Export actions
        }

        /// <summary>
        /// Used to switch the file interface to return
        /// ex:
        /// Datatable table = // Your custom data stream
        /// e.ExportInterface = table;
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secChatGroupUserModel>> e)
        {
            //Used to modify the download Interface
        }

        /// <summary>
        /// OnVirtual Showing Generic
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secChatGroupUserModel>> e)
        {
            // Used to modify the UIModel
        }


        /// <summary>
        /// OnVirtual UISettings Generic
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secChatGroupUserModel>> e)
        {
            // Used to modify the UISettings
        }



        /// <summary>
        ///     On Authorization Base.
        /// </summary>
        /// <param name="e">
        ///     The e <see cref="AuthorizationEventArgs" />.
        /// </param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Passes the base authorization outcome through unchanged, so this controller adds no
            // access rule of its own. A null ValidResult is returned as null.
            return e.ValidResult;
        }

        /// <summary>
        /// This method responds to post and put requests, the method name is not used.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secChatGroupUserModel> data, ContextRequest contextRequest)
        {
            // The payload below is built from the item the business layer returns, not from the
            // submitted model, so any value the business layer sets during creation is what the
            // caller sees.
            secChatGroupUser item = secChatGroupUsersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // ReturnType picks the payload. Null gives a success response with no data, and "key"
            // gives only the Id of the saved record. Any other non-null value, even an empty
            // string, gives the whole rebuilt model; for example, ReturnType "full" returns the
            // complete secChatGroupUserModel.
            if (data.ReturnType != null)
            {
                secChatGroupUserModel savedData = new secChatGroupUserModel(item);
                if (data.ReturnType == "key")
                    return ResolveApiResponse(eResponseStatus.success, null, null, savedData.Id);
                return ResolveApiResponse(eResponseStatus.success, null, null, savedData);
            }
            return ResolveApiResponse(eResponseStatus.success, null, null, null);
        }

        /// <summary>
        /// This method responds to post and put requests, the method name is not used.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secChatGroupUserModel> data, ContextRequest contextRequest)
        {
            // All submitted models are converted first, and the whole list goes to the business
            // layer in a single CreateBulk call. No created items are returned, and an empty Items
            // list is still passed through.
            List<secChatGroupUser> items = new List<secChatGroupUser>();

            // data.Items must not be null, or this loop throws before anything reaches the
            // business layer.
            foreach (secChatGroupUserModel item in data.Items)
                items.Add(item.GetBusinessObject());

            secChatGroupUsersBR.Instance.CreateBulk(items, contextRequest);

            return ResolveApiResponse(eResponseStatus.success, null, null, null);
        }


        #region GET
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter
                                   , int? pageSize
                                   , int? page
                                   , string orderBy
                                   , string orderDir
                                   , ContextRequest contextRequest
                                   , object[] extraParams)
        {
            // Filtered, paged reads delegate to GetByJson, which fills in the context and shapes
            // errors for REST callers.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }



        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter
                                   , int? pageSize
                                   , int? page
                                   , string orderBy
                                   , string orderDir
                                   , ContextRequest contextRequest
                                   , object[] extraParams)
        {

            // Ensure contextRequest with company and User
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                // A context lacking a company or a user is replaced wholesale by
                // GetContextRequest, so a partial context passed in is discarded rather than
                // completed.
                contextRequest = GetContextRequest();
            }

            // Non-REST callers get exceptions raised to the framework; REST callers receive a JSON
            // error object carrying a generic error message instead.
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
                    // Only this fixed anonymous object is returned and no status code is set here,
                    // so REST callers must read its status field to detect the failure.
                    return Json(new { status = "error", errors = "exception", message = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// This method responds to GetByCount requests, the method name is not used.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the records matching the raw filter string in the business layer and returns
            // the number as the payload. No paging applies.
            int result = secChatGroupUsersBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse(eResponseStatus.success, null, null, result);
        }

        /// <summary>
        /// This method responds to Get By Key requests, the method name is not used.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing true as dec makes GetByKey parse id directly as a Guid instead of decoding
            // it first. When no record matches, model is null and is still sent with a success
            // status.
            secChatGroupUserModel model = GetByKey(id,
                contextRequest,
                true);
            return ResolveApiResponse(eResponseStatus.success, null, null, model);
        }

        #endregion

        #region DELETE

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secChatGroupUserModel> models, ContextRequest contextRequest)
        {
            // All models are converted before the try block, so a failure while building business
            // objects is not caught here and does not produce the error response below.
            List<secChatGroupUser> bObjects = new List<secChatGroupUser>();

            foreach (secChatGroupUserModel model in models)
            {
                bObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // Every object is deleted in one business-layer call. On success, REST callers get
                // a success response and other callers get the literal text "ok".
                secChatGroupUsersBR.Instance.Delete(bObjects, contextRequest);

                //Old MVC4 requests response 'ok' if the reuest is ajax
                if (IsRESTRequest)
                    return ResolveApiResponse(eResponseStatus.success, null, null, null);

                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse(eResponseStatus.error, eResponseErrors.exception, "An error occurred while processing the request.", null);

                // Non-REST failures return the fixed message as a JSON string rather than a status
                // object.
                return Json("An error occurred while processing the request.");
            }
        }

        #endregion

        #region Update

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secChatGroupUserModel> models, ContextRequest contextRequest)
        {
            // As in the delete handler, models are converted outside the try block, so conversion
            // failures escape this method.
            List<secChatGroupUser> bObjects = new List<secChatGroupUser>();

            foreach (secChatGroupUserModel model in models)
            {
                bObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // contextRequest and its CustomQuery must be non-null; otherwise the
                // NullReferenceException is caught below and reported as a failed request. A
                // non-empty SpecificProperties list sends every object to UpdateAgile with that
                // same list of names, for example ["IsOwner"]. An empty list sends each object to
                // the full Update.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (secChatGroupUser bObject in bObjects)
                    {
                        secChatGroupUsersBR.Instance.UpdateAgile(bObject, contextRequest, contextRequest.CustomQuery.SpecificProperties.ToArray());
                    }
                }
                else
                {
                    // Objects are updated one call at a time in list order. An exception on a
                    // later object stops the loop after the earlier calls have already been made.
                    foreach (secChatGroupUser bObject in bObjects)
                    {
                        secChatGroupUsersBR.Instance.Update(bObject, contextRequest);
                    }
                }

                //Old MVC4 requests response 'ok' if the reuest is ajax
                if (IsRESTRequest)
                    return ResolveApiResponse(eResponseStatus.success, null, null, null);

                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse(eResponseStatus.error, eResponseErrors.exception, "An error occurred while processing the request.", null);

                return Json("An error occurred while processing the request.");
            }
        }

        #endregion
        #region Virtual methods

        /// <summary>
        /// Validations to the model, adding errors can be used to avoid insert a record.
        /// </summary>
        private void Validations(secChatGroupUserModel model)
        {
        }

        #endregion

        /// <summary>
        /// Authorization action.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns the context it receives unchanged.
            return context;
        }

        /// <summary>
        /// Gets All.
        /// </summary>
        /// <returns>
        /// </returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secChatGroupUserModel> GetAll()
        {
            // Reads every record with an empty filter, sorted by GuidChatGroupUser in descending
            // order. It uses a fresh ContextRequest rather than the current request's context.
            List<secChatGroupUser> bosecChatGroupUsers = secChatGroupUsersBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "GuidChatGroupUser", SortDirection = SortDirection.Descending } });
            List<secChatGroupUserModel> models = new List<secChatGroupUserModel>();

            secChatGroupUserModel modelsecChatGroupUser = null;
            // Each business object becomes a new model filled by Bind. An empty result gives an
            // empty list, not null.
            foreach (secChatGroupUser bosecChatGroupUser in bosecChatGroupUsers)
            {
                modelsecChatGroupUser = new secChatGroupUserModel();
                modelsecChatGroupUser.Bind(bosecChatGroupUser);
                models.Add(modelsecChatGroupUser);
            }
            return models;
        }

        /// <summary>
        ///     Gets Properties.
        /// </summary>
        /// <param name="uiModel">
        ///     The ui Model <see cref="UIModel" />.
        /// </param>
        /// <param name="specificProperties">
        ///     The specificProperties <see cref="string" />.
        /// </param>
        /// <returns>
        ///     The <see cref="List" />.
        /// </returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Short overload that treats the key as not yet decrypted and passes no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        ///     Gets Properties.
        /// </summary>
        /// <param name="uiModel">
        ///     The ui Model <see cref="UIModel" />.
        /// </param>
        /// <param name="specificProperties">
        ///     The specificProperties <see cref="string" />.
        /// </param>
        /// <returns>
        ///     The <see cref="List" />.
        /// </returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            //Recover specific properties list
            var allProperties = true;

            // A null or empty specificProperties builds every definition. Any entries switch to
            // exact name matching: for example, {"IsOwner", "secUser"} yields only the definitions
            // with Order 104 and 106. Names not defined below are ignored.
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }

            List<CustomProperty> customProperties = new List<CustomProperty>();

            //Add cached model properties
            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();

                var Id = GetRouteDataOrQueryParam("id");
                if (Id != null)
                {
                    if (!decripted)
                    {
                        Id = Utils.GetPropertyKey(Id.Replace("-", "/"), "GuidChatGroupUser");
                    }
                    else
                    {
                        if (id.HasValue)
                            Id = id.Value.ToString();
                    }
                }

                //Create property GuidChatGroupUser
                var includeProperty = true;
                var showProp = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Show)
                    showProp = true;

                // includeProperty is set from allProperties: with no specific list, each
                // block below runs; with a list, only the named properties are added. The showProp
                // result set just above is overwritten and never read.
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidChatGroupUser"))
                {
                    customProperties = new List<CustomProperty>();
                    // The primary key definition is required, hidden by default and tagged
                    // IsPrimaryKey. GetContextModel uses that tag to treat the key differently in
                    // Create and Edit modes.
                    properties.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidChatGroupUser", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.IsPrimaryKey, IsDefaultProperty = true, SortBy = "GuidChatGroupUser", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                //Create property GuidUser
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidUser"))
                {
                    customProperties = new List<CustomProperty>();
                    // GuidUser and GuidChatGroup are marked IsForeignKey, which keeps them out of
                    // the unhiding GetContextModel does in Create and Edit modes.
                    properties.Add(new PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUser", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                //Create property GuidChatGroup
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidChatGroup"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 102, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidChatGroup", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidChatGroup", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                //Create property CreatedDate
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // CreatedDate carries SystemProperty CreatedDate, so GetContextModel hides it
                    // again in Create mode while unhiding it in Edit mode.
                    properties.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                //Create property IsOwner
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("IsOwner"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "IsOwner", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "IsOwner", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                //Create property secChatGroup
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secChatGroup"))
                {
                    customProperties = new List<CustomProperty>();
                    // These custom entries name the reverse collection, the path used to filter by
                    // the related group's key, and the related set name.
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secChatGroupUsers" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secChatGroup.GuidChatGroup" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secChatGroups" });
                    // Many-to-one link to the chat group. The stored key is GuidChatGroup,
                    // NumPersons is the text shown for each choice, and sorting uses
                    // secChatGroup.NumPersons.
                    properties.Add(new PropertyDefinition { Order = 105, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secChatGroup", BusinessObjectSet = "secChatGroups", PropertyNavigationKey = "GuidChatGroup", PropertyNavigationText = "NumPersons", NavigationPropertyType = NavigationPropertyTypes.ManyToOne, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "NumPersons", GetMethodDisplayValue = "GuidChatGroup", CustomProperties = customProperties, PropertyName = "secChatGroup", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secChatGroup.NumPersons", TypeName = "SOLLAVOCoreSecurityModel.secChatGroup", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secChatGroups" });
                }

                //Create property secUser
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secUser"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secChatGroupUsers" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers" });
                    // Follows the same pattern as secChatGroup for the user link: keyed by
                    // GuidUser, and displayed and sorted by UserName.
                    properties.Add(new PropertyDefinition { Order = 106, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser", BusinessObjectSet = "secUsers", PropertyNavigationKey = "GuidUser", PropertyNavigationText = "UserName", NavigationPropertyType = NavigationPropertyTypes.ManyToOne, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "UserName", GetMethodDisplayValue = "GuidUser", CustomProperties = customProperties, PropertyName = "secUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser.UserName", TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers" });
                }

                // Only the list built on this first call is cached. A first call with
                // specificProperties therefore fixes a reduced list for every later call on this
                // instance.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        /// <summary>
        ///     Showing.
        /// </summary>
        /// <param name="uiModel">
        ///     The ui Model <see cref="UIModel" />.
        /// </param>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secChatGroupUserModel> uiModel)
        {
            // Wrapping the model in its own event args lets OnVirtualLayoutSettings adjust it or
            // replace it with another model.
            var e = new MyEventArgs<UIModel<secChatGroupUserModel>>
            {
                UIModel = uiModel
            };
            OnVirtualLayoutSettings(this, e);

            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // When the API wrapper asks for all fields, every property is made visible after
                // the layout hook runs. This overrides any hiding done by the hook or by
                // GetContextModel.
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // Writing e.UIModel back through the ref parameter lets a model swapped in by the hook
            // reach the caller.
            if (e != null)
            { uiModel = e.UIModel; }
        }

        /// <summary>
        /// Method where the getby buttons are redirected
        /// When this method is called it is because there is less than one record in the result
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secChatGroupUserModel> GetByForShow(string filter
                                                          , int? pageSize
                                                          , int? page
                                                          , string orderBy
                                                          , string orderDir
                                                          , ContextRequest contextRequest
                                                          , params object[] extraParams)
        {
            //Check parameters
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // The filter is URL-decoded first, then any non-empty q query value is appended
            // directly with no separator; for example, filter "a" and q "b" give "ab". When
            // Request is null, q is ignored.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();


            // Unlike GetByJson, which uses GetContextRequest, a missing context here becomes a new
            // ContextRequest carrying only SOLLAVO.Core.My.Context.CurrentContext.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // The business layer applies the filter, paging, ordering, the controller's use mode
            // and the extra parameters. Paging values are passed through without checks.
            List<secChatGroupUser> boItems = secChatGroupUsersBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secChatGroupUserModel model = null;
            List<secChatGroupUserModel> models = new List<secChatGroupUserModel>();

            foreach (secChatGroupUser boItem in boItems)
            {
                model = new secChatGroupUserModel();
                model.Bind(boItem);
                models.Add(model);
            }

            // The Index-mode UIModel is built with no model, and the bound list is attached as its
            // Items before the layout hook runs.
            var uiModel = GetContextModel(UIModelContextTypes.Index, (secChatGroupUserModel)null);
            uiModel.Items = models;

            Showing(ref uiModel);

            return uiModel;
        }

        /// <summary>
        ///     Gets By.
        /// </summary>
        /// <param name="filter">
        ///     The filter <see cref="string" />.
        /// </param>
        /// <returns>
        ///     The <see cref="secChatGroupUserModel" />.
        /// </returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secChatGroupUserModel> GetBy(string filter
                                                          , int? pageSize
                                                          , int? page
                                                          , string orderBy
                                                          , string orderDir
                                                          , ContextRequest contextRequest
                                                          , params object[] extraParams)
        {
            // Runs the full UI pipeline, including Showing and the layout hook, then returns only
            // the items. Any change a hook makes to the items therefore reaches this caller too.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        /// <summary>
        /// Method where the details are redirected
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secChatGroupUserModel GetByKey(string id
                                  , ContextRequest contextRequest
                                  , bool dec)
        {
            // Overload that passes null includes along with the given context.
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Method where the details are redirected
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secChatGroupUserModel GetByKey(string id
                                  , string includes
                                  , bool dec)
        {
            // Overload without a context. The main GetByKey then falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Method where the details are redirected
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secChatGroupUserModel GetByKey(string id
                                   , string includes
                                   , ContextRequest contextRequest
                                   , bool dec)
        {
            secChatGroupUserModel model = null;

            ControllerEventArgs<secChatGroupUserModel> e = null;

            // Encoded keys carry dashes in place of slashes, and these are restored before
            // Utils.GetPropertyKey decodes the key.
            var keyTemp = id.Replace("-", "/"); //because id is guid
            var cancel = false;
            secChatGroupUserModel Item = null;

            if (e != null)
            {
                cancel = e.Cancel;
                Item = e.Item;
            }

            if (!cancel && Item == null)
            {
                var guid = Guid.Empty;
                // With dec true, id must already be a Guid string; otherwise the restored key is
                // decoded first. In both paths a malformed string makes new Guid throw, and this
                // method does not catch it.
                if (dec)
                {
                    guid = new Guid(id);
                }
                else
                {
                    guid = new Guid(Utils.GetPropertyKey(keyTemp, null));
                }

                model = new secChatGroupUserModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // Returns null when the business layer finds no record; otherwise the found record
                // is bound into the new model.
                secChatGroupUser boItem = secChatGroupUsersBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);

                if (boItem != null)
                    model.Bind(boItem);
                else
                    return null;
            }
            else
            {
                model = Item;
            }

            // A loaded record is flagged as existing rather than new before it is returned.
            model.IsNew = false;

            return model;
        }


        /// <summary>
        ///     Gets ContextModel.
        /// </summary>
        /// <param name="formMode">
        ///     The form Mode <see cref="UIModelContextTypes" />.
        /// </param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secChatGroupUserModel> GetContextModel(UIModelContextTypes formMode, secChatGroupUserModel model)
        {
            // Overload for callers without a decrypted id: the key is treated as encoded and no id
            // is supplied.
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        ///     Gets ContextModel.
        /// </summary>
        /// <param name="formMode">
        ///     The form Mode <see cref="UIModelContextTypes" />.
        /// </param>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secChatGroupUserModel> GetContextModel(UIModelContextTypes formMode, secChatGroupUserModel model, bool decript, Guid? id)
        {
            var uiModel = new UIModel<secChatGroupUserModel>(true, "secChatGroupUsers");
            // The use mode and override app come from the controller, so the UI model reflects the
            // current request's settings.
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            //Mandatory to use API without binding the UIModel, to detect the keyProperty
            uiModel.Id = "secChatGroupUser";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secChatGroupUser";
            uiModel.EntitySetName = "secChatGroupUsers";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secChatGroupUsers";

            // PropertyKeyName must match the primary key definition built in GetProperties,
            // GuidChatGroupUser.
            uiModel.PropertyKeyName = "GuidChatGroupUser";
            // On later calls on this instance, GetProperties returns the cached list, so the
            // arguments passed here only matter the first time.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            switch (formMode)
            {
                case UIModelContextTypes.Create:

                    //Create: Hide keys (except id to make API REST to work correctly) and default columns
                    Array.ForEach(uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ToArray(), p => p.IsHidden = false);
                    Array.ForEach(uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IsPrimaryKey).ToList().ToArray(), p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Edit:
                    //Edit: Hide Keys execpt id (only not for form), default columns and Drops banner?
                    Array.ForEach(uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IsPrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ToArray(), p => p.IsHidden = false);
                    break;

                case UIModelContextTypes.EditGrid:
                    break;

                case UIModelContextTypes.Show:
                    break;
                case UIModelContextTypes.Index:
                    // In Index mode, the primary key column is made visible in list views.
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidChatGroupUser") != null) uiModel.Properties.Find((p) => p.PropertyName == "GuidChatGroupUser").IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidChatGroupUser") != null) uiModel.Properties.Find((p) => p.PropertyName == "GuidChatGroupUser").IsHidden = false;
                    break;
                case UIModelContextTypes.Clone:
                    break;
            }

            // SetDefaultProperties runs after the mode-specific visibility rules, as the last step
            // before the model is returned.
            SetDefaultProperties(uiModel);
            return uiModel;
        }

    }
}
