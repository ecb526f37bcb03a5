/*
 * Exposes secContentBusinessObject records, each carrying GuidContent and GuidBusinessObject keys
 * with navigation to secContent and secBusinessObject, through an ASP.NET Core API controller in
 * the SOLLAVOCoreSecurity area. Create, bulk create, update and delete turn incoming models into
 * business objects with GetBusinessObject and pass them to the secContentBusinessObjectsBR
 * singleton. The outcome is then wrapped by ResolveApiResponse, or by plain content for non-REST
 * callers. Reads go the other way: BR results are bound into models, and list reads are placed in
 * a UIModel from GetContextModel. That model's property definitions come from GetProperties, which
 * caches them in _properties on first use, and its layout is set by context type and by the
 * AllFields flag in Showing.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secContentBusinessObjects;
using SOLLAVO.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http.Extensions;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secContentBusinessObjects;
using SOLLAVO.Core.Security;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Class for web api controller for the API secContentBusinessObject
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secContentBusinessObjectsController : ControllerBase<secContentBusinessObjectModel>
	{
		/// <summary>
		/// Event state read by GetByKey: when it holds an item and is not cancelled, that item is
		/// returned instead of loading from the BR.
		/// </summary>
		private ControllerEventArgs<secContentBusinessObjectModel> e = null;
		/// <summary>
		/// Cache of property definitions, filled by the first GetProperties call on this instance
		/// and returned unchanged by every later call.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secContentBusinessObjectModel>> e)
		{
			// add custom code
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secContentBusinessObjectModel>> e)
		{
			// add custom code
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secContentBusinessObjectModel>> e)
		{
			// add custom code
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secContentBusinessObjectModel>> e)
		{
			// add custom code
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secContentBusinessObjectModel>> e)
		{
			// add custom code
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			// add custom code
			return e.ValidResult;
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secContentBusinessObjectModel> data, ContextRequest contextRequest)
		{
			// The BR creates the record from the converted model, and the returned business object
			// is what gets reported back.
			var item = secContentBusinessObjectsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// ReturnType picks the payload. For example, "key" returns only the new Id, any other
			// non-null value such as "item" returns the whole model, and null returns a success
			// with no payload.
			if (data.ReturnType != null)
			{
				var newItem = new secContentBusinessObjectModel(item);
				if(data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, newItem.Id);
				}
				else
				{
					return ResolveApiResponse("success", null, null, newItem);			
				}
			}
			else
			{
				return ResolveApiResponse("success", null, null, null);			
			}
		}
		
		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secContentBusinessObjectModel> data, ContextRequest contextRequest)
		{
			// Every model is converted before the single CreateBulk call, so a failing conversion
			// stops the request before anything is sent to the BR.
			var items = new List<secContentBusinessObject>();
			foreach(var l in data.Items)
			{
				items.Add(l.GetBusinessObject());
			}
			secContentBusinessObjectsBR.Instance.CreateBulk(items, contextRequest);
			// No created items or keys are returned for bulk creation, only the success status.
			return ResolveApiResponse("success", null, null, null);			
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Delegates to the GetByJson declared below with new, which hides the base version, so
			// the REST error handling there applies.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected new ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// A context with no company or no user is treated as missing and replaced with the
			// request's own context.
			if(contextRequest == null || contextRequest.Company == null || contextRequest.User == null) {
				contextRequest = GetContextRequest();
			}
			// Only REST calls turn exceptions into a JSON error body carrying a generic error
			// message. Other callers get the exception thrown.
			if(!IsRESTRequest)
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else
			{
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch(Exception)
				{
					return Json(new { status = "error", @type = "exception", code = "An error occurred while processing the request." });
				}
			}
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The filter is passed to the BR count as given, with no decoding or "q" appending as
			// in GetByForShow.
			var count = secContentBusinessObjectsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// dec is true, so id must be plain Guid text here. If no record matches, GetByKey
			// yields null and the response is still "success" with a null payload.
			var item = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, item);
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secContentBusinessObjectModel> models, ContextRequest contextRequest)
		{
			// Conversion happens outside the try, so an error while converting a model propagates
			// instead of producing the error response below.
			var items = new List<secContentBusinessObject>();
			foreach(var l in models)
			{
				items.Add(l.GetBusinessObject());
			}
			try
			{
				// All items go to the BR in one Delete call.
				secContentBusinessObjectsBR.Instance.Delete(items, contextRequest);
				if(IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				// Non-REST callers get the literal text "ok" on success and a JSON string on
				// failure.
				return Content("ok");
			}
			catch(Exception)
			{
				if(IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				return Json("An error occurred while processing the request.");
			}
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secContentBusinessObjectModel> models, ContextRequest contextRequest)
		{
			var items = new List<secContentBusinessObject>();
			foreach(var m in models)
			{
				items.Add(m.GetBusinessObject());
			}
			try
			{
				// When the request names specific properties, each item goes through UpdateAgile
				// instead of a full Update. Items are sent one by one, so an exception stops the
				// loop and later items are not sent.
				if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach(var item in items)
					{
						secContentBusinessObjectsBR.Instance.UpdateAgile(item, contextRequest);
					}
				}
				else
				{
					foreach(var item in items)
					{
						secContentBusinessObjectsBR.Instance.Update(item, contextRequest);
					}
				}
				// The REST and non-REST responses match those of ApiDeleteGen.
				if(IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}

				return Content("ok");
			}
			catch(Exception)
			{
				if(IsRESTRequest)
				{	
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}				
				return Json("An error occurred while processing the request.");
			}
		}
		
		void Validations(secContentBusinessObjectModel model)
		{
		}
						
		/// Methods to show
		#region Methods to show

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// use context to validate the authorization and return
			return context;
		}
		
		/// <summary>
		/// Gets all the records of secContentBusinessObject business, ordered by GuidContent
		/// </summary>
		/// <returns>Return a list of secContentBusinessObject</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secContentBusinessObjectModel> GetAll()
		{
			// An empty filter with a fresh ContextRequest, carrying no company or user, asks the
			// BR for every record sorted by GuidContent ascending.
			List<secContentBusinessObject> items = secContentBusinessObjectsBR.Instance.GetBy("",  new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "GuidContent", SortDirection = SortDirection.Ascending } });
			
            List<secContentBusinessObjectModel> returnItems = new List<secContentBusinessObjectModel>();

            secContentBusinessObjectModel returnItem = null;

            foreach (var item in items)
            {                
                // A new model per record, filled by Bind, so returned models do not share state.
                returnItem = new secContentBusinessObjectModel();

				returnItem.Bind(item);
				
				returnItems.Add(returnItem);
                
            }
            return returnItems;
		}
		#endregion

		#region Methods to do the invoke to the BR 

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Delegates with decripted false and no id, so any route "id" would be treated as an
			// encoded key.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// Null or empty specificProperties means all five definitions are built. Otherwise
			// only those whose names are listed are added. Because allProperties is checked first,
			// Contains is never called on a null array.
			var allProperties = true;
			if(specificProperties != null && specificProperties.Length > 0)
			{
				allProperties = false;
			} 
			
			var customProperties = new List<CustomProperty>();

			// The cache is keyed on nothing. Once built, later calls get the same list whatever
			// uiModel, decripted, id or specificProperties they pass. For example, a first call
			// for {"secContent"} leaves every later caller with only that one definition.
			if(_properties == null)
			{
				#region generator
				#pragma warning disable
				var properties = new List<PropertyDefinition>();
				// A route or query "id" is read as a key: with decripted false, dashes become
				// slashes before Utils.GetPropertyKey decodes it; with decripted true, the id
				// argument is used when present.
				var key = GetRouteDataOrQueryParam("id");
				if(key != null)
				{
					if(!decripted)
						key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidContentBusinessObject");
					else
					{
					    if (id.HasValue) key = id.Value.ToString();
					}
				}
				var includeProperty = true;
				var formMode = false;
				// Context types Edit, Add and Show count as form mode.
				if(uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Add || uiModel.ContextType == UIModelContextTypes.Show)
					formMode = true;
				
				#region GuidContent
				// Each section resets customProperties to a new list, so no definition shares its
				// CustomProperties with another.
				includeProperty = allProperties;
				if(includeProperty || specificProperties.Contains("GuidContent"))
				{
					#region CustomProperties
					customProperties = new List<CustomProperty>();
					#endregion

					#region PropertyDefinition
					// Order values 100 to 104 fix the column order of the five definitions.
					// GuidContent is the only one marked as the default property.
					properties.Add(new PropertyDefinition() {
						Order = 100,
						IsForeignKey = true,
						CustomProperties = customProperties,
						PropertyName = "GuidContent",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = true,
						SortBy = "GuidContent",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
					});
					#endregion
				}
				#endregion
				#region GuidBusinessObject
				includeProperty = allProperties;
				if(includeProperty || specificProperties.Contains("GuidBusinessObject"))
				{
					#region CustomProperties
					customProperties = new List<CustomProperty>();
					#endregion

					#region PropertyDefinition
					properties.Add(new PropertyDefinition() {
						Order = 101,
						IsForeignKey = true,
						CustomProperties = customProperties,
						PropertyName = "GuidBusinessObject",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
						SortBy = "GuidBusinessObject",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
					});
					#endregion
				}
				#endregion
				#region GuidContentBusinessObject
				includeProperty = allProperties;
				if(includeProperty || specificProperties.Contains("GuidContentBusinessObject"))
				{
					#region CustomProperties
					customProperties = new List<CustomProperty>();
					#endregion

					#region PropertyDefinition
					// The key column is hidden by default and tagged SystemProperties.UniqueID,
					// which GetContextModel uses to keep it out of the Edit layout and to keep the
					// Add hide step away from it.
					properties.Add(new PropertyDefinition() {
						Order = 102,
						CustomProperties = customProperties,
						PropertyName = "GuidContentBusinessObject",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
						SystemProperty = SystemProperties.UniqueID,
						IsDefaultProperty = false,
						SortBy = "GuidContentBusinessObject",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
					});
					#endregion
				}
				#endregion
				#region secBusinessObject
				includeProperty = allProperties;
				if(includeProperty || specificProperties.Contains("secBusinessObject"))
				{
					#region CustomProperties
					customProperties = new List<CustomProperty>();
					// These three custom properties describe the lookup: the foreign key's set,
					// the path used to filter by the related key, and the related set's name.
					customProperties.Add(new CustomProperty {
						Name = "Fk",
						Value = "secContentBusinessObjects",
					});
					customProperties.Add(new CustomProperty {
						Name = "FiltrablePropertyPathName",
						Value = "secBusinessObject.GuidBusinessObject",
					});
					customProperties.Add(new CustomProperty {
						Name = "BusinessObjectSetName",
						Value = "secBusinessObjects",
					});
					#endregion

					#region PropertyDefinition
					// The related record is shown by its Name and stored by GuidBusinessObject,
					// with options listed through the GetAll method, and sorting follows
					// secBusinessObject.Name.
					properties.Add(new PropertyDefinition() {
						Order = 103,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secBusinessObject",
						BusinessObjectSet = "secBusinessObjects",
						PropertyNavigationKey = "GuidBusinessObject",
						PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.IdAndText,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidBusinessObject",
						CustomProperties = customProperties,
						PropertyName = "secBusinessObject",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
						SortBy = "secBusinessObject.Name",
						TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secBusinessObjects",
					});
					#endregion
				}
				#endregion
				#region secContent
				includeProperty = allProperties;
				if(includeProperty || specificProperties.Contains("secContent"))
				{
					#region CustomProperties
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty {
						Name = "Fk",
						Value = "secContentBusinessObjects",
					});
					customProperties.Add(new CustomProperty {
						Name = "FiltrablePropertyPathName",
						Value = "secContent.GuidContent",
					});
					customProperties.Add(new CustomProperty {
						Name = "BusinessObjectSetName",
						Value = "secContents",
					});
					#endregion

					#region PropertyDefinition
					// The same lookup pattern as secBusinessObject, but shown by Title and keyed
					// by GuidContent, with sorting on secContent.Title.
					properties.Add(new PropertyDefinition() {
						Order = 104,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secContent",
						BusinessObjectSet = "secContents",
						PropertyNavigationKey = "GuidContent",
						PropertyNavigationText = "Title",
						NavigationPropertyType = NavigationPropertyTypes.IdAndText,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Title",
						GetMethodDisplayValue = "GuidContent",
						CustomProperties = customProperties,
						PropertyName = "secContent",
						MaxLength = 0,
						IsRequired = true,
						IsDefaultProperty = false,
						SortBy = "secContent.Title",
						TypeName = "SOLLAVOCoreSecurityModel.secContent",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secContents",
					});
					#endregion
				}
				#endregion

				// The list stored here is the same object handed to callers, so visibility changes
				// made by GetContextModel or Showing stay on the cached definitions.
				_properties = properties;
				#pragma warning restore
				#endregion
				return _properties;
			}
			else
			{
				return _properties;
			}
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secContentBusinessObjectModel> uiModel)
		{
			// The model is wrapped in event args so the layout hook can adjust or replace it
			// before it is copied back through ref.
			var ev = new MyEventArgs<UIModel<secContentBusinessObjectModel>> { UIModel = uiModel };

			// set properties layout by context
			OnVirtualLayoutSettings(this, ev);

			// When the API wrapper asks for all fields, every property is unhidden after the
			// layout hook has run, overriding any hiding it did.
			if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				ev.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			if(ev != null)
			{
				uiModel = ev.UIModel;
			}
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secContentBusinessObjectModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			#region invoke to BR
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			if(Request != null)if(!string.IsNullOrEmpty(Request.Query["q"].ToString()))filter += Request.Query["q"].ToString();
			// Without a context request, a new one bound to the current context is used. An
			// existing one is kept even if it lacks a company or user.
			if(contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}
			// Paging, ordering and the use mode all go to the BR, which returns business objects
			// to be bound into models.
			var items = secContentBusinessObjectsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			#endregion
			
			#region iterator
            secContentBusinessObjectModel returnItem = null;
            var returnItems = new List<secContentBusinessObjectModel>();
            UIModel<secContentBusinessObjectModel> uiModel;
            foreach (var item in items)
            {
                returnItem = new secContentBusinessObjectModel();

				returnItem.Bind(item);
				
				returnItems.Add(returnItem);
                
            }
            #endregion

			
			#region UI model
            // The List context unhides the GuidContent and GuidContentBusinessObject columns.
            uiModel = GetContextModel(UIModelContextTypes.List, null);
			#endregion

			uiModel.Items = returnItems;

			// Showing runs after the items are set, so the layout hook and the AllFields step see
			// the loaded rows.
			Showing(ref uiModel);

			return uiModel;
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secContentBusinessObjectModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Returns only the items and drops the UI layout, though Showing has still run.
			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);					
			return uiModel.Items;
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secContentBusinessObjectModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			return GetByKey(id, null, contextRequest, dec);
		}
		
		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secContentBusinessObjectModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secContentBusinessObjectModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secContentBusinessObjectModel retItem = null;

			var ev = e;
			// Dashes are swapped back to slashes only on the encoded path. A null id throws here
			// whichever path is taken.
			var _id = id.Replace("-", "/");
			// The BR is queried unless e is set, not cancelled and already carries an item. If e
			// is cancelled, ev.Item is returned even when it is null.
			if(!(ev != null && ev.Cancel) && (ev == null || ev.Item == null))
			{
				Guid key = Guid.Empty;
				if(dec)
				{
					// With dec true, id must parse as a Guid, otherwise the Guid constructor
					// throws a FormatException.
					key = new Guid(id);
				}
				else
				{
					key = new Guid(Utils.GetPropertyKey(_id));
				}
				
				retItem = new secContentBusinessObjectModel();
				if(contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}
				// includes is passed through to the BR as given. A missing record returns null
				// instead of an empty model.
				var item = secContentBusinessObjectsBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);						
				if(item != null)
					retItem.Bind(item);
				else
					return null;
			}
			else
			{
				retItem = ev.Item;
			}

			// Loaded or event-supplied models are marked as existing records.
			retItem.IsNew = false;
			return retItem;
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secContentBusinessObjectModel> GetContextModel(UIModelContextTypes formMode, secContentBusinessObjectModel model)
		{
			// Delegates with decript false and no id, so property definitions come from
			// GetProperties on its encoded-key path.
			return GetContextModel(formMode, model, false, null);
		}

		/// <inheritdoc />
		[ApiExplorerSettings(IgnoreApi = true)]
		UIModel<secContentBusinessObjectModel> GetContextModel(UIModelContextTypes formMode, secContentBusinessObjectModel model, bool decript, Guid? id)
		{
			// These keys tie the screen to the SOLLAVOCoreSecurity area and the
			// secContentBusinessObjects controller. Routes and lookups depend on them matching.
			var uiModel = new UIModel<secContentBusinessObjectModel>(true, "secContentBusinessObjects");
			// The use mode, controller reference and override app travel with the model for later
			// rendering and lookups.
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);

			uiModel.ContextType = formMode;
			uiModel.Id = "secContentBusinessObject";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secContentBusinessObject";
			uiModel.EntitySetName = "secContentBusinessObjects";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secContentBusinessObjects";
			uiModel.PropertyKeyName = "GuidContentBusinessObject";
			// No specific properties are passed, so a first call here builds all five definitions.
			// If the cache is already filled, the list it holds is used as is.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			switch(formMode)
			{
				case UIModelContextTypes.Add:
					//Properties layout for add context
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.UniqueID).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.Edit:
					//Properties layout for edit context
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.UniqueID && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					if(model != null)
					{
					}
					break;
				case UIModelContextTypes.Javascript:
					//Properties layout for javascript context
					break;
				case UIModelContextTypes.Show:
					break;
				case UIModelContextTypes.List:
					// properties table
					if(uiModel.Properties.Find(p => p.PropertyName == "GuidContent") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidContent").IsHidden = false;
					}
					if(uiModel.Properties.Find(p => p.PropertyName == "GuidContentBusinessObject") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidContentBusinessObject").IsHidden = false;
					}
					break;
				default: break;
			}
			
            // Default properties are applied after the context-specific layout, and the same model
            // is returned.
            SetDefaultProperties(uiModel);
            return uiModel;
		}
		#endregion
	}
}
#pragma warning restore
