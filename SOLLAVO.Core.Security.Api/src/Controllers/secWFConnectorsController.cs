/*
 * Serves workflow connector records over the API and UI. Incoming models become business objects,
 * and the create, bulk create, read, count, update and delete work is handed to p.Instance;
 * results are wrapped by ResolveApiResponse, or returned as plain content or JSON for requests
 * that are not REST. Reads run GetBy → GetByForShow → p.Instance.GetBy. Each result is bound into
 * a model, then GetContextModel builds the UIModel and Showing applies layout settings.
 * GetContextModel gets its column definitions from GetProperties, which builds them once per
 * controller instance and keeps them in _properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;

using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Api;
using System.Web;

using p = SOLLAVO.Core.Security.BR.secWFConnectorsBR;
using m = SOLLAVO.Core.Security.Api.Models.secWFConnectors;
using bo = SOLLAVO.Core.Security.BusinessObjects;
using u=Newtonsoft.Json.JsonConvert;
namespace SOLLAVO.Core.Security.Api.Controllers
{
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secWFConnectorsController : SOLLAVO.Core.Api.Controllers.ControllerBase<m.secWFConnectorModel>
	{
		private SOLLAVO.Core.Api.ControllerEventArgs<m.secWFConnectorModel> e = null;
		/// <summary>
		/// Cache for GetProperties. It is filled on the first call and returned as is afterwards,
		/// whatever arguments later calls pass.
		/// </summary>
		private List<PropertyDefinition> _properties = null;
		#region Constructors



		#endregion

		#region Virtual methods

		/// <summary>
		/// These virtual hooks are overridden with empty bodies, so this controller adds nothing at
		/// filter display, export action creation, download, show or UI settings time.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<m.secWFConnectorModel>> e)
		{

		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<m.secWFConnectorModel>> e)
		{

		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<m.secWFConnectorModel>> e)
		{

		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<m.secWFConnectorModel>> e)
		{
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<m.secWFConnectorModel>> e)
		{

		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			// Returns the result already held in the event args unchanged, so this controller adds
			// no authorization rule of its own.
			return e.ValidResult;
		}

		#endregion

		#region Actions

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<m.secWFConnectorModel> data, ContextRequest contextRequest)
		{
			// The incoming model is converted to a business object before creation, and the stored
			// object is what feeds the response.
			bo.secWFConnector businessObject = p.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

				// ReturnType picks the payload. Null gives a success response with no data, "key"
				// returns only the new Id, and any other non-null value such as "full" returns the
				// whole model.
				if (data.ReturnType != null)
				{
					m.secWFConnectorModel model = new m.secWFConnectorModel(businessObject);

					if (data.ReturnType == "key")
					{
						return ResolveApiResponse("success", null, null, model.Id);
					}
					else
					{
						return ResolveApiResponse("success", null, null, model);
					}
				}
				else
				{
					return ResolveApiResponse("success", null, null, null);
				}
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<m.secWFConnectorModel> data, ContextRequest contextRequest)
		{
			List<bo.secWFConnector> businessObjects = new List<bo.secWFConnector>();
			// Every item is converted first, so all objects go to p.Instance.CreateBulk in one
			// call; the response carries no data.
			foreach (var item in data.Items)
			{
				businessObjects.Add(item.GetBusinessObject());
			}

			p.Instance.CreateBulk(businessObjects, contextRequest);

			return ResolveApiResponse("success", null, null, null);
		}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(
			string filter,
			int? pageSize,
			int? page,
			string orderBy,
			string orderDir,
			ContextRequest contextRequest,
			object[] extraParams)
		{
			// Only forwards every argument unchanged to GetByJson.
			return GetByJson(
			filter,
			pageSize,
			page,
			orderBy,
			orderDir,
			contextRequest,
			extraParams);
		}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(
		string filter,
		int? pageSize,
		int? page,
		string orderBy,
		string orderDir,
		ContextRequest contextRequest,
		object[] extraParams)
		{
			// The context is replaced as a whole when any one of the three parts is missing, so a
			// context with a company but no user is not used.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = this.GetContextRequest();
			}

			// For requests that are not REST, exceptions from GetByJsonBase propagate to the
			// caller. For REST requests they are caught and replaced by a generic error JSON with
			// no exception details.
			if (!IsRESTRequest)
			{
				return GetByJsonBase(
					filter,
					pageSize,
					page,
					orderBy,
					orderDir,
					contextRequest,
					extraParams);
			}
			else
			{
				try
				{
					return GetByJsonBase(
					filter,
					pageSize,
					page,
					orderBy,
					orderDir,
					contextRequest,
					extraParams);
				}
				catch (Exception)
				{
					return Json(new
					{
						type = "error",
						subtype = "exception",
						message = "An error occurred while processing the request."
					});
				}
			}
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter,
			ContextRequest contextRequest)
		{
			// Returns only the number of rows matching the filter text, with no paging.
			int count = p.Instance.GetCount(
						filter
						,
						contextRequest);

			return ResolveApiResponse("success", null, null, count);
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// Passes dec = true, so id must be plain Guid text rather than an encoded key. When
			// nothing is found, the model sent in the response is null.
			m.secWFConnectorModel model = GetByKey(id, contextRequest, true);

			return ResolveApiResponse("success", null, null, model);
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<m.secWFConnectorModel> models, ContextRequest contextRequest)
		{
			List<bo.secWFConnector> businessObjects = new List<bo.secWFConnector>();
			// All models are converted before the try block, so p.Instance.Delete gets the whole
			// list in one call.
			foreach (var item in models)
			{
				businessObjects.Add(item.GetBusinessObject());
			}
			try
			{
				p.Instance.Delete(businessObjects, contextRequest);

				// On success REST callers get a success wrapper and other callers get the plain
				// text "ok"; failures follow the same split with a generic message.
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



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<m.secWFConnectorModel> models, ContextRequest contextRequest)
		{
			List<bo.secWFConnector> businessObjects = new List<bo.secWFConnector>();
			foreach (var item in models)
			{
				businessObjects.Add(item.GetBusinessObject());
			}

			try
			{
				// When the request names specific properties, each object goes through
				// UpdateAgile; otherwise through the full Update. Objects are sent one at a time,
				// so if one throws, the loop stops and the generic error is returned after the
				// earlier calls have already run.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var itemToUpdate in businessObjects)
					{
						p.Instance.UpdateAgile(itemToUpdate,contextRequest);
					}
				}
				else
				{

					foreach (var item in businessObjects)
					{
						p.Instance.Update(item, contextRequest);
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

		#endregion 

		private void Validations(m.secWFConnectorModel model)
		{


		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// Returns the given object unchanged.
			return context;
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		public List<m.secWFConnectorModel> GetAll()
		{
			// Empty filter, sorted ascending by GuidWFConnector, using a fresh ContextRequest that
			// only sets CustomQuery. Each result is bound into a new model.
			var businessObjects = p.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery {  OrderBy="GuidWFConnector", SortDirection=SortDirection.Ascending} });
			List<m.secWFConnectorModel> item = new List<m.secWFConnectorModel>();
			m.secWFConnectorModel model = null;
			foreach (var businessObject in businessObjects)
			{
				model = new m.secWFConnectorModel();
				model.Bind(businessObject);
				item.Add(model);
			}

			return item;
		}



		#region GetContextModel

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Forwards with decripted = false and no id.
			return GetProperties(uiModel, false, null, specificProperties);
		}



        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// No names, or an empty array, means every definition is built; otherwise only those
			// named in specificProperties.
			bool allProperties = true;

			if (specificProperties != null && specificProperties.Length > 0)
			{
				allProperties = false;
			}


			List<CustomProperty> customProperties = new List<CustomProperty>();


			// Definitions are only built when the cache is empty; later calls return the cached
			// list even if they ask for other names.
			if (_properties == null)
			{
				List<PropertyDefinition> properties = new List<PropertyDefinition>();
				string routeId = GetRouteDataOrQueryParam("id");
				if (routeId != null)
				{
					if (!decripted)
					{
						routeId = SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId.Replace("-", "/"), "GuidWFConnector");
					}
					else
					{
						if (id.HasValue) routeId = id.Value.ToString();
					}
				}

				#region properties


				bool hidden = true;
				bool createdOrUpdated = false;

				if (uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.BulkEdit) createdOrUpdated = true;

				//PKs
				hidden = allProperties;
				if (hidden || (new List<string>(specificProperties).Contains("GuidWFConnector")))
				{

					customProperties = new List<CustomProperty>();
					// Primary key definition, required and hidden by default. SystemProperty marks
					// it as the key, which GetContextModel checks in the New and Edit modes.
					properties.Add(new PropertyDefinition
					{
						Order = 100,
						CustomProperties = customProperties,
						PropertyName = "GuidWFConnector",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
						SystemProperty = SystemProperties.IsPrimaryKey,
						IsDefaultProperty = true,
						SortBy = "GuidWFConnector",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
					});
				}
				//FKs
				hidden = allProperties;
				if (hidden || (new List<string>(specificProperties).Contains("GuidWFActivityFrom")))
				{
					customProperties = new List<CustomProperty>();

					// Raw Guid column for the source activity, flagged IsForeignKey so the New and
					// Edit modes leave it hidden.
					properties.Add(new PropertyDefinition
					{
						Order = 101,
						IsForeignKey = true,

						CustomProperties = customProperties,
						PropertyName = "GuidWFActivityFrom",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidWFActivityFrom",
						TypeName = "Guid",

						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
					});
				}
				hidden = allProperties;
				if (hidden || (new List<string>(specificProperties).Contains("GuidWFActivityTo")))
				{
					customProperties = new List<CustomProperty>();

					// Raw Guid column for the target activity, same handling as GuidWFActivityFrom
					// with Order 102.
					properties.Add(new PropertyDefinition
					{
						Order = 102,
						IsForeignKey = true,

						CustomProperties = customProperties,
						PropertyName = "GuidWFActivityTo",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidWFActivityTo",
						TypeName = "Guid",

						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
					});
				}
hidden = allProperties;
				// Navigation property for the source activity. Lists are filled through GetAll,
				// showing Title and storing GuidWFActivity, and sorting goes by
				// secWFActivityFrom.Title.
				if (hidden || (new List<string>(specificProperties).Contains("secWFActivityFrom")))
				{

					customProperties = new List<CustomProperty>();
					// The Fk value differs from the one on secWFActivityTo ("secWFConnectors" vs
					// "secWFConnectors1"), which keeps the two relations to the same activity set
					// apart.
					customProperties.Add(new CustomProperty {Name="Fk",Value="secWFConnectors" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivityFrom.GuidWFActivity" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivities" });

					properties.Add(new PropertyDefinition
					{
						Order = 103,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secWFActivity",
						BusinessObjectSet = "secWFActivities",
						PropertyNavigationKey = "GuidWFActivity",
						PropertyNavigationText = "Title",
						NavigationPropertyType = NavigationPropertyTypes.PropertyList,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Title",
						GetMethodDisplayValue = "GuidWFActivity",
						CustomProperties = customProperties,
						PropertyName = "secWFActivityFrom",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secWFActivityFrom.Title",
						TypeName = "SOLLAVOCoreSecurityModel.secWFActivity",

						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secWFActivities",
					});
				}
hidden = allProperties;
				// Navigation property for the target activity, built like secWFActivityFrom with
				// Order 104.
				if (hidden || (new List<string>(specificProperties).Contains("secWFActivityTo")))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty {Name="Fk",Value="secWFConnectors1" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivityTo.GuidWFActivity" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivities" });

					properties.Add(new PropertyDefinition
					{
						Order = 104,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secWFActivity",
						BusinessObjectSet = "secWFActivities",
						PropertyNavigationKey = "GuidWFActivity",
						PropertyNavigationText = "Title",
						NavigationPropertyType = NavigationPropertyTypes.PropertyList,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Title",
						GetMethodDisplayValue = "GuidWFActivity",
						CustomProperties = customProperties,
						PropertyName = "secWFActivityTo",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secWFActivityTo.Title",
						TypeName = "SOLLAVOCoreSecurityModel.secWFActivity",

						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secWFActivities",
					});
				}
				#endregion

				// The list is stored before returning, so every later call on this controller
				// instance shares the same PropertyDefinition objects.
				_properties = properties;
				return _properties;
			}
			else
			{
				return _properties;
			}

		}



		#region UIModel
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<m.secWFConnectorModel> uiModel)
		{
			// This local e shadows the class field of the same name; only the local one is used
			// here.
			var e = new SOLLAVO.Core.Api.MyEventArgs<UIModel<m.secWFConnectorModel>>();

			e.UIModel = uiModel;

			// Layout settings run before the AllFields check, so when AllFields is set every
			// property ends up visible even if layout settings hid it.
			OnVirtualLayoutSettings(this, e);

			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				e.UIModel.Properties.ForEach((p) => p.IsHidden = false);
			}

			if (e != null)
			{
				uiModel = e.UIModel;
			}
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<m.secWFConnectorModel> GetByForShow(
		string filter,
		int? pageSize,
		int? page,
		string orderBy,
		string orderDir,
		ContextRequest contextRequest,
		params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			// When q is absent, Request.Query["q"] is an empty StringValues whose ToString() is
			// "", so nothing is appended.
			if (Request != null) if (Request.Query["q"].ToString() != "") filter += Request.Query["q"].ToString();
			
			// A missing context gets a new one carrying only CurrentContext, not a company or
			// user.
			if(contextRequest == null)
            {
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = My.Context.CurrentContext;
            }

			List<bo.secWFConnector> businessObjects = p.Instance.GetBy(
						filter,
						pageSize,
						page,
						orderBy,
						orderDir,
						GetUseMode(),
						contextRequest,
						extraParams);

			m.secWFConnectorModel model = null;

			List<m.secWFConnectorModel> uiList = new List<m.secWFConnectorModel>();
			// Each business object is bound into a new model, keeping the order returned by
			// p.Instance.GetBy.
			foreach (var businessObject in businessObjects)
			{
				model = new m.secWFConnectorModel();
				model.Bind(businessObject);
				uiList.Add(model);
			}
			// The list-mode UIModel is built with no model, and its Items are replaced by the
			// fetched rows.
			var uiModel = GetContextModel(UIModelContextTypes.List, null);

			uiModel.Items = uiList;

			Showing(ref uiModel);

			return uiModel;
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<m.secWFConnectorModel> GetBy(
		string filter,
		int? pageSize,
		int? page,
		string orderBy,
		string orderDir,
		ContextRequest contextRequest,
		params object[] extraParams)
		{
			// Runs the full UI pipeline, including Showing, but returns only the Items.
			var uiModel = GetByForShow(filter,
		pageSize,
		page ,
		orderBy,
		orderDir,
		contextRequest,
		extraParams);

			return uiModel.Items;
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected m.secWFConnectorModel GetByKey(string id, ContextRequest contextRequest,bool dec)
		{
			// The two short overloads fill the missing includes or context with null; the full
			// overload then supplies a context from GetContextRequest.
			return GetByKey(id, null, contextRequest, dec);
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected m.secWFConnectorModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected m.secWFConnectorModel GetByKey(string id, string includes,ContextRequest contextRequest, bool dec)
		{
			m.secWFConnectorModel model = null;
			ControllerEventArgs<m.secWFConnectorModel> e = null;
			// Dashes are turned back into slashes before the encoded key is decoded, since keys
			// reach the URL with "-" in place of "/".
			string _id = id.Replace("-", "/");

			bool cancel = false;
			m.secWFConnectorModel item = null;
			if (e != null) { cancel = e.Cancel; item = e.Item; }
			if (!cancel && item == null)
			{
				Guid vId = Guid.Empty;
				// With dec, id must be standard Guid text; otherwise new Guid throws
				// FormatException. Without dec, the Guid comes from decoding the key text through
				// Utils.GetPropertyKey.
				if (dec)
				{
					vId = new Guid(id);
				}
				else
				{
					vId = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(_id));
				}

				model = new m.secWFConnectorModel();
				if (contextRequest == null)
				{
					contextRequest = this.GetContextRequest();
				}

				bo.secWFConnector businessObject = p.Instance.GetByKey(
				vId,
				GetUseMode(),
				contextRequest,
				includes
				);

				// Returns null when no record has this key, so callers must handle a null model.
				if (businessObject != null) model.Bind(businessObject);
				else return null;
			}
			else
			{
				model = item;
			}

			// Marks the model as an existing record before it is returned.
			model.IsNew = false;

			return model;
		}



		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<m.secWFConnectorModel> GetContextModel(UIModelContextTypes formMode, m.secWFConnectorModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

		/// <summary>
		/// Obtiene un objeto UIModel en el contexto especificado
		/// <para>Obtains a UIModel object in the given context</para>
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<m.secWFConnectorModel> GetContextModel(
				UIModelContextTypes formMode, m.secWFConnectorModel model, bool decript, Guid? id)
		{

			// Fixed identifiers that tie the UIModel to this module, entity and controller route.
			var uiModel = new UIModel<m.secWFConnectorModel>(true, "secWFConnectors");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secWFConnector";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secWFConnector";
			uiModel.EntitySetName = "secWFConnectors";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secWFConnectors";

			uiModel.PropertyKeyName = "GuidWFConnector";
			// Passes no specific names. On the first call this builds the full definition list,
			// and after that it returns the cache.
			uiModel.Properties = GetProperties(uiModel, decript, id);

			switch (formMode)
			{
				case UIModelContextTypes.New:

					// New mode shows every property that is not a foreign key and not named "Id".
					// It then hides, through SetHide, any property with a SystemProperty other
					// than the primary key marker.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);

					uiModel.Properties.Where(p =>
							p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IsPrimaryKey
					)
						.ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

					break;

				case UIModelContextTypes.Edit:

					// Edit mode shows everything except the primary key, foreign keys and "Id".
					// The navigation properties do not set IsForeignKey, so they are the ones
					// shown here.
					uiModel.Properties.Where(
					p =>
						p.SystemProperty != SystemProperties.IsPrimaryKey &&
						p.IsForeignKey == false &&
						p.PropertyName != "Id"
					).ToList().ForEach(p => p.IsHidden = false);

					if (model != null)
					{
					}
					break;

				case UIModelContextTypes.BulkEdit:

					break;

				case UIModelContextTypes.List:

					// Both lookups search for GuidWFConnector and find the same definition, so
					// list mode shows the primary key column.
					var fk = uiModel.Properties.Find(x => x.PropertyName == "GuidWFConnector");
					if (fk != null) { fk.IsHidden = false; }

					var pk = uiModel.Properties.Find(x => x.PropertyName == "GuidWFConnector");
					if (pk != null) { pk.IsHidden = false; }
					break;
				case UIModelContextTypes.Unknow:

					break;

			}
			// IsHidden changes above alter the cached _properties objects, so they carry into
			// later GetContextModel calls on the same controller instance.
			SetDefaultProperties(uiModel);
			return uiModel;
		}

		#endregion
		#endregion


	}
}
