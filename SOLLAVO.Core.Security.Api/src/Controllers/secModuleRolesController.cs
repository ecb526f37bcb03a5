/*
 * Exposes the module-role link records (a Guid key plus optional module and role Guids) as a web
 * API controller that forwards create, read, count, update and delete calls to the
 * secModuleRolesBR singleton. Incoming models are turned into business objects with
 * GetBusinessObject, and business objects come back as models through Bind or the model
 * constructor. Read paths for lists go through GetByForShow, which also builds a UIModel whose
 * property metadata comes from GetProperties and whose visibility is adjusted per form mode in
 * GetContextModel. That property list is cached in an instance field, so the first call that
 * builds it decides its contents for the rest of the controller's life. REST callers get status
 * envelopes from ResolveApiResponse, while other callers get plain content or JSON.
 */
namespace SOLLAVO.Core.Security.Api.Controllers {
	using System;
	using System.Net;
	using System.IO;
	using System.Linq;
	using System.Collections.Generic;
	using Microsoft.AspNetCore.Mvc;
	using Microsoft.AspNetCore.Http;
	using System.Linq.Expressions;
	using System.ComponentModel.DataAnnotations;

	using Newtonsoft.Json;
	using THEF = SOLLAVO.Core;
	using SOLLAVO.Core.Api;
	using SOLLAVO.Core.My;
	using SOLLAVO.Core.Data;
	using SOLLAVO.Core.Entities;
	using SOLLAVO.Core.Api.Models;
	using SOLLAVO.Core.Api.Controllers;
	using SOLLAVO.Core.Security.Api.Models.secModuleRoles;

	using InSuiteApiBR = SOLLAVO.Core.Security.BR;
	using InSuiteApiEntity = SOLLAVO.Core.Security.Api.Models.secModuleRoles;
	using InSuiteApiBusinessObject = SOLLAVO.Core.Security.BusinessObjects;
	using Microsoft.AspNetCore.Mvc.Abstractions;

	/// <summary>
	/// Routes resolve to SOLLAVOCoreSecurity/secModuleRoles, and every override below is hidden
	/// from API explorer output, so the public surface comes from the base controller's actions.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secModuleRolesController : ControllerBase<InSuiteApiEntity.secModuleRoleModel> {

