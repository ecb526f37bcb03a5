/*
 * Serves create, bulk-create, read, count, update and delete requests for tutorial records by
 * converting between the API model and the business object and passing persistence to the
 * secTutorialsBR singleton. Reads go through GetByForShow, which loads business objects, binds
 * each into a model and wraps the list in a UI model built by GetContextModel. GetContextModel
 * takes its property metadata from GetProperties, which builds the definitions once and caches
 * them in _properties for the life of the controller instance. Visibility flags on those cached
 * definitions are changed per context type and again by Showing, so later calls on the same
 * instance start from earlier changes. List writes convert every model before calling the business
 * layer and reply through ResolveApiResponse, plain text or JSON depending on IsRESTRequest.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models.secTutorials;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    [Microsoft.AspNetCore.Mvc.Area("SOLLAVOCoreSecurity")]
    [Microsoft.AspNetCore.Mvc.Route("[area]/[controller]")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class secTutorialsController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>
    {
		#region Events

		/// <summary>
		/// The hook overrides in this region have empty bodies, so these base events add no
		/// behavior for this entity; IgnoreApi = true keeps each of them out of the ApiExplorer
		/// description.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>> e)
        {
		}
	
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>> e)
        {
		}
	
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>> e)
        {
		}
	
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>> e)
        {
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>> e)
        {
		}

		/// <summary>
		/// Passes through the result the base computed in e.ValidResult unchanged, so this entity
		/// adds no authorization rule of its own.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
			return e.ValidResult;
		}
		#endregion

		#region Métodos ApiBase
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The business layer returns the stored object, which is re-wrapped only when a return
            // type was asked for.
            SOLLAVO.Core.Security.BusinessObjects.secTutorial bo = SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			
			// A null ReturnType gives a bare success response even though the record was stored;
			// any non-null value builds a model from the stored object first.
			if(data.ReturnType != null)
			{
					SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel item = new SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel(bo);
					
					// The comparison is exact and case-sensitive: "key" returns only item.Id,
					// while "Key", "item" or any other non-null text returns the whole model.
					if(data.ReturnType == "key")
					{
						return ResolveApiResponse("success", null, null,item.Id);
					}
					else
					{
						return ResolveApiResponse("success", null, null,item);
					}
			}
			else
			{
                return ResolveApiResponse("success", null, null);
            }
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// There is no try/catch here, so a failure in conversion or in CreateBulk reaches the
			// caller as an exception rather than as an error response.
			List<SOLLAVO.Core.Security.BusinessObjects.secTutorial> items = new List<SOLLAVO.Core.Security.BusinessObjects.secTutorial>();			
			
			// A null data.Items throws here, before the business layer is reached; an empty list
			// still produces an empty CreateBulk call and a success reply.
			foreach (SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel item in data.Items)
            {
				items.Add(item.GetBusinessObject());
			}
			
            // All items go to the business layer in one call, and no stored object or key is sent
            // back, unlike ApiCreateGen.
            SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse("success", null, null);
        }

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// Forwards every argument unchanged, including extraParams as the same array.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// A context missing either Company or User is replaced as a whole by
			// GetContextRequest, so a partial context passed in by the caller is dropped rather
			// than completed.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = GetContextRequest();
			}

			// Both branches make the same call; they differ only in that REST requests have
			// exceptions turned into an error JSON object, while other callers receive the
			// exception itself.
			if (!IsRESTRequest)
			{
				return this.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else
			{
				try
				{
					return this.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					// The message is generic and carries no exception details.
					return Json(new { status = "error", type = "exception", message = "An error occurred while processing the request." });
				}
			}
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {	
			// The filter is passed as received, with no URL decoding and no "q" query value
			// appended, unlike the filter handling in GetByForShow.
			int  count = SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.GetCount(filter,contextRequest);
			return ResolveApiResponse("success", null, null, count);
        }

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {	
			// Passing true makes GetByKey parse id directly as a Guid, so a value that is not a
			// Guid string throws FormatException; an id with no matching record gives a null item
			// inside a success response.
			SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel item = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, item);
        }
		
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// Every model is converted before the try block, so a conversion failure is not turned
			// into an error response.
			List<SOLLAVO.Core.Security.BusinessObjects.secTutorial> items = new List<SOLLAVO.Core.Security.BusinessObjects.secTutorial>();
			
			foreach (SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel item in models)
            {
				items.Add(item.GetBusinessObject());
			}

            try
            {
                // The whole list goes to the business layer in a single Delete call.
                SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.Delete(items, contextRequest);

                // REST callers get the standard response shape; others get the plain text "ok" or
                // a generic error message as JSON.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null);
                }

                return Content(@"ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }

                return Json("An error occurred while processing the request.");
            }
        }

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// Conversion happens outside the try block, as in ApiDeleteGen, so its exceptions
			// reach the caller.
			List<SOLLAVO.Core.Security.BusinessObjects.secTutorial> items = new List<SOLLAVO.Core.Security.BusinessObjects.secTutorial>();

			foreach (SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel item in models)
            {
				items.Add(item.GetBusinessObject());
			}

            try
            {
                // When the request names specific properties, each item goes through UpdateAgile
                // instead of Update; a null contextRequest or CustomQuery throws here and is
                // caught below as a generic error.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one call at a time, so if the third of five items throws,
                    // the first two have already been passed to the business layer before the
                    // error reply is sent.
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secTutorial item in items)
                    {
                        SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secTutorial item in items)
                    {
                        SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.Update(item, contextRequest);
                    }
                }

                // The reply shapes match ApiDeleteGen: the standard response for REST callers,
                // otherwise the text "ok" or a JSON string with the generic message.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null);
                }

                return Content(@"ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }

                return Json("An error occurred while processing the request.");
            }
        }

		void Validations(SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel model)
        {
		 
		}
		#endregion

		#region Funcionalidades propias

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
        {
			// Returns the argument unchanged.
			return context;
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		public List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> GetAll()
        {
			// Reads with an empty filter and a fresh ContextRequest that sets only the ordering,
			// Name ascending, so no company or user from the current request is passed to the
			// business layer.
			List<SOLLAVO.Core.Security.BusinessObjects.secTutorial> items = SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest{CustomQuery = new SOLLAVO.Core.My.CustomQuery{OrderBy = "Name", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending}});

			List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> models = new List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>();
			SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel model = null;
			// Each business object is bound into a new model with Bind, so the result keeps the
			// business layer's Name ordering and has one model per stored record.
			foreach (SOLLAVO.Core.Security.BusinessObjects.secTutorial item in items)
            {
				model = new SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel();
			    model.Bind(item);
				models.Add(model);
			}

			return models;
		}
		#endregion

		#region Propiedades
		/// <summary>
		/// Caches the property definitions built by the first GetProperties call on this controller
		/// instance; ASP.NET Core creates a controller per request by default, so the cache
		/// normally lasts one request.
		/// </summary>
		List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
		
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
		{
			// Delegates with decripted false and id null.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// A null or empty specificProperties means every definition is included; in that case
			// the `includeProperty ||` checks below short-circuit, so Contains is never called on
			// a null array.
			bool allProperties = true;

			if(specificProperties != null && specificProperties.Length > 0)
            {
				allProperties = false;
			}

			List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

			

			// The cache is checked before the arguments are used, so once _properties is set every
			// later call returns the same list whatever uiModel, specificProperties, decripted or
			// id it receives; a first call limited to a few names also fixes that short list for
			// the rest of the instance's life.
			if (_properties == null)
			{
				List<SOLLAVO.Core.Api.Models.PropertyDefinition> properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
				
				string valueId = GetRouteDataOrQueryParam("id");

				if (valueId != null)
				{
					if (!decripted)
					{
						valueId = SOLLAVO.Core.Entities.Utils.GetPropertyKey(valueId.Replace("-", "/"), "GuidTutorial");
					}
					else
					{
						if (id != null)
							valueId = id.ToString();
					}
				}

				bool includeProperty = true;
				bool userRequired = false;

				if (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Insert || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Update ||
					uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Select)
					userRequired = true;
			
				
				
				includeProperty = allProperties;
				// Each block adds one definition when all properties are wanted or its name is in
				// specificProperties; matching is exact and case-sensitive, so { "Name",
				// "secModule" } yields just the definitions ordered 101 and 108, while "name"
				// matches nothing.
				if (includeProperty || specificProperties.Contains("GuidTutorial"))
				{
					// A fresh customProperties list is made for each definition so no two
					// definitions share one list.
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					// The key property is the only definition that sets IsHidden = true and
					// IsRequired = true here, and it is tagged SystemProperties.Id;
					// GetContextModel uses that tag to keep it hidden on Insert.
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 100 ,CustomProperties = customProperties, PropertyName = "GuidTutorial", MaxLength = 0, IsRequired = true, IsHidden= true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidTutorial", TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}
				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("Name"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					// Name is the only definition marked IsDefaultProperty, and it is the display
					// text used by the module lookup below.
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 101 ,CustomProperties = customProperties, PropertyName = "Name", MaxLength = 255, Nullable = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}
				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("NameKey"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 102 ,CustomProperties = customProperties, PropertyName = "NameKey", MaxLength = 20, Nullable = true, IsDefaultProperty = false, SortBy = "NameKey", TypeName = "String", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}
				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("GuidModule"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					// IsForeignKey excludes GuidModule from the unhide steps GetContextModel runs
					// for Select and Insert, so its IsHidden flag keeps its existing value in
					// those modes.
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 103 
						,IsForeignKey = true
						,CustomProperties = customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}
				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("CreatedBy"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					// The audit columns carry SystemProperty tags; in Select mode GetContextModel
					// passes every tagged property except the Id one to SetHide, so all four of
					// them are hidden there.
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 104 ,CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}
				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("UpdatedBy"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 105 ,CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}
				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("CreatedDate"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 106 ,CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}
				includeProperty = allProperties;
				if (includeProperty || specificProperties.Contains("UpdatedDate"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					

					
					// UpdatedDate has Order 118, above the 108 and 109 given to the navigation
					// properties added after it, and is the only definition flagged IsUpdatedDate;
					// it is also the UI model's default sort column.
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{
						Order = 118 ,CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true 
						, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty= false, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/" });
				}

				// N-1 Custom Properties
				includeProperty = allProperties;
				// The many-to-one link to the module is described for lookups: options come from
				// GetAll with no parameters, display Name and submit GuidModule, and sorting on
				// this column uses the related module's Name.
				if (includeProperty || specificProperties.Contains("secModule"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty{Name = "Fk", Value = "secTutorials"});
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty{Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule"});
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty{Name = "BusinessObjectSetName", Value = "secModules"});
					
					
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition {
						Order = 108						
						,ModuleKey = "SOLLAVOCoreSecurity"	
						,BusinessObjectKey = "secModule"
						,BusinessObjectSet = "secModules"
						,PropertyNavigationKey = "GuidModule"
						,PropertyNavigationText = "Name"
						,NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.PartnerN1
						,GetMethodName = "GetAll"
						,GetMethodParameters = ""
						,GetMethodDisplayText = "Name"
						,GetMethodDisplayValue = "GuidModule"
						,CustomProperties = customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty= true, IsNavigationPropertyMany= false, PathName="SOLLAVOCoreSecurity/secModules" });

				}
				
				// 1-N Custom Properties
				includeProperty = allProperties;
				// The one-to-many link to tutorial items is flagged IsNavigationPropertyMany and,
				// unlike the module link, sets no lookup method; it sorts on the items' ImageUrl.
				if (includeProperty || specificProperties.Contains("secTutorialItems"))
				{
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty{Name = "Fk", Value = "secTutorial"});
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty{Name = "FiltrablePropertyPathName", Value = "secTutorialItems.GuidTutorialItem"});
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty{Name = "BusinessObjectSetName", Value = "secTutorialItems"});
					
					
					properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition {
						Order = 109						
						,ModuleKey = "SOLLAVOCoreSecurity"	
						,BusinessObjectKey = "secTutorialItem"
						,BusinessObjectSet = "secTutorialItems"
						
						,CustomProperties = customProperties, PropertyName = "secTutorialItems", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secTutorialItems.ImageUrl", TypeName = "SOLLAVOCoreSecurityModel.secTutorialItem", IsNavigationProperty= true, IsNavigationPropertyMany= true, PathName="SOLLAVOCoreSecurity/secTutorialItems" });

				}
				
				// Stores the list before returning it, so every caller gets the same list and the
				// same PropertyDefinition objects that later visibility changes act on.
				_properties = properties;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}
		#endregion

		#region MGPC
		SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> e = null;
        
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> uiModel)
		{
			// The hook receives the UI model inside an args object, so it can change properties in
			// place or swap args.UIModel for another model.
			SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>> args = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>> {UIModel = uiModel};
			// Runs before the AllFields check, so a request asking for all fields unhides every
			// property even if the hook hid some.
			OnVirtualLayoutSettings(this, args);
			
			if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
				args.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			
			if(args != null)
			{
				// Writes back through ref, so a UI model replaced by the hook is the one the
				// caller goes on to use.
				uiModel = args.UIModel;
			}

		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			if (this.Request != null)
				if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
					filter += this.Request.Query["q"].ToString();

			// With no context given, a new one is built carrying only the current context, with no
			// company or user filled in, unlike the GetContextRequest fallback used by GetByJson
			// and GetByKey.
			if (contextRequest == null)
			{
				contextRequest = new SOLLAVO.Core.My.ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}
			
			// Paging, ordering and extraParams go to the business layer unchanged; a null pageSize
			// or page is passed on as null.
			List<SOLLAVO.Core.Security.BusinessObjects.secTutorial> boItems = SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel model = null;
			List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> models = new List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>();
			// One new model per business object, in the order the business layer returned them.
			foreach (SOLLAVO.Core.Security.BusinessObjects.secTutorial item in boItems)
			{
				model = new SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel();
				model.Bind(item);
				
				models.Add(model);
			}

			// The Show context model applies the Show visibility rules to the cached definitions
			// before the items are attached.
			SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> uiModel = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.Show, default(SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel));
			uiModel.Items = models;

			// Runs the layout hook and AllFields handling last, so those settings take precedence
			// over the Show rules.
			Showing(ref uiModel);
			
			return uiModel;
            
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// Only the items are kept; the UI model built and adjusted for Show is thrown away.
			SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> model = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return model.Items;
		}
		
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			// Passes null includes, so no related data is requested.
			return GetByKey(id, null, contextRequest, dec);
		}
		
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel GetByKey(string id, string includes, bool dec)
		{
			// Passes a null context, which the full overload replaces with GetContextRequest.
			return GetByKey(id, includes, null, dec);
		}
		
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel model = null;
            SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> args = null;
			
			// The dash-to-slash form is used only when dec is false; with dec true the original id
			// is parsed as it stands.
			string join = id.Replace("-", "/");
			
			bool cancel = false;
			SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel item = null;

			if (args != null)
			{
				cancel = args.Cancel;
				item = args.Item;
			}

			if (!cancel && item == null)
			{
				Guid objKey = Guid.Empty;
				// With dec true, id must already be a Guid string, such as one in the usual
				// hyphenated form; otherwise the slash form goes through Utils.GetPropertyKey with
				// a null property name, and its result must parse as a Guid or the constructor
				// throws.
				if (dec)
                 {
	                 objKey = new Guid(id);
                 }
                 else
                 {
                     objKey = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(join, null));
                 }				

				model = new SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel();
				if (contextRequest == null) {
					contextRequest = GetContextRequest();
				}
				SOLLAVO.Core.Security.BusinessObjects.secTutorial businessObject = SOLLAVO.Core.Security.BR.secTutorialsBR.Instance.GetByKey(objKey, GetUseMode(), contextRequest, includes);

				// A key with no stored record returns null instead of an empty model, so callers
				// must check for null.
				if(businessObject != null)
					model.Bind(businessObject);
				else
					return null;
			}
			else
			{
				model = item;
			}
			
			// Models returned from here always describe an existing record, so IsNew is cleared.
			model.IsNew = false;
			return model;
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel model)
        {
            // Delegates with decript false and id null, so GetProperties leaves the route id as it
            // is.
            return GetContextModel(formMode, model, false, null);
        }

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		private SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel model, bool decript, Guid? id)
        {
			bool catchUrls = true; 
            // The entity set name "secTutorials" is passed to the UIModel constructor along with
            // catchUrls set to true.
            var uiModel = new SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel>(catchUrls, @"secTutorials");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
			
            uiModel.ContextType = formMode;

			uiModel.Id = @"secTutorial";
            uiModel.ModuleKey = @"SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = @"SOLLAVO.Core.Security";
            uiModel.EntityKey = @"secTutorial";
            uiModel.EntitySetName = @"secTutorials";
            uiModel.AreaAction = @"SOLLAVOCoreSecurity";
            uiModel.ControllerAction = @"secTutorials";
            uiModel.PropertyKeyName = "GuidTutorial";

            // No specific property names are passed, so the first call on this instance caches all
            // ten definitions.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            
			// The default sort is newest change first, on UpdatedDate descending.
			uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Desc;

            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.Select:
                    // Select first unhides everything except FK columns and any property named
                    // "Id"; GuidTutorial is unhidden here because its name is not "Id".
                    uiModel.Properties.Where(p => (p.PropertyName != "Id" && !p.IsForeignKey)).ToList().ForEach(p => p.IsHidden = false);
                    // Then every property tagged with a system role other than Id goes through
                    // SetHide, which covers CreatedBy, UpdatedBy, CreatedDate and UpdatedDate; the
                    // null check leaves untagged properties alone.
                    uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Insert:
                    // Insert unhides every property except the Id-tagged key, FK columns and any
                    // property named "Id", so GuidTutorial stays hidden and GuidModule keeps its
                    // existing flag.
                    uiModel.Properties.Where(p => (p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id")).ToList().ForEach(p => p.IsHidden = false);
                    break;
                // Update, Delete and Import leave the flags as they are, which on a reused
                // instance means whatever an earlier mode left on the cached definitions.
                case SOLLAVO.Core.Api.UIModelContextTypes.Update:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Delete:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Import:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Show:
                    // Show unhides only Name, UpdatedDate and GuidTutorial; each Find is
                    // null-checked because the cached list may hold only a subset of the
                    // properties.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidTutorial") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidTutorial").IsHidden = false;
                    }
                    
                    
				     break;
                    default:
                    break;
            }
            // Runs after the mode-specific visibility changes, so any defaults it applies see the
            // flags set above.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
		#endregion
    }
}
