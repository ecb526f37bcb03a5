/*
 * Exposes one entity type, the secCompAppFeature records, over a REST and UI controller built on
 * the generic ControllerBase: create, bulk create, read by filter or key, count, update and
 * delete. Each write path turns API models into business objects with GetBusinessObject and hands
 * them to the singleton secCompAppFeaturesBR. Each read path binds the returned business objects
 * back into models. Reads that feed a UI go through GetContextModel, which builds a UIModel from
 * the property definitions in GetProperties and then shows or hides them by context type. The
 * property list is cached in _properties on the controller instance, so the first GetProperties
 * call fixes the list for every later call on that instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models;
using Microsoft.AspNetCore.Mvc.Filters;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;


namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>		
	/// API
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secCompAppFeaturesController : ControllerBase<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>
	{
		private ControllerEventArgs<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> e = null;

		/// <summary>
		/// Cache for the property definitions built by GetProperties; null until the first call,
		/// then reused for the lifetime of this controller instance.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		#region Events

		/// <summary>
		/// Overrides of base hooks with empty bodies: the UI model or action model passed in leaves
		/// each of them unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
			// Authorization adds no rule of its own: whatever validity result the base computed is
			// returned as is.
			return e.ValidResult;
        }

		#endregion
        
		#region API Methods

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> data, My.ContextRequest contextRequest)
		{
			// Create is a single business-rule call; the request's ReturnType then only decides
			// how much of the stored result goes back to the caller.
			BusinessObjects.secCompAppFeature businessObjectResult;
			businessObjectResult = Security.BR.secCompAppFeaturesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			// Three outcomes: ReturnType null gives a success response with no payload; exactly
			// "key" gives only the new record's Id; any other non-null value, such as "Key" or
			// "full", gives the whole bound model, because the comparison is ordinal and
			// case-sensitive.
			if (data.ReturnType != null)
			{
				// The model is built from the object the business rule returned, not from the
				// request item, so values set during creation appear in the response.
				Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel secCompAppFeatureModel = new Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel(businessObjectResult);

				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, secCompAppFeatureModel.Id);
				}
				else
				{
					return ResolveApiResponse("success", null, null, secCompAppFeatureModel);
				}
			}
			else
			{
				return ResolveApiResponse("success", null, null, null);
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> data, My.ContextRequest contextRequest)
		{
			// Every item is converted before the business rule is called, so an item that fails
			// conversion stops the request before anything is created.
			List<BusinessObjects.secCompAppFeature> listBusinessObject = new List<BusinessObjects.secCompAppFeature>();
			foreach (Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel Model in data.Items)
			{
				listBusinessObject.Add(Model.GetBusinessObject());
			}
			// The whole list goes to CreateBulk in one call; no per-item result is returned, only
			// a bare success response.
			Security.BR.secCompAppFeaturesBR.Instance.CreateBulk(listBusinessObject, contextRequest);
			
			return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, object[] extraParams)
		{
			// API entry point for filtered lists; it defers to GetByJson so the context fallback
			// and REST error handling below apply.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, object[] extraParams)
		{
			// The request context is replaced with the controller's own whenever it is null or
			// lacks a company or a user; with a null contextRequest the first test short-circuits,
			// so the later member reads never touch null.
			if (contextRequest == null || (contextRequest != null && contextRequest.Company == null) || contextRequest.User == null)
			{
				contextRequest = GetContextRequest();
			}

			// Non-REST calls let exceptions from GetByJsonBase propagate to the caller; only REST
			// calls are caught and turned into a JSON error body.
			if (IsRESTRequest == false)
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
					// The error body carries only a generic message, without exception details.
					return Json(new { status = "error", type = "exception", message = "The request could not be processed." });
				}
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, My.ContextRequest contextRequest)
		{
			// The filter string is passed to the business rule unchanged; the count comes back as
			// the success payload.
			int intAPIResult = Security.BR.secCompAppFeaturesBR.Instance.GetCount(filter, contextRequest);
			
			return ResolveApiResponse("success", null, null, intAPIResult);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, My.ContextRequest contextRequest)
		{
			// dec is true here, so the id must already be a plain Guid string; GetByKey parses it
			// with new Guid, which throws FormatException on any other format. A missing record
			// yields a success response with a null payload.
			Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel modelResult = GetByKey(id, contextRequest, true);

			return ResolveApiResponse("success", null, null, modelResult);
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> models, My.ContextRequest contextRequest)
		{
			// Conversion runs outside the try block, so a failure in GetBusinessObject is not
			// caught by the handler below.
			List<BusinessObjects.secCompAppFeature> listBusinessObjects = new List<BusinessObjects.secCompAppFeature>();
			foreach (var model in models)
			{
				listBusinessObjects.Add(model.GetBusinessObject());
			}

			try
			{
				// All records go to the business rule in one Delete call.
				Security.BR.secCompAppFeaturesBR.Instance.Delete(listBusinessObjects, contextRequest);
     
				// REST callers get the standard response envelope; other callers get the plain
				// text "ok" or an anonymous JSON error object.
				if (IsRESTRequest) return ResolveApiResponse("success", null, null, null);

				return Content("ok");
			}
			catch (Exception)
			{
				if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);

				return Json(new { status = "error", type = "exception", message = "An error occurred while processing the request." });
			}
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> models, My.ContextRequest contextRequest)
		{
			// Conversion again happens before the try block, so its exceptions are not turned into
			// the error responses below.
			List<BusinessObjects.secCompAppFeature> listBusinessObjects = new List<BusinessObjects.secCompAppFeature>();
			foreach (var model in models)
			{
				listBusinessObjects.Add(model.GetBusinessObject());
			}

			try
			{
				// When the request names specific properties, each item goes through UpdateAgile,
				// otherwise through Update. A non-empty SpecificProperties list, for example one
				// holding only Bytes, selects UpdateAgile for every item in the request.
				// CustomQuery and SpecificProperties are read without a null check, so both must
				// be set on the context.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					// Items are updated one call at a time; an exception stops the loop at that
					// item, so items after it are never sent and the caller gets the error
					// response.
					foreach (var item in listBusinessObjects)
					{
						Security.BR.secCompAppFeaturesBR.Instance.UpdateAgile(item, contextRequest);
					}
				}
				else
				{
					foreach (var item in listBusinessObjects)
					{
						Security.BR.secCompAppFeaturesBR.Instance.Update(item, contextRequest);
					}
				}
				     
				if (IsRESTRequest) return ResolveApiResponse("success", null, null, null);

				return Content("ok");
			}
			catch (Exception)
			{
				if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);

				return Json(new { status = "error", type = "exception", message = "An error occurred while processing the request." });
			}           
		}

		private void Validations(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel model)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// Returns the context object it is given, unchanged.
			return context;
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		public List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> GetAll()
		{
			// Reads every record with an empty filter and a fresh context that carries only
			// ordering: ascending by Bytes. No company or user is set on that context.
			List<BusinessObjects.secCompAppFeature> listBusinessObject = Security.BR.secCompAppFeaturesBR.Instance.GetBy("",
				new My.ContextRequest() { CustomQuery = new My.CustomQuery() { OrderBy = nameof(BusinessObjects.secCompAppFeature.Bytes), SortDirection = SortDirection.Ascending } }
				);
			List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> listModel = new List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>();

			Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel model = null;
			// Each business object is bound into a new model, keeping the business rule's order;
			// an empty result gives an empty list, not null.
			foreach (var bo in listBusinessObject)
			{
				model = new Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel();
				model.Bind(bo);
				listModel.Add(model); 
			}

			return listModel;
		}
		#endregion

		#region Get Properties

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Convenience overload: not decrypted and no explicit id.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{			
			// A null or empty specificProperties array means every definition is built; otherwise
			// only the named ones are. For example, ["Bytes", "secModule"] yields two definitions,
			// Bytes with Order 106 and secModule with Order 111.
			bool addAllProperties = true;
			if (specificProperties != null && specificProperties.Length > 0) addAllProperties = false;

			// Each branch below replaces this list with its own, so definitions never share a
			// CustomProperties list.
			List<CustomProperty> customProperties = new List<CustomProperty>();

			// Building happens only on the first call. Later calls return the cached list whatever
			// uiModel, decripted, id or specificProperties they pass, and callers that change
			// IsHidden on the returned objects change the cached ones.
			if (_properties == null)
			{
				List<PropertyDefinition> properties = new List<PropertyDefinition>();

				// The id from the route or query string is resolved here, but routeId is not read
				// again in this method.
				string routeId = GetRouteDataOrQueryParam("id");

				if (routeId != null)
				{
					// Without decryption the route id has '-' replaced by '/' before the key is
					// extracted for GuidCompAppFeature; with decryption an explicit id, when
					// given, takes its place.
					if (!decripted)
					{
						routeId = Entities.Utils.GetPropertyKey(routeId.Replace("-", "/"), nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidCompAppFeature));
					}
					else
					{
						if (id != null) routeId = id.Value.ToString();
					}
				}
                
				bool addBelongPropertyName = true;
				bool addForeignKeys = false;
				if (uiModel.ContextType == UIModelContextTypes.GridTable || uiModel.ContextType == UIModelContextTypes.Details || uiModel.ContextType == UIModelContextTypes.ChartEditor)
					addForeignKeys = true;  
                                
				// PropertyKey
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidCompAppFeature)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = false,
						Order = 100,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidCompAppFeature),
						TypeName = nameof(System.Guid),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						IsHidden = true,
						IsRequired = true,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidCompAppFeature),
						SystemProperty = SystemProperties.PropertyKey
					});
				}
				// Property foreignkey
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidFeatureConcept)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 101,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidFeatureConcept),
						TypeName = nameof(System.Guid),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
                        
						IsForeignKey = true,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidFeatureConcept),
					});
				}
				// Property foreignkey
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidCompanyModule)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 102,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidCompanyModule),
						TypeName = nameof(System.Guid),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
                        
						IsForeignKey = true,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidCompanyModule),
					});
				}
				// Property foreignkey
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidModule)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 103,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidModule),
						TypeName = nameof(System.Guid),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
                        
						IsForeignKey = true,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.GuidModule),
					});
				}
				// Property
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.DiscountPrecent)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 104,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.DiscountPrecent),
						TypeName = nameof(System.Decimal),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.DiscountPrecent)
					});
				}
				// Property
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.FromDateTime)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 105,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.FromDateTime),
						TypeName = nameof(System.DateTime),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.FromDateTime)
					});
				}
				// Property
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.Bytes)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 106,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.Bytes),
						TypeName = nameof(System.Int32),
						IsDefaultProperty = true,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.Bytes),
						SystemProperty = SystemProperties.Size
					});
				}
				// Property
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.CreatedDate)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 107,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.CreatedDate),
						TypeName = nameof(System.DateTime),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						SortBy = "CreatedDate",
						SystemProperty = SystemProperties.Createdate,
					});
				}
                
				// Property
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.UpdatedDate)))
				{
					customProperties = new List<CustomProperty>();
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 124,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.UpdatedDate),
						TypeName = nameof(System.DateTime),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						SortBy = "UpdatedDate",
						IsUpdatedDate = true,
						SystemProperty = SystemProperties.ModifiedDate,
					});
				}
                
				// Property Navigation
				if (addAllProperties || specificProperties.Contains("secCompany"))
				{
					customProperties = new List<CustomProperty>();

					// The custom properties record the foreign-key set name, the dotted path used
					// when filtering by this relation, and the related business-object set name.
					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompAppFeatures" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName" , Value = "secCompanies" });
                    
					properties.Add(new PropertyDefinition()
					{
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secCompany",
						BusinessObjectSet = "secCompanies",
						PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.DropDown,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidCompany",
						MaxLength = 0,
						Nullable = true,
						Order = 109,
						CustomProperties = customProperties,
						PropertyName = "secCompany",
						TypeName = "SOLLAVOCoreSecurityModel." + "secCompany",
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/secCompanies" ,
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						SortBy = "secCompany" + ".Name",
					});
				}            
				// Property Navigation
				if (addAllProperties || specificProperties.Contains("secFeatureConcept"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompAppFeatures" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secFeatureConcept.GuidFeatureConcept" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName" , Value = "secFeatureConcepts" });
                    
					properties.Add(new PropertyDefinition()
					{
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secFeatureConcept",
						BusinessObjectSet = "secFeatureConcepts",
						PropertyNavigationKey = "GuidFeatureConcept",
                        PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.DropDown,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidFeatureConcept",
						MaxLength = 0,
						Nullable = true,
						Order = 110,
						CustomProperties = customProperties,
						PropertyName = "secFeatureConcept",
						TypeName = "SOLLAVOCoreSecurityModel." + "secFeatureConcept",
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/secFeatureConcepts" ,
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						SortBy = "secFeatureConcept" + ".Name",
					});
				}            
				// Property Navigation
				if (addAllProperties || specificProperties.Contains("secModule"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompAppFeatures" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName" , Value = "secModules" });
                    
					properties.Add(new PropertyDefinition()
					{
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secModule",
						BusinessObjectSet = "secModules",
						PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
						NavigationPropertyType = NavigationPropertyTypes.DropDown,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidModule",
						MaxLength = 0,
						Nullable = true,
						Order = 111,
						CustomProperties = customProperties,
						PropertyName = "secModule",
						TypeName = "SOLLAVOCoreSecurityModel." + "secModule",
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/secModules" ,
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						SortBy = "secModule" + ".Name",
					});
				}            
				// Property Navigation
				if (addAllProperties || specificProperties.Contains("secCompanyModule"))
				{
					customProperties = new List<CustomProperty>();

					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompAppFeatures" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompanyModule.GuidCompanyModule" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName" , Value = "secCompanyModules" });
                    
					properties.Add(new PropertyDefinition()
					{
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secCompanyModule",
						BusinessObjectSet = "secCompanyModules",
						PropertyNavigationKey = "GuidCompanyModule",
                        PropertyNavigationText = "CustomDomain",
						NavigationPropertyType = NavigationPropertyTypes.DropDown,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "CustomDomain",
						GetMethodDisplayValue = "GuidCompanyModule",
						MaxLength = 0,
						Nullable = true,
						Order = 112,
						CustomProperties = customProperties,
						PropertyName = "secCompanyModule",
						TypeName = "SOLLAVOCoreSecurityModel." + "secCompanyModule",
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/secCompanyModules" ,
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						SortBy = "secCompanyModule" + ".CustomDomain",
					});
				}
                
				// Computed Property
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.Price)))
				{
					customProperties = new List<CustomProperty>();
                    
					customProperties.Add(new CustomProperty() { Name = "ComputedLinq", Value = "true" });
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 113,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.Price),
						TypeName = nameof(System.Decimal),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.Price)
					});
				}
                
				// Computed Property
				if (addAllProperties || specificProperties.Contains(nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.TotalPrice)))
				{
					customProperties = new List<CustomProperty>();
                    
					customProperties.Add(new CustomProperty() { Name = "ComputedLinq", Value = "true" });
                    
					properties.Add(new PropertyDefinition()
					{
						MaxLength = 0,
						Nullable = true,
						Order = 114,
						CustomProperties = customProperties,
						PropertyName = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.TotalPrice),
						TypeName = nameof(System.Decimal),
						IsDefaultProperty = false,
						PathName = "SOLLAVOCoreSecurity/",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						SortBy = nameof(Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel.TotalPrice)
					});
				}
				// The finished list is stored before returning, so the next call takes the else
				// branch and gets this same list object.
				_properties = properties;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}
		#endregion
		#region Chart Values Events

		#endregion

		#region Layout Methods
		/// <summary>
		/// Runs the layout hook on the UI model and then, if the request's API wrapper asks for all
		/// fields, clears IsHidden on every property.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> uiModel)
		{
			MyEventArgs<UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>> e = new MyEventArgs<UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>>() { UIModel = uiModel };

			// The base layout hook runs first, so the AllFields override below wins over whatever
			// the hook hides.
			OnVirtualLayoutSettings(this, e);

			// Each link in the chain is null-checked, so a missing ContextRequest or ApiWrapper
			// simply leaves visibility as the hook set it.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

			if (e != null) uiModel = e.UIModel;
		}
		#endregion
		#region Get By

		/// <summary>
		/// Builds a ReportEditor UI model holding the filtered records: the filter is combined with
		/// the query value, the business rule reads the page, each result is bound into a model,
		/// and Showing applies layout and visibility.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();

            // A null context is replaced with a new one holding only the current context, not the
            // company and user fallback used in GetByJson.
            if (contextRequest == null)
            {
                contextRequest = new My.ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }

			// Paging, ordering and the use mode from GetUseMode are all passed through; the order
			// in which the business rule returns records is kept in listModel.
			List<BusinessObjects.secCompAppFeature> listBusinessObject = Security.BR.secCompAppFeaturesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            
			Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel model = null;
			List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> listModel = new List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>();
			foreach (var bo in listBusinessObject)
			{
				model = new Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel();
				model.Bind(bo);
				listModel.Add(model); 
			}

			// The UI model is built with no current record; its property list comes from the cache
			// once GetProperties has run.
			UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> uiModel = GetContextModel( UIModelContextTypes.ReportEditor, null);
			uiModel.Items = listModel;

			Showing(ref uiModel);

			return uiModel;
		}
		#endregion

		#region Get By Expression

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
		{
			// List reads go through the full UI path, including the layout hook and the AllFields
			// override, and only the items are returned.
			UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}

		#endregion
		#region Get By Key

		[ApiExplorerSettings(IgnoreApi = true)]
		protected Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel GetByKey(string id, My.ContextRequest contextRequest, bool dec)
		{
			// Overload without includes; a null contextRequest is filled in later by the main
			// GetByKey.
			return GetByKey(id, null, contextRequest, dec);
		}
        
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel GetByKey(string id, string includes, bool dec)
		{
			// Overload without a context; the main GetByKey fills it with GetContextRequest.
			return GetByKey(id, includes, null, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel GetByKey(string id, string includes, My.ContextRequest contextRequest, bool dec)
		{
			Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel model = null;
			ControllerEventArgs<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> e = null;

			// routeId is used only when dec is false. For example, an id with '-' characters has
			// them replaced by '/' before the key is extracted.
			string routeId = id.Replace("-", "/");

			bool cancel = false;
			Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel item = null;
			if (e != null)
			{
				cancel = e.Cancel;
				item = e.Item;
			}

			// cancel is false and item is null here, so this branch runs and the record is loaded
			// from the business rule.
			if (!cancel && item == null)
			{
				Guid key = Guid.Empty;
                
				// With dec set, the id is parsed directly as a Guid; otherwise the transformed
				// route id is passed through Entities.Utils.GetPropertyKey and its result is
				// parsed. Either parse throws if the text is not a Guid.
				if (dec)
				{
					key = new Guid(id);
				}
				else
				{
					key = new Guid(Entities.Utils.GetPropertyKey(routeId, null));
				}
				model = new Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel();

				// The context is resolved only after the key has parsed, so a bad id fails before
				// any context work.
				if (contextRequest == null)
                {
					contextRequest = GetContextRequest();
                }

				// includes is passed through to the business rule unchanged and may be null.
				BusinessObjects.secCompAppFeature businessObjectSecCompAppFeatureResult = Security.BR.secCompAppFeaturesBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);

				// A missing record returns null to the caller instead of an empty model.
				if (businessObjectSecCompAppFeatureResult != null)
					model.Bind(businessObjectSecCompAppFeatureResult);
				else
					return null;
			}
			else
			{
				model = item;
			}
            
			// Any model returned from here is marked as existing, not new.
			model.IsNew = false;

			return model;
		}

		#endregion
		#region Get Model

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> GetContextModel(UIModelContextTypes formMode, Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel model)
		{
			// Default overload: no decryption and no explicit id are passed to GetProperties.
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> GetContextModel(UIModelContextTypes formMode, Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel model, bool decript, Guid? id)
		{
			// The entity set name, module key, controller and area names set here identify this
			// entity to the shared UI code; PropertyKeyName must match the key property defined in
			// GetProperties.
			UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel> uiModel = new UIModel<Security.Api.Models.secCompAppFeatures.secCompAppFeatureModel>(true, "secCompAppFeatures");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp();
			uiModel.ContextType = formMode;

			uiModel.Id = "secCompAppFeature";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secCompAppFeature";
			uiModel.EntitySetName = "secCompAppFeatures";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secCompAppFeatures";
			uiModel.PropertyKeyName = "GuidCompAppFeature";
			// decript and id reach GetProperties only on the first call for this controller
			// instance, because of the cache.
			uiModel.Properties = GetProperties(uiModel, decript, id);
						
			// Default sort: most recently updated first.
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;

			switch (formMode)
			{
				case UIModelContextTypes.GridTable:
					// GridTable shows everything except Id and foreign keys, then hides each
					// system property other than the key. For example, GuidCompAppFeature becomes
					// visible, while Bytes (Size), CreatedDate and UpdatedDate go through SetHide,
					// and the navigation properties become visible.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PropertyKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

					break;

				case UIModelContextTypes.Details:
					// Details shows every property that is not the key, not a foreign key and not
					// named Id, then hides the two computed prices.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PropertyKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					// These lookups are not null-checked, so in this context the property list
					// must contain Price and TotalPrice.
					uiModel.Properties.Find(p => p.PropertyName == "Price").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "TotalPrice").IsHidden = true;
					
					if (model != null)
					{
					}
					break;

				case UIModelContextTypes.Calendar:

					break;

				case UIModelContextTypes.ChartEditor:

					break;

				case UIModelContextTypes.ReportEditor:
					// The report view unhides Bytes, UpdatedDate and the key; each is looked up
					// first, so a property missing from the cached list is simply skipped.
					if (uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
					}
                    
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
                    
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompAppFeature") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidCompAppFeature").IsHidden = false;
					}

					break;

				case UIModelContextTypes.Unknow:

					break;
			}
			              
			// Defaults are applied after the context switch, once the visibility for the chosen
			// context has been set.
			SetDefaultProperties(uiModel);
   
			return uiModel;
		}

		#endregion

		#region Charts

		#endregion
	}
}
