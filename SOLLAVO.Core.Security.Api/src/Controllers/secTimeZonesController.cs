/*
 * Exposes a time-zone entity over a generic CRUD controller base. Create, bulk create, count,
 * update, delete and key lookup each turn incoming models into business objects, pass them to
 * secTimeZonesBR.Instance, and wrap the outcome with ResolveApiResponse or a plain result. Reads
 * run through GetByForShow, which loads and binds rows, builds a UIModel through GetContextModel
 * and then applies Showing. GetContextModel gets its property definitions from GetProperties,
 * which fills the _properties field on its first call and returns that same list afterwards. Error
 * replies depend on IsRESTRequest: REST callers get a generic error object, others get "ok" or the
 * exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Linq.Expressions;
using Newtonsoft.Json;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.BusinessObjects;
using SOLLAVO.Core.Security.BusinessObjects;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using SOLLAVO.Core.Security.Api.Models.secTimeZones;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// The [area] and [controller] tokens resolve to "SOLLAVOCoreSecurity/secTimeZones", because
	/// ASP.NET Core drops the "Controller" suffix from the class name.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secTimeZonesController : SOLLAVO.Core.Api.Controllers.ControllerBase<secTimeZoneModel>
	{
		/// <summary>
		/// These view and export hooks from the base class are overridden with empty bodies, so
		/// this controller adds nothing at those points.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secTimeZoneModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secTimeZoneModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secTimeZoneModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secTimeZoneModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secTimeZoneModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			// Returns the verdict already carried in the event args, so no authorization rule is
			// added beyond what the caller computed.
			return e.ValidResult;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secTimeZoneModel> data, ContextRequest contextRequest)
		{
			// The model is converted with GetBusinessObject before creation, and the object
			// returned by the BR is what gets wrapped in the reply.
			var _secTimeZone = SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			// ReturnType picks the payload: null sends none, "key" sends only the new Id, and any
			// other non-null value such as "item" sends the whole bound model.
			if (data.ReturnType != null)
			{
				secTimeZoneModel result = new secTimeZoneModel(_secTimeZone);
				if (data.ReturnType == "key")
					return ResolveApiResponse("success", null, null, result.Id);
				else
					return ResolveApiResponse("success", null, null, result);
			}
			else
			{
				return ResolveApiResponse("success", null, null, null);
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secTimeZoneModel> data, ContextRequest contextRequest)
		{
			// Each incoming item is converted in order into a business object, and the whole list
			// is handed to CreateBulk in one call.
			List<SOLLAVO.Core.Security.BusinessObjects.secTimeZone> objects = new List<SOLLAVO.Core.Security.BusinessObjects.secTimeZone>(); foreach (var item in data.Items) { objects.Add(item.GetBusinessObject()); }
			var listas = secTimeZonesBR.Instance.CreateBulk(objects, contextRequest);

			// The reply carries no payload, whatever CreateBulk returned.
			return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// If the context, its Company or its User is null, the whole context is replaced by
			// GetContextRequest rather than patched field by field.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
				contextRequest = this.GetContextRequest();
			// Non-REST calls let exceptions reach the caller. REST calls catch them and reply with
			// a fixed JSON object holding type, code and message.
			if (!IsRESTRequest)
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			else
			{
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					// Only a generic message is returned to the client.
					return Json(new { type = "error", code = "exception", message = "An error occurred while processing the request." });
				}
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The filter string reaches GetCount unchanged, and the count becomes the success
			// payload.
			int totalRecords = SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, totalRecords);

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// Passing true makes GetByKey parse id directly as a Guid. An unknown key yields null,
			// which is still sent back with a "success" status.
			var item = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, item);

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secTimeZoneModel> models, ContextRequest contextRequest)
		{
			// Conversion happens before the try block, so an exception thrown by GetBusinessObject
			// is not caught by the handler below.
			List<SOLLAVO.Core.Security.BusinessObjects.secTimeZone> objects = new List<SOLLAVO.Core.Security.BusinessObjects.secTimeZone>(); foreach (var item in models) { objects.Add(item.GetBusinessObject()); }
			try
			{
				// All objects go to the BR in a single Delete call.
				SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.Delete(objects, contextRequest);
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				else
				{
					return Content("ok");
				}

			}
			catch (Exception ex)
			{
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{
					// Non-REST callers receive the full exception text from ex.ToString()
					// serialized as JSON.
					return Json(ex.ToString());
				}
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secTimeZoneModel> models, ContextRequest contextRequest)
		{
			List<SOLLAVO.Core.Security.BusinessObjects.secTimeZone> objects = new List<SOLLAVO.Core.Security.BusinessObjects.secTimeZone>(); foreach (var item in models) { objects.Add(item.GetBusinessObject()); }

			try
			{
				// A non-empty CustomQuery.SpecificProperties selects UpdateAgile for each item;
				// otherwise Update runs. A null contextRequest or CustomQuery throws inside the
				// try and comes back as the error reply.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var item in objects)//UpdateAgile
					{
						SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.UpdateAgile(item, contextRequest);
					}
				}
				else
				{
					// Items are updated one at a time, so if one fails, the items before it have
					// already been passed to the BR when the error reply is returned.
					foreach (var item in objects)
					{
						SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.Update(item, contextRequest);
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
			catch (Exception ex)
			{
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{ return Json(ex.ToString()); }
			}
		}

		/// <summary>
		/// The body is empty, so it applies no checks.
		/// </summary>
		private void Validations(secTimeZoneModel model)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// Returns its argument unchanged.
			return context;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secTimeZoneModel> GetAll()
		{
			// Loads every row with an empty filter, sorted by CountryCode ascending. The
			// ContextRequest is built here rather than taken from GetContextRequest.
			List<BusinessObjects.secTimeZone> listBusinessObjects = SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.GetBy("",
				new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "CountryCode", SortDirection = SortDirection.Ascending } });
			// Each business object is bound into a fresh model in the order the BR returned them.
			List<secTimeZoneModel> list = new List<secTimeZoneModel>();
			secTimeZoneModel model = null;
			foreach (SOLLAVO.Core.Security.BusinessObjects.secTimeZone businessObject in listBusinessObjects)
			{
				model = new secTimeZoneModel();
				model.Bind(businessObject);
				list.Add(model);
			}
			return list;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Delegates with decripted false and no id, so the key at the start of the full
			// overload is taken from the route or query.
			return GetProperties(uiModel, false, null, specificProperties);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// allProperties stays true when specificProperties is null or empty, and then every
			// block below adds its definition. For example, ["Name"] alone yields only the Name
			// definition.
			bool allProperties = true;
			if (specificProperties != null && specificProperties.Length > 0)
			{
				allProperties = false;
			}
			List<CustomProperty> customProperties = new List<CustomProperty>();
			// Only the first call builds the list. Later calls return the cached _properties
			// whatever specificProperties, uiModel or id they pass, so a first call with ["Name"]
			// leaves every later caller with that single entry.
			if (this._properties == null)
			{
				List<PropertyDefinition> returnList = new List<PropertyDefinition>();
				// The "id" route or query value has its dashes turned into slashes before
				// Utils.GetPropertyKey reads the GuidTimeZone key from it. In decrypted mode a
				// supplied id Guid replaces it instead.
				string key = GetRouteDataOrQueryParam("id");
				if (key != null)
				{
					if (!decripted)
					{
						key = Utils.GetPropertyKey(key.Replace("-", "/"), @"GuidTimeZone");
					}
					else
					{
						if (id.HasValue) key = id.Value.ToString();
					}
				}
				bool includeProperty = true;
				bool isNew = false;
				if (uiModel.ContextType == UIModelContextTypes.New ||
					uiModel.ContextType == UIModelContextTypes.Edit ||
					uiModel.ContextType == UIModelContextTypes.BulkEdit)
					isNew = true;

				#region property
				// includeProperty is reset from allProperties before each field so every block makes
				// the same all-or-listed test.
				includeProperty = allProperties;
				// GuidTimeZone is the ID system property: required, hidden by default, typed Guid,
				// with Order 100.
				if (includeProperty || specificProperties.Contains("GuidTimeZone"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 100,
						CustomProperties = customProperties,
						PropertyName = @"GuidTimeZone",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
						SystemProperty = SystemProperties.ID,
						IsDefaultProperty = false,
						SortBy = "GuidTimeZone",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				// CountryCode is the only definition marked as default property and allows at most
				// 4 characters.
				if (includeProperty || specificProperties.Contains("CountryCode"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 101,
						CustomProperties = customProperties,
						PropertyName = @"CountryCode",
						MaxLength = 4,
						Nullable = true,
						IsDefaultProperty = true,
						SortBy = "CountryCode",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				// Name allows at most 35 characters. MaxLength 0 on the other non-key fields sets
				// no length figure.
				if (includeProperty || specificProperties.Contains("Name"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 102,
						CustomProperties = customProperties,
						PropertyName = @"Name",
						MaxLength = 35,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Name",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("ZoneID"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 103,
						CustomProperties = customProperties,
						PropertyName = @"ZoneID",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "ZoneID",
						TypeName = "Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				// CreatedDate and CreatedBy carry system-property tags, which GetContextModel's
				// Edit branch uses to hide them.
				if (includeProperty || specificProperties.Contains("CreatedDate"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 104,
						CustomProperties = customProperties,
						PropertyName = @"CreatedDate",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "CreatedDate",
						SystemProperty = SystemProperties.CreatedDate,
						TypeName = "DateTime",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("CreatedBy"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 105,
						CustomProperties = customProperties,
						PropertyName = @"CreatedBy",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "CreatedBy",
						SystemProperty = SystemProperties.CreatedBy,
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("UpdatedDate"))
				{
					customProperties = new List<CustomProperty>();
					// UpdatedDate has Order 119 while its neighbours run from 104 to 112, so
					// sorting by Order puts it after HrsOffset (112). It is also the only
					// definition flagged IsUpdatedDate.
					returnList.Add(new PropertyDefinition
					{
						Order = 119,
						CustomProperties = customProperties,
						PropertyName = @"UpdatedDate",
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
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("UpdatedBy"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 107,
						CustomProperties = customProperties,
						PropertyName = @"UpdatedBy",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UpdatedBy",
						SystemProperty = SystemProperties.UpdatedBy,
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("UseDST"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 108,
						CustomProperties = customProperties,
						PropertyName = @"UseDST",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UseDST",
						TypeName = "Boolean",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("StartDST"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 109,
						CustomProperties = customProperties,
						PropertyName = @"StartDST",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "StartDST",
						TypeName = "DateTime",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("EndDST"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 110,
						CustomProperties = customProperties,
						PropertyName = @"EndDST",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "EndDST",
						TypeName = "DateTime",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("HrsOffsetDST"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 111,
						CustomProperties = customProperties,
						PropertyName = @"HrsOffsetDST",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "HrsOffsetDST",
						TypeName = "Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("HrsOffset"))
				{
					customProperties = new List<CustomProperty>();
					returnList.Add(new PropertyDefinition
					{
						Order = 112,
						CustomProperties = customProperties,
						PropertyName = @"HrsOffset",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "HrsOffset",
						TypeName = "Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion

				// Storing the list here is what makes later calls skip the build entirely.
				this._properties = returnList;

				return this._properties;
			}
			else
			{
				return this._properties;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secTimeZoneModel> uiModel)
		{
			// The model is wrapped in event args so the base OnVirtualLayoutSettings hook can
			// adjust it or replace it.
			MyEventArgs<UIModel<secTimeZoneModel>> eventArgs = new MyEventArgs<UIModel<secTimeZoneModel>>()
			{
				UIModel = uiModel
			};
			this.OnVirtualLayoutSettings(this, eventArgs);
			// When the API wrapper asks for all fields, every property on the model is unhidden
			// after the layout hook has run.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				eventArgs.UIModel.Properties.ForEach(p=> p.IsHidden = false);
			}
			if (eventArgs != null)
			{
				// Writes the model, possibly replaced, back through the ref parameter so the
				// caller sees the hook's result.
				uiModel = eventArgs.UIModel;
			}
			
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secTimeZoneModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// A non-empty "q" query value is appended to the filter text as is,
			// with no separator.
			if (this.Request != null)
				if (!String.IsNullOrEmpty(this.Request.Query["q"].ToString()))
					filter += this.Request.Query["q"].ToString();

			// With no context given, a new one is built from My.Context.CurrentContext, unlike
			// GetByKey, which falls back to GetContextRequest.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = My.Context.CurrentContext;
			}
			// The combined filter is URL-decoded once here.
			var list = SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			// Each business object is bound into a new model, keeping the BR's order.
			secTimeZoneModel model = null; var returnList = new List<secTimeZoneModel>();
			foreach (BusinessObjects.secTimeZone businessObject in list)
			{
				model = new secTimeZoneModel();
				model.Bind(businessObject);
				returnList.Add(model);
			}

			// The items go into a Show-mode UIModel, so Show visibility and then Showing's hook
			// and AllFields handling apply to them.
			var r = GetContextModel(UIModelContextTypes.Show, null);
			r.Items = returnList;
			Showing(ref r);
			return r;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secTimeZoneModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Only the items are returned, but the full Show-model path with its hooks still runs
			// to produce them.
			var r = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return r.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secTimeZoneModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// Both short overloads pass null for the argument they lack, either includes or
			// contextRequest.
			return GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secTimeZoneModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secTimeZoneModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secTimeZoneModel model = null;
			ControllerEventArgs<secTimeZoneModel> eArgs = null;
			// Dashes become slashes before key extraction. This converted form is used only when
			// dec is false.
			string pKey = id.Replace("-", "/");
			bool cancel = false; secTimeZoneModel e = null;
			if (eArgs != null)
			{
				cancel = eArgs.Cancel;
				e = eArgs.Item;
			}
			if (!cancel && e == null)
			{

				Guid guidKey = Guid.Empty;
				// With dec true, id must already be a Guid string, and new Guid throws
				// FormatException otherwise. With dec false, the Guid is built from what
				// Utils.GetPropertyKey returns for the converted key.
				if (dec)
				{
					guidKey = new Guid(id);
				}
				else
				{ guidKey = new Guid(Utils.GetPropertyKey(pKey, null)); }
				
				model = new secTimeZoneModel();
				#region BR Invoke

				if (contextRequest == null)
				{
					contextRequest = this.GetContextRequest();
				}

				// includes goes straight to the BR. A missing record returns null from this method
				// before IsNew is set.
				var it = secTimeZonesBR.Instance.GetByKey(guidKey, GetUseMode(), contextRequest, includes);
				if (it != null)
					model.Bind(it);
				else
					return null;
				#endregion
			}
			else
			{
				model = e;
			}
			// A loaded model is marked as existing so callers do not treat it as new.
			model.IsNew = false;
			return model;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secTimeZoneModel> GetContextModel(UIModelContextTypes formMode, secTimeZoneModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secTimeZoneModel> GetContextModel(UIModelContextTypes formMode, secTimeZoneModel model, bool decript, Guid? id)
		{
			// Names, area, module and key property are fixed strings that tie the UI model to this
			// controller's route and the GuidTimeZone key.
			var r = new UIModel<secTimeZoneModel>(true, "secTimeZones");
			r.UseMode = GetUseMode();
			r.Controller = this;
			r.OverrideApp = this.GetOverrideApp(null);
			r.ContextType = formMode;
			r.Id = "secTimeZone";
			r.ModuleKey = "SOLLAVOCoreSecurity";
			r.ModuleNamespace = "SOLLAVO.Core.Security";
			r.EntityKey = "secTimeZone";
			r.EntitySetName = "secTimeZones";
			r.AreaAction = "SOLLAVOCoreSecurity";
			r.ControllerAction = "secTimeZones";
			r.PropertyKeyName = @"GuidTimeZone";
			// The list returned here is the cached _properties, so the IsHidden changes below
			// apply to the cached definitions and remain on later calls to this controller
			// instance.
			r.Properties = GetProperties(r, decript, id);
			// The default listing order is newest update first.
			r.SortBy = @"UpdatedDate";
			r.SortDirection = UIModelSortDirection.Descending;

			switch (formMode)
			{
				case UIModelContextTypes.Edit:
					// Edit first unhides everything except a property named "Id" and foreign keys,
					// then hides system properties other than ID. For example, CreatedDate ends
					// hidden and GuidTimeZone stays visible.
					r.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					r.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.ID).ToList().ForEach(p => r.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.New:
					// New excludes only the ID system property, so CreatedDate, CreatedBy and the
					// other system fields become visible here, while GuidTimeZone keeps its
					// default hidden state.
					r.Properties.Where(p => p.SystemProperty != SystemProperties.ID && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					if (model != null)
					{
					}
					break;
				case UIModelContextTypes.QuickAdd:
					break;
				case UIModelContextTypes.BulkEdit:
					break;
				case UIModelContextTypes.Show:
					// Show unhides only CountryCode, UpdatedDate and GuidTimeZone. Each Find is
					// checked first because a cached subset may lack the property.
					if (r.Properties.Find(p => p.PropertyName == @"CountryCode") != null)
					{ r.Properties.Find(p => p.PropertyName == @"CountryCode").IsHidden = false; }
					if (r.Properties.Find(p => p.PropertyName == @"UpdatedDate") != null)
					{ r.Properties.Find(p => p.PropertyName == @"UpdatedDate").IsHidden = false; }
					if (r.Properties.Find(p => p.PropertyName == @"GuidTimeZone") != null)
					{ r.Properties.Find(p => p.PropertyName == @"GuidTimeZone").IsHidden = false; }
					break;

				case UIModelContextTypes.BulkSelection:
					break;
				default:
					break;
			}

			// Defaults are applied after the mode-specific visibility changes.
			this.SetDefaultProperties(r);
			return r;
		}

		private ControllerEventArgs<secTimeZoneModel> e = null;
		/// <summary>
		/// Null until GetProperties first runs. After that it holds the shared definition list for
		/// this controller instance.
		/// </summary>
		private List<PropertyDefinition> _properties = null;
	}
}
