/*
 * Serves the audit property records over HTTP by passing models to and from the
 * secAuditPropertiesBR singleton. Create, bulk create, update and delete calls turn each incoming
 * model into a business object with GetBusinessObject and pass it on with the ContextRequest.
 * Reads go through GetByForShow, which queries the business rules, binds each result into a new
 * model and wraps the list in a Print-context UIModel. GetContextModel builds the screen metadata
 * from GetProperties. GetProperties builds the property definitions on its first call and reuses
 * them for the controller instance's lifetime. GetByKey checks the field e for a cancel flag or a
 * ready-made item before it queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Security.Api.Models.secAuditProperties;
using SOLLAVO.Core.BusinessObjects;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using Newtonsoft.Json;
using static SOLLAVO.Core.Api.MyExceptions;
using Microsoft.Extensions.Primitives;
using System.Web;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Security.BusinessObjects;
using PropertyDefinition = SOLLAVO.Core.Api.Models.PropertyDefinition;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Public methods for the audit properties.
    /// </summary>
    [Area("SOLLAVOCoreSecurity"), Route("[area]/[controller]")]
	[ApiController]
    public class secAuditPropertiesController : ControllerBase<Models.secAuditProperties.secAuditPropertyModel>
    {
        /// <summary>
        /// GetByKey reads Cancel and Item from this field. While it stays null, every key lookup
        /// goes to the business rules.
        /// </summary>
        private SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> e = null;
        /// <summary>
        /// This cache is filled by the first GetProperties call and returned by every later call.
        /// The first call's specificProperties therefore decide the list for the rest of this
        /// controller instance's life.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// This override and the four after it have empty bodies, so these UI, export and download
        /// hooks add nothing for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>> e)
        {
        }

        /// <summary>
        /// The caller's ValidResult is returned unchanged, so this controller never overrides the
        /// authorization outcome.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// The response payload depends on ReturnType. When it is null, no data is returned. When
        /// it is "key", only the Id is returned. Any other non-null value, such as "item", returns
        /// the whole model. In every case the status is "success".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<Models.secAuditProperties.secAuditPropertyModel> data, ContextRequest contextRequest)
        {
            // The response is built from the business object that Create returns, not from the
            // incoming model.
            SOLLAVO.Core.Security.BusinessObjects.secAuditProperty businessObject = SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                var api = new SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel(businessObject);

                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, api.Id);
                else
                    return ResolveApiResponse("success", null, null, api);
            }
            else
                return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Every entry in data.Items is converted before a single CreateBulk call is made. There is
        /// no try block, so an exception from the conversion or from CreateBulk reaches the caller.
        /// On success no data is returned.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<Models.secAuditProperties.secAuditPropertyModel> data, ContextRequest contextRequest)
        {
            var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secAuditProperty>();
            foreach (var item in data.Items)
            {
                bos.Add(item.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.CreateBulk(bos, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Forwards unchanged to GetByJson, which fills in the context and handles errors.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// A context that is null, or that lacks a Company or User, is replaced with the current
        /// request's context. Only REST requests are wrapped in a try block. For them, any
        /// exception becomes a JSON object with res "error" and a fixed message. Other requests let
        /// the exception propagate.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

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
                    return Json(new { res = "error", textError = "exception", data = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// Counts the matching records through the business rules and returns the number as the
        /// data of a success response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int result = SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Passes dec as true, so id must already be a plain Guid string. When no record matches,
        /// GetByKey returns null, and that null is sent as the data of a success response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            var item = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, item);
        }

        /// <summary>
        /// All models are converted before the try block, so a failure during conversion is not
        /// caught here. The delete itself is a single call for the whole list. REST callers get a
        /// structured response, while other callers get the plain text "ok" or a JSON string with
        /// the error message.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> models, ContextRequest contextRequest)
        {
            var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secAuditProperty>();
            foreach (SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
                SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.Delete(bos, contextRequest);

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
                    return ResolveApiResponse("error", MyExceptions.EnumExceptionTypes.exception.ToString(), "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        /// <summary>
        /// Each business object is sent in its own call, so an exception stops the loop partway.
        /// Objects already passed before the failure are not revisited, and the caller receives the
        /// error response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> models, ContextRequest contextRequest)
        {
            var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secAuditProperty>();
            foreach (SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
                // A non-empty SpecificProperties list selects UpdateAgile for every item;
                // otherwise the full Update is used. contextRequest.CustomQuery is read inside the
                // try block, so a missing query object ends in the error response rather than an
                // unhandled exception.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secAuditProperty bo in bos)
                    {
                        SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secAuditProperty bo in bos)
                    {
                        SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.Update(bo, contextRequest);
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
                    return ResolveApiResponse("error", MyExceptions.EnumExceptionTypes.exception.ToString(), "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

		#region Custom

		#region Gets

		#region Filtered by properties of this modelN

		private void Validations(SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model)
        {
            // AFD_REGION_START Validations
            // AFD_REGION_END Validations
        }

		#endregion Filtered by properties of this modelN

		#endregion Gets

		#region Virtual methods

		/// <summary>
		/// Returns the context argument as it was passed, with no checks.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		/// <summary>
		/// Loads every record by passing an empty filter. The records are sorted by PropertyName in
		/// ascending order, using a new ContextRequest instead of the current request's context.
		/// Each business object is bound into a fresh model, so the list keeps the business-rule
		/// order.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> GetAll()
		{
            var bos = SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "PropertyName", SortDirection = SortDirection.ASC } });

            var api = new List<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>();
            SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model = null;

            foreach (var bo in bos)
            {
                model = new Models.secAuditProperties.secAuditPropertyModel();
                model.Bind(bo);
                api.Add(model);
            }
            return api;
        }

		/// <summary>
		/// Delegates with decripted set to false and no id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
            return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// allProperties is true only when specificProperties is null or empty. Otherwise only
		/// definitions whose exact names appear in that array are built. Orders run from 100 to 110
		/// in the sequence the blocks appear. The result is cached in _properties, and later calls
		/// hand back the same list object, so changes callers make to its definitions carry over.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			bool allProperties = true;
			if (specificProperties != null && specificProperties.Length > 0)
			{
				allProperties = false;
			}

			List<CustomProperty> customProperties = new List<CustomProperty>();;

			if (_properties == null)
			{
				List<PropertyDefinition> propertyDefinitions = new List<PropertyDefinition>();

				// The id comes from the route or query. If it was not decrypted, dashes become
				// slashes before Utils.GetPropertyKey is called with "GuidProperty". If it was
				// decrypted, a supplied id replaces it.
				var id_up = GetRouteDataOrQueryParam("id");
				if (id_up != null)
				{
					if (!decripted)
						id_up = Utils.GetPropertyKey(id_up.Replace("-", "/"), "GuidProperty");
					else
					{
						if (id.HasValue)
							id_up = id.Value.ToString();
					}
				}

				#region propertyDefinitions

			#pragma warning disable CS0219
				bool showControl = true;
			#pragma warning restore CS0219
				bool includeRelationControl = false;
				if (uiModel.ContextType == UIModelContextTypes.List || uiModel.ContextType == UIModelContextTypes.Grid || uiModel.ContextType == UIModelContextTypes.Filter)
					includeRelationControl = true;

				#region AuditId

				// Each block resets showControl from allProperties, so a definition is added when
				// all are wanted or its name is listed. For example, specificProperties
				// {"PropertyName", "secAudit"} yields just two definitions, with orders 101 and
				// 110.
				showControl = allProperties;
				if (showControl || specificProperties.Contains("AuditId"))
				{
				// Each definition gets its own CustomProperties list, so custom entries added for
				// one definition never show up on another.
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 100, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "AuditId", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "AuditId", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion AuditId

				#region PropertyName

				showControl = allProperties;
				if (showControl || specificProperties.Contains("PropertyName"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "PropertyName", MaxLength = 100, IsRequired = true, IsDefaultProperty = true, SortBy = "PropertyName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion PropertyName

				#region PropertyValueInt

				showControl = allProperties;
				if (showControl || specificProperties.Contains("PropertyValueInt"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "PropertyValueInt", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "PropertyValueInt", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion PropertyValueInt

				#region PropertyValueText

				showControl = allProperties;
				if (showControl || specificProperties.Contains("PropertyValueText"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "PropertyValueText", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "PropertyValueText", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion PropertyValueText

				#region propertyValueGuid

				showControl = allProperties;
				// Names are matched exactly, so this property is only selected when requested as
				// "propertyValueGuid" with a lower-case first letter. The same holds for
				// "propertyValueBinary".
				if (showControl || specificProperties.Contains("propertyValueGuid"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "propertyValueGuid", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "propertyValueGuid", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion propertyValueGuid

				#region propertyValueBinary

				showControl = allProperties;
				if (showControl || specificProperties.Contains("propertyValueBinary"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "propertyValueBinary", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "propertyValueBinary", TypeName = "Binary", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion propertyValueBinary

				#region PropertyType

				showControl = allProperties;
				if (showControl || specificProperties.Contains("PropertyType"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 106, CustomProperties = customProperties, PropertyName = "PropertyType", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "PropertyType", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion PropertyType

				#region PropertyDisplay

				showControl = allProperties;
				if (showControl || specificProperties.Contains("PropertyDisplay"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 107, CustomProperties = customProperties, PropertyName = "PropertyDisplay", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "PropertyDisplay", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion PropertyDisplay

				#region PropertyValue

				showControl = allProperties;
				if (showControl || specificProperties.Contains("PropertyValue"))
				{
				customProperties = new List<CustomProperty>();
				propertyDefinitions.Add(new PropertyDefinition { Order = 108, CustomProperties = customProperties, PropertyName = "PropertyValue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "PropertyValue", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion PropertyValue

				#region GuidProperty

				showControl = allProperties;
				if (showControl || specificProperties.Contains("GuidProperty"))
				{
				customProperties = new List<CustomProperty>();
				// GuidProperty is the hidden system key, marked AgileUIObjectKey, and it matches
				// uiModel.PropertyKeyName. Only the Print context in GetContextModel makes it
				// visible.
				propertyDefinitions.Add(new PropertyDefinition { Order = 109, CustomProperties = customProperties, PropertyName = "GuidProperty", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.AgileUIObjectKey, IsDefaultProperty = false, SortBy = "GuidProperty", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				#endregion GuidProperty

				#region secAudit

				// The secAudit navigation property links AuditId to the secAudits set as a
				// single-value foreign key. It shows "actionkey" as the display text, loads its
				// choices through GetAll with no parameters, and sorts by secAudit.actionkey.
				showControl = allProperties;
				if (showControl || specificProperties.Contains("secAudit"))
				{
				customProperties = new List<CustomProperty>();
				customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secAuditProperties" });
				customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secAudit.AuditId" });
				customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secAudits" });
				propertyDefinitions.Add(new PropertyDefinition { Order = 110, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secAudit", BusinessObjectSet = "secAudits", PropertyNavigationKey = "AuditId", PropertyNavigationText = "actionkey", NavigationPropertyType = NavigationPropertyTypes.ForeignKey_SingleValue, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "actionkey", GetMethodDisplayValue = "AuditId", CustomProperties = customProperties, PropertyName = "secAudit", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secAudit.actionkey", TypeName = "SOLLAVOCoreSecurityModel.secAudit", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secAudits" });
				}

				#endregion secAudit

				#region preAssigned

				#endregion preAssigned

				#endregion propertyDefinitions

                // AFD_REGION_START GetProperties
                // AFD_REGION_END GetProperties

                _properties = propertyDefinitions;
                return _properties;
			}
			else
			{
				// This branch returns the cached list as it is, even when the current arguments
				// ask for different properties than the first call did.
				return _properties;
			}
		}

		/// <summary>
		/// Wraps the model in event args so OnVirtualLayoutSettings can adjust it. When the
		/// request's ApiWrapper sets AllFields, every property is then unhidden. The possibly
		/// replaced UIModel is written back through ref. The local e here hides the e field.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> uiModel)
        {
            var e = new MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>>
            {
                UIModel = uiModel
            };
            OnVirtualLayoutSettings(this, e);
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields == true)
                e.UIModel.Properties.ForEach((p) => p.IsHidden = false);
            if (e != null)
                uiModel = e.UIModel;
        }

		/// <summary>
		/// The filter is URL-decoded first. A non-empty "q" query value is then appended directly
		/// with no separator, so filter "a" and q "b" give "ab". A null context is replaced with a
		/// new one that carries Context.CurrentContext.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // GetUseMode is passed along with paging, ordering and extraParams, and each returned
            // business object is bound into a new model in the order received.
            var bos = SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model = null;
            var results = new List<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>();

            foreach (var bo in bos)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel();
                model.Bind(bo);
                results.Add(model);
            }

            // The Print context is used with no model, which is what makes PropertyName and
            // GuidProperty visible in the result.
            var uiModel = GetContextModel(UIModelContextTypes.Print, null);
            uiModel.Items = results;
            Showing(ref uiModel);
            return uiModel;
        }

		/// <summary>
		/// Runs the full GetByForShow path, including Showing, and keeps only the items.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

		/// <summary>
		/// Passes no includes.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

		/// <summary>
		/// Passes no context, so the full overload falls back to GetContextRequest.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

		/// <summary>
		/// When dec is true, id is parsed directly as a Guid, and a string that is not a Guid makes
		/// the constructor throw. Otherwise dashes become slashes and the key is resolved by
		/// Utils.GetPropertyKey. A null id throws immediately because Replace is called on it
		/// first.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model = null;

            string id_up = id.Replace("-", "/");
            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel itemNew = null;
            if (e != null)
            {
                cancel = e.Cancel;
                itemNew = e.Item;
            }

            // A lookup only happens when e allows it. If e supplies an Item, that item is returned
            // instead, and nothing is read from the business rules.
            if (!cancel && itemNew == null)
            {
				Guid _id = Guid.Empty;
				if (dec)
				{
					_id = new Guid(id);
				}
				else
				{
					_id = new Guid(Utils.GetPropertyKey(id_up, null));
				}

                model = new SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                var bo = SOLLAVO.Core.Security.BR.secAuditPropertiesBR.Instance.GetByKey(_id, GetUseMode(), contextRequest, includes);
                // A missing record ends the method with null, before IsNew is set.
                if (bo != null)
                    model.Bind(bo);
                else
                    return null;
            }
            else
                model = itemNew;

            // Every model returned from here is marked as existing rather than new.
            model.IsNew = false;

            #region AFD_REGION_START GetByKey

            // AFD_REGION_END GetByKey

            #endregion

            return model;
        }

		/// <summary>
		/// Delegates with decript set to false and no id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

        /// <summary>
        /// Builds a new UIModel tied to this controller, with fixed module, entity and key names,
        /// and takes its properties from GetProperties. Each context type then adjusts visibility
        /// before SetDefaultProperties runs. The Download, Filter, New and Edit contexts, along
        /// with any other value, keep the definitions as built.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel model, bool decript, Guid? id)
        {
            UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel> uiModel = new UIModel<SOLLAVO.Core.Security.Api.Models.secAuditProperties.secAuditPropertyModel>(true, "secAuditProperties");

            uiModel.UseMode = GetUseMode();

            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;

            uiModel.Id = "secAuditProperty";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secAuditProperty";
            uiModel.EntitySetName = "secAuditProperties";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secAuditProperties";
            uiModel.PropertyKeyName = "GuidProperty";

            uiModel.Properties = GetProperties(uiModel, decript, id);

            switch (formMode)
            {
                case UIModelContextTypes.Grid:
                    // Grid unhides everything except "Id" and the foreign keys, so AuditId keeps
                    // its built state. It then hides system properties other than
                    // AgileUIObjectKey. Among the definitions built above, only GuidProperty has a
                    // SystemProperty, and it is the excluded one.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.AgileUIObjectKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.List:
                    // List unhides every property that is not the object key, not a foreign key
                    // and not named "Id". A null SystemProperty passes the first test, so
                    // GuidProperty stays hidden and AuditId keeps its built state.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.AgileUIObjectKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                        #region AFD_REGION_START GetContextModel

                        // AFD_REGION_END GetContextModel
                        #endregion
                    }
                    break;

                case UIModelContextTypes.Download:
                    break;

                case UIModelContextTypes.Filter:
                    break;

                case UIModelContextTypes.Print:
                    // Each property is unhidden only if present. It can be absent when the cached
                    // list was built for specific properties.
                    if (uiModel.Properties.Find(p => p.PropertyName == "PropertyName") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "PropertyName").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidProperty") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidProperty").IsHidden = false;
                    }
                    break;

                case UIModelContextTypes.New:
                    break;

                case UIModelContextTypes.Edit:
                    break;

                default:
                    break;
            }

            // This runs after the context-specific visibility changes, for every context type.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
		# endregion Virtual methods
		#endregion Custom
    }
}
