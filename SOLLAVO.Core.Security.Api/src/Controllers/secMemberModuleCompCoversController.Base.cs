/*
 * Serves the member module comp cover entity over the API and UI layer. Incoming API models are
 * turned into business objects and handed to the secMemberModuleCompCoversBR singleton for create,
 * bulk create, update, delete, count and key lookup. The answer goes through ResolveApiResponse
 * for REST requests, or through plain Content or Json otherwise. List reads run GetBy →
 * GetByForShow → BR GetBy → model binding → GetContextModel(Filter) → Showing. Key reads pass
 * through the GetByKey overloads into the four-argument one. GetContextModel describes the
 * entity's columns with the PropertyDefinition list from GetProperties, which is built once and
 * kept per controller instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using Newtonsoft.Json.Linq;
using ActionResult = Microsoft.AspNetCore.Mvc.ActionResult;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	public partial class secMemberModuleCompCoversController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>
	{		
				
		/// <summary>
		/// These five overrides leave the base-class UI hooks empty, so filter, export, download,
		/// show and UI-settings events add nothing for this entity.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
		{			
			// The base class's verdict passes through unchanged, including a null ValidResult, so
			// this entity adds no authorization rules of its own.
			return e.ValidResult;
		}

		/// <summary>
		/// Creates one record from data.Item. A null ReturnType gives a bare success. "key" returns
		/// just the new Id. Any other non-null value returns the whole model.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> data, ContextRequest contextRequest)
		{
			var o = secMemberModuleCompCoversBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			if (data.ReturnType != null)
			{
				// The model is built from o, the object Create returned, not from data.Item, so
				// the response shows what the business layer produced.
				var m = new Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel(o);
				if (data.ReturnType == "key")
					return ResolveApiResponse("success", null, null, m.Id);
				else
					return ResolveApiResponse("success", null, null, m);
			}
			return ResolveApiResponse("success");
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> data, ContextRequest contextRequest)
		{
			// Every item is converted before anything is stored, so a conversion failure stops the
			// request before CreateBulk runs. No exception is caught here, and no created data is
			// returned.
			var items = new List<SOLLAVO.Core.Security.BusinessObjects.secMemberModuleCompCover>();
			foreach(var item in data.Items)
			{
				items.Add(item.GetBusinessObject());
			}
			// A single CreateBulk call takes the whole list. An empty Items collection passes an
			// empty list.
			secMemberModuleCompCoversBR.Instance.CreateBulk(items, contextRequest);
			return ResolveApiResponse("success");
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// Pure delegation, so REST and non-REST callers share GetByJson's context and error
			// handling.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// If the company or the user is missing, the whole context is replaced with the
			// current request's one, not just the missing part.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
				contextRequest = GetContextRequest();
			// Both branches make the same call. Only REST requests get the try, so non-REST
			// callers see the exception itself, not a JSON error object.
			if (!IsRESTRequest)
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			try
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			catch(Exception ex)
			{
				// The error comes back as ordinary JSON with hasError "error", messageType
				// "exception" and the exception text, not through ResolveApiResponse.
				return Json(new { hasError = "error", messageType = "exception", message = ex.Message });
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The count uses the same filter string syntax as GetBy and is sent as the payload of
			// a success response.
			var result = secMemberModuleCompCoversBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, result);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// dec is true here, so id must be a plain Guid string. A missing record yields null,
			// which is still wrapped in a "success" response.
			var result = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, result);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> models, ContextRequest contextRequest)
		{
			// Conversion happens outside the try, so a failure in GetBusinessObject escapes
			// without being turned into an error response.
			var list = new List<SOLLAVO.Core.Security.BusinessObjects.secMemberModuleCompCover>();
			foreach(var mdl in models)
			{
				list.Add(mdl.GetBusinessObject());
			}
			try
			{
				// The whole list goes to a single Delete call. REST callers get success or error
				// through ResolveApiResponse. Other callers get "ok", or the exception message as
				// JSON.
				secMemberModuleCompCoversBR.Instance.Delete(list, contextRequest);
				if (IsRESTRequest)
					return ResolveApiResponse("success");
				else
					return Content("ok");
			}
			catch(Exception ex)
			{
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", ex.Message);
				else
					return Json(ex.Message);
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> models, ContextRequest contextRequest)
		{
			var list = new List<SOLLAVO.Core.Security.BusinessObjects.secMemberModuleCompCover>();
			foreach (var mdl in models)
			{
				list.Add(mdl.GetBusinessObject());
			}
			try
			{
				// A non-empty SpecificProperties list selects UpdateAgile over the full Update for
				// every item. The check is inside the try, so a null CustomQuery becomes an error
				// response rather than an unhandled exception.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach(var item in list)
					{
						// Items go to the business layer one at a time. If the third of five
						// throws, the loop stops there: the first two calls have already been made
						// and the last two never run.
						secMemberModuleCompCoversBR.Instance.UpdateAgile(item, contextRequest);
					}
				}
				else
				{
					foreach (var item in list)
					{
						secMemberModuleCompCoversBR.Instance.Update(item, contextRequest);
					}
				}
				if (IsRESTRequest)
					return ResolveApiResponse("success");
				else
					return Content("ok");
			}
			catch (Exception ex)
			{
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", ex.Message);
				else
					return Json(ex.Message);
			}
		}

		private void Validations(SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel model)
		{		
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// Returns the argument unchanged, whatever its type.
			return context;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public List<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> GetAll()
		{
			// Loads every record with an empty filter and no paging, sorted ascending by
			// GuidMemberModuleComp. It uses a new ContextRequest holding only a CustomQuery, not
			// the current request's context.
			var BusinessObjects = secMemberModuleCompCoversBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest { CustomQuery = new SOLLAVO.Core.My.CustomQuery() { OrderBy = "GuidMemberModuleComp", SortDirection = SortDirection.Ascending} });
			var models = new List<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>();
			Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel m = null;
			foreach(var item in BusinessObjects)
			{
				// A fresh model for each business object, filled by Bind, so each list entry is
				// independent.
				m = new Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel();
				m.Bind(item);
				models.Add(m);
			}
			return models;
		}		

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Plain form: no decryption and no id, which passes decripted = false and id = null to
			// the full overload.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Cache for the column definitions. It is null until the first GetProperties call on this
		/// controller instance and then holds the list that call built.
		/// </summary>
		private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// A null or empty specificProperties means every column. Otherwise a column is added
			// only when its name is listed, so {"StartDate","Months"} yields two definitions with
			// Order 102 and 103.
			bool allProperties = true;
			if (specificProperties != null && specificProperties.Length > 0)
				allProperties = false;

			var customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
			
			// Once the list is cached, later calls on the same instance get that same list back,
			// whatever uiModel, specificProperties or id they pass.
			if (_properties == null)
			{
				var properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();

				var rKey = GetRouteDataOrQueryParam("id");
				if (rKey != null)
				{
					if (!decripted)
						rKey = Entities.Utils.GetPropertyKey(rKey.Replace("-", "/"), "GuidMemModuleCompCover");
					else
					{
						if (id.HasValue)
							rKey = id.Value.ToString();
					}
				}

				bool includeProperty = true;
				bool all = false;
			
				if ((uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Insert || uiModel.ContextType == UIModelContextTypes.Save))
					all = true;
				
				includeProperty = allProperties;
// The primary key GuidMemModuleCompCover is required and hidden by default. GetContextModel relies
// on its SystemProperty of PrimaryKey to treat it apart from the other columns in Insert and Edit.
if (includeProperty || specificProperties.Contains("GuidMemModuleCompCover")) 
{
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=100, CustomProperties=customProperties,  PropertyName = "GuidMemModuleCompCover", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.PrimaryKey, IsDefaultProperty = false	, SortBy = "GuidMemModuleCompCover", TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("GuidMemberModuleComp")) 
{
// A nullable foreign key marked IsDefaultProperty; GuidMovement further down is the other column
// flagged IsForeignKey.
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=101, IsForeignKey =true, CustomProperties=customProperties,  PropertyName = "GuidMemberModuleComp", MaxLength = 0, Nullable= true, IsDefaultProperty = true	, SortBy = "GuidMemberModuleComp", TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("StartDate")) 
{
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=102, CustomProperties=customProperties,  PropertyName = "StartDate", MaxLength = 0, Nullable= true, IsDefaultProperty = false	, SortBy = "StartDate", TypeName = "DateTime", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("Months")) 
{
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=103, CustomProperties=customProperties,  PropertyName = "Months", MaxLength = 0, Nullable= true, IsDefaultProperty = false	, SortBy = "Months", TypeName = "Int32", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("EndDate")) 
{
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=104, CustomProperties=customProperties,  PropertyName = "EndDate", MaxLength = 0, Nullable= true, IsDefaultProperty = false	, SortBy = "EndDate", TypeName = "DateTime", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("GuidMovement")) 
{
// GuidMovement is a required foreign key, unlike the nullable GuidMemberModuleComp.
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=105, IsForeignKey =true, CustomProperties=customProperties,  PropertyName = "GuidMovement", MaxLength = 0, IsRequired = true, IsDefaultProperty = false	, SortBy = "GuidMovement", TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("UpdatedDate")) 
{
// UpdatedDate carries Order 119, higher than every other entry here. It is also the column
// GetContextModel sorts by, descending.
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=119, CustomProperties=customProperties,  PropertyName = "UpdatedDate", MaxLength = 0, Nullable= true, IsDefaultProperty = false	, SortBy = "UpdatedDate", IsUpdatedDate=true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("CreatedDate")) 
{
// The audit columns (created and updated date and user) and Bytes are tagged with SystemProperty
// values. Insert mode hides them all.
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=107, CustomProperties=customProperties,  PropertyName = "CreatedDate", MaxLength = 0, IsRequired = true, IsDefaultProperty = false	, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("UpdatedBy")) 
{
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=108, CustomProperties=customProperties,  PropertyName = "UpdatedBy", MaxLength = 0, Nullable= true, IsDefaultProperty = false	, SortBy = "UpdatedBy", SystemProperty = SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("CreatedBy")) 
{
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=109, CustomProperties=customProperties,  PropertyName = "CreatedBy", MaxLength = 0, Nullable= true, IsDefaultProperty = false	, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("Bytes")) 
{
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=110, CustomProperties=customProperties,  PropertyName = "Bytes", MaxLength = 0, Nullable= true, IsDefaultProperty = false	, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("secMemberModuleComp")) 
{
// A composite navigation to secMemberModuleComps. Lookups call GetAll with no parameters, show
// Bytes and store GuidMemberModuleComp, so sorting on this column sorts by
// secMemberModuleComp.Bytes.
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secMemberModuleCompCovers"});customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMemberModuleComp.GuidMemberModuleComp"});customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secMemberModuleComps"});properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=111, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secMemberModuleComp", BusinessObjectSet = "secMemberModuleComps", PropertyNavigationKey="GuidMemberModuleComp", PropertyNavigationText="Bytes", NavigationPropertyType= NavigationPropertyTypes.Composite, GetMethodName="GetAll", GetMethodParameters="", GetMethodDisplayText="Bytes", GetMethodDisplayValue="GuidMemberModuleComp",  CustomProperties=customProperties, PropertyName = "secMemberModuleComp", MaxLength = 0, Nullable= true, IsDefaultProperty = false, SortBy = "secMemberModuleComp.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secMemberModuleComp", IsNavigationProperty= true, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/secMemberModuleComps"});
} 
includeProperty = allProperties;
if (includeProperty || specificProperties.Contains("secMoneyMovement")) 
{
// The required navigation to secMoneyMovements follows the same pattern. It shows Comments and
// stores GuidMovement; filtering goes through secMoneyMovement.GuidMovement.
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>(); customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secMemberModuleCompCovers"});customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMoneyMovement.GuidMovement"});customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secMoneyMovements"});properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order=112, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secMoneyMovement", BusinessObjectSet = "secMoneyMovements", PropertyNavigationKey="GuidMovement", PropertyNavigationText="Comments", NavigationPropertyType= NavigationPropertyTypes.Composite, GetMethodName="GetAll", GetMethodParameters="", GetMethodDisplayText="Comments", GetMethodDisplayValue="GuidMovement",  CustomProperties=customProperties, PropertyName = "secMoneyMovement", MaxLength = 0, IsRequired= true, IsDefaultProperty = false, SortBy = "secMoneyMovement.Comments", TypeName = "SOLLAVOCoreSecurityModel.secMoneyMovement", IsNavigationProperty= true, IsNavigationPropertyMany= false, PathName= "SOLLAVOCoreSecurity/secMoneyMovements"});
} 

				// The list is cached before it is returned, so later callers and any changes they
				// make to IsHidden share these same PropertyDefinition objects.
				_properties = properties;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}
		
		/// <summary>
		/// Gives the layout hook a chance to change or replace the UIModel. Through ref, the
		/// caller's variable then points at whatever model the event args hold.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> uiModel)
		{
			var eventAgrs = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>>() { UIModel = uiModel };
			OnVirtualLayoutSettings(this, eventAgrs);
			// AllFields is applied after the layout hook, so it unhides every property even if the
			// hook hid some. This reads the controller's ContextRequest, not a parameter.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null &&	ContextRequest.ApiWrapper.AllFields)
				eventAgrs.UIModel.Properties.ForEach(p => p.IsHidden = false);

			if (eventAgrs != null)
				uiModel = eventAgrs.UIModel;
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			//Apply Quick Search
			filter = System.Web.HttpUtility.UrlDecode(filter);
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();
			if (contextRequest == null)
			{
				// With no context supplied, a bare one holding only CurrentContext is made, unlike
				// GetByJson, which uses GetContextRequest.
				contextRequest = new ContextRequest(); contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}
			// Paging, ordering, the use mode and the extra parameters go straight to the business
			// layer. This method does no further filtering.
			var list = secMemberModuleCompCoversBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel m = null;
			var models = new List<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>();
			foreach (var item in list)
			{
				m = new Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel();
				m.Bind(item);
				models.Add(m);
			}
			// The Filter context unhides the GuidMemberModuleComp, UpdatedDate and key columns,
			// and the loaded rows are attached before the layout hook runs.
			var uiModel = GetContextModel(UIModelContextTypes.Filter, null);
			uiModel.Items = models;
			Showing(ref uiModel);
			return uiModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Builds the full UI model and keeps only its Items, so list reads still trigger the
			// layout hook through Showing.
			var ui = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return ui.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// This overload and the next both end in the four-argument GetByKey, one with includes
			// = null and the other with contextRequest = null.
			return GetByKey(id, null, contextRequest, dec);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel GetByKey(string id, string includes, bool dec)
		{
			
			return GetByKey(id, includes, null, dec);
		}

		private ControllerEventArgs<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> e = null;
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			// Returns the bound model for the key, or null when the business layer finds nothing.
			// A null id throws at the dash replacement.
			Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel result = null;

			ControllerEventArgs<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> e = null;

			// Dashes in the incoming id become slashes before the key is decoded, matching the
			// encoded key form GetPropertyKey expects.
			var _key = id.Replace("-", "/");
			bool _cancel = false;
			Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel _item = null;
			if (e != null)
			{
				_cancel = e.Cancel;
				_item = e.Item;
			}
			if (!_cancel && _item == null)
			{
			
				Guid _guidMemModuleCompCover = Guid.Empty;

				// With dec set, id must already be a Guid string and new Guid throws
				// FormatException otherwise. Without it, the Guid comes from GetPropertyKey
				// applied to the slash form.
				if (dec)
				{
					_guidMemModuleCompCover =new Guid(id);
				}
				else
				{
					_guidMemModuleCompCover =new Guid(Entities.Utils.GetPropertyKey(_key, null));
				}

			
				result = new Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel();
				// A missing context is filled from the current request here, which is how the
				// overload that passes null still works.
				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}
				// includes and the use mode go unchanged to the business layer's key lookup.
				var item = secMemberModuleCompCoversBR.Instance.GetByKey(_guidMemModuleCompCover, GetUseMode(), contextRequest, includes);
				
				// A missing record returns null straight away, before IsNew is set, so callers
				// must check for null.
				if (item != null)
					result.Bind(item);
				else			
					return null;
			}
			else
			{
				result = _item;
			}
			
			// Marks the model as an existing record rather than one to insert.
			result.IsNew = false;

			return result;
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> GetContextModel(UIModelContextTypes formMode, Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel model)
		{
			// Short form with no decryption and no id.
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel> GetContextModel(UIModelContextTypes formMode, Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel model, bool decript, Guid? id)
		{
			// Builds the UI description of this entity: names, module and routing keys, the key
			// property and a default sort of UpdatedDate descending. Visibility is then adjusted
			// for the form mode and defaults applied last.
			var uiModel = new SOLLAVO.Core.Api.Models.UIModel<Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>(true, "secMemberModuleCompCovers");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secMemberModuleCompCover";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secMemberModuleCompCover";
			uiModel.EntitySetName = "secMemberModuleCompCovers";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secMemberModuleCompCovers";
			uiModel.PropertyKeyName = "GuidMemModuleCompCover";
			// This is the cached list from GetProperties, so the IsHidden changes below alter the
			// shared definitions and stay in place for later UIModels built by this instance.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.DESC;
			switch (formMode)
			{
				case UIModelContextTypes.Insert:
					//Properties
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && (p.SystemProperty != SystemProperties.PrimaryKey)).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.Edit:					
					// Edit unhides everything except the primary key, the foreign keys and "Id",
					// so audit columns such as CreatedDate become visible here, unlike in Insert.
					uiModel.Properties.Where(p => (p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey) && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					if (model != null)
					{																	
					}					
					break;
				case UIModelContextTypes.Show:
					break;
				case UIModelContextTypes.Save:
					break;
				case UIModelContextTypes.Filter:
					//Lookup defaults isHidden = true
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidMemberModuleComp") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidMemberModuleComp").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					//Special Behavior
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidMemModuleCompCover") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidMemModuleCompCover").IsHidden = false;
					}
					break;
				case UIModelContextTypes.Enlist:
					break;
			}
			// Defaults are applied after the mode-specific visibility changes, so they see the
			// final state of the property list.
			SetDefaultProperties(uiModel);
			return uiModel;
		}
		

	}
}
