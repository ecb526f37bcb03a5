/*
 * Exposes create, bulk create, list, count, get-by-key, update and delete for reusable catalog
 * values as an ASP.NET Core API area. It converts between secReusableCatalogValueModel and the
 * secReusableCatalogValue business object, and hands all persistence to the singleton
 * secReusableCatalogValuesBR. Reads go through GetByForShow, which loads rows, binds each one into
 * a model and wraps them in a UIModel built by GetContextModel from the definitions returned by
 * GetProperties. GetProperties fills the per-instance _properties cache once, so every UIModel
 * later built by the same controller instance shares, and can change, the same PropertyDefinition
 * objects. Writes convert every incoming model to a business object before any business-rule call,
 * and REST and non-REST requests get differently shaped success and error responses.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
	using global::SOLLAVO.Core.Net;
	using global::SOLLAVO.Core.Api;
	using global::SOLLAVO.Core.Api.Models;
	using global::SOLLAVO.Core.Api.Controllers;
	using global::SOLLAVO.Core.Data;
	using global::SOLLAVO.Core.My;
	using global::SOLLAVO.Core.Security.BusinessObjects;
	using global::SOLLAVO.Core.Security.BR;
	using global::SOLLAVO.Core.Security;
	using global::SOLLAVO.Core.Security.Api.Models.secReusableCatalogValues;
	using global::SOLLAVO.Core;
	using global::SOLLAVO.Core.Entities;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Linq.Expressions;
	using global::System.Web;
	using global::System;

	/// <summary>
	/// Controlador API de la entidad secReusableCatalogValue
	/// </summary>
	[Microsoft.AspNetCore.Mvc.Area("SOLLAVOCoreSecurity")]
	[Microsoft.AspNetCore.Mvc.Route("[area]/[controller]")]
	[Microsoft.AspNetCore.Mvc.ApiController]
	public class secReusableCatalogValuesController : ControllerBase<secReusableCatalogValueModel>
	{
		/// <summary>
		/// Cache of the property definitions, filled by the first GetProperties call on this
		/// controller instance. While it is null, the next call builds it. Once it is set, every
		/// call returns this same list object, so IsHidden changes made for one UIModel are visible
		/// to later UIModels from the same instance.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		#region filtros
		/*ONSHOWINGFILTER*/
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
///<summary>
		///EVENTO SHOWING API
		///</summary>
/// <param name="sender"></param>
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secReusableCatalogValueModel>> e)
		{
		}
		#endregion

		#region Export Actions
		/*ONEXPORTACTIONSCREATED*/
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
///<summary>
		///EVENTO SHOWING API
		///</summary>
/// <param name="sender"></param>
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secReusableCatalogValueModel>> e)
		{
		}
		#endregion

		#region PDF
		//Virtual
		/// <summary> 
		/// Se ejecuta al mostrar opción para descargar en alguno de los formatos de archivo soportado
		/// </summary>
		/// <param name="e">Argumentos</param>
		/*ONDOWNLOADING*/
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secReusableCatalogValueModel>> e)
		{
		}
		#endregion

		/*ONSHOWING*/
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
///<summary>
		///EVENTO SHOWING API
		///</summary>
