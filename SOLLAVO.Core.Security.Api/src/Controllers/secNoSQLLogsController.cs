/*
 * Exposes create, bulk create, update, delete, count and query operations for secNoSQLLog records.
 * Each write converts incoming secNoSQLLogModel items to secNoSQLLog business objects with
 * GetBusinessObject, then hands them to the singleton secNoSQLLogsBR.Instance. Results are wrapped
 * with ResolveApiResponse, and non-REST callers get plain content or JSON instead. Reads go
 * through GetByForShow, which binds each business object into a model, puts the models in a
 * UIModel built by GetContextModel, and passes that UIModel through Showing for layout events.
 * GetContextModel gets its field definitions from GetProperties, which builds them once and keeps
 * them in _properties for the rest of the controller instance's life.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secNoSQLLogs;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{ 
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")] 
	[ApiController]
	public class secNoSQLLogsController : ControllerBase<secNoSQLLogModel>
	{
		#region Variables
		/// <summary>
		/// The _properties list below holds the cached result of GetProperties; once it is set,
		/// later calls return it unchanged whatever uiModel, id or specificProperties they pass.
		/// </summary>
		ControllerEventArgs<secNoSQLLogModel> e = null;
		// propiedades del Modelo
		List<PropertyDefinition> _properties = null;
		#endregion

		#region Events
		
		/// <summary>
		/// These hook overrides have empty bodies, so this entity adds nothing of its own when
		/// filtering, export actions, downloading, showing or UI settings are raised.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secNoSQLLogModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secNoSQLLogModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secNoSQLLogModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secNoSQLLogModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secNoSQLLogModel>> e)
		{
		}
		

		/// <summary>
		/// The authorization decision already computed in e.ValidResult is passed back as is, so
		/// this controller neither grants nor denies anything extra.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(Core.Api.AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}
		#endregion
		
		#region Create 
		/// <summary>
		/// Creates one record through the business layer, then shapes the response from
		/// data.ReturnType: null returns no payload, "key" returns only the new model's Id, and any
		/// other non-null value returns the full model bound from the business object that Create
		/// returned.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secNoSQLLogModel> data,  Core.My.ContextRequest contextRequest)
		{
			// Creamos un objeto BusinessObject y asignamos el model
			secNoSQLLog businessObject = secNoSQLLogsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			if (data.ReturnType != null)
			{
				// The model is built from the object returned by Create, not from data.Item, so
				// values set during creation, such as the key, appear in the response.
				secNoSQLLogModel m = new secNoSQLLogModel(businessObject);
				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, m.Id);
				}
				else
					return ResolveApiResponse("success", null, null, m);
			}

			return ResolveApiResponse("success", null, null, null);
		}

		/// <summary>
		/// Every item is converted first and the whole list goes to a single CreateBulk call;
		/// unlike ApiCreateGen, ReturnType is ignored and the response never carries a payload.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secNoSQLLogModel> data, Core.My.ContextRequest contextRequest)
		{
		var listBusinessObdata = new List<secNoSQLLog>();
			foreach (secNoSQLLogModel m in data.Items)
			{			
				listBusinessObdata.Add(m.GetBusinessObject());	
			}
			
			secNoSQLLogsBR.Instance.CreateBulk(listBusinessObdata, contextRequest);
			return ResolveApiResponse("success", null, null, null);
		}
		#endregion
		#region Read y GetBy
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, object[] extraParams)
		{
			// Delegates to GetByJson, which may replace contextRequest before the query runs.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, object[] extraParams)
		{
			// If any one of contextRequest, its Company or its User is missing, the whole request
			// context is replaced by GetContextRequest, not just the missing part.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = GetContextRequest();
			}

			// Both branches run the same query; only the REST branch catches exceptions and turns
			// them into a JSON object with result "error", while non-REST callers see the
			// exception propagate.
			if (!IsRESTRequest)
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			else
			{
				// only if response is WEB  the return a Json
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{		            
					return Json(new { result = "error", typemessage = "exception", message = "An error occurred while processing the request." });
				}
			}

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter,  Core.My.ContextRequest contextRequest)
		{
			// Only the filter narrows the count; no paging or ordering is applied.
			var count = secNoSQLLogsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id,  Core.My.ContextRequest contextRequest)
		{
			// Passing true means id is parsed directly as a Guid. A key that matches no record
			// still gives a "success" response, with a null payload.
			var logModel = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, logModel);
		}

		#endregion
		#region Delete
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secNoSQLLogModel> models, Core.My.ContextRequest contextRequest)
		{
			// Models are converted before the try block, so a failure inside GetBusinessObject is
			// not caught by the handler below.
			var businessObjects = new List<secNoSQLLog>();
			foreach (secNoSQLLogModel m in models)
			{
				businessObjects.Add(m.GetBusinessObject());
			}
			try
			{										
				// The whole list goes to one Delete call; REST callers get a wrapped response,
				// others plain "ok" or a generic error message as JSON.
				secNoSQLLogsBR.Instance.Delete(businessObjects, contextRequest);
				if (IsRESTRequest) return ResolveApiResponse("success", null, null, null);
				return Content("ok");
			}
			catch (Exception)
			{
				if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				return Json("An error occurred while processing the request.");
			}
		
		}
		#endregion
		#region Update

		/// <summary>
		/// Updates each record in turn; the request then gets "success"/"ok", or the same error
		/// shapes that delete uses.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secNoSQLLogModel> models,  ContextRequest contextRequest)
		{
			var businessObjects = new List<secNoSQLLog>();
			foreach (secNoSQLLogModel m in models)
			{
				businessObjects.Add(m.GetBusinessObject());
			}

			try
			{
				// A non-empty SpecificProperties list on the request's CustomQuery switches every
				// item to UpdateAgile, otherwise full Update is used. CustomQuery must be non-null
				// here, or the check itself throws inside the try and produces the error response.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (secNoSQLLog b in businessObjects)
					{
						secNoSQLLogsBR.Instance.UpdateAgile(b, contextRequest);	
					}
				}
				else
				{
					// Items are sent one at a time, so if one fails, the items before it have
					// already been passed to Update and are not rolled back here.
					foreach (secNoSQLLog businessObject in businessObjects)
					{												
						secNoSQLLogsBR.Instance.Update(businessObject, contextRequest);
					}
				}
				
				if (IsRESTRequest) return ResolveApiResponse("success", null, null, null);
				return Content("ok");
			}
			catch (Exception)
			{
				if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				return Json("An error occurred while processing the request.");
			}
		}
		#endregion
		#region Auxiliars

		private void Validations(secNoSQLLogModel model)
		{
		
		}
		#endregion

		#region Metodos Adicionales

		/// <summary>
		/// Returns its argument unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
		return context;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public List <secNoSQLLogModel> GetAll() 
		{ 
			// Fetches every record with an empty filter and no paging, ordered by Message
			// ascending, through a fresh ContextRequest rather than the caller's.
			var businessObjects = secNoSQLLogsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Message", SortDirection = SortDirection.Ascending } });
			List <secNoSQLLogModel> results = new List <secNoSQLLogModel>();
			secNoSQLLogModel model = null;
			foreach (secNoSQLLog item in businessObjects)
			{
				model = new secNoSQLLogModel();
				model.Bind(item);
				results.Add(model);
			}
			return results; 
		}

		#endregion

		#region PropertyDefinition, Layout & Showing

		
		
		/// <summary>
		/// Shortcut overload: it treats the key as not decrypted and passes no explicit id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Builds up to seven definitions, ordered 100 to 106, for the key, the two foreign keys,
		/// Success, Message and the two ManyToOne navigations. With no specificProperties all seven
		/// are built; with ["Message"] only the Message definition, Order 104, is built. Because of
		/// the cache, the first call's selection wins for the rest of the instance's life.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		// Viene de los campos del Formulario, 
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			bool addAll = true;
			if (specificProperties != null && specificProperties.Length > 0) addAll = false;
			var customProperties = new List<CustomProperty>();
			// si no se establecen, cargar todos los properties

			if(_properties == null)
			{
			var properties = new List<PropertyDefinition>();

			// The record key comes from the route or query "id". An encoded value has its dashes
			// turned into slashes and is passed to GetPropertyKey for "GuidNoSQLLog"; when already
			// decrypted, a supplied id replaces it.
			string guidNoSQLLog = GetRouteDataOrQueryParam("id");
			if (guidNoSQLLog != null)
			{
				if (!decripted)
				{
					guidNoSQLLog = Entities.Utils.GetPropertyKey(guidNoSQLLog.Replace("-", "/"), "GuidNoSQLLog");
				}
				else
				{
					if (id != null)
						guidNoSQLLog = id.ToString();
				}
			}

			// PropertyDefinition del Model
			// Se crean las instancias de PropertyDefinition para cada propiedad y se le incorporan CustomProperties
			// 'Id' de AutoincrementalDataBaseValue fue cambiado por GuidNoSQLLog 
			if (addAll || specificProperties.Contains("GuidNoSQLLog"))
			{
				// Primary key definition: required, hidden by default and tagged as
				// SystemProperties.Id, which the Insert and Edit branches of GetContextModel rely
				// on.
				customProperties = new List<CustomProperty>();
				properties.Add(new PropertyDefinition()
				{	
					Order = 100, 				
					CustomProperties = customProperties,
					PropertyName = "GuidNoSQLLog",
					MaxLength = 0,
					IsRequired = true,
					IsHidden = true,
					SystemProperty = SystemProperties.Id,
					IsDefaultProperty = false,
					SortBy = "GuidNoSQLLog",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,				
					PathName = "SOLLAVOCoreSecurity/"			
				});
			}
			
			// 'GuidBusinessObject' for ManyToOne Id 
			if (addAll || specificProperties.Contains("GuidBusinessObject"))
			{
				// Raw foreign key to the related secBusinessObject; IsForeignKey keeps it out of
				// the unhide passes in Insert and Edit.
				customProperties = new List<CustomProperty>();
				properties.Add(new PropertyDefinition()
				{	
					Order = 101,
					IsForeignKey = true,												
					CustomProperties = customProperties,
					PropertyName = "GuidBusinessObject",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
					SortBy = "GuidBusinessObject",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,				
					PathName = "SOLLAVOCoreSecurity/" //ej  Products/Clients/Orders -> relationship
				});			
			}

			// 'GuidNoSQLMovement' for ManyToOne Id 
			if (addAll || specificProperties.Contains("GuidNoSQLMovement"))
			{
				// Raw foreign key to the related secNoSQLMovement, treated like
				// GuidBusinessObject.
				customProperties = new List<CustomProperty>();
				properties.Add(new PropertyDefinition()
				{	
					Order = 102,
					IsForeignKey = true,												
					CustomProperties = customProperties,
					PropertyName = "GuidNoSQLMovement",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
					SortBy = "GuidNoSQLMovement",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,				
					PathName = "SOLLAVOCoreSecurity/" //ej  Products/Clients/Orders -> relationship
				});			
			}

            // Nullable Boolean outcome flag of the log entry.
            if (addAll || specificProperties.Contains("Success"))
            {
                customProperties = new List<CustomProperty>();
                properties.Add(new PropertyDefinition()
                {
                    Order = 103,
                    CustomProperties = customProperties,
                    PropertyName = "Success",
                    MaxLength = 0,
                    Nullable = true,
                    IsDefaultProperty = false,
                    SortBy = "Success",
                    TypeName = "Boolean",
                    IsNavigationProperty = false,
                    IsNavigationPropertyMany = false,
                    PathName = "SOLLAVOCoreSecurity/"
                });
            }


            // Message is the only definition marked IsDefaultProperty, and it is also the sort key
            // GetAll uses.
            if (addAll || specificProperties.Contains("Message"))
            {
                customProperties = new List<CustomProperty>();
                properties.Add(new PropertyDefinition()
                {
                    Order = 104,
                    CustomProperties = customProperties,
                    PropertyName = "Message",
                    MaxLength = 0,
                    Nullable = true,
                    IsDefaultProperty = true,
                    SortBy = "Message",
                    TypeName = "String",
                    IsNavigationProperty = false,
                    IsNavigationPropertyMany = false,
                    PathName = "SOLLAVOCoreSecurity/"
                });
            }


            // ManyToOne navigation to secBusinessObject. Choices are loaded with GetAll and shown
            // by Name with GuidBusinessObject as the value, and sorting uses
            // secBusinessObject.Name. The custom properties carry the Fk set name, the filter path
            // and the related set name.
            if (addAll || specificProperties.Contains("secBusinessObject"))
        {
			customProperties = new List<CustomProperty>();
			customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secNoSQLLogs"});
			customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject"});
			customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBusinessObjects"});
			properties.Add(new PropertyDefinition()
			{
				Order = 105, 						
				ModuleKey = "SOLLAVOCoreSecurity", 
				BusinessObjectKey = "secBusinessObject",
				BusinessObjectSet = "secBusinessObjects",
				PropertyNavigationKey = "GuidBusinessObject",
				PropertyNavigationText = "Name",
				NavigationPropertyType = NavigationPropertyTypes.ManyToOne,
				GetMethodName = "GetAll",
				GetMethodParameters = "",
				GetMethodDisplayText = "Name",
				GetMethodDisplayValue = "GuidBusinessObject",
				CustomProperties = customProperties,
				PropertyName = "secBusinessObject",
				MaxLength = 0,
				Nullable = true,
				IsDefaultProperty = false,
				SortBy = "secBusinessObject.Name",
				TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
				IsNavigationProperty = true,
				IsNavigationPropertyMany = false,				
				PathName = "SOLLAVOCoreSecurity/secBusinessObjects" //ej  Products/Clients/Orders -> relationship
			});			
		}

		// ManyToOne navigation to secNoSQLMovement, built the same way but showing ItemsForBulk
		// and using GuidNoSQLMovement as its key and filter path.
		if (addAll || specificProperties.Contains("secNoSQLMovement"))
        {
			customProperties = new List<CustomProperty>();
			customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secNoSQLLogs"});
			customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secNoSQLMovement.GuidNoSQLMovement"});
			customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secNoSQLMovements"});
			properties.Add(new PropertyDefinition()
			{
				Order = 106, 						
				ModuleKey = "SOLLAVOCoreSecurity", 
				BusinessObjectKey = "secNoSQLMovement",
				BusinessObjectSet = "secNoSQLMovements",
				PropertyNavigationKey = "GuidNoSQLMovement",
				PropertyNavigationText = "ItemsForBulk",
				NavigationPropertyType = NavigationPropertyTypes.ManyToOne,
				GetMethodName = "GetAll",
				GetMethodParameters = "",
				GetMethodDisplayText = "ItemsForBulk",
				GetMethodDisplayValue = "GuidNoSQLMovement",
				CustomProperties = customProperties,
				PropertyName = "secNoSQLMovement",
				MaxLength = 0,
				Nullable = true,
				IsDefaultProperty = false,
				SortBy = "secNoSQLMovement.ItemsForBulk",
				TypeName = "SOLLAVOCoreSecurityModel.secNoSQLMovement",
				IsNavigationProperty = true,
				IsNavigationPropertyMany = false,				
				PathName = "SOLLAVOCoreSecurity/secNoSQLMovements" //ej  Products/Clients/Orders -> relationship
			});			
		}
		// The new list is stored only on the first call; every later call skips all of the
		// building above and returns the stored list.
		_properties = properties; return _properties; } else { return _properties; } // Populate the property control only once
		}
		

			
		// Se establece el Layout del Formulario (properties y Botones)
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secNoSQLLogModel> uiModel)
		{
			// Evento
			MyEventArgs<UIModel<secNoSQLLogModel>> e = new MyEventArgs<UIModel<secNoSQLLogModel>> { UIModel = uiModel };
			// The layout hook runs first so handlers can change or replace e.UIModel. The
			// AllFields flag then unhides every property, overriding any hiding done earlier, and
			// the final UIModel is written back through the ref parameter.
			OnVirtualLayoutSettings(this, e);
			
			// si se requieren todos los Fields, se setea IsHidden en false
			if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}			

			if (e != null)
			{
				uiModel = e.UIModel;
			}		
		}
		#endregion

		#region Consultas
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secNoSQLLogModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir,  Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();
			
			
			// A missing context is replaced by a new ContextRequest carrying only the current
			// context, unlike GetByJson, which uses GetContextRequest.
			if(contextRequest == null)
			{
				contextRequest = new ContextRequest(); contextRequest.CurrentContext = My.Context.CurrentContext;
			}
			// Paging, ordering, use mode and extraParams all go straight to the business layer;
			// binding below keeps the order it returns.
			var businessObjects = secNoSQLLogsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			
			// Se crea la coleccion de Frontmodel 
			secNoSQLLogModel m = null;
			List<secNoSQLLogModel> ms = new List<secNoSQLLogModel>();
			foreach (secNoSQLLog bo in businessObjects)
			{
				m = new secNoSQLLogModel();
				m.Bind(bo);
				ms.Add(m);
			}

			// The Collection context unhides Message and GuidNoSQLLog before the models are
			// attached.
			UIModel<secNoSQLLogModel> uiModel = GetContextModel(UIModelContextTypes.Collection, null);
			uiModel.Items = ms;

			Showing(ref uiModel);
			return uiModel;
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secNoSQLLogModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir,  Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// Runs the full GetByForShow pipeline, including the layout hooks, but keeps only the
			// bound models.
			var result = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return result.Items;
		}		
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secNoSQLLogModel GetByKey(string id,  Core.My.ContextRequest contextRequest, bool dec)
		{
			return GetByKey(id, null, contextRequest, dec);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secNoSQLLogModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		/// <summary>
		/// Resolves a model by key. When dec is true, id must already be a Guid string; otherwise
		/// its dashes become slashes and GetPropertyKey decodes it before parsing. An id that is
		/// not a valid Guid makes the Guid constructor throw a FormatException, and a key with no
		/// matching record returns null.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secNoSQLLogModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secNoSQLLogModel m = null;		
			var codigoReplace = id.Replace("-", "/");

			Guid guidNoSQLLog = Guid.Empty;
			if (dec)
				guidNoSQLLog = new Guid(id);
			else
				guidNoSQLLog = new Guid(Entities.Utils.GetPropertyKey(codigoReplace, null));

			m = new secNoSQLLogModel();
			if (contextRequest == null)
				contextRequest = GetContextRequest();

			var businessObject = secNoSQLLogsBR.Instance.GetByKey(guidNoSQLLog, GetUseMode(), contextRequest, includes);
			if (businessObject != null)
				m.Bind(businessObject);
			else
				return null;

			// A model that was found is marked as existing, so later saves treat it as an edit
			// rather than an insert.
			m.IsNew = false;
			return m;
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secNoSQLLogModel> GetContextModel(UIModelContextTypes formMode, secNoSQLLogModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		// formMode es Collection, QueryForm, Insert, or Edit 
		private UIModel<secNoSQLLogModel> GetContextModel(UIModelContextTypes formMode, secNoSQLLogModel model, bool decript, Guid? id)
		{
			// Fills in the fixed identifiers for this entity, then attaches the field definitions
			// from GetProperties, so the cache rules apply here too.
			UIModel<secNoSQLLogModel> uiModel = new UIModel<secNoSQLLogModel>(true, "secNoSQLLogs");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp();

			uiModel.ContextType = formMode;
			uiModel.Id = "secNoSQLLog";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secNoSQLLog";
			uiModel.EntitySetName = "secNoSQLLogs";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secNoSQLLogs";			
			uiModel.PropertyKeyName = "GuidNoSQLLog";			
			uiModel.Properties = GetProperties(uiModel, decript, id); // Campos del Formulario y sus Propiedades asociadas

			switch (formMode)
			{
				case UIModelContextTypes.Insert:
				// Insert unhides everything except a property named "Id" and the foreign keys,
				// then hides system properties other than Id. The key GuidNoSQLLog is therefore
				// shown, while GuidBusinessObject and GuidNoSQLMovement keep their existing
				// IsHidden value.
				uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);	

				uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
				break;
			case UIModelContextTypes.Edit:				
				// Edit unhides the same set of properties except any tagged SystemProperties.Id,
				// so GuidNoSQLLog stays hidden. These changes, like those in Insert, are made on
				// the cached definitions, so they carry over to later calls on this instance.
				uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
				
				if (model != null)
				{
				}		
				break;
			case UIModelContextTypes.FormView:
				break;
			case UIModelContextTypes.QueryForm:
				break;			
			case UIModelContextTypes.Collection:
				// Each property is looked up before it is changed, because a cache built from a
				// narrow specificProperties list may not contain it.
				if (uiModel.Properties.Find(p => p.PropertyName == "Message") != null)
				{
					uiModel.Properties.Find(p => p.PropertyName == "Message").IsHidden = false;
				}
				if (uiModel.Properties.Find(p => p.PropertyName == "GuidNoSQLLog") != null)
				{
					uiModel.Properties.Find(p => p.PropertyName == "GuidNoSQLLog").IsHidden = false;
				}
				
				break;


			case UIModelContextTypes.Restricted:
				break;
			case UIModelContextTypes.Table:
				break;			
			default:
				break;
			}
			// Defaults are applied after the mode-specific visibility changes.
			SetDefaultProperties(uiModel);
			return uiModel;
		}
		
		#endregion
	}
}
