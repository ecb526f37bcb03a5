/*
 * Serves the data-column records (table name, column name, column value) over the framework's
 * ControllerBase. It converts between secDataColumnModel and the secDataColumn business object and
 * hands all persistence and queries to secDataColumnsBR.Instance. The write actions (create, bulk
 * create, update, delete) turn request models into business objects and report the outcome through
 * ResolveApiResponse for REST requests, or through plain content or JSON otherwise. Reads run
 * GetBy → GetByForShow → the business layer, bind each result into a model and wrap the list in a
 * UIModel. GetContextModel builds that UIModel from the definitions GetProperties caches in
 * _properties, and Showing finishes it.
 */
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secDataColumns;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using SOLLAVO.Core.Data;
using System.Resources;
using SOLLAVO.Core.Common;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Controlador de página Columnas informaciones por tabla 
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secDataColumnsController : ControllerBase<secDataColumnModel>
	{
		#region Events

		#region Virtual methods

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secDataColumnModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secDataColumnModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secDataColumnModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secDataColumnModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secDataColumnModel>> e) { }

		/// <summary>
		/// Evento que se lanza después de hacer la validacion de permisos de creación, modificación y eliminación
		/// </summary>
		/// <param name="e">Argumentos</param> 
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) { return e.ValidResult; }
		#endregion

		#region Controller Actions

		#region POST
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secDataColumnModel> data, ContextRequest contextRequest)
		{
			// The request item is converted to a business object and created; the returned object
			// is used only when the caller asks for a return payload.
			var secDataColumn = secDataColumnsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// ReturnType picks the payload: null returns no data, "key" returns only the Id, and
			// any other non-null value returns the whole model.
			if (data.ReturnType != null)
			{
				// The response model is built from the object returned by Create rather than from
				// the request item.
				var key = new secDataColumnModel(secDataColumn);
				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, key.Id);
				}
				else
				{
					return ResolveApiResponse("success", null, null, key);
				}
			}
			else
			{
				return ResolveApiResponse("success", null, null, null);
			}
		}
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secDataColumnModel> data, ContextRequest contextRequest)
		{
			// Every item is converted first and then passed in one CreateBulk call; the response
			// carries no per-item result, and exceptions from the business layer are not caught
			// here.
			var lstBusinessObjects = new List<secDataColumn>();
			foreach (var c in data.Items)
			{
				lstBusinessObjects.Add(c.GetBusinessObject());
			}

			secDataColumnsBR.Instance.CreateBulk(lstBusinessObjects, contextRequest);
			return ResolveApiResponse("success", null, null, null);

		}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// Delegates to GetByJson, which fills in a missing context and handles errors for REST
			// calls.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// The supplied context is replaced as a whole when it, its Company or its User is
			// missing; a partly filled context is not merged.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();
			// Only REST requests turn an exception into a JSON error result carrying a generic
			// error message; other requests let it propagate to the caller.
			if (!this.IsRESTRequest)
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
					return Json(new { result = "error", type = "exception", message = "An error occurred while processing the request." });
				}

			}

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The count for the filter is returned as the response data.
			var r = secDataColumnsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, r);
		}

		#endregion

		#region GET
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// Passing true means the id is parsed directly as a Guid rather than decoded with
			// Utils.GetPropertyKey; a missing record yields a null item that is still reported as
			// "success".
			var item = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, item);

		}
		#endregion

		#region DELETE
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secDataColumnModel> models, ContextRequest contextRequest)
		{
			// Models are converted before the try block, so a failure during conversion is not
			// turned into an error response.
			var lstBusinessObject = new List<secDataColumn>();
			foreach (var model in models)
			{
				lstBusinessObject.Add(model.GetBusinessObject());
			}
			try
			{
				// The whole list goes to the business layer in a single Delete call.
				secDataColumnsBR.Instance.Delete(lstBusinessObject, contextRequest);
				if (this.IsRESTRequest)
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
				if (this.IsRESTRequest)
				{
					// REST callers get a structured error with a generic message; other callers
					// get that message as a JSON string.
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}

		#endregion

		#region PUT
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secDataColumnModel> models, ContextRequest contextRequest)
		{
			// As in delete, conversion happens outside the try block.
			var lstBusinessObject = new List<secDataColumn>();
			foreach (var model in models)
			{
				lstBusinessObject.Add(model.GetBusinessObject());
			}
			try
			{
				// When the request lists specific properties, each item goes through UpdateAgile,
				// otherwise through a full Update; items are processed one at a time, so when one
				// throws, the earlier ones have already been passed to the business layer.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var secDataColumn in lstBusinessObject) secDataColumnsBR.Instance.UpdateAgile(secDataColumn, contextRequest);
				}
				else
				{
					foreach (var secDataColumn in lstBusinessObject) secDataColumnsBR.Instance.Update(secDataColumn, contextRequest);
				}

				// The success response mirrors the delete action: a structured result for REST,
				// "ok" content otherwise.
				if (this.IsRESTRequest)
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
				if (this.IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}

		#endregion

		#endregion

		#region Validation override

		void Validations(secDataColumnModel model)
		{

		}
		#endregion

		#region Authorization override

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		#endregion

		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secDataColumnModel> GetAll()
		{
			// Uses an empty filter and a new context that carries only the ordering, so records
			// come back sorted by TableName ascending.
			var t = secDataColumnsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "TableName", SortDirection = (SortDirection?)SortDirection.Asc } });
			var lst = new List<secDataColumnModel>();
			secDataColumnModel viewModel = null;
			// Each business object is bound into a new model, keeping the order returned by the
			// query.
			foreach(var o in t)
			{
				viewModel = new secDataColumnModel();
				viewModel.Bind(o);
				lst.Add(viewModel);
			}
			return lst;
		}
		#region Methods

		/// <summary>
		/// Obtiene la lista de propiedades del modelo virtual
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Delegates with decripted false and no id.
			return GetProperties(uiModel, false, null, specificProperties);
		}
		/// <summary>
		/// Obtiene la lista de propiedades del modelo virtual
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// An absent or empty specificProperties array means every definition is built.
			var all = true;
			if (specificProperties != null && specificProperties.Length > 0) all = false;

			var customProperties = new List<CustomProperty>();
			// The list is built only on the first call per controller instance and then reused,
			// whatever specificProperties, decripted or id are passed later. For example, if the
			// first call asks only for "TableName", later calls asking for all properties still
			// get that single definition.
			if (_properties == null)
			{
				var properties = new List<PropertyDefinition>();

				var strid = GetRouteDataOrQueryParam("id");
				if (strid != null)
				{
					if (!decripted)
					{
						strid = Utils.GetPropertyKey(strid.Replace("-", "/"), "GuidDataColumn");
					}
					else
					{
						if (id != null) strid = id.Value.ToString();
					}
				}

				// Each block adds its definition when all are wanted or its name is listed; Order
				// values 100–105, 107 and 114 decide the display order, so UpdatedDate sorts after
				// secRoleDataPermissions.
				if (all || ((IList<string>)specificProperties).Contains("TableName"))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "TableName", MaxLength = 100, Nullable = true, IsDefaultProperty = true, SortBy = "TableName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (all || ((IList<string>)specificProperties).Contains("ColumnName"))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "ColumnName", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ColumnName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (all || ((IList<string>)specificProperties).Contains("ColumnValue"))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "ColumnValue", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ColumnValue", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				// GuidDataColumn is the key named by PropertyKeyName in GetContextModel; it is
				// required, hidden and tagged as the Guid system property.
				if (all || ((IList<string>)specificProperties).Contains("GuidDataColumn"))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "GuidDataColumn", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Guid, IsDefaultProperty = false, SortBy = "GuidDataColumn", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				// Bytes, CreatedDate and UpdatedDate carry SystemProperty tags, which the Delete
				// form mode uses to hide them.
				if (all || ((IList<string>)specificProperties).Contains("Bytes"))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (all || ((IList<string>)specificProperties).Contains("CreatedDate"))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (all || ((IList<string>)specificProperties).Contains("UpdatedDate"))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition { Order = 114, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				// A one-to-many navigation to secRoleDataPermission; its custom properties name
				// the foreign key, the filter path through GuidRole and the related set, and
				// sorting uses the related Bytes column.
				if (all || ((IList<string>)specificProperties).Contains("secRoleDataPermissions"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secDataColumn" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secRoleDataPermissions.GuidRole" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secRoleDataPermissions" });
					properties.Add(new PropertyDefinition { Order = 107, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secRoleDataPermission", BusinessObjectSet = "secRoleDataPermissions", CustomProperties = customProperties, PropertyName = "secRoleDataPermissions", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secRoleDataPermissions.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secRoleDataPermission", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secRoleDataPermissions" });
				}
				// The list is stored in the instance cache before it is returned.
				_properties = properties;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}


		
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secDataColumnModel> uiModel)
		{
			// The layout event gets the UIModel and may change or replace it; the ref parameter
			// hands any replacement back to the caller.
			var eventArgs = new MyEventArgs<UIModel<secDataColumnModel>>() { UIModel = uiModel };
			OnVirtualLayoutSettings(this, eventArgs);
			// When the API wrapper asks for all fields, every property is made visible, overriding
			// the per-mode visibility set in GetContextModel.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			uiModel = eventArgs.UIModel;
		}
		/// <summary>
		/// Obtiene la colección del modelo virtual
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secDataColumnModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{

			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			// The Request check lets this run when no HTTP request is attached.
			if(Request != null) if (!String.IsNullOrEmpty(Request.Query["q"].ToString()))
				filter += Request.Query["q"].ToString();

			// A missing context is replaced by a new one that carries only the current context.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}

			// The use mode from GetUseMode is passed so the business layer queries in the same
			// mode the UIModel reports.
			List<secDataColumn> businessObjects = secDataColumnsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

			secDataColumnModel model = null;
			var lst = new List<secDataColumnModel>();
			foreach (var item in businessObjects)
			{
				model = new secDataColumnModel();
				model.Bind(item);
				lst.Add(model);
			}

			// The UIModel is created in Show mode, which unhides TableName, UpdatedDate and
			// GuidDataColumn before Showing runs.
			UIModel<secDataColumnModel> uiModel = GetContextModel(UIModelContextTypes.Show, null);
			uiModel.Items = lst;

			Showing(ref uiModel);
			return uiModel;
		}
		/// <summary>
		/// Obtiene la colección del modelo virtual
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secDataColumnModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Only the bound items are returned; the UIModel settings are discarded.
			UIModel<secDataColumnModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secDataColumnModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// Overload without includes.
			return GetByKey(id, null, contextRequest, dec);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secDataColumnModel GetByKey(string id, string includes, bool dec)
		{
			// Overload without a context; one is obtained from GetContextRequest further on.
			return GetByKey(id, includes, null, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secDataColumnModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secDataColumnModel viewModel = null;
			ControllerEventArgs<secDataColumnModel> eventSender = null;
			// Dashes in the incoming id become slashes before the key is decoded with
			// Utils.GetPropertyKey.
			string strid = id.Replace("-", "/");
			var cancel = false;
			secDataColumnModel viewModelOut = null;
			if (eventSender != null)
			{
				cancel = eventSender.Cancel;
				viewModelOut = eventSender.Item;
			}
			if (!cancel && viewModelOut == null)
			{

				Guid primary = Guid.Empty;
				// With dec set, the id must already be a Guid string; new Guid throws a
				// FormatException for anything else.
				if (dec)
				{
					primary = new Guid(id);
				}
				else
				{
					primary = new Guid(Utils.GetPropertyKey(strid, null));
				}
				viewModel = new secDataColumnModel();

				// A context is requested only when none was passed in.
				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}

				// Includes are passed through to the business layer; when no record matches, the
				// method returns null before IsNew is touched.
				var businessObject = secDataColumnsBR.Instance.GetByKey(primary, GetUseMode(), contextRequest, includes);
				if (businessObject != null) viewModel.Bind(businessObject);
				else return null;
			}
			else
			{
				viewModel = viewModelOut;
			}
			// A loaded record is marked as not new.
			viewModel.IsNew = false;
			return viewModel;
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secDataColumnModel> GetContextModel(UIModelContextTypes formMode, secDataColumnModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secDataColumnModel> GetContextModel(UIModelContextTypes formMode, secDataColumnModel model, bool decript, Guid? id)
		{

			// Fixed metadata ties the UIModel to the SOLLAVOCoreSecurity area, the secDataColumns
			// set and GuidDataColumn as key.
			var uiModel = new UIModel<secDataColumnModel>(true, "secDataColumns");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secDataColumn";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secDataColumn";
			uiModel.EntitySetName = "secDataColumns";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secDataColumns";
			uiModel.PropertyKeyName = "GuidDataColumn";
			// Property definitions come from the instance cache in GetProperties, so every form
			// mode works on the same definition objects.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			// Default sort is newest update first.
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Desc;
			switch (formMode)
			{
				case UIModelContextTypes.Unknown:
					break;
				case UIModelContextTypes.Delete:
					// In Delete mode, non-key, non-foreign-key properties are unhidden, then
					// system properties other than the Guid are hidden again through SetHide.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Guid).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.Edit:
					// In Edit mode, everything except the Guid property, foreign keys and "Id" is
					// unhidden, so GuidDataColumn keeps the hidden flag from its definition.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Guid && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					break;
				case UIModelContextTypes.NewInit:
					break;
				case UIModelContextTypes.New:
					break;
				case UIModelContextTypes.Show:
					// Each Find is checked first because the cached list may lack a property when
					// it was built for specific properties only.
					if (uiModel.Properties.Find(p => p.PropertyName == "TableName") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "TableName").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidDataColumn") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidDataColumn").IsHidden = false;
					}
					break;
			}
			// Defaults are applied after the mode-specific visibility changes.
			SetDefaultProperties(uiModel);
			return uiModel;
		}

		ControllerEventArgs<secDataColumnModel> e = null;
		/// <summary>
		/// Per-instance cache of property definitions, filled on the first GetProperties call and
		/// never cleared in this class.
		/// </summary>
		List<PropertyDefinition> _properties = null;
		#endregion
		#endregion
	}
}
