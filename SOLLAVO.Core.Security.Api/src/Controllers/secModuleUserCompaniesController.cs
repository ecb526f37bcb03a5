/*
 * Serves create, read, update, delete and count requests for module-user-company records by
 * delegating every operation to the business-layer singleton BR.secModuleUserCompaniesBR.Instance.
 * Incoming models are converted with GetBusinessObject before any write, and business objects
 * coming back are bound into fresh secModuleUserCompanyModel instances. A listing flows from GetBy
 * to GetByForShow, which queries the business layer, wraps the items in a list-mode UI model from
 * GetContextModel, and then runs it through Showing. GetContextModel takes its property
 * definitions from GetProperties, which builds them once and caches them in _properties, and then
 * sets visibility by form mode. Key lookups go through the GetByKey overloads, which turn the
 * incoming id string into a Guid. Results and errors are shaped by IsRESTRequest: REST callers get
 * ResolveApiResponse envelopes, while other callers get plain text or JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using BO = SOLLAVO.Core.Security.BusinessObjects;
using BR = SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secModuleUserCompanies;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    #region controllersRegion

    /// <summary>
    /// The route template resolves to the area name followed by the controller name without its
    /// "Controller" suffix, giving "SOLLAVOCoreSecurity/secModuleUserCompanies", the same pair
    /// GetContextModel stores in AreaAction and ControllerAction.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secModuleUserCompaniesController : ControllerBase<secModuleUserCompanyModel>
    {
        private ControllerEventArgs<secModuleUserCompanyModel> e = null;
        /// <summary>
        /// Holds the property definitions built by the first GetProperties call on this controller
        /// instance. Every later call returns this same list and the same PropertyDefinition
        /// objects, so visibility changes made on them persist for the life of the instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region eventsDefinitionsRegion

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secModuleUserCompanyModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secModuleUserCompanyModel>> e)
        {
            
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secModuleUserCompanyModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secModuleUserCompanyModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secModuleUserCompanyModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Authorization defers entirely to the result already computed in the event arguments.
            return e.ValidResult;
        }

        #endregion

        #region BaseApi_MethodsRegion

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secModuleUserCompanyModel> data, ContextRequest contextRequest)
        {
            // The object returned by Create, not the incoming item, is the one wrapped into the
            // response model, so whatever the business layer set on it is what the caller
            // receives.
            var businessObject = BR.secModuleUserCompaniesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // ReturnType controls only the response payload; the record is created whatever its
            // value.
            if (data.ReturnType != null)
            {
                var model = new secModuleUserCompanyModel(businessObject);

                // ReturnType "key" returns only the new Id; any other non-null value returns the
                // whole model, and null returns no payload.
                if(data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, model.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, model);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
            
        }

        /// <summary>
        /// Bulk creation reads data.Items, whereas the single create reads data.Item.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secModuleUserCompanyModel> data, ContextRequest contextRequest)
        {
            // All items are converted before the bulk create call, so a conversion failure stops
            // the request before anything is written.
            var lstbusinessObject = new List<BO.secModuleUserCompany>();

            foreach (var item in data.Items)
            {
                lstbusinessObject.Add(item.GetBusinessObject());
            }

            // No try/catch surrounds this call, so a failure in the business layer propagates to
            // the caller instead of becoming an error envelope as it does in delete and update. If
            // data.Items is empty, the business layer is called with an empty list.
            BR.secModuleUserCompaniesBR.Instance.CreateBulk(lstbusinessObject, contextRequest);
            // Success carries no payload, so the caller gets none of the created records or keys
            // back.
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Forwards unchanged, so the context and error handling rules of GetByJson apply to
            // this API entry.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Fills in a usable context and then delegates the query to GetByJsonBase, adding error
        /// wrapping for REST callers only.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]

        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {

            // A context missing its company or user is replaced entirely by the current request's
            // context, so any other values the caller set on it are discarded.
            if ((contextRequest == null || contextRequest.Company == null) || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Only REST callers get errors turned into a JSON error object; other callers see the
            // exception propagate.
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
                catch (Exception ex)
                {
                   // Only the exception message is returned; the stack and inner exceptions are
                   // not sent to the client.
                   return Json(new { status = "error", error = "exception", message = ex.Message });
                }
            }
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The variable holds the record count for the filter, not a key, and that count is
            // returned as the payload.
            var key = BR.secModuleUserCompaniesBR.Instance.GetCount(filter, contextRequest);


            return ResolveApiResponse("success", null, null, key);
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // The id is treated as already decoded (dec is true), so it must be a plain Guid
            // string. When no record matches, GetByKey returns null and the response still reports
            // success with a null payload.
            var model = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secModuleUserCompanyModel> models, ContextRequest contextRequest)
        {
            // The conversion loop runs before the try block, so a null list or a failure in
            // GetBusinessObject is not caught and does not reach the error responses below.
            var lstbusinessObject = new List<BO.secModuleUserCompany>();
            foreach (var item in models)
            {
                lstbusinessObject.Add(item.GetBusinessObject());
            }

            try
            {
                // The whole list goes to the business layer in one call, unlike update, which
                // handles items one at a time.
                BR.secModuleUserCompaniesBR.Instance.Delete(lstbusinessObject, contextRequest);

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    // Non-REST callers receive the plain text "ok" on success and the exception
                    // message as JSON on failure.
                    return Content("ok");
                }
            }
            catch (Exception ex)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error","exception", ex.Message, null);
                }
                else
                {
                    // Json with a string produces a JSON string literal containing the message,
                    // not an object with status fields.
                    return Json(ex.Message);
                }
            }
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secModuleUserCompanyModel> models, ContextRequest contextRequest)
        {
            // As with delete, conversion happens outside the try block, so conversion errors
            // propagate instead of being reported.
            var lstbusinessObject = new List<BO.secModuleUserCompany>();
            foreach (var item in models)
            {
                lstbusinessObject.Add(item.GetBusinessObject());
            }
            
            try
            {
                // When specific properties are named, UpdateAgile is used for each item; otherwise
                // the full Update. This assumes CustomQuery is not null. Items are updated one at
                // a time, so a failure part way leaves earlier items updated.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach(var item in lstbusinessObject)
                    {
                        // UpdateAgile receives the same contextRequest, whose
                        // CustomQuery.SpecificProperties lists the properties to write.
                        BR.secModuleUserCompaniesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in lstbusinessObject)
                    {
                        // The full Update is used for every item when no specific properties are
                        // listed.
                        BR.secModuleUserCompaniesBR.Instance.Update(item, contextRequest);
                    }
                }

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }

            }
            catch (Exception ex)
            {
                // Any exception from the first failing item ends the loop; later items are not
                // attempted.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", ex.Message, null);
                }
                else
                {
                    return Json(ex.Message);
                }
            }
        }

        #region validations
        private void Validations(secModuleUserCompanyModel model)
        {
        }
        #endregion //validations

        #endregion //BaseApi_MethodsRegion

        #region customMethodsRegion
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// The context created here sets only CustomQuery, with no company, user or paging. Every
        /// record matching the empty filter is therefore returned in a single list.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        public List<secModuleUserCompanyModel> GetAll() 
        {
            // The empty filter asks for every record, sorted by NewNotifications descending so
            // rows with the most unread notifications come first.
            var listBusinessObject = BR.secModuleUserCompaniesBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "NewNotifications", SortDirection = SortDirection.Desc} });
            var lstModel = new List<secModuleUserCompanyModel>();
            secModuleUserCompanyModel model = null;

            foreach (var item in listBusinessObject)
            {
                // A new model is created for each item because the list stores references; reusing
                // one instance would leave every entry pointing at the last record bound.
                model = new secModuleUserCompanyModel();
                model.Bind(item);
                lstModel.Add(model);
            }
            return lstModel;
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // The short overload always uses decripted false and no id, so the route or query id
            // is read through Utils.GetPropertyKey on the first build.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            
            // With no specific names every definition is included; when names are given, only
            // those listed are added, each matched by exact, case-sensitive name.
            bool includePropertyDefinition = true;

            // A null or empty specificProperties array means every definition is included, and the
            // short-circuit in each test below then keeps Contains from being called on a null
            // array.
            if (specificProperties != null && specificProperties.Length > 0)
            {
                includePropertyDefinition = false;
            }

            // customProperties is reassigned before each definition, so every definition gets its
            // own list and none share custom entries.
            List<CustomProperty> customProperties = new List<CustomProperty>();


            // The property list is built once per controller instance and cached in _properties;
            // later calls return the cached list unchanged, so specificProperties, decripted and
            // id only affect the first call.
            if (_properties == null)
            {
	             List<PropertyDefinition> properties = new List<PropertyDefinition>();



				// currentValue is computed from the route or query "id" but is not read by any of
				// the definitions built below.
				string currentValue = GetRouteDataOrQueryParam("id");

				// When neither the route nor the query has an id, currentValue stays null and this
				// block is skipped.
				if (currentValue != null)
				{
					if (!decripted)
					{
						// Dashes in the incoming id are turned back into slashes before the key is
						// read, the same conversion GetByKey applies.
						currentValue = Utils.GetPropertyKey(currentValue.Replace("-", "/"), "GuidModuleUserCompany");
					}
					else
					{
						// With decripted set, currentValue is left at the raw route value when no
						// id is passed.
						if(id.HasValue) currentValue = id.Value.ToString();
					}
				}
				bool isValidProperty = true;



                // GuidModuleUserCompany
                isValidProperty = includePropertyDefinition;
                // Example: with specificProperties {"GuidUser", "secUser"},
                // includePropertyDefinition is false, so only the definitions with Order 102 and
                // 108 are added, and those two stay cached for later calls.
                if (isValidProperty || specificProperties.Contains("GuidModuleUserCompany"))
                {
                	customProperties = new List<CustomProperty>();
                	// This is the only definition with a SystemProperty, and it starts hidden and
                	// required. GetContextModel relies on this: update mode keeps it visible, new
                	// mode leaves it hidden, and list mode unhides it.
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 100,
					CustomProperties = customProperties,
					PropertyName = "GuidModuleUserCompany",
					MaxLength = 0,
					IsRequired = true,
					IsHidden = true,
					SystemProperty = SystemProperties.GuidProperty,
					IsDefaultProperty = false,
					SortBy = "GuidModuleUserCompany",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				}
                	);
                }

                // GuidModule
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("GuidModule"))
                {
                	customProperties = new List<CustomProperty>();
                	// IsForeignKey excludes GuidModule from the unhiding steps in update and new
                	// modes, so it keeps its hidden state there.
                	properties.Add(
                		new PropertyDefinition
				{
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
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				}
                	);
                }

                // GuidUser
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("GuidUser"))
                {
                	customProperties = new List<CustomProperty>();
                	// GuidUser is a foreign key like GuidModule and gets the same treatment in
                	// update and new modes.
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 102,
					IsForeignKey = true,
					CustomProperties = customProperties,
					PropertyName = "GuidUser",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
					SortBy = "GuidUser",
					TypeName = "Guid",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				}
                	);
                }

                // NewNotifications
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("NewNotifications"))
                {
                	customProperties = new List<CustomProperty>();
                	// NewNotifications is the only definition marked as the default property. It
                	// is also the sort key GetAll uses and one of the two properties list mode
                	// makes visible.
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 103,
					CustomProperties = customProperties,
					PropertyName = "NewNotifications",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = true,
					SortBy = "NewNotifications",
					TypeName = "Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				}
                	);
                }

                // TotalNotifications
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("TotalNotifications"))
                {
                	customProperties = new List<CustomProperty>();
                	// TotalNotifications and NewMessages have the same shape as NewNotifications
                	// except that neither is the default property.
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 104,
					CustomProperties = customProperties,
					PropertyName = "TotalNotifications",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
					SortBy = "TotalNotifications",
					TypeName = "Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				}
                	);
                }

                // NewMessages
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("NewMessages"))
                {
                	customProperties = new List<CustomProperty>();
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 105,
					CustomProperties = customProperties,
					PropertyName = "NewMessages",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
					SortBy = "NewMessages",
					TypeName = "Int32",
					IsNavigationProperty = false,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/"
				}
                	);
                }

                // secCompany // Navigation Property
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("secCompany"))
                {
                	customProperties = new List<CustomProperty>();
                	// Navigation definitions carry the foreign key set name, the filter path and
                	// the target set so generic screens can build lookups; the displayed text is
                	// Name for companies and modules and UserName for users.
                	customProperties.Add(new CustomProperty { Name = "Fk", Value = "secModuleUserCompanies" });
                	customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                	customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanies" });
                	// The navigation definition sorts by the related company's Name and points
                	// PathName at the related set, so lookups list companies by Name and store
                	// GuidCompany as the value.
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 106,
					ModuleKey = "SOLLAVOCoreSecurity",
					BusinessObjectKey = "secCompany",
					BusinessObjectSet = "secCompanies",
					PropertyNavigationKey = "GuidCompany",
					PropertyNavigationText = "Name",
					NavigationPropertyType = NavigationPropertyTypes.View,
					GetMethodName = "GetAll",
					GetMethodParameters = "",
					GetMethodDisplayText = "Name",
					GetMethodDisplayValue = "GuidCompany",
					CustomProperties = customProperties,
					PropertyName = "secCompany",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
					SortBy = "secCompany.Name",
					TypeName = "SOLLAVOCoreSecurityModel.secCompany",
					IsNavigationProperty = true,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/secCompanies"
				}
                	);
                }

                // secModule // Navigation Property
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("secModule"))
                {
                	customProperties = new List<CustomProperty>();
                	customProperties.Add(new CustomProperty { Name = "Fk", Value = "secModuleUserCompanies" });
                	customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                	customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });
                	// Same layout as the company navigation, aimed at the modules set, displaying
                	// Name and storing GuidModule.
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 107,
					ModuleKey = "SOLLAVOCoreSecurity",
					BusinessObjectKey = "secModule",
					BusinessObjectSet = "secModules",
					PropertyNavigationKey = "GuidModule",
					PropertyNavigationText = "Name",
					NavigationPropertyType = NavigationPropertyTypes.View,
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
				}
                	);
                }

                // secUser // Navigation Property
                isValidProperty = includePropertyDefinition;
                if (isValidProperty || specificProperties.Contains("secUser"))
                {
                	customProperties = new List<CustomProperty>();
                	customProperties.Add(new CustomProperty { Name = "Fk", Value = "secModuleUserCompanies" });
                	customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
                	customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers" });
                	// Unlike the other two navigations, users are displayed and sorted by UserName
                	// rather than Name, while GuidUser is stored as the value.
                	properties.Add(
                		new PropertyDefinition
				{
					Order = 108,
					ModuleKey = "SOLLAVOCoreSecurity",
					BusinessObjectKey = "secUser",
					BusinessObjectSet = "secUsers",
					PropertyNavigationKey = "GuidUser",
					PropertyNavigationText = "UserName",
					NavigationPropertyType = NavigationPropertyTypes.View,
					GetMethodName = "GetAll",
					GetMethodParameters = "",
					GetMethodDisplayText = "UserName",
					GetMethodDisplayValue = "GuidUser",
					CustomProperties = customProperties,
					PropertyName = "secUser",
					MaxLength = 0,
					Nullable = true,
					IsDefaultProperty = false,
					SortBy = "secUser.UserName",
					TypeName = "SOLLAVOCoreSecurityModel.secUser",
					IsNavigationProperty = true,
					IsNavigationPropertyMany = false,
					PathName = "SOLLAVOCoreSecurity/secUsers"
				}
                	);
                }


				// The list is cached whatever subset was requested, so a first call limited to a
				// few names limits every later call on this instance to that subset.
				_properties = properties;

				return _properties;
			}
			else
			{
				return _properties;
			}
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        void Showing(ref UIModel<secModuleUserCompanyModel> uiModel)
        {
            // The UI model is wrapped in event arguments so the layout hook can inspect it or
            // replace it.
            MyEventArgs<UIModel<secModuleUserCompanyModel>> e = new MyEventArgs<UIModel<secModuleUserCompanyModel>>() { UIModel = uiModel };

            // The layout hook runs before the AllFields check, so a handler that hides properties
            // is overridden when the API wrapper asks for all fields.
            OnVirtualLayoutSettings(this, e);

            // When the API wrapper asks for all fields, every property is shown regardless of the
            // hiding rules applied earlier.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // Because the property objects come from the cached _properties list, this
                // unhiding also affects later UI models built by the same controller instance.
                e.UIModel.Properties.ForEach((p => p.IsHidden = false));
            }

            if (e != null)
            {
                // Copying e.UIModel back through the ref parameter lets a layout handler that
                // assigned a new UI model replace the caller's instance.
                uiModel = e.UIModel;
            }
            
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override UIModel<secModuleUserCompanyModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Request can be null outside an HTTP pipeline, and in that case only the decoded
            // filter is used. Example: a filter "a%3D1" with q "x" becomes "a=1x".
            if (Request != null)
                if (!String.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            if (contextRequest == null)
            {
                // A missing context is replaced by a new one carrying only the current context,
                // unlike GetByKey, which falls back to GetContextRequest.
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

		 // The combined filter goes to the business layer.
		 var listBusinessObject = BR.secModuleUserCompaniesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            
		 secModuleUserCompanyModel model = null;
            List<secModuleUserCompanyModel> lstModel = new List<secModuleUserCompanyModel>();

            // Each business object is bound into a new model, in the order the business layer
            // returned them.
            foreach (var item in listBusinessObject)
            {
                model = new secModuleUserCompanyModel();
                model.Bind(item);
                lstModel.Add(model);
            }

            // Listing always builds the list-mode UI model, which unhides NewNotifications and
            // GuidModuleUserCompany.
            UIModel<secModuleUserCompanyModel> uiModel = GetContextModel(UIModelContextTypes.fmList, null );
            // Items are attached after the properties and visibility are set, so the UI model
            // describes the same columns for every row.
            uiModel.Items = lstModel;



            // Showing may replace uiModel, which is why the value returned is the one after this
            // call.
            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override List<secModuleUserCompanyModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
				// Only the items are kept; the UI model and its visibility settings are discarded.
				UIModel<secModuleUserCompanyModel> m = GetByForShow( filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return m.Items;

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected secModuleUserCompanyModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Passes no includes, so only what the business layer loads by default comes back.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected secModuleUserCompanyModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, so the main overload falls back to GetContextRequest.
            return GetByKey(id, includes, (ContextRequest)null, dec);

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected secModuleUserCompanyModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secModuleUserCompanyModel model = null;

            ControllerEventArgs<secModuleUserCompanyModel> e = null;
			
            
			
            

            // The caller's id encodes slashes as dashes, so "ab-cd" is read as "ab/cd" before the
            // key is extracted.
            string currentValue = id.Replace("-", "/");
            bool cancel = false;
            secModuleUserCompanyModel item = null;

            // e is always null here, so cancel stays false and item stays null and the lookup
            // below always runs.
            if(e!= null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            if (!cancel && item == null)
            {
                Guid guidKey = Guid.Empty;
                // With dec set the id must already be a plain Guid string; otherwise it is first
                // passed through Utils.GetPropertyKey. A malformed value makes the Guid
                // constructor throw a FormatException.
                if (dec)
                {
                    // This branch parses the original id, not currentValue, so a standard dashed
                    // Guid string parses as given and no dash is turned into a slash.
                    guidKey = new Guid(id);
                }
                else
                {
                    guidKey = new Guid(Utils.GetPropertyKey(currentValue));
                }

                model = new secModuleUserCompanyModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                
                // The includes string is passed straight to the business layer and is null when
                // the caller gave none.
                var businessObject = BR.secModuleUserCompaniesBR.Instance.GetByKey(guidKey, GetUseMode(), contextRequest, includes);
                // A missing record yields null rather than an empty model, so callers must check
                // for null before use.
                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                model = item;
            }
            // Records read by key are existing rows, so IsNew is cleared before returning.
            model.IsNew = false;
            return model;
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override UIModel<secModuleUserCompanyModel> GetContextModel(UIModelContextTypes formMode, secModuleUserCompanyModel model)
        {
            // The public overload never asks for a decrypted id, matching the short GetProperties
            // overload.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        private UIModel<secModuleUserCompanyModel> GetContextModel(UIModelContextTypes formMode, secModuleUserCompanyModel model, bool decript, Guid? id)
        {
            UIModel<secModuleUserCompanyModel> uiModel = new UIModel<secModuleUserCompanyModel>(true, "secModuleUserCompanies");

			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;

			// The remaining assignments name the entity, its set, the module and the
			// area/controller pair that the shared UI code uses to route back to this controller.
			uiModel.OverrideApp = GetOverrideApp(null);

			uiModel.ContextType = formMode;
	        uiModel.Id = "secModuleUserCompany";

			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";

			uiModel.EntityKey = "secModuleUserCompany";
			uiModel.EntitySetName = "secModuleUserCompanies";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secModuleUserCompanies";

			//  keyName for GetByKey.
			uiModel.PropertyKeyName = "GuidModuleUserCompany";

			// Visibility changes made in the switch below act on the cached definition objects, so
			// they carry over into later calls on this controller instance.
			uiModel.Properties = GetProperties(uiModel, decript, id);

			switch (formMode)
            {
                case UIModelContextTypes.fmUpdate:
                    // In update mode every non-foreign-key property is shown, then system
                    // properties other than the Guid key are hidden again; the order matters
                    // because the second step overrides the first.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    // Among the current definitions only GuidModuleUserCompany has a
                    // SystemProperty, and it is the Guid key, so this step hides nothing at
                    // present.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.GuidProperty).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    break;
                // Properties without a SystemProperty compare as not equal to GuidProperty under
                // nullable comparison, so they pass that test; only GuidModuleUserCompany is held
                // back by it, along with the two foreign keys.
                case UIModelContextTypes.fmNew:
                    // In new mode the Guid key and foreign keys stay hidden because their values
                    // are not entered by the user.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.GuidProperty && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    if (model != null)
                    {
                    }
                    break;
                // Delete and view modes keep whatever visibility the definitions and any earlier
                // calls on this instance left.
                case UIModelContextTypes.fmDelete:
                    break;
                case UIModelContextTypes.fmView:
                    break;
                case UIModelContextTypes.fmList:
                    
                    // Each Find is checked for null because the cached property list may have been
                    // built with only some properties.
                    if(uiModel.Properties.Find(p => p.PropertyName == "NewNotifications") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "NewNotifications").IsHidden = false;
                    }
                    if(uiModel.Properties.Find(p => p.PropertyName == "GuidModuleUserCompany") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidModuleUserCompany").IsHidden = false;
                    }
                    break;
            }

            // Base defaults are applied last so they see the visibility set by the form mode.
            base.SetDefaultProperties(uiModel);

            // The UI model returned has no Items; callers such as GetByForShow attach them
            // afterwards.
            return uiModel;
        }
        #endregion //customMethodsRegion
    }
    #endregion //controllersRegion

}