		ControllerEventArgs<secModuleRoleModel> e = null;
		#region EventsMethods

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secModuleRoleModel>> e) {
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secModuleRoleModel>> e) {
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secModuleRoleModel>> e) {
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secModuleRoleModel>> e) {
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secModuleRoleModel>> e) {
		}

		/// <summary>
		/// Passes the authorization verdict already computed in the event arguments through
		/// unchanged, so this controller adds no rule of its own.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) {
			return e.ValidResult;
		}
		#endregion

		#region ControllerApi
		/// <summary>
		/// Creates one record and shapes the reply from data.ReturnType: "key" returns only the new
		/// Id, any other non-null value returns the full model rebuilt from the business layer's
		/// result, and null returns a success with no data.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<InSuiteApiEntity.secModuleRoleModel> data, My.ContextRequest contextRequest) {
			InSuiteApiBusinessObject.secModuleRole returnObj = InSuiteApiBR.secModuleRolesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);


			if (data.ReturnType != null) {
				InSuiteApiEntity.secModuleRoleModel model = new InSuiteApiEntity.secModuleRoleModel(returnObj);
				if ( data.ReturnType == "key" ) {
					return ResolveApiResponse("success", null, null, model.Id);
				} else {
					return ResolveApiResponse("success", null, null, model);
				}
			} else {
				return ResolveApiResponse("success", null, null, null);
			}
		}

		/// <summary>
		/// Converts every incoming model before making a single CreateBulk call, so a conversion
		/// failure stops the request before anything reaches the business layer; an empty Items
		/// list still results in a CreateBulk call with an empty list.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<InSuiteApiEntity.secModuleRoleModel> data, My.ContextRequest contextRequest) {
			List<InSuiteApiBusinessObject.secModuleRole> items = new List<InSuiteApiBusinessObject.secModuleRole>();

			foreach ( InSuiteApiEntity.secModuleRoleModel model in data.Items ) {
				items.Add(model.GetBusinessObject());
			}
            
			InSuiteApiBR.secModuleRolesBR.Instance.CreateBulk(items, contextRequest);

			return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, object[] extraParams) {
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		/// <summary>
		/// Shared by ApiGetByJson; fills in a context from the current request when the supplied
		/// one is null or lacks a company or user, since the base query needs both.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, object[] extraParams) {

			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) {
				contextRequest = GetContextRequest();
			}

			// For REST callers any exception becomes a JSON error body carrying a generic error
			// message; for other callers it propagates to the caller.
			if ( ! IsRESTRequest ) {
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			} else {
				try {
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				} catch ( Exception ) {
					return Json(new { 
						status = "error",
						type = "exception",
						data = "An error occurred while processing the request."
					});
				}
			}
		}


		/// <summary>
		/// Returns only the number of records matching the filter, wrapped in a success envelope;
		/// paging and ordering play no part here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, My.ContextRequest contextRequest) {
			int count = InSuiteApiBR.secModuleRolesBR.Instance.GetCount(filter, contextRequest);

			return ResolveApiResponse("success", null, null, count);
		}

		/// <summary>
		/// Passes true as the decryption flag, so the id is parsed directly as a Guid; a string
		/// that is not a Guid makes the Guid constructor throw before any lookup happens.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, My.ContextRequest contextRequest) {
			var result = GetByKey(id, contextRequest, true);

			return ResolveApiResponse("success", null, null, result);
		}

		/// <summary>
		/// All models are converted before the try block, so a conversion exception is not turned
		/// into the error response below; only failures inside the business-layer Delete are.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<InSuiteApiEntity.secModuleRoleModel> models, My.ContextRequest contextRequest) {
			List<InSuiteApiBusinessObject.secModuleRole> deleteModels = new List<InSuiteApiBusinessObject.secModuleRole>();

			foreach ( var m in models ) {
				deleteModels.Add(m.GetBusinessObject());
			}

			try {
				// Libメソッドの削除から実行
				InSuiteApiBR.secModuleRolesBR.Instance.Delete(deleteModels, contextRequest);

				if ( IsRESTRequest ) {
					return ResolveApiResponse("success", null, null, null);
				} else {
					return Content("ok");
				}
			} catch ( Exception ) {
				if ( IsRESTRequest ) {
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				} else {
					return Json(new { 
						error = "An error occurred while processing the request."
					});
				}
			}
		}

		/// <summary>
		/// Chooses the update style once for the whole batch: when the request names specific
		/// properties, each item goes through UpdateAgile, otherwise through Update. Items are sent
		/// one at a time, so when one fails, the items before it have already been passed to the
		/// business layer and the rest are not.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<InSuiteApiEntity.secModuleRoleModel> models, THEF.My.ContextRequest contextRequest) {
			List<InSuiteApiBusinessObject.secModuleRole> updModels = new List<InSuiteApiBusinessObject.secModuleRole>();

			foreach ( var m in models ) {
				updModels.Add(m.GetBusinessObject());
			}

			try {

				// Requires contextRequest and its CustomQuery to be non-null; SpecificProperties
				// with zero entries means a full update.
				if ( contextRequest.CustomQuery.SpecificProperties.Count > 0 ) {
					foreach ( var m in updModels ) {
						InSuiteApiBR.secModuleRolesBR.Instance.UpdateAgile(m, contextRequest);
					}
				} else {
					foreach ( var m in updModels ) {
						InSuiteApiBR.secModuleRolesBR.Instance.Update(m, contextRequest);
					}
				}


				if ( IsRESTRequest ) {
					return ResolveApiResponse("success", null, null, null);
				} else {
					return Content("ok");
				}
			} catch ( Exception ) {
				if ( IsRESTRequest ) {
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				} else {
					return Json(new { 
						error = "An error occurred while processing the request."
					});
				}
			}
		}


		#endregion

		private void Validations(InSuiteApiEntity.secModuleRoleModel model) {
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context) {
			return context;
		}

		/// <summary>
		/// Reads every record with an empty filter and a fresh context, ordered ascending by
		/// GuidModuleRole, and binds each business object into a new model; no paging is applied,
		/// so the result holds the whole set.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<InSuiteApiEntity.secModuleRoleModel> GetAll() {
			var list = InSuiteApiBR.secModuleRolesBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest { CustomQuery = new SOLLAVO.Core.My.CustomQuery { OrderBy = "GuidModuleRole", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
			List<InSuiteApiEntity.secModuleRoleModel> returnList = new List<InSuiteApiEntity.secModuleRoleModel>();
			InSuiteApiEntity.secModuleRoleModel model = null;
			foreach ( var m in list ) {
				model = new InSuiteApiEntity.secModuleRoleModel();
				model.Bind(m);
				returnList.Add(model);
			}

			return returnList;
		}

		/// <summary>
		/// Caches the property definitions for this controller instance; once set, GetProperties
		/// returns it regardless of later arguments.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties) {
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Builds PropertyDefinition entries only for the names in specificProperties, or for all
		/// five when that array is null or empty. For example, a first call with specificProperties
		/// = { "secRole" } caches a one-entry list, and later calls, even ones asking for all
		/// properties, return that same single entry. Order values run 100 to 104 in declaration
		/// order.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, Boolean decripted, Nullable<System.Guid> id, params string[] specificProperties) {
            
			Boolean allProperties = true;
			if (specificProperties != null && specificProperties.Length > 0) {
				allProperties = false;
			}
            
			List<CustomProperty> customProperties = new List<CustomProperty>();

			if ( _properties == null ) {
				List<PropertyDefinition> properties = new List<PropertyDefinition>();
                
				// The id is looked up from route data or the query string; when decripted is false
				// it is turned into a key by swapping dashes for slashes, otherwise the supplied
				// Guid replaces it when present.
				string idRouteData = GetRouteDataOrQueryParam("id");
                
				if (idRouteData != null) {
					if ( ! decripted ) idRouteData = SOLLAVO.Core.Entities.Utils.GetPropertyKey(idRouteData.Replace("-", "/"), "GuidModuleRole");
					else {
						if (id.HasValue) idRouteData = id.ToString();
					}
				}
                
				Boolean isHidden = true;
				Boolean isCreateOrEdit = false;
				// Create, Edit and Details all count as form contexts here; List, Show and
				// Developper do not.
				if ( uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Details) isCreateOrEdit = true;

				if (allProperties || specificProperties.Contains("GuidModuleRole")){

					#region プロパティの実装(GuidModuleRole)
					customProperties = new List<CustomProperty>();
        
                         
                         
					// The primary key is required, hidden by default and marked as the default
					// property; GetContextModel makes it visible again only for the Show context.
					properties.Add(new PropertyDefinition {
						Order = 100,
						CustomProperties = customProperties,
						PropertyName = "GuidModuleRole",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
						SystemProperty = SystemProperties.PrimaryKey,
						IsDefaultProperty = true,
						SortBy = "GuidModuleRole",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany= false, 
						PathName = "SOLLAVOCoreSecurity/",
					});
        
					#endregion
				}
				if (allProperties || specificProperties.Contains("GuidModule")){

					#region プロパティの実装(GuidModule)
					customProperties = new List<CustomProperty>();
        
                         
                         
					// GuidModule and GuidRole are nullable foreign keys, so a link may exist with
					// either side unset; IsForeignKey keeps them from being unhidden in the Create
					// and Edit contexts.
					properties.Add(new PropertyDefinition {
						Order = 101,
						IsForeignKey = true,
						CustomProperties = customProperties,
						PropertyName = "GuidModule",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidModule",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany= false, 
						PathName = "SOLLAVOCoreSecurity/",
					});
        
					#endregion
				}
				if (allProperties || specificProperties.Contains("GuidRole")){

					#region プロパティの実装(GuidRole)
					customProperties = new List<CustomProperty>();
        
                         
                         
					properties.Add(new PropertyDefinition {
						Order = 102,
						IsForeignKey = true,
						CustomProperties = customProperties,
						PropertyName = "GuidRole",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidRole",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany= false, 
						PathName = "SOLLAVOCoreSecurity/",
					});
        
					#endregion
				}
				if (allProperties || specificProperties.Contains("secModule")){

					#region プロパティの実装(secModule)
					customProperties = new List<CustomProperty>();
        
					// These custom properties tie the navigation entry back to the secModuleRoles
					// set, name the path used for filtering (secModule.GuidModule) and name the
					// target set.
					customProperties.Add(new CustomProperty {
						Name = "Fk",
						Value= "secModuleRoles"
					});        
                         
					customProperties.Add(new CustomProperty {
						Name = "FiltrablePropertyPathName",
						Value= "secModule.GuidModule"
					});        
                         
					customProperties.Add(new CustomProperty {
						Name = "BusinessObjectSetName",
						Value= "secModules"
					});        
                         
					// The module navigation lists secModules through a GetAll call, showing Name
					// and storing GuidModule, and sorts by secModule.Name rather than by the Guid.
					properties.Add(new PropertyDefinition {
						Order = 103,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secModule",
						BusinessObjectSet = "secModules",
						PropertyNavigationKey = "GuidModule",
						PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.GetList,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidModule",
						CustomProperties = customProperties,
						PropertyName = "secModule",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secModule.Name",
						TypeName = "SOLLAVOCoreSecurityModel.secModule",
						IsNavigationProperty = true,
						IsNavigationPropertyMany= false, 
						PathName = "SOLLAVOCoreSecurity/secModules",
					});
        
					#endregion
				}
				if (allProperties || specificProperties.Contains("secRole")){

					#region プロパティの実装(secRole)
					customProperties = new List<CustomProperty>();
        
					customProperties.Add(new CustomProperty {
						Name = "Fk",
						Value= "secModuleRoles"
					});        
                         
					customProperties.Add(new CustomProperty {
						Name = "FiltrablePropertyPathName",
						Value= "secRole.GuidRole"
					});        
                         
					customProperties.Add(new CustomProperty {
						Name = "BusinessObjectSetName",
						Value= "secRoles"
					});        
                         
					// The role navigation mirrors the module one but displays and sorts by
					// RoleName and stores GuidRole.
					properties.Add(new PropertyDefinition {
						Order = 104,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secRole",
						BusinessObjectSet = "secRoles",
						PropertyNavigationKey = "GuidRole",
						PropertyNavigationText = "RoleName",
						NavigationPropertyType = NavigationPropertyTypes.GetList,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "RoleName",
						GetMethodDisplayValue = "GuidRole",
						CustomProperties = customProperties,
						PropertyName = "secRole",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secRole.RoleName",
						TypeName = "SOLLAVOCoreSecurityModel.secRole",
						IsNavigationProperty = true,
						IsNavigationPropertyMany= false, 
						PathName = "SOLLAVOCoreSecurity/secRoles",
					});
        
					#endregion
				}
				_properties = properties;
				return _properties;
			}
			return _properties;
		}

		/// <summary>
		/// Lets the layout hook adjust the UIModel, then unhides every property when the API
		/// wrapper asks for all fields, and hands the possibly replaced model back through the ref
		/// parameter.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secModuleRoleModel> uiModel) {
			#region リレーションが定義している情報を追加したい時 以下のロジックを使用して下さい
			MyEventArgs<UIModel<secModuleRoleModel>> e = new MyEventArgs<UIModel<secModuleRoleModel>>() {
				UIModel = uiModel
			};

			OnVirtualLayoutSettings(this, e);

			// AllFields overrides all visibility set by GetContextModel, including hidden primary
			// and foreign keys.
			if ( ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields ) {
				e.UIModel.Properties.ForEach(p => p.IsHidden = false) ;
			}

			if ( e != null ) {
				uiModel = e.UIModel;
			}
			#endregion

        
		}

		/// <summary>
		/// Decodes the URL-encoded filter and then appends any q query value by plain
		/// concatenation, with no separator: filter "a" and q "b" become "ab". When no context is
		/// given, a new one carrying only the current context is used.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<InSuiteApiEntity.secModuleRoleModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams) {
			// GET INSUITE API 通常のリストとして表示している時
			filter = System.Web.HttpUtility.UrlDecode(filter);
			if ( Request != null )
				if ( !string.IsNullOrEmpty(Request.Query["q"].ToString()) )
					filter += Request.Query["q"].ToString();

			if ( contextRequest == null ) {
				contextRequest = new SOLLAVO.Core.My.ContextRequest();
				contextRequest.CurrentContext = THEF.My.Context.CurrentContext;
			}

            
			// The combined filter goes to the business layer.
			var list = InSuiteApiBR.secModuleRolesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			InSuiteApiEntity.secModuleRoleModel model = null;
			List<InSuiteApiEntity.secModuleRoleModel> returnList = new List<InSuiteApiEntity.secModuleRoleModel>();
			foreach ( var m in list ) {
				model = new InSuiteApiEntity.secModuleRoleModel();
				model.Bind(m);
				returnList.Add(model);
			}

			// The UIModel is built in Show mode, so its property list comes from the cached
			// definitions with the primary key made visible.
			UIModel<secModuleRoleModel> uiModel = GetContextModel(UIModelContextTypes.Show, null);
			uiModel.Items = returnList;
            
			Showing(ref uiModel);

			return uiModel;
		}

		/// <summary>
		/// Runs the full show pipeline, including the layout hook, and discards everything but the
		/// bound items.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<InSuiteApiEntity.secModuleRoleModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams) {

			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			return uiModel.Items;
		}

		/// <summary>
		/// Both shorter overloads forward to the four-argument GetByKey, one without includes and
		/// one without a context.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected InSuiteApiEntity.secModuleRoleModel GetByKey(string id, My.ContextRequest contextRequest, Boolean dec) {
			return this.GetByKey(id, null,  contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected InSuiteApiEntity.secModuleRoleModel GetByKey(string id, string includes, Boolean dec) {
			return this.GetByKey(id, includes, null, dec);
		}

		/// <summary>
		/// Resolves a record by key and returns a bound model, or null when the business layer
		/// finds nothing. With dec true the id must already be a Guid string; otherwise dashes are
		/// turned into slashes and the key is extracted with GetPropertyKey before parsing. The
		/// includes string is passed on to the business layer unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected InSuiteApiEntity.secModuleRoleModel GetByKey(string id, string includes, My.ContextRequest contextRequest, Boolean dec) {
			InSuiteApiEntity.secModuleRoleModel model = null;

			THEF.Api.ControllerEventArgs<InSuiteApiEntity.secModuleRoleModel> ea = null;

			string keyValue = id.Replace("-", "/");
			bool cancel = false;
			InSuiteApiEntity.secModuleRoleModel m = null;

			// The lookup below runs only when no event argument cancels it or supplies an item;
			// with ea set to null just above, the lookup runs on each call.
			if ( ea != null ) {
				cancel = ea.Cancel;
				m = ea.Item;
			}

			if ( ! cancel && m == null ) {

				Guid uid = Guid.Empty;
				if ( dec == true ) {
					// The Guid constructor throws a FormatException for a string that is not a
					// Guid, so a malformed id surfaces as an exception rather than a null result.
					uid = new Guid(id);
				} else {
					uid = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(keyValue, null));
				}

				model = new InSuiteApiEntity.secModuleRoleModel();

				if ( contextRequest == null ) {
					contextRequest = GetContextRequest();
				}

				// A context is required here, so a missing one is filled from the current request
				// before the call.
				InSuiteApiBusinessObject.secModuleRole item = InSuiteApiBR.secModuleRolesBR.Instance.GetByKey(uid, GetUseMode(), contextRequest, includes);

				if ( item != null )
					model.Bind(item);
				else
					return null;
			} else {
				model = m;
			}

			// Marks the model as existing, both for freshly loaded items and for items supplied
			// through event arguments.
			model.IsNew = false;

			return model;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<InSuiteApiEntity.secModuleRoleModel> GetContextModel(UIModelContextTypes formMode, InSuiteApiEntity.secModuleRoleModel model) {
			return GetContextModel(formMode, model, false, null);
		}


		/// <summary>
		/// Fills the UIModel with the fixed module, entity and route names and the key property
		/// name, loads property definitions, adjusts visibility for the requested form mode, and
		/// finally applies SetDefaultProperties after those adjustments.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<InSuiteApiEntity.secModuleRoleModel> GetContextModel(UIModelContextTypes formMode, InSuiteApiEntity.secModuleRoleModel model, bool decript, Nullable<System.Guid> id) {

			UIModel<InSuiteApiEntity.secModuleRoleModel> uiModel = new UIModel<InSuiteApiEntity.secModuleRoleModel>(true, "secModuleRoles");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp();
			uiModel.ContextType = formMode;

			uiModel.Id = "secModuleRole";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secModuleRole";
			uiModel.EntitySetName = "secModuleRoles";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secModuleRoles";
			uiModel.PropertyKeyName = "GuidModuleRole";
			uiModel.Properties = GetProperties(uiModel, decript, id);
			switch ( formMode ) {
			case UIModelContextTypes.Create:
				// In Create mode every property except Id and the foreign keys is unhidden, then
				// any system property other than the primary key is hidden again; among the
				// definitions here only GuidModuleRole carries a system property, and it is the
				// primary key, so the second step hides nothing.
				uiModel.Properties.Where(p => p.PropertyName != "Id" && ! p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
				uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                        
				break;
			case UIModelContextTypes.Edit:
				// Edit unhides the same set as Create except that the primary key stays hidden.
				uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && ! p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
				if ( model != null ) {

				}
				break;
			case UIModelContextTypes.List:
                        
				break;
			case UIModelContextTypes.Details:

				break;
			case UIModelContextTypes.Show:
                        
				// Show makes the primary key column visible; Find returns null when the cached
				// definitions were built without GuidModuleRole, and the null check covers that
				// case.
				if ( uiModel.Properties.Find(p => p.PropertyName == "GuidModuleRole") != null) {
					uiModel.Properties.Find(p => p.PropertyName == "GuidModuleRole").IsHidden = false;
				}
				if ( uiModel.Properties.Find(p => p.PropertyName == "GuidModuleRole") != null) {
					uiModel.Properties.Find(p => p.PropertyName == "GuidModuleRole").IsHidden = false;

				}
				break;

			case UIModelContextTypes.Developper:
                        
				break;
			}


			this.SetDefaultProperties(uiModel);
			return uiModel;
        
		}

		public secModuleRolesController() {
		}
	}
}
