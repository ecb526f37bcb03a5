///////////////////////////////////////////////////////////////////////////////////////////////
// Arquivo		: secModuleObjectPermissionsController.cs
// Objetivo	: Controlador para a entidade secModuleObjectPermissions
// Data			: 18/07/2021 08:08:02
///////////////////////////////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secModuleObjectPermissions;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{ 
	/// <summary>
	/// All actions live under the SOLLAVOCoreSecurity area. The concrete routes come from
	/// ControllerBase, which calls the Api* overrides below.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]    
	[ApiController]
	public class secModuleObjectPermissionsController : ControllerBase<secModuleObjectPermissionModel>
	{
        private ControllerEventArgs<secModuleObjectPermissionModel> e = null;
        /// <summary>
        /// Property definitions built by the first GetProperties call on this instance. Later calls
        /// return this same list, so the specificProperties, decripted and id passed to them no
        /// longer have any effect once it is set. IsHidden changes made by GetContextModel also
        /// stay on these shared objects.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region Code that you can change, but should not override any goals for features

        #region Events Virtualization to Port
        /// <summary>
        /// Each of these UI event overrides has an empty body, so the event args come back as they
        /// were passed in. IgnoreApi keeps them, like every member below, out of the ASP.NET Core
        /// API explorer description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secModuleObjectPermissionModel>> e)   {    }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secModuleObjectPermissionModel>> e)   {    }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secModuleObjectPermissionModel>> e)   {    }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secModuleObjectPermissionModel>> e)   {    }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secModuleObjectPermissionModel>> e)   {    }
        #endregion

        #region Object Methods

        #endregion

        #region API Core Methods
        /// <summary>
        /// Passes through the authorization outcome already held in the event args, without adding
        /// any check of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secModuleObjectPermissionModel> data, ContextRequest contextRequest)
		{ 
         
			// The posted model is turned into a business object and created through the BR
			// singleton. p is the object that call returns, and any response model is built from
			// it rather than from the request.
			var p = secModuleObjectPermissionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType picks the response data: null gives a success with no data, "key" gives
            // only the Id of the created model, and any other value gives the whole model.
            if (data.ReturnType != null)
            {
                var _ret = new secModuleObjectPermissionModel(p);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, _ret.Id);
                else
                    return ResolveApiResponse("success", null, null, _ret);
            }
            else 
				return ResolveApiResponse("success", null, null, null);
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secModuleObjectPermissionModel> data, ContextRequest contextRequest)
		{ 
			// Every posted item is converted first, and the list goes to CreateBulk in one call.
			// There is no try/catch here, so a failure reaches the caller as an exception;
			// otherwise the response is always a success with no data.
			List<secModuleObjectPermission> ps = new List<secModuleObjectPermission>();
			foreach (var m in data.Items)
				ps.Add(m.GetBusinessObject());
			secModuleObjectPermissionsBR.Instance.CreateBulk(ps, contextRequest); 
				return ResolveApiResponse("success", null, null, null);
		}
        /// <summary>
        /// Forwards unchanged to GetByJson below.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams) => GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// A context missing its Company or User is replaced as a whole by GetContextRequest,
			// not patched, so any other settings on the passed context are dropped in that case.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
				contextRequest = GetContextRequest();
			// Non-REST calls run the same query without a catch, so their exceptions propagate.
			// REST calls go through the try below and get a fixed error object instead.
			if (!IsRESTRequest)
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			try
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			catch (Exception)
			{
				// The error body carries a generic message; exception details are not returned.
				return Json(new { status = "error", type = "exception", message = "An unexpected error occurred." });
			}
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The filter goes to GetCount as received, without the URL decoding that GetByForShow
			// applies before it queries.
			int result = secModuleObjectPermissionsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, result);
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{        
 			// Calls GetByKey with dec set, so id must already be the plain pipe-separated key. A
 			// key with no match gives a null model, which is still returned under a success
 			// status.
 			secModuleObjectPermissionModel model = GetByKey(id, contextRequest, true); 
			return ResolveApiResponse("success", null, null, model);
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secModuleObjectPermissionModel> models, ContextRequest contextRequest)
		{
			// All models are converted before the try, so a failure while building a business
			// object is not caught here. The whole list then goes to Delete in one call.
			List<secModuleObjectPermission> ps = new List<secModuleObjectPermission>();
			foreach (var m in models)
				ps.Add(m.GetBusinessObject());
			try
			{
                secModuleObjectPermissionsBR.Instance.Delete(ps, contextRequest);
				if (IsRESTRequest)
					return ResolveApiResponse("success", null, null, null);
				else
					return Content("ok");
			} 
			catch (Exception ex)
			{
				// REST callers get a fixed message; other callers get the exception's ToString
				// text serialized as JSON.
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
				else
					return Json(ex.ToString());
			}
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secModuleObjectPermissionModel> models, ContextRequest contextRequest)
		{
            List<secModuleObjectPermission> ps = new List<secModuleObjectPermission>();
			foreach (var m in models)
				ps.Add(m.GetBusinessObject());
			try
			{
                // When the request names specific properties, each item goes through UpdateAgile;
                // otherwise it goes through Update. contextRequest and its CustomQuery must not be
                // null here, since both are dereferenced. Items are sent one at a time in list
                // order, and an exception stops the loop at that item and lands in the catch
                // below.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var p in ps)
						secModuleObjectPermissionsBR.Instance.UpdateAgile(p, contextRequest);
				}
				else
				{
					foreach (var p in ps)
						secModuleObjectPermissionsBR.Instance.Update(p, contextRequest);
				}
                // Success replies follow the same split as ApiDeleteGen: a wrapped response for
                // REST, the plain text "ok" otherwise.
                if (IsRESTRequest)
					return ResolveApiResponse("success", null, null, null);
				else
					return Content("ok");
			}
			catch (Exception ex)
			{
				// Same split as the catch in ApiDeleteGen.
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
				else
					return Json(ex.ToString());
			}
		}
        #endregion

        #region API Virtualization

        #region Validations
        private void Validations(secModuleObjectPermissionModel model){ }
        #endregion

        #region Class Methods
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context) => context;
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secModuleObjectPermissionModel> GetAll()
		{
			// Reads every record with an empty filter, ordered by Bytes ascending. It uses a fresh
			// ContextRequest that sets only the query ordering, then binds each business object
			// into a new model.
			var r = secModuleObjectPermissionsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Bytes", SortDirection = SortDirection.Ascending } });
			List<secModuleObjectPermissionModel> ret = new List<secModuleObjectPermissionModel>();
			secModuleObjectPermissionModel m = null;
			foreach (var p in r)
			{
				m = new secModuleObjectPermissionModel();
				m.Bind(p);
				ret.Add(m);
			}
			return ret;
		}
        #endregion

        #region Util Methods
        /// <summary>
        /// Shorthand for the overload below, with decripted false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties) => GetProperties(uiModel, false, null, specificProperties);
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
            #region Get All Properties
            // allFields is true when no names are passed, and then every definition is added. When
            // names are passed, only the matching ones are added. For example, GetProperties(ui,
            // "Bytes") on an empty cache builds and caches a list holding just the Bytes
            // definition.
            bool allFields = true;
			if (specificProperties != null && specificProperties.Length > 0)
				allFields = false;
			#endregion
			#region Get Properties
            List<CustomProperty> customs = new List<CustomProperty>();
			// The build runs only while the cache is empty; see _properties.
			if (this._properties == null)
            {
				List<PropertyDefinition> ps = new List<PropertyDefinition>();
                #region Set Property Value by Condition 
                // The id from the route or query has its dashes turned back into slashes and is
                // reduced to its GuidModule part. When the caller says it is already decrypted, a
                // passed id replaces it instead.
                string key = GetRouteDataOrQueryParam("id");
                if (key != null)
                {
					if (!decripted)
						key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidModule");
					else
						if (id != null) key = id.Value.ToString();
                }
                #endregion

				bool requested = true;
                bool withDescription = false;
                if (uiModel.ContextType == UIModelContextTypes.Show || uiModel.ContextType == UIModelContextTypes.New
					|| uiModel.ContextType == UIModelContextTypes.DynamicSelection) withDescription = true;

				#region Properties
				// Each block resets requested to allFields and also accepts the property when its
				// name is in specificProperties. customs is a new list in each block, so no two
				// definitions share custom properties.
				requested = allFields;
                if (requested || specificProperties.Contains("GuidModule"))
                {
                    customs = new List<CustomProperty>();
                    ps.Add(new PropertyDefinition { Order = 100, IsForeignKey = true, CustomProperties = customs, PropertyName = "GuidModule", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("GuidBusinessObject"))
                {
                    customs = new List<CustomProperty>();
                    ps.Add(new PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = customs, PropertyName = "GuidBusinessObject", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidBusinessObject", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("GuidPermission"))
                {
                    customs = new List<CustomProperty>();
                    ps.Add(new PropertyDefinition { Order = 102, IsForeignKey = true, CustomProperties = customs, PropertyName = "GuidPermission", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidPermission", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("Bytes"))
                {
                    customs = new List<CustomProperty>();
                    // Bytes is the only default property and is marked for concurrency control. It
                    // is nullable and not required, unlike the three Guid keys above.
                    ps.Add(new PropertyDefinition { Order = 103, CustomProperties = customs, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Bytes", SystemProperty = SystemProperties.ConcurrencyControl, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("CreatedDate"))
                {
                    customs = new List<CustomProperty>();
                    ps.Add(new PropertyDefinition { Order = 104, CustomProperties = customs, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("UpdatedDate"))
                {
                    customs = new List<CustomProperty>();
                    // UpdatedDate takes Order 114, so where definitions are sorted by Order it
                    // comes after the three navigation properties (106 to 108), not right after
                    // CreatedDate (104). It is also the default sort column set in
                    // GetContextModel.
                    ps.Add(new PropertyDefinition { Order = 114, CustomProperties = customs, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("secBusinessObject"))
                {
                    customs = new List<CustomProperty>();
                    customs.Add(new CustomProperty() { Name = "Fk", Value = "secModuleObjectPermissions" });
                    customs.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
                    customs.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
                    // Each navigation property links one Guid key to its related set.
                    // PropertyNavigationKey names the key, Name is the display text, and
                    // FiltrablePropertyPathName gives the path used to filter on it, here
                    // secBusinessObject.GuidBusinessObject. GetMethodName names a parameterless
                    // GetAll as the source of choices.
                    ps.Add(new PropertyDefinition { Order = 106, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects", PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Enum, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject", CustomProperties = customs, PropertyName = "secBusinessObject", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secBusinessObject.Name", TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secBusinessObjects" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("secModule"))
                {
                    customs = new List<CustomProperty>();
                    customs.Add(new CustomProperty() { Name = "Fk", Value = "secModuleObjectPermissions" });
                    customs.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    customs.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
                    ps.Add(new PropertyDefinition { Order = 107, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Enum, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = customs, PropertyName = "secModule", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });
                }
                requested = allFields;
                if (requested || specificProperties.Contains("secPermission"))
                {
                    customs = new List<CustomProperty>();
                    customs.Add(new CustomProperty() { Name = "Fk", Value = "secModuleObjectPermissions" });
                    customs.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secPermission.GuidPermission" });
                    customs.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secPermissions" });
                    ps.Add(new PropertyDefinition { Order = 108, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secPermission", BusinessObjectSet = "secPermissions", PropertyNavigationKey = "GuidPermission", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Enum, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidPermission", CustomProperties = customs, PropertyName = "secPermission", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secPermission.Name", TypeName = "SOLLAVOCoreSecurityModel.secPermission", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secPermissions" });
                }
                // The list is stored before it is returned, so later calls and GetContextModel
                // receive and change this same list object.
                this._properties = ps;
				#endregion
                return this._properties;
            }
            else
            {
                return this._properties;
            }
            #endregion
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secModuleObjectPermissionModel> uiModel)
		{      
			var e = new MyEventArgs<UIModel<secModuleObjectPermissionModel>> { UIModel = uiModel };
			// OnVirtualLayoutSettings runs first, so the AllFields check below overrides whatever
			// visibility it sets. When the current request's ApiWrapper asks for all fields, every
			// property is unhidden.
			OnVirtualLayoutSettings(this, e);
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			if (e != null)
				uiModel = e.UIModel;
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModuleObjectPermissionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
            #region DataSource query string Appending  

            // A "q" query parameter is appended to any filter passed in, with no
            // separator. Either part may therefore need its own leading operator.
            if (Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            #endregion
            // Without a context, a new one bound to the current My.Context is created here, rather
            // than through GetContextRequest as GetByJson and GetByKey do.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            // The combined filter is URL-decoded once here.
            var _dataSource = secModuleObjectPermissionsBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			secModuleObjectPermissionModel m = null;
			List<secModuleObjectPermissionModel> ps = new List<secModuleObjectPermissionModel>();
			// Each business object from the page is bound into a new model, and the list keeps the
			// order the BR returned.
			foreach (var p in _dataSource)
			{
				m = new secModuleObjectPermissionModel();
				m.Bind(p);
				ps.Add(m);
			}
            // The List context model decides which columns are visible before Showing applies the
            // layout hook and AllFields.
            UIModel<secModuleObjectPermissionModel> uiModel = GetContextModel(UIModelContextTypes.List, null);
			uiModel.Items = ps;
			Showing(ref uiModel);
			return uiModel;
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secModuleObjectPermissionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Reuses GetByForShow and keeps only its items, so the q query parameter and the URL
			// decoding apply here too.
			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleObjectPermissionModel GetByKey(string id, ContextRequest contextRequest, bool dec) => GetByKey(id, null, contextRequest, dec);
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleObjectPermissionModel GetByKey(string id, string includes, bool dec) => GetByKey(id, includes, null, dec);
        /// <summary>
        /// Loads one record by its three Guid keys and returns null when none matches. A null id
        /// throws at the first Replace call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleObjectPermissionModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            #region Capture id by route
            secModuleObjectPermissionModel m = null; ControllerEventArgs<secModuleObjectPermissionModel> e = null;
            // Dashes in the id are turned into slashes before Utils.GetPropertyKey reads each key
            // part from it. This route form is used only when dec is false.
            string routeId = id.Replace("-", "/");
			bool cancel = false; secModuleObjectPermissionModel mBefore = null; if (e != null) { cancel = e.Cancel; mBefore = e.Item; }
            if (!cancel && mBefore == null)
            {
                Guid guidModule = Guid.Empty;
                // With dec set, the id is the plain key, "module|business object|permission" as
                // the business object's Key gives it, and each part is taken by its place; new Guid
                // throws FormatException on a part that is not Guid text, and nothing here catches it.
                if (dec) guidModule = new Guid(id.Split('|')[0]);
                else guidModule = new Guid(Utils.GetPropertyKey(routeId, "GuidModule"));
                Guid guidBusinessObject = Guid.Empty;
                // An id with fewer than three pipe-separated parts throws IndexOutOfRangeException
                // at the first index that is missing.
                if (dec) guidBusinessObject = new Guid(id.Split('|')[1]);
                else guidBusinessObject = new Guid(Utils.GetPropertyKey(routeId, "GuidBusinessObject"));
                Guid guidPermission = Guid.Empty;
                if (dec) guidPermission = new Guid(id.Split('|')[2]);
                else guidPermission = new Guid(Utils.GetPropertyKey(routeId, "GuidPermission"));
                m = new secModuleObjectPermissionModel();
                // The context is looked up only when the caller gave none, and only after the
                // three Guids are parsed.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                var p = secModuleObjectPermissionsBR.Instance.GetByKey(guidModule, guidBusinessObject, guidPermission, GetUseMode(), contextRequest, includes);
                // When no record matches the three keys, null is returned at once; a found record
                // is bound into the new model.
                if (p != null)                  
                    m.Bind(p);
                else
                    return null;
            }
            else
                m = mBefore;
            // IsNew is cleared on every model returned from here.
            m.IsNew = false;
			#endregion
			return m;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModuleObjectPermissionModel> GetContextModel(UIModelContextTypes formMode, secModuleObjectPermissionModel model) => GetContextModel(formMode, model, false, null);
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secModuleObjectPermissionModel> GetContextModel(UIModelContextTypes formMode, secModuleObjectPermissionModel model, bool decript, Guid? id)
		{
            // The string here and the names below must match the area and controller routes
            // ("SOLLAVOCoreSecurity", "secModuleObjectPermissions"), which generic screens use to
            // call back.
            var uiModel = new UIModel<secModuleObjectPermissionModel>(true , "secModuleObjectPermissions");
			// The identity fields are set before the properties are built, because GetProperties
			// reads uiModel.ContextType when it builds them.
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secModuleObjectPermission";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secModuleObjectPermission";
			uiModel.EntitySetName = "secModuleObjectPermissions";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secModuleObjectPermissions";
			// GuidModule is the property key name, even though a record is identified by three
			// Guids together, as GetByKey shows.
			uiModel.PropertyKeyName = "GuidModule";
            uiModel.Properties = GetProperties(uiModel, decript, id); 
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;
			// Visibility is changed on the shared definitions from _properties, so the effects of
			// one call carry over to the next on the same instance.
			switch (formMode)
			{
				case UIModelContextTypes.Show:
					// Show first unhides every non-foreign-key property other than Id. It then
					// passes every system property that is not a key to SetHide. The three
					// navigation properties are not system properties, so only the first step
					// touches them.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					break;
				// New unhides every property that is not a key, a foreign key or Id. With the full
				// list, that is Bytes, both dates and the three navigation properties; the Guid
				// keys stay hidden.
				case UIModelContextTypes.New:
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					break;
				case UIModelContextTypes.Edit:
					break;
				case UIModelContextTypes.DynamicSelection:
					break;
				// List unhides Bytes, UpdatedDate and the three Guid keys, each only if its
				// definition is present. A list built from specific property names may lack some
				// of them.
				case UIModelContextTypes.List:
					if (uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
						uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidModule") != null)
						uiModel.Properties.Find(p => p.PropertyName == "GuidModule").IsHidden = false;
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidBusinessObject") != null)
						uiModel.Properties.Find(p => p.PropertyName == "GuidBusinessObject").IsHidden = false;
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidPermission") != null)
						uiModel.Properties.Find(p => p.PropertyName == "GuidPermission").IsHidden = false;
					break;
				case UIModelContextTypes.Init:
					break;
			}
			// SetDefaultProperties runs last, after the per-mode visibility changes.
			SetDefaultProperties(uiModel);
			return uiModel;
		}
        #endregion

        #endregion
        #endregion
    }

}
