/*
 * Handles company records for an ASP.NET Core controller built on a generic base controller. The
 * protected Api* overrides turn incoming models into business objects and pass them to the
 * secCompaniesBR singleton to create, bulk-create, count, delete and update companies. Reads go
 * through GetByForShow, which queries the business layer, binds each result into a secCompanyModel
 * and wraps the page in a UIModel from GetContextModel before Showing runs the layout hook.
 * GetContextModel fills the screen metadata from GetProperties, which builds one
 * PropertyDefinition per field or relation and keeps that list in a per-instance field, so the
 * first call on an instance fixes its contents. GetByKey loads one company from a plain or encoded
 * key and returns null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;
using Entities = SOLLAVO.Core.Entities;
using BusinessObjectBase = SOLLAVO.Core.Security.BusinessObjects;
using BR = SOLLAVO.Core.Security.BR;
using Model = SOLLAVO.Core.Security.Api.Models.secCompanies;
namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Serves company records under the route SOLLAVOCoreSecurity/secCompanies. CRUD work goes to
	/// secCompaniesBR, and the list and form metadata is built in GetProperties. The Api* overrides
	/// are hidden from API explorer output, so only the base controller's public actions reach
	/// them.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
	public class secCompaniesController : SOLLAVO.Core.Api.Controllers.ControllerBase<Model.secCompanyModel>
	{
		#region Events
		#region Authorization
		/// <summary>
		/// The empty bodies of this override and the four below it mean this controller adds no
		/// code of its own at the filter, export, download, show and UI-settings hooks. Any
		/// company-specific filter, export or layout behaviour would go in the matching body.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<Model.secCompanyModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<Model.secCompanyModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<Model.secCompanyModel>> e)
        {
        }
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<Model.secCompanyModel>> e)
        {
            
        }
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<Model.secCompanyModel>> e)
        {
            
        }
		/// <summary>
		/// The bool? return type allows null, and whatever e.ValidResult holds, null included, is
		/// passed straight back.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			// Returns the result the base pipeline already worked out, unchanged, so this
			// controller adds no authorization rule of its own.
			return e.ValidResult;
		}
		/// <summary>
		/// Creates one company. Unlike the delete and update paths, there is no try block. A
		/// failure during conversion, in Create, or while building the response model leaves the
		/// method as an exception, not as an error envelope.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(Entities.ApiWrapperCreate<Model.secCompanyModel> data, ContextRequest contextRequest)
        {
            // The model is turned into a business object before Create. A conversion or
            // business-rule exception thrown here is not caught, so it leaves this method.
            var item = BR.secCompaniesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// ReturnType picks the payload. Null sends only a success status, "key" sends just the
			// new Id, and any other value sends the whole created model.
			if (data.ReturnType != null) {
				// The response model is bound from the object that Create returned, not from the
				// posted item. It therefore shows the values as the business layer left them,
				// including any value that layer set during creation.
				var dataModel = new Model.secCompanyModel(item);
				// This is an exact, case-sensitive string compare. A ReturnType of "key" returns
				// only dataModel.Id. "Key" or "full" falls through to the next line and returns
				// the whole model.
				if (data.ReturnType == "key") {
					return ResolveApiResponse("success", null, null, dataModel.Id);
				}
				return ResolveApiResponse("success", null, null, dataModel);
			}
			// With a null ReturnType no response model is built at all, so the created object is
			// not echoed back.
			return ResolveApiResponse("success", null, null, null);
        }
		/// <summary>
		/// Creates many companies from data.Items. ReturnType is not consulted here, and the
		/// response never carries the created objects or their keys.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(Entities.ApiWrapperCreate<Model.secCompanyModel> data, ContextRequest contextRequest)
        {
			// Every item is converted first and then handed over in one CreateBulk call, so
			// nothing is created until all conversions have succeeded.
			var items = new List<BusinessObjectBase.secCompany>();
			// A null Items list makes this foreach throw before anything is converted or created.
			// An empty list reaches CreateBulk with zero items, and the response still reports
			// success.
			foreach (var dataModel in data.Items)
			{
				items.Add(dataModel.GetBusinessObject());
			}
			// Neither the conversion loop nor CreateBulk sits in a try block. A failure surfaces
			// as an exception to the caller instead of a ResolveApiResponse error.
			BR.secCompaniesBR.Instance.CreateBulk(items, contextRequest);
			return ResolveApiResponse("success", null, null, null);
		}
		/// <summary>
		/// Forwards unchanged to GetByJson, so the context repair and the REST error handling there
		/// also apply to this entry point.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}
		/// <summary>
		/// Returns the JSON page produced by GetByJsonBase. This method only repairs the context
		/// and decides how an exception is reported.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
			// The context is rebuilt when it lacks either the company or the user, not only when
			// it is null, because the query runs in that tenant and user scope.
			if (contextRequest == null || (contextRequest.Company == null || contextRequest.User == null)){
				// The whole context object is replaced. Anything else the caller put into the
				// incomplete context, such as its CustomQuery, is not carried into the one used
				// for the query.
				contextRequest = GetContextRequest();
			}
            // Only REST calls turn exceptions into an error JSON body. Other callers get the
            // exception itself.
            if (!IsRESTRequest)
            {
                // On this path the call has no guard, so any exception from GetByJsonBase goes up
                // the caller's pipeline unchanged.
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                // Here the error body is built with Json directly rather than through
                // ResolveApiResponse, unlike the delete and update paths. Every exception type
                // gets the same fixed body.
                try
                {
                    // This is the same call as in the non-REST branch. Only the handling of a
                    // thrown exception differs.
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception error)
                {
                    // A generic error message goes back in the message
                    // field.
                    return Json(new { status = "error", code = "exception", message = "An error occurred while processing the request." });
                }
            }
        }
		/// <summary>
		/// Returns only the number of companies that match the filter, wrapped as the success
		/// payload. There is no try block, so a failing count throws to the caller.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The filter is passed through as given. Decoding it is left to the business layer.
			var count = BR.secCompaniesBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}
		/// <summary>
		/// Loads one company by its plain Guid id. When no company matches, GetByKey returns null
		/// and the response is still status success with null data. An id that is not Guid text
		/// makes the Guid constructor throw, and that is not caught here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// The true flag means the id is already a plain Guid string, so it is not run through
			// the key decoding.
			var dataModel = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, dataModel);
		}
		/// <summary>
		/// Deletes a batch of companies. A null models list throws inside the conversion loop,
		/// before the try block, so that case is not turned into an error response either.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<Model.secCompanyModel> models, ContextRequest contextRequest)
		{
			var data = new List<BusinessObjectBase.secCompany>();
            // The conversion happens outside the try block. A failure while converting any model
            // therefore leaves this method before the Delete call, and no error response is formed
            // for it.
            foreach (var model in models){
                data.Add(model.GetBusinessObject());
            }
            try
            {
                // All the companies are passed in one Delete call, so success or failure is
                // reported for the batch as a whole.
                BR.secCompaniesBR.Instance.Delete(data, contextRequest);
                // REST callers get the standard response envelope, while other callers get the
                // plain text ok. A client must be ready for both shapes depending on how it calls.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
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
                    // REST callers get status "error" and code "exception", with a generic
                    // error message as the message.
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    // Non-REST callers get a generic error message as a JSON string, not the plain "ok"
                    // text of the success path.
                    return Json("An error occurred while processing the request.");
                }
            }
		}
		/// <summary>
		/// Updates a batch of companies. Conversion runs before the try block, as in ApiDeleteGen,
		/// so a model that fails to convert stops the whole call with an exception and no item
		/// reaches Update or UpdateAgile.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<Model.secCompanyModel> models, ContextRequest contextRequest)
		{
			var data = new List<BusinessObjectBase.secCompany>();
            foreach (var model in models){
                data.Add(model.GetBusinessObject());
            }
            // Everything from here on is inside the try block, including the read of
            // contextRequest.CustomQuery.SpecificProperties. A null contextRequest or CustomQuery
            // therefore becomes the generic error response rather than an escaping exception.
            try
            {
				// When the request names specific properties, UpdateAgile is used so that only
				// those fields are written. Otherwise Update writes the full object.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0) {
		            // Each item is updated in its own call. If one fails, the items before it in
		            // the loop have already been passed to the business layer when the error
		            // response is built.
		            foreach(var item in data)
		            {
	                	// The same contextRequest, and so the same SpecificProperties list, is
	                	// passed for every item. All companies in one batch are updated over the
	                	// same set of property names.
	                	BR.secCompaniesBR.Instance.UpdateAgile(item, contextRequest);
					}
				} else {
		            foreach(var item in data)
		            {
	                	// Update is called once per item, in list order. There is no single batch
	                	// call here, unlike Delete, which receives the whole list at once.
	                	BR.secCompaniesBR.Instance.Update(item, contextRequest);
					}
				}
                // Success is reported only after every item in the batch has been passed on
                // without an exception.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                // The error shapes are the same as in ApiDeleteGen: the envelope with code
                // exception for REST, and a bare JSON string otherwise.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
		}
		void Validations(Model.secCompanyModel model){
			
		}
		#endregion Authorization
		/// <summary>
		/// Runs a named summary operation over the companies that match the filter and returns the
		/// result as a single secCompanyModel in JSON. The operation string goes to the business
		/// layer as given. No context parameter is taken.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetSummaryOperation(string operation, string filter)
		{
			// HttpUtility.UrlDecode also turns a plus sign into a space. A filter sent as
			// Name%3Da%2Bb arrives as Name=a+b, but a literal a+b arrives as a b. A null filter
			// stays null.
			var model = new Model.secCompanyModel();
			// The filter arrives URL-encoded and is decoded before the summary operation runs on
			// it. The current request context is always used here.
			var bo = BR.secCompaniesBR.Instance.GetSummaryOperation(operation, System.Web.HttpUtility.UrlDecode(filter), GetContextRequest());
			// When no summary object comes back, an empty default model is returned instead of
			// null.
			if (bo != null) {
				model.Bind(bo);
			}
			var ui = new SOLLAVO.Core.Api.Models.UIModel<Model.secCompanyModel>();
			ui.Items.Add(model);

			MyEventArgs<UIModel<Model.secCompanyModel>> e = null;
			if (e != null) { 
				model = ui.Items[0];
			}
			// The bare model is serialized, not a response envelope, so callers of this method get
			// no status field.
			return Json(model);
		}
		/// <summary>
		/// Returns its argument unchanged and makes no check on it.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization (object context)
		{
			return context;
		}
        #endregion Events
        #region API
        /// <summary>
        /// Lists every company sorted by Name, ascending, with an empty filter. The Parent
        /// property's metadata names GetAll as its lookup method, with Name as the display text and
        /// GuidCompany as the value.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<Model.secCompanyModel> GetAll()
        {
            // The caller's request context is not used. A new ContextRequest is passed that
            // carries only a CustomQuery with the Name ascending sort, and this overload takes no
            // page size or page.
            var secCompanies = BR.secCompaniesBR.Instance.GetBy("", new ContextRequest(){CustomQuery = new CustomQuery(){ OrderBy = "Name", SortDirection = SOLLAVO.Core.Data.SortDirection.ASC}});
			var items = new List<Model.secCompanyModel>();
			Model.secCompanyModel model = null;
			// Each company gets its own new model, so the list never holds two references to one
			// instance. The order is the one the business layer returned.
			foreach (var item in secCompanies)
			{
				model = new Model.secCompanyModel();
				model.Bind(item);
				items.Add(model);
			}
			return items;
        }
		#endregion API
		#region Properties
		/// <summary>
		/// Holds the property list built by the first GetProperties call on this controller
		/// instance. Later calls return this list as it is.
		/// </summary>
		private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // Shorthand for the encoded-id form: decripted is false and no explicit id is given.
            return GetProperties(uiModel, false, null, specificProperties);
        }
		/// <summary>
		/// Builds the field list for the company model in a fixed sequence. Scalar fields come
		/// first, then one-to-many and single navigations, then computed values, and Id is always
		/// last.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
			// Without a list of names every field is described. With one, only the named fields
			// are, plus Id, which is always appended.
			bool getAllFields = true;
			// A null array and an empty one both leave getAllFields true. A call with no names, as
			// made from GetContextModel, therefore describes every field.
			if (specificProperties != null && specificProperties.Length > 0) {
			getAllFields = false;	
			}

            // Each definition below assigns a fresh list to this variable before using it. The Id
            // entry at the end is given whatever list the variable last held.
            List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
            // The cache check comes before the arguments are used. If the first call on an
            // instance passes specific properties, later calls on that instance that ask for all
            // fields still get the shorter list.
            if (_properties == null)
            {
                var listProps = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
                // The id route value or query parameter is only resolved here; it does not change
                // which definitions are produced.
                var getByRouteId = GetRouteDataOrQueryParam("id");
                if (getByRouteId != null) {
                    if (!decripted) {
                        // An encoded route id carries "-" in place of "/". The slashes are put
                        // back before the GuidCompany key is read from it.
                        getByRouteId = SOLLAVO.Core.Entities.Utils.GetPropertyKey(getByRouteId.Replace("-", "/"), "GuidCompany");
                    } else {
                        // For a decrypted request the explicit id wins over the route value, but
                        // only when one is given.
                        if (id.HasValue)
                            getByRouteId = id.ToString();
                    }
                }

                var isForm = false;
                if (uiModel.ContextType == UIModelContextTypes.Form || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Modal){
                    isForm = true;
                }
                
				// Each check is Enumerable.Contains on a string array, an exact, case-sensitive
				// match. Asking for name instead of Name leaves the field out.
				if (getAllFields || specificProperties.Contains("Name")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                // Name is the only required text field and the default display property. It is
	                // capped at 300 characters and sorts from Order 100.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=100, CustomProperties = customProperties, PropertyName = "Name", MaxLength = 300, IsRequired = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// GuidCompany is the PropertyKeyName that GetContextModel sets, and its Order of
				// 101 places it right after Name.
				if (getAllFields || specificProperties.Contains("GuidCompany")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                // GuidCompany is the Id system property and the key of a company. It is
	                // required but hidden, and it is unhidden only in list mode.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=101, CustomProperties = customProperties, PropertyName = "GuidCompany", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidCompany", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("UpdatedDate")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                // UpdatedDate has Order 167, above every other field and Id at 161, so it
	                // comes last whenever definitions are ordered by Order. It also carries the
	                // IsUpdatedDate flag and is the default list sort column, descending.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=167, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate",  IsUpdatedDate = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.DateUpdated, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// Order 103 follows GuidCompany at 101, and no definition uses 102. The list keeps
				// insertion order, so CreatedDate sits after UpdatedDate here even though its
				// Order is lower.
				if (getAllFields || specificProperties.Contains("CreatedDate")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=103, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.DateCreated, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// UpdatedBy and CreatedBy carry system-property markers. New mode therefore hides
				// them together with the two date fields and Bytes.
				if (getAllFields || specificProperties.Contains("UpdatedBy")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=104, CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// Like UpdatedBy, this is a nullable Guid and not a navigation, so it has no
				// lookup settings of its own.
				if (getAllFields || specificProperties.Contains("CreatedBy")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=105, CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("GuidCountry")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // GlobalData marks the country, state and city as values taken from shared
		            // geographic data, not from a relation in this module.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "GlobalData", Value = "GeoCountry"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=106, CustomProperties = customProperties, PropertyName = "GuidCountry", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidCountry", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// State and city follow country at Orders 107 and 108. Each is tagged with its own
				// GlobalData value and stored as a nullable Guid.
				if (getAllFields || specificProperties.Contains("GuidState")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "GlobalData", Value = "GeoState"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=107, CustomProperties = customProperties, PropertyName = "GuidState", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidState", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("GuidCity")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "GlobalData", Value = "GeoCity"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=108, CustomProperties = customProperties, PropertyName = "GuidCity", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidCity", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("GuidUserOwner")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                // GuidUserOwner is marked as a foreign key, so New and Form modes leave it
	                // hidden.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=109, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidUserOwner", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUserOwner", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// Description allows up to 1000 characters, the longest text limit in this list.
				// The non-text fields carry MaxLength 0.
				if (getAllFields || specificProperties.Contains("Description")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=110, CustomProperties = customProperties, PropertyName = "Description", MaxLength = 1000, Nullable = true, IsDefaultProperty = false, SortBy = "Description", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// These two nullable Boolean flags, at Orders 111 and 112, get empty custom
				// property lists and no relation settings.
				if (getAllFields || specificProperties.Contains("CanChildMoreChildren")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=111, CustomProperties = customProperties, PropertyName = "CanChildMoreChildren", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CanChildMoreChildren", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("CanChildsAdminRoles")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=112, CustomProperties = customProperties, PropertyName = "CanChildsAdminRoles", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CanChildsAdminRoles", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// IntegrationID is a nullable Guid with no relation metadata and no foreign-key
				// flag, unlike GuidUserOwner and GuidCompUISetting.
				if (getAllFields || specificProperties.Contains("IntegrationID")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=113, CustomProperties = customProperties, PropertyName = "IntegrationID", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "IntegrationID", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// TimeZoneNameID is free text capped at 255 characters. Nothing in this metadata
				// ties it to a list of zone names.
				if (getAllFields || specificProperties.Contains("TimeZoneNameID")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=114, CustomProperties = customProperties, PropertyName = "TimeZoneNameID", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "TimeZoneNameID", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// The three colour fields share a 100-character limit and take consecutive Orders
				// 115 to 117.
				if (getAllFields || specificProperties.Contains("ColorPrimary")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=115, CustomProperties = customProperties, PropertyName = "ColorPrimary", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ColorPrimary", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("ColorBGApp")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=116, CustomProperties = customProperties, PropertyName = "ColorBGApp", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ColorBGApp", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("ColorBGForm")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=117, CustomProperties = customProperties, PropertyName = "ColorBGForm", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ColorBGForm", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("Bytes")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                // Bytes is the Bytes system property. In New mode it is hidden together with
	                // the other system properties.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=118, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("HidePlatformBrand")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=119, CustomProperties = customProperties, PropertyName = "HidePlatformBrand", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "HidePlatformBrand", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// CustomDomain and CustomEmailSender are both capped at 255 characters and follow
				// each other at Orders 120 and 121.
				if (getAllFields || specificProperties.Contains("CustomDomain")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=120, CustomProperties = customProperties, PropertyName = "CustomDomain", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "CustomDomain", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("CustomEmailSender")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=121, CustomProperties = customProperties, PropertyName = "CustomEmailSender", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "CustomEmailSender", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// NameKey is a separate 100-character string from Name. It is neither required nor
				// the default display property.
				if (getAllFields || specificProperties.Contains("NameKey")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=122, CustomProperties = customProperties, PropertyName = "NameKey", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "NameKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("GuidCompUISetting")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                // GuidCompUISetting is a foreign key and stays hidden in forms. The
	                // secCompUISetting navigation at Order 147 is the editable side of this key.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=123, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidCompUISetting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidCompUISetting", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("secAudits")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // Fk names the property on the related entity that points back to the company.
		            // Here audit rows point back through secCompany.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            // FiltrablePropertyPathName takes the form of the navigation name, a dot, then
		            // a field of the related entity, here secAudits.AuditId. Each navigation below
		            // follows the same form.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secAudits.AuditId"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secAudits"});
	                // For one-to-many relations, PathName is the related set's route and SortBy is
	                // a field of the related entity.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=124, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secAudit", BusinessObjectSet = "secAudits", CustomProperties = customProperties, PropertyName = "secAudits", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secAudits.actionkey", TypeName = "SOLLAVOCoreSecurityModel.secAudit", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secAudits"});
				}
				if (getAllFields || specificProperties.Contains("Children")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // Children and Parent are the two ends of the same self relation. Each one's
		            // Fk names the other.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "Parent"});

		            // Both ends of the self relation filter on GuidCompany, each prefixed by its
		            // own property name: Children.GuidCompany here and Parent.GuidCompany below.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "Children.GuidCompany"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanies"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=125, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompany", BusinessObjectSet = "secCompanies", CustomProperties = customProperties, PropertyName = "Children", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Children.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompanies"});
				}
				if (getAllFields || specificProperties.Contains("Parent")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "Children"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "Parent.GuidCompany"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanies"});
	                // Parent is a single-valued Local lookup. Its options come from GetAll, shown
	                // by Name and stored as GuidCompany.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=126, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompany", BusinessObjectSet = "secCompanies", PropertyNavigationKey = "GuidCompany", PropertyNavigationText = "Name", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Local, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidCompany", CustomProperties = customProperties, PropertyName = "Parent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Parent.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secCompanies"});
				}
				// The Fk value secCompanies names the collection on the company type that lists
				// its companies. Single navigations here point back through a plural name, while
				// the one-to-many collections point back through secCompany.
				if (getAllFields || specificProperties.Contains("secCompanyType")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompanies"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompanyType.GuidCompanyType"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanyTypes"});
	                // The company type is filled from NavConstants rather than a local lookup,
	                // keyed by GuidCompanyType and shown by Name.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=127, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompanyType", BusinessObjectSet = "secCompanyTypes", PropertyNavigationKey = "GuidCompanyType", PropertyNavigationText = "Name", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.NavConstants, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidCompanyType", CustomProperties = customProperties, PropertyName = "secCompanyType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompanyType.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompanyType", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secCompanyTypes"});
				}
				if (getAllFields || specificProperties.Contains("secFile")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // The custom properties below tie the logo upload to this company.
		            // ExistFileField and IdentifierFileField name the computed ExistImage and
		            // GuidSecFile fields, so renaming either field breaks the file control.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "UILookUp", Value = "true"});

		            // IsImage is set twice: as a custom property here and as the IsImage flag on
		            // the definition itself.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "IsImage", Value = "true"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "IsUniqueFile", Value = "true"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ExistFileField", Value = "ExistImage"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "IdentifierFileField", Value = "GuidSecFile"});

		            // FileTypeModelName and FileControllerName point the file control at the
		            // secFiles model and controller. FileEntitySetName and FileEntityName further
		            // down give the set and single names of the same entity.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FileTypeModelName", Value = "secFiles.secFileModel"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FileControllerName", Value = "secFiles"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompanies"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secFile.GuidFile"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secFiles"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FileEntitySetName", Value = "secFiles"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FileEntityName", Value = "secFile"});

	                // The image is a single LookUp file. Its data, size and type are read from the
	                // FileData, FileSize and FileType fields of the secFiles model.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=128, FileDataField = "FileData", FileSizeField = "FileSize", FileTypeField = "FileType", FileIdField = "FileIdField", ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secFile", BusinessObjectSet = "secFiles", PropertyNavigationKey = "GuidFile", PropertyNavigationText = "FileName", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.LookUp, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "FileName", GetMethodDisplayValue = "GuidFile", CustomProperties = customProperties, PropertyName = "secFile", MaxLength = 0, Nullable = true, IsImage = true, IsDefaultProperty = false, SortBy = "secFile.FileName", TypeName = "SOLLAVOCoreSecurityModel.secFile", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secFiles"});
				}
				if (getAllFields || specificProperties.Contains("secUser")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // The user is taken from global user data, and AllowUnregisteredUser lets the
		            // picker accept a user who is not yet registered.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "GlobalData", Value = "GlobalUser"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "AllowUnregisteredUser", Value = "true"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompanies"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secUsers"});
	                // This is a Local lookup stored as GuidUser and shown by UserName, the same
	                // navigation type as Parent. secCompanyType and the single secCompUISetting
	                // use NavConstants instead.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=129, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser", BusinessObjectSet = "secUsers", PropertyNavigationKey = "GuidUser", PropertyNavigationText = "UserName", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Local, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "UserName", GetMethodDisplayValue = "GuidUser", CustomProperties = customProperties, PropertyName = "secUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser.UserName", TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers"});
				}
				// From here to secCompanyRoles, each one-to-many collection uses Fk secCompany,
				// except secMoneyMovements1, which uses secCompany1. The single secCompUISetting
				// is the other exception and uses secCompanies.
				if (getAllFields || specificProperties.Contains("secCompanyConfigurations")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompanyConfigurations.GuidCompany"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanyConfigurations"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=130, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompanyConfiguration", BusinessObjectSet = "secCompanyConfigurations", CustomProperties = customProperties, PropertyName = "secCompanyConfigurations", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompanyConfigurations.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secCompanyConfiguration", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompanyConfigurations"});
				}
				// SortBy names a field of the related entity, here PaypalIdOrEmail, and it differs
				// for each collection. That field must exist on the related entity for the sort to
				// resolve.
				if (getAllFields || specificProperties.Contains("secCompanyExtraDatas")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompanyExtraDatas.GuidExtraData"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanyExtraDatas"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=131, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompanyExtraData", BusinessObjectSet = "secCompanyExtraDatas", CustomProperties = customProperties, PropertyName = "secCompanyExtraDatas", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompanyExtraDatas.PaypalIdOrEmail", TypeName = "SOLLAVOCoreSecurityModel.secCompanyExtraData", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompanyExtraDatas"});
				}
				// This collection, secSyncIntegrators and secCompAppFeatures all sort by their
				// related Bytes field rather than a text field.
				if (getAllFields || specificProperties.Contains("secMemberModuleComps")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secMemberModuleComps.GuidMemberModuleComp"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secMemberModuleComps"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=132, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secMemberModuleComp", BusinessObjectSet = "secMemberModuleComps", CustomProperties = customProperties, PropertyName = "secMemberModuleComps", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secMemberModuleComps.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secMemberModuleComp", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secMemberModuleComps"});
				}
				// Movements reached through secCompany take Order 133. The second collection over
				// the same set follows at 134.
				if (getAllFields || specificProperties.Contains("secMoneyMovements")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secMoneyMovements.GuidMovement"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secMoneyMovements"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=133, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secMoneyMovement", BusinessObjectSet = "secMoneyMovements", CustomProperties = customProperties, PropertyName = "secMoneyMovements", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secMoneyMovements.Comments", TypeName = "SOLLAVOCoreSecurityModel.secMoneyMovement", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secMoneyMovements"});
				}
				if (getAllFields || specificProperties.Contains("secMoneyMovements1")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // This second movement collection goes through the secCompany1 back-reference,
		            // so each movement can link to two different companies. Both collections share
		            // the secMoneyMovements set.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany1"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secMoneyMovements1.GuidMovement"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secMoneyMovements"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=134, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secMoneyMovement", BusinessObjectSet = "secMoneyMovements", CustomProperties = customProperties, PropertyName = "secMoneyMovements1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secMoneyMovements1.Comments", TypeName = "SOLLAVOCoreSecurityModel.secMoneyMovement", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secMoneyMovements"});
				}
				if (getAllFields || specificProperties.Contains("secModComOptions")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secModComOptions.GuidModCompOption"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secModComOptions"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=135, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModComOption", BusinessObjectSet = "secModComOptions", CustomProperties = customProperties, PropertyName = "secModComOptions", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModComOptions.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secModComOption", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secModComOptions"});
				}
				// The QtyUsers computed value near the end counts rows of this same
				// secUserCompanies collection, keeping only those that are not disabled.
				if (getAllFields || specificProperties.Contains("secUserCompanies")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secUserCompanies.GuidUserCompany"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secUserCompanies"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=136, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUserCompany", BusinessObjectSet = "secUserCompanies", CustomProperties = customProperties, PropertyName = "secUserCompanies", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUserCompanies.TotalItems", TypeName = "SOLLAVOCoreSecurityModel.secUserCompany", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secUserCompanies"});
				}
				if (getAllFields || specificProperties.Contains("secUserPayments")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secUserPayments.GuidUserPayment"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secUserPayments"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=137, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUserPayment", BusinessObjectSet = "secUserPayments", CustomProperties = customProperties, PropertyName = "secUserPayments", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUserPayments.Comments", TypeName = "SOLLAVOCoreSecurityModel.secUserPayment", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secUserPayments"});
				}
				if (getAllFields || specificProperties.Contains("secEventLogs")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secEventLogs.GuidMyEventLog"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secEventLogs"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=138, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secEventLog", BusinessObjectSet = "secEventLogs", CustomProperties = customProperties, PropertyName = "secEventLogs", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secEventLogs.Message", TypeName = "SOLLAVOCoreSecurityModel.secEventLog", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secEventLogs"});
				}
				if (getAllFields || specificProperties.Contains("secSyncIntegrators")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secSyncIntegrators.GuidSyncIntegrator"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secSyncIntegrators"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=139, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secSyncIntegrator", BusinessObjectSet = "secSyncIntegrators", CustomProperties = customProperties, PropertyName = "secSyncIntegrators", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSyncIntegrators.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secSyncIntegrator", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secSyncIntegrators"});
				}
				if (getAllFields || specificProperties.Contains("secCompAppFeatures")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompAppFeatures.GuidCompAppFeature"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompAppFeatures"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=140, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompAppFeature", BusinessObjectSet = "secCompAppFeatures", CustomProperties = customProperties, PropertyName = "secCompAppFeatures", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompAppFeatures.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secCompAppFeature", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompAppFeatures"});
				}
				// Invoices sort by the related CurrencyCode field. Like every collection here, the
				// definition is nullable and has MaxLength 0.
				if (getAllFields || specificProperties.Contains("secInvoices")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secInvoices.GuidInvoice"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secInvoices"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=141, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secInvoice", BusinessObjectSet = "secInvoices", CustomProperties = customProperties, PropertyName = "secInvoices", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secInvoices.CurrencyCode", TypeName = "SOLLAVOCoreSecurityModel.secInvoice", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secInvoices"});
				}
				if (getAllFields || specificProperties.Contains("secCompanyModules")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompanyModules.GuidCompanyModule"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanyModules"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=142, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompanyModule", BusinessObjectSet = "secCompanyModules", CustomProperties = customProperties, PropertyName = "secCompanyModules", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompanyModules.CustomDomain", TypeName = "SOLLAVOCoreSecurityModel.secCompanyModule", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompanyModules"});
				}
				if (getAllFields || specificProperties.Contains("secBizPropertyDescriptions")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secBizPropertyDescriptions.GuidBizPropertyDescription"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secBizPropertyDescriptions"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=143, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBizPropertyDescription", BusinessObjectSet = "secBizPropertyDescriptions", CustomProperties = customProperties, PropertyName = "secBizPropertyDescriptions", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secBizPropertyDescriptions.Name", TypeName = "SOLLAVOCoreSecurityModel.secBizPropertyDescription", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secBizPropertyDescriptions"});
				}
				if (getAllFields || specificProperties.Contains("secIssues")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secIssues.GuidIssue"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secIssues"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=144, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secIssue", BusinessObjectSet = "secIssues", CustomProperties = customProperties, PropertyName = "secIssues", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secIssues.Title", TypeName = "SOLLAVOCoreSecurityModel.secIssue", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secIssues"});
				}
				if (getAllFields || specificProperties.Contains("secCompanyLogins")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompanyLogins.GuidCompanyLogin"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanyLogins"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=145, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompanyLogin", BusinessObjectSet = "secCompanyLogins", CustomProperties = customProperties, PropertyName = "secCompanyLogins", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompanyLogins.MicrosoftClientId", TypeName = "SOLLAVOCoreSecurityModel.secCompanyLogin", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompanyLogins"});
				}
				// This is the one-to-many side of company UI settings, at Order 146. The single
				// secCompUISetting right after it is a separate navigation tied to the
				// GuidCompUISetting key.
				if (getAllFields || specificProperties.Contains("secCompUISettings")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompUISettings.GuidCompUISetting"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompUISettings"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=146, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompUISetting", BusinessObjectSet = "secCompUISettings", CustomProperties = customProperties, PropertyName = "secCompUISettings", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompUISettings.Title", TypeName = "SOLLAVOCoreSecurityModel.secCompUISetting", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompUISettings"});
				}
				// Fk is secCompanies here, the plural back-reference also used by the single
				// secCompanyType and secFile navigations. The collection just above uses
				// secCompany.
				if (getAllFields || specificProperties.Contains("secCompUISetting")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompanies"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompUISetting.GuidCompUISetting"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompUISettings"});
	                // The single secCompUISetting navigation is filled from NavConstants, shown by
	                // Title and stored as GuidCompUISetting.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=147, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompUISetting", BusinessObjectSet = "secCompUISettings", PropertyNavigationKey = "GuidCompUISetting", PropertyNavigationText = "Title", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.NavConstants, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidCompUISetting", CustomProperties = customProperties, PropertyName = "secCompUISetting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompUISetting.Title", TypeName = "SOLLAVOCoreSecurityModel.secCompUISetting", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secCompUISettings"});
				}
				if (getAllFields || specificProperties.Contains("secModuleUserCompanies")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secModuleUserCompanies.GuidModuleUserCompany"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secModuleUserCompanies"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=148, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModuleUserCompany", BusinessObjectSet = "secModuleUserCompanies", CustomProperties = customProperties, PropertyName = "secModuleUserCompanies", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModuleUserCompanies.NewNotifications", TypeName = "SOLLAVOCoreSecurityModel.secModuleUserCompany", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secModuleUserCompanies"});
				}
				// secCompanyRoles sorts by the related GuidCompany, a Guid field, not a text
				// column.
				if (getAllFields || specificProperties.Contains("secCompanyRoles")) {
					customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "Fk", Value = "secCompany"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "FiltrablePropertyPathName", Value = "secCompanyRoles.GuidCompanyRole"});
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "BusinessObjectSetName", Value = "secCompanyRoles"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=149, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompanyRole", BusinessObjectSet = "secCompanyRoles", CustomProperties = customProperties, PropertyName = "secCompanyRoles", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompanyRoles.GuidCompany", TypeName = "SOLLAVOCoreSecurityModel.secCompanyRole", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secCompanyRoles"});
				}
				if (getAllFields || specificProperties.Contains("NumModules")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // ComputedLinq "true" marks the value as computed, not stored, so it cannot be
		            // set through an update.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "true"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=150, CustomProperties = customProperties, PropertyName = "NumModules", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "NumModules", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// ChildrenComputed, NumUserRolesComputed, ContainModules, UsedSpaceComputed,
				// AppNameKeys and NumModules use the bare true marker. QtyUsers, ExistImage and
				// GuidSecFile instead put the expression itself in the value.
				if (getAllFields || specificProperties.Contains("ChildrenComputed")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "true"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=151, CustomProperties = customProperties, PropertyName = "ChildrenComputed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ChildrenComputed", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("NumUserRolesComputed")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "true"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=152, CustomProperties = customProperties, PropertyName = "NumUserRolesComputed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "NumUserRolesComputed", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("ContainModules")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "true"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=153, CustomProperties = customProperties, PropertyName = "ContainModules", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ContainModules", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("UsedSpaceComputed")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "true"});

		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "UIListFooter", Value = "Sum"});
	                // Sum plus UIListFooter "Sum" produce a list footer total for used space. This
	                // matches the UIListFooter set on the context model.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=154, CustomProperties = customProperties, PropertyName = "UsedSpaceComputed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UsedSpaceComputed", Sum = true, TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("UsedSpaceText")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                // UsedSpaceText and UsedSpacePercent have no SortBy and no ComputedLinq, so
	                // they cannot be used as sort columns.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=155, CustomProperties = customProperties, PropertyName = "UsedSpaceText", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("UsedSpacePercent")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=156, CustomProperties = customProperties, PropertyName = "UsedSpacePercent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				// AppNameKeys has TypeName Object, the only definition in this list with that
				// type.
				if (getAllFields || specificProperties.Contains("AppNameKeys")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "true"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=157, CustomProperties = customProperties, PropertyName = "AppNameKeys", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "AppNameKeys", TypeName = "Object", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("QtyUsers")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // QtyUsers counts only the user-company links whose Disabled flag is false or
		            // null. A company whose three links are all disabled shows 0.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "(p.secUserCompanies.Where(x=&gt;x.Disabled == false || x.Disabled == null).Count())"});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=158, CustomProperties = customProperties, PropertyName = "QtyUsers", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "QtyUsers", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("ExistImage")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // This is true when a logo file is linked. The secFile file control reads it
		            // through ExistFileField.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "p.secFile != null ? true : false"});
	                // ExistImage is required and not nullable. Its expression yields true or false
	                // in every case, so a value is always present.
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=159, CustomProperties = customProperties, PropertyName = "ExistImage", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "ExistImage", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
				if (getAllFields || specificProperties.Contains("GuidSecFile")) {
	                customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
		            // Guid.Empty stands for "no logo", so the value is never null even though the
		            // field is required.
		            customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty(){Name = "ComputedLinq", Value = "p.secFile != null ? p.secFile.GuidFile : Guid.Empty "});
	                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition(){ Order=160, CustomProperties = customProperties, PropertyName = "GuidSecFile", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "GuidSecFile", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
				}
                // Id is appended on every build, whatever the specific-property filter says. It is
                // hidden, and GetData makes sure its value is fetched.
                listProps.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { IsHidden= true, GetData = true, Order=161, CustomProperties = customProperties, PropertyName = "Id", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Id", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOAgroMx/", PropertyDisplayName = "Id"});
                // The finished list is stored before it is returned, so the caller gets the cached
                // instance itself. IsHidden changes that GetContextModel or Showing later make on
                // these definitions remain on them for later calls on this instance.
                _properties = listProps;
                return _properties;
            }
            else
            {
                // The list is returned without copying, so the caller receives the same definition
                // objects that earlier calls may have changed.
                return _properties;
            }
        }
		#endregion Properties
		#region Filtering
        /// <summary>
        /// Runs the layout hook over a finished list model and writes the model, possibly replaced,
        /// back to the caller through ref.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<Model.secCompanyModel> uiModel){
			var uiModelArgs = new MyEventArgs<UIModel<Model.secCompanyModel>>(){UIModel = uiModel};
			// The hook receives the same UIModel instance held in uiModelArgs, so any change it
			// makes is visible to the steps below.
			OnVirtualLayoutSettings(this, uiModelArgs);
			// When the API request asks for all fields, every property is unhidden after the
			// layout hook has run, overriding any hiding done in the hook.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields) {
				// Unhiding sets IsHidden on the shared definition objects, so the effect also
				// reaches later uses of the cached list on this instance.
				uiModelArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			if (uiModelArgs != null) {
				// Writing back through ref lets the hook replace the UIModel object itself, not
				// only edit its contents.
				uiModel = uiModelArgs.UIModel;
			}
		}
        /// <summary>
        /// Queries one page of companies and returns it as a list UIModel. The filter is prepared
        /// first, then the business layer is queried and each result is bound into a model. The
        /// layout step runs last.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Model.secCompanyModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // With no Request the q value is skipped and only the decoded filter is used. A null
            // filter stays null after decoding, and a q of abc then makes it abc.
            if (Request != null) { 
                // StringValues.ToString gives an empty string when q is absent, so nothing is
                // appended then. With a filter of Name=x and q abc, the query receives Name=xabc.
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
            }
            if (contextRequest == null)
            {
                // With no context given, a bare one is built from the ambient current context.
                // Company and user are not resolved here.
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Core.My.Context.CurrentContext;
            }
            // pageSize, page, orderBy and orderDir are passed through as given, nulls included.
            // The use mode is read through GetUseMode on every call.
            var secCompanies = BR.secCompaniesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			Model.secCompanyModel model = null;
			List<Model.secCompanyModel> items = new List<Model.secCompanyModel>();
			// Results are bound one by one into new models, in the order the business layer
			// returned them.
			foreach (var on in secCompanies)
			{
				model = new Model.secCompanyModel();
				model.Bind(on);
				items.Add(model);
			}
			// The list context model is built after the query, so property metadata comes from the
			// cached list whenever one exists.
			var resultModel = GetContextModel(UIModelContextTypes.List, null);
			resultModel.Items = items;
            // Showing runs after Items is set, so the layout hook sees the page of companies
            // together with the metadata.
            Showing(ref resultModel);
			return resultModel;
        }
		#endregion Filtering
		#region Operaciones
		/// <summary>
		/// Returns only the Items of GetByForShow. The same filter decoding, q appending and layout
		/// hook run here, and the UIModel metadata is dropped.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<Model.secCompanyModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var resultModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return resultModel.Items;
        }
		ControllerEventArgs<Model.secCompanyModel> e = null;
		#region GetByKey
		/// <summary>
		/// This overload passes no includes. The given context is used as is unless it is null.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected Model.secCompanyModel GetByKey(string id, ContextRequest contextRequest, bool dec){
			return GetByKey(id, null, contextRequest, dec);
		}
        /// <summary>
        /// This overload passes no context, so the main overload fills one in from
        /// GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected Model.secCompanyModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }
		/// <summary>
		/// Loads one company by key. The id is a plain Guid string when dec is true and an encoded
		/// key otherwise. includes goes to the business layer unchanged and is null when called
		/// from the first overload.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected Model.secCompanyModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			Model.secCompanyModel model = null;
			ControllerEventArgs<Model.secCompanyModel> e = null;
            // Encoded keys use "-" in place of "/". The slashes are put back before the key is
            // decoded.
            string idOffice = id.Replace("-","/");
			bool cancel = false;
			Model.secCompanyModel item = null;
			if (e != null) { 
				cancel = e.Cancel;
				item = e.Item;
			}
			if (!cancel && item == null) {
				Guid _guidCompany= Guid.Empty;
				// With dec the id must already be a Guid string. Otherwise the decoded key must be
				// one, or the Guid constructor throws FormatException.
				if (dec) {
					 _guidCompany = new Guid(id);
				}else{
                    // GetPropertyKey is called here with null as the property name, unlike the
                    // GuidCompany name passed in GetProperties.
                    _guidCompany = new Guid(Entities.Utils.GetPropertyKey(idOffice, null));
				}
                model = new Model.secCompanyModel();
                // Only a null context is replaced. Unlike in GetByJson, a context that lacks its
                // company or user is used as given.
                if (contextRequest == null) {
                    contextRequest = GetContextRequest();
                }
                // GetUseMode is passed so that the lookup runs in the same mode as the list
                // queries.
                var foundCompany = BR.secCompaniesBR.Instance.GetByKey(_guidCompany, GetUseMode(), contextRequest, includes);
                // A key with no matching company returns null rather than an empty model.
                if (foundCompany != null) model.Bind(foundCompany);
                else return null;
			} else {
				model = item;
			}
			// A model loaded by key is always marked as existing, so the form saves it as an
			// update.
			model.IsNew = false;
			return model;
        }
		#endregion GetByKey
		#endregion Operaciones
		#region Context
        /// <summary>
        /// Passes decript false and no explicit id to the full overload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<Model.secCompanyModel> GetContextModel(UIModelContextTypes formMode, Model.secCompanyModel model){
			return GetContextModel(formMode, model, false, null);
		}
        /// <summary>
        /// Assembles the UIModel for lists and forms in a fixed order. It sets the module and
        /// entity names, attaches the cached property list and the default sort, applies per-mode
        /// visibility, and finally applies the base defaults.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<Model.secCompanyModel> GetContextModel(UIModelContextTypes formMode, Model.secCompanyModel model, bool decript, Guid? id)
		{
			// The metadata names below tie this model to the SOLLAVOCoreSecurity area and the
			// secCompanies controller route, and the generic screens build their URLs from them.
			var res = new UIModel<SOLLAVO.Core.Security.Api.Models.secCompanies.secCompanyModel>(true, "secCompanies");
            res.UseMode = GetUseMode();
            res.Controller = this;
            res.OverrideApp = GetOverrideApp(null);
			res.ContextType = formMode;
            res.Id = "secCompany";
			res.ModuleKey = "SOLLAVOCoreSecurity";
            res.ModuleNamespace = "SOLLAVO.Core.Security";
            res.EntityKey = "secCompany";
            res.EntitySetName = "secCompanies";
            res.AreaAction = "SOLLAVOCoreSecurity";
            res.ControllerAction = "secCompanies";
			res.UIListFooter = "Sum";
            // PropertyKeyName names GuidCompany, the definition that carries SystemProperties.Id.
            res.PropertyKeyName = "GuidCompany";
            // No specific names are passed, so a first build from here describes every field. The
            // visibility changes below act on the returned cached definition objects.
            res.Properties = GetProperties(res, decript, id);
            // Lists open on the most recently updated companies first.
            res.SortBy = "UpdatedDate";
            res.SortDirection = UIModelSortDirection.DESC;
			switch (formMode)
            {
                case UIModelContextTypes.New:
                    // A new record shows every field except Id and foreign keys. The next step
                    // then hides all system properties except the Id one, so audit dates, authors
                    // and Bytes are not entered by hand.
                    res.Properties.Where(p => p.PropertyName != "Id"  && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // On the full list, the step above unhides GuidCompany and every other field
                    // except Id, GuidUserOwner and GuidCompUISetting. This step then passes
                    // UpdatedDate, CreatedDate, UpdatedBy, CreatedBy and Bytes to SetHide.
                    // GuidCompany stays shown because its system property is Id.
                    res.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id ).ToList().ForEach(p => res.SetHide(p.PropertyName));
				break;
				// Modal changes no flags, so the definitions keep whatever IsHidden values they
				// hold. On a freshly built list, only GuidCompany and Id are hidden.
				case UIModelContextTypes.Modal:
				break;
				// The comparison with SystemProperties.Id is made on a nullable value, so
				// definitions without a system property pass it. GuidCompany fails it and keeps
				// its hidden flag, as do the two foreign keys and Id.
				case UIModelContextTypes.Form:
                    // Forms unhide everything except the key, Id and foreign keys, and then hide
                    // the computed fields below. Find returns null for any of these names missing
                    // from the list, so each of them must be present.
                    res.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    // These nine names are all the entries that carry ComputedLinq. UsedSpaceText
                    // and UsedSpacePercent have no ComputedLinq, are not in this set, and stay
                    // visible in forms.
                    res.Properties.Find(p=>p.PropertyName == "NumModules").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "ChildrenComputed").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "NumUserRolesComputed").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "ContainModules").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "UsedSpaceComputed").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "AppNameKeys").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "QtyUsers").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "ExistImage").IsHidden = true;
                    res.Properties.Find(p=>p.PropertyName == "GuidSecFile").IsHidden = true;
                    if (model != null) { 
                    }
				break;
				// All and Home make no visibility change of their own, so the flags stay as they
				// stand until SetDefaultProperties runs.
				case UIModelContextTypes.All:
				break;
				case UIModelContextTypes.Home:
				break;
				case UIModelContextTypes.List:
                    // In list mode the name, update date and key columns are shown. Each one is
                    // checked first because the list may have been built for specific properties
                    // only.
                    if (res.Properties.Find(p => p.PropertyName == "Name") != null) { 
                        // A list built only for Description, for example, holds none of these
                        // three names. In that case none of these statements changes anything.
                        res.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (res.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) { 
                        res.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (res.Properties.Find(p => p.PropertyName == "GuidCompany") != null) { 
                        res.Properties.Find(p => p.PropertyName == "GuidCompany").IsHidden = false;
                    }
				break;
				default:
				break;
            }
			// Base defaults are applied after the per-mode visibility changes.
			SetDefaultProperties(res);
			return res;
		}
		#endregion Context
	}
}
