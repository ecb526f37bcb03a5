/*
 * Serves the secUser entity through a controller in the SOLLAVOCoreSecurity area. It converts
 * posted models into business objects for the secUsersBR singleton and wraps the results with
 * ResolveApiResponse. Create, bulk create, update, delete, count and fetch requests arrive through
 * overridden Api* hooks of ControllerBase. Reads flow GetBy → GetByForShow → GetContextModel →
 * GetProperties, then Showing runs the layout hook and OnShowing to adjust visibility.
 * GetProperties builds its PropertyDefinition list once and keeps it in _properties, so each later
 * GetContextModel call on the same instance edits those same objects. GetUserByEmail is the only
 * action here with its own route; it looks up one user by case-insensitive email.
 */
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secUsers;
using SOLLAVO.Core.Security.BR;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Core = SOLLAVO.Core;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>	
	/// Controlador secUsers.
	/// </summary>	
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secUsersController : SOLLAVO.Core.Api.Controllers.ControllerBase<secUserModel>
	{
		private ControllerEventArgs<secUserModel> e = null;
		/// <summary>
		/// Cache of the property definitions, null until the first GetProperties call fills it.
		/// From then on it is returned as is, so the specificProperties filter of that first call
		/// decides the contents for the rest of this controller instance's life. The visibility
		/// changes GetContextModel makes also land on these cached objects.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		/// <summary>
		/// Evento OnShowing de la capa de presentación hacia al usuario, para devolver el contexto del UImodel para un controlador en específico. (Este método no cuenta con autenticación.)
		/// </summary>
		private void OnShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secUserModel>> e)
		{
			// Forces these four fields visible no matter what the form mode set. GetByForShow
			// calls GetContextModel first and Showing afterwards, so a field that a mode hid still
			// appears if it is listed here. OnVirtualShowing and Showing both route through this
			// method, so editing the list changes both paths at once.
			e.UIModel.SetVisible(secUser.PropertyNames.FirstName);
			e.UIModel.SetVisible(secUser.PropertyNames.LastName);
			e.UIModel.SetVisible(secUser.PropertyNames.Token);
			e.UIModel.SetVisible(secUser.PropertyNames.TimeZoneId);
		}

		/// <summary>
		/// Evento OnVirtualFilterShowing en el cual puede personalizar el label de search (Abstracto para heredar). (Este método no cuenta con autenticación).
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUsers.secUserModel>> e)
		{

		}

		/// <summary>	
		/// Evento OnVirtualExportActionsCreated el cual devuelve las opciones de exportación  (Abstracto para heredar)
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUsers.secUserModel>> e)
		{
		}

		/// <summary>
		/// Evento OnVirtualDownloading que se invoca cuando se descargar la informacion a solicitud del usuario. (Abstracto por defecto._
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secUsers.secUserModel>> e)
		{
		}

		/// <summary>	
		/// Evento OnVirtualShowing de la capa de presentación hacia al usuario, que es invocado desde el método Showing.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUsers.secUserModel>> e)
		{
			// Delegates to the private OnShowing, so the base class's showing path and this
			// class's own Showing method make the same four fields visible.
			OnShowing(sender, e);
		}

		/// <summary>	
		/// Evento OnVirtualUISettings que es invocado desde el evento OnVirtualLayoutSettings de la clase abstracta ControllerBase.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUsers.secUserModel>> e)
		{
		}

		/// <summary>		
		/// Evento OnAuthorizationBase para regresar la personalización de la autorización básica  (Abstracto para heredar).
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
            // Returns the result the base evaluation already produced, unchanged, so this
            // controller adds no authorization rule of its own.
            return e.ValidResult;
		}

		/// <summary>	
		/// ApiCreateGen: Método genérico para crear elementos mediante un HttpPost por medio de un Servicio.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secUserModel> data, ContextRequest contextRequest)
		{
			// The posted model is converted to a secUser business object before the BR call. Any
			// response data is built from the object Create returns, not from the posted model.
			secUser item = secUsersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// ReturnType picks the payload. Null gives a bare success, "key" gives only the new
			// model's Id, and any other non-null text gives the whole model. For example,
			// ReturnType "full" falls through to the full secUserModel.
			if (data.ReturnType != null)
			{
				var model = new secUserModel(item);
				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, model.Id);
				}
				return ResolveApiResponse("success", null, null, model);
			}
			return ResolveApiResponse("success", null, null);
		}

		/// <summary>
		/// ApiCreateBulkGen: Método genérico para crear elementos en paquete mediante un HttpPost por medio de un Servicio.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secUserModel> data, ContextRequest contextRequest)
		{
			// Every posted model is converted first, then the whole list goes to CreateBulk in one
			// call. Only a success status comes back, with no created items. If Items is null, the
			// foreach throws before anything is created.
			List<secUser> items = new List<secUser>();
			foreach(var item in data.Items)
			{
				items.Add(item.GetBusinessObject());
			}

			secUsersBR.Instance.CreateBulk(items, contextRequest);

            return ResolveApiResponse("success", null, null);
		}


		/// <summary>
		/// ApiGetByJson: Método genérico para recuperar elementos a través de un llamado Json por medio de un Servicio.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// Plain pass-through, so API callers get the same context fallback and REST error
			// handling as front-end callers of GetByJson.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		/// <summary>
		/// GetByJson: Método genérico para recuperar elementos a través de un llamado Json desde el UI Front End y el ApiGetByJson.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// A request that lacks either a company or a user is treated like a missing one and
			// replaced wholesale by GetContextRequest(). For example, a ContextRequest with User
			// set but Company null is discarded, not merged.
			if (contextRequest == null || contextRequest?.Company == null || contextRequest?.User == null)
			{
				contextRequest = GetContextRequest();
			}

			// MVC calls let exceptions propagate; REST calls get them back as a JSON error body
			// with a generic message.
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
					// Exception details are dropped. The REST caller gets this fixed
					// status/code/message object serialized through Json.
					var response = new
					{
						Status = "error",
						ErrorCode = "exception",
						Data = "An unexpected error occurred."
					};
					return Json(response);
				}
			}
		}

		/// <summary>
		/// ApiGetByCount: Método genérico para recuperar un elemento por medio de su Key a través de un llamado Json por medio de un Servicio.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
            // The filter text goes to the BR unchanged, and only the resulting count becomes the
            // response data.
            var numItems = secUsersBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, numItems);
		}

		/// <summary>
		/// ApiGetByKeyJson: Método genérico para recuperar un elemento por medio de su Key a través de un llamado Json por medio de un Servicio.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// dec is passed as true, so id must already be plain Guid text, which GetByKey parses
			// directly. When no user matches, GetByKey returns null, and that null is still sent
			// with a "success" status.
			var GuidUser = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, GuidUser);
		}

		/// <summary>
		/// ApiDeleteGen: Método genérico para eliminar elementos mediante un HttpPost por medio de un Servicio.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secUserModel> models, ContextRequest contextRequest)
		{
			// Models are converted before the try block, so an exception thrown by
			// GetBusinessObject escapes this method instead of reaching the catch below.
			List<secUser> items = new List<secUser>();
			foreach (var model in models)
			{
				items.Add(model.GetBusinessObject());
			}

			try
			{
				// All items go to the BR in a single Delete call. REST callers then get the status
				// wrapper, and MVC callers get the plain text "ok".
				secUsersBR.Instance.Delete(items, contextRequest);
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null);
				}
				return Content("ok");
			}
			catch (Exception ex)
			{
				// Failures are split the same way: REST callers get a fixed generic message, while
				// MVC callers get the exception's full ToString() serialized as JSON.
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An unexpected error occurred.");
				}
				return Json(ex.ToString());
			}
		}

		/// <summary>
		/// ApiUpdateGen: Método genérico para actualizar elementos mediante un HttpPost por medio de un Servicio.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secUserModel> models, ContextRequest contextRequest)
		{
			// As in delete, conversion happens outside the try, so conversion errors are not
			// caught here.
			List<secUser> items = new List<secUser>();
			foreach(var model in models)
			{
				items.Add(model.GetBusinessObject());
			}

			try
			{
				// The choice between UpdateAgile and Update is made once for the whole batch: any
				// named specific property sends every item through UpdateAgile. A null
				// contextRequest or CustomQuery throws inside the try and is reported through the
				// catch below.
				if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					// Items are updated one call at a time. If one throws, the earlier items have
					// already reached the BR and the remaining ones are skipped.
					foreach(var item in items)
					{
						secUsersBR.Instance.UpdateAgile(item, contextRequest);
					}
				}
				else
				{
					// Same one-by-one order for full updates, with the same partial-progress
					// behaviour when an item fails.
					foreach(var item in items)
					{
						secUsersBR.Instance.Update(item, contextRequest);
					}
				}
				// The success response mirrors the delete path: a status wrapper for REST callers,
				// the plain text "ok" for MVC callers.
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null);
				}
				return Content("ok");
			}
			catch (Exception ex)
			{
				// Error reporting follows the same REST/MVC split as delete: a generic message for
				// REST, the full exception text as JSON for MVC.
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An unexpected error occurred.");
				}
				return Json(ex.ToString());
			}
		}

		#region ExtraFunctionality

		/// <summary>	
		/// Validaciones: Método para agregar validaciones múltiples.
		/// </summary>
		private void Validations(secUserModel model)
		{
			bool canAddUserName = true;
			string msgErrorUserName = "";
			if (!canAddUserName)
				ModelState.AddModelError("UserName", msgErrorUserName);

			bool canAddMail = true;
			string msgErrorMail = "";
			if (!canAddMail)
				ModelState.AddModelError("Email", msgErrorMail);
		}

		/// <summary>		
		/// UserName Remote Validation.
		/// </summary>
		protected ActionResult UserNameAvailable(string UserName, string InitialUserName, string GuidUser)
		{
			bool canAddUserName = true;
			string msgErrorUserName = "";
			if (canAddUserName)
				return Json(canAddUserName);
			else
				return Json(msgErrorUserName);
		}

		/// <summary>		
		/// Email Remote Validation.
		/// </summary>
		protected ActionResult EmailAvailable(string Email, string InitialEmail, string GuidUser)
		{
			bool canAddMail = true;
			string msgErrorMail = "";
			if (canAddMail)
				return Json(canAddMail);
			else
				return Json(msgErrorMail);
		}

		/// <summary>		
		/// Permite la evaluación autorización personalizada antes de llamar cuaquier método del MVC o API. (Abstracto para heredar).
		/// </summary>	
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		/// <summary>
		/// Método autogenerado que puede ser modificado en la clase parcial para regresar un List<secUserModel> con todos los elementos devueltos desde GetBy método genérico de la clase BR (Invoca el GetBy de la BR con: string.Empty, para que obtenga todos los elementos).
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secUserModel> GetAll()
		{
			// Uses an empty filter and a fresh ContextRequest that only sets ordering. The result
			// is every user, sorted by UserName ascending, independent of the current request's
			// context. The AddedBy definition further down names GetAll as its GetMethodName,
			// displaying UserName and using GuidUser as the value.
			var items = secUsersBR.Instance.GetBy(string.Empty, new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "UserName", SortDirection = SortDirection.Ascending } });
			List<secUserModel> toModels = new List<secUserModel>();
			secUserModel model = null;
			// Each business object gets its own model instance. Reusing one instance would fill
			// the list with the same reference bound to the last item.
			foreach (secUser item in items)
			{
				model = new secUserModel();
				model.Bind(item);
				toModels.Add(model);
			}

			return toModels;
		}


		/// <summary>
		/// Regresa la lista de propiedades del modelo y UIModel con los atributos de Personalización, ForeigKey, data annotations, validaciones desde el cliente y del servidor, tipo, tamaño, flags de invisible, obligatorio, readonly y valor por omisión, establecidos. (Agregado: 210120)
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Forwards with decripted false and no id, passing the specificProperties filter
			// through untouched.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		#endregion

		/// <summary>
		/// Método para devolver los Properties con datos de tamaño, descripción, orden para la forma en la que se desplegaran en la UI, esto de acuerdo con el BO y con los CustomProperties de la tabla de secUsers, de igual forma se agregan por defecto las propiedades de navengación (FK).
		/// </summary>    
		[ApiExplorerSettings(IgnoreApi = true)]        
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// A null or empty specificProperties array means every definition is built. Any
			// non-empty array limits the build to exact, case-sensitive name matches. For example,
			// {"UserName","Email"} yields UserName, Email and the Id entry, which is always added.
			bool includeAll = true;
			if (specificProperties != null && specificProperties.Length > 0)
			{
				includeAll = false;
			}

			// customProperties is reassigned to a fresh list before each definition, so each
			// PropertyDefinition normally holds its own list of hints.
			List<CustomProperty> customProperties = new List<CustomProperty>();
			// Only the first call builds the list. The else branch at the end returns the cache
			// even when a later call asks for other properties or comes from another context type.
			if (_properties == null)
			{
				_properties = new List<PropertyDefinition>();
				// The route or query "id" is read here. Unless the caller says it is already
				// decrypted, dashes are turned back into slashes and the text goes through
				// Utils.GetPropertyKey with the GuidUser key name. In the decrypted case, a
				// supplied id Guid replaces it with its string form.
				string propertyKey = GetRouteDataOrQueryParam("id");

				if (propertyKey != null)
				{
					if(!decripted)
					{
						propertyKey = SOLLAVO.Core.Entities.Utils.GetPropertyKey(propertyKey.Replace("-", "/"), "GuidUser");
					}
					else
					{
						if (id != null)
							propertyKey = id.ToString();
					}
				}

                bool isUpdatedDate = false;

                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Company)
					isUpdatedDate = true;

						// UserName is the default property. Its RemoteValidationAction names this
						// controller's UserNameAvailable action, whose InitialUserName parameter
						// matches the hidden InitialUserName field defined further down.
						if (includeAll || specificProperties.Contains("UserName"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="RemoteValidationAction", Value = "UserNameAvailable"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
						CustomProperties = customProperties,
						PropertyName = "UserName",
						MaxLength = 50,
						IsRequired = true,
						IsDefaultProperty = true,
                        SortBy = "UserName",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// FirstName and LastName are required, capped at 300 characters, and also feed the
				// computed FullName field near the end of the list.
				if (includeAll || specificProperties.Contains("FirstName"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="UIEditVisibleOnly", Value = "true"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
						CustomProperties = customProperties,
						PropertyName = "FirstName",
						MaxLength = 300,
						IsRequired = true,
						IsDefaultProperty = false,
                        SortBy = "FirstName",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("LastName"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="UIEditVisibleOnly", Value = "true"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
						CustomProperties = customProperties,
						PropertyName = "LastName",
						MaxLength = 300,
						IsRequired = true,
						IsDefaultProperty = false,
                        SortBy = "LastName",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("Email"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="UITemplate", Value = "Email"});
                                customProperties.Add(new CustomProperty() {  Name ="RegularExpression", Value = "\\w+([-+.&#39;]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*"});
                                customProperties.Add(new CustomProperty() {  Name ="RemoteValidationAction", Value = "EmailAvailable"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
						CustomProperties = customProperties,
						PropertyName = "Email",
						MaxLength = 300,
						IsRequired = true,
						IsDefaultProperty = false,
                        SortBy = "Email",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// AutogeneratePassword and SendPassword are required Boolean flags with MaxLength
				// 0. Unlike most fields, they set no SortBy.
				if (includeAll || specificProperties.Contains("AutogeneratePassword"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="UIEditVisibleOnly", Value = "true"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
						CustomProperties = customProperties,
						PropertyName = "AutogeneratePassword",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
                        TypeName = "Boolean",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("SendPassword"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="UIEditVisibleOnly", Value = "true"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
						CustomProperties = customProperties,
						PropertyName = "SendPassword",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
                        TypeName = "Boolean",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// DisplayName is optional and capped at 100 characters. GetUserByEmail asks the BR
				// for it explicitly.
				if (includeAll || specificProperties.Contains("DisplayName"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
						CustomProperties = customProperties,
						PropertyName = "DisplayName",
						MaxLength = 100,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "DisplayName",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// UserId is hidden twice, through the IsHidden flag and through an IsHidden custom
				// property. The Create form also hides it explicitly after its unhide-everything
				// step.
				if (includeAll || specificProperties.Contains("UserId"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="IsHidden", Value = "true"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
						CustomProperties = customProperties,
						PropertyName = "UserId",
						MaxLength = 0,
						Nullable = true,
						IsHidden = true,
						IsDefaultProperty = false,
                        SortBy = "UserId",
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Password carries a DisableSearch custom property and allows up to 500
				// characters.
				if (includeAll || specificProperties.Contains("Password"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="DisableSearch", Value = "true"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 108,
						CustomProperties = customProperties,
						PropertyName = "Password",
						MaxLength = 500,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "Password",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Order 169 breaks the 100–155 run used by every other entry here, giving
				// UpdatedDate the highest Order value. IsUpdatedDate and the UpdatedDate system
				// property mark it as the audit timestamp. GetContextModel sorts by this field,
				// descending.
				if (includeAll || specificProperties.Contains("UpdatedDate"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 169,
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
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// The SystemProperty values on CreatedDate, UpdatedDate, CreatedBy, UpdatedBy and
				// Bytes are what the Create branch of GetContextModel uses to hide audit fields.
				if (includeAll || specificProperties.Contains("CreatedDate"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 110,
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
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("EmailVerified"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 111,
						CustomProperties = customProperties,
						PropertyName = "EmailVerified",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "EmailVerified",
                        TypeName = "Boolean",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// GuidUser is the record key: both the GuidKey system property and PropertyKeyName
				// in GetContextModel name it. Edit mode leaves it hidden, while Create and List
				// leave it visible.
				if (includeAll || specificProperties.Contains("GuidUser"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 112,
						CustomProperties = customProperties,
						PropertyName = "GuidUser",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
                        SystemProperty = SystemProperties.GuidKey,
                        IsDefaultProperty = false,
                        SortBy = "GuidUser",
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("UpdatedBy"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 113,
						CustomProperties = customProperties,
						PropertyName = "UpdatedBy",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "UpdatedBy",
                        SystemProperty = SystemProperties.UpdatedBy,
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("CreatedBy"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 114,
						CustomProperties = customProperties,
						PropertyName = "CreatedBy",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "CreatedBy",
                        SystemProperty = SystemProperties.CreatedBy,
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Because IsForeignKey is set, neither the Create nor the Edit unhide step touches
				// GuidFilePhoto, so it keeps its hidden state. GuidAddedBy below is handled the
				// same way.
				if (includeAll || specificProperties.Contains("GuidFilePhoto"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 115,
                        IsForeignKey = true,
						CustomProperties = customProperties,
						PropertyName = "GuidFilePhoto",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "GuidFilePhoto",
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("Bio"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 116,
						CustomProperties = customProperties,
						PropertyName = "Bio",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "Bio",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("IsInvited"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 117,
						CustomProperties = customProperties,
						PropertyName = "IsInvited",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "IsInvited",
                        TypeName = "Boolean",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// The property name is matched exactly as spelled, so a caller filtering with
				// specificProperties must pass EmailCodeVerirication in this form. The value is
				// capped at 32 characters.
				if (includeAll || specificProperties.Contains("EmailCodeVerirication"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 118,
						CustomProperties = customProperties,
						PropertyName = "EmailCodeVerirication",
						MaxLength = 32,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "EmailCodeVerirication",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("ENewsLetterSync"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 119,
						CustomProperties = customProperties,
						PropertyName = "ENewsLetterSync",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "ENewsLetterSync",
                        TypeName = "Boolean",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Lang and CountryCode are both limited to two characters.
				if (includeAll || specificProperties.Contains("Lang"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 120,
						CustomProperties = customProperties,
						PropertyName = "Lang",
						MaxLength = 2,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "Lang",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("CountryCode"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 121,
						CustomProperties = customProperties,
						PropertyName = "CountryCode",
						MaxLength = 2,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "CountryCode",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("IntegrationID"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 122,
						CustomProperties = customProperties,
						PropertyName = "IntegrationID",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "IntegrationID",
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("GuidAddedBy"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 123,
                        IsForeignKey = true,
						CustomProperties = customProperties,
						PropertyName = "GuidAddedBy",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "GuidAddedBy",
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Bytes is an Int32 carrying the Bytes system property, which puts it among the
				// fields the Create form hides.
				if (includeAll || specificProperties.Contains("Bytes"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 124,
						CustomProperties = customProperties,
						PropertyName = "Bytes",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.Bytes,
                        TypeName = "Int32",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Token and TimeZoneId are optional strings of up to 100 characters. OnShowing
				// makes both visible in every mode.
				if (includeAll || specificProperties.Contains("Token"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 125,
						CustomProperties = customProperties,
						PropertyName = "Token",
						MaxLength = 100,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "Token",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("TimeZoneId"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 126,
						CustomProperties = customProperties,
						PropertyName = "TimeZoneId",
						MaxLength = 100,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "TimeZoneId",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Related collections follow one pattern. Fk names the other end of the relation,
				// as UsersAdded and AddedBy do for each other further down.
				// FiltrablePropertyPathName gives collection.key for filtering, and
				// BusinessObjectSetName gives the target set. IsNavigationPropertyMany marks the
				// entry as a collection.
				if (includeAll || specificProperties.Contains("secBizPartners"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secBizPartners.GuidBizPartner"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secBizPartners"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 127,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secBizPartner",
						BusinessObjectSet = "secBizPartners",
						CustomProperties = customProperties,
						PropertyName = "secBizPartners",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secBizPartners.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secBizPartner",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secBizPartners",
						});
				}

				// This is the linked photo file. ExistFileField and IdentifierFileField name the
				// computed ExistFile and GuidSecFile fields defined further down, and the
				// File*Field settings name the data, size, type and id columns. Unlike the
				// collections, it carries lookup data: GetAll as the method, FileName as text,
				// GuidFile as value. It is single-valued, since IsNavigationPropertyMany is false.
				if (includeAll || specificProperties.Contains("secFile"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="UILookUp", Value = "true"});
                                customProperties.Add(new CustomProperty() {  Name ="IsImage", Value = "true"});
                                customProperties.Add(new CustomProperty() {  Name ="IsUniqueFile", Value = "true"});
                                customProperties.Add(new CustomProperty() {  Name ="ExistFileField", Value = "ExistFile"});
                                customProperties.Add(new CustomProperty() {  Name ="IdentifierFileField", Value = "GuidSecFile"});
                                customProperties.Add(new CustomProperty() {  Name ="FileTypeModelName", Value = "secFiles.secFileModel"});
                                customProperties.Add(new CustomProperty() {  Name ="FileControllerName", Value = "secFiles"});
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUsers"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secFile.GuidFile"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secFiles"});
                                customProperties.Add(new CustomProperty() {  Name ="FileEntitySetName", Value = "secFiles"});
                                customProperties.Add(new CustomProperty() {  Name ="FileEntityName", Value = "secFile"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 128,
						FileDataField = "FileData",
						FileSizeField = "FileSize",
						FileTypeField = "FileType",
						FileIdField = "FileIdField",
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secFile",
						BusinessObjectSet = "secFiles",
						PropertyNavigationKey = "GuidFile",
						PropertyNavigationText = "FileName",
						NavigationPropertyType = NavigationPropertyTypes.ManyToMany,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "FileName",
						GetMethodDisplayValue = "GuidFile",
						CustomProperties = customProperties,
						PropertyName = "secFile",
						MaxLength = 0,
						Nullable = true,
						IsImage = true,
						IsDefaultProperty = false,
                        SortBy = "secFile.FileName",
                        TypeName = "SOLLAVOCoreSecurityModel.secFile",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secFiles",
						});
				}

				// secMessages and secMessages1 both point at the secMessages set. Their Fk values,
				// secUser and secUser1, tell apart the two relations between a user and a message.
				if (includeAll || specificProperties.Contains("secMessages"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secMessages.GuidMessage"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secMessages"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 129,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secMessage",
						BusinessObjectSet = "secMessages",
						CustomProperties = customProperties,
						PropertyName = "secMessages",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secMessages.TitleMessage",
                        TypeName = "SOLLAVOCoreSecurityModel.secMessage",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMessages",
						});
				}

				if (includeAll || specificProperties.Contains("secMessages1"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser1"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secMessages1.GuidMessage"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secMessages"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 130,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secMessage",
						BusinessObjectSet = "secMessages",
						CustomProperties = customProperties,
						PropertyName = "secMessages1",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secMessages1.TitleMessage",
                        TypeName = "SOLLAVOCoreSecurityModel.secMessage",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMessages",
						});
				}

				// SortBy on a collection names a column of the related set; here it is
				// secMessageToUsers.Bytes.
				if (includeAll || specificProperties.Contains("secMessageToUsers"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secMessageToUsers.GuidMessageToUser"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secMessageToUsers"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 131,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secMessageToUser",
						BusinessObjectSet = "secMessageToUsers",
						CustomProperties = customProperties,
						PropertyName = "secMessageToUsers",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secMessageToUsers.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secMessageToUser",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMessageToUsers",
						});
				}

				// secMoneyMovements and the secMoneyMovements1 entry below are two relations to
				// the same set, told apart by Fk secUser versus secUser1.
				if (includeAll || specificProperties.Contains("secMoneyMovements"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secMoneyMovements.GuidMovement"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secMoneyMovements"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 132,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secMoneyMovement",
						BusinessObjectSet = "secMoneyMovements",
						CustomProperties = customProperties,
						PropertyName = "secMoneyMovements",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secMoneyMovements.Comments",
                        TypeName = "SOLLAVOCoreSecurityModel.secMoneyMovement",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMoneyMovements",
						});
				}

				// Note that TotalCredit, further down, reads only the secMoneyMovements collection
				// and splits its rows by whether secUser1 or secUser is this user.
				if (includeAll || specificProperties.Contains("secMoneyMovements1"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser1"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secMoneyMovements1.GuidMovement"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secMoneyMovements"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 133,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secMoneyMovement",
						BusinessObjectSet = "secMoneyMovements",
						CustomProperties = customProperties,
						PropertyName = "secMoneyMovements1",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secMoneyMovements1.Comments",
                        TypeName = "SOLLAVOCoreSecurityModel.secMoneyMovement",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMoneyMovements",
						});
				}

				if (includeAll || specificProperties.Contains("secUser_LoginProviders"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secUser_LoginProviders.GuidUserLoginProvider"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secUser_LoginProviders"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 134,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secUser_LoginProviders",
						BusinessObjectSet = "secUser_LoginProviders",
						CustomProperties = customProperties,
						PropertyName = "secUser_LoginProviders",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secUser_LoginProviders.UrlProfile",
                        TypeName = "SOLLAVOCoreSecurityModel.secUser_LoginProviders",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUser_LoginProviders",
						});
				}

				// Here the filter path uses GuidUser, and sorting falls on the related ValueString
				// column.
				if (includeAll || specificProperties.Contains("secUserConfigurations"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secUserConfigurations.GuidUser"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secUserConfigurations"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 135,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secUserConfiguration",
						BusinessObjectSet = "secUserConfigurations",
						CustomProperties = customProperties,
						PropertyName = "secUserConfigurations",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secUserConfigurations.ValueString",
                        TypeName = "SOLLAVOCoreSecurityModel.secUserConfiguration",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUserConfigurations",
						});
				}

				if (includeAll || specificProperties.Contains("secUserPayments"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secUserPayments.GuidUserPayment"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secUserPayments"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 136,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secUserPayment",
						BusinessObjectSet = "secUserPayments",
						CustomProperties = customProperties,
						PropertyName = "secUserPayments",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secUserPayments.Comments",
                        TypeName = "SOLLAVOCoreSecurityModel.secUserPayment",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUserPayments",
						});
				}

				if (includeAll || specificProperties.Contains("secUserCompanies"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secUserCompanies.GuidUserCompany"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secUserCompanies"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 137,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secUserCompany",
						BusinessObjectSet = "secUserCompanies",
						CustomProperties = customProperties,
						PropertyName = "secUserCompanies",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secUserCompanies.TotalItems",
                        TypeName = "SOLLAVOCoreSecurityModel.secUserCompany",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUserCompanies",
						});
				}

				if (includeAll || specificProperties.Contains("secCompanies"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secCompanies.GuidCompany"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secCompanies"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 138,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secCompany",
						BusinessObjectSet = "secCompanies",
						CustomProperties = customProperties,
						PropertyName = "secCompanies",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secCompanies.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompany",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompanies",
						});
				}

				if (includeAll || specificProperties.Contains("secWFActivityUsers"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secWFActivityUsers.GuidWFActivityUser"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secWFActivityUsers"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 139,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secWFActivityUser",
						BusinessObjectSet = "secWFActivityUsers",
						CustomProperties = customProperties,
						PropertyName = "secWFActivityUsers",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secWFActivityUsers.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUser",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFActivityUsers",
						});
				}

				if (includeAll || specificProperties.Contains("secWFActivityUserLogs"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secWFActivityUserLogs.GuidWFActivityUserLog"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secWFActivityUserLogs"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 140,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secWFActivityUserLog",
						BusinessObjectSet = "secWFActivityUserLogs",
						CustomProperties = customProperties,
						PropertyName = "secWFActivityUserLogs",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secWFActivityUserLogs.Comments",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUserLog",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFActivityUserLogs",
						});
				}

				// UsersAdded lists the users whose AddedBy points at this one, which makes it a
				// self-referencing collection in the same secUsers set.
				if (includeAll || specificProperties.Contains("UsersAdded"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "AddedBy"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "UsersAdded.GuidUser"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secUsers"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 141,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secUser",
						BusinessObjectSet = "secUsers",
						CustomProperties = customProperties,
						PropertyName = "UsersAdded",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "UsersAdded.UserName",
                        TypeName = "SOLLAVOCoreSecurityModel.secUser",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUsers",
						});
				}

				// AddedBy is the single-valued side of that self relation, typed ManyToOne. Its
				// lookup shows UserName and stores GuidUser, matching what GetAll in this class
				// returns and sorts by.
				if (includeAll || specificProperties.Contains("AddedBy"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "UsersAdded"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "AddedBy.GuidUser"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secUsers"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 142,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secUser",
						BusinessObjectSet = "secUsers",
						PropertyNavigationKey = "GuidUser",
						PropertyNavigationText = "UserName",
						NavigationPropertyType = NavigationPropertyTypes.ManyToOne,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "UserName",
						GetMethodDisplayValue = "GuidUser",
						CustomProperties = customProperties,
						PropertyName = "AddedBy",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "AddedBy.UserName",
                        TypeName = "SOLLAVOCoreSecurityModel.secUser",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secUsers",
						});
				}

				// This collection's Fk is secUserAccepted rather than secUser, so it follows a
				// different relation from the issue to the user.
				if (includeAll || specificProperties.Contains("secIssues"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUserAccepted"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secIssues.GuidIssue"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secIssues"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 143,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secIssue",
						BusinessObjectSet = "secIssues",
						CustomProperties = customProperties,
						PropertyName = "secIssues",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secIssues.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secIssue",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secIssues",
						});
				}

				if (includeAll || specificProperties.Contains("secModuleUsers"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secModuleUsers.GuidModuleUser"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secModuleUsers"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 144,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secModuleUser",
						BusinessObjectSet = "secModuleUsers",
						CustomProperties = customProperties,
						PropertyName = "secModuleUsers",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secModuleUsers.AppNotificationToken",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleUser",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleUsers",
						});
				}

				if (includeAll || specificProperties.Contains("secModuleUserCompanies"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secModuleUserCompanies.GuidModuleUserCompany"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secModuleUserCompanies"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 145,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secModuleUserCompany",
						BusinessObjectSet = "secModuleUserCompanies",
						CustomProperties = customProperties,
						PropertyName = "secModuleUserCompanies",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secModuleUserCompanies.NewNotifications",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleUserCompany",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleUserCompanies",
						});
				}

				if (includeAll || specificProperties.Contains("secChatGroupUsers"))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() {  Name ="Fk", Value = "secUser"});
					customProperties.Add(new CustomProperty() {  Name ="FiltrablePropertyPathName", Value = "secChatGroupUsers.GuidChatGroupUser"});
					customProperties.Add(new CustomProperty() {  Name ="BusinessObjectSetName", Value = "secChatGroupUsers"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 146,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secChatGroupUser",
						BusinessObjectSet = "secChatGroupUsers",
						CustomProperties = customProperties,
						PropertyName = "secChatGroupUsers",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "secChatGroupUsers.GuidChatGroupUser",
                        TypeName = "SOLLAVOCoreSecurityModel.secChatGroupUser",
						IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secChatGroupUsers",
						});
				}

				// The ComputedLinq text is a projection over p, the secUser row. It yields true
				// exactly when a secFile is linked.
				if (includeAll || specificProperties.Contains("ExistFile"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="ComputedLinq", Value = "p.secFile != null ? true : false"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 147,
						CustomProperties = customProperties,
						PropertyName = "ExistFile",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
                        SortBy = "ExistFile",
                        TypeName = "Boolean",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Yields Guid.Empty when no file is linked, so the required Guid always has a
				// value.
				if (includeAll || specificProperties.Contains("GuidSecFile"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="ComputedLinq", Value = "p.secFile != null ? p.secFile.GuidFile : Guid.Empty "});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 148,
						CustomProperties = customProperties,
						PropertyName = "GuidSecFile",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
                        SortBy = "GuidSecFile",
                        TypeName = "Guid",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("UrlImage"))
				{
					customProperties = new List<CustomProperty>();
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 149,
						CustomProperties = customProperties,
						PropertyName = "UrlImage",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				if (includeAll || specificProperties.Contains("NumRoles"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="ComputedLinq", Value = "true"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 150,
						CustomProperties = customProperties,
						PropertyName = "NumRoles",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "NumRoles",
                        TypeName = "Int32",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// The projection joins FirstName, a space and LastName; the quotes are stored as
				// HTML entities. "First" and "Last" give "First Last". The Edit branch of
				// GetContextModel hides this field.
				if (includeAll || specificProperties.Contains("FullName"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="UIDisplayVisibleOnly", Value = "true"});
                                customProperties.Add(new CustomProperty() {  Name ="ComputedLinq", Value = "p.FirstName + &quot; &quot; + p.LastName"});
					_properties.Add(new PropertyDefinition()
                    {
                        Order = 151,
						CustomProperties = customProperties,
						PropertyName = "FullName",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = false,
                        SortBy = "FullName",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Mirrors Email as loaded and stays hidden. Its name matches the InitialEmail
				// parameter of EmailAvailable, so the stored value can travel alongside an edited
				// Email.
				if (includeAll || specificProperties.Contains("InitialEmail"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="IsHidden", Value = "true"});
                                customProperties.Add(new CustomProperty() {  Name ="ComputedLinq", Value = "p.Email"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 152,
						CustomProperties = customProperties,
						PropertyName = "InitialEmail",
						MaxLength = 255,
						Nullable = true,
						IsHidden = true,
						IsDefaultProperty = false,
                        SortBy = "InitialEmail",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Mirrors UserName as loaded, in the same way InitialEmail mirrors Email.
				if (includeAll || specificProperties.Contains("InitialUserName"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="IsHidden", Value = "true"});
                                customProperties.Add(new CustomProperty() {  Name ="ComputedLinq", Value = "p.UserName"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 153,
						CustomProperties = customProperties,
						PropertyName = "InitialUserName",
						MaxLength = 255,
						Nullable = true,
						IsHidden = true,
						IsDefaultProperty = false,
                        SortBy = "InitialUserName",
                        TypeName = "String",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Sums Amount over movements where secUser1 is this user, then subtracts the sum
				// where secUser is this user; each null sum is replaced by 0.00m, and the lambda
				// arrows are stored as HTML entities. With 100 and 30 on the secUser1 side and 20
				// on the secUser side, the result is 130 − 20 = 110. A user with no movements gets
				// 0.
				if (includeAll || specificProperties.Contains("TotalCredit"))
				{
					customProperties = new List<CustomProperty>();
                                customProperties.Add(new CustomProperty() {  Name ="ComputedLinq", Value = "(p.secMoneyMovements.Where(x=&gt;x.secUser1.GuidUser == p.GuidUser).Sum(s=&gt;s.Amount) != null ? p.secMoneyMovements.Where(x=&gt;x.secUser1.GuidUser  == p.GuidUser ).Sum(s=&gt;s.Amount) : 0.00m) - (p.secMoneyMovements.Where(x=&gt;x.secUser.GuidUser == p.GuidUser).Sum(s=&gt;s.Amount) != null ?p.secMoneyMovements.Where(x=&gt;x.secUser.GuidUser == p.GuidUser ).Sum(s=&gt;s.Amount) : 0.00m)"});
					_properties.Add(new PropertyDefinition()
					{
                        Order = 154,
						CustomProperties = customProperties,
						PropertyName = "TotalCredit",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
                        SortBy = "TotalCredit",
                        TypeName = "Decimal",
						IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
						});
				}

				// Id is added unconditionally, even when specificProperties filters the rest, and
				// GetData is set on it. It reuses whatever list customProperties last held instead
				// of a new one, so it shares that list object with the previous definition built.
				_properties.Add(new PropertyDefinition()
				{
					IsHidden = true,
					GetData = true,
                    Order = 155,
					CustomProperties = customProperties,
					PropertyName = "Id",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
                    SortBy = "Id",
                    TypeName = "Guid",
					IsNavigationProperty = false,
                    IsNavigationPropertyMany = false,
                    PathName = "SOLLAVOQuaraTra/",
					PropertyDisplayName = "Id"
				});

				return _properties;
			}
			else
			{
				// The cache path ignores every argument of this call.
				return _properties;
			}
		}

		/// <summary>
		/// Muestra los controles dependiendo de Seguridad, Personalización y del UIModel.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secUserModel> uiModel)
		{
			// The model is wrapped in event args so that the layout hook and OnShowing can edit it
			// or replace it.
			MyEventArgs<UIModel<secUserModel>> e = new MyEventArgs<UIModel<secUserModel>>()
			{
				UIModel = uiModel
			};

			OnVirtualLayoutSettings(this, e);
			// OnShowing runs after the layout hook, so its four forced-visible fields win over any
			// layout setting.
			OnShowing(this, e);

			// With AllFields requested, every property is unhidden after the hooks, including Id
			// and the hidden keys.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

			if (e != null)
			{
				// Writes back through ref so the caller sees the model even if a hook swapped it.
				uiModel = e.UIModel;
			}
		}

        /// <summary>
        /// GetByForShow: Ejecuta la obtención de datos desde la base de datos, ya sea para un listado en forma de lista, combo o auto-complete (Esta sección es abstracta por que puede heredar de lo contrario siempre devolverá los campos que el método Showing le devuelva, lo cual puede ser diferente a lo que usted desee).
        /// <summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secUserModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// A "q" query parameter is appended to the filter text, and the combined filter is
			// URL-decoded once before it goes to the BR.
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();

			// With no context at all, a new ContextRequest carrying only the current context is
			// built. GetByJson instead falls back to GetContextRequest().
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}

			// For example, a filter "Name%3D" with q "x" becomes "Name%3Dx" and reaches the BR as
			// "Name=x".
			List<secUser> items = secUsersBR.Instance.GetBy(System.Web.HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			secUserModel toModel = null;
			List<secUserModel> toModels = new List<secUserModel>();
			foreach (secUser item in items)
			{
				toModel = new secUserModel();
				toModel.Bind(item);
				toModels.Add(toModel);
			}

            // The context model is built in List mode with a null model, after the items are
            // loaded. Showing then applies the hooks to this model.
            UIModel<secUserModel> uiModel =  GetContextModel(UIModelContextTypes.List, null);
			uiModel.Items = toModels;
			Showing(ref uiModel);
			return uiModel;
		}

        /// <summary>
        /// GetBy: Ejecuta la obtención de datos desde la base de datos, ya sea para un listado en forma de lista, combo o auto-complete (Esta sección es abstracta por que puede heredar de lo contrario siempre devolverá los campos que el método Showing le devuelva, lo cual puede ser diferente a lo que usted desee).
        /// <summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secUserModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Goes through the full UI-model path, including Showing, and keeps only the bound
			// items.
			UIModel<secUserModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}

        /// <summary>
        /// GetByKey: Ejecuta la obtención de datos desde la base de datos por su llave primaria de registro.
        /// <summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// Overload without includes, forwarding to the four-argument version.
			return GetByKey(id, null, contextRequest, dec);
		}

        /// <summary>
        /// GetByKey: Ejecuta la obtención de datos desde la base de datos por su llave primaria de registro.
        /// <summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserModel GetByKey(string id, string includes, bool dec)
		{
			// Overload without a context. A null context is replaced by GetContextRequest() in the
			// full version.
			return GetByKey(id, includes, null, dec);
		}

        /// <summary>
        /// GetByKey: Ejecuta la obtención de datos desde la base de datos por su llave primaria de registro.
        /// <summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secUserModel model = null;
			ControllerEventArgs<secUserModel> e = null;
			// id must be non-null, because Replace is called on it immediately. Dashes are turned
			// back into slashes before the key is decoded, as in GetProperties.
			string propertyKey = id.Replace("-", "/");

			bool cancel = false;
			secUserModel item = null;
			if (e != null)
			{
				cancel = e.Cancel;
				item = e.Item;
			}

			if (!cancel && item == null)
			{
				Guid guidEntity = Guid.Empty;

				// With dec true, id must be Guid text that the Guid constructor accepts. Otherwise
				// GetPropertyKey turns the slash form back into Guid text. In both cases,
				// malformed input throws from new Guid instead of returning null.
				if (dec)
                {
					guidEntity = new Guid(id);
                }
				else
                {
					guidEntity = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(propertyKey, null));
                }

				model = new secUserModel();
				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}

				// includes is passed to the BR as is. When no user matches, the method returns
				// null before IsNew is touched.
				secUser item2 = secUsersBR.Instance.GetByKey(guidEntity, GetUseMode(), contextRequest, includes);
				if (item2 != null)
					model.Bind(item2);
				else
					return null;
			}
			else
			{
				model = item;
			}

			// A model loaded here is always marked as existing, not new.
			model.IsNew = false;

			return model;
		}

        /// <summary>
        /// Obtiene el UIModel dependiendo del contexto de la forma, sea para List, Create, Edit, EditForm (Puede ser cuadriculas en línea dentro de otras formas), AutoComplete.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secUserModel> GetContextModel(UIModelContextTypes formMode, secUserModel model)
        {
			return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Obtiene el UIModel dependiendo del contexto de la forma, sea para List, Create, Edit, EditForm (Puede ser cuadriculas en línea dentro de otras formas), AutoComplete.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secUserModel> GetContextModel(UIModelContextTypes formMode, secUserModel model, bool decript, Guid? id)
		{
			// Fixed module, entity and controller names identify this UI model to the base class
			// and the views. HeaderPartialView resolves to "HeadersecUser".
			UIModel<secUserModel> uiModel = new UIModel<secUserModel>(true, "secUsers");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secUser";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secUser";
			uiModel.EntitySetName = "secUsers";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secUsers";
			uiModel.HeaderPartialView = "Header" + uiModel.Id;
			uiModel.PropertyKeyName = "GuidUser";
			// No specificProperties are passed, so a first build from here includes every
			// definition. The Edit branch relies on that. If the cache was built earlier from a
			// subset, Find returns null there and the IsHidden assignment throws.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			// The default sort is newest change first, by UpdatedDate.
			uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;
			switch (formMode)
			{
				case UIModelContextTypes.Create:
                    // Order matters: everything except Id and foreign keys is unhidden first, then
                    // every system property except the key is hidden again. Swapping the two lines
                    // would show the audit fields. GuidUser, being the key, ends up visible on
                    // Create.
                    uiModel.CustomProperties.Add(new CustomProperty() { Name = "Auditable", Value = "true" });
					uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.GuidKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					uiModel.SetHide("UserId");
					uiModel.SetHide("InitialEmail");
					uiModel.SetHide("InitialUserName");
					break;
				case UIModelContextTypes.Edit:
					// Edit unhides everything except the key, foreign keys and Id. It then hides
					// the computed and mirror fields one by one, each of which must exist in the
					// list.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.GuidKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Find(p => p.PropertyName == "ExistFile").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "GuidSecFile").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "NumRoles").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "FullName").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "InitialEmail").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "InitialUserName").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "TotalCredit").IsHidden = true;
					if (model != null)
					{
					}
					break;
				case UIModelContextTypes.AutoComplete:
					break;
				case UIModelContextTypes.Company:
					break;
				case UIModelContextTypes.List:
					// List mode only unhides these three fields and leaves the rest as the
					// definitions set them. Each lookup is null-checked, so a subset cache is
					// tolerated here.
					if (uiModel.Properties.Find(p => p.PropertyName == "UserName") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UserName").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidUser") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidUser").IsHidden = false;
					}
					break;
				case UIModelContextTypes.NoContext:
					break;
				default:
					break;
			}

			// Called last, so it sees the visibility that the mode-specific branch already
			// applied.
			SetDefaultProperties(uiModel);

			return uiModel;
		}

		/// <summary>
		/// With the area and controller route, this action answers POST requests at
		/// SOLLAVOCoreSecurity/secUsers/GetUserByEmail, behind MyAPIAuthorizeFilter.
		/// </summary>
		[HttpPost]
		[Route("[action]")]
		[MyAPIAuthorizeFilter()]
		public ActionResult GetUserByEmail([FromBody] ApiWrapper<secUserModel> data)
		{
			// The email is read from the wrapper's parameters. A missing value makes the ToLower
			// call below throw.
			string email = data.GetParam<string>("email");

			// The request's SpecificProperties list gets four names, so the BR is asked for only
			// these fields. The additions go onto the controller's own ContextRequest.
			ContextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secUser.PropertyNames.FirstName);
			ContextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secUser.PropertyNames.LastName);
			ContextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secUser.PropertyNames.Email);
			ContextRequest.CustomQuery.SpecificProperties.Add(SOLLAVO.Core.Security.BusinessObjects.secUser.PropertyNames.DisplayName);

			string safeEmail = email.ToLower().Replace("\\", string.Empty).Replace("\"", string.Empty);
			secUser item = secUsersBR.Instance.GetBy($"Email != null AND Email.ToLower() == \"{safeEmail}\"", ContextRequest).FirstOrDefault();
			secUserModel model = null;
			if (item != null)
			{
				model = new secUserModel(item);
			}

			// The status is always "success"; an unknown email shows up only as null data.
			return ResolveApiResponse("success", null, null, model);
		}
	}
}
