/*
 * Exposes CRUD, count, lookup and listing operations for message-to-user records over HTTP, and
 * describes their fields to a generic UI layer. Incoming models are turned into business objects
 * through GetBusinessObject and passed to the secMessageToUsersBR singleton. Business objects
 * coming back are bound into models with Bind. GetProperties builds the field metadata once and
 * keeps it in the _properties field. GetContextModel wraps that metadata in a UIModel and adjusts
 * visibility per form mode. GetByForShow combines query results with an Update-mode context model
 * and runs the Showing hook before returning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Security.Api.Models.secMessageToUsers;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route tokens resolve to "SOLLAVOCoreSecurity/secMessageToUsers", because ASP.NET Core
    /// drops the "Controller" suffix from the class name. Most members carry
    /// ApiExplorerSettings(IgnoreApi = true), which keeps them out of API explorer descriptions
    /// such as Swagger documents.
    /// </summary>
    [ApiController]
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    public class secMessageToUsersController : ControllerBase<secMessageToUserModel>
    {
        public secMessageToUsersController() { }

        #region [ CONTROLLER EVENTS ]

        /// <summary>
        /// This override has an empty body and does not call base, so the base implementation of
        /// this hook does not run for this controller. The same holds for the other empty event
        /// overrides below.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMessageToUserModel>> e)
        {

        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMessageToUserModel>> e)
        {

        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMessageToUserModel>> e)
        {

        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMessageToUserModel>> e)
        {

        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMessageToUserModel>> e)
        {

        }
        /// <summary>
        /// Passes the ValidResult already on the event args back unchanged, so this controller adds
        /// no authorization rule of its own.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        #endregion

        #region [ API ]

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secMessageToUserModel> data, ContextRequest contextRequest)
        {
            // The BR builds the stored object from the single Item and returns the created
            // business object, which is then wrapped in a new model.
            var d = secMessageToUsersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // A null ReturnType means the caller wants no payload, so only the success status is
            // sent.
            if (data.ReturnType != null)
            {
                var r = new secMessageToUserModel(d);
                // The string comparison is case-sensitive. "key" returns only the new Id, while
                // "Key" or any other non-null value returns the full model.
                if (data.ReturnType.Equals("key"))
                {
                    return ResolveApiResponse("success", null, null, r.Id);
                }
                return ResolveApiResponse("success", null, null, r);
            }
            return ResolveApiResponse("success", null, null, null);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMessageToUserModel> data, ContextRequest contextRequest)
        {
            // All models are converted before anything is created, so a conversion exception stops
            // the request before CreateBulk runs.
            var bos = new List<secMessageToUser>();
            foreach (secMessageToUserModel model in data.Items)
            {
                bos.Add(model.GetBusinessObject());
            }
            // The whole list goes to the BR in one call. No exception is caught here, so the
            // method always reports success unless something throws.
            secMessageToUsersBR.Instance.CreateBulk(bos, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The context is replaced when it is null, has no Company, or has no User. For
            // example, a context with a Company but a null User is still replaced by
            // GetContextRequest.
            if (!(contextRequest != null && contextRequest.Company != null) || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // For non-REST requests, exceptions from GetByJsonBase propagate to the caller. REST
            // callers get a fixed JSON error object instead, and the exception details are
            // dropped.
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
                    return Json(new { status = "error", message = "exception", exception = "An error occurred while processing the request." });
                }
            }
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The count comes straight from the BR using the raw filter string and is returned as
            // the success payload.
            var count = BR.secMessageToUsersBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing true makes GetByKey treat id as a plain Guid string rather than an encoded
            // key. A missing record yields a null model, which is still sent with a "success"
            // status.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secMessageToUserModel> models, ContextRequest contextRequest)
        {
            // Conversion happens outside the try block, so a failing GetBusinessObject is not
            // turned into the error response below.
            var l = new List<secMessageToUser>();
            foreach (secMessageToUserModel model in models)
            {
                l.Add(model.GetBusinessObject());
            }

            try
            {
                // Every model is deleted in a single BR call with the whole list.
                SOLLAVO.Core.Security.BR.secMessageToUsersBR.Instance.Delete(l, contextRequest);

                // REST callers get the structured success response, while other callers get the
                // plain text "ok".
                if (IsRESTRequest)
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
                // The exception is swallowed, and both branches send only a generic message, in
                // the REST shape or as a JSON string.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secMessageToUserModel> models, ContextRequest contextRequest)
        {
            // As in delete, conversion is done before the try block, so its exceptions propagate.
            var list = new List<secMessageToUser>();
            foreach (secMessageToUserModel model in models)
            {
                list.Add(model.GetBusinessObject());
            }

            try
            {
                // CustomQuery is read inside the try block, so a null contextRequest or
                // CustomQuery ends in the generic error response. A non-empty SpecificProperties
                // list sends each item through UpdateAgile, and an empty one sends each item
                // through Update.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one at a time in list order. An exception stops the loop,
                    // and items already passed to the BR are not revisited here.
                    foreach (secMessageToUser bo in list)
                    {
                        SOLLAVO.Core.Security.BR.secMessageToUsersBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else 
                {
                    foreach (secMessageToUser bo in list)
                    {
                        SOLLAVO.Core.Security.BR.secMessageToUsersBR.Instance.Update(bo, contextRequest);
                    }
                }
                

                if (IsRESTRequest)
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
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        private void Validations(secMessageToUserModel model)
        {
            
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;

        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secMessageToUsers.secMessageToUserModel> GetAll()
        {
            // Uses an empty filter and a fresh ContextRequest rather than the caller's context,
            // sorted ascending by Bytes.
            var bos = BR.secMessageToUsersBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Bytes", SortDirection = SortDirection.Ascending } });
            var models = new List<secMessageToUserModel>();
            secMessageToUserModel model = null;

            // Each business object gets its own model instance, so the returned list shares no
            // model objects.
            foreach (secMessageToUser bo in bos)
            {
                model = new secMessageToUserModel();
                model.Bind(bo);
                models.Add(model);
            }

            return models;
        }

        #region [ Method GetModel ]

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // Delegates with decripted = false and id = null, which are the settings used whenever
            // a caller does not supply them.
            return this.GetProperties(uiModel, false, null, specificProperties);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            

            // Every property is included when specificProperties is null or empty. For example, an
            // empty array keeps allProperties true, while ["Title"] sets it to false. Because of
            // the short-circuit, Contains is never called on a null array.
            var allProperties = true;
            if (specificProperties != null)
            {
                if (specificProperties.Length > 0)
                {
                    allProperties = false;
                }
            }

            // This list is replaced before each definition, so no two definitions share a
            // CustomProperties list.
            var customProperties = new List<CustomProperty>();
            
            // The first call builds the list and stores it in the field. Later calls return that
            // stored list without rebuilding it, whatever arguments they pass.
            if (_properties == null)
            {
                var _properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
            
                var getByKeyId = GetRouteDataOrQueryParam("id");
                if (getByKeyId != null)
                {
                    if (decripted == false)
                    {
                        getByKeyId = Utils.GetPropertyKey(getByKeyId.Replace("-", "/"), "GuidMessageToUser");
                    }
                    else 
                    {
                        if (id.HasValue) getByKeyId = id.Value.ToString();
                    }
                }
            
                  
                 // Title has no column of its own. Its ComputedLinq value reads the title of the
                 // related message. Contains matches names exactly, including case.
                 if (allProperties || specificProperties.Contains("Title"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "ComputedLinq", Value = "p.secMessage.TitleMessage" });
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 100,
                            CustomProperties = customProperties,
                            PropertyName = "Title",
                            
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "Title",
                            TypeName = "String",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // From is computed from the user name of the user linked to the related message.
                 if (allProperties || specificProperties.Contains("From"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "ComputedLinq", Value = "p.secMessage.secUser.UserName" });
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 101,
                            CustomProperties = customProperties,
                            PropertyName = "From",
                             
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "From",
                            TypeName = "String",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // DateReceived is computed from the SendDate of the related message.
                 if (allProperties || specificProperties.Contains("DateReceived"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "ComputedLinq", Value = "p.secMessage.SendDate" });
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 102,
                            CustomProperties = customProperties,
                            PropertyName = "DateReceived",
                             
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "DateReceived",
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // GuidMessage is the required foreign key to the message. GetContextModel's
                 // Search and Filter modes leave foreign keys hidden.
                 if (allProperties || specificProperties.Contains("GuidMessage"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 103,
                            IsForeignKey = true,
                            CustomProperties = customProperties,
                            PropertyName = "GuidMessage",
                            
                            MaxLength = 0,
                            IsRequired = true,
                            IsDefaultProperty = false,
                            SortBy = "GuidMessage",
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // GuidUser is the required foreign key to the recipient user, and it is handled
                 // like GuidMessage.
                 if (allProperties || specificProperties.Contains("GuidUser"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 104,
                            IsForeignKey = true,
                            CustomProperties = customProperties,
                            PropertyName = "GuidUser",
                            
                            MaxLength = 0,
                            IsRequired = true,
                            IsDefaultProperty = false,
                            SortBy = "GuidUser",
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 if (allProperties || specificProperties.Contains("Readed"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 105,
                            CustomProperties = customProperties,
                            PropertyName = "Readed",
                             
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "Readed",
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // This is the record's key (SystemProperties.Key) and is hidden by default. The
                 // Update form and Search mode make it visible again.
                 if (allProperties || specificProperties.Contains("GuidMessageToUser"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 106,
                            CustomProperties = customProperties,
                            PropertyName = "GuidMessageToUser",
                             
                            MaxLength = 0,
                            IsRequired = true,
                            IsHidden = true,
                            SystemProperty = SystemProperties.Key,
                            IsDefaultProperty = false,
                            SortBy = "GuidMessageToUser",
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 if (allProperties || specificProperties.Contains("Notified"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 107,
                            CustomProperties = customProperties,
                            PropertyName = "Notified",
                             
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "Notified",
                            TypeName = "Boolean",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // Bytes is the only definition marked IsDefaultProperty, and it is tagged as the
                 // Rowversion system property. GetAll sorts by this field.
                 if (allProperties || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 108,
                            CustomProperties = customProperties,
                            PropertyName = "Bytes",
                             
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = true,
                            SortBy = "Bytes",
                            SystemProperty = SystemProperties.Rowversion,
                            TypeName = "Int32",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // CreatedDate is a system property, so Search mode hides it through SetHide.
                 if (allProperties || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 109,
                            CustomProperties = customProperties,
                            PropertyName = "CreatedDate",
                             
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "CreatedDate",
                            SystemProperty = SystemProperties.CreatedDate,
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                  
                 // Order 123 places UpdatedDate after every other definition, including the
                 // navigation properties at 111 and 112. IsUpdatedDate marks it as the
                 // modification timestamp, which is also the default sort in GetContextModel.
                 if (allProperties || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 123,
                            CustomProperties = customProperties,
                            PropertyName = "UpdatedDate",
                             
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "UpdatedDate",
                            IsUpdatedDate = true,
                            SystemProperty = SystemProperties.UpdatedDate,
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                
                 // This navigation property is shown as a simple drop-down filled by the
                 // secMessages GetAll method. It displays TitleMessage and stores GuidMessage, and
                 // it sorts by the message title.
                 if (allProperties || specificProperties.Contains("secMessage"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secMessageToUsers" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secMessage.GuidMessage" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secMessages" });
                    
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 111,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secMessage",
                            BusinessObjectSet = "secMessages",
                            PropertyNavigationKey = "GuidMessage",
                            PropertyNavigationText = "TitleMessage",
                            NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown,
                            GetMethodName = "GetAll",
                            GetMethodParameters = "",
                            GetMethodDisplayText = "TitleMessage",
                            GetMethodDisplayValue = "GuidMessage",
                            CustomProperties = customProperties,
                            PropertyName = "secMessage",
                             
                            MaxLength = 0,
                            IsRequired = true,
                            IsDefaultProperty = false,
                            SortBy = "secMessage.TitleMessage",
                            TypeName = "SOLLAVOCoreSecurityModel.secMessage",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/secMessages"
                        }
                    );
                }
                  
                 // This navigation property works like secMessage but for users. It displays
                 // UserName and stores GuidUser, and it filters through secUser.GuidUser.
                 if (allProperties || specificProperties.Contains("secUser"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secMessageToUsers" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secUsers" });
                    
                    _properties.Add(
                        new PropertyDefinition()
                        {
                            Order = 112,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secUser",
                            BusinessObjectSet = "secUsers",
                            PropertyNavigationKey = "GuidUser",
                            PropertyNavigationText = "UserName",
                            NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown,
                            GetMethodName = "GetAll",
                            GetMethodParameters = "",
                            GetMethodDisplayText = "UserName",
                            GetMethodDisplayValue = "GuidUser",
                            CustomProperties = customProperties,
                            PropertyName = "secUser",
                             
                            MaxLength = 0,
                            IsRequired = true,
                            IsDefaultProperty = false,
                            SortBy = "secUser.UserName",
                            TypeName = "SOLLAVOCoreSecurityModel.secUser",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/secUsers"
                        }
                    );
                }
            // The locally built list becomes the cache that later calls return directly.
            this._properties = _properties;
        return _properties;
            }

            return this._properties;
        }




        #endregion

        #region [ Method GetBy ]

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secMessageToUserModel> uiModel)
        {
            //---------------------------------------------------------------------------
            // CONTROLLER EVENT SHOWING           
            //---------------------------------------------------------------------------
            var _e = new MyEventArgs<UIModel<secMessageToUserModel>>() { UIModel = uiModel };
            // The layout hook can replace _e.UIModel. Because the parameter is passed by ref,
            // whatever it leaves there becomes the caller's model.
            OnVirtualLayoutSettings(this, _e);
            // An ApiWrapper requesting AllFields unhides every property, which overrides the
            // per-mode hiding done in GetContextModel.
            if (base.ContextRequest != null && base.ContextRequest.ApiWrapper != null && base.ContextRequest.ApiWrapper.AllFields == true)
            {
                _e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (_e != null)
            {
                uiModel = _e.UIModel;
            }
            
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMessageToUserModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            //-----------------------------------------------------------------------
            //this is for delivery full_text_search from client
            //-----------------------------------------------------------------------
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // The filter has already been URL-decoded. A non-empty "q" query value is appended
            // with no separator, so filter "a" and q "b" become "ab".
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter +=  this.Request.Query["q"].ToString();

            // A missing context is replaced by one bound to Context.CurrentContext, which differs
            // from GetContextRequest used elsewhere in this controller.
            if (contextRequest == null) 
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            
            // Paging, ordering, the current use mode and the extra parameters are all passed to
            // the BR unchanged.
            var bos = BR.secMessageToUsersBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secMessageToUserModel model = null;
            var ret = new List<secMessageToUserModel>();
            foreach (secMessageToUser bo in bos)
            {
                model = new secMessageToUserModel();
                model.Bind(bo);
                ret.Add(model);
            }

            // The wrapper is built in Update mode, so Bytes, UpdatedDate and GuidMessageToUser are
            // made visible before Showing runs.
            UIModel<secMessageToUserModel> customResult = this.GetContextModel(UIModelContextTypes.Update, null);
            customResult.Items = ret;
            Showing(ref customResult);
            return customResult;
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secMessageToUsers.secMessageToUserModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Discards the UI metadata and the effects of the Showing hook, returning only the
            // bound models.
            var customResult = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return customResult.Items;
        }

        #endregion 

        #region [ Method GetByKey ]

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secMessageToUsers.secMessageToUserModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Passes no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secMessageToUsers.secMessageToUserModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, so the full overload falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secMessageToUsers.secMessageToUserModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secMessageToUserModel model = null;
            ControllerEventArgs<secMessageToUserModel> e = null;
            // Dashes are turned into slashes before key decoding, so "ab-cd" is decoded as
            // "ab/cd".
            string keyId = id.Replace("-", "/");

            var cancel = false;
            secMessageToUserModel customResult = null;
            if (e != null)
            {
                cancel = e.Cancel;
                customResult = e.Item;
            }
            if (!cancel && customResult == null)
            {
                Guid guidOriginalValue = Guid.Empty;
                // With dec set, id must already be Guid text, and new Guid throws FormatException
                // on anything else. Otherwise Utils.GetPropertyKey turns the encoded keyId into
                // the Guid text.
                if (dec)
                {
                    guidOriginalValue = new Guid(id);
                }
                else
                {
                    guidOriginalValue = new Guid(Utils.GetPropertyKey(keyId));
                }

                model = new secMessageToUserModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                secMessageToUser bo = SOLLAVO.Core.Security.BR.secMessageToUsersBR.Instance.GetByKey(guidOriginalValue, GetUseMode(), contextRequest, includes);
                // A missing record returns null instead of an empty model.
                if (bo != null)
                {
                    model.Bind(bo);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                model = customResult;
            }

            // Every model returned from here is marked as an existing record.
            model.IsNew = false;

            return model;
        }

        #endregion 

        
        #region [ Method ContextModel ]

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMessageToUserModel> GetContextModel(UIModelContextTypes formMode, secMessageToUserModel model)
        {
            return this.GetContextModel(formMode, model, false, null);
        }


        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secMessageToUserModel> GetContextModel(UIModelContextTypes formMode, secMessageToUserModel model, bool decript, Guid? id)
        {
            // The model is filled with fixed names, so its area, controller and entity keys match
            // the route and the secMessageToUsers set.
            var customResult = new UIModel<secMessageToUserModel>(true, "secMessageToUsers");
            customResult.UseMode = GetUseMode();
            customResult.Controller = this;
            customResult.OverrideApp = this.GetOverrideApp(null);
            customResult.ContextType = formMode;
            customResult.Id = "secMessageToUser";
            customResult.ModuleKey = "SOLLAVOCoreSecurity";
            customResult.ModuleNamespace = "SOLLAVO.Core.Security";
            customResult.EntityKey = "secMessageToUser";
            customResult.EntitySetName = "secMessageToUsers";
            customResult.AreaAction = "SOLLAVOCoreSecurity";
            customResult.ControllerAction = "secMessageToUsers";

            // This yields the header view name "HeadersecMessageToUser".
            customResult.HeaderPartialView = "Header" + customResult.Id;
            customResult.PropertyKeyName = "GuidMessageToUser";
            // The decript and id arguments are forwarded, but once _properties is cached the same
            // list comes back.
            customResult.Properties = this.GetProperties(customResult, decript, id);
            // By default, lists sort newest-updated first.
            customResult.SortBy = "UpdatedDate";
            customResult.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Descending;
            
            switch (formMode)
            {
                case UIModelContextTypes.Search:
                    // Search mode first shows every property except Id and foreign keys, then
                    // hides system properties other than the key. As a result, GuidMessageToUser
                    // stays visible while Bytes, CreatedDate and UpdatedDate are hidden.
                    customResult.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    customResult.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => customResult.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Filter:
                    // Filter mode shows every ordinary property, then hides the three fields
                    // computed through ComputedLinq, since they have no stored column to filter
                    // on.
                    customResult.Properties.Where(p => p.SystemProperty != SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    customResult.Properties.Find(p => p.PropertyName == "Title").IsHidden = true;
                    customResult.Properties.Find(p => p.PropertyName == "From").IsHidden = true;
                    customResult.Properties.Find(p => p.PropertyName == "DateReceived").IsHidden = true;
                    break;
                case UIModelContextTypes.Export:
                    break;
                case UIModelContextTypes.Create:
                    break;
                case UIModelContextTypes.Update:
                    // The Update form only unhides Bytes, UpdatedDate and the key, and only when
                    // the cached list contains them.
                    if (customResult.Properties.Find(p => p.PropertyName == "Bytes") != null)
                    {
                        customResult.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }
                    if (customResult.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        customResult.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (customResult.Properties.Find(p => p.PropertyName == "GuidMessageToUser") != null)
                    {
                        customResult.Properties.Find(p => p.PropertyName == "GuidMessageToUser").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Delete:
                    break;
            }

            // SetDefaultProperties runs after the per-mode visibility changes, on the finished
            // model.
            SetDefaultProperties(customResult);

            return customResult;
        }

        #endregion
        
        #endregion [ API ]

        #region privates
        private SOLLAVO.Core.Api.ControllerEventArgs<secMessageToUserModel> e = null;
        /// <summary>
        /// Property metadata cache, filled on the first GetProperties call and then shared by every
        /// later call on this controller instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #endregion

    }
}
