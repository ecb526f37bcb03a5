/*
 * Serves the issue records of the security area over HTTP, turning incoming secIssueModel objects
 * into secIssue business objects and passing them to the secIssuesBR singleton for create, bulk
 * create, count, read, update and delete. Results go back through ResolveApiResponse for REST
 * callers, while other callers get plain Content or Json bodies. The controller also describes the
 * record for the UI layer: GetProperties builds one PropertyDefinition per field, navigation and
 * computed value and caches that list in _properties, and GetContextModel wraps it in a UIModel
 * whose field visibility it sets for the requested form mode. Queries for display run through
 * GetByForShow, which binds each business object to a model, attaches the rows to a Filter-mode
 * UIModel and then lets Showing apply the layout hook and the AllFields switch. Keys arrive either
 * as plain Guid text or in an encoded form that Utils.GetPropertyKey resolves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secIssues;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using SOLLAVO.Core;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route resolves to the area name followed by the controller name, so every action lives
    /// under SOLLAVOCoreSecurity/secIssues. ApiController turns on the framework's
    /// attribute-routing requirement, binding-source inference and automatic bad-request responses
    /// for invalid model state. The IgnoreApi settings on the members below keep them out of API
    /// explorer descriptions; they are reached through the generic base class rather than listed as
    /// endpoints of their own.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
	public class secIssuesController : ControllerBase<secIssueModel>
	{ 	
		/// <summary>
		/// Cache of field definitions. The first GetProperties call that finds it null fills it,
		/// and every later call on the same controller instance gets this same list object back,
		/// whatever specificProperties it passes. GetContextModel and Showing set IsHidden directly
		/// on these shared definitions, so visibility chosen for one form mode carries over into
		/// the next call until some other step overwrites it.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

	    #region Events

		/// <summary>
		/// These hook overrides have empty bodies and do not call the base versions, so whatever
		/// the base implementations would do at these points does not happen for this controller.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secIssueModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secIssueModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secIssueModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secIssueModel>> e)
		{
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secIssueModel>> e)
		{
		}

		/// <summary>
		/// Adds no rule of its own and returns the result already carried in the event arguments,
		/// so the outcome is whatever the base authorization step placed in ValidResult.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}

		/// <summary>
		/// Creates one issue and chooses the response payload from data.ReturnType. The create call
		/// runs before the ReturnType check, so the record is created even when the caller asks for
		/// no payload.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secIssueModel> data, ContextRequest contextRequest)
		{
            // The response model is built from the object Create returns, not from the incoming
            // item, so the caller sees the business layer's version of the record.
            secIssue obj = Security.BR.secIssuesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);            
            if(data.ReturnType != null) 
			{
            	secIssueModel model = new secIssueModel(obj);
                
                // The comparison is exact and case-sensitive. ReturnType "key" returns only
                // model.Id; "Key", "full" or any other non-null string falls through to the else
                // branch and returns the whole model.
                if ( data.ReturnType == "key")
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
                 // A null ReturnType yields a success response with no payload at all.
                 return ResolveApiResponse("success", null, null, null);
			}
		}

		/// <summary>
		/// Converts every incoming model first and then makes a single CreateBulk call for the
		/// whole list. If any conversion throws, nothing reaches the business layer. There is no
		/// try/catch here, so a failure in either step propagates to the framework instead of
		/// becoming an "error" body. Success carries no keys or models for the created items.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secIssueModel> data, ContextRequest contextRequest)
		{
			List<secIssue> objs = new List<secIssue>();
			foreach (var model in data.Items)
			{
				objs.Add(model.GetBusinessObject());
			}

			Security.BR.secIssuesBR.Instance.CreateBulk(objs, contextRequest);

            return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// Forwards unchanged to GetByJson, which holds the context fallback and the REST error
			// handling.
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// If any one of the context, its Company or its User is missing, the whole context is
			// replaced by the base one, so other settings on a partial context passed in are
			// dropped rather than merged.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = base.GetContextRequest();
			}

			// Non-REST calls let exceptions reach the framework. REST calls turn them into a JSON
			// body with result "error" and a generic error message.
			if (!base.IsRESTRequest)
			{
				return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else
			{
				try
				{
					return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					// The error body holds a generic error message, not the exception details. It is
					// sent as a normal JSON result, not with an error status code.
					return this.Json(new
					{
						result = "error",
						errorType = "exception",
						errorValue = "An error occurred while processing the request."
					});
				}

            }
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The raw filter string goes straight to the business layer; no paging or ordering
			// applies to a count.
			int count = Security.BR.secIssuesBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, count);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// dec is passed as true, so id must be plain Guid text such as a standard hyphenated
			// Guid; the encoded key form is not accepted on this path and fails in the Guid
			// constructor. When no record matches, GetByKey returns null and the response still
			// reports success, with a null payload passed to ResolveApiResponse.
			secIssueModel model = GetByKey(id, contextRequest, true);
            
            return ResolveApiResponse("success", null, null, model);            
		}
		/// <summary>
		/// Deletes all given issues in one business-layer call and reports the outcome in the
		/// caller's response style.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secIssueModel> models, ContextRequest contextRequest)
		{
			List<secIssue> bos = new List<secIssue>();
			// The conversion loop sits outside the try block, so an exception while converting a
			// model escapes this method instead of producing the generic error response below.
			foreach (var model in models)
			{
				bos.Add(model.GetBusinessObject());
			}

			try
			{
				// The whole list goes to Delete in a single call; how a partial failure inside
				// that call is handled is up to the business layer.
				Security.BR.secIssuesBR.Instance.Delete(bos, contextRequest);

				// REST clients get the standard wrapped response, while MVC callers get the plain
				// text "ok" or a generic error message as JSON.
				if (base.IsRESTRequest)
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
				// The caught exception is discarded; both response styles carry only the fixed
				// generic message.
				if (base.IsRESTRequest)
				{
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);                  
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}

		/// <summary>
		/// Updates each issue with its own business-layer call, choosing a partial or a full update
		/// from the request's CustomQuery.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secIssueModel> models, ContextRequest contextRequest)
		{
			List<secIssue> bos = new List<secIssue>();
			foreach (var model in models)
			{
				bos.Add(model.GetBusinessObject());
			}

			try
			{
				// A non-empty SpecificProperties list switches every item to UpdateAgile; for
				// example, a list holding only "Title" makes its Count 1, so each business object
				// goes through UpdateAgile, while an empty list sends each one through Update. The
				// choice is made once for the whole batch, not per item.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (var bo in bos)
					{
						Security.BR.secIssuesBR.Instance.UpdateAgile(bo, contextRequest);
					}
				}
				else
				{
					// Items are updated one at a time, so if the third of five fails the catch
					// below answers for the whole batch; whether the first two updates persist
					// depends on the business layer.
					foreach (var bo in bos)
					{
						Security.BR.secIssuesBR.Instance.Update(bo, contextRequest);
					}
				}

				if (base.IsRESTRequest)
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
				if (base.IsRESTRequest)
				{
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);                   
				}
				else
				{
					return Json("An error occurred while processing the request.");
				}
			}
		}

		private void Validations(secIssueModel model)
		{
		}
		#endregion
		#region Authorization

		/// <summary>
		/// Hands its argument back unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}
		#endregion

		#region Gen
        /// <summary>
        /// Returns every issue as a model, ordered by Title ascending. The definition of secIssue1
        /// below names GetAll as its lookup method with Title as display text and GuidIssue as
        /// value.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		public List<secIssueModel> GetAll()
		{
			// An empty filter selects all records, and a new ContextRequest carrying only the sort
			// order is used instead of the current request's context.
			List<secIssue> bos = Security.BR.secIssuesBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "Title", SortDirection = SortDirection.Ascending } });
			
			List<secIssueModel> models = new List<secIssueModel>();
			secIssueModel model = null;

			// Each business object gets a fresh model, so the list never shares one model instance
			// between rows.
			foreach (var bo in bos)
			{
				model = new secIssueModel();
				model.Bind(bo);
				models.Add(model);
			}

			return models;
		}

		/// <summary>
		/// Forwards with decripted false and no id, which are the values GetContextModel also uses
		/// by default.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Builds the field metadata once and then serves it from the _properties cache. Each block
		/// below adds one PropertyDefinition when its name is requested, giving its display order,
		/// type name, sort path, system role and, for navigations, the related set and lookup
		/// settings.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			var allProperties = true;
			// A null or empty specificProperties array means every field is included; any
			// non-empty array restricts the list to the names it contains.
			if (specificProperties != null && specificProperties.Length > 0)
			{
				allProperties = false;
			}

			List<CustomProperty> customProperties = new List<CustomProperty>();

			// The filter is only applied while the cache is empty. Whatever list the first call
			// builds, full or restricted, is what every later call on this instance returns.
			if (_properties == null)
			{
				List<PropertyDefinition> properties = new List<PropertyDefinition>();

				string value = this.GetRouteDataOrQueryParam("id");
                if(value != null) 
				{
					if (!decripted)
					{
						value = Utils.GetPropertyKey(value.Replace("-","/"), "GuidIssue");
					}
					else
					{
						if(id.HasValue) value = id.Value.ToString();
					}
				}

				 #region Not ForeignKeys - Primitives - Enums
				
				// Contains here is an exact, case-sensitive match on the string array. With
				// specificProperties {"Title", "secModule"}, only two definitions are built, with
				// Order 105 and 145.
				if (allProperties || specificProperties.Contains("GuidIssue"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					// The key is required and hidden by default. Its SystemProperties.Key role
					// keeps it out of the broad unhide in Create mode and out of the hide step in
					// Update mode.
					properties.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidIssue", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidIssue", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("CreatedDate"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					// System-role fields like this one are hidden again in Update mode by the
					// SystemProperty check in GetContextModel, but Create mode leaves them
					// visible.
					properties.Add(new PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate",SystemProperty = SystemProperties.DateCreatedLocal, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("UpdatedDate"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					// This field is added third but has Order 162, higher than any other
					// definition here, so anything sorting by Order places it last. It is also the
					// default sort field set in GetContextModel and one of the three fields made
					// visible in Filter mode.
					properties.Add(new PropertyDefinition { Order = 162, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate",IsUpdatedDate = true,SystemProperty = SystemProperties.DateUpdatedLocal, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("CreatedBy"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					// Carries the creating user's id through the UserCreatedId system role, so
					// Update mode hides it like the other non-key system fields.
					properties.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy",SystemProperty = SystemProperties.UserCreatedId, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("UpdatedBy"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy",SystemProperty = SystemProperties.UserUpdatedId, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("Title"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					// Title is the only definition marked as the default property and is one of
					// only a few string fields with a length limit, here 255. GetAll sorts by it
					// and Filter mode makes it visible.
					properties.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "Title", MaxLength = 255, Nullable = true, IsDefaultProperty = true, SortBy = "Title", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("Description"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 106, CustomProperties = customProperties, PropertyName = "Description", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Description", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("GuidUserReported"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 107, CustomProperties = customProperties, PropertyName = "GuidUserReported", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUserReported", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("GuidUserAsigned"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 108, CustomProperties = customProperties, PropertyName = "GuidUserAsigned", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUserAsigned", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				#endregion
				#region ForeignKeys and Navigations

				// Definitions flagged IsForeignKey are left out of the broad unhide steps in both
				// Create and Update modes, so they keep whatever IsHidden value they already have.
				if (allProperties || specificProperties.Contains("GuidIssueType"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 109, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidIssueType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidIssueType", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				if (allProperties || specificProperties.Contains("GuidIssueLevel"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 110, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidIssueLevel", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidIssueLevel", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				if (allProperties || specificProperties.Contains("GuidModule"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 111, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				// Stored as a Boolean; like other plain fields, it is unhidden in Create and
				// Update modes.
				if (allProperties || specificProperties.Contains("Public"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 112, CustomProperties = customProperties, PropertyName = "Public", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Public", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				if (allProperties || specificProperties.Contains("GuidIssueRelated"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 113, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidIssueRelated", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidIssueRelated", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				if (allProperties || specificProperties.Contains("GuidBusinessObject"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 114, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidBusinessObject", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				if (allProperties || specificProperties.Contains("GuidStatus"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 115, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidStatus", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidStatus", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("Num"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 116, CustomProperties = customProperties, PropertyName = "Num", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Num", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorStartMethod"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 117, CustomProperties = customProperties, PropertyName = "ErrorStartMethod", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorStartMethod", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorStartFile"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 118, CustomProperties = customProperties, PropertyName = "ErrorStartFile", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorStartFile", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorStartLine"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 119, CustomProperties = customProperties, PropertyName = "ErrorStartLine", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorStartLine", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorEndMethod"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 120, CustomProperties = customProperties, PropertyName = "ErrorEndMethod", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorEndMethod", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorEndFile"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 121, CustomProperties = customProperties, PropertyName = "ErrorEndFile", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorEndFile", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorEndLine"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 122, CustomProperties = customProperties, PropertyName = "ErrorEndLine", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorEndLine", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorTypeException"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 123, CustomProperties = customProperties, PropertyName = "ErrorTypeException", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorTypeException", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorFirstMessage"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 124, CustomProperties = customProperties, PropertyName = "ErrorFirstMessage", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorFirstMessage", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorOccurrences"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 125, CustomProperties = customProperties, PropertyName = "ErrorOccurrences", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorOccurrences", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorStartInstanceName"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 126, CustomProperties = customProperties, PropertyName = "ErrorStartInstanceName", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorStartInstanceName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ErrorEndInstanceName"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 127, CustomProperties = customProperties, PropertyName = "ErrorEndInstanceName", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ErrorEndInstanceName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				// Laid out like the foreign-key blocks around it but without IsForeignKey, so
				// Create and Update modes unhide it like any ordinary field.
				if (allProperties || specificProperties.Contains("CommentOfIssue"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 128, CustomProperties = customProperties, PropertyName = "CommentOfIssue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CommentOfIssue", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("Priority"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 129, CustomProperties = customProperties, PropertyName = "Priority", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Priority", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				if (allProperties || specificProperties.Contains("GuidReusable_RepositoryCode"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 130, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidReusable_RepositoryCode", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidReusable_RepositoryCode", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("RepoRevisionNum"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 131, CustomProperties = customProperties, PropertyName = "RepoRevisionNum", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "RepoRevisionNum", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("RepoID"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 132, CustomProperties = customProperties, PropertyName = "RepoID", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "RepoID", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("Bytes"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					// Has the SystemProperties.Bytes role, so Update mode hides it while Create
					// mode shows it.
					properties.Add(new PropertyDefinition { Order = 133, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes",SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("TimeEstimated"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 134, CustomProperties = customProperties, PropertyName = "TimeEstimated", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "TimeEstimated", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("TimeReal"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 135, CustomProperties = customProperties, PropertyName = "TimeReal", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "TimeReal", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("ProduceCost"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 136, CustomProperties = customProperties, PropertyName = "ProduceCost", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ProduceCost", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				// Foreign key whose navigation counterpart, secCompany, is defined further down
				// with Order 154.
				if (allProperties || specificProperties.Contains("GuidCompanyOwner"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 137, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidCompanyOwner", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidCompanyOwner", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
                
				if (allProperties || specificProperties.Contains("GuidUserAcepted"))	
				{

					customProperties = new List<CustomProperty>();

                    
					properties.Add(new PropertyDefinition { Order = 138, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidUserAcepted", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUserAcepted", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("Progress"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 139, CustomProperties = customProperties, PropertyName = "Progress", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Progress", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("DateStarted"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 140, CustomProperties = customProperties, PropertyName = "DateStarted", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "DateStarted", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				if (allProperties || specificProperties.Contains("DateEnded"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 141, CustomProperties = customProperties, PropertyName = "DateEnded", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "DateEnded", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}

				// Single-valued navigation. PropertyNavigationKey names the related key used as
				// the stored value and PropertyNavigationText the field shown to users, while
				// GetMethodName, GetMethodDisplayText and GetMethodDisplayValue describe the
				// lookup list by the same fields. The custom properties give the reverse
				// collection name (Fk), the path used for filtering and the related set name.
				if (allProperties || specificProperties.Contains("secBusinessObject"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
					
					properties.Add(new PropertyDefinition { Order = 142, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects",  PropertyNavigationKey= "GuidBusinessObject", PropertyNavigationText= "Name", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetAll", GetMethodParameters= "", GetMethodDisplayText= "Name", GetMethodDisplayValue= "GuidBusinessObject", CustomProperties = customProperties, PropertyName = "secBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secBusinessObject.Name", TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secBusinessObjects" });
				}
				
				// Collection navigation to other issues. Its Fk value names secIssue1, and
				// secIssue1's Fk names secIssues1, so these two definitions describe opposite ends
				// of the same self-relation. Collection definitions set no lookup method or
				// navigation key.
				if (allProperties || specificProperties.Contains("secIssues1"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssue1" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssues1.GuidIssue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssues" });
					
					properties.Add(new PropertyDefinition { Order = 143, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secIssue", BusinessObjectSet = "secIssues", CustomProperties = customProperties, PropertyName = "secIssues1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secIssues1.Title", TypeName = "SOLLAVOCoreSecurityModel.secIssue", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secIssues" });
				}
				
				// Single issue on the other end of the self-relation. Its lookup uses GetAll with
				// Title as text and GuidIssue as value, matching what this controller's GetAll
				// returns.
				if (allProperties || specificProperties.Contains("secIssue1"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues1" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssue1.GuidIssue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssues" });
					
					properties.Add(new PropertyDefinition { Order = 144, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secIssue", BusinessObjectSet = "secIssues",  PropertyNavigationKey= "GuidIssue", PropertyNavigationText= "Title", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetAll", GetMethodParameters= "", GetMethodDisplayText= "Title", GetMethodDisplayValue= "GuidIssue", CustomProperties = customProperties, PropertyName = "secIssue1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secIssue1.Title", TypeName = "SOLLAVOCoreSecurityModel.secIssue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secIssues" });
				}
				
				if (allProperties || specificProperties.Contains("secModule"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });
					
					properties.Add(new PropertyDefinition { Order = 145, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules",  PropertyNavigationKey= "GuidModule", PropertyNavigationText= "Name", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetAll", GetMethodParameters= "", GetMethodDisplayText= "Name", GetMethodDisplayValue= "GuidModule", CustomProperties = customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });
				}
				
				// This and the next two navigations all target the same secReusableCatalogValues
				// set. They differ only in ReusableCatalogKey and UseMode (IssueLevel, IssueType,
				// IssueStatus) and in their Fk names (secIssues, secIssues1, secIssues2), which
				// keep the three relations apart. Each uses GetBy with a parameters expression
				// instead of GetAll.
				if (allProperties || specificProperties.Contains("secReusableIssueLevel"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "ReusableCatalogKey", Value = "IssueLevel" });
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableIssueLevel.GuidReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
					
					properties.Add(new PropertyDefinition { Order = 146, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues",  PropertyNavigationKey= "GuidReusableCatalogValue", PropertyNavigationText= "Title", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetBy", GetMethodParameters= "p => p.secReusableCatalog.NameKey == \u0022\u0022", GetMethodDisplayText= "Title", GetMethodDisplayValue= "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableIssueLevel", MaxLength = 0, Nullable = true, UseMode = "IssueLevel", IsDefaultProperty = false, SortBy = "secReusableIssueLevel.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
				}
				
				// Catalog navigation for the IssueType catalog key, kept apart from the level and
				// status navigations by its own Fk name, secIssues1.
				if (allProperties || specificProperties.Contains("secReusableIssueType"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "ReusableCatalogKey", Value = "IssueType" });
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues1" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableIssueType.GuidReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
					
					properties.Add(new PropertyDefinition { Order = 147, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues",  PropertyNavigationKey= "GuidReusableCatalogValue", PropertyNavigationText= "Title", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetBy", GetMethodParameters= "p => p.secReusableCatalog.NameKey == \u0022\u0022", GetMethodDisplayText= "Title", GetMethodDisplayValue= "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableIssueType", MaxLength = 0, Nullable = true, UseMode = "IssueType", IsDefaultProperty = false, SortBy = "secReusableIssueType.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
				}
				
				// Catalog navigation for the IssueStatus catalog key, with Fk name secIssues2.
				if (allProperties || specificProperties.Contains("secReusableStatus"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "ReusableCatalogKey", Value = "IssueStatus" });
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues2" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableStatus.GuidReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
					
					properties.Add(new PropertyDefinition { Order = 148, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues",  PropertyNavigationKey= "GuidReusableCatalogValue", PropertyNavigationText= "Title", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetBy", GetMethodParameters= "p => p.secReusableCatalog.NameKey == \u0022\u0022", GetMethodDisplayText= "Title", GetMethodDisplayValue= "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableStatus", MaxLength = 0, Nullable = true, UseMode = "IssueStatus", IsDefaultProperty = false, SortBy = "secReusableStatus.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
				}
				
				// Collection of votes owned by the issue. The vote counts computed in
				// ComputedVotes and ComputedNumberVotes are taken over this same collection.
				if (allProperties || specificProperties.Contains("secIssueVotes"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssue" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssueVotes.GuidIssueVote" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssueVotes" });
					
					properties.Add(new PropertyDefinition { Order = 149, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secIssueVote", BusinessObjectSet = "secIssueVotes", CustomProperties = customProperties, PropertyName = "secIssueVotes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secIssueVotes.Comments", TypeName = "SOLLAVOCoreSecurityModel.secIssueVote", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secIssueVotes" });
				}
				
				// Both this collection and secIssueRelations1 come from the secIssueRelations set;
				// they differ by Fk, secIssue here and secIssueOther below, so each follows a
				// different column of the relation.
				if (allProperties || specificProperties.Contains("secIssueRelations"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssue" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssueRelations.GuidIssueRelation" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssueRelations" });
					
					properties.Add(new PropertyDefinition { Order = 150, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secIssueRelation", BusinessObjectSet = "secIssueRelations", CustomProperties = customProperties, PropertyName = "secIssueRelations", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secIssueRelations.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secIssueRelation", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secIssueRelations" });
				}
				
				if (allProperties || specificProperties.Contains("secIssueRelations1"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssueOther" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssueRelations1.GuidIssueRelation" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssueRelations" });
					
					properties.Add(new PropertyDefinition { Order = 151, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secIssueRelation", BusinessObjectSet = "secIssueRelations", CustomProperties = customProperties, PropertyName = "secIssueRelations1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secIssueRelations1.Bytes", TypeName = "SOLLAVOCoreSecurityModel.secIssueRelation", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secIssueRelations" });
				}
				
				if (allProperties || specificProperties.Contains("secEventLogs"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssue" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secEventLogs.GuidMyEventLog" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secEventLogs" });
					
					properties.Add(new PropertyDefinition { Order = 152, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secEventLog", BusinessObjectSet = "secEventLogs", CustomProperties = customProperties, PropertyName = "secEventLogs", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secEventLogs.Message", TypeName = "SOLLAVOCoreSecurityModel.secEventLog", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secEventLogs" });
				}
				
				// Targets the same catalog set as the three reusable-catalog navigations above,
				// but has no ReusableCatalogKey or UseMode and uses GetAll, so its lookup is not
				// limited to one catalog.
				if (allProperties || specificProperties.Contains("ReusableRepositoryCode"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues3" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "ReusableRepositoryCode.GuidReusableCatalogValue" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
					
					properties.Add(new PropertyDefinition { Order = 153, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues",  PropertyNavigationKey= "GuidReusableCatalogValue", PropertyNavigationText= "Title", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetAll", GetMethodParameters= "", GetMethodDisplayText= "Title", GetMethodDisplayValue= "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "ReusableRepositoryCode", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ReusableRepositoryCode.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
				}
				
				// Navigation to the owning company, displayed by Name and stored through
				// GuidCompany.
				if (allProperties || specificProperties.Contains("secCompany"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanies" });
					
					properties.Add(new PropertyDefinition { Order = 154, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompany", BusinessObjectSet = "secCompanies",  PropertyNavigationKey= "GuidCompany", PropertyNavigationText= "Name", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetAll", GetMethodParameters= "", GetMethodDisplayText= "Name", GetMethodDisplayValue= "GuidCompany", CustomProperties = customProperties, PropertyName = "secCompany", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompany.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secCompanies" });
				}
				
				// Navigation to the accepting user, displayed by UserName and stored through
				// GuidUser.
				if (allProperties || specificProperties.Contains("secUserAccepted"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "Fk", Value = "secIssues" });
					customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUserAccepted.GuidUser" });
					customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers" });
					
					properties.Add(new PropertyDefinition { Order = 155, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser", BusinessObjectSet = "secUsers",  PropertyNavigationKey= "GuidUser", PropertyNavigationText= "UserName", NavigationPropertyType = NavigationPropertyTypes.Reverse, GetMethodName= "GetAll", GetMethodParameters= "", GetMethodDisplayText= "UserName", GetMethodDisplayValue= "GuidUser", CustomProperties = customProperties, PropertyName = "secUserAccepted", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUserAccepted.UserName", TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers" });
				}
				
				// Computed, not stored: the ComputedLinq expression subtracts the count of votes
				// whose VoteValue is false from the count whose VoteValue is true. With 5 true
				// votes and 2 false votes it gives 3; with more false than true votes it goes
				// negative.
				if (allProperties || specificProperties.Contains("ComputedVotes"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "(p.secIssueVotes.Count(x=&gt; x.VoteValue == true) - p.secIssueVotes.Count(x=&gt; x.VoteValue == false))" });
					
					properties.Add(new PropertyDefinition { Order = 156, CustomProperties = customProperties, PropertyName = "ComputedVotes", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "ComputedVotes", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				// Counts all votes regardless of value; in the example above it gives 7. Both
				// computed fields are re-hidden in Create mode.
				if (allProperties || specificProperties.Contains("ComputedNumberVotes"))
				{

					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.secIssueVotes.Count()" });
					
					properties.Add(new PropertyDefinition { Order = 157, CustomProperties = customProperties, PropertyName = "ComputedNumberVotes", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "ComputedNumberVotes", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				
				// The only definition without a SortBy value.
				if (allProperties || specificProperties.Contains("TimeCustom"))
				{

					customProperties = new List<CustomProperty>();                   
                    
					properties.Add(new PropertyDefinition { Order = 158, CustomProperties = customProperties, PropertyName = "TimeCustom", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				#endregion

				// Stored only after the list is complete, so the cache holds a finished list and
				// is never seen half built.
				_properties = properties;
			}

			return _properties;
		}

		/// <summary>
		/// Runs the layout-settings hook on the given UI model, unhides every field when the
		/// request's ApiWrapper asks for all fields, and hands the resulting model back through the
		/// ref parameter.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secIssueModel> uiModel)
		{
			MyEventArgs<UIModel<secIssueModel>> OnVirtualLayoutSettingsEventArgs = new MyEventArgs<UIModel<secIssueModel>>() { UIModel = uiModel } ;
			OnVirtualLayoutSettings(this, OnVirtualLayoutSettingsEventArgs);
			
			// AllFields unhides every property on the model after the hook has run, overriding
			// both the hook and the form-mode visibility. Because the definitions are the cached
			// shared ones, this change also persists into later calls on the same instance.
			if (base.ContextRequest!= null && base.ContextRequest.ApiWrapper != null && base.ContextRequest.ApiWrapper.AllFields)
			{				
				OnVirtualLayoutSettingsEventArgs.UIModel.Properties.ForEach(p => { p.IsHidden = false; });
			}
			if(OnVirtualLayoutSettingsEventArgs != null) 
			{
				uiModel = OnVirtualLayoutSettingsEventArgs.UIModel;
			}
		}

		/// <summary>
		/// Runs the query and packages the rows for display in a Filter-mode UI model, after the
		/// layout hook and the AllFields switch have been applied.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secIssueModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = HttpUtility.UrlDecode(filter);
			if(Request != null) if(!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
			if (contextRequest == null) 
			{
				contextRequest = new ContextRequest();
				// When no context is passed, a bare context holding only the current context is
				// created here, unlike GetByJson and GetByKey, which fall back to
				// base.GetContextRequest.
				contextRequest.CurrentContext = Context.CurrentContext;
			}

			// The base class's use mode is passed along with the paging and ordering values, so
			// the business layer can apply mode-specific rules to the query.
			List<secIssue> bos = Security.BR.secIssuesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, base.GetUseMode(), contextRequest, extraParams);
											
			secIssueModel model = null;
			List<secIssueModel> models = new List<secIssueModel>();

			foreach (var bo in bos)
			{
				model = new secIssueModel();
				model.Bind(bo);
				models.Add(model);
			}
			
			// Asking for the Filter context makes UpdatedDate, Title and GuidIssue visible before
			// the rows are attached.
			var uiModel = GetContextModel(UIModelContextTypes.Filter, null);

			uiModel.Items = models;

			// Must run after Items is set, so the hook receives a model that already holds the
			// rows.
			Showing(ref uiModel);

			return uiModel;
		}

		/// <summary>
		/// Same query path as GetByForShow, including the "q" suffix and the layout hook, but
		/// returns only the bound rows.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secIssueModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			return uiModel.Items;
		}

		/// <summary>
		/// Key lookup without includes; contextRequest may be null and is resolved inside the main
		/// overload.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secIssueModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			return GetByKey(id, null, contextRequest, dec);
		}

		/// <summary>
		/// Key lookup with includes but no context; the main overload falls back to
		/// base.GetContextRequest.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secIssueModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		/// <summary>
		/// Resolves the key text to a Guid, loads the business object with the optional includes
		/// and returns it bound to a model marked as not new, or null when none is found.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secIssueModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secIssueModel model = null;
			ControllerEventArgs<secIssueModel> OnVirtualEventArgs = null;
			
			// Computed up front but only used when dec is false; a plain Guid text keeps its
			// hyphens because the dec branch reads id directly.
			string decriptedId = id.Replace("-","/");
			
			bool cancel = false;
			secIssueModel itemEvents = null;

			if(OnVirtualEventArgs != null) {
				cancel = OnVirtualEventArgs.Cancel;
				itemEvents = OnVirtualEventArgs.Item;
			}
			if(!cancel && itemEvents == null) 
			{				
				Guid guid = Guid.Empty;
				// dec true: id such as a standard hyphenated Guid goes straight to the Guid
				// constructor, which throws a FormatException on any other text. dec false: every
				// '-' becomes '/' and Utils.GetPropertyKey must return Guid text, or the
				// constructor throws in the same way.
				if (dec)
				{
					guid = new Guid(id);
				}
				else
				{
					guid = new Guid(Utils.GetPropertyKey(decriptedId, null));
				}

				model = new secIssueModel();
				if (contextRequest == null)
				{
					// The context is resolved only once a lookup is actually needed.
					contextRequest = base.GetContextRequest();
				}
				secIssue bo = Security.BR.secIssuesBR.Instance.GetByKey(guid, base.GetUseMode(), contextRequest, includes);
				// A missing record returns null immediately, so callers must check for null before
				// using the model.
				if(bo != null) model.Bind(bo); else return null;
			}
			else
			{
				model = itemEvents;
			}
			// Every model returned from this method is flagged as an existing record.
			model.IsNew = false;

			return model;
		}

		/// <summary>
		/// Forwards with decript false and no id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secIssueModel> GetContextModel(UIModelContextTypes formMode, secIssueModel model)
		{			
			return GetContextModel(formMode, model, false, null);
		}

		/// <summary>
		/// Builds a fresh UIModel for the issue entity on every call, fills it with the shared
		/// field definitions and adjusts their visibility for the requested form mode before
		/// base.SetDefaultProperties runs.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secIssueModel> GetContextModel(UIModelContextTypes formMode, secIssueModel model, bool decript, Guid? id)
		{
			UIModel<secIssueModel> uiModel = new UIModel<secIssueModel>(true, "secIssues");
			uiModel.UseMode = base.GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = base.GetOverrideApp();
			uiModel.ContextType = formMode;
			uiModel.Id = "secIssue";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secIssue";
			uiModel.EntitySetName = "secIssues";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secIssues";
			uiModel.PropertyKeyName = "GuidIssue";
					
			
			// These are the cached definitions themselves, not copies, so the visibility changes
			// below alter the list that later calls receive.
			uiModel.Properties = GetProperties(uiModel, decript, id);				
			// Rows are listed newest-updated first unless something later changes the sort.
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;
			switch (formMode)
			{
				case (UIModelContextTypes.Update):
						// Update mode works in two steps whose order matters. First every
						// non-foreign-key field except "Id" is unhidden, including the key
						// GuidIssue; then every field with a system role other than Key is hidden
						// through SetHide. CreatedDate, UpdatedDate, CreatedBy, UpdatedBy and
						// Bytes therefore end up hidden, while GuidIssue stays visible. Swapping
						// the two lines would leave the system fields visible.
						uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p=> { p.IsHidden = false; });
						uiModel.Properties.Where(p=> p.SystemProperty != null && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p=> uiModel.SetHide(p.PropertyName));
						
						break;
				case (UIModelContextTypes.Create):
						// Create mode unhides every field that is neither the key nor a foreign
						// key nor "Id". Unlike Update mode, system fields such as CreatedDate and
						// Bytes stay visible here.
						uiModel.Properties.Where(p=> p.SystemProperty != SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p=> {p.IsHidden = false;});
						
						// Must come after the broad unhide above, which also unhid the two
						// computed vote fields; these lines hide them again. Moving them earlier
						// would leave both visible in Create mode.
						uiModel.Properties.Find(p=> p.PropertyName == "ComputedVotes").IsHidden = true;
						uiModel.Properties.Find(p=> p.PropertyName == "ComputedNumberVotes").IsHidden = true;

						if(model != null) {
							
						}
						
						break;
				case (UIModelContextTypes.Aproval):
					
						break;
				case (UIModelContextTypes.Delete):

						break;
				// Filter mode only unhides the three named fields, each after a null check because
				// a restricted property list may lack them. Nothing is hidden here, so fields
				// unhidden by an earlier mode on the same cached list stay visible.
				case (UIModelContextTypes.Filter):
					
					if(uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) 
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if(uiModel.Properties.Find(p => p.PropertyName == "Title") != null) 
					{
						uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
					}
					if(uiModel.Properties.Find(p => p.PropertyName == "GuidIssue") != null) 
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidIssue").IsHidden = false;
					}
					break;
				case (UIModelContextTypes.Show):
				break;
			}

			// Called last, so whatever defaults the base applies act on the visibility already
			// chosen for the form mode.
			base.SetDefaultProperties(uiModel);

			return uiModel;
		}
		#endregion
	}
}