/// <param name="sender"></param>
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secReusableCatalogValueModel>> e)
		{
		}

		/// <summary>
		/// Empty override, so no entity-specific UI settings are applied to the UIModel handed in
		/// through the event args.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		/*ONUISETTINGS*/
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secReusableCatalogValueModel>> e)
		{
		}

		/// <summary>
		/// Returns the ValidResult already carried on the event args unchanged. This controller
		/// adds no grant or denial of its own on top of what the caller computed.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		/*AUTHORIZATIONBASE*/
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}

		#region API

		/// <summary>
		/// Creación de registro de secReusableCatalogValue
		///
		/// </summary>
		/// <param name="data">Datos de secReusableCatalogValue</param>
		/// <param name="contextRequest">Contexto de petición</param>
		/// <returns>Retorna ActionResult</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(ApiWrapperCreate<secReusableCatalogValueModel> data, ContextRequest contextRequest)
		{
			// The posted model is converted to a business object before Create is called. The
			// object that Create returns, not the posted model, is what the response echoes back.
			var entity = secReusableCatalogValuesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// When ReturnType is null, the caller gets a bare success response with no payload at
			// all, not even the new key.
			if (data.ReturnType != null)
			{
				// The model is built from the entity returned by Create, so any values Create
				// placed on that entity are reflected in the response.
				var outModel = new secReusableCatalogValueModel(entity);
				// The comparison is exact and case-sensitive. ReturnType "key" returns only
				// outModel.Id. Any other non-null value, for example "model" or "Key", returns the
				// whole bound model.
				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, outModel.Id);
				}
				else
				{
					return ResolveApiResponse("success", null, null, outModel);
				}
			}
			return ResolveApiResponse("success", null, null, null);
		}

		/// <summary>
		/// Creación masiva de registros
		/// </summary>
		/// <param name="data">Datos a agregar</param>
		/// <param name="contextRequest">Contexto de petición</param>
		/// <returns>Respuesta</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(ApiWrapperCreate<secReusableCatalogValueModel> data, ContextRequest contextRequest)
		{
			// Every item is converted before anything is saved, so an exception during conversion
			// means nothing reaches CreateBulk.
			var l = new List<secReusableCatalogValue>();
			foreach (var m in data.Items)
				l.Add(m.GetBusinessObject());

			// The whole list goes to CreateBulk in a single call. The response always carries null
			// data, so callers get no keys back for the created rows.
			secReusableCatalogValuesBR.Instance.CreateBulk(l, contextRequest);
			return ResolveApiResponse("success", null, null, null);
		}

		/// <summary>
		/// Obtiene listado de secReusableCatalogValue según filtro
		/// </summary>
		/// <param name="filter">filtro a aplicar en listado</param>
		/// <param name="pageSize">cantidad de registros por página</param>
		/// <param name="page">página</param>
		/// <param name="orderBy">ordenar por</param>
		/// <param name="orderDir">dirección de orden</param>
		/// <param name="contextRequest">Contexto de petición</param>
		/// <param name="extraParams">parámetros Extras</param>
		/// <returns>Retorna lista de objetos</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// Thin bridge, so the API entry point reuses the context repair and REST error
			// handling in GetByJson.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		/// <summary>
		/// Repairs a missing or incomplete request context, then runs the base query. Only REST
		/// requests have exceptions turned into a JSON error body.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{

			// A context that lacks Company or User is replaced wholesale by GetContextRequest
			// rather than patched. Any other values set on the passed context are lost in that
			// case.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = GetContextRequest();
			}

			// For non-REST callers no try block is used, so any exception from GetByJsonBase
			// propagates to the framework's error handling.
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
					// The exception itself is discarded. REST clients always receive this fixed
					// body with response "error", item "exception" and a generic message. It is
					// built with Json directly, not through ResolveApiResponse.
					return Json(new { response = "error", item = "exception", data = "An error occurred while processing the request." });
				}
			}
		}

		/// <summary>
		/// Obtiene la cantidad de registros de secReusableCatalogValue según filtro
		/// </summary>
		/// <param name="filter">filtro a aplicar</param>
		/// <param name="contextRequest">Contexto de petición</param>
		/// <returns>Retorna la cantidad de registros</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The raw filter goes straight to GetCount. The URL decoding and the "q" query merge
			// that GetByForShow applies are not done here, so the same filter text can count
			// differently from what the list returns.
			int n = secReusableCatalogValuesBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, n);
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// Passing true for dec makes GetByKey parse id as a plain Guid string, not the encoded
			// key form. When no record matches, GetByKey returns null, and that null is still sent
			// as the success payload.
			var model = GetByKey(id, contextRequest, true);

			return ResolveApiResponse("success", null, null, model);
		}

		/// <summary>
		/// Eliminación de secReusableCatalogValue
		///
		/// </summary>
		/// <param name="models">registros de secReusableCatalogValue</param>
		/// <param name="contextRequest">Contexto de petición</param>
		/// <returns>Retorna ActionResult</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<secReusableCatalogValueModel> models, ContextRequest contextRequest)
		{
			// All models are converted before the try block, so an exception during conversion
			// escapes the error responses below.
			var bos = new List<secReusableCatalogValue>();
			foreach (var m in models)
				bos.Add(m.GetBusinessObject());

			try
			{
				// The whole list is passed to Delete in one call.
				secReusableCatalogValuesBR.Instance.Delete(bos, contextRequest);
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				else
				{
					// Non-REST callers receive the plain text "ok" instead of the success
					// envelope.
					return Content("ok");
				}
			}
			catch (Exception)
			{
				// Any exception from Delete is reduced to a generic message. Its type and details
				// are not returned in either branch.
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{
					// Non-REST errors are a bare JSON string, not the error envelope that
					// ResolveApiResponse produces.
					return Json("An error occurred while processing the request.");
				}
			}
		}

		/// <summary>
		/// Acualización de secReusableCatalogValue
		///
		/// </summary>
		/// <param name="models">Datos de secReusableCatalogValue</param>
		/// <param name="contextRequest">Contexto de petición</param>
		/// <returns>Retorna ActionResult</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<secReusableCatalogValueModel> models, ContextRequest contextRequest)
		{
			// Conversion happens outside the try, so conversion errors are not turned into the
			// error responses below.
			var bos = new List<secReusableCatalogValue>();
			foreach (var m in models)
				bos.Add(m.GetBusinessObject());

			try
			{

				// A non-empty SpecificProperties list on the request sends each object through
				// UpdateAgile with that same context; otherwise the full Update runs. Both
				// CustomQuery and SpecificProperties are read without null checks, so the context
				// must have both set before this method is called.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					// Objects are sent one at a time in list order. If an exception is thrown, the
					// loop stops, so later objects are never passed on while the calls for earlier
					// ones have already been made.
					foreach (var bo in bos)

						secReusableCatalogValuesBR.Instance.UpdateAgile(bo, contextRequest);
				}
				else
				{

					// Full update path, taken when no specific properties were named. It keeps the
					// same order and stops at the first exception in the same way.
					foreach (var bo in bos)

						secReusableCatalogValuesBR.Instance.Update(bo, contextRequest);
				}

				// The REST and plain-text success responses match those of ApiDeleteGen, so
				// clients can handle both operations alike.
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
				// As in delete, the exception details are dropped and only a fixed message goes
				// back, as an envelope for REST or as a JSON string otherwise.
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

		#region custom properties

		#endregion

		#region Validaciones
		/// <summary>
		/// Valida los datos del modelo secReusableCatalogValue
		/// </summary>
		/// <param name="model">modelo a validar</param>
		private void Validations(secReusableCatalogValueModel model)
		{
		}
		#endregion

		#region Authorization

		/// <summary>
		/// Valida la autorización de acceso al API Controlador de secReusableCatalogValue
		/// </summary>
		/// <param name="context"> Contexto de autorización</param>
		/// <returns>Estado de autorización</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// Returns its argument unchanged; no check is performed here.
			return context;
		}
		#endregion



		/// <summary>
		/// Devuelve todos los objetos
		/// </summary>
		/// <returns></returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]

		public List<secReusableCatalogValueModel> GetAll()
		{
			// Uses an empty filter and a fresh ContextRequest whose CustomQuery sorts by Title
			// ascending. No paging values are passed. The fresh context carries no Company or User
			// from the current request.
			var bos = secReusableCatalogValuesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Title", SortDirection = SortDirection.Asc } });
			var models = new List<secReusableCatalogValueModel>();
			secReusableCatalogValueModel aux = null;
			// Each business object gets its own model through Bind. An empty result produces an
			// empty list, not null.
			foreach (var bo in bos)
			{
				aux = new secReusableCatalogValueModel();
				aux.Bind(bo);

				models.Add(aux);
			}
			return models;
		}

		#region Metodos de configuracion de secReusableCatalogValueController

		/// <summary>
		/// Estableciendo propiedades de la entidad y filtros
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Delegates with decripted false and no id. Once the cache is filled, only uiModel's
			// caller sees a difference, because the remaining arguments are not consulted.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Estableciendo propiedades de la entidad y filtros
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// PropertiesAll is true when specificProperties is null or empty, and then every
			// definition is added. Otherwise only the names in the array are added. Example:
			// {"Title","ValueInt"} yields just the Order 103 and 107 entries, in that order.
			var PropertiesAll = true;
			if (specificProperties != null && specificProperties.Length > 0)
			{
				PropertiesAll = false;
			}
			// Each block below assigns a new list before filling it, so no two definitions share a
			// CustomProperties instance.
			List<CustomProperty> customProperties = new List<CustomProperty>();
			// The specificProperties filter applies only to this first build. After that, the
			// cached list is returned whatever arguments are passed, so a first call that names
			// only a few properties limits every later call on this instance.
			if (_properties == null)
			{

				_properties = new List<PropertyDefinition>();
				string encodedKey = GetRouteDataOrQueryParam("id");
				if (encodedKey != null)
				{
					if (!decripted)
					{

						encodedKey = Entities.Utils.GetPropertyKey(encodedKey.Replace("-", "/"), "GuidReusableCatalogValue");
					}
					else
					{
						if(id.HasValue)
							encodedKey = id.Value.ToString(); 
					}

				}


				// The key definition is required, hidden by default and marked
				// SystemProperties.Key. GetContextModel depends on that mark to keep the key
				// visible in inline edit and to unhide it in the search form.
				if (PropertiesAll || specificProperties.Contains("GuidReusableCatalogValue"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 100,
						CustomProperties = customProperties,
						PropertyName = "GuidReusableCatalogValue",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
						SystemProperty = SystemProperties.Key,
						IsDefaultProperty = false,
						SortBy = @"GuidReusableCatalogValue",
						TypeName = @"Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				// Marked IsForeignKey, so the inline form cases in GetContextModel leave its
				// hidden flag alone. The related record itself is described by the
				// secReusableCatalog navigation definition further down.
				if (PropertiesAll || specificProperties.Contains("GuidReusableCatalog"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 101,
						IsForeignKey = true,
						CustomProperties = customProperties,
						PropertyName = "GuidReusableCatalog",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"GuidReusableCatalog",
						TypeName = @"Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				// MaxLength 100 applies to this string value. Definitions that are not strings use
				// 0 for MaxLength, apart from Title, which uses 300.
				if (PropertiesAll || specificProperties.Contains("ValueString"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 102,
						CustomProperties = customProperties,
						PropertyName = "ValueString",
						MaxLength = 100,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"ValueString",
						TypeName = @"String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				// Order values rise by one from 100 to 124 in the order the definitions are added.
				// A new definition needs an Order that places it where intended among these.
				if (PropertiesAll || specificProperties.Contains("ValueInt"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 103,
						CustomProperties = customProperties,
						PropertyName = "ValueInt",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"ValueInt",
						TypeName = @"Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				// Boolean value column. It is nullable like the other value columns, so a record
				// can leave it unset.
				if (PropertiesAll || specificProperties.Contains("ValueBoolean"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 104,
						CustomProperties = customProperties,
						PropertyName = "ValueBoolean",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"ValueBoolean",
						TypeName = @"Boolean",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				if (PropertiesAll || specificProperties.Contains("ValueDecimal"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 105,
						CustomProperties = customProperties,
						PropertyName = "ValueDecimal",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"ValueDecimal",
						TypeName = @"Decimal",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				// OrderOption is a nullable Int32, like ValueInt, and sorts by its own column.
				if (PropertiesAll || specificProperties.Contains("OrderOption"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 106,
						CustomProperties = customProperties,
						PropertyName = "OrderOption",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"OrderOption",
						TypeName = @"Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				// Title is the only definition with IsDefaultProperty true. GetAll sorts by it,
				// and the SearchForm case unhides it.
				if (PropertiesAll || specificProperties.Contains("Title"))
				{
					customProperties = new List<CustomProperty>();

					_properties.Add(new PropertyDefinition
					{
						Order = 107,
						CustomProperties = customProperties,
						PropertyName = "Title",
						MaxLength = 300,
						Nullable = true,
						IsDefaultProperty = true,
						SortBy = @"Title",
						TypeName = @"String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/"
					});
				}

				// Collection navigation, marked with IsNavigationPropertyMany. Its three custom
				// properties carry the relationship name under Fk, the path used to filter by the
				// related key under FiltrablePropertyPathName, and the related set under
				// BusinessObjectSetName. SortBy points at a display field of the related entity.
				// The same pattern repeats for every collection below.
				if (PropertiesAll || specificProperties.Contains("secReusableCatalogs"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogs.GuidReusableCatalog" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogs" });

					_properties.Add(new PropertyDefinition
					{
						Order = 108,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secReusableCatalog",
						BusinessObjectSet = "secReusableCatalogs",
						CustomProperties = customProperties,
						PropertyName = "secReusableCatalogs",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secReusableCatalogs.NameKey",
						TypeName = @"SOLLAVOCoreSecurityModel.secReusableCatalog",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secReusableCatalogs"
					});
				}

				// Single-valued navigation rendered as an AjaxDropDownList. Options come from the
				// method named in GetMethodName, with NameKey as the text and GuidReusableCatalog
				// as the value. That value field matches PropertyNavigationKey and the
				// GuidReusableCatalog foreign key defined above.
				if (PropertiesAll || specificProperties.Contains("secReusableCatalog"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValues" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalog.GuidReusableCatalog" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogs" });

					_properties.Add(new PropertyDefinition
					{
						Order = 109,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secReusableCatalog",
						BusinessObjectSet = "secReusableCatalogs",
						PropertyNavigationKey = @"GuidReusableCatalog",
						PropertyNavigationText = @"NameKey",
						NavigationPropertyType = NavigationPropertyTypes.AjaxDropDownList,
						GetMethodName = @"GetAll",
						GetMethodParameters = @"",
						GetMethodDisplayText = @"NameKey",
						GetMethodDisplayValue = @"GuidReusableCatalog",
						CustomProperties = customProperties,
						PropertyName = "secReusableCatalog",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secReusableCatalog.NameKey",
						TypeName = @"SOLLAVOCoreSecurityModel.secReusableCatalog",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = @"SOLLAVOCoreSecurity/secReusableCatalogs"
					});
				}

				// Coupons collection, sorted by CouponCode and filtered through
				// secCoupons.GuidCoupon.
				if (PropertiesAll || specificProperties.Contains("secCoupons"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCoupons.GuidCoupon" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCoupons" });

					_properties.Add(new PropertyDefinition
					{
						Order = 110,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secCoupon",
						BusinessObjectSet = "secCoupons",
						CustomProperties = customProperties,
						PropertyName = "secCoupons",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secCoupons.CouponCode",
						TypeName = @"SOLLAVOCoreSecurityModel.secCoupon",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secCoupons"
					});
				}

				// Notification recipients collection, sorted by the Email field of the related
				// entity.
				if (PropertiesAll || specificProperties.Contains("secEventNotifyTos"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secEventNotifyTos.GuidEventNotifyTo" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secEventNotifyTos" });

					_properties.Add(new PropertyDefinition
					{
						Order = 111,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secEventNotifyTo",
						BusinessObjectSet = "secEventNotifyTos",
						CustomProperties = customProperties,
						PropertyName = "secEventNotifyTos",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secEventNotifyTos.Email",
						TypeName = @"SOLLAVOCoreSecurityModel.secEventNotifyTo",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secEventNotifyTos"
					});
				}

				// secIssues, secIssues1, secIssues2 and secIssues3 all target the secIssue set.
				// They differ only in PropertyName, in the prefix used in SortBy and
				// FiltrablePropertyPathName, and in the Fk value, which keeps several
				// relationships to the same entity apart.
				if (PropertiesAll || specificProperties.Contains("secIssues"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableIssueLevel" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssues.GuidIssue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssues" });

					_properties.Add(new PropertyDefinition
					{
						Order = 112,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secIssue",
						BusinessObjectSet = "secIssues",
						CustomProperties = customProperties,
						PropertyName = "secIssues",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secIssues.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secIssue",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secIssues"
					});
				}

				if (PropertiesAll || specificProperties.Contains("secIssues1"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableIssueType" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssues1.GuidIssue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssues" });

					_properties.Add(new PropertyDefinition
					{
						Order = 113,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secIssue",
						BusinessObjectSet = "secIssues",
						CustomProperties = customProperties,
						PropertyName = "secIssues1",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secIssues1.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secIssue",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secIssues"
					});
				}

				if (PropertiesAll || specificProperties.Contains("secIssues2"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableStatus" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssues2.GuidIssue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssues" });

					_properties.Add(new PropertyDefinition
					{
						Order = 114,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secIssue",
						BusinessObjectSet = "secIssues",
						CustomProperties = customProperties,
						PropertyName = "secIssues2",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secIssues2.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secIssue",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secIssues"
					});
				}

				// Has the same Fk value, "secReusableStatus", as secIssues2, but targets the
				// secIssueRelations set and sorts by its Bytes field.
				if (PropertiesAll || specificProperties.Contains("secIssueRelations"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableStatus" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssueRelations.GuidIssueRelation" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssueRelations" });

					_properties.Add(new PropertyDefinition
					{
						Order = 115,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secIssueRelation",
						BusinessObjectSet = "secIssueRelations",
						CustomProperties = customProperties,
						PropertyName = "secIssueRelations",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secIssueRelations.Bytes",
						TypeName = @"SOLLAVOCoreSecurityModel.secIssueRelation",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secIssueRelations"
					});
				}

				// Workflow activity collection. Its Fk value "secReusable_ActivityType"
				// distinguishes it from the other relationships.
				if (PropertiesAll || specificProperties.Contains("secWFActivities"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusable_ActivityType" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivities.GuidWFActivity" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivities" });

					_properties.Add(new PropertyDefinition
					{
						Order = 116,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secWFActivity",
						BusinessObjectSet = "secWFActivities",
						CustomProperties = customProperties,
						PropertyName = "secWFActivities",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secWFActivities.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secWFActivity",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secWFActivities"
					});
				}

				// Its SortBy uses the ValueString field of the related configuration entity.
				if (PropertiesAll || specificProperties.Contains("secCompModConfigs"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCompModConfig" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompModConfigs.GuidCompModConfig" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompModConfigs" });

					_properties.Add(new PropertyDefinition
					{
						Order = 117,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secCompModConfig",
						BusinessObjectSet = "secCompModConfigs",
						CustomProperties = customProperties,
						PropertyName = "secCompModConfigs",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secCompModConfigs.ValueString",
						TypeName = @"SOLLAVOCoreSecurityModel.secCompModConfig",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secCompModConfigs"
					});
				}

				// The fourth relationship to secIssue, distinguished by the Fk value
				// "ReusableRepositoryCode".
				if (PropertiesAll || specificProperties.Contains("secIssues3"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "ReusableRepositoryCode" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssues3.GuidIssue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssues" });

					_properties.Add(new PropertyDefinition
					{
						Order = 118,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secIssue",
						BusinessObjectSet = "secIssues",
						CustomProperties = customProperties,
						PropertyName = "secIssues3",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secIssues3.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secIssue",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secIssues"
					});
				}

				// secBusinessObjects2 and secBusinessObjects both target the secBusinessObjects
				// set. They are told apart by their Fk values and by the PropertyName prefix.
				if (PropertiesAll || specificProperties.Contains("secBusinessObjects2"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableStoragePrimary" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObjects2.GuidBusinessObject" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });

					_properties.Add(new PropertyDefinition
					{
						Order = 119,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secBusinessObject",
						BusinessObjectSet = "secBusinessObjects",
						CustomProperties = customProperties,
						PropertyName = "secBusinessObjects2",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secBusinessObjects2.Name",
						TypeName = @"SOLLAVOCoreSecurityModel.secBusinessObject",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secBusinessObjects"
					});
				}

				if (PropertiesAll || specificProperties.Contains("secBusinessObjects"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableStorageForGet" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObjects.GuidBusinessObject" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });

					_properties.Add(new PropertyDefinition
					{
						Order = 120,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secBusinessObject",
						BusinessObjectSet = "secBusinessObjects",
						CustomProperties = customProperties,
						PropertyName = "secBusinessObjects",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secBusinessObjects.Name",
						TypeName = @"SOLLAVOCoreSecurityModel.secBusinessObject",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secBusinessObjects"
					});
				}

				// The four secContents definitions target the same set. Their Fk values differ by
				// numeric suffix, and each PropertyName suffix is carried into
				// FiltrablePropertyPathName and SortBy.
				if (PropertiesAll || specificProperties.Contains("secContents"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents.GuidContent" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });

					_properties.Add(new PropertyDefinition
					{
						Order = 121,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secContent",
						BusinessObjectSet = "secContents",
						CustomProperties = customProperties,
						PropertyName = "secContents",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secContents.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secContent",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secContents"
					});
				}

				if (PropertiesAll || specificProperties.Contains("secContents1"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValue1" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents1.GuidContent" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });

					_properties.Add(new PropertyDefinition
					{
						Order = 122,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secContent",
						BusinessObjectSet = "secContents",
						CustomProperties = customProperties,
						PropertyName = "secContents1",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secContents1.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secContent",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secContents"
					});
				}

				if (PropertiesAll || specificProperties.Contains("secContents2"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValue2" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents2.GuidContent" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });

					_properties.Add(new PropertyDefinition
					{
						Order = 123,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secContent",
						BusinessObjectSet = "secContents",
						CustomProperties = customProperties,
						PropertyName = "secContents2",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secContents2.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secContent",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secContents"
					});
				}

				if (PropertiesAll || specificProperties.Contains("secContents3"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogValue3" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents3.GuidContent" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });

					_properties.Add(new PropertyDefinition
					{
						Order = 124,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secContent",
						BusinessObjectSet = "secContents",
						CustomProperties = customProperties,
						PropertyName = "secContents3",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = @"secContents3.Title",
						TypeName = @"SOLLAVOCoreSecurityModel.secContent",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = @"SOLLAVOCoreSecurity/secContents"
					});
				}




			}
			// Returns the cached list itself, not a copy. A caller that changes a definition
			// alters what every later caller on this instance receives.
			return _properties;
		}

		/// <summary>
		/// Metodo para establecer el UIModel de respuesta y comportamiento de secReusableCatalogValue
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secReusableCatalogValueModel> uiModel)
		{
			// Wraps the model in event args so OnVirtualLayoutSettings can adjust or replace it.
			// The ref parameter then receives whatever UIModel the args hold afterwards.
			var e = new MyEventArgs<UIModel<secReusableCatalogValueModel>>()
			{
				UIModel = uiModel
			};
			OnVirtualLayoutSettings(this, e);
			// When the API wrapper asks for AllFields, every property is unhidden after the layout
			// hook has run, overriding the hidden flags from the definitions and from the hook.
			// Because the definitions are the cached objects, this also carries over to later
			// UIModels on the same instance.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			if (e != null)
			{
				uiModel = e.UIModel;
			}
		}

		/// <summary>
		/// Metodo protegido que retorna UIModel de secReusableCatalogValueModel con los datos enviado. Aqui se aplica filtros y ordenamiento con contexto de REST.
		/// </summary>
		/// <param name="filter">filtros</param>
		/// <param name="pageSize">cantidad de registros por pagina</param>
		/// <param name="page">pagina</param>
		/// <param name="orderBy">ordenar por</param>
		/// <param name="orderDir">dirección de orden</param>
		/// <param name="extraParams">Parámetros extra</param>
		/// <returns>UIModel<secReusableCatalogValueModel></returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secReusableCatalogValueModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// The filter is URL-decoded first, then a non-empty "q" query value is appended
			// directly with no separator. Example: filter "a%20b" becomes "a b", and with q=c it
			// becomes "a bc".
			filter = HttpUtility.UrlDecode(filter);
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();

			// Only a null context is replaced here, and only CurrentContext is set on the new one.
			// GetByJson, by contrast, also replaces contexts that lack Company or User.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}
			// Filter, paging and ordering go to the business rules unchanged, together with the
			// use mode from GetUseMode.
			var bos = secReusableCatalogValuesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			secReusableCatalogValueModel aux = null;
			var models = new List<secReusableCatalogValueModel>();
			// Each row is bound into a new model. No rows gives an empty Items list.
			foreach (var bo in bos)
			{
				aux = new secReusableCatalogValueModel();
				aux.Bind(bo);
				models.Add(aux);
			}
			// The UIModel is built in SearchForm mode with no single model, which unhides Title
			// and the key. Items is set before Showing, so the layout hook sees the loaded rows.
			var uiModel = GetContextModel(UIModelContextTypes.SearchForm, null);
			uiModel.Items = models;

			Showing(ref uiModel);
			return uiModel;
		}

		/// <summary>
		/// Metodo obtener lista de de secReusableCatalogValue según filtro y configuración de la entidad.
		/// </summary>
		/// <param name="filter">filtro EXTRA</param>
		/// <param name="pageSize">cantidad de registros por página</param>
		/// <param name="page">página a retornar</param>
		/// <param name="orderBy">ordenar por propiedad</param>
		/// <param name="orderDir">dirección del ordenamiento</param>
		/// <param name="extraParams">parámetros extra</param>
		/// <returns>Lista de secReusableCatalogValueModel</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secReusableCatalogValueModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Keeps only the bound rows from GetByForShow, so the same decoding, context and
			// layout rules apply, and the UIModel metadata is discarded.
			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}

		/// <summary>
		/// Método que retorna el modelo de tipo secReusableCatalogValueModel por ID
		/// </summary>
		/// <param name="id">identificador de secReusableCatalogValue</param>
		/// <returns>secReusableCatalogValueModel</returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected secReusableCatalogValueModel GetByKey(String id, ContextRequest contextRequest, bool dec)
		{
			// Funnels into the four-argument overload with no includes.
			return GetByKey(id: id, includes: null, contextRequest: contextRequest, dec: dec);
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected secReusableCatalogValueModel GetByKey(String id, string includes, bool dec)
		{
			// Passes a null context, so the four-argument overload fills it from
			// GetContextRequest.
			return GetByKey(id: id, includes: includes, contextRequest: null, dec: dec);
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected secReusableCatalogValueModel GetByKey(String id, string includes, ContextRequest contextRequest, bool dec)
		{
			secReusableCatalogValueModel model = null;

			// Hyphens are turned back into slashes to restore the encoded key form. tripped_id is
			// used only when dec is false. A null id throws here, before either branch.
			string tripped_id = id.Replace("-", "/");
			Guid guid = Guid.Empty;
			if (dec)
			{
				// With dec true, id must already be a Guid string. The Guid constructor throws a
				// FormatException for anything else.
				guid = new Guid(id);
			}
			else
			{
				// Encoded ids are decoded by Entities.Utils.GetPropertyKey with a null property
				// name, and the result is parsed as a Guid.
				guid = new Guid(Entities.Utils.GetPropertyKey(tripped_id, null));
			}
			model = new secReusableCatalogValueModel();

			// A null context is filled from GetContextRequest before the lookup, so the business
			// rules always receive a context.
			if (contextRequest == null)
			{
				contextRequest = GetContextRequest();
			}

			// includes is passed through unchanged. It is null when the call comes from the
			// overload that takes a context.
			var bo = secReusableCatalogValuesBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);

			// A missing record makes the method return null, not an empty model. Callers such as
			// ApiGetByKeyJson pass that null on.
			if (bo != null)
				model.Bind(bo);
			else
			{
				return null;
			}

			// Marks the bound model as existing, so callers treat it as loaded rather than new.
			model.IsNew = false;
			return model;
		}

		/// <summary>
		/// Metodo que retorna UIModel<secReusableCatalogValueModel> con los datos enviados
		/// </summary>
		/// <param name="formMode">Modo de formulario</param>
		/// <param name="model">Modelo</param>
		/// <returns>UIModel<secReusableCatalogValueModel></returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secReusableCatalogValueModel> GetContextModel(UIModelContextTypes formMode, secReusableCatalogValueModel model)
		{
			// Delegates with decript false and no id. These arguments only matter if the property
			// cache is still empty.
			return GetContextModel(formMode, model, false, null);
		}

		/// <summary>
		/// Metodo que retorna UIModel<secReusableCatalogValueModel> con los datos enviados
		/// </summary>
		/// <param name="formMode">Modo de formulario</param>
		/// <param name="model">Modelo</param>
		/// <returns>UIModel<secReusableCatalogValueModel></returns>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secReusableCatalogValueModel> GetContextModel(UIModelContextTypes formMode, secReusableCatalogValueModel model, bool decript, Guid? id)
		{
			// Fills the identifiers the UI layer uses for this entity: entity and set names,
			// module, namespace, area and controller. PropertyKeyName below ties the key to
			// GuidReusableCatalogValue.
			var uiModel = new UIModel<secReusableCatalogValueModel>(true, "secReusableCatalogValues");

			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secReusableCatalogValue";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secReusableCatalogValue";
			uiModel.EntitySetName = "secReusableCatalogValues";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secReusableCatalogValues";

			//PropertyKeyName identifica el nombre de la propiedad ID.
			uiModel.PropertyKeyName = "GuidReusableCatalogValue";
			//Incorporación de propiedades del objeto y reglas de los filtros
			uiModel.Properties = GetProperties(uiModel, decript, id);

			//Acciones
			switch (formMode)
			{
				// Inline edit first unhides everything except a property named "Id" and foreign
				// keys. It then hides system properties other than the key through SetHide, so the
				// key ends up visible and GuidReusableCatalog keeps whatever hidden flag it
				// already had.
				case UIModelContextTypes.InlineFormEdit:
					uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

					break;
				// Inline show unhides the same properties except the key, which keeps its current
				// hidden flag. That flag may already have been changed by an earlier UIModel on
				// this instance.
				case UIModelContextTypes.InlineFormShowing:
					uiModel.Properties.Where(p => {
						return p.SystemProperty != SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id";
					}).ToList().ForEach(p => p.IsHidden = false);

					break;
				// Child edit and child show forms leave the definitions exactly as they are.
				case UIModelContextTypes.ChildEditForm:
					break;
				case UIModelContextTypes.ChildShowForm:
					break;
				case UIModelContextTypes.SearchForm:
					// Search forms show Title and the key. The Find checks guard against a cached
					// list that was built with specificProperties and left either one out.
					if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
					}

					if (uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalogValue") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalogValue").IsHidden = false;
					}
					break;
				// Download forms make no visibility changes here.
				case UIModelContextTypes.DownloadForm:
					break;
			}

			// SetDefaultProperties runs last, after the mode-specific visibility changes have been
			// applied.
			SetDefaultProperties(uiModel);
			return uiModel;
		}
		#endregion

	}
}
