/*
 * Serves task-history records over ASP.NET Core under the area route. Every create, read, count,
 * update and delete goes to the secTaskHistoriesBR singleton, with conversion between its business
 * objects and secTaskHistoryModel. Listing reads flow through GetByForShow, which binds models,
 * wraps them in a grid-view UIModel from GetContextModel and passes that through Showing.
 * GetContextModel takes its field metadata from GetProperties, which builds the definitions once
 * and keeps them in a controller field. Update and delete build every business object before
 * calling the business layer, and turn failures there into a generic error response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using Microsoft.AspNetCore.Mvc;


namespace SOLLAVO.Core.Security.Api.Controllers
{
	///<summary>
	///Controller secTaskHistoriesController
	///</summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secTaskHistoriesController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>
	{
		private SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> e = null;
		/// <summary>
		/// Holds the definitions built by GetProperties. It is null until the first call, and after
		/// that the same list, with the same definition objects, is returned for the life of this
		/// controller instance.
		/// </summary>
		private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

		#region INITIALIZE
		#endregion

		#region VIRTUAL METHODS
		/// <summary>
		/// These overrides give the base class's filter, export, download, showing and UI-settings
		/// hooks empty bodies for this entity, and IgnoreApi keeps them out of API explorer output.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>> e) { }

		/// <summary>
		/// Adds no rule of its own and returns whatever ValidResult the base already put in the
		/// event args.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) => e.ValidResult;

		
		/// <summary>
		/// Creates one record from data.Item, then shapes the reply by data.ReturnType. Null gives
		/// a bare success, "key" returns only the new model's Id, and any other value returns the
		/// whole model. An exception from Create is not caught here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> data, ContextRequest contextRequest)
		{
			var entity = SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			if (data.ReturnType != null)
			{
				// The reply model is built from the entity returned by Create, not from the
				// incoming item.
				var model = new SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel(entity);
				if (data.ReturnType == "key")
					return ResolveApiResponse("success", null, null, model.Id);
				else
					return ResolveApiResponse("success", null, null, model);
			}
			else
				return ResolveApiResponse("success");
		}
		
		/// <summary>
		/// Every item is converted before the single CreateBulk call, so a conversion error stops
		/// the request before the business layer sees any item. Only a bare success is returned,
		/// with no per-item result.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> data, ContextRequest contextRequest)
		{
			List<SOLLAVO.Core.Security.BusinessObjects.secTaskHistory> entities = new List<SOLLAVO.Core.Security.BusinessObjects.secTaskHistory>();
			foreach (var it in data.Items)
			{
				entities.Add(it.GetBusinessObject());
			}
			SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.CreateBulk(entities, contextRequest);
			return ResolveApiResponse("success");
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams) => GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{

			// A context that is missing or lacks a company or user is replaced by the one from
			// GetContextRequest before the base query runs.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
				contextRequest = GetContextRequest();

			// REST callers get exceptions turned into a JSON error object, while other callers see
			// the exception propagate unchanged.
			if (IsRESTRequest)
			{
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					// The message is generic and carries no exception details.
					return Json(new { status = "error", errorType = "exception", message = "An error occurred while processing the request." });
				}
			}
			else
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// GetCount yields the number of records matching the filter, and that number becomes
			// the response payload despite the variable name.
			var entities = SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, entities);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// Passing true for dec means id must be a plain Guid string. A missing record still
			// produces a success response, with a null model.
			var model = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, model);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> models, ContextRequest contextRequest)
		{
			// Conversion happens outside the try block, so only exceptions from the single Delete
			// call become the error response.
			List<SOLLAVO.Core.Security.BusinessObjects.secTaskHistory> entities = new List<SOLLAVO.Core.Security.BusinessObjects.secTaskHistory>();
			foreach (var m in models)
			{
				entities.Add(m.GetBusinessObject());
			}

			try
			{
				SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.Delete(entities, contextRequest);
				if (IsRESTRequest)
					return ResolveApiResponse("success", null, null);
				else
					return Content("ok");
			}
			catch (Exception)
			{
				// On error, non-REST callers get a generic error message as a JSON string, not the "ok"
				// content they get on success.
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
				else
					return Json("An error occurred while processing the request.");
			}
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> models, ContextRequest contextRequest)
		{
			List<SOLLAVO.Core.Security.BusinessObjects.secTaskHistory> entities = new List<SOLLAVO.Core.Security.BusinessObjects.secTaskHistory>();
			foreach (var m in models)
			{
				entities.Add(m.GetBusinessObject());
			}

			try
			{
				// The update style is chosen once for the whole batch. When CustomQuery lists
				// specific properties, every entity goes through UpdateAgile, and otherwise every
				// entity goes through Update.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					// Each entity is a separate call, so the loop stops at the first exception and
					// the caller gets the generic error, after earlier entities were already
					// passed to the business layer.
					foreach (var m in entities)
					{
						SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.UpdateAgile(m, contextRequest);
					}
				}
				else
				{
					foreach (var m in entities)
					{
						SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.Update(m, contextRequest);
					}
				}

				if (IsRESTRequest)
					return ResolveApiResponse("success", null, null);
				else
					return Content("ok");
			}
			catch (Exception)
			{
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
				else
					return Json("An error occurred while processing the request.");
			}
		}
		private void Validations(SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel model)
		{ 
		}
		#endregion
		#region PUBLIC METHODS
		/// <summary>Authorization(object context)
		///</summary>
		/// <param name="context">context</param>	
		/// <returns>the given context</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		#endregion
		#region PRIVATE METHODS
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> GetAll()
		{
			// Uses an empty filter and a fresh ContextRequest that carries only the sort,
			// UrlReponse ascending, instead of the current request's context.
			var entities = SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = @"UrlReponse", SortDirection = SortDirection.Ascending } });
			List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> models = new List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>();
			SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel m = null;
			foreach (var entity in entities)
			{
				m = new SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel();
				m.Bind(entity);
				models.Add(m);
			}
			return models;
		}
		/// <summary>
		/// Forwards with decripted false and no id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties) => GetProperties(uiModel, false, null, specificProperties);
		/// <summary>
		/// Builds one definition per field in a fixed order, keeping a field only when no
		/// specificProperties were given or its name is in that list. Example: a first call with
		/// {"StartTime","secTask"} caches just those two definitions. A later call with no names
		/// still returns those two, because the cache ignores uiModel, decripted, id and
		/// specificProperties once it is set.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			bool p_all = true;
			// p_all stays true for a null or empty array. The Contains checks below only run when
			// it is false, so specificProperties is never null there.
			if (specificProperties != null && specificProperties.Length > 0)
				p_all = false;


			List<SOLLAVO.Core.Api.Models.CustomProperty> cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

			if (_properties == null)
			{
				List<SOLLAVO.Core.Api.Models.PropertyDefinition> properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();

				var pkValue = GetRouteDataOrQueryParam("id");
				if (pkValue != null)
				{
					if (!decripted)
					{
						pkValue = Utils.GetPropertyKey(pkValue.Replace("-","/"), "GuidTaskHistory");
					}
					else
					{
						if (id.HasValue) pkValue = id.Value.ToString();
					}
				}
				bool showProperty = true;
				bool isNew = false;
				if (uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Update || uiModel.ContextType == UIModelContextTypes.Delete) isNew = true;
				showProperty = p_all;
				// Each block resets showProperty from p_all, so one field's outcome never carries
				// into the next.
				if (showProperty || specificProperties.Contains("GuidTaskHistory"))
				{
				 // A fresh cstmProperties list per block gives each definition its own list, and
				 // only the secTask block puts entries in it.
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 // The key field is required, hidden by default and marked as the OID system
				 // property, which GetContextModel's Create and Update branches test for.
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 100,
					CustomProperties = cstmProperties, 
					PropertyName = @"GuidTaskHistory", 
					MaxLength = 0,
					IsRequired = true,
					IsHidden = true, 
					SystemProperty = SystemProperties.OID, 
					IsDefaultProperty = false, 
					SortBy = "GuidTaskHistory", 
					TypeName = @"Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("StartTime"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 101,
					CustomProperties = cstmProperties, 
					PropertyName = @"StartTime", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "StartTime", 
					TypeName = @"DateTime",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("EndTime"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 102,
					CustomProperties = cstmProperties, 
					PropertyName = @"EndTime", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "EndTime", 
					TypeName = @"DateTime",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("GuidTask"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 // IsForeignKey keeps GuidTask out of the un-hiding that GetContextModel does for
				 // Create and Update.
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 103,
					IsForeignKey = true, 
					CustomProperties = cstmProperties, 
					PropertyName = @"GuidTask", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "GuidTask", 
					TypeName = @"Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("UrlReponse"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 // UrlReponse is the only definition flagged IsDefaultProperty, and it is also the
				 // sort column used by GetAll.
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 104,
					CustomProperties = cstmProperties, 
					PropertyName = @"UrlReponse", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = true, 
					SortBy = "UrlReponse", 
					TypeName = @"String",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("ResponseCodeN"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 105,
					CustomProperties = cstmProperties, 
					PropertyName = @"ResponseCodeN", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "ResponseCodeN", 
					TypeName = @"Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("IsManual"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 106,
					CustomProperties = cstmProperties, 
					PropertyName = @"IsManual", 
					MaxLength = 0,
					IsRequired = true,
					IsDefaultProperty = false, 
					SortBy = "IsManual", 
					TypeName = @"Boolean",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("CreatedBy"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 // CreatedBy, CreatedDate, Bytes and UpdatedDate carry SystemProperty values, so
				 // the Create branch of GetContextModel hides them again through SetHide.
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 107,
					CustomProperties = cstmProperties, 
					PropertyName = @"CreatedBy", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "CreatedBy", 
					SystemProperty = SystemProperties.CreatedBy, 
					TypeName = @"Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("CreatedDate"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 108,
					CustomProperties = cstmProperties, 
					PropertyName = @"CreatedDate", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "CreatedDate", 
					SystemProperty = SystemProperties.CreatedDate, 
					TypeName = @"DateTime",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("Bytes"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 109,
					CustomProperties = cstmProperties, 
					PropertyName = @"Bytes", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "Bytes", 
					SystemProperty = SystemProperties.Bytes, 
					TypeName = @"Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("UpdatedDate"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				 // Order 122 breaks the 100 to 109 run, and secTask below uses 111, so list
				 // position and Order value differ for the last two definitions.
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 122,
					CustomProperties = cstmProperties, 
					PropertyName = @"UpdatedDate", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "UpdatedDate", 
					IsUpdatedDate = true, 
					SystemProperty = SystemProperties.UpdatedDate, 
					TypeName = @"DateTime",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/"
				 });
				}
				showProperty = p_all;
				if (showProperty || specificProperties.Contains("secTask"))
				{
				 cstmProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				// These three entries tie the navigation field to the secTasks set: the Fk name,
				// the filter path secTask.GuidTask and the business-object set name.
				cstmProperties.Add(new CustomProperty
				{
					Name = "Fk",
					Value = @"secTaskHistories"
				});
				cstmProperties.Add(new CustomProperty
				{
					Name = "FiltrablePropertyPathName",
					Value = @"secTask.GuidTask"
				});
				cstmProperties.Add(new CustomProperty
				{
					Name = "BusinessObjectSetName",
					Value = @"secTasks"
				});
				 // Points at secTask records keyed by GuidTask and shown by UrlEndPoint, to be
				 // fetched through a GetAll method with no parameters. Sorting uses the path
				 // secTask.UrlEndPoint, not the property name.
				 properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
				 {
					Order = 111,
					ModuleKey = @"SOLLAVOCoreSecurity", 
					BusinessObjectKey = @"secTask", 
					BusinessObjectSet = @"secTasks", 
					PropertyNavigationKey = @"GuidTask", 
					PropertyNavigationText = @"UrlEndPoint", 
					NavigationPropertyType = NavigationPropertyTypes.OneToMany, 
					GetMethodName = @"GetAll", 
					GetMethodParameters = @"", 
					GetMethodDisplayText = @"UrlEndPoint", 
					GetMethodDisplayValue = @"GuidTask", 
					CustomProperties = cstmProperties, 
					PropertyName = @"secTask", 
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false, 
					SortBy = "secTask.UrlEndPoint", 
					TypeName = @"SOLLAVOCoreSecurityModel.secTask",
					IsNavigationProperty = true,
					IsNavigationPropertyMany = false,
					PathName = @"SOLLAVOCoreSecurity/secTasks"
				 });
				}


                // The cached definitions are shared objects. IsHidden changes made by
                // GetContextModel on one call are still present in the list later calls receive.
                _properties = properties;
				return _properties;
			}
			else
				return _properties;
		}
	
		/// <summary>
		/// Runs the OnVirtualLayoutSettings hook, then un-hides every property when the request's
		/// ApiWrapper asks for AllFields. The ref parameter lets a UIModel that the hook places on
		/// the event args reach the caller.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> uiModel)
		{
		  
			SOLLAVO.Core.Api.MyEventArgs <SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>> MEa = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>>() { UIModel = uiModel };
			OnVirtualLayoutSettings(this, MEa);
			// Each link is null-checked, so a request without a context or ApiWrapper skips the
			// un-hiding.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				MEa.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			if (MEa != null)
				uiModel = MEa.UIModel;

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // When Request is null, only the decoded filter is used.
            if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();

			// A missing context is replaced by a new one around My.Context.CurrentContext, not by
			// GetContextRequest as in GetByJson and GetByKey.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}

			// The combined filter goes to the business layer.
			List<SOLLAVO.Core.Security.BusinessObjects.secTaskHistory> entities = SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, this.GetUseMode(), contextRequest, extraParams);
			SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel model = null;
			List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> models = new List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>();
			foreach (var entity in entities)
			{
				model = new SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel();
				model.Bind(entity);
				models.Add(model);
			}
			// The grid-view context model un-hides UrlReponse, UpdatedDate and GuidTaskHistory
			// before Showing applies its own changes.
			SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> ui = GetContextModel(UIModelContextTypes.GridView, null);
			ui.Items = models;
			Showing(ref ui);
			return ui;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Only the bound items are returned, and the UI metadata built along the way is
			// dropped.
			SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel GetByKey(string id, ContextRequest contextRequest, bool dec) => GetByKey(id, null, contextRequest, dec);
		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel GetByKey(string id, string includes, bool dec) => GetByKey(id, includes, null, dec);
		/// <summary>
		/// With dec true, id is parsed directly as a Guid. Otherwise every "-" becomes "/" and the
		/// result goes through Utils.GetPropertyKey with a null name before parsing. A string that
		/// is not a valid Guid makes the Guid constructor throw FormatException. A key the business
		/// layer cannot find returns null.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel model = null;
			var e = (SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>)null;
			var routeId = id.Replace("-", "/");
			var cancel = false;
			var item = (SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel)null;
			if (e != null)
			{
				cancel = e.Cancel;
				item = e.Item;
			}
			if (!cancel && item == null)
			{
				Guid pkID = Guid.Empty;
				if (dec)
				{
					pkID = new Guid(id);
				}
				else
				{
					pkID = new Guid(Utils.GetPropertyKey(routeId, null));
				}


				model = new SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel();


				// Only a null context is replaced here, unlike GetByJson, which also replaces one
				// lacking a company or user.
				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}
				var entity = SOLLAVO.Core.Security.BR.secTaskHistoriesBR.Instance.GetByKey(pkID, this.GetUseMode(), contextRequest, includes);
				if (entity != null)
					model.Bind(entity);
				else
					return null;
			}
			else
				model = item;
			// Marks the loaded model as not new before returning it.
			model.IsNew = false;
			return model;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> GetContextModel(UIModelContextTypes formMode, Security.Api.Models.secTaskHistories.secTaskHistoryModel model) => GetContextModel(formMode, model, false, null);

		/// <summary>
		/// Fills a UIModel with fixed area, entity and key names, the cached property definitions
		/// and a default sort of UpdatedDate descending. It then adjusts field visibility by form
		/// mode, and SetDefaultProperties runs last on the result.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> GetContextModel(UIModelContextTypes formMode, Security.Api.Models.secTaskHistories.secTaskHistoryModel model, bool decript, Guid? id)
		{
			SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel> uiModel = new SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTaskHistories.secTaskHistoryModel>(true, @"secTaskHistories");
			uiModel.UseMode = this.GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = this.GetOverrideApp();
			uiModel.ContextType = formMode;
			uiModel.Id = "secTaskHistory";
			uiModel.ModuleKey = @"SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = @"SOLLAVO.Core.Security";
			uiModel.EntityKey = @"secTaskHistory";
			uiModel.EntitySetName = @"secTaskHistories";
			uiModel.AreaAction = @"SOLLAVOCoreSecurity";
			uiModel.ControllerAction = @"secTaskHistories";
			uiModel.PropertyKeyName = "GuidTaskHistory";
			uiModel.Properties = GetProperties(uiModel, decript, id);
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;
			switch (formMode)
			{
				// Create first un-hides every non-foreign-key field not named Id. In the full
				// definition set, GuidTaskHistory ends up visible while CreatedBy, CreatedDate,
				// Bytes and UpdatedDate end up hidden.
				case UIModelContextTypes.Create:
					#region CREATE
					// PROPERTIES
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					// This must follow the un-hiding above, so that system fields other than the
					// OID key finish hidden.
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.OID).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					#endregion
					break;
				// Update un-hides every field except the OID key, foreign keys and anything named
				// Id, and unlike Create it does not re-hide the other system fields.
				case UIModelContextTypes.Update:
					#region UPDATE
					// PROPERTIES
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.OID && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					if (model != null)
					{
					}
					#endregion
					break;
				case UIModelContextTypes.UpdateMultiple:
					#region UPDATE MULTIPLE
					#endregion
					break;
				case UIModelContextTypes.Delete:
					#region DELETE
					#endregion
					break;
				// Each Find is checked first, because a cache built from specificProperties may
				// lack any of these three columns.
				case UIModelContextTypes.GridView:
					#region GRID VIEW
					if (uiModel.Properties.Find(p => p.PropertyName == "UrlReponse") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UrlReponse").IsHidden = false;
					}

					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}

					if (uiModel.Properties.Find(p => p.PropertyName == "GuidTaskHistory") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidTaskHistory").IsHidden = false;
					}

					#endregion
					break;
				case UIModelContextTypes.Select:
					#region SELECT
					#endregion
					break;
			}

			SetDefaultProperties(uiModel);

			return uiModel;
		}

		#endregion
	}
}
