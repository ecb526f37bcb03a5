/*
 * An ASP.NET Core controller for message notification templates in the SOLLAVOCoreSecurity area.
 * It turns incoming presentation models into business objects and hands create, bulk create,
 * update, delete, count and key lookups to the singleton secMessageNotificationTemplatesBR, then
 * wraps each outcome with ResolveApiResponse, Content or Json. Reads go through GetByForShow,
 * which binds each returned business object to a new presentation model and places the list in a
 * UI model built by GetContextModel. GetContextModel takes its field descriptions from
 * GetProperties, which builds them once and keeps them in _properties, then sets IsHidden per form
 * mode before Showing runs the layout hook and the AllFields override. The _properties field is
 * the state these methods share, so visibility changes made by one call carry into later calls on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using Utils = SOLLAVO.Core.Entities.Utils;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.BR;
using BussinessModel = SOLLAVO.Core.Security.BusinessObjects.secMessageNotificationTemplate;
using PresentationModel = SOLLAVO.Core.Security.Api.Models.secMessageNotificationTemplates.secMessageNotificationTemplateModel;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Data;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The area value fills the [area] token and the class name without its Controller suffix fills
    /// [controller], so routes start with SOLLAVOCoreSecurity/secMessageNotificationTemplates.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secMessageNotificationTemplatesController : ControllerBase<PresentationModel>
    {
		#region Virtual Methods
        /// <summary>
        /// IgnoreApi = true keeps a member out of ApiExplorer descriptions, such as generated API
        /// documents. Each hook in this region is an empty override, so the entity adds nothing at
        /// these points.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<PresentationModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<PresentationModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<PresentationModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<PresentationModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<PresentationModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // The base result is passed through unchanged.
            return e.ValidResult;
        }

        /// <summary>
        /// data.Item must be non-null, because GetBusinessObject is called on it directly.
        /// Exceptions from Create are not caught here and propagate to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<PresentationModel> data, ContextRequest contextRequest)
        {
            // The business layer creates the record, and its result is used to build the response.
            var result = secMessageNotificationTemplatesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // A null ReturnType gives a bare success. "key" returns only the new Id, and any other
            // value returns the whole created model.
            if (data.ReturnType != null)
            {
                // The reply is built from the object Create returns, not from the posted item, so
                // any value the business layer sets appears in the response.
                var model = new SOLLAVO.Core.Security.Api.Models.secMessageNotificationTemplates.secMessageNotificationTemplateModel(result);
                // The == comparison is ordinal and case-sensitive. For example, a ReturnType of
                // "Key" does not match, so the whole model is returned.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            else
                return ResolveApiResponse("success");
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<PresentationModel> data, ContextRequest contextRequest)
        {
            // Every item is converted before the single CreateBulk call. This reply carries no
            // data, just success.
            var listBO = new List<BussinessModel>();
            // data.Items must be non-null. An empty list still reaches CreateBulk, with no items
            // in it.
            foreach (var item in data.Items)
            {
                listBO.Add(item.GetBusinessObject());
            }

            // Unlike update and delete, this call is not wrapped in a try block, so a failure
            // propagates instead of becoming an error reply.
            secMessageNotificationTemplatesBR.Instance.CreateBulk(listBO, contextRequest);
            return ResolveApiResponse("success");
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The override adds nothing and only forwards every argument to GetByJson below.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context without a company or a user is replaced by the request's own context.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Only REST requests turn exceptions into a JSON error holding a generic error
            // message. Other requests let the exception propagate.
            if (!IsRESTRequest)
            {
                // Outside REST, the base call's result or exception reaches the caller unchanged.
                return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                try
                {
                    return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // The exception is discarded. Callers see only the fixed result, type and
                    // detail keys, built with Json directly instead of through ResolveApiResponse
                    // as the other actions do.
                    return Json(new { result = "error", type = "exception", detail = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to GetCount unchanged, and the count becomes the data part of
            // the success reply.
            var result = secMessageNotificationTemplatesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // The id is treated as a plain Guid string (dec is true). A missing record comes back
            // as a success with a null result.
            var result = GetByKey(id, contextRequest, true);
            // A malformed id makes GetByKey throw before this line, and nothing in this method
            // catches it.
            return ResolveApiResponse("success", null, null, result);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<PresentationModel> models, ContextRequest contextRequest)
        {
            // All models are converted first, and then deleted in one call.
            var list = new List<BussinessModel>();
            // Conversion runs before the try block, so an exception while converting a model
            // propagates instead of producing the generic error reply.
            foreach (var item in models)
            {
                list.Add(item.GetBusinessObject());
            }

            try
            {
                secMessageNotificationTemplatesBR.Instance.Delete(list, contextRequest);
                // REST callers get the wrapped response. Other callers get plain "ok", or a generic
                // error message as JSON.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                // The caught exception is dropped, so its message never reaches the caller.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    // Json on a plain string serializes it as a JSON string literal, not as an
                    // object.
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<PresentationModel> models, ContextRequest contextRequest)
        {
            // As in delete, conversion happens outside the try block, so its failures are not
            // turned into the error reply.
            var list = new List<BussinessModel>();
            foreach (var item in models)
            {
                list.Add(item.GetBusinessObject());
            }

            try
            {
                // When the query names specific properties, UpdateAgile is used instead of Update.
                // CustomQuery must be non-null here. Each record is updated in its own call, so an
                // exception stops the loop and leaves the records before it already updated.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                    foreach (var businessObject in list)
                        secMessageNotificationTemplatesBR.Instance.UpdateAgile(businessObject, contextRequest);
                else
                    foreach (var businessObject in list)
                        secMessageNotificationTemplatesBR.Instance.Update(businessObject, contextRequest);
                // The replies match ApiDeleteGen: a wrapped success for REST, plain "ok"
                // otherwise.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                // The exception detail is dropped here too. Records updated before the failure
                // stay updated.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

		#endregion

		#region Virtual Methods

        private void Validations(PresentationModel model)
        {

            
        }
        #endregion
		#region DefaultActions

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
            // The given object is returned as is, with no checks and no changes.
            return context;
		}

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<PresentationModel> GetAll()
        {
            // An empty filter returns every template, sorted by FromEmail in ascending order.
            var resultBrSimple = SOLLAVO.Core.Security.BR.secMessageNotificationTemplatesBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "FromEmail", SortDirection = SortDirection.Asc } });
            // GetAll passes a fresh ContextRequest with only a CustomQuery and no page size, so
            // the lookup runs without the caller's context.
            var resultSimple = new List<SOLLAVO.Core.Security.Api.Models.secMessageNotificationTemplates.secMessageNotificationTemplateModel>();
            PresentationModel tempPresentationModelSimple = null;
            foreach (var businessObjectSimple in resultBrSimple)
            {
                // Each business object gets its own new model. If one instance were reused, every
                // list entry would be the same object holding the last record's values.
                tempPresentationModelSimple = new Models.secMessageNotificationTemplates.secMessageNotificationTemplateModel();
                tempPresentationModelSimple.Bind(businessObjectSimple);
                resultSimple.Add(tempPresentationModelSimple);
            }
            // The list keeps the order GetBy returned, which is FromEmail ascending.
            return resultSimple;
        }

        #endregion

		#region Custom Methods . . .

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // This overload passes decripted as false and id as null, so any key is read from the
            // route.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // The default is the full list. A null or empty specificProperties keeps it that way.
            bool getAllProperties = true;
            // Any non-empty list of names switches to selective mode, where only the named
            // properties are described.
            if (specificProperties != null && specificProperties.Length > 0)
                getAllProperties = false;
            List<CustomProperty> customProperties = new List<CustomProperty>();

            // The result is cached in _properties for the life of this controller instance. The
            // first call decides the list, and later calls return that same list whatever uiModel
            // or specificProperties they pass. Callers that change IsHidden on the returned items
            // are changing the cached objects.
            if (_properties == null)
            {
                List<PropertyDefinition> mainList = new List<PropertyDefinition>();
                var key = this.GetRouteDataOrQueryParam("id");

                if (key != null)
                {
                    if (!decripted)
                    {
                        // Dashes in the route id are turned back into slashes before the key is
                        // read. GetByKey does the same.
                        key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidMessageTemplate");
                    }
                    else
                    {
                        // With decripted set, the key comes from the id argument, not from the
                        // route value.
                        if (id.HasValue) key = id.Value.ToString();
                    }
                }

                bool includeProperty = true;
                bool sendIdValues = false;

                // Only New, Edit and Dialog forms set sendIdValues.
                if ((((uiModel.ContextType == UIModelContextTypes.New) || (uiModel.ContextType == UIModelContextTypes.Edit))) || (uiModel.ContextType == UIModelContextTypes.Dialog))
                    sendIdValues = true;
                // includeProperty is reset before every block, so one block's result never carries
                // into the next. When specificProperties is null, getAllProperties is true and the
                // || short-circuits, so Contains is never called on the null array, which would
                // throw.
                includeProperty = getAllProperties;
                // Each block below adds one field when every property is requested or when its
                // name is among specificProperties. Order sets the display position.
                if ((includeProperty) || (specificProperties.Contains("GuidMessageTemplate")))
                {
                    // Each block starts its own list, so custom entries added for one definition
                    // are never shared with another.
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // This is the entity key. It is required, and hidden unless a form mode or
                    // AllFields shows it again.
                    mainList.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidMessageTemplate", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.IsKey, IsDefaultProperty = false, SortBy = "GuidMessageTemplate", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("FromEmail")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // This is the only default property, and GetAll sorts on it.
                    mainList.Add(new PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "FromEmail", MaxLength = 255, Nullable = true, IsDefaultProperty = true, SortBy = "FromEmail", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("TemplateHtml")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "TemplateHtml", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "TemplateHtml", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("FromName")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // FromName has the same 255-character limit as FromEmail, but it is not a
                    // default property.
                    mainList.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "FromName", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "FromName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("GuidMessageNotification")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // This field is marked as a foreign key, so the New and Edit modes in
                    // GetContextModel leave its IsHidden flag unchanged.
                    mainList.Add(new PropertyDefinition { Order = 104, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidMessageNotification", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidMessageNotification", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("IsBase")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "IsBase", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "IsBase", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("CreatedDate")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // Because it carries a SystemProperty other than IsKey, the New form hides it
                    // again after the first line of that case shows it. The same happens to
                    // UpdatedDate, CreatedBy, UpdatedBy and Bytes.
                    mainList.Add(new PropertyDefinition { Order = 106, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("UpdatedDate")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // Order 129 places UpdatedDate after every other field, although the fields
                    // around it are numbered 106 to 110.
                    mainList.Add(new PropertyDefinition { Order = 129, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("CreatedBy")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // CreatedBy and UpdatedBy are typed as Guid and tagged as system properties,
                    // so New forms hide them.
                    mainList.Add(new PropertyDefinition { Order = 108, CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("UpdatedBy")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 109, CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("ActionGroupKey")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // The string limits in these definitions differ per field. For example,
                    // ActionGroupKey allows 100 characters, Title 200, MessageSubject 400 and ToCC
                    // 700.
                    mainList.Add(new PropertyDefinition { Order = 110, CustomProperties = customProperties, PropertyName = "ActionGroupKey", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ActionGroupKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("Title")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 111, CustomProperties = customProperties, PropertyName = "Title", MaxLength = 200, Nullable = true, IsDefaultProperty = false, SortBy = "Title", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("MessageSubject")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 112, CustomProperties = customProperties, PropertyName = "MessageSubject", MaxLength = 400, Nullable = true, IsDefaultProperty = false, SortBy = "MessageSubject", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("ToCC")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 113, CustomProperties = customProperties, PropertyName = "ToCC", MaxLength = 700, Nullable = true, IsDefaultProperty = false, SortBy = "ToCC", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("Description_RU")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // The localized pairs are numbered RU before EN for descriptions (114, 115)
                    // and EN before RU for titles (116, 117).
                    mainList.Add(new PropertyDefinition { Order = 114, CustomProperties = customProperties, PropertyName = "Description_RU", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "Description_RU", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("Description_EN")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 115, CustomProperties = customProperties, PropertyName = "Description_EN", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "Description_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("TitleMessage_EN")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 116, CustomProperties = customProperties, PropertyName = "TitleMessage_EN", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "TitleMessage_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("TitleMessage_RU")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    mainList.Add(new PropertyDefinition { Order = 117, CustomProperties = customProperties, PropertyName = "TitleMessage_RU", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "TitleMessage_RU", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                if ((includeProperty) || (specificProperties.Contains("Bytes")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // Bytes is an Int32 system property, so like the audit fields it is hidden on
                    // New forms.
                    mainList.Add(new PropertyDefinition { Order = 118, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = getAllProperties;
                // This is the only navigation property in the list. It pairs with the
                // GuidMessageNotification foreign key defined above.
                if ((includeProperty) || (specificProperties.Contains("secMessageNotification")))
                {
                    customProperties = new List<CustomProperty>
                    {

                    };
                    // The Fk and BusinessObjectSetName entries link this field to the
                    // secMessageNotifications set. The filter path points at the related
                    // GuidMessageNotification.
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secMessageNotificationTemplates" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMessageNotification.GuidMessageNotification" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secMessageNotifications" });
                    // This navigation field stores GuidMessageNotification and shows the related
                    // ActionKey. Sorting and the lookup list both use ActionKey.
                    mainList.Add(new PropertyDefinition { Order = 119, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secMessageNotification", BusinessObjectSet = "secMessageNotifications", PropertyNavigationKey = "GuidMessageNotification", PropertyNavigationText = "ActionKey", NavigationPropertyType = NavigationPropertyTypes.Etiquette, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "ActionKey", GetMethodDisplayValue = "GuidMessageNotification", CustomProperties = customProperties, PropertyName = "secMessageNotification", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secMessageNotification.ActionKey", TypeName = "SOLLAVOCoreSecurityModel.secMessageNotification", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secMessageNotifications" });
                }
                // Only this branch fills the cache. With every field requested, the list holds 20
                // definitions, added in code order. Their Order values run from 100 to 119 with
                // 107 absent, and UpdatedDate takes 129.
                _properties = mainList;
                return _properties;
            }
            else
                return _properties;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<PresentationModel> uiModel)
        {
            // The event args carry the UI model to the layout hook. The hook may change its
            // properties or replace the model itself.
            MyEventArgs<UIModel<PresentationModel>> eventArgs = new MyEventArgs<UIModel<PresentationModel>>
            {
                UIModel = uiModel
            };

            // The hook runs before the AllFields check, so AllFields overrides any field the hook
            // hid.
            OnVirtualLayoutSettings(this, eventArgs);
            // With AllFields on the request wrapper, every property is made visible, whatever the
            // form mode set before.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // These definitions come from the _properties cache, so un-hiding them here also
                // changes the flags that later calls on this instance start from.
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (eventArgs != null)
            {
                // Writing back through ref hands the caller whatever model the hook left in
                // eventArgs, even a replaced one.
                uiModel = eventArgs.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<PresentationModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // Request can be null when the method is called outside an HTTP request, and then only
            // the decoded filter is used. For example, a filter of "A=1" and q of "B" become
            // "A=1B".
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // Only a missing context is replaced here. Unlike GetByJson, a context that lacks a
            // company or a user is kept as given.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // The combined filter goes to the business layer.
            var brResult = secMessageNotificationTemplatesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            PresentationModel tempPresentationModel = null;
            var result = new List<PresentationModel>();
            // The result list keeps the order the business layer returned, which depends on
            // orderBy and orderDir.
            foreach (var businessObject in brResult)
            {
                tempPresentationModel = new SOLLAVO.Core.Security.Api.Models.secMessageNotificationTemplates.secMessageNotificationTemplateModel();
                tempPresentationModel.Bind(businessObject);
                result.Add(tempPresentationModel);
            }
            // The properties come from the List context, so FromEmail, UpdatedDate and the key are
            // visible.
            var uiModel = GetContextModel(UIModelContextTypes.List, null);
            // Items is set before Showing, so the layout hook sees the bound records.
            uiModel.Items = result;
            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PresentationModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // This returns only the bound items, without the UI model around them.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            // Showing still runs inside GetByForShow, so hooks and AllFields apply even though
            // only Items is returned.
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected PresentationModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // No includes are requested, so no related data is asked for by name.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected PresentationModel GetByKey(string id, string includes, bool dec)
        {
            // With no context given, the full overload falls back to base.GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected PresentationModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            PresentationModel model = null;
            // This local e hides the field of the same name declared at the end of the class.
            SOLLAVO.Core.Api.ControllerEventArgs<PresentationModel> e = null;
            // Route ids carry slashes as dashes. For example, "a-b" is read as "a/b".
            var realId = id.Replace("-", "/");

            var cancel = false;

            PresentationModel modelTemp = null;
            // e is never assigned here, so the lookup below always runs.
            if (e != null)
            {
                cancel = e.Cancel;
                modelTemp = e.Item;
            }

            if (!cancel && modelTemp == null)
            {
                // realKey starts as Guid.Empty and is always replaced by one of the two branches
                // below before use.
                Guid realKey = Guid.Empty;
                // With dec set, id must already be a plain Guid string. A malformed one makes the
                // Guid constructor throw a FormatException.
                if (dec)
                {
                    // This branch parses id, not realId, so the dashes of a standard Guid string
                    // such as those in "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx" stay in place for
                    // parsing.
                    realKey = new Guid(id);
                }
                else
                {
                    // Without dec, GetPropertyKey must return a string the Guid constructor can
                    // parse. Otherwise this line throws a FormatException.
                    realKey = new Guid(Utils.GetPropertyKey(realId, null));
                }

                // The model is created before the lookup, but it is dropped if no record is found.
                model = new PresentationModel();

                if (contextRequest == null)
                {
                    contextRequest = base.GetContextRequest();
                }

                // The includes string passes straight to the business layer. It can be null, as in
                // the context-only overload.
                var businessObject = secMessageNotificationTemplatesBR.Instance.GetByKey(realKey, GetUseMode(), contextRequest, includes);
                // When no record matches the key, the method returns null and the IsNew step is
                // skipped.
                if (businessObject != null) model.Bind(businessObject); else return null;

            }
            else
            {
                model = modelTemp;
            }
            // A fetched record is never new, so forms treat it as an edit.
            model.IsNew = false;
            // The same model is returned whether it came from the lookup or from modelTemp.
            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<PresentationModel> GetContextModel(UIModelContextTypes formMode, PresentationModel model)
        {
            // This overload uses no decrypted key and no id, so GetProperties reads any key from
            // the route.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<PresentationModel> GetContextModel(UIModelContextTypes formMode, PresentationModel model, bool decript, Guid? id)
        {
            // Each call builds a new UI model, but its Properties list is the shared cached list,
            // not a copy.
            var uiModel = new UIModel<PresentationModel>(true, "secMessageNotificationTemplates");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secMessageNotificationTemplate";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secMessageNotificationTemplate";
            uiModel.EntitySetName = "secMessageNotificationTemplates";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secMessageNotificationTemplates";
            uiModel.PropertyKeyName = "GuidMessageTemplate";
            // Since GetProperties returns the cached definitions, flags set in one form mode carry
            // into later calls on this instance. For example, after an Edit call shows FromName, a
            // later List call on the same instance starts with FromName visible.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // By default, lists show the most recently updated templates first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;
            switch (formMode)
            {
                case UIModelContextTypes.New:
                    // New forms first show everything except foreign keys and "Id". The next line
                    // then hides the system fields again, except the key. The two lines must run
                    // in this order, because the second one overrides the first.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && (p.SystemProperty != SystemProperties.IsKey)).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit forms show every field except the key, the foreign keys and "Id".
                    uiModel.Properties.Where(p => (p.SystemProperty != SystemProperties.IsKey) && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                // Dialog, Delete and Make change no flags, so fields keep whatever GetProperties
                // or earlier calls on this instance left them with.
                case UIModelContextTypes.Dialog:
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.List:

                // Each field is looked up before it is shown, because the cached property list may
                // hold only selected fields.
                if (uiModel.Properties.Find(p => p.PropertyName == "FromEmail") != null)
                    {
                        // Find runs twice for each field, once to test and once to set. Both calls
                        // return the same cached object.
                        uiModel.Properties.Find(p => p.PropertyName == "FromEmail").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidMessageTemplate") != null)
                    {
                        // List views show the key, although its definition starts hidden.
                        uiModel.Properties.Find(p => p.PropertyName == "GuidMessageTemplate").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Make:
                    break;

            }
            // SetDefaultProperties runs last, after all the visibility changes above.
            SetDefaultProperties(uiModel);
            // The returned model shares its property definitions with _properties, so callers that
            // edit them change the cache as well.
            return uiModel;
        }

		#endregion

		/// <summary>
		/// The code shown never assigns this field. Inside GetByKey, the local e hides it.
		/// </summary>
		SOLLAVO.Core.Api.ControllerEventArgs<PresentationModel> e = null;
        /// <summary>
        /// This field is null until the first GetProperties call and then holds that call's list
        /// for the rest of this instance's life.
        /// </summary>
        List<PropertyDefinition> _properties = null;
	}
}
