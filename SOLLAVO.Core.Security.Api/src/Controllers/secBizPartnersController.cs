/*
 * Exposes business-partner records through an API controller. Create, bulk create, update, delete,
 * count, key lookup and paged query calls convert between secBizPartnerModel and the secBizPartner
 * business object and pass the work to the shared secBizPartnersBR instance. Query results are
 * bound into models and wrapped in a UIModel built by GetContextModel. Its property list comes
 * from GetProperties, which caches it in a controller field after the first build. REST callers
 * get their responses through ResolveApiResponse, while non-REST update and delete calls get plain
 * "ok" text or a JSON string instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models.secBizPartners;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    
    /// <summary>
    /// The area and controller tokens make the route SOLLAVOCoreSecurity/secBizPartners, because
    /// ASP.NET Core drops the Controller suffix from the token.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secBizPartnersController : ControllerBase<secBizPartnerModel>
    {
		private ControllerEventArgs<secBizPartnerModel> e = null;
		/// <summary>
		/// Holds the property definitions built by GetProperties. Once it is set, every later call
		/// on the same controller instance gets this list back, whatever properties or context type
		/// are asked for.
		/// </summary>
		private List<PropertyDefinition> _properties = null;
		
		/*
  / / /     ******************************************************************
		 / / /	        METHODS DEFINITION
         / / /      ******************************************************************
		*/
       
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secBizPartnerModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secBizPartnerModel>> e)
        {
        }
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secBizPartnerModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secBizPartnerModel>> e)
        {
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secBizPartnerModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Returns the incoming result unchanged, so this controller adds no authorization rule
            // of its own.
            return e.ValidResult;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secBizPartnerModel> data, ContextRequest contextRequest)
		{
			// The posted model becomes a business object before creation. The response is built
			// from the instance that Create returns, not from the posted data.
			var instance = secBizPartnersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			// ReturnType selects the payload. Null gives a bare success, "key" gives only the new
			// Id, and any other non-null value gives the whole model.
			if (data.ReturnType != null)
			{
				var resultModel = new secBizPartnerModel(instance);

				if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, resultModel.Id);
                }
				else
				{
                    return ResolveApiResponse("success", null, null, resultModel);
				}
			}
			else
			{
                return ResolveApiResponse("success");
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secBizPartnerModel> data, ContextRequest contextRequest)
		{
			// Every posted item is converted, and the whole list goes to CreateBulk in one call.
			// Only a bare success is returned, with no result per item.
			List<secBizPartner> modelList = new List<secBizPartner> ();
			foreach(secBizPartnerModel model in data.Items) {
				modelList.Add(model.GetBusinessObject());
			}
			secBizPartnersBR.Instance.CreateBulk (modelList, contextRequest);
            return ResolveApiResponse("success");
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
            // Delegates to GetByJson, which fills in a missing context and applies the REST error
            // handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(
		                 string filter, 
		                 int? pageSize,
		                 int? page, 
		                 string orderBy, 
		                 string orderDir,
						 ContextRequest contextRequest,
						 params object[] extraParams)
		{
			// A context that lacks its company or user is replaced as a whole by
			// GetContextRequest, so a partly filled context from the caller is discarded.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = GetContextRequest();
			}
			// Non-REST calls let exceptions propagate. REST calls turn them into an error JSON
			// whose text is a generic error message.
			if (!IsRESTRequest)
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
					return Json(new { type = "error", subType = "exception", text = "An error occurred while processing the request." });
				}
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
            // Counts the records that match the raw filter and returns the number as the success
            // payload.
            int count = secBizPartnersBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
            // Passing true means the id is parsed directly as a Guid, with no decoding through
            // Utils.GetPropertyKey. If no record is found, GetByKey returns null and that null is
            // still wrapped as a success.
            var resultModel = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, resultModel);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secBizPartnerModel> models, ContextRequest contextRequest)
		{
			// Conversion happens before the try block, so an exception while building the business
			// objects is not caught by the handler below.
			List<secBizPartner> modelList = new List<secBizPartner> ();
			foreach(secBizPartnerModel model in models) {
				modelList.Add(model.GetBusinessObject());
			}
			try
			{
				
				// All items go to Delete in one call. REST callers get a ResolveApiResponse result
				// and other callers get plain "ok" text. On any exception, the same generic
				// message comes back in the form that matches the caller.
				secBizPartnersBR.Instance.Delete (modelList, contextRequest);

				if (IsRESTRequest)
				{
                    return ResolveApiResponse("success");
				}
				else
				{
					return Content("ok");
				}
			}
			catch (Exception)
			{
				if (IsRESTRequest)
				{
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secBizPartnerModel> models, ContextRequest contextRequest)
		{
			// As with delete, the models are converted outside the try block.
			List<secBizPartner> modelList = new List<secBizPartner> ();
			foreach(secBizPartnerModel model in models) {
				modelList.Add(model.GetBusinessObject());
			}
			
			try
			{
				
				// A non-empty SpecificProperties list sends each item through UpdateAgile instead
				// of Update. This line reads contextRequest without a null check, so a null
				// context throws here, and the catch below turns that into the generic error.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					// Items are updated one at a time. If one throws, the earlier items have
					// already gone to the business layer and the later ones are not attempted.
					foreach (secBizPartner item in modelList)
                    {
                        secBizPartnersBR.Instance.UpdateAgile(item, contextRequest);
                    }
				}
				else
				{
					foreach (secBizPartner item in modelList)
                    {
                        secBizPartnersBR.Instance.Update(item, contextRequest);
                    }
				}

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                else
                {
                    return Content("ok");
                }
			}
			catch (Exception)
			{
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
			}
		}


		
		private void Validations(secBizPartnerModel model)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secBizPartnerModel> GetAll()
		{
			// Loads every record with an empty filter, sorted ascending by Bytes. It uses a fresh
			// ContextRequest that carries only the sort settings, not the current request's
			// context.
			List<secBizPartner> list = secBizPartnersBR.Instance.GetBy("",
				new ContextRequest{
					CustomQuery = new CustomQuery {
                        OrderBy = "Bytes",
						SortDirection = SortDirection.Ascending
					}
				}
			);

			List<secBizPartnerModel> modelList = new List<secBizPartnerModel>();
			secBizPartnerModel model = null;

			// Each entity is bound into a new model, and the result list keeps the order the
			// business layer returned.
			foreach (secBizPartner data in list)
			{
				model = new secBizPartnerModel();
				model.Bind(data);
				modelList.Add(model);
			}
			return modelList;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Delegates with decripted set to false and no id.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			bool returnAll = true;

			// A non-empty specificProperties array switches from returning every definition to
			// returning only the names it lists.
			if (specificProperties != null && specificProperties.Length > 0)
			{
				returnAll = false;
			}
			List<CustomProperty> customProps = new List<CustomProperty>();
			
			// The list is built only when no cached copy exists, and the build ends by storing it
			// in _properties.
			if (_properties == null)
			{
				List<PropertyDefinition> p = new List<PropertyDefinition>();

				string _id = GetRouteDataOrQueryParam("id");

				if (_id != null)
				{
					if (!decripted) {
						_id = Utils.GetPropertyKey(_id.Replace("-", "/"), "GuidBizPartner");
					} else {
						if (id != null) _id = id.ToString();
					}
				}
				
				bool includeProperty = true;
				bool showAllNavigationProperties = false;

				if (uiModel.ContextType == UIModelContextTypes.Create ||
				    uiModel.ContextType == UIModelContextTypes.Edit ||
					uiModel.ContextType == UIModelContextTypes.Lookup)
                {
					showAllNavigationProperties = true;
                }

				// includeProperty is reset from returnAll before each field. When specificProperties is
				// null or empty, returnAll is true, so the short-circuit skips Contains and a null
				// array is never read.
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("GuidBizPartner"))
				{
					customProps = new List<CustomProperty>();
					// The key field is always hidden and tagged as the Id system property.
					// GetContextModel uses that tag to keep it out of the Create SetHide pass and
					// the Edit unhide pass.
					p.Add(new PropertyDefinition { Order = 100, CustomProperties = customProps, PropertyName = "GuidBizPartner", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidBizPartner", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("CreatedBy"))
				{
					customProps = new List<CustomProperty>();
					p.Add(new PropertyDefinition { Order = 101, CustomProperties = customProps, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("UpdatedBy"))
				{
					customProps = new List<CustomProperty>();
					p.Add(new PropertyDefinition { Order = 102, CustomProperties = customProps, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("CreatedDate"))
				{
					customProps = new List<CustomProperty>();
					p.Add(new PropertyDefinition { Order = 103, CustomProperties = customProps, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("UpdatedDate"))
				{
					customProps = new List<CustomProperty>();
					// Order values run from 100 upward, but UpdatedDate uses 115. A consumer
					// sorting by Order therefore places it after the navigation properties at 108
					// and 109.
					p.Add(new PropertyDefinition { Order = 115, CustomProperties = customProps, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("GuidUser"))
				{
					customProps = new List<CustomProperty>();
					// GuidUser is flagged as a foreign key, which keeps it out of the Create and
					// Edit unhide passes in GetContextModel.
					p.Add(new PropertyDefinition { Order = 105, IsForeignKey = true, CustomProperties = customProps, PropertyName = "GuidUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUser", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("Authorized"))
				{
					customProps = new List<CustomProperty>();
					p.Add(new PropertyDefinition { Order = 106, CustomProperties = customProps, PropertyName = "Authorized", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Authorized", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("Bytes"))
				{
					customProps = new List<CustomProperty>();
					// Bytes is the default property and is tagged ByteStream. GetAll sorts on it,
					// and List mode reveals it.
					p.Add(new PropertyDefinition { Order = 107, CustomProperties = customProps, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Bytes", SystemProperty = SystemProperties.ByteStream, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("secCoupons"))
				{
					customProps = new List<CustomProperty>();
					// These entries describe the one-to-many link to coupons. Filtering goes
					// through secCoupons.GuidCoupon, while sorting uses secCoupons.CouponCode.
					customProps.Add(new CustomProperty { Name = "Fk", Value = "secBizPartner" });
					customProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCoupons.GuidCoupon" });
					customProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCoupons" });
					p.Add(new PropertyDefinition { Order = 108, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCoupon", BusinessObjectSet = "secCoupons", CustomProperties = customProps, PropertyName = "secCoupons", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCoupons.CouponCode", TypeName = "SOLLAVOCoreSecurityModel.secCoupon", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCoupons" });
				}
				includeProperty = returnAll;
				if (includeProperty || specificProperties.Contains("secUser"))
				{
					customProps = new List<CustomProperty>();
					customProps.Add(new CustomProperty { Name = "Fk", Value = "secBizPartners" });
					customProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
					customProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers" });
					// The user link is a single navigation resolved by the GuidUser key and
					// displayed as UserName. The GetMethod fields name GetAll, with no parameters,
					// as the lookup source.
					p.Add(new PropertyDefinition { Order = 109, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser", BusinessObjectSet = "secUsers", PropertyNavigationKey = "GuidUser", PropertyNavigationText = "UserName", NavigationPropertyType = NavigationPropertyTypes.PropertyNavigation, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "UserName", GetMethodDisplayValue = "GuidUser", CustomProperties = customProps, PropertyName = "secUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser.UserName", TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers" });
				}
				_properties = p;
				return _properties;
			}
			else
			{
				return _properties;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secBizPartnerModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Returns only the items and discards the UI metadata built by GetByForShow.
			UIModel<secBizPartnerModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secBizPartnerModel> uiModel)
		{
			// Wraps the model in event arguments so the layout hook can work on it, then copies
			// the model back to the caller through the ref parameter.
			MyEventArgs<UIModel<secBizPartnerModel>> myEventArgs = new MyEventArgs<UIModel<secBizPartnerModel>>()
			{
				UIModel = uiModel
			};
			// Layout settings run first, so the AllFields reveal below wins over any hiding they
			// apply.
			OnVirtualLayoutSettings(this, myEventArgs);

			// This check reads the controller's own ContextRequest property, not the context
			// passed into GetByForShow.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
				myEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

			if (myEventArgs != null) 
			{
				uiModel = myEventArgs.UIModel; 
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secBizPartnerModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			if (Request != null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();
			
			// A null context is replaced by one that carries only the current context. Unlike
			// GetByJson, a context that lacks a company or user is kept as passed.
			if (contextRequest == null)
            {
				contextRequest = new ContextRequest
				{
					CurrentContext = Context.CurrentContext
				};
            }

			#region Pivot from entity to model

			// The combined filter goes to the business layer.
			List<secBizPartner> list = secBizPartnersBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

			secBizPartnerModel model = null;
			List<secBizPartnerModel> modelList = new List<secBizPartnerModel>();
			UIModel<secBizPartnerModel> uiModel;

			// Each entity is bound into a fresh model, keeping the business layer's order and
			// paging.
			foreach (secBizPartner data in list)
			{
				model = new secBizPartnerModel();
				model.Bind(data);

				modelList.Add(model);
			}
			#endregion

			// Api Response
			uiModel = GetContextModel(UIModelContextTypes.List, null);
			// Items are attached after GetContextModel has set List-mode visibility, and Showing
			// then applies layout and AllFields on top.
			uiModel.Items = modelList;
			Showing(ref uiModel);
			
			return uiModel;
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secBizPartnerModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			return GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secBizPartnerModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secBizPartnerModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
            secBizPartnerModel model = null;
			ControllerEventArgs<secBizPartnerModel> e = null;
			// Dashes in the id are turned back into slashes before Utils.GetPropertyKey decodes
			// it. When dec is true this key is not used, and the raw id must already be a Guid
			// string, otherwise new Guid throws FormatException.
			string key = id.Replace("-", "/");

			bool cancelar = false;
			secBizPartnerModel m = null;
			if (e != null)
			{
				cancelar = e.Cancel;
				m = e.Item;
			}

			if (!cancelar && m == null)
			{
				Guid gId = Guid.Empty;
				if (dec)
				{
					gId = new Guid(id);
				} else {
					gId = new Guid (Utils.GetPropertyKey (key, null));
				}

				model = new secBizPartnerModel();

				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}

				secBizPartner data = secBizPartnersBR.Instance.GetByKey(gId, GetUseMode(), contextRequest, includes);

				// A missing record returns null before IsNew is touched, so callers must handle a
				// null model.
				if (data != null) model.Bind(data); else return null;


            }
			else
            {
				model = m;
            }
			// A model loaded here always represents an existing record.
			model.IsNew = false;
			return model;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secBizPartnerModel> GetContextModel(UIModelContextTypes formMode, secBizPartnerModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secBizPartnerModel> GetContextModel(UIModelContextTypes formMode, secBizPartnerModel model, bool decript, Guid? id)
		{
			// Builds the screen metadata. The identifiers and routing names are fixed for this
			// entity, the properties come from GetProperties, and the default sort is UpdatedDate
			// descending.
			UIModel<secBizPartnerModel> uiModel = new UIModel<secBizPartnerModel>(true, "secBizPartners");

			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp();
			uiModel.ContextType = formMode;
			uiModel.Id = "secBizPartner";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secBizPartner";
			uiModel.EntitySetName = "secBizPartners";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secBizPartners";
			uiModel.HeaderPartialView = $"Header{uiModel.Id}";
			uiModel.PropertyKeyName = "GuidBizPartner";
			// GetProperties may return its cached list, so the visibility changes below modify
			// shared definitions. A change made for one form mode stays in place for later calls
			// on the same controller.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;
			switch (formMode)
			{
				case UIModelContextTypes.Unknown:
					break;
				case UIModelContextTypes.Create:
					// Create first reveals every field that is not named Id and is not a foreign
					// key. It then passes system properties other than the key to SetHide. For
					// example, CreatedBy is revealed and then handed to SetHide, while
					// GuidBizPartner, tagged Id, stays revealed.
					uiModel
						.Properties
						.Where(p => p.PropertyName != "Id" && !p.IsForeignKey)
						.ToList()
						.ForEach(p => p.IsHidden = false);
					uiModel
						.Properties
						.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Id)
						.ToList()
						.ForEach(p => uiModel.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.Edit:
					// Edit reveals all fields except the key and foreign keys. Unlike Create, it
					// never calls SetHide, so audit fields such as CreatedDate are left revealed.
					uiModel
						.Properties
						.Where(
							p =>
						p.SystemProperty != SystemProperties.Id &&
						!p.IsForeignKey && p.PropertyName != "Id"
						)
						.ToList()
						.ForEach(p => p.IsHidden = false);
					break;
				case UIModelContextTypes.ReadOnly:
				case UIModelContextTypes.Lookup:
					break;
				case UIModelContextTypes.List:
                    // List mode reveals only UpdatedDate, Bytes and GuidBizPartner. Each Find is
                    // null-checked because a specificProperties request can leave these fields out
                    // of the list.
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
					if (uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidBizPartner") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidBizPartner").IsHidden = false;
                    }
					break;
				default:
					break;
			}
			// SetDefaultProperties runs last, after the visibility changes for the chosen form
			// mode.
			SetDefaultProperties(uiModel);
			return uiModel;
        }
    }
}
