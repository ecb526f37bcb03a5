/*
 * Exposes secNoSQLMovement records through the framework's API controller base and hands every
 * data operation to the secNoSQLMovementsBR singleton. Create, bulk create, update and delete turn
 * API models into business objects. List, count and key reads bind business objects back into
 * models. List reads go from GetBy to GetByForShow, which queries the business layer, binds each
 * row, wraps the models in a List-mode context model from GetContextModel, and then runs Showing.
 * GetContextModel fills in module, entity and route names, takes property definitions from
 * GetProperties, and adjusts their visibility for the form mode. GetProperties builds its
 * definitions once per controller instance and caches them in _properties, so later calls, and the
 * visibility changes made to them, share the same objects.
 */
using SOLLAVO.Core.Api;
using System.Collections.Generic;
using SOLLAVO.Core.Api.Models;
using System.IO;


using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Web;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;
using secNoSQLMovements = SOLLAVO.Core.Security.Api.Models.secNoSQLMovements;


namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Routes resolve to "SOLLAVOCoreSecurity/secNoSQLMovements"; the area and controller names must
    /// match the AreaAction and ControllerAction set in GetContextModel.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.Area("SOLLAVOCoreSecurity")]
    [Microsoft.AspNetCore.Mvc.Route("[area]/[controller]")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class secNoSQLMovementsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secNoSQLMovements.secNoSQLMovementModel>
    {
		/// <summary>
		/// Event arguments of the base controller's generic type; GetByKey declares a local with
		/// the same name that hides this field inside that method.
		/// </summary>
		private ControllerEventArgs<secNoSQLMovements.secNoSQLMovementModel> e = null;
		/// <summary>
		/// Cache filled by the first GetProperties call on this instance; while it is non-null,
		/// every later call returns this same list, whatever uiModel or specificProperties it is
		/// given.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		#region [ Overrides ]
		/// <summary>
		/// The five On... overrides below have empty bodies, so the filter, export, download,
		/// showing and UI settings events add nothing in this controller; IgnoreApi keeps each
		/// member carrying it out of generated API descriptions.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel>> e)
		{
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel>> e)
		{
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel>> e)
		{
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel>> e)
		{
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel>> e)
		{
		}


        #region [ GenAuthorization ]
        /// <summary>
        /// Returns the ValidResult already carried by the event arguments, so the outcome is
        /// decided entirely by whatever set that value; a null result passes through as null.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}



		/// <summary>
		/// Hands back the same context object it receives, without inspecting or changing it.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}
        #endregion

        #region [ Generated CreateMethods ]
        /// <summary>
        /// Creates one record and shapes the reply by data.ReturnType. Null returns success with no
        /// data, "key" returns only the new model's Id, and any other string returns the whole
        /// model. The test is exact, so "Key" falls into the whole-model branch.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			var model = SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			if (data.ReturnType != null)
			{
				// The reply model is built from Create's return value rather than from the
				// incoming data.Item.
				var modelReturned = new SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel(model);

				if (data.ReturnType == "key")
					return ResolveApiResponse("success", null, null, modelReturned.Id);
				else
					return ResolveApiResponse("success", null, null, modelReturned);
			}
			else
				return ResolveApiResponse("success", null, null, null);
		}

		/// <summary>
		/// Converts every item in data.Items and sends them all in one CreateBulk call; the reply
		/// is always success with no data, and an empty Items list passes an empty list through.
		/// Exceptions are not caught here.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement> list = new List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement>();

			foreach (var model in data.Items)
				list.Add(model.GetBusinessObject());

			SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.CreateBulk(list, contextRequest);

			return ResolveApiResponse("success", null, null, null);
		}
		#endregion

		#region [ Generated GetMethods ]
		/// <summary>
		/// Forwards unchanged to GetByJson, which holds the context and error handling for JSON
		/// list reads.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}


		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// A context that lacks its Company or User is replaced wholesale by GetContextRequest,
			// so a partial context from the caller is discarded rather than completed.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
				contextRequest = GetContextRequest();

			// For non-REST callers, exceptions from GetByJsonBase propagate. Only REST callers get
			// them turned into the JSON object below, which gives status "error" and errCode
			// "exception" but none of the exception's details.
			if (!IsRESTRequest)
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			else
			{
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					// errDescription carries a generic error message.
					return Json(new
					{
						status = "error",
						errCode = "exception",
						errDescription = "An error occurred while processing the request."
					});
				}
			}
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// The filter string goes to the business layer as received, with no decoding, and the
			// count comes back inside the standard success envelope.
			int count = SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// Passes dec as true, so id must already be a plain GUID string; when no record
			// matches, the null model is still wrapped as success with null data.
			var model = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, model);
		}
		#endregion

		#region [ Generated DeleteMethods ]
		/// <summary>
		/// Expects contextRequest and its CustomQuery to be non-null, since both are dereferenced
		/// without checks; the models are always converted first, even when the filter branch then
		/// leaves them unused.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement> list = new List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement>();

			foreach (var model in models)
				list.Add(model.GetBusinessObject());

			try
			{
				// When any CustomQuery filter is present, the delete runs by those filters and the
				// converted list is ignored. For example, one filter plus two models in the body
				// deletes whatever the filter matches, not those two records. With no filters,
				// only the supplied models are deleted.
				if (contextRequest.CustomQuery.Filters.Count > 0)
					SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.Delete(contextRequest.CustomQuery.Filters, contextRequest);
				else
					SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.Delete(list, contextRequest);

				// REST callers get the standard envelope; other callers get plain "ok" on success
				// and a generic error message as JSON on failure.
				if (IsRESTRequest)
					return ResolveApiResponse("success", null, null, null);

				return Content("ok");
			}
			catch (Exception)
			{
				// Any exception is swallowed and reported without its details; REST callers get an
				// error envelope with code "exception", and others get the message serialized as a
				// JSON string.
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				else
					return Json("An error occurred while processing the request.");
			}
		}
		#endregion

		#region [ Generated UpdateMethods ]
		/// <summary>
		/// Applies the models one at a time. A failure part-way leaves the earlier items already
		/// passed to the business layer and skips the rest before the catch reports the error.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement> list = new List<SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement>();

			foreach (var model in models)
				list.Add(model.GetBusinessObject());

			try
			{
				// A non-empty SpecificProperties list sends every item through UpdateAgile,
				// otherwise each goes through Update; the choice is made once for the whole batch,
				// not per item.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var model in list)
						SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.UpdateAgile(model, contextRequest);
				}
				else
				{
					foreach (var model in list)
						SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.Update(model, contextRequest);
				}
				
				if (IsRESTRequest)
					return ResolveApiResponse("success", null, null, null);

				return Content("ok");
			}
			catch (Exception)
			{
				if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				else
					return Json("An error occurred while processing the request.");
			}
		}


        #endregion 
		private void Validations(SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel model)
		{
		}
        #endregion

        #region [ CustomMethods ]


        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		public List<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel> GetAll()
		{
			// Uses an empty filter and a fresh ContextRequest carrying only an ascending
			// ItemsForBulk sort, so the current request's context plays no part; each object is
			// bound into a new model in the order returned.
			var dataBr = SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery() { OrderBy = "ItemsForBulk", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });

			var list = new List<SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel>();

			SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel model = null;

			foreach (var item in dataBr)
			{
				model = new SOLLAVO.Core.Security.Api.Models.secNoSQLMovements.secNoSQLMovementModel();
				model.Bind(item);
				list.Add(model);
			}

			return list;
		}

        #endregion
        #region [ Generated Properties ]
        /// <summary>
        /// Shorter overload: treats the route id as not yet decoded and supplies no explicit id.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			return this.GetProperties(uiModel, false, null, specificProperties);
		}


		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// A null or empty specificProperties means every definition is built; the ||
			// short-circuit in each test below then keeps Contains from running on a null array.
			bool returnAllProperties = true;
			if (specificProperties != null && specificProperties.Length != 0)
				returnAllProperties = false;
			#region [ CustomProperties ]
			var customProperties = new List<CustomProperty>();
			#endregion 
			// Definitions are built only while the cache is empty, so the first caller's
			// specificProperties decide what every later call on this instance receives. For
			// example, a first call asking only for "TotalMove" leaves a one-item cache.
			if ( this._properties == null)
			{
				var properties = new List<PropertyDefinition>();

				var pValue = GetRouteDataOrQueryParam("id");
				if (pValue != null)
				{
					if (!decripted)
						pValue = SOLLAVO.Core.Entities.Utils.GetPropertyKey(pValue.Replace("-", "/"), "GuidNoSQLMovement");
					else
					{
						if (id.HasValue)
							pValue = id.Value.ToString();
					}
				}

				#region [ GuidNoSQLMovement ]
				bool getGuidNoSQLMovementProperty = true;
				bool guidNoSQLMovementIsHidden = false;

				if (!(uiModel.ContextType != SOLLAVO.Core.Api.UIModelContextTypes.Create && uiModel.ContextType != SOLLAVO.Core.Api.UIModelContextTypes.Filter) || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Key)
					guidNoSQLMovementIsHidden = true;


				getGuidNoSQLMovementProperty = returnAllProperties;
				if (getGuidNoSQLMovementProperty || specificProperties.Contains("GuidNoSQLMovement"))
				{
				customProperties = new List<CustomProperty>();
				// The key is always stored hidden and flagged as the Id system property.
				// GetContextModel later unhides it in Filter and List modes but leaves it hidden
				// in Create mode, which skips the Id system property.
				properties.Add(new PropertyDefinition
				{
					IsRequired = true,
					CustomProperties = customProperties,
					PropertyName = "GuidNoSQLMovement",
					MaxLength = 0,
					Order = 100,
					IsDefaultProperty = false,
					IsHidden = true, 
					SortBy = "GuidNoSQLMovement",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/",
					SystemProperty = SystemProperties.Id
					
				});
				}
				#endregion

				#region [ GuidBusinessObject ]
				bool getGuidBusinessObjectProperty = true;
				getGuidBusinessObjectProperty = returnAllProperties;
				if (getGuidBusinessObjectProperty || specificProperties.Contains("GuidBusinessObject"))
				{
				customProperties = new List<CustomProperty>();
				// Only this definition sets IsForeignKey, which keeps it out of the blanket
				// unhiding done in the Filter and Create modes of GetContextModel.
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "GuidBusinessObject",
					MaxLength = 0,
					Nullable = true,
					Order = 101,
					IsForeignKey=true,
					IsDefaultProperty = false,
					SortBy = "GuidBusinessObject",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ ItemsForBulk ]
				bool getItemsForBulkProperty = true;
				getItemsForBulkProperty = returnAllProperties;
				if (getItemsForBulkProperty || specificProperties.Contains("ItemsForBulk"))
				{
				customProperties = new List<CustomProperty>();
				// ItemsForBulk is the only definition flagged as the default property, and GetAll
				// sorts by it.
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "ItemsForBulk",
					MaxLength = 0,
					Nullable = true,
					Order = 102,
					IsDefaultProperty = true,
					SortBy = "ItemsForBulk",
					TypeName = "Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ PlaninglForMove ]
				bool getPlaninglForMoveProperty = true;
				getPlaninglForMoveProperty = returnAllProperties;
				if (getPlaninglForMoveProperty || specificProperties.Contains("PlaninglForMove"))
				{
				customProperties = new List<CustomProperty>();
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "PlaninglForMove",
					MaxLength = 0,
					Nullable = true,
					Order = 103,
					IsDefaultProperty = false,
					SortBy = "PlaninglForMove",
					TypeName = "Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ TotalMove ]
				bool getTotalMoveProperty = true;
				getTotalMoveProperty = returnAllProperties;
				if (getTotalMoveProperty || specificProperties.Contains("TotalMove"))
				{
				customProperties = new List<CustomProperty>();
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "TotalMove",
					MaxLength = 0,
					Nullable = true,
					Order = 104,
					IsDefaultProperty = false,
					SortBy = "TotalMove",
					TypeName = "Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ UpdatedDate ]
				bool getUpdatedDateProperty = true;
				getUpdatedDateProperty = returnAllProperties;
				if (getUpdatedDateProperty || specificProperties.Contains("UpdatedDate"))
				{
				customProperties = new List<CustomProperty>();
				// Order 116 puts UpdatedDate after every other definition, whose orders run from
				// 100 to 110. GetContextModel also uses this field as its default sort.
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "UpdatedDate",
					MaxLength = 0,
					Nullable = true,
					Order = 116,
					IsDefaultProperty = false,
					SortBy = "UpdatedDate",
					IsUpdatedDate=true,
					SystemProperty = SystemProperties.UpdatedDate,
					TypeName = "DateTime",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ CreatedDate ]
				bool getCreatedDateProperty = true;
				getCreatedDateProperty = returnAllProperties;
				if (getCreatedDateProperty || specificProperties.Contains("CreatedDate"))
				{
				customProperties = new List<CustomProperty>();
				// CreatedDate carries a system property, so Filter mode hides it through SetHide
				// after the blanket unhiding, while Create mode unhides it because that system
				// property is not Id.
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "CreatedDate",
					MaxLength = 0,
					Nullable = true,
					Order = 106,
					IsDefaultProperty = false,
					SortBy = "CreatedDate",
					SystemProperty = SystemProperties.CreatedDate,
					TypeName = "DateTime",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ GuidReusableStorageSource ]
				bool getGuidReusableStorageSourceProperty = true;
				getGuidReusableStorageSourceProperty = returnAllProperties;
				if (getGuidReusableStorageSourceProperty || specificProperties.Contains("GuidReusableStorageSource"))
				{
				customProperties = new List<CustomProperty>();
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "GuidReusableStorageSource",
					MaxLength = 0,
					Nullable = true,
					Order = 107,
					IsDefaultProperty = false,
					SortBy = "GuidReusableStorageSource",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ GuidReusableStorageTarget ]
				bool getGuidReusableStorageTargetProperty = true;
				getGuidReusableStorageTargetProperty = returnAllProperties;
				if (getGuidReusableStorageTargetProperty || specificProperties.Contains("GuidReusableStorageTarget"))
				{
				customProperties = new List<CustomProperty>();
				properties.Add(new PropertyDefinition
				{
					CustomProperties = customProperties,
					PropertyName = "GuidReusableStorageTarget",
					MaxLength = 0,
					Nullable = true,
					Order = 108,
					IsDefaultProperty = false,
					SortBy = "GuidReusableStorageTarget",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				});
				}
				#endregion

				#region [ secBusinessObject ]
				bool getsecBusinessObjectProperty = true;
				getsecBusinessObjectProperty = returnAllProperties;
				if (getsecBusinessObjectProperty || specificProperties.Contains("secBusinessObject"))
				{
				customProperties = new List<CustomProperty>();
				// The custom entries name the foreign-key side, the filtering path and the target
				// set. The navigation fields set up a combo over secBusinessObjects, name GetAll
				// as the method that supplies its rows, and show Name while storing
				// GuidBusinessObject.
				customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secNoSQLMovements"});
				customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
				customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
				properties.Add(new PropertyDefinition
				{
					ModuleKey = "SOLLAVOCoreSecurity",
					BusinessObjectKey = "secBusinessObject",
					BusinessObjectSet = "secBusinessObjects",
					PropertyNavigationKey="GuidBusinessObject",
					PropertyNavigationText="Name",
					NavigationPropertyType= NavigationPropertyTypes.Combo,
					GetMethodName = "GetAll",
					GetMethodParameters = "",
					GetMethodDisplayText="Name",
					GetMethodDisplayValue= "GuidBusinessObject",
					CustomProperties = customProperties,
					PropertyName = "secBusinessObject",
					MaxLength = 0,
					Nullable = true,
					Order = 109,
					IsDefaultProperty = false,
					SortBy = "secBusinessObject.Name",
					TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
					IsNavigationProperty = true,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/secBusinessObjects"
				});
				}
				#endregion

				#region [ secNoSQLLogs ]
				bool getsecNoSQLLogsProperty = true;
				getsecNoSQLLogsProperty = returnAllProperties;
				if (getsecNoSQLLogsProperty || specificProperties.Contains("secNoSQLLogs"))
				{
				customProperties = new List<CustomProperty>();
				customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secNoSQLMovement"});
				customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secNoSQLLogs.GuidNoSQLLog" });
				customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secNoSQLLogs" });
				// IsNavigationPropertyMany marks this as a one-to-many link to the log records,
				// sorted by their Message field.
				properties.Add(new PropertyDefinition
				{
					ModuleKey = "SOLLAVOCoreSecurity",
					BusinessObjectKey = "secNoSQLLog",
					BusinessObjectSet = "secNoSQLLogs",
					CustomProperties = customProperties,
					PropertyName = "secNoSQLLogs",
					MaxLength = 0,
					Nullable = true,
					Order = 110,
					IsDefaultProperty = false,
					SortBy = "secNoSQLLogs.Message",
					TypeName = "SOLLAVOCoreSecurityModel.secNoSQLLog",
					IsNavigationProperty = true,
					IsNavigationPropertyMany = true,
					PathName = "SOLLAVOCoreSecurity/secNoSQLLogs"
				});
				}
				#endregion


				// The list is cached by reference, so later changes to its definitions, such as
				// GetContextModel's visibility settings, alter the cached objects themselves.
				this._properties = properties; 
				return this._properties;
			}
			else
				return this._properties;
		}
        #endregion
        #region [ Generated Showing ]


		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secNoSQLMovements.secNoSQLMovementModel> uiModel)
		{

			var args = new MyEventArgs<UIModel<secNoSQLMovements.secNoSQLMovementModel>>() { UIModel = uiModel };

			this.OnVirtualLayoutSettings(this, args);

			// Each link of the chain is checked because ContextRequest or its ApiWrapper may be
			// absent.
			if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
			{
				args.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

			if (args != null)
				uiModel = args.UIModel;
		}

		/// <summary>
		/// Builds the list view: decodes and extends the filter, queries the business layer with
		/// paging, sorting and the current use mode, binds each result into a new model, and wraps
		/// them in a List-mode context model before Showing adjusts visibility.
		/// </summary>
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secNoSQLMovements.secNoSQLMovementModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			// The query is read only when a Request object exists; for example, a filter of
			// "Name=a" with q set to "b" reaches the business layer as "Name=ab".
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();

			// Unlike GetByJson, which fetches a full context, this replaces a missing context with
			// a new one carrying only the current static context.
			if (contextRequest == null)
			{
				contextRequest = new SOLLAVO.Core.My.ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}

			var dataBr = SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

			secNoSQLMovements.secNoSQLMovementModel model = null;
			List<secNoSQLMovements.secNoSQLMovementModel> models = new List<secNoSQLMovements.secNoSQLMovementModel>();
			foreach (var dataObject in dataBr)
			{
				model = new secNoSQLMovements.secNoSQLMovementModel();
				model.Bind(dataObject);
				models.Add(model);
			}

			var uiModel = GetContextModel(UIModelContextTypes.List, null);
			uiModel.Items = models;

			Showing(ref uiModel);

			return uiModel;
		}
		#endregion


		#region [ GetMethods ]
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secNoSQLMovements.secNoSQLMovementModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// Discards the UI metadata built by GetByForShow and returns only the bound models.
			UIModel<secNoSQLMovements.secNoSQLMovementModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			return uiModel.Items;
		}


		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected secNoSQLMovements.secNoSQLMovementModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			// Reads without includes.
			return GetByKey(id, null, contextRequest, dec);
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected secNoSQLMovements.secNoSQLMovementModel GetByKey(string id, string includes, bool dec)
		{
			// Reads with includes but no context, so the main overload falls back to
			// GetContextRequest.
			return GetByKey(id, includes, null, dec);
		}

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected secNoSQLMovements.secNoSQLMovementModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
		{
			secNoSQLMovements.secNoSQLMovementModel model = null;
			ControllerEventArgs<secNoSQLMovements.secNoSQLMovementModel> e = null;

			// A null id throws on this Replace call. Dashes become slashes only for the encoded
			// form; the dec path below parses the original id, so a hyphenated GUID string stays
			// intact.
			var idValue = id.Replace("-", "/");

			var OnVirtualShowingCancel = false;

			secNoSQLMovements.secNoSQLMovementModel OnVirtualShowingModel = null;
			if ( e != null)
			{
				OnVirtualShowingCancel = e.Cancel;
				OnVirtualShowingModel = e.Item;
			}


			if (!OnVirtualShowingCancel && OnVirtualShowingModel == null)
			{
				Guid guid = Guid.Empty;
				if (dec)
				{
					// With dec set, id must be in a format Guid accepts; anything else throws
					// FormatException, which this method does not catch.
					guid = new Guid(id);
				}
				else
				{
					// Otherwise GetPropertyKey turns the slash-restored value back into a key, and
					// that result must itself parse as a Guid.
					guid = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(idValue, null));
				}
				
				model = new secNoSQLMovements.secNoSQLMovementModel();

				// The context is fetched only after the key has parsed, so an unparsable id fails
				// before any context lookup.
				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}

				var businessObject = SOLLAVO.Core.Security.BR.secNoSQLMovementsBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);

				if (businessObject != null)
                    model.Bind(businessObject);
                else
					return null;
			}
			else
			{
				model = OnVirtualShowingModel;
			}

			// IsNew is cleared on every model returned, including one taken from the event branch.
			model.IsNew = false;

			return model;
		}
		#endregion 

		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secNoSQLMovements.secNoSQLMovementModel> GetContextModel(UIModelContextTypes formMode, secNoSQLMovements.secNoSQLMovementModel model)
		{
			// Default entry point: no decoding flag and no id passed on to GetProperties.
			return GetContextModel(formMode, model, false, null);
		}

		#region [ GetContextModel ]
		[Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secNoSQLMovements.secNoSQLMovementModel> GetContextModel(UIModelContextTypes formMode, secNoSQLMovements.secNoSQLMovementModel model, bool decript, Guid? id)
		{
			var uiModel = new UIModel<secNoSQLMovements.secNoSQLMovementModel>(true, "secNoSQLMovements");

			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);

			#region [ Mode and locationForm ]
			uiModel.ContextType = formMode;
			#endregion

			uiModel.Id = "secNoSQLMovement";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secNoSQLMovement";
			uiModel.EntitySetName = "secNoSQLMovements";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secNoSQLMovements";
			uiModel.PropertyKeyName = "GuidNoSQLMovement";
			// Properties are fetched before the switch, so the mode adjustments below act on the
			// cached definitions.
			uiModel.Properties = GetProperties(uiModel, decript, id);
		
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Ascending;

			switch (formMode)
			{
				case UIModelContextTypes.Filter:
					// Filter mode first unhides everything except properties named "Id" and
					// foreign keys, then hides each system property other than Id through SetHide.
					// As a result, GuidNoSQLMovement shows, UpdatedDate and CreatedDate are
					// hidden, and GuidBusinessObject keeps its stored visibility.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList<PropertyDefinition>().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList<PropertyDefinition>().ForEach(p => uiModel.SetHide(p.PropertyName));

					break;
				case UIModelContextTypes.Create:
					// Create mode unhides every property that is not the Id system property, not a
					// foreign key and not named "Id". A null SystemProperty compares unequal to
					// Id, so ordinary fields qualify, and so do both timestamps; GuidNoSQLMovement
					// stays hidden.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && p.IsForeignKey == false && p.PropertyName!="Id").ToList<PropertyDefinition>().ForEach(p => p.IsHidden = false);

					if (model != null)
					{
					}

					break;
				case UIModelContextTypes.PartialEdition:
					break;

				case UIModelContextTypes.Key:
                    break;
				case UIModelContextTypes.List:
					// List mode unhides three columns by name, looking each one up first, so a
					// cache built from specific properties that lacks one of them is skipped
					// without error.
					if (uiModel.Properties.Find(p => p.PropertyName == "ItemsForBulk") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "ItemsForBulk").IsHidden = false;
					}

					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}

					if (uiModel.Properties.Find(p => p.PropertyName == "GuidNoSQLMovement") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidNoSQLMovement").IsHidden = false;
					}

					break;
				case UIModelContextTypes.Unknown:
					break;
				default:
					break;
			}

			// The base defaults are applied last, after all mode-specific changes.
			base.SetDefaultProperties(uiModel);
			return uiModel;
		}
		#endregion
	}
}
