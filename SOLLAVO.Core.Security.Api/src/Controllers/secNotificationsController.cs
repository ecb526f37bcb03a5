/*
 * Exposes the security area's notification records through a generic API controller. Create, bulk
 * create, query, count, fetch by key, update and delete each turn incoming models into business
 * objects, pass them to the shared secNotificationsBR instance, and wrap the outcome with
 * ResolveApiResponse or a plain result. Reads for display run GetByForShow, which fetches from the
 * business rule, binds each object into a model and places the list in a Section context model
 * built by GetContextModel. GetContextModel takes its field metadata from GetProperties, which
 * builds the list once per controller instance and keeps it in _properties, then sets visibility
 * flags by form mode. Showing applies the layout hook and the all-fields switch last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secNotifications;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secNotificationsController : ControllerBase<secNotificationModel>
	{
		private ControllerEventArgs<secNotificationModel> e = null;
		/// <summary>
		/// Holds the definitions built by GetProperties. Once set, it is returned as is for every
		/// later call on this controller instance, whatever properties, key or decryption flag are
		/// passed.
		/// </summary>
		private List<PropertyDefinition> _properties = null;
		
		#region Overridable Methods
		/// <summary>
		/// These overrides have empty bodies, so the named UI events do nothing extra in this
		/// controller.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		///<inheritdoc />
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secNotificationModel>> e)
		{
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		///<inheritdoc />
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secNotificationModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		///<inheritdoc />
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secNotificationModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		///<inheritdoc />
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secNotificationModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		///<inheritdoc />
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secNotificationModel>> e)
		{
		}
		#endregion
		
		/// <summary>
		/// Returns the authorization result already carried by the event arguments, so this
		/// controller adds no rule of its own.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
            return e.ValidResult;
		}

		/// <summary>
		/// Converts the single incoming model to a business object and creates it. ReturnType
		/// chooses what comes back: "key" returns only the new Id, any other non-null value returns
		/// the whole model, and null returns success with no data.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<Models.secNotifications.secNotificationModel> data, ContextRequest contextRequest)
		{
			var newItem = secNotificationsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// A null ReturnType means the caller wants no data back, so the created object is not
			// wrapped in a model.
			if (data.ReturnType != null)
			{
				var item = new secNotificationModel(newItem);
				// The comparison is exact and case-sensitive. "Key" or "item" both fall to the
				// else branch and return the full model rebuilt from the created business object.
				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, item.Id);
				}
				else
				{
					return ResolveApiResponse("success", null, null, item);
				}
			}
			else
			{
				return ResolveApiResponse("success", null, null, null);
			}
		}
		/// <summary>
		/// Converts every model first, then hands the whole list to CreateBulk in one call. Unlike
		/// ApiCreateGen, it ignores ReturnType and always answers success with no data. Exceptions
		/// from conversion or CreateBulk are not caught here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secNotifications.secNotificationModel> data, ContextRequest contextRequest)
		{
			List<BusinessObjects.secNotification> list = new List<BusinessObjects.secNotification>();
			foreach (Models.secNotifications.secNotificationModel model in data.Items)
			{
				list.Add(model.GetBusinessObject());
			}
			secNotificationsBR.Instance.CreateBulk(list, contextRequest);
			return ResolveApiResponse("success", null, null, null);
		}

		/// <summary>
		/// Delegates unchanged to GetByJson, which settles the context and the error handling.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// A context lacking a company or a user is replaced as a whole by GetContextRequest.
			// Any other settings the caller put on it, such as a custom query, are then dropped.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = GetContextRequest();
			}
			// For non-REST requests, exceptions from GetByJsonBase propagate to the caller. REST
			// requests get them turned into a fixed JSON object with type, code and message, and
			// no exception details.
			if (!IsRESTRequest)
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else
			{
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams); ;
				}
				catch (Exception)
				{
					return Json(new { type = "error", code = "exception", message = "An error occurred while processing the request." });
				}
			}
		}
		
		/// <summary>
		/// Counts the records matching the raw filter through the business rule and returns the
		/// number as the response data.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			int count = secNotificationsBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}
		/// <summary>
		/// dec is true, so id must be a plain Guid string; otherwise new Guid throws
		/// FormatException. When no record exists, GetByKey returns null and the response is still
		/// success with null data.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			secNotificationModel model = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, model);
		}
		/// <summary>
		/// All models are converted before the try block, so a conversion failure escapes uncaught;
		/// only the Delete call is wrapped. On success, REST requests get the ResolveApiResponse
		/// envelope and others get the plain text ok.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secNotificationModel> models, ContextRequest contextRequest)
		{
			List<BusinessObjects.secNotification> list = new List<BusinessObjects.secNotification>();
			foreach (secNotificationModel model in models)
			{
				list.Add(model.GetBusinessObject());
			}
			try
			{
				secNotificationsBR.Instance.Delete(list, contextRequest);
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				return Content("ok");
			}
			catch (Exception ex)
			{
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				return Json(ex.ToString());
			}
		}
		/// <summary>
		/// Converts all models first, then updates them in the order given. REST requests get the
		/// ResolveApiResponse envelope; others get the plain text ok on success.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secNotificationModel> models, ContextRequest contextRequest)
		{
			List<BusinessObjects.secNotification> list = new List<BusinessObjects.secNotification>();
			foreach (secNotificationModel model in models)
			{
				list.Add(model.GetBusinessObject());
			}
			try
			{
				// A non-empty SpecificProperties list sends every item through UpdateAgile;
				// otherwise each goes through Update. contextRequest and its CustomQuery must be
				// non-null here, because both are dereferenced without a check.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					// Items are updated one at a time. If one throws, the items before it have
					// already been passed to the business rule and the rest are skipped.
					foreach (var obj in list)
					{
						secNotificationsBR.Instance.UpdateAgile(obj, contextRequest);
					}
				}
				else
				{
					foreach (var obj in list)
					{
						secNotificationsBR.Instance.Update(obj, contextRequest);
					}
				}
				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}

				return Content("ok");
			}
			catch (Exception ex)
			{
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
				}
				return Json(ex.ToString());
			}
		}
		#region Validations
		private void Validations(secNotificationModel model)
		{
		}
		#endregion
		#region Authorization in Controller
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization (object context)
		{
			return context;
		}
		#endregion
		#region Custom Code
		/// <summary>
		/// Returns every notification ordered by Title descending. It uses an empty filter and a
		/// new ContextRequest that carries only that custom query, then binds each business object
		/// into a fresh model.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secNotificationModel> GetAll()
		{
			List<BusinessObjects.secNotification> businessList = secNotificationsBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "Title", SortDirection = SOLLAVO.Core.Data.SortDirection.Descending } });

			List<Models.secNotifications.secNotificationModel> resultList = new List<Models.secNotifications.secNotificationModel>();
			Models.secNotifications.secNotificationModel model = null;

			foreach(var obj in businessList)
			{
				model = new secNotificationModel();
				model.Bind(obj);
				resultList.Add(model);
			}
			return resultList;
		}
		/// <summary>
		/// Short overload that reads the key from the route without decryption and with no explicit
		/// id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			return GetProperties(uiModel, false, null, specificProperties);
		}
		/// <summary>
		/// Builds one PropertyDefinition per field in a fixed sequence, with Order running from 100
		/// to 113. When specificProperties is null or empty, every field is included; otherwise
		/// only fields whose PropertyName appears in it. For example, passing Title and Body yields
		/// two definitions, Order 103 and 104.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			bool emptyProperties = true;
			if (specificProperties != null && specificProperties.Length > 0)
			{
				emptyProperties = false;
			}
			List<CustomProperty> customProperties = new List<CustomProperty>();
			// Everything below runs only on the first call for this controller instance. Later
			// calls skip straight to returning the cached list.
			if(_properties == null)
			{
				List<PropertyDefinition> list = new List<PropertyDefinition>();

				#region Properties
				string valueentityKey = GetRouteDataOrQueryParam("id");
				if (valueentityKey != null)
				{
					// When not decrypted, dashes in the route id become slashes before
					// Utils.GetPropertyKey reads the GuidNotification key from it. When decrypted,
					// an explicit id replaces the route value.
					if (!decripted)
					{
						valueentityKey = Utils.GetPropertyKey(valueentityKey.Replace("-", "/"), "GuidNotification");
					}
					else
					{
						if (id.HasValue)
							valueentityKey = id.Value.ToString();
					}
				}
				#region Property - GuidNotification

				bool includeProperty = true;
				
				includeProperty = emptyProperties;
				// GuidNotification is the key: required, hidden as built, and flagged IsKeyFK.
				// GetContextModel checks that flag in its Create and Edit branches.
				if (includeProperty || specificProperties.Contains("GuidNotification"))
				{
				// Each field gets its own new list, so custom properties added for one field never
				// appear on another.
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 100,
						CustomProperties = customProperties,
						
						PropertyName = "GuidNotification",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
						SystemProperty = SystemProperties.IsKeyFK,
						IsDefaultProperty = false,
						SortBy = "GuidNotification",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - ToUser

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("ToUser"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 101,
						CustomProperties = customProperties,
						
						PropertyName = "ToUser",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "ToUser",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - GuidNotificationPriority

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("GuidNotificationPriority"))
				{
				customProperties = new List<CustomProperty>();
					
					// GuidNotificationPriority and GuidModule are flagged IsForeignKey, so the
					// Create and Edit branches of GetContextModel leave their visibility as built.
					list.Add(new PropertyDefinition()
					{
						Order = 102,
						IsForeignKey= true,CustomProperties = customProperties,
						
						PropertyName = "GuidNotificationPriority",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidNotificationPriority",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - Title

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("Title"))
				{
				customProperties = new List<CustomProperty>();
					
					// Title is the only field marked IsDefaultProperty, and one of the two fields
					// the Section mode shows.
					list.Add(new PropertyDefinition()
					{
						Order = 103,
						CustomProperties = customProperties,
						
						PropertyName = "Title",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = true,
						SortBy = "Title",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - Body

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("Body"))
				{
				customProperties = new List<CustomProperty>();
					
					// MaxLength is 0 for Guid and navigation fields and a character limit for
					// strings, such as 255 for Title and 4000 for Body.
					list.Add(new PropertyDefinition()
					{
						Order = 104,
						CustomProperties = customProperties,
						
						PropertyName = "Body",
						MaxLength = 4000,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Body",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - Priority

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("Priority"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 105,
						CustomProperties = customProperties,
						
						PropertyName = "Priority",
						MaxLength = 30,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Priority",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - Sound

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("Sound"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 106,
						CustomProperties = customProperties,
						
						PropertyName = "Sound",
						MaxLength = 30,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Sound",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - ToCustom

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("ToCustom"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 107,
						CustomProperties = customProperties,
						
						PropertyName = "ToCustom",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "ToCustom",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - GuidModule

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("GuidModule"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 108,
						IsForeignKey= true,CustomProperties = customProperties,
						
						PropertyName = "GuidModule",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidModule",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - UriActionIOS

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("UriActionIOS"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 109,
						CustomProperties = customProperties,
						PropertyName = "UriActionIOS",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UriActionIOS",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - UriActionAndroid

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("UriActionAndroid"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 110,
						CustomProperties = customProperties,
						PropertyName = "UriActionAndroid",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UriActionAndroid",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - UriActionWeb

				includeProperty = emptyProperties;
				if (includeProperty || specificProperties.Contains("UriActionWeb"))
				{
				customProperties = new List<CustomProperty>();
					
					list.Add(new PropertyDefinition()
					{
						Order = 111,
						CustomProperties = customProperties,
						PropertyName = "UriActionWeb",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UriActionWeb",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/"
					});
				}
				#endregion
				#region Property - secModule

				includeProperty = emptyProperties;
				// secModule is a navigation property. It shows the related module's Name and sorts
				// by secModule.Name, and its options come from a GetAll method on the secModules
				// set, with GuidModule as the value.
				if (includeProperty || specificProperties.Contains("secModule"))
				{
				customProperties = new List<CustomProperty>();
					// These entries tie the navigation back to the secNotifications set, give the
					// path used when filtering by the related key, and repeat the target set name.
					customProperties.Add(new CustomProperty()
					{
						Name = "Fk",
						Value = "secNotifications"
					});
					customProperties.Add(new CustomProperty()
					{
						Name = "FiltrablePropertyPathName",
						Value = "secModule.GuidModule"
					});
					customProperties.Add(new CustomProperty()
					{
						Name = "BusinessObjectSetName",
						Value = "secModules"
					});
					
					list.Add(new PropertyDefinition()
					{
						Order = 112,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secModule",
						BusinessObjectSet = "secModules",
						PropertyNavigationKey = "GuidModule",
						PropertyNavigationText = "Name",						NavigationPropertyType = NavigationPropertyTypes.RelationWithUIModelgetMethod,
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
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secModules"
					});
				}
				#endregion
				#region Property - secNotificationPriority

				includeProperty = emptyProperties;
				// Built the same way as secModule, pointing at the secNotificationPriorities set
				// through GuidNotificationPriority and displaying Name.
				if (includeProperty || specificProperties.Contains("secNotificationPriority"))
				{
				customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty()
					{
						Name = "Fk",
						Value = "secNotifications"
					});
					customProperties.Add(new CustomProperty()
					{
						Name = "FiltrablePropertyPathName",
						Value = "secNotificationPriority.GuidNotificationPriority"
					});
					customProperties.Add(new CustomProperty()
					{
						Name = "BusinessObjectSetName",
						Value = "secNotificationPriorities"
					});
					
					list.Add(new PropertyDefinition()
					{
						Order = 113,
						ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secNotificationPriority",
						BusinessObjectSet = "secNotificationPriorities",
						PropertyNavigationKey = "GuidNotificationPriority",
						PropertyNavigationText = "Name",						NavigationPropertyType = NavigationPropertyTypes.RelationWithUIModelgetMethod,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidNotificationPriority",
						CustomProperties = customProperties,
						
						PropertyName = "secNotificationPriority",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secNotificationPriority.Name",
						TypeName = "SOLLAVOCoreSecurityModel.secNotificationPriority",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secNotificationPriorities"
					});
				}
				#endregion
				#endregion		
				// The list is cached before being returned, so later calls on this instance get
				// this same list object back.
				_properties = list;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}
		
		#region Additional Show Methods
		/// <summary>
		/// Runs the layout hook on the model. Then, when the request's ApiWrapper asks for
		/// AllFields, it unhides every property. The possibly replaced e.UIModel is written back
		/// through ref.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secNotificationModel> uiModel)
		{
			MyEventArgs<UIModel<secNotificationModel>> e = new MyEventArgs<UIModel<secNotificationModel>>() { UIModel = uiModel };
			// Here create general Method to apply before execute any Show
			OnVirtualLayoutSettings(this, e);
			if (!(ContextRequest == null || ContextRequest.ApiWrapper == null) && ContextRequest.ApiWrapper.AllFields) {
			e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			if (e != null) {
			   uiModel = e.UIModel;
			}
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secNotificationModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// The q query value is appended straight onto the filter with no separator: filter "A"
			// and q "B" give "AB".
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();
			
			// A missing context is replaced by a new one holding only the current context.
			// GetByJson and GetByKey use GetContextRequest instead.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = My.Context.CurrentContext;
			}
			// The combined filter is URL-decoded before it reaches the business rule, together
			// with paging, ordering and the use mode.
			var businessList = secNotificationsBR.Instance.GetBy(System.Web.HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

			secNotificationModel model = null;
			List<secNotificationModel> resultList = new List<secNotificationModel>();

			foreach(var obj in businessList)
			{
				model = new secNotificationModel();
				model.Bind(obj);
				resultList.Add(model);
			}
			
			// The results are always wrapped in a Section context model, so Title and
			// GuidNotification are the visible fields unless Showing unhides the rest.
			var uiModel = GetContextModel(UIModelContextTypes.Section, null);
			uiModel.Items = resultList;
			Showing(ref uiModel);
			return uiModel;
        }
		/// <summary>
		/// Returns only the items of the display model, so it still builds the context model and
		/// runs Showing along the way.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secNotificationModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			var model = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return model.Items;
        }

		/// <summary>
		/// Passes no includes to the main overload.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secNotificationModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			return GetByKey(id, null, contextRequest, dec);
		}

		/// <summary>
		/// Passes no context; the main overload then fetches one with GetContextRequest.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secNotificationModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		/// <summary>
		/// With dec true, id is parsed as a Guid as given. Otherwise dashes become slashes and the
		/// key returned by Utils.GetPropertyKey is parsed. A missing record yields null; a found
		/// one is bound into a new model. includes goes to the business rule unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secNotificationModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
            secNotificationModel model = null;
            ControllerEventArgs<secNotificationModel> e = null;
			string idAux = id.Replace("-", "/");
			bool cancel = false;
			secNotificationModel item = null;		
			if (e != null) {
			cancel = e.Cancel;
			item = e.Item;
			}
			if (!cancel && item == null)
			{						
				Guid idGuid = Guid.Empty;
				if (dec)
				{
					// new Guid throws FormatException when the string is not a valid Guid, and
					// ArgumentNullException when it is null.
					idGuid = new Guid(id);
				}
				else
				{
					idGuid = new Guid(Utils.GetPropertyKey(idAux, null));
				}
				model = new secNotificationModel();
				
				
				if(contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}
				BusinessObjects.secNotification obj = secNotificationsBR.Instance.GetByKey(idGuid, GetUseMode(), contextRequest, includes);
				if (obj != null)
					model.Bind(obj);
				else return null;
			}
			else
			{
				model = item;
			}
			// Marks the model as an existing record, so whoever uses it treats it as loaded rather
			// than new.
			model.IsNew = false;
			return model;
        }
		/// <summary>
		/// Short overload with no decryption and no explicit id, used by GetByForShow for its
		/// Section model.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secNotificationModel> GetContextModel(UIModelContextTypes formMode, secNotificationModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}
		/// <summary>
		/// Builds a new UIModel for the notifications set and fills its identity and routing
		/// fields. It then gets properties from GetProperties and adjusts which are hidden by form
		/// mode before SetDefaultProperties runs.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secNotificationModel> GetContextModel(UIModelContextTypes formMode, secNotificationModel model, bool decript, Guid? id)
		{
			UIModel<secNotificationModel> uiModel = new UIModel<secNotificationModel>(true, "secNotifications");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
			uiModel.Id = @"secNotification";
			uiModel.ModuleKey = @"SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = @"SOLLAVO.Core.Security";
			uiModel.EntityKey = @"secNotification";
			uiModel.EntitySetName = @"secNotifications";
			uiModel.AreaAction = @"SOLLAVOCoreSecurity";
			uiModel.ControllerAction = @"secNotifications";
			uiModel.PropertyKeyName = "GuidNotification";
			uiModel.Properties = GetProperties(uiModel, decript, id);
			switch (formMode)
			{
				// Create first unhides every property except one named Id and the foreign keys,
				// then hides again those with a system flag other than IsKeyFK. GuidNotification
				// has IsKeyFK and is not a foreign key, so it ends up visible here.
				case UIModelContextTypes.Create:
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey ).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IsKeyFK).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
				break;
				// Edit unhides the same set but also skips IsKeyFK properties, so GuidNotification
				// keeps the hidden state it was built with.
				case UIModelContextTypes.Edit:
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IsKeyFK && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
				break;
				// Delete and Detail keep whatever visibility the properties already carry.
				case UIModelContextTypes.Delete:
				break;
				case UIModelContextTypes.Detail:
				break;
				// Section unhides only Title and GuidNotification. Each is looked up first,
				// because a list built for specific properties may lack them.
				case UIModelContextTypes.Section:
					if(uiModel.Properties.Find(p => p.PropertyName == "Title")!=null){
						uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
					}
					if(uiModel.Properties.Find(p => p.PropertyName == "GuidNotification")!=null){
						uiModel.Properties.Find(p => p.PropertyName == "GuidNotification").IsHidden = false;
					}
				break;
				case UIModelContextTypes.Custom:
				default:
				break;
			}
			SetDefaultProperties(uiModel);
			return uiModel;
		}
		#endregion
		#endregion
	}
}
