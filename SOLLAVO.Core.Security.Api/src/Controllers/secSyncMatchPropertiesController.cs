/*
 * Serves CRUD and listing operations for secSyncMatchProperty records on top of the framework's
 * generic controller base, with all persistence going through secSyncMatchPropertiesBR.Instance.
 * Writes turn each incoming API model into a business object with GetBusinessObject before calling
 * the business rules. Reads go the other way, binding every returned business object into a fresh
 * model. GetProperties builds the field metadata once per controller instance and caches it in
 * _properties; GetContextModel then adjusts visibility by form mode, and GetByForShow wraps
 * fetched rows in an Index UI model passed through Showing. REST callers get envelopes from
 * ResolveApiResponse, while other callers get plain content or JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// The [controller] token drops the Controller suffix, so requests are routed under
	/// SOLLAVOCoreSecurity/secSyncMatchProperties.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secSyncMatchPropertiesController : ControllerBase<Models.secSyncMatchProperties.secSyncMatchPropertyModel>
	{
		private ControllerEventArgs<Models.secSyncMatchProperties.secSyncMatchPropertyModel> e = null;
		/// <summary>
		/// Set on the first GetProperties call and returned unchanged afterwards, so later calls on
		/// the same instance get that first list whatever specificProperties, decripted or id they
		/// pass.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		#region Evento On-Showing
		/// <summary>
		/// These hooks have empty bodies, so the base controller's filter, export, download,
		/// showing and UI-settings events add nothing for this entity.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel>> e)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel>> e)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel>> e)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel>> e)
		{

		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel>> e)
		{

		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{

			// Passes the base controller's authorization outcome through unchanged; this
			// controller adds no rule of its own.
			return e.ValidResult;
		}
		#endregion
		#region Metodos a escribir APIGen (No se puede cambiar los headers)

		/// <summary>
		/// Api para Crear registros de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="data">Contiene la lista de modelos a crear, el resultadoEsperado en vez del modelo si es "id" retorna el id, tambien el datasource que es la fuente de datos consumidora
		/// este se puede usar u obviar en caso de que ya se paso el contextRequest. El ContextRequesst es para determinar atributos del contexto del registro en el caso de negocio multiempresa, y atributos de los
		/// usuarios
		/// </param>
		/// <returns>Devuelve la entidad del modelo seteado del API</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<Models.secSyncMatchProperties.secSyncMatchPropertyModel> data, ContextRequest contextRequest)
		{
			// The created entity returned by the business rules, not the incoming model, is what
			// any response is built from, so values set during creation are included.
			secSyncMatchProperty p = secSyncMatchPropertiesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			// A null ReturnType yields an empty success. "key" returns only cmp.Id, and any other
			// non-null value, for example "model", returns the whole bound model.
			if (data.ReturnType != null)
			{
				Models.secSyncMatchProperties.secSyncMatchPropertyModel cmp = new Models.secSyncMatchProperties.secSyncMatchPropertyModel(p);

				if (data.ReturnType == "key")
					return ResolveApiResponse("success", null, null, cmp.Id);
				else
					return ResolveApiResponse("success", null, null, cmp);
			}

			//retorno vacio
			return ResolveApiResponse("success", null, null, null);
		}
		/// <summary>
		/// Api para Crear registros de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="data">Contiene la lista de modelos a crear, el resultadoEsperado en vez del modelo si es "id" retorna el id, tambien el datasource que es la fuente de datos consumidora
		/// este se puede usar u obviar en caso de que ya se paso el contextRequest. El ContextRequesst es para determinar atributos del contexto del registro en el caso de negocio multiempresa, y atributos de los
		/// usuarios
		/// </param>
		/// <returns>Devuelve la entidad del modelo seteado del API</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secSyncMatchProperties.secSyncMatchPropertyModel> data, ContextRequest contextRequest)
		{
			// Items are converted in their original order and sent in a single CreateBulk call.
			// Unlike ApiCreateGen, nothing is returned even when ReturnType is set.
			List<secSyncMatchProperty> lstP = new List<secSyncMatchProperty>();
			foreach (var item in data.Items)
			{
				lstP.Add(item.GetBusinessObject());
			}

			secSyncMatchPropertiesBR.Instance.CreateBulk(lstP, contextRequest);

			//retorno vacio
			return ResolveApiResponse("success", null, null, null);
		}

		/// <summary>
		/// Api para Obtener la lista de registros de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="filter">
		/// Condicion de busqueda a realizar en la BD
		/// </param>
		/// <returns>Devuelve la entidad {NameController}Model  seteado del API.</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{

			// Forwards to GetByJson, which repairs the context and decides how errors are
			// reported.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

		}

		/// <summary>
		/// Api para Obtener la lista de registros de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="filter">
		/// Condicion de busqueda a realizar en la BD
		/// </param>
		/// <returns>Devuelve la entidad {NameController}Model  seteado del API.</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// A context missing its company or its user is replaced wholesale by
			// GetContextRequest, so a partly filled context passed in by the caller is discarded.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
				contextRequest = GetContextRequest();

			// For non-REST calls exceptions propagate to the caller, whereas the REST path below
			// catches them.
			if (!IsRESTRequest)
			{

				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}

			try
			{

				// REST callers never see exception details; any failure becomes a JSON object with
				// status "error" and a fixed message.
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			catch (Exception)
			{
				// http://www.restapitutorial.com/httpstatuscodes.html
				return Json(new { status = "error", message = "exception", data = "An error occurred while processing the request." });
			}

		}

		/// <summary>
		/// Api para Obtener Cantidad de registros encontrados segun condicion de busqueda de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="filter">
		/// Condicion de busqueda a realizar en la BD
		/// </param>
		/// <returns>Devuelve la entidad {NameController}Model  seteado del API.</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// Only the count is returned; filter is passed to the business rules as given, without
			// the URL decoding that GetByForShow applies.
			int cmps = secSyncMatchPropertiesBR.Instance.GetCount(filter, contextRequest);

			return ResolveApiResponse("success", null, null, cmps);
		}

		/// <summary>
		/// Api para Obtener registro por id utilizado por las DropDownList para mostrar los datos por defecto.
		/// de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="id">
		/// </param>
		/// <returns>Devuelve la entidad {NameController}Model  seteado del API.</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{

			// dec is true here, so id must already be a plain Guid string and is not passed
			// through Utils.GetPropertyKey; an unknown key gives a success response whose data is
			// null.
			Models.secSyncMatchProperties.secSyncMatchPropertyModel cmp = GetByKey(id, contextRequest, true);

			return ResolveApiResponse("success", null, null, cmp);
		}

		/// <summary>
		/// Api para borrar registros de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="models">Lista de claves a modificar</param>
		/// <returns>Devuelve result o error</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<Models.secSyncMatchProperties.secSyncMatchPropertyModel> models, ContextRequest contextRequest)
		{

			// se hace asi... no toma la Lamda o el DelegadoMyDelegate porque compara como si viniera una Lista
			List<secSyncMatchProperty> lst = new List<secSyncMatchProperty>();
			// The whole list is passed in one Delete call, so the business rules receive every
			// record together rather than one at a time.
			foreach (var item in models)
			{
				lst.Add(item.GetBusinessObject());
			}


			// Failures map to a generic error: REST callers get a ResolveApiResponse error and
			// others get a JSON string, while success gives "ok" as plain content for non-REST
			// callers.
			try
			{
				secSyncMatchPropertiesBR.Instance.Delete(lst, contextRequest);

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

		/// <summary>
		/// Api para Modificar registros de la entidad secSyncMatchProperty
		/// </summary>
		/// <param name="models">Lista de claves a modificar</param>
		/// <returns>Devuelve result o error</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<Models.secSyncMatchProperties.secSyncMatchPropertyModel> models, ContextRequest contextRequest)
		{

			// se hace asi... no toma la Lamda o el DelegadoMyDelegate porque compara como si viniera una Lista
			List<secSyncMatchProperty> lst = new List<secSyncMatchProperty>();
			// Models are converted first, outside the try block, so an exception thrown during
			// conversion is not turned into the generic error response.
			foreach (var item in models)
			{
				lst.Add(item.GetBusinessObject());
			}


			try
			{
				// When the request names specific properties, UpdateAgile is used for each item;
				// otherwise each item gets a full Update. Items are sent one at a time, so an
				// exception stops the loop after earlier items were already passed on.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var item in lst)
					{
						secSyncMatchPropertiesBR.Instance.UpdateAgile(item, contextRequest);
					}
				}
				else
				{
					foreach (var item in lst)
					{
						secSyncMatchPropertiesBR.Instance.Update(item, contextRequest);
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
				if (IsRESTRequest) {

					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}
        #endregion
		#region Validaciones especificas
		/// <summary>
		/// Mantiene todas las reglas de validación del modelo
		/// </summary>
		private void Validations(Models.secSyncMatchProperties.secSyncMatchPropertyModel model)
		{


		}

		#endregion

		#region Metodo limpios sin el entorno web utilizables por NodeJS y tambien por las llamadas locales

		/// <summary>
		/// Returns the given context unchanged, leaving the decision to the caller.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		/// <summary>
		/// Devuelve todos los registros de la entidad: {NameController}
		/// </summary>
		/// <returns>List de {NameController}</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<Models.secSyncMatchProperties.secSyncMatchPropertyModel> GetAll()
		{
			//todas se tienen que retornar
			List<secSyncMatchProperty> cmps = secSyncMatchPropertiesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "ComputedEntityName", SortDirection = SortDirection.Asc } });

			// Each business object is bound into a new model, giving one model per row in the
			// ascending ComputedEntityName order requested above with an empty filter.
			List<Models.secSyncMatchProperties.secSyncMatchPropertyModel> mds = new List<Models.secSyncMatchProperties.secSyncMatchPropertyModel>();

			Models.secSyncMatchProperties.secSyncMatchPropertyModel md = null;
			foreach (var item in cmps)
			{
				// A fresh instance per row keeps the list entries from sharing one model object.
				md = new Models.secSyncMatchProperties.secSyncMatchPropertyModel();
				md.Bind(item);
				mds.Add(md);
			}

			return mds;
		}
		#endregion

		#region GetArbitrarios


		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			return GetProperties(uiModel, false, null, specificProperties);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// AllFields stays true when specificProperties is null or empty. Otherwise only the
			// named definitions are built; for example, { "Bytes", "CreatedDate" } yields just the
			// definitions with Order 104 and 105.
			bool AllFields = true;
			if (specificProperties != null && specificProperties.Length != 0)
			{
				AllFields = false;
			}

			List<CustomProperty> customProps = new List<CustomProperty>();

			// Metadata is built only when the cache is empty; the else branch returns the cached
			// list as is.
			if (_properties == null)
			{
				var properties = new List<PropertyDefinition>();

				// With decripted false, dashes from the route or query id are turned back into
				// slashes before Utils.GetPropertyKey resolves it for GuidSyncMatchProp. With
				// decripted true, the given Guid is used when one is supplied.
				string keyValue = GetRouteDataOrQueryParam("id");
				if (keyValue != null)
				{
					//se decodifican los - tipo url encode
					if (!decripted) keyValue = Utils.GetPropertyKey(keyValue.Replace("-", "/"), "GuidSyncMatchProp");
					else
					{
						if (id.HasValue)
							keyValue = id.Value.ToString();
					}
				}

				bool includeProperty = true;

				includeProperty = AllFields;
				// The primary key: required, hidden by default and tagged SystemProperties.Key,
				// which the form-mode rules in GetContextModel check to decide its visibility.
				if (includeProperty || specificProperties.Contains("GuidSyncMatchProp"))
				{
					customProps = new List<CustomProperty>();
					properties.Add(new PropertyDefinition
					{
						Order = 100,
						CustomProperties = customProps,
						PropertyName = "GuidSyncMatchProp",
						MaxLength = 0,
						IsRequired=true,
						IsHidden = true,
						SystemProperty = SystemProperties.Key,
						IsDefaultProperty = false,
						SortBy = "GuidSyncMatchProp",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = AllFields;
				// The foreign-key Guid columns are flagged IsForeignKey, so DisplayForm and
				// CreateForm leave them out of the fields they unhide; the navigation definitions
				// below show them instead.
				if (includeProperty || specificProperties.Contains("GuidSyncMacthDefProp"))
				{
					customProps = new List<CustomProperty>();
					properties.Add(new PropertyDefinition
					{
						Order = 101,
						IsForeignKey = true,
						CustomProperties = customProps,
						PropertyName = "GuidSyncMacthDefProp",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidSyncMacthDefProp",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = AllFields;
				if (includeProperty || specificProperties.Contains("GuidBizObjProperty"))
				{
					customProps = new List<CustomProperty>();
					properties.Add(new PropertyDefinition
					{
						Order = 102,
						IsForeignKey = true,
						CustomProperties = customProps,
						PropertyName = "GuidBizObjProperty",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidBizObjProperty",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = AllFields;
				if (includeProperty || specificProperties.Contains("GuidSyncMatchDefObjects"))
				{
					customProps = new List<CustomProperty>();
					properties.Add(new PropertyDefinition
					{
						Order = 103,
						IsForeignKey = true,
						CustomProperties = customProps,
						PropertyName = "GuidSyncMatchDefObjects",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidSyncMatchDefObjects",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = AllFields;
				// Bytes is tagged as the row-version system property with type Int32, so
				// DisplayForm hides it through SetHide.
				if (includeProperty || specificProperties.Contains("Bytes"))
				{
					customProps = new List<CustomProperty>();
					properties.Add(new PropertyDefinition
					{
						Order = 104,
						CustomProperties = customProps,
						PropertyName = "Bytes",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Bytes",
						SystemProperty = SystemProperties.RowVersion,
						TypeName = "Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				includeProperty = AllFields;
				// CreatedDate and UpdatedDate carry their system-property tags, which makes
				// DisplayForm hide them.
				if (includeProperty || specificProperties.Contains("CreatedDate"))
				{
					customProps = new List<CustomProperty>();
					properties.Add(new PropertyDefinition
					{
						Order = 105,
						CustomProperties = customProps,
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
					});
				}

				// UpdatedDate has Order 117, higher than any other definition here, which
				// otherwise run from 100 to 110; it is also the default SortBy set in
				// GetContextModel.
				includeProperty = AllFields;
				if (includeProperty || specificProperties.Contains("UpdatedDate"))
				{
					customProps = new List<CustomProperty>();
					properties.Add(new PropertyDefinition
					{
						Order = 117,
						CustomProperties = customProps,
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
					});
				}

				includeProperty = AllFields;
				// Navigation to the related secBizObjProperty: choices come from that set's
				// GetAll, are shown by Name and are stored as GuidBizObjProperty. The Fk,
				// FiltrablePropertyPathName and BusinessObjectSetName custom properties give the
				// set name and the filter path for the link.
				if (includeProperty || specificProperties.Contains("secBizObjProperty"))
				{
					customProps = new List<CustomProperty>();
					customProps.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchProperties" });
					customProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizObjProperty.GuidBizObjProperty" });
					customProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBizObjProperties" });
					properties.Add(new PropertyDefinition
					{
						Order = 107,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secBizObjProperty",
						BusinessObjectSet = "secBizObjProperties",
						PropertyNavigationKey = "GuidBizObjProperty",
						PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.GetCollection,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidBizObjProperty",
						CustomProperties = customProps,
						PropertyName = "secBizObjProperty",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secBizObjProperty.Name",
						TypeName = "SOLLAVOCoreSecurityModel.secBizObjProperty",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secBizObjProperties"
					});
				}

				includeProperty = AllFields;
				// Same pattern for secSyncMatchDefObject, shown by NameComputed and keyed by
				// GuidSyncMatchDefObject.
				if (includeProperty || specificProperties.Contains("secSyncMatchDefObject"))
				{
					customProps = new List<CustomProperty>();
					customProps.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchProperties" });
					customProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefObject.GuidSyncMatchDefObject" });
					customProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncMatchDefObjects" });
					properties.Add(new PropertyDefinition
					{
						Order = 108,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secSyncMatchDefObject",
						BusinessObjectSet = "secSyncMatchDefObjects",
						PropertyNavigationKey = "GuidSyncMatchDefObject",
						PropertyNavigationText = "NameComputed",
						NavigationPropertyType = NavigationPropertyTypes.GetCollection,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "NameComputed",
						GetMethodDisplayValue = "GuidSyncMatchDefObject",
						CustomProperties = customProps,
						PropertyName = "secSyncMatchDefObject",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secSyncMatchDefObject.NameComputed",
						TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDefObject",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secSyncMatchDefObjects"
					});
				}

				includeProperty = AllFields;
				// Same pattern for secSyncMatchDefProp, shown by PropertyMacthName and keyed by
				// GuidSyncMacthDefProp.
				if (includeProperty || specificProperties.Contains("secSyncMatchDefProp"))
				{
					customProps = new List<CustomProperty>();
					customProps.Add(new CustomProperty { Name = "Fk", Value = "secSyncMatchProperties" });
					customProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefProp.GuidSyncMacthDefProp" });
					customProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncMatchDefProps" });
					properties.Add(new PropertyDefinition
					{
						Order = 109,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secSyncMatchDefProp",
						BusinessObjectSet = "secSyncMatchDefProps",
						PropertyNavigationKey = "GuidSyncMacthDefProp",
						PropertyNavigationText = "PropertyMacthName",
						NavigationPropertyType = NavigationPropertyTypes.GetCollection,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "PropertyMacthName",
						GetMethodDisplayValue = "GuidSyncMacthDefProp",
						CustomProperties = customProps,
						PropertyName = "secSyncMatchDefProp",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secSyncMatchDefProp.PropertyMacthName",
						TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDefProp",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secSyncMatchDefProps"
					});
				}

				includeProperty = AllFields;
				if (includeProperty || specificProperties.Contains("ComputedEntityName"))
				{
					customProps = new List<CustomProperty>();
					// ComputedLinq takes the name of the business object behind the linked
					// secBizObjProperty, and gives an empty string when either link is null. It is
					// the only definition here with IsDefaultProperty true.
					customProps.Add(new CustomProperty { Name = "ComputedLinq", Value = "(p.secBizObjProperty != null ? (p.secBizObjProperty.secBusinessObject != null ? p.secBizObjProperty.secBusinessObject.Name : String.Empty  ) : String.Empty ) " });
					properties.Add(new PropertyDefinition
					{
						Order = 110,
						CustomProperties = customProps,
						PropertyName = "ComputedEntityName",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = true,
						SortBy = "ComputedEntityName",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}


				// The list is cached before it is returned, so a call made with a
				// specificProperties filter fixes the subset for every later call on this
				// instance.
				_properties = properties;

				return _properties;
			}
			else
			{
				return _properties;
			}
		}

		#endregion
		#region "Metodos para Controlar de UI"

		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel> uiModel)
		{
			// The model is wrapped in event args so OnVirtualLayoutSettings can change it or
			// replace it.
			var me = new MyEventArgs<UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel>> { UIModel = uiModel };

			OnVirtualLayoutSettings(this, me);

			// When the API wrapper asks for all fields, every property is unhidden, which
			// overrides the hiding done per form mode.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				me.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

			if (me != null)
			{
				// Written back through ref so the caller receives any UIModel that the layout hook
				// put in place.
				uiModel = me.UIModel;
			}
		}
		#endregion
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// The filter is URL-decoded, for example "a%20b" becomes "a b", and then any "q" query
			// value is appended directly with no separator.
			filter = System.Web.HttpUtility.UrlDecode(filter);
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();

			// Only a null context is replaced here, using the current ambient context; a context
			// lacking company or user is passed on as is.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}
			// GetUseMode is sent to the business rules with the paging and ordering values.
			List<secSyncMatchProperty> lst = secSyncMatchPropertiesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

			Models.secSyncMatchProperties.secSyncMatchPropertyModel md = null;
			List<Models.secSyncMatchProperties.secSyncMatchPropertyModel> mds = new List<Models.secSyncMatchProperties.secSyncMatchPropertyModel>();
			foreach (var item in lst)
			{
				md = new Models.secSyncMatchProperties.secSyncMatchPropertyModel();
				md.Bind(item);
				mds.Add(md);
			}

			// The model is built in Index mode, so UpdatedDate, ComputedEntityName and
			// GuidSyncMatchProp are made visible before the layout hook runs.
			UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel> model = GetContextModel(UIModelContextTypes.Index, null);
			model.Items = mds;

			Showing(ref model);

			return model;
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<Models.secSyncMatchProperties.secSyncMatchPropertyModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			//Tiene que hacer lo mismo
			var m = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			// Only the items are returned, though building and adjusting the UI model has still
			// taken place.
			return m.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secSyncMatchProperties.secSyncMatchPropertyModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// Convenience overloads that pass null for includes or for the context; a null context
			// is filled later from GetContextRequest.
			return GetByKey(id, null, contextRequest, dec);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secSyncMatchProperties.secSyncMatchPropertyModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secSyncMatchProperties.secSyncMatchPropertyModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			Models.secSyncMatchProperties.secSyncMatchPropertyModel cmp = null;
			ControllerEventArgs<Models.secSyncMatchProperties.secSyncMatchPropertyModel> e = null;

			//se decodifican los - tipo url encode
			string _id = id.Replace("-", "/");

			bool cancel = false;
			Models.secSyncMatchProperties.secSyncMatchPropertyModel item = null;

			if (e != null)
			{
				cancel = e.Cancel;
				item = e.Item;
			}


			if (!cancel && item == null)
			{
				// With dec true the id must be a standard Guid string, and new Guid throws on
				// anything else. Otherwise dashes have already become slashes and
				// Utils.GetPropertyKey turns the encoded key back into Guid text.
				Guid key = Guid.Empty;
				if (dec)
				{
					key = new Guid(id);
				}
				else
				{
					key = new Guid(Utils.GetPropertyKey(_id, null));
				}


				cmp = new Models.secSyncMatchProperties.secSyncMatchPropertyModel();
				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}

				// includes is passed through so the business rules can load related records
				// together with this one.
				secSyncMatchProperty BO = secSyncMatchPropertiesBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);

				// A key that matches nothing returns null instead of an empty model, so callers
				// have to check for null.
				if (BO != null)
					cmp.Bind(BO);
				else
					return null;
			}
			else
			{
				cmp = item;
			}

			// Marked as an existing record, so consumers of the model treat it as an edit rather
			// than a creation.
			cmp.IsNew = false;



			return cmp;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel> GetContextModel(UIModelContextTypes formMode, Models.secSyncMatchProperties.secSyncMatchPropertyModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel> GetContextModel(UIModelContextTypes formMode, Models.secSyncMatchProperties.secSyncMatchPropertyModel model, bool decript, Guid? id)
		{
			// The entity set name passed here matches EntitySetName and ControllerAction set
			// below.
			var uiModel = new UIModel<Models.secSyncMatchProperties.secSyncMatchPropertyModel>(true,"secSyncMatchProperties");

			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secSyncMatchProperty";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secSyncMatchProperty";
			uiModel.EntitySetName = "secSyncMatchProperties";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secSyncMatchProperties";
			uiModel.PropertyKeyName = "GuidSyncMatchProp";
			// Property metadata comes from GetProperties, which may return the list cached by an
			// earlier call on this controller instance.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			// esto es para setear si viene vacio
			uiModel.SortBy = "UpdatedDate";
			// UpdatedDate descending is the fallback order, used when the request supplies none.
			uiModel.SortDirection = UIModelSortDirection.Desc;


			switch (formMode)
			{
				case UIModelContextTypes.DisplayForm:
					{
						// First unhides every non-foreign-key property except one named "Id", then
						// hides each system property other than the key. As a result the key and
						// the navigation fields are visible, while Bytes, CreatedDate and
						// UpdatedDate are hidden.
						uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
						uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					}
					break;

				case UIModelContextTypes.CreateForm:
					{
						// En este caso no se muestran las que son claves
						uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

						// ComputedEntityName is built from linked records, so it is hidden again
						// after the broad unhide above.
						uiModel.Properties.Find(p => p.PropertyName == "ComputedEntityName").IsHidden = true;
					}
					break;

				// Edit and delete forms keep the visibility flags from GetProperties as they are.
				case UIModelContextTypes.EditForm:
					break;

				case UIModelContextTypes.DeleteForm:
					break;

				case UIModelContextTypes.Index:
					{
						// Each lookup is checked for null because a cached specificProperties
						// subset may leave any of these fields out.
						if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
						if (uiModel.Properties.Find(p => p.PropertyName == "ComputedEntityName") != null) uiModel.Properties.Find(p => p.PropertyName == "ComputedEntityName").IsHidden = false;
						if (uiModel.Properties.Find(p => p.PropertyName == "GuidSyncMatchProp") != null) uiModel.Properties.Find(p => p.PropertyName == "GuidSyncMatchProp").IsHidden = false;
					}
					break;

				case UIModelContextTypes.Unknown:
					break;

			}

			// Defaults are applied last, after the form-mode changes have been made.
			SetDefaultProperties(uiModel);

			return uiModel;
		}

	}
}
