/*
 * Serves create, read, count, update and delete calls for company application history records in
 * the security area, turning request models into business objects and passing them to the shared
 * secCompAppHistoriesBR instance. Reads go through GetByForShow, which loads business objects,
 * binds each to a model and wraps the list in a Show-mode UI model. GetContextModel builds that UI
 * model from GetProperties, whose property definitions are cached in the _properties field on
 * first build. The mode-specific visibility changes therefore alter those cached definitions for
 * the rest of the controller instance's life. Write calls answer with ResolveApiResponse envelopes
 * for REST requests and with plain content otherwise.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Entities;

using SOLLAVO.Core.Security.Api.Models.secCompAppHistories;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
		[ApiController]
    public class secCompAppHistoriesController : SOLLAVO.Core.Api.Controllers.ControllerBase<secCompAppHistoryModel>
    {
		/// <summary>
		/// This override and the four after it have empty bodies, so this controller adds nothing
		/// to the filter, export, download, show and UI-settings events.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secCompAppHistoryModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secCompAppHistoryModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<ContextActionModel<secCompAppHistoryModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secCompAppHistoryModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secCompAppHistoryModel>> e)
		{
		}

		/// <summary>
		/// Returns the authorization result it receives unchanged, so this entity adds no rule of
		/// its own on top of the shared check.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secCompAppHistoryModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
            // The model becomes a business object before the create. The returned business object
            // is then wrapped in a new model only when the caller asked for something back.
            var result = secCompAppHistoriesBR.Instance.Create(data.Item.GetBusinessObject() , contextRequest);
			if(data.ReturnType != null)
			{
				var model = new secCompAppHistoryModel(result);
				// ReturnType "key" returns only the new Id, and any other non-null value returns
				// the whole model. A null ReturnType skips the block and returns a success
				// envelope with no data.
				if(data.ReturnType == "key") return ResolveApiResponse("success", null, null,  model.Id);
				else return ResolveApiResponse("success", null, null,  model);
			}
			return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secCompAppHistoryModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// Every item is converted before anything is written, so a conversion failure stops
			// the call before CreateBulk runs. A null Items list throws in the foreach.
			var result = new List<SOLLAVO.Core.Security.BusinessObjects.secCompAppHistory>();
			foreach(var m in data.Items)
			{
				result.Add(m.GetBusinessObject());
			}
			// One CreateBulk call takes the whole list, and no created data is returned. An empty
			// Items list still reaches CreateBulk with an empty list.
			secCompAppHistoriesBR.Instance.CreateBulk(result, contextRequest);
			return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
			return this.GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected new ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
			// A context missing its company or user is replaced by the one built from the current
			// request, not merged with it.
			if(contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = this.GetContextRequest();
			}

			// Non-REST callers get the base call with no catch, so its exceptions propagate. REST
			// callers get the same call wrapped so that any exception becomes a generic JSON error
			// object.
			if(!this.IsRESTRequest)
			{
				return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}

			try
			{
				return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			catch(Exception)
			{
				return Json(new { status = "error", type = "exception", desc = "An error occurred while processing the request." });
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// The filter string goes to the business layer as received, and the count is returned
			// as the envelope's data.
			var result = secCompAppHistoriesBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, result);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
		{

			// Passing true means the id is parsed directly as Guid text, without the key decoding
			// step. When no record is found the model is null and is still returned inside a
			// success envelope.
			var model = this.GetByKey(id, contextRequest, true);
			 return ResolveApiResponse("success", null, null, model);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secCompAppHistoryModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// The models are converted outside the try, so a conversion failure propagates. Only
			// failures from Delete itself become the generic error reply.
			List<secCompAppHistory> businessobjects = new List<secCompAppHistory>();
			foreach(var m in models)
			{
				businessobjects.Add(m.GetBusinessObject());
			}
			try
			{
				secCompAppHistoriesBR.Instance.Delete(businessobjects, contextRequest);
				// REST callers get a success envelope, and every other caller gets the plain text
				// "ok".
				if(this.IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				return Content("ok");
			}
			catch(Exception) 
			{ 

				if(this.IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				// Non-REST callers get a generic error message serialised as a bare JSON string.
				return Json("An error occurred while processing the request.");
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secCompAppHistoryModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
		 	// As in delete, conversion runs before the try, so only failures from the update calls
		 	// are caught.
		 	List<secCompAppHistory> businessobjects = new List<secCompAppHistory>(); 
			foreach(var m in models)
			{
				businessobjects.Add(m.GetBusinessObject());
			}

			try
			{
				// A non-empty list of specific properties sends each object through UpdateAgile,
				// and an empty list uses the full Update. For example, SpecificProperties
				// ["TotalErrors"] makes every item go through UpdateAgile. Items are updated one
				// by one, so a failure midway leaves the earlier items already updated.
				if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach(var b in businessobjects)
					{
						secCompAppHistoriesBR.Instance.UpdateAgile(b, contextRequest);
					}
				}
				else 
				{
					foreach(var b in businessobjects)
					{
						secCompAppHistoriesBR.Instance.Update(b, contextRequest);
					}
				}
				if(this.IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				return Content("ok");
			}
			catch(Exception) 
			{ 
				if(this.IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				return Json("An error occurred while processing the request.");
			}
		}
		#region Validations
		private void Validations(secCompAppHistoryModel model)
		{
		}
		#endregion
		#region Extended
		#endregion
		#region Actions

		/// <summary>
		/// Returns the given context object unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secCompAppHistoryModel> GetAll()
		{
			// Lists every record with an empty filter, newest TotalCreated first. It uses a fresh
			// ContextRequest rather than the current request's context.
			var results = secCompAppHistoriesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery() {  OrderBy = "TotalCreated", SortDirection = SOLLAVO.Core.Data.SortDirection.Descending } });
			var modelList = new List<secCompAppHistoryModel>();
			secCompAppHistoryModel model = null;
			foreach(var o in results)
			{
				// Each business object is bound into its own new model, so the returned list never
				// shares model instances.
				model = new secCompAppHistoryModel();
				model.Bind(o);
				modelList.Add(model);
			}
			return modelList;
		}
		#endregion

		#region Présentation
		#region Propriétés


		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Shorthand for the main overload: the key is treated as encoded (decripted false) and
			// no explicit id is given.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// A null or empty specificProperties list means all 20 definitions below are built.
			// Otherwise only the named ones are built, in their fixed order.
			bool isBoGetAll = specificProperties == null || specificProperties.Length == 0;

			var customProperties = new List<CustomProperty>();
			// The list is built only on the first call for this controller instance. Later calls
			// return that same list whatever specificProperties they pass, so a first call limited
			// to a subset fixes the subset for the instance.
			if(_properties == null)
			{
				_properties = new List<PropertyDefinition>();
				string currentId = GetRouteDataOrQueryParam("id");
				if(currentId != null)
				{
					if(!decripted)
					{
						currentId = Utils.GetPropertyKey(currentId.Replace("-", "/"), "GuidCompAppHistory");
					}
					else
					{
						if(id.HasValue) currentId = id.Value.ToString();
					}
				}

				bool isKeyOnlyInUrl = false;
				if(uiModel.ContextType == UIModelContextTypes.Filter || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Delete)
					isKeyOnlyInUrl =  true;

				// Id: 
				if(isBoGetAll || specificProperties.Contains("GuidCompAppHistory"))
				{
					// Each definition gets a fresh customProperties list, so definitions never
					// share one list of custom properties.
					customProperties = new List<CustomProperty>();
					
					// The key is required and hidden, and is marked with SystemProperty Id. The
					// Filter branch of GetContextModel leaves it out of hiding, and the Create
					// branch leaves it hidden.
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 100
							,CustomProperties = customProperties
							,PropertyName = "GuidCompAppHistory"
							,MaxLength=0
							,IsRequired=true
							,IsHidden=true
							,SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Id
							,IsDefaultProperty = false
							,SortBy = "GuidCompAppHistory"
							,TypeName = "Guid"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// GuidCompanyModule: 
				if(isBoGetAll || specificProperties.Contains("GuidCompanyModule"))
				{
					customProperties = new List<CustomProperty>();
					
					// IsForeignKey excludes this scalar key from the Filter and Create unhide
					// steps, so its visibility stays as built. Users pick the module through the
					// secCompanyModule navigation definition instead.
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 101
							,IsForeignKey=true
							,CustomProperties = customProperties
							,PropertyName = "GuidCompanyModule"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "GuidCompanyModule"
							,TypeName = "Guid"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Date de statistique: 
				if(isBoGetAll || specificProperties.Contains("StatDate"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 102
							,CustomProperties = customProperties
							,PropertyName = "StatDate"
							,MaxLength=0
							,IsRequired = true
							,IsDefaultProperty = false
							,SortBy = "StatDate"
							,TypeName = "DateTime"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des octets: 
				if(isBoGetAll || specificProperties.Contains("TotalBytes"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 103
							,CustomProperties = customProperties
							,PropertyName = "TotalBytes"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalBytes"
							,TypeName = "Double"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total créés: 
				if(isBoGetAll || specificProperties.Contains("TotalCreated"))
				{
					customProperties = new List<CustomProperty>();
					
					// This is the only definition flagged IsDefaultProperty. The Show branch of
					// GetContextModel makes it visible, and GetAll sorts on it.
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 104
							,CustomProperties = customProperties
							,PropertyName = "TotalCreated"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = true
							,SortBy = "TotalCreated"
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total supprimés: 
				if(isBoGetAll || specificProperties.Contains("TotalDeleted"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 105
							,CustomProperties = customProperties
							,PropertyName = "TotalDeleted"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalDeleted"
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total modifiés: 
				if(isBoGetAll || specificProperties.Contains("TotalUpdated"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 106
							,CustomProperties = customProperties
							,PropertyName = "TotalUpdated"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalUpdated"
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total messages: 
				if(isBoGetAll || specificProperties.Contains("TotalMessages"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 107
							,CustomProperties = customProperties
							,PropertyName = "TotalMessages"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalMessages"
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des octets: 
				if(isBoGetAll || specificProperties.Contains("TotalSumBytes"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 108
							,CustomProperties = customProperties
							,PropertyName = "TotalSumBytes"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalSumBytes"
							,TypeName = "Double"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des Kbytes: 
				if(isBoGetAll || specificProperties.Contains("TotalSumKbytes"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 109
							,CustomProperties = customProperties
							,PropertyName = "TotalSumKbytes"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalSumKbytes"
							,TypeName = "Double"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des Mbytes: 
				if(isBoGetAll || specificProperties.Contains("TotalSumMb"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 110
							,CustomProperties = customProperties
							,PropertyName = "TotalSumMb"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalSumMb"
							,TypeName = "Double"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total Utilisateurs: 
				if(isBoGetAll || specificProperties.Contains("TotalUsers"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 111
							,CustomProperties = customProperties
							,PropertyName = "TotalUsers"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalUsers"
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des Rôles personnalisés: 
				if(isBoGetAll || specificProperties.Contains("TotalCustomRoles"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 112
							,CustomProperties = customProperties
							,PropertyName = "TotalCustomRoles"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalCustomRoles"
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des fichiers en Gb: 
				if(isBoGetAll || specificProperties.Contains("TotalFilesGb"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 113
							,CustomProperties = customProperties
							,PropertyName = "TotalFilesGb"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalFilesGb"
							,TypeName = "Double"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Bytes: 
				if(isBoGetAll || specificProperties.Contains("Bytes"))
				{
					customProperties = new List<CustomProperty>();
					
					// SystemProperty Others makes the Filter branch of GetContextModel hide this
					// property through SetHide, like the other system properties except the key.
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 114
							,CustomProperties = customProperties
							,PropertyName = "Bytes"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "Bytes"
							,SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Others
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Date de création: 
				if(isBoGetAll || specificProperties.Contains("CreatedDate"))
				{
					customProperties = new List<CustomProperty>();
					
					// Marked as the created-date system property, so Filter mode hides it through
					// SetHide.
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 115
							,CustomProperties = customProperties
							,PropertyName = "CreatedDate"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "CreatedDate"
							,SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate
							,TypeName = "DateTime"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Date de mise à jour: 
				if(isBoGetAll || specificProperties.Contains("UpdatedDate"))
				{
					customProperties = new List<CustomProperty>();
					
					// Flagged as the updated-date property. GetContextModel also uses it as the
					// default sort, descending, and unhides it in Show mode.
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 136
							,CustomProperties = customProperties
							,PropertyName = "UpdatedDate"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "UpdatedDate"
							,IsUpdatedDate = true
							,SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate
							,TypeName = "DateTime"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des global octets: 
				if(isBoGetAll || specificProperties.Contains("TotalNowGlobalBytes"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 117
							,CustomProperties = customProperties
							,PropertyName = "TotalNowGlobalBytes"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalNowGlobalBytes"
							,TypeName = "Double"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Total des erreurs: 
				if(isBoGetAll || specificProperties.Contains("TotalErrors"))
				{
					customProperties = new List<CustomProperty>();
					
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 118
							,CustomProperties = customProperties
							,PropertyName = "TotalErrors"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "TotalErrors"
							,TypeName = "Int32"
							,IsNavigationProperty = false
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/"
						});
				}
				// Module: 
				if(isBoGetAll || specificProperties.Contains("secCompanyModule"))
				{
					// The three custom properties name the link set, the path to filter on
					// (secCompanyModule.GuidCompanyModule) and the target business object set.
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompAppHistories" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompanyModule.GuidCompanyModule" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanyModules" });
					// A foreign-key select that loads options with GetAll on secCompanyModules,
					// showing CustomDomain and storing GuidCompanyModule. It sorts on the related
					// CustomDomain. Asking only for "secCompanyModule" yields this definition
					// without the scalar GuidCompanyModule one.
					_properties.Add(
						new PropertyDefinition()
						{
							Order = 119
							,ModuleKey = "SOLLAVOCoreSecurity"
							,BusinessObjectKey = "secCompanyModule"
							,BusinessObjectSet = "secCompanyModules"
							,PropertyNavigationKey = "GuidCompanyModule"
							,PropertyNavigationText = "CustomDomain"
							,NavigationPropertyType = NavigationPropertyTypes.FKSelect
							,GetMethodName = "GetAll"
							,GetMethodParameters = ""
							,GetMethodDisplayText = "CustomDomain"
							,GetMethodDisplayValue = "GuidCompanyModule"
							,CustomProperties = customProperties
							,PropertyName = "secCompanyModule"
							,MaxLength=0
							,Nullable=true
							,IsDefaultProperty = false
							,SortBy = "secCompanyModule.CustomDomain"
							,TypeName = "SOLLAVOCoreSecurityModel.secCompanyModule"
							,IsNavigationProperty = true
							,IsNavigationPropertyMany = false
							,PathName = "SOLLAVOCoreSecurity/secCompanyModules"
						});
				}

				return _properties;
			}
			else 
			{
				return _properties;
			}
		}
		#endregion

		#region Méthodes actions

		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<secCompAppHistoryModel> uiModel)
		{
			// The UI model is wrapped in event args so that the layout-settings hook can change
			// it, or replace it, before it is returned.
			var virtualEventArgs = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secCompAppHistoryModel>>() { UIModel = uiModel };
			OnVirtualLayoutSettings(this, virtualEventArgs);

			// When the API wrapper asks for all fields, every property is unhidden after the hook
			// has run. This overrides any hiding done by the mode or the hook.
			if(base.ContextRequest != null && base.ContextRequest.ApiWrapper != null && (base.ContextRequest.ApiWrapper.AllFields))
			{
				virtualEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			// Writing back through ref passes along a UIModel that the hook swapped into the args,
			// not only changes made to the original object.
			if(virtualEventArgs != null) uiModel = virtualEventArgs.UIModel;
		}
		#endregion
		#endregion

		#region GetBy
		#region GetBy héritage
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override SOLLAVO.Core.Api.Models.UIModel<Models.secCompAppHistories.secCompAppHistoryModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// Add filter from url
			filter = System.Web.HttpUtility.UrlDecode(filter);
			// The query value "q" is appended directly to the decoded filter with no separator.
			// For example, filter "a%20b" and q "x" become "a bx". A null filter decodes to null,
			// and appending turns it into "x".
			if(base.Request != null) if(!String.IsNullOrEmpty(base.Request.Query["q"].ToString())) filter += base.Request.Query["q"].ToString();

            // With no context given, a new one is built from the current context. A given context
            // is used as it is, even without a company or user.
            if(contextRequest == null)
            {
				contextRequest = new SOLLAVO.Core.My.ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
			// The combined filter goes to the business layer.
			var results = secCompAppHistoriesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

			// Each result is bound into a new model, and the list keeps the business layer's order
			// and paging.
			secCompAppHistoryModel model = null;
			List<secCompAppHistoryModel> modelList = new List<secCompAppHistoryModel>();
			foreach(var o in results)
			{
				model = new secCompAppHistoryModel();
				model.Bind(o);
				modelList.Add(model);
			}

			// Every list read gets Show-mode visibility, so TotalCreated, UpdatedDate and the key
			// are unhidden before Showing runs.
			var modelUI = GetContextModel(UIModelContextTypes.Show, null);
			modelUI.Items = modelList;
			Showing(ref modelUI);
			return modelUI;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override System.Collections.Generic.List<Models.secCompAppHistories.secCompAppHistoryModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// Builds the full Show UI model, layout hook included, and returns only its items.
			var modelUI = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return modelUI.Items;
		}

		#endregion
		#endregion

		#region GetByKey
		#region GetByKey héritage


		/// <summary>
		/// Forwards with no includes. The dec flag chooses between a plain Guid string and an
		/// encoded key.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secCompAppHistoryModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			return this.GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secCompAppHistoryModel GetByKey(string id, string includes, bool dec)
		{
			return this.GetByKey(id, includes, null, dec);
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected secCompAppHistoryModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			secCompAppHistoryModel secCompAppHistoryModel = null;
			ControllerEventArgs<secCompAppHistoryModel> e = null;
			// Dashes in the id become slashes before key decoding. For example, "ab-cd" reaches
			// Utils.GetPropertyKey as "ab/cd".
			var guid = id.Replace("-", "/");
			var cancel = e != null && e.Cancel;
			secCompAppHistoryModel model = (e != null ? e.Item : null);
			if(!cancel && model == null)
			{
				Guid g = Guid.Empty;
				if(dec)
				{
					// In decoded mode the id must already be Guid text, and the Guid constructor
					// throws FormatException otherwise.
					g = new Guid(id);
				}
				else
				{
					// In encoded mode, the text returned by Utils.GetPropertyKey must parse as a
					// Guid, or the constructor throws.
					g = new Guid(Utils.GetPropertyKey(guid, null));
				}
				secCompAppHistoryModel = new secCompAppHistoryModel();

				if(contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}
				// includes goes to the business layer with the key. A null result makes the method
				// return null instead of an empty model.
				var result = SOLLAVO.Core.Security.BR.secCompAppHistoriesBR.Instance.GetByKey(g, GetUseMode(), contextRequest, includes);
				if(result != null) secCompAppHistoryModel.Bind(result);
				else
				{
					return null;
				}
			}
			else
			{
				secCompAppHistoryModel = model;
			}
			// Models loaded here are marked as existing records before they are returned.
			secCompAppHistoryModel.IsNew = false;
			return secCompAppHistoryModel;
		}
		#endregion
		#endregion

		#region GetContextModel

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override SOLLAVO.Core.Api.Models.UIModel<Models.secCompAppHistories.secCompAppHistoryModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secCompAppHistories.secCompAppHistoryModel model) 
		{
			// The public override always builds with an encoded key and no explicit id.
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private SOLLAVO.Core.Api.Models.UIModel<Models.secCompAppHistories.secCompAppHistoryModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secCompAppHistories.secCompAppHistoryModel model, bool decript, Guid? id) 
		{
			// Each call builds a new UI model, but its Properties list is the cached _properties,
			// so the visibility changes below persist into later calls on the same controller.
			var uiModel = new SOLLAVO.Core.Api.Models.UIModel<secCompAppHistoryModel>(true, "secCompAppHistories");

			// Mode: Avec ou sans code
			uiModel.UseMode = GetUseMode();
			
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			// These identity strings tie the UI model to the area, the controller route and the
			// key property used by the search form and the links.
			uiModel.Id = "secCompAppHistory";

			// New standard properties
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secCompAppHistory";
			uiModel.EntitySetName = "secCompAppHistories";
			// For the Search form
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secCompAppHistories";
			uiModel.PropertyKeyName = "GuidCompAppHistory";

			// Propriétés
			uiModel.Properties = this.GetProperties(uiModel, decript, id);

			// Set default sort
			uiModel.SortBy = "UpdatedDate";
			// Lists default to the most recently updated records first.
			uiModel.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.DESC;

			switch(formMode)
			{
				case SOLLAVO.Core.Api.UIModelContextTypes.Filter:
				// Filter mode first unhides everything except a property literally named "Id" and
				// foreign keys. It then hides, through SetHide, the system properties other than
				// the key. For example, GuidCompAppHistory stays visible, while Bytes, CreatedDate
				// and UpdatedDate are hidden.
				uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
				uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
				break;

				case SOLLAVO.Core.Api.UIModelContextTypes.Create:
				// Create mode unhides every non-key, non-foreign-key property. A property with no
				// SystemProperty passes the first test because null compares unequal to Id, so the
				// key stays hidden.
				uiModel.Properties.Where(p => (p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id) && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
				if(model != null)
				{
				}
				break;

				case SOLLAVO.Core.Api.UIModelContextTypes.Update:
				break;

				case SOLLAVO.Core.Api.UIModelContextTypes.Delete:
				break;

				case SOLLAVO.Core.Api.UIModelContextTypes.Show:
				// Each Find is checked first because the cached list may hold only a subset of the
				// properties when an earlier call passed specificProperties.
				if(uiModel.Properties.Find(p => p.PropertyName == "TotalCreated") != null)
					uiModel.Properties.Find(p => p.PropertyName == "TotalCreated").IsHidden = false;
				if(uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
				if(uiModel.Properties.Find(p => p.PropertyName == "GuidCompAppHistory") != null)
					uiModel.Properties.Find(p => p.PropertyName == "GuidCompAppHistory").IsHidden = false;
				break;

				case SOLLAVO.Core.Api.UIModelContextTypes.CreateInverse:
				break;

			}
			// Runs after the mode-specific visibility changes, so the shared defaults are applied
			// to the already-adjusted model.
			base.SetDefaultProperties(uiModel);
			return uiModel;
		}
		#endregion

		private ControllerEventArgs<secCompAppHistoryModel> e = null;
		/// <summary>
		/// Cache of property definitions filled by the first GetProperties call and shared by every
		/// UI model this controller instance builds.
		/// </summary>
		private List<PropertyDefinition> _properties = null;
    }	
}
