/*
 * Serves records that pair a GuidContent key with a GuidTag key, stored under their own
 * GuidContentTag key, through the overrides the generic API base controller calls. Create, bulk
 * create, update and delete turn each incoming model into a business object with GetBusinessObject
 * and pass it to the secContentTagsBR singleton. Reads go the other way: business objects from
 * GetBy or GetByKey are bound into fresh models. For display, GetContextModel builds a UIModel
 * from a property list that GetProperties builds once and then caches in _properties.
 * GetByForShow, Showing and GetContextModel then adjust which of those properties are hidden,
 * according to the form mode and the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using C = SOLLAVO.Core.Api;
using SOLLAVO.Core.Security.Api.Models.secContentTags;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Data;

using SOLLAVO.Core;
using SOLLAVO.Core.Entities;
using BusinessPackage = SOLLAVO.Core.Security;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// With the area and controller tokens filled in, the route is
    /// "SOLLAVOCoreSecurity/secContentTags", because ASP.NET Core drops the "Controller" suffix
    /// from the class name.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
	[ApiController]
    public class secContentTagsController : C.Controllers.ControllerBase<secContentTagModel>
    {
        ControllerEventArgs<secContentTagModel> e = null;
        
        /// <summary>
        /// These empty overrides add nothing to the base class hooks for filtering, export actions,
        /// downloads, showing and UI settings. Code can be added here if this entity needs its own
        /// behavior.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, C.MyEventArgs<C.Models.UIModel<secContentTagModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, C.MyEventArgs<C.Models.UIModel<secContentTagModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, C.MyEventArgs<C.ContextActionModel<secContentTagModel>> e)
        {

        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, C.MyEventArgs<C.Models.UIModel<secContentTagModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, C.MyEventArgs<C.Models.UIModel<secContentTagModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Returns whatever decision the event args already hold, so this controller neither
            // widens nor narrows the base authorization result.
            AuthorizationEventArgs authorizationEventArgs = e;
            return authorizationEventArgs.ValidResult;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secContentTagModel> data, ContextRequest contextRequest)
        {
            // Crear objeto de negocio
            BusinessPackage.BusinessObjects.secContentTag businessObject = BusinessPackage.BR.secContentTagsBR.Instance.Create(data.Item.GetBusinessObject() ,contextRequest);

            // ReturnType picks the payload. If it is null, the response has no value. If it is
            // exactly "key", only the new record's Id is returned. Any other string, such as
            // "full", returns the whole model.
            if(data.ReturnType != null)
            {
                // The model is built from the object that Create returned, not from the request
                // item, so it shows whatever state the business layer set on creation.
                secContentTagModel m = new secContentTagModel(businessObject);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, m.Id);
                } else
                {
                    return ResolveApiResponse("success", null, null, m);
                }                
            } else
            {
                return ResolveApiResponse("success", null, null, null);
            }

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secContentTagModel> data, ContextRequest contextRequest)
        {
            // Crear objeto de negocio
            List<BusinessPackage.BusinessObjects.secContentTag> businessObjects = new List<BusinessPackage.BusinessObjects.secContentTag>();
            // All items are converted before the single CreateBulk call. An exception from
            // GetBusinessObject therefore stops the method before anything reaches the business
            // layer.
            foreach (secContentTagModel m in data.Items)
            {
                businessObjects.Add(m.GetBusinessObject());
            }
            // Any exception from CreateBulk is not caught here, unlike in the update and delete
            // paths.
            BusinessPackage.BR.secContentTagsBR.Instance.CreateBulk(businessObjects, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Forwards to GetByJson, which adds the context fallback and the REST error wrapping.
            return this.GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest,  object[] extraParams)
        {
            // If the context lacks a company or a user, the whole object is replaced, not just the
            // missing member. Any custom query on the original context is lost as well.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Only REST callers get errors wrapped as a JSON "error" result with a generic
            // error message; other callers see the exception propagate.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                try
                {
                    // For REST callers, any exception from the base query is turned into the fixed
                    // JSON error object below.
                    return  GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return Json(new { result = "error", description = "exception", value = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to the business layer unchanged, and the count comes back as
            // the response value.
            int inventoryItemsCount = BusinessPackage.BR.secContentTagsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, inventoryItemsCount);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing true means the id is taken as a plain Guid string, so it is not run through
            // Utils.GetPropertyKey first.
            secContentTagModel model = GetByKey(id, contextRequest, true);
            // If no record matches, the model is null and is still sent with a "success" status.
            return ResolveApiResponse("success", null, null, model);
        }
               
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secContentTagModel> models, ContextRequest contextRequest)
        {            
            List<BusinessPackage.BusinessObjects.secContentTag> businessObjects = new List<BusinessPackage.BusinessObjects.secContentTag>();
            // Models are converted outside the try, so an exception from GetBusinessObject escapes
            // this method instead of becoming one of the error responses below.
            foreach (secContentTagModel m in models)
            {
                businessObjects.Add(m.GetBusinessObject());
            }
            try
            {
                // All records go to the business layer in one Delete call with the list.
                BusinessPackage.BR.secContentTagsBR.Instance.Delete(businessObjects, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                // Non-REST callers get plain "ok" on success and a generic error message as JSON on
                // failure, instead of the API response shape.
                return  Content("ok");
            }
            catch (Exception)
            {
                // REST callers get the error in the API response shape. Other callers get a bare
                // JSON string holding the same generic message.
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return  Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secContentTagModel> models, ContextRequest contextRequest)
        {
            List<BusinessPackage.BusinessObjects.secContentTag> businessObjects = new List<BusinessPackage.BusinessObjects.secContentTag>();
            // As in delete, the conversion runs outside the try block.
            foreach (secContentTagModel m in models)
            {
                businessObjects.Add(m.GetBusinessObject());
            }
            try
            {
                // If the custom query names specific properties, each record goes through
                // UpdateAgile; otherwise each goes through Update. For example, with
                // SpecificProperties holding just "GuidTag", every record in the list takes the
                // UpdateAgile path. The check reads contextRequest.CustomQuery directly, so this
                // method needs both to be non-null.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (BusinessPackage.BusinessObjects.secContentTag businessObject in businessObjects)
                    {
                        BusinessPackage.BR.secContentTagsBR.Instance.UpdateAgile(businessObject, contextRequest);
                    }
                } else
                {
                    foreach (BusinessPackage.BusinessObjects.secContentTag businessObject in businessObjects)
                    {
                        // Records are updated one call at a time, in list order.
                        BusinessPackage.BR.secContentTagsBR.Instance.Update(businessObject, contextRequest);
                    }
                }
                
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                // Non-REST callers get plain "ok" text, the same as after a delete.
                return  Content("ok");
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

        private void Validations(secContentTagModel model)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization( object context)
        {
            // Returns the argument unchanged.
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secContentTagModel> GetAll()
        {
            // Uses an empty filter and a fresh ContextRequest sorted by GuidContent ascending, not
            // the caller's context. This is the method that the navigation property definitions in
            // GetProperties name as their GetMethodName.
            List<BusinessPackage.BusinessObjects.secContentTag> businessObjects = BusinessPackage.BR.secContentTagsBR.Instance.GetBy(string.Empty, new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "GuidContent", SortDirection = SortDirection.Asc } });
            List<secContentTagModel> models = new List<secContentTagModel>();
            secContentTagModel m = null;
            foreach (BusinessPackage.BusinessObjects.secContentTag businessObject in businessObjects)
            {
                m = new secContentTagModel();
                // Each model is filled through Bind, the same way GetByForShow fills its models.
                m.Bind(businessObject);                
                models.Add(m);
            }
            return models;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties array means all five properties are included. Any
            // non-empty array keeps only the names it lists.
            bool allProperties = true;
            if(specificProperties != null)
            {
                if(specificProperties.Length > 0)
                {
                    allProperties = false;
                }
            }

            List<CustomProperty> customProperties = new List<CustomProperty>();

            // The list is built once per controller instance and then reused. Later calls get the
            // cached list whatever specificProperties, decripted or id they pass, and changes to
            // IsHidden made on it by other methods stay in place.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                string currentId = GetRouteDataOrQueryParam("id");
                if (currentId != null)
                {
                    if (!decripted)
                    {
                        // When the route id is not yet decrypted, its dashes are turned back into
                        // slashes before Utils.GetPropertyKey resolves it against the
                        // GuidContentTag property. When decripted is true, a supplied id replaces
                        // the route value.
                        currentId = Utils.GetPropertyKey(currentId.Replace("-", "/"), "GuidContentTag");
                    }
                    else
                    {
                        if (id.HasValue)
                            currentId = id.Value.ToString();
                    }
                }

                if (allProperties || specificProperties.Contains("GuidContent"))
                {
                    customProperties = new List<CustomProperty>();

                    // GuidContent is the default property and a required foreign key. Order values
                    // 100 to 104 fix the order in which the five properties are listed.
                    properties.Add(new PropertyDefinition() { Order = 100, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidContent", MaxLength = 0, IsRequired = true, IsDefaultProperty = true, SortBy = "GuidContent", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (allProperties || specificProperties.Contains("GuidTag"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() { Order = 101, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidTag", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "GuidTag", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (allProperties || specificProperties.Contains("GuidContentTag"))
                {
                    customProperties = new List<CustomProperty>();

                    // The record's own key is marked as the Id system property and starts hidden.
                    // GetContextModel uses that mark to decide what to show in each form mode.
                    properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = customProperties, PropertyName = "GuidContentTag", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty =  SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidContentTag", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (allProperties || specificProperties.Contains("secContent"))
                {
                    customProperties = new List<CustomProperty>();
                    // The custom properties tell generic screens that this is a foreign key from
                    // secContentTags, that filters apply to secContent.GuidContent, and that the
                    // related set is secContents.
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContentTags" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContent.GuidContent" });
                    
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });
                    // The navigation to one secContent joins on GuidContent. It shows the related
                    // Title, gets its choices through GetAll, and sorts by secContent.Title.
                    properties.Add(new PropertyDefinition() { Order = 103, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", PropertyNavigationKey = "GuidContent", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.One, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidContent", CustomProperties = customProperties, PropertyName = "secContent", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secContent.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secContents" });
                }
                if (allProperties || specificProperties.Contains("secTag"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContentTags" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secTag.GuidTag" });
                    
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secTags" });
                    // This mirrors secContent for the related secTag. It joins on GuidTag,
                    // displays Title, and sorts by secTag.Title.
                    properties.Add(new PropertyDefinition() { Order = 104, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secTag", BusinessObjectSet = "secTags", PropertyNavigationKey = "GuidTag", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.One, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidTag", CustomProperties = customProperties, PropertyName = "secTag", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secTag.Title", TypeName = "SOLLAVOCoreSecurityModel.secTag", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secTags" });
                }

                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref UIModel<secContentTagModel> uiModel)
        {
            MyEventArgs<UIModel<secContentTagModel>> e = new MyEventArgs<UIModel<secContentTagModel>>();            
            e.UIModel = uiModel;
            // The layout hook runs first, so the AllFields override below takes effect after any
            // hiding the hook does.
            OnVirtualLayoutSettings(this, e);

            if (ContextRequest != null)
            {
                if (ContextRequest.ApiWrapper != null)
                {
                    if (ContextRequest.ApiWrapper.AllFields)
                    {
                        // When the API wrapper asks for all fields, every property is made
                        // visible, including the hidden key GuidContentTag.
                        e.UIModel.Properties.ForEach(p => p.IsHidden = false);
                    }
                }
            }

            if (e != null)
            {
                // The ref parameter hands the possibly adjusted model back to the caller.
                uiModel = e.UIModel;
            }
        }

        /// <summary>
        /// This cache is filled by GetProperties. Because the same PropertyDefinition objects are
        /// returned each time, the IsHidden changes made in GetContextModel and Showing apply to
        /// this shared list.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentTagModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {

            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // For example, a filter "a%3D1" with q "x" becomes "a=1x". Without a request, or with
            // an empty q, only the decoded filter is used.
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            if (contextRequest == null)
            {
                // A missing context is replaced with a new one bound to the current context, not
                // with GetContextRequest as in GetByJson.
                contextRequest = new My.ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }

            // The combined filter goes to the business layer.
            List<BusinessPackage.BusinessObjects.secContentTag> businessObjects = BusinessPackage.BR.secContentTagsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secContentTagModel m = null;
            List<secContentTagModel> models = new List<secContentTagModel>();
            foreach (BusinessPackage.BusinessObjects.secContentTag businessObject in businessObjects)
            {
                m = new secContentTagModel();
                m.Bind(businessObject);
                models.Add(m);
            }

            // Results are always wrapped in a Gallery-mode UI model, so the Gallery branch of
            // GetContextModel decides which properties are visible.
            var uiModel = GetContextModel(UIModelContextTypes.Gallery, null);
            uiModel.Items = models;

            // Showing runs after the items are attached, so the hooks see the full result set.
            Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secContentTagModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full display pipeline, then keeps only the items and drops the UI metadata.
            UIModel<secContentTagModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentTagModel GetByKey(string id, My.ContextRequest contextRequest, bool dec)
        {
            // These overloads fill in a null includes or a null context and pass dec through
            // unchanged.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentTagModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentTagModel GetByKey(string id, string includes, My.ContextRequest contextRequest, bool dec)
        {
            secContentTagModel viewModel = null;

            Guid relatedId = Guid.Empty;
            // With dec set, id must already be a Guid string. Otherwise its dashes become slashes
            // and Utils.GetPropertyKey, with no property name, must yield one. Either way, text
            // that is not a valid Guid makes the Guid constructor throw FormatException.
            if (dec)
            {
                relatedId = new Guid(id);
            }
            else
            {
                relatedId = new Guid(Utils.GetPropertyKey(id.Replace("-", "/"), null));
            }

            viewModel = new secContentTagModel();
            if (contextRequest == null)
            {
                contextRequest = GetContextRequest();
            }
            // includes is passed to the business layer as is, and a null value is allowed there.
            BusinessPackage.BusinessObjects.secContentTag businessObject = BusinessPackage.BR.secContentTagsBR.Instance.GetByKey(relatedId, this.GetUseMode(), contextRequest, includes);

            // A missing record gives null, not an empty model.
            if (businessObject == null) return null;
            viewModel.Bind(businessObject);
            

            // The model is marked as existing, so it is treated as loaded, not as a new record.
            viewModel.IsNew = false;
            return viewModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentTagModel> GetContextModel(UIModelContextTypes formMode, secContentTagModel model)
        {
            // The short overload uses no decryption and no explicit id when building the property
            // list.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        UIModel<secContentTagModel> GetContextModel(UIModelContextTypes formMode, secContentTagModel model, bool decript, Guid? id)
        {
            // The keys set below tie this model to the SOLLAVOCoreSecurity area and the
            // secContentTags controller; generic screens build their routes from them.
            UIModel<secContentTagModel> uiModel = new UIModel<secContentTagModel>(true, "secContentTags");

            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secContentTag";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secContentTag";
            uiModel.EntitySetName = "secContentTags";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secContentTags";
            uiModel.PropertyKeyName = "GuidContentTag";
            // These are the cached definitions from GetProperties, so the switch below changes
            // IsHidden on objects shared with earlier calls.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // In Create mode, every property that is not a foreign key is shown. For this
                    // list that means secContent, secTag and GuidContentTag, while GuidContent and
                    // GuidTag keep their current state. System properties other than Id are then
                    // hidden, and none of the properties defined here has one.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // In Edit mode, the Id system property and the foreign keys are left alone, so
                    // only secContent and secTag are made visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    
                    break;
                case UIModelContextTypes.Autocomplete:
                    break;
                case UIModelContextTypes.Meta:
                    break;
                case UIModelContextTypes.Gallery:
                    // In Gallery mode, GuidContent and the record key are shown. The null checks
                    // are needed because a property list built from specificProperties may lack
                    // either one.
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidContent") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidContent").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidContentTag") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidContentTag").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.None:
                    break;
            }
            // Defaults from the base class are applied last, after the mode-specific visibility.
            base.SetDefaultProperties(uiModel);
            return uiModel;
        }
    }
}
