/*
 * Serves REST endpoints for content records under the SOLLAVOCoreSecurity area and builds the UI
 * metadata that describes them. Create, bulk create, update and delete turn incoming
 * secContentModel objects into business objects with GetBusinessObject and pass them to the
 * singleton secContentsBR.Instance. Reads go the other way: each entity the business layer returns
 * is bound into a fresh secContentModel. Listing runs from GetBy into GetByForShow, which queries
 * the business layer, binds the rows, asks GetContextModel for a Search UI model, and lets Showing
 * apply the layout hook before the items go back. GetContextModel fills in the general settings,
 * takes the property definitions from GetProperties, and then hides or unhides them for the
 * requested form mode. The definitions are built once and kept in _properties, so every UI model
 * this controller instance produces shares, and changes, the same PropertyDefinition objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data;

using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core;

using SOLLAVO.Core.Security.Api.Models.secContents;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The area and controller tokens resolve the route prefix to SOLLAVOCoreSecurity/secContents,
    /// because the controller token drops the Controller suffix from secContentsController. The
    /// generic base class receives secContentModel as its model type. The overrides below supply
    /// this entity's conversions and business-layer calls to it.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secContentsController: ControllerBase<secContentModel>
    {


        #region "Action - Events Definition"

        /// <summary>
        /// ApiExplorerSettings with IgnoreApi set keeps a member out of the API description built
        /// by ASP.NET Core's API explorer, for example a generated OpenAPI document, and every
        /// member tagged this way here is excluded. This hook and the four after it have empty
        /// bodies and do not call the base implementations, so for this entity nothing happens at
        /// those points.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secContentModel>> e )
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secContentModel>> e )
        {
        }

        /// <summary>
        /// Unlike the other hooks, the download hook receives a ContextActionModel rather than a
        /// UIModel, and it is also left empty.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secContentModel>> e )
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secContentModel>> e )
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secContentModel>> e )
        {
        }

        #endregion

        #region "REST API GENERIC VIRTUAL METHODS"

        /// <summary>
        /// The return type is a nullable bool, so a null ValidResult is passed back as null rather
        /// than being turned into true or false.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
            // Authorization simply follows the result already computed by the base class.
            return e.ValidResult;
		}

        /// <summary>
        /// Handles a single create. The incoming item is converted, created through the business
        /// layer, and the entity returned by Create is what gets wrapped, so any values set during
        /// creation show up in the response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen (ApiWrapperCreate<secContentModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// Create runs before ReturnType is examined, so the record is created whatever kind of
			// reply the caller asked for. No try block surrounds this call, so an exception from
			// GetBusinessObject or Create leaves the method directly instead of becoming an error
			// envelope as it does in ApiDeleteGen and ApiUpdateGen.
			var entity = SOLLAVO.Core.Security.BR.secContentsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			// ReturnType "key" returns only the new Id, any other non-null value returns the whole
			// model, and null returns success with no data.
			if (data.ReturnType != null)
			{
				// The model is built from the entity returned by Create, not from data.Item, so
				// the Id sent back is the one carried by the returned entity.
				var resultData = new secContentModel(entity);
				// This is an ordinary case-sensitive string comparison. "key" returns only the Id,
				// while "Key" or "KEY" falls to the else branch and returns the whole model.
				if(data.ReturnType == "key") 
					return ResolveApiResponse("success", null, null, resultData.Id);
				else 
					return ResolveApiResponse("success", null, null, resultData);
			}
			else   
			    return ResolveApiResponse("success", null, null, null);
		}

        /// <summary>
        /// Creates many contents in a single business-layer call. It reads data.Items instead of
        /// data.Item and ignores ReturnType, so the reply is a success envelope with no data even
        /// when items were created.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen (ApiWrapperCreate<secContentModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// Every item is converted before CreateBulk runs. A conversion failure therefore stops
			// the batch before anything is sent.
			var entities = new List<SOLLAVO.Core.Security.BusinessObjects.secContent>();
            // A null Items list throws NullReferenceException at the foreach. An empty list
            // reaches CreateBulk with zero entities.
            foreach (var item in data.Items)
				entities.Add(item.GetBusinessObject());
			// The whole batch goes to CreateBulk in one call. Nothing catches a failure here, so
			// it propagates and no success envelope is produced.
			SOLLAVO.Core.Security.BR.secContentsBR.Instance.CreateBulk(entities, contextRequest);
			return ResolveApiResponse("success", null, null, null);
		}

        /// <summary>
        /// Only forwards its arguments, so the JSON listing route and any direct caller of
        /// GetByJson share the same context fallback and error handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson (string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
		    return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

        /// <summary>
        /// Lists contents as JSON. It hands the filter, paging and sorting arguments to the
        /// inherited GetByJsonBase after settling which context to use.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
			// A context lacking either a company or a user is replaced with the request's own
			// context. It is never passed on half filled.
			if (!(contextRequest != null && contextRequest.Company != null) || contextRequest.User == null)
                contextRequest = GetContextRequest();

			// For REST callers, exceptions become a JSON error that carries a generic message.
			// Other callers let exceptions propagate.
			if (IsRESTRequest)
			{
                try{
			        // Filter, paging and ordering values pass through unchanged. This method adds
			        // only the context fallback and the catch around the call.
			        return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }catch(Exception){
                    // The caught exception is discarded, so its type and message never reach the
                    // response. The body is a plain Json result with type, code and message
                    // fields, not one built by ResolveApiResponse as in the delete and update
                    // methods.
                    return Json(new { type = "error", code = "exception", message = "An unexpected error occurred." });
                }
				
			}
			else
			{
			    // The non-REST path makes the same call with no catch, so a failure surfaces to
			    // whatever handles errors for the request.
			    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
		}

        /// <summary>
        /// Returns the number of contents that match filter as the data of a success envelope.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount (string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
		    // contextRequest is passed on as received. Unlike GetByJson, no GetContextRequest
		    // fallback applies here, so a null context reaches GetCount unchanged.
		    var value = SOLLAVO.Core.Security.BR.secContentsBR.Instance.GetCount(filter, contextRequest);
			// Counts use the same filter syntax as listing, so a count and a page agree for the
			// same filter.
			return ResolveApiResponse("success", null, null, value); 
		}

        /// <summary>
        /// Fetches one content by its key string and returns it in a success envelope.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson (string id, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
		    // dec is true, so GetByKey parses id directly with the Guid constructor. A malformed
		    // id throws FormatException, which nothing here catches. A well-formed id with no
		    // matching row makes GetByKey return null, and that null is sent as the data of a
		    // success envelope rather than as an error.
		    var result = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, result); 
	    }

        /// <summary>
        /// Deletes the given models in one business-layer call and reports the outcome in the
        /// response body, as a success or an error.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen (List<secContentModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
            // Conversion runs before the try block. An exception from GetBusinessObject, or a null
            // models list, therefore escapes this method instead of producing the error body
            // below.
            var entities = new List<SOLLAVO.Core.Security.BusinessObjects.secContent>();
            foreach (var model in models)
                entities.Add(model.GetBusinessObject());
			// Failures are caught and returned as text, so the HTTP call itself does not fail.
			// REST callers get an error envelope, and others get a generic error message as JSON.
			try
			{
				// All entities go to Delete in a single call. ApiUpdateGen, by contrast, calls
				// Update or UpdateAgile once per entity.
				SOLLAVO.Core.Security.BR.secContentsBR.Instance.Delete(entities, contextRequest);
			    // Non-REST callers receive the literal text ok as plain content. REST callers
			    // receive the standard success envelope with no data.
			    if (IsRESTRequest)
			        return ResolveApiResponse("success", null, null, null); 
                else
                    return Content("ok"); 
			}
			catch (Exception)
			{
			    // The message is fixed and the exception itself is dropped. On the non-REST
			    // branch, Json serialises that message string on its own, so the body is a quoted
			    // JSON string rather than an object.
			    if (IsRESTRequest)
			        return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null); 
                else
                    return Json("An unexpected error occurred."); 
			}
		}

        /// <summary>
        /// Updates the given models one at a time. Whether the whole request uses a partial or a
        /// full update is decided once, from the context's CustomQuery.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen (List<secContentModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
		{
			// As in ApiDeleteGen, conversion happens before the try block, so a failing
			// GetBusinessObject is not turned into an error body.
			var entities = new List<SOLLAVO.Core.Security.BusinessObjects.secContent>();
			foreach (var model in models)
				entities.Add(model.GetBusinessObject());
			try
			{
                // A non-empty SpecificProperties list switches to UpdateAgile for partial updates.
                // contextRequest and its CustomQuery must be non-null, or this line throws.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Each entity is updated on its own. If one throws, the entities before it
                    // stay updated and the caller still receives an error.
                    foreach (var be in entities)
                        SOLLAVO.Core.Security.BR.secContentsBR.Instance.UpdateAgile(be, contextRequest);
                }
                else
                {
                    // Full updates call Update for each entity in list order. An exception stops
                    // the loop at that entity, so entities earlier in the list have already been
                    // updated when the error reply is sent.
                    foreach (var be in entities)
				        SOLLAVO.Core.Security.BR.secContentsBR.Instance.Update(be, contextRequest);
                }
				
				// Reached only when every entity was processed without an exception, so ok or the
				// success envelope means the whole list went through.
				if (IsRESTRequest)
				    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");

			}
			catch (Exception)
			{
                // Uses the same error shapes as ApiDeleteGen: a fixed message in an error envelope
                // for REST callers, and a JSON string for everyone else.
                if (IsRESTRequest)
			        return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null); 
                else
                    return Json("An unexpected error occurred.");
			}
		}

		#endregion


		private void Validations(secContentModel model)
		{
		    var valid = true;
			var message = "";

			if (!valid) ModelState.AddModelError("Slug", message);
			valid = true;
			message = "";

			if (!valid) ModelState.AddModelError("Slug_EN", message);
			valid = true;
			message = "";

			if (!valid) ModelState.AddModelError("Slug_ES", message);
		}

		protected ActionResult SlugAvailable(string Slug, string InitialSlug, string GuidContent)
		{
		    var valid = true;
			var message = "";

			if (valid) return Json(valid);
			else return Json(message);
		}

		protected ActionResult SlugAvailable_EN(string Slug_EN, string InitialSlug_EN, string GuidContent)
		{
		    var valid = true;
			var message = "";

			if (valid) return Json(valid);
			else return Json(message);
		}

		protected ActionResult SlugAvailable_ES(string Slug_ES, string InitialSlug_ES, string GuidContent)
		{
		    var valid = true;
			var message = "";

			if (valid) return Json(valid);
			else return Json(message);
		}


		#region "Distinct Actions"

        /// <summary>
		/// Authorization
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		[ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
		{
            // Returns whatever it receives, null included, without inspecting it.
            return context;
		}

        /// <summary>
		/// Get all items
		/// </summary>
		/// <returns></returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secContentModel> GetAll()
        {
		    // An empty filter returns every content, sorted by Title ascending. A fresh context is
		    // used, not the current request's one.
		    var items = SOLLAVO.Core.Security.BR.secContentsBR.Instance.GetBy("", new My.ContextRequest
            {
                CustomQuery = new My.CustomQuery
                {
					OrderBy = "Title",
                    SortDirection = Data.SortDirection.Ascending 
                }
            });
		    
            // Each entity is copied into a new secContentModel with Bind, so the list returned
            // holds view models, not business objects.
            var results = new List<secContentModel>();
            // model is declared once but gets a new instance on every pass, so each list entry is
            // a separate object. Reusing one instance would leave every entry showing the last
            // entity bound.
            secContentModel model = null;

			// Entities are bound in the order the business layer returned them, which is Title
			// ascending because of the CustomQuery above.
			foreach (var item in items)
			{
                model = new secContentModel();
                model.Bind(item);

                results.Add(model);
			}

			// Property definitions whose BusinessObjectSet is secContents and whose GetMethodName
			// is GetAll, namely secContent1 and secContent2, name a method of this name and use
			// GuidContent as the value and Title as the display text.
			return results;
        }

        #endregion

        #region Generic Overided Methods

        /// <summary>
        /// Shorthand that asks for definitions with decripted false and no id, forwarding any
        /// specificProperties unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the metadata for each content field. There is one PropertyDefinition per scalar,
        /// computed value or navigation, and each carries its order, type, length and flags plus
        /// its own list of CustomProperty name and value pairs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // An empty or null specificProperties means every property is described. A non-empty
            // array keeps only the named ones, matched by exact, case-sensitive name.
            var isFullCreation = true;
			// The null test comes first, so a null array counts as full creation instead of
			// throwing on Length. On a first call, no arguments, null or an empty array all build
			// every definition, while an array holding "Title" and "Slug" builds just those two,
			// Title first.
			if (specificProperties != null && specificProperties.Length > 0)
                isFullCreation = false;

			// This starting list is never attached to a definition. Every branch below assigns a
			// fresh list before adding to it, so no two definitions share a CustomProperties list
			// and a setting added to one cannot appear on another.
			var customProperties = new List<CustomProperty>();

			// The list is built once per controller instance and cached in _properties. Whatever
			// specificProperties the first call passes decides the cached content, and every later
			// call returns that same list regardless of its own arguments.
			if (_properties == null)
			{
				// Position in this list follows the order of the branches below, which does not
				// always match Order. In a full list, UpdatedDate is the seventh entry but carries
				// Order 188.
				var properties = new List<PropertyDefinition>();

                // The primary key is defined as required and hidden. On Create, GetContextModel
                // unhides it because it is not a foreign key and does not hide it again, since it
                // is the PrimaryKey. On Edit it is excluded from unhiding, and the Search branch
                // unhides it.
                if (isFullCreation || specificProperties.Contains("GuidContent"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "GuidContent", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.PrimaryKey, IsDefaultProperty = false, SortBy = "GuidContent", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // Title is the only definition marked IsDefaultProperty. It is also the field
                // GetAll sorts by and one of the three fields the Search branch unhides. Its
                // MaxLength of 150 matches Title_EN and Title_ES.
                if (isFullCreation || specificProperties.Contains("Title"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "Title", MaxLength = 150, Nullable = true, IsLocalizableField = true, IsDefaultProperty = true, SortBy = "Title", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("LargeContent"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "LargeContent", MaxLength = 0, Nullable = true, IsLocalizableField = true, IsDefaultProperty = false, SortBy = "LargeContent", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ModuleKey"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "ModuleKey", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "ModuleKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // CreatedDate has a SystemProperty, so the Create form hides it.
                if (isFullCreation || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // CreatedUser is an Int32 with no SystemProperty, unlike the Guid-typed CreatedBy
                // further down. It is therefore not among the fields the Create form hides again
                // and stays visible there.
                if (isFullCreation || specificProperties.Contains("CreatedUser"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "CreatedUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedUser", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // UpdatedDate has Order 188, so any ordering by Order places it after
                    // ComputedOrder (180) rather than between CreatedUser (105) and PropertyName
                    // (107).
                    properties.Add(new PropertyDefinition { Order = 188, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // Here PropertyName is the name of a content field, given as the value of the
                // PropertyDefinition member that is also called PropertyName. The same doubling
                // occurs for ModuleKey, BusinessObjectKey and UseMode.
                if (isFullCreation || specificProperties.Contains("PropertyName"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 107, CustomProperties = customProperties, PropertyName = "PropertyName", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "PropertyName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("BusinessObjectKey"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 108, CustomProperties = customProperties, PropertyName = "BusinessObjectKey", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "BusinessObjectKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // OrderContent is the raw, nullable position that the computed ComputedOrder
                // definition reads.
                if (isFullCreation || specificProperties.Contains("OrderContent"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 109, CustomProperties = customProperties, PropertyName = "OrderContent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "OrderContent", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("UseMode"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 110, CustomProperties = customProperties, PropertyName = "UseMode", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "UseMode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ActionKey"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 111, CustomProperties = customProperties, PropertyName = "ActionKey", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "ActionKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("MenuKey"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 112, CustomProperties = customProperties, PropertyName = "MenuKey", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "MenuKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("Slug"))
                {
                    customProperties = new List<CustomProperty>();
                    // The value must equal the name of the action at SlugAvailable, because forms
                    // call that action by this name for remote validation. The same holds for
                    // SlugAvailable_EN and SlugAvailable_ES.
                    customProperties.Add(new CustomProperty { Name = "RemoteValidationAction", Value = "SlugAvailable" });
                    properties.Add(new PropertyDefinition { Order = 113, CustomProperties = customProperties, PropertyName = "Slug", MaxLength = 255, Nullable = true, IsLocalizableField = true, IsDefaultProperty = false, SortBy = "Slug", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // GuidContentType and the other definitions flagged IsForeignKey are skipped by
                // the unhide steps for both Create and Edit, so those forms leave their IsHidden
                // value as it was. The navigation secContentType is defined separately, as a
                // dropdown.
                if (isFullCreation || specificProperties.Contains("GuidContentType"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 114, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidContentType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidContentType", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ForwardType"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 115, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "ForwardType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ForwardType", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("FormatType"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 116, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "FormatType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "FormatType", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("TitleKey"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 117, CustomProperties = customProperties, PropertyName = "TitleKey", MaxLength = 400, Nullable = true, IsDefaultProperty = false, SortBy = "TitleKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidFile"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 118, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidFile", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidFile", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidModule"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 119, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidBusinessObject"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 120, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidBusinessObject", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("DescriptionShort"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 121, CustomProperties = customProperties, PropertyName = "DescriptionShort", MaxLength = 500, Nullable = true, IsLocalizableField = true, IsDefaultProperty = false, SortBy = "DescriptionShort", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("Title_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    // Per-language columns point back to their neutral field through
                    // LocalizableField. The neutral field is Title here, and it carries
                    // IsLocalizableField.
                    properties.Add(new PropertyDefinition { Order = 122, CustomProperties = customProperties, PropertyName = "Title_EN", MaxLength = 150, Nullable = true, IsLocalizableDataField = true, LocalizableField = "Title", LocalizableLang = "EN", IsDefaultProperty = false, SortBy = "Title_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("Title_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 123, CustomProperties = customProperties, PropertyName = "Title_ES", MaxLength = 150, Nullable = true, IsLocalizableDataField = true, LocalizableField = "Title", LocalizableLang = "ES", IsDefaultProperty = false, SortBy = "Title_ES", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // The SlugAvailable_EN parameters are named Slug_EN and InitialSlug_EN, which
                // match this field and its hidden InitialSlug_EN snapshot.
                if (isFullCreation || specificProperties.Contains("Slug_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "RemoteValidationAction", Value = "SlugAvailable_EN" });
                    properties.Add(new PropertyDefinition { Order = 124, CustomProperties = customProperties, PropertyName = "Slug_EN", MaxLength = 255, Nullable = true, IsLocalizableDataField = true, LocalizableField = "Slug", LocalizableLang = "EN", IsDefaultProperty = false, SortBy = "Slug_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("Slug_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "RemoteValidationAction", Value = "SlugAvailable_ES" });
                    properties.Add(new PropertyDefinition { Order = 125, CustomProperties = customProperties, PropertyName = "Slug_ES", MaxLength = 255, Nullable = true, IsLocalizableDataField = true, LocalizableField = "Slug", LocalizableLang = "ES", IsDefaultProperty = false, SortBy = "Slug_ES", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // For LargeContent and DescriptionShort, the ES column comes before the EN column,
                // the reverse of the Title and Slug pairs. Orders 126 and 127, and 128 and 129,
                // therefore put ES first for these fields.
                if (isFullCreation || specificProperties.Contains("LargeContent_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 126, CustomProperties = customProperties, PropertyName = "LargeContent_ES", MaxLength = 0, Nullable = true, IsLocalizableDataField = true, LocalizableField = "LargeContent", LocalizableLang = "ES", IsDefaultProperty = false, SortBy = "LargeContent_ES", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("LargeContent_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 127, CustomProperties = customProperties, PropertyName = "LargeContent_EN", MaxLength = 0, Nullable = true, IsLocalizableDataField = true, LocalizableField = "LargeContent", LocalizableLang = "EN", IsDefaultProperty = false, SortBy = "LargeContent_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("DescriptionShort_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 128, CustomProperties = customProperties, PropertyName = "DescriptionShort_ES", MaxLength = 500, Nullable = true, IsLocalizableDataField = true, LocalizableField = "DescriptionShort", LocalizableLang = "ES", IsDefaultProperty = false, SortBy = "DescriptionShort_ES", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("DescriptionShort_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 129, CustomProperties = customProperties, PropertyName = "DescriptionShort_EN", MaxLength = 500, Nullable = true, IsLocalizableDataField = true, LocalizableField = "DescriptionShort", LocalizableLang = "EN", IsDefaultProperty = false, SortBy = "DescriptionShort_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // GuidFile_ES and GuidFile_EN are separate Guid foreign keys next to GuidFile, one
                // per language image.
                if (isFullCreation || specificProperties.Contains("GuidFile_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 130, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidFile_ES", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidFile_ES", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidFile_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 131, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidFile_EN", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidFile_EN", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // CreatedBy and UpdatedBy are Guid system properties. Like CreatedDate and
                // UpdatedDate, they are hidden on Create and left visible on Edit.
                if (isFullCreation || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 132, CustomProperties = customProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 133, CustomProperties = customProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("FieldDataType"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 134, CustomProperties = customProperties, PropertyName = "FieldDataType", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "FieldDataType", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // RelationType allows only 5 characters, the smallest nonzero MaxLength in this
                // list.
                if (isFullCreation || specificProperties.Contains("RelationType"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 135, CustomProperties = customProperties, PropertyName = "RelationType", MaxLength = 5, Nullable = true, IsDefaultProperty = false, SortBy = "RelationType", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ShowImageInDetails"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 136, CustomProperties = customProperties, PropertyName = "ShowImageInDetails", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ShowImageInDetails", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("Published"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 137, CustomProperties = customProperties, PropertyName = "Published", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Published", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("PublishDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 138, CustomProperties = customProperties, PropertyName = "PublishDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "PublishDate", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("RedirectToContent"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 139, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "RedirectToContent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "RedirectToContent", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ImageShowPlace"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 140, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "ImageShowPlace", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ImageShowPlace", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // IdContent is a nullable Int32 kept alongside the Guid key GuidContent.
                // PropertyKeyName in GetContextModel names GuidContent, not this field, as the
                // key.
                if (isFullCreation || specificProperties.Contains("IdContent"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 141, CustomProperties = customProperties, PropertyName = "IdContent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "IdContent", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // HeaderScript is the only definition here with a UITemplate setting.
                if (isFullCreation || specificProperties.Contains("HeaderScript"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "UITemplate", Value = "String" });
                    properties.Add(new PropertyDefinition { Order = 142, CustomProperties = customProperties, PropertyName = "HeaderScript", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "HeaderScript", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidReusableFeatureType"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 143, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidReusableFeatureType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidReusableFeatureType", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidFeatureParent"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 144, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidFeatureParent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidFeatureParent", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // Bytes has a SystemProperty, so it is among the fields hidden on Create.
                if (isFullCreation || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 145, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("TextTags"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 146, CustomProperties = customProperties, PropertyName = "TextTags", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "TextTags", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("PreventHtmlEdit"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 147, CustomProperties = customProperties, PropertyName = "PreventHtmlEdit", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "PreventHtmlEdit", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // Navigation definitions add ModuleKey, BusinessObjectKey and BusinessObjectSet to
                // locate the related entity, plus Fk, FiltrablePropertyPathName and
                // BusinessObjectSetName settings. For this single-valued dropdown, values come
                // from GetAll on the related set, GuidBusinessObject is the stored value and Name
                // is shown. SortBy secBusinessObject.Name orders contents by the related name
                // rather than by key.
                if (isFullCreation || specificProperties.Contains("secBusinessObject"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
                    properties.Add(new PropertyDefinition { Order = 148, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects", PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject", CustomProperties = customProperties, PropertyName = "secBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secBusinessObject.Name", TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secBusinessObjects" });
                }
                // Collection navigations such as secContentMenus are flagged
                // IsNavigationPropertyMany and carry no PropertyNavigationKey,
                // NavigationPropertyType or GetMethodName, so no picker is described for them.
                // Their SortBy points at a field of the related rows.
                if (isFullCreation || specificProperties.Contains("secContentMenus"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContent" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContentMenus.GuidContentMenu" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContentMenus" });
                    properties.Add(new PropertyDefinition { Order = 149, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContentMenu", BusinessObjectSet = "secContentMenus", CustomProperties = customProperties, PropertyName = "secContentMenus", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContentMenus.MenuKey", TypeName = "SOLLAVOCoreSecurityModel.secContentMenu", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContentMenus" });
                }
                if (isFullCreation || specificProperties.Contains("secContentRelations"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContent" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContentRelations.GuidContentsRelation" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContentRelations" });
                    properties.Add(new PropertyDefinition { Order = 150, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContentRelation", BusinessObjectSet = "secContentRelations", CustomProperties = customProperties, PropertyName = "secContentRelations", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContentRelations.OrderParent", TypeName = "SOLLAVOCoreSecurityModel.secContentRelation", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContentRelations" });
                }
                // secContentRelations1 targets the same secContentRelations set as
                // secContentRelations but uses the Fk secContent1 instead of secContent. Both
                // collections sort by OrderParent.
                if (isFullCreation || specificProperties.Contains("secContentRelations1"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContent1" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContentRelations1.GuidContentsRelation" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContentRelations" });
                    properties.Add(new PropertyDefinition { Order = 151, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContentRelation", BusinessObjectSet = "secContentRelations", CustomProperties = customProperties, PropertyName = "secContentRelations1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContentRelations1.OrderParent", TypeName = "SOLLAVOCoreSecurityModel.secContentRelation", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContentRelations" });
                }
                if (isFullCreation || specificProperties.Contains("secContents1"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContent1" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents1.GuidContent" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });
                    properties.Add(new PropertyDefinition { Order = 152, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", CustomProperties = customProperties, PropertyName = "secContents1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContents1.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContents" });
                }
                if (isFullCreation || specificProperties.Contains("secContent1"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    // Fk names the inverse collection on the related entity. secContent1 pairs
                    // with secContents1, and secContent2 with secContents11, so both sides must be
                    // renamed together.
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents1" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContent1.GuidContent" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });
                    // secContent1 uses the Ajax navigation type, while secContent2 uses Dropdown,
                    // although both list contents through GetAll with GuidContent as the value and
                    // Title as the text.
                    properties.Add(new PropertyDefinition { Order = 153, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", PropertyNavigationKey = "GuidContent", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.Ajax, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidContent", CustomProperties = customProperties, PropertyName = "secContent1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContent1.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secContents" });
                }
                if (isFullCreation || specificProperties.Contains("secReusableCatalogValue"))
                {
                    customProperties = new List<CustomProperty>();
                    // ReusableCatalogKey and UseMode tie this dropdown to one catalog. A separate
                    // key is used for format types and another for image position.
                    customProperties.Add(new CustomProperty { Name = "ReusableCatalogKey", Value = "ContentForwardTypes" });
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValue.GuidReusableCatalogValue" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
                    properties.Add(new PropertyDefinition { Order = 154, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues", PropertyNavigationKey = "GuidReusableCatalogValue", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetBy", GetMethodParameters = "p => p.secReusableCatalog.NameKey == \"\"", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableCatalogValue", MaxLength = 0, Nullable = true, UseMode = "ContentForwardTypes", IsDefaultProperty = false, SortBy = "secReusableCatalogValue.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
                }
                // Each catalog dropdown that has a ReusableCatalogKey repeats that same value in
                // UseMode. Here both are ContentFormatTypes, as both are ContentForwardTypes on
                // the previous definition.
                if (isFullCreation || specificProperties.Contains("secReusableCatalogValue1"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "ReusableCatalogKey", Value = "ContentFormatTypes" });
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents1" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValue1.GuidReusableCatalogValue" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
                    properties.Add(new PropertyDefinition { Order = 155, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues", PropertyNavigationKey = "GuidReusableCatalogValue", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetBy", GetMethodParameters = "p => p.secReusableCatalog.NameKey == \"\"", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableCatalogValue1", MaxLength = 0, Nullable = true, UseMode = "ContentFormatTypes", IsDefaultProperty = false, SortBy = "secReusableCatalogValue1.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
                }
                if (isFullCreation || specificProperties.Contains("secContents11"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContent2" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents11.GuidContent" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });
                    properties.Add(new PropertyDefinition { Order = 156, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", CustomProperties = customProperties, PropertyName = "secContents11", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContents11.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContents" });
                }
                if (isFullCreation || specificProperties.Contains("secContent2"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents11" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContent2.GuidContent" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });
                    properties.Add(new PropertyDefinition { Order = 157, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContent", BusinessObjectSet = "secContents", PropertyNavigationKey = "GuidContent", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidContent", CustomProperties = customProperties, PropertyName = "secContent2", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContent2.Title", TypeName = "SOLLAVOCoreSecurityModel.secContent", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secContents" });
                }
                if (isFullCreation || specificProperties.Contains("secContentType"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContentType.GuidContentType" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContentTypes" });
                    properties.Add(new PropertyDefinition { Order = 158, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContentType", BusinessObjectSet = "secContentTypes", PropertyNavigationKey = "GuidContentType", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidContentType", CustomProperties = customProperties, PropertyName = "secContentType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContentType.Name", TypeName = "SOLLAVOCoreSecurityModel.secContentType", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secContentTypes" });
                }
                // secFile, secFile1 and secFile2 share their file settings: IsImage, IsUniqueFile,
                // the FileData, FileSize and FileType field names, and the secFiles controller and
                // model names. They differ in Order, Fk, ExistFileField, IdentifierFileField and
                // their language flags. Only secFile carries IsLocalizableField and the
                // LocalizableFields list.
                if (isFullCreation || specificProperties.Contains("secFile"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "IsImage", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "IsUniqueFile", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "ExistFileField", Value = "ExistImage" });
                    customProperties.Add(new CustomProperty { Name = "IdentifierFileField", Value = "GuidSecFile" });
                    // The neutral image lists its language variants here. EN maps to secFile1 and
                    // ES maps to secFile2, and those two properties declare LocalizableLang to
                    // match.
                    customProperties.Add(new CustomProperty { Name = "LocalizableFields", Value = "EN:secFile1|ES:secFile2" });
                    customProperties.Add(new CustomProperty { Name = "FileTypeModelName", Value = "secFiles.secFileModel" });
                    customProperties.Add(new CustomProperty { Name = "FileControllerName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secFile.GuidFile" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "FileEntitySetName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "FileEntityName", Value = "secFile" });
                    properties.Add(new PropertyDefinition { Order = 159, FileDataField="FileData", FileSizeField="FileSize", FileTypeField="FileType", FileIdField = "FileIdField", ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secFile", BusinessObjectSet = "secFiles", PropertyNavigationKey = "GuidFile", PropertyNavigationText = "FileName", NavigationPropertyType = NavigationPropertyTypes.Ajax, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "FileName", GetMethodDisplayValue = "GuidFile", CustomProperties = customProperties, PropertyName = "secFile", MaxLength = 0, Nullable = true, IsImage = true, IsLocalizableField = true, IsDefaultProperty = false, SortBy = "secFile.FileName", TypeName = "SOLLAVOCoreSecurityModel.secFile", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secFiles" });
                }
                if (isFullCreation || specificProperties.Contains("secFile1"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "IsImage", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "IsUniqueFile", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "ExistFileField", Value = "ExistImage_EN" });
                    customProperties.Add(new CustomProperty { Name = "IdentifierFileField", Value = "GuidSecFile_EN" });
                    customProperties.Add(new CustomProperty { Name = "FileTypeModelName", Value = "secFiles.secFileModel" });
                    customProperties.Add(new CustomProperty { Name = "FileControllerName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents1" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secFile1.GuidFile" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "FileEntitySetName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "FileEntityName", Value = "secFile" });
                    properties.Add(new PropertyDefinition { Order = 160, FileDataField="FileData", FileSizeField="FileSize", FileTypeField="FileType", FileIdField = "FileIdField", ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secFile", BusinessObjectSet = "secFiles", PropertyNavigationKey = "GuidFile", PropertyNavigationText = "FileName", NavigationPropertyType = NavigationPropertyTypes.Ajax, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "FileName", GetMethodDisplayValue = "GuidFile", IsLocalizableDataField = true, LocalizableField = "secFile", LocalizableLang = "EN", CustomProperties = customProperties, PropertyName = "secFile1", MaxLength = 0, Nullable = true, IsImage = true, IsDefaultProperty = false, SortBy = "secFile1.FileName", TypeName = "SOLLAVOCoreSecurityModel.secFile", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secFiles" });
                }
                // The Fk of secFile2 is secContents2, while secFile uses secContents and secFile1
                // uses secContents1. secReusableCatalogValue2 also uses secContents2 as its Fk.
                if (isFullCreation || specificProperties.Contains("secFile2"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "IsImage", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "IsUniqueFile", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "ExistFileField", Value = "ExistImage_ES" });
                    customProperties.Add(new CustomProperty { Name = "IdentifierFileField", Value = "GuidSecFile_ES" });
                    customProperties.Add(new CustomProperty { Name = "FileTypeModelName", Value = "secFiles.secFileModel" });
                    customProperties.Add(new CustomProperty { Name = "FileControllerName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents2" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secFile2.GuidFile" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "FileEntitySetName", Value = "secFiles" });
                    customProperties.Add(new CustomProperty { Name = "FileEntityName", Value = "secFile" });
                    properties.Add(new PropertyDefinition { Order = 161, FileDataField="FileData", FileSizeField="FileSize", FileTypeField="FileType", FileIdField = "FileIdField", ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secFile", BusinessObjectSet = "secFiles", PropertyNavigationKey = "GuidFile", PropertyNavigationText = "FileName", NavigationPropertyType = NavigationPropertyTypes.Ajax, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "FileName", GetMethodDisplayValue = "GuidFile", IsLocalizableDataField = true, LocalizableField = "secFile", LocalizableLang = "ES", CustomProperties = customProperties, PropertyName = "secFile2", MaxLength = 0, Nullable = true, IsImage = true, IsDefaultProperty = false, SortBy = "secFile2.FileName", TypeName = "SOLLAVOCoreSecurityModel.secFile", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secFiles" });
                }
                if (isFullCreation || specificProperties.Contains("secModule"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });
                    properties.Add(new PropertyDefinition { Order = 162, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });
                }
                if (isFullCreation || specificProperties.Contains("secReusableCatalogValue2"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "ReusableCatalogKey", Value = "ImageDefaultPosition" });
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents2" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValue2.GuidReusableCatalogValue" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
                    properties.Add(new PropertyDefinition { Order = 163, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues", PropertyNavigationKey = "GuidReusableCatalogValue", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetBy", GetMethodParameters = "p => p.secReusableCatalog.NameKey == \"\"", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableCatalogValue2", MaxLength = 0, Nullable = true, UseMode = "ImageDefaultPosition", IsDefaultProperty = false, SortBy = "secReusableCatalogValue2.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
                }
                // secReusableCatalogValue3 is the only catalog navigation with no
                // ReusableCatalogKey and no UseMode. It lists values through GetAll instead of the
                // GetBy method named by the other three.
                if (isFullCreation || specificProperties.Contains("secReusableCatalogValue3"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContents3" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValue3.GuidReusableCatalogValue" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
                    properties.Add(new PropertyDefinition { Order = 164, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues", PropertyNavigationKey = "GuidReusableCatalogValue", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableCatalogValue3", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secReusableCatalogValue3.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" });
                }
                // secContentBusinessObjects and secContentTags are collections sorted by the
                // GuidContent of the related rows.
                if (isFullCreation || specificProperties.Contains("secContentBusinessObjects"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContent" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContentBusinessObjects.GuidContentBusinessObject" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContentBusinessObjects" });
                    properties.Add(new PropertyDefinition { Order = 165, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContentBusinessObject", BusinessObjectSet = "secContentBusinessObjects", CustomProperties = customProperties, PropertyName = "secContentBusinessObjects", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContentBusinessObjects.GuidContent", TypeName = "SOLLAVOCoreSecurityModel.secContentBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContentBusinessObjects" });
                }
                if (isFullCreation || specificProperties.Contains("secContentTags"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContent" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContentTags.GuidContentTag" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContentTags" });
                    properties.Add(new PropertyDefinition { Order = 166, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContentTag", BusinessObjectSet = "secContentTags", CustomProperties = customProperties, PropertyName = "secContentTags", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContentTags.GuidContent", TypeName = "SOLLAVOCoreSecurityModel.secContentTag", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContentTags" });
                }
                if (isFullCreation || specificProperties.Contains("ExistImage"))
                {
                    customProperties = new List<CustomProperty>();
                    // ExistImage, GuidSecFile and their _EN/_ES twins are computed from the
                    // secFile, secFile1 and secFile2 navigations. The file properties name them
                    // through ExistFileField and IdentifierFileField, so renaming either side
                    // breaks that link.
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.secFile != null ? true : false" });
                    properties.Add(new PropertyDefinition { Order = 167, CustomProperties = customProperties, PropertyName = "ExistImage", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "ExistImage", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidSecFile"))
                {
                    customProperties = new List<CustomProperty>();
                    // With no file attached, the identifier is Guid.Empty rather than null, which
                    // is why the property can be IsRequired.
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.secFile != null ? p.secFile.GuidFile : Guid.Empty " });
                    properties.Add(new PropertyDefinition { Order = 168, CustomProperties = customProperties, PropertyName = "GuidSecFile", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "GuidSecFile", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ExistImage_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.secFile1 != null ? true : false" });
                    properties.Add(new PropertyDefinition { Order = 169, CustomProperties = customProperties, PropertyName = "ExistImage_EN", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "ExistImage_EN", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidSecFile_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.secFile1 != null ? p.secFile1.GuidFile : Guid.Empty " });
                    properties.Add(new PropertyDefinition { Order = 170, CustomProperties = customProperties, PropertyName = "GuidSecFile_EN", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "GuidSecFile_EN", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ExistImage_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.secFile2 != null ? true : false" });
                    properties.Add(new PropertyDefinition { Order = 171, CustomProperties = customProperties, PropertyName = "ExistImage_ES", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "ExistImage_ES", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("GuidSecFile_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.secFile2 != null ? p.secFile2.GuidFile : Guid.Empty " });
                    properties.Add(new PropertyDefinition { Order = 172, CustomProperties = customProperties, PropertyName = "GuidSecFile_ES", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "GuidSecFile_ES", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("InitialSlug"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "IsHidden", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "DisableSearch", Value = "true" });
                    // InitialSlug holds the stored slug at load time. The SlugAvailable actions
                    // receive it alongside the edited value and can tell an unchanged slug from a
                    // new one.
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.Slug" });
                    properties.Add(new PropertyDefinition { Order = 173, CustomProperties = customProperties, PropertyName = "InitialSlug", MaxLength = 500, Nullable = true, IsHidden = true, IsDefaultProperty = false, SortBy = "InitialSlug", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // The hidden slug snapshots come in the order Slug, Slug_ES, Slug_EN, with Orders
                // 173, 174 and 175. Each is hidden both by IsHidden on the definition and by an
                // IsHidden custom setting, and also carries DisableSearch. Their MaxLength of 500
                // is larger than the 255 allowed for the slugs they copy.
                if (isFullCreation || specificProperties.Contains("InitialSlug_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "IsHidden", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "DisableSearch", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.Slug_ES" });
                    properties.Add(new PropertyDefinition { Order = 174, CustomProperties = customProperties, PropertyName = "InitialSlug_ES", MaxLength = 500, Nullable = true, IsHidden = true, IsDefaultProperty = false, SortBy = "InitialSlug_ES", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("InitialSlug_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "IsHidden", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "DisableSearch", Value = "true" });
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "p.Slug_EN" });
                    properties.Add(new PropertyDefinition { Order = 175, CustomProperties = customProperties, PropertyName = "InitialSlug_EN", MaxLength = 500, Nullable = true, IsHidden = true, IsDefaultProperty = false, SortBy = "InitialSlug_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                // The four name definitions from ModuleName_ES to ObjectName_EN carry no SortBy
                // and no ComputedLinq setting, unlike the computed fields just before them.
                if (isFullCreation || specificProperties.Contains("ModuleName_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 176, CustomProperties = customProperties, PropertyName = "ModuleName_ES", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ModuleName_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 177, CustomProperties = customProperties, PropertyName = "ModuleName_EN", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ObjectName_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 178, CustomProperties = customProperties, PropertyName = "ObjectName_ES", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ObjectName_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 179, CustomProperties = customProperties, PropertyName = "ObjectName_EN", MaxLength = 0, Nullable = true, IsDefaultProperty = false, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (isFullCreation || specificProperties.Contains("ComputedOrder"))
                {
                    customProperties = new List<CustomProperty>();
                    // Contents without OrderContent sort as if their order were 100. For example,
                    // 5, null and 150 sort as 5, 100, 150.
                    customProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = "(p.OrderContent != null ? p.OrderContent.Value : 100 )" });
                    properties.Add(new PropertyDefinition { Order = 180, CustomProperties = customProperties, PropertyName = "ComputedOrder", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ComputedOrder", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

               // Callers such as GetContextModel flip IsHidden on these shared PropertyDefinition
               // objects. Those changes persist in the cache for the rest of the instance's life.
               _properties = properties;

				// Both branches return the cached reference itself, so callers receive the shared
				// list and not a copy.
				return _properties;
			}
			else
			{ 
				return _properties; 
			}
        }

        /// <summary>
        /// Passes a UI model through the layout hook before it is returned, then applies the
        /// AllFields override.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secContentModel> uiModel)
        {
			MyEventArgs<UIModel<secContentModel>> eventArgs = new MyEventArgs<UIModel<secContentModel>> { UIModel = uiModel };
			// OnVirtualLayoutSettings runs before the AllFields check, so properties a hook hides
			// are still shown again when the client asks for all fields.
			OnVirtualLayoutSettings(this, eventArgs);

			// A client that asks for all fields gets every property unhidden, overriding the
			// per-mode hiding done in GetContextModel.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // This sets IsHidden on the PropertyDefinition objects themselves, which are the
                // cached _properties. After an AllFields request they stay visible for later UI
                // models from this instance until a form mode hides some of them again.
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // The hook may have replaced eventArgs.UIModel, and assigning it back through the ref
            // parameter hands that object to the caller.
            if (eventArgs != null)
                uiModel = eventArgs.UIModel;
        }

        /// <summary>
        /// Returns a Search UI model whose Items are the requested page of contents. GetBy relies
        /// on it for plain lists.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secContentModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = System.Web.HttpUtility.UrlDecode(filter);
			// Request is checked for null so this method also works when no HTTP request is
			// attached. For example, a filter of a%3D1 decodes to a=1, and a q value of b then
			// makes it a=1b.
			if (Request != null)
			    if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
				    filter += Request.Query["q"].ToString();
            
			// Without a context, the current ambient context is used so that the business layer
			// still receives one.
			if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

			// GetUseMode() is passed along so the query uses the same use mode that
			// GetContextModel sets on the UI model.
			var entities = SOLLAVO.Core.Security.BR.secContentsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams
			);
			secContentModel model = null;
			var modelList = new List<secContentModel>();

			// Entities are bound one by one into new models, so the page keeps the order the
			// business layer returned.
			foreach (var item in entities)
			{
				model = new secContentModel();
				model.Bind(item);
				modelList.Add(model);
			}
			
			// The Search branch of GetContextModel unhides Title, UpdatedDate and GuidContent on
			// the shared definitions. model is null because a list has no single record.
			var contextModel = GetContextModel(UIModelContextTypes.Search, null);
			// Items is set after the UI model is built, so Properties describe the columns and
			// Items hold the rows.
			contextModel.Items = modelList;

            Showing(ref contextModel);

            return contextModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secContentModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
		    // Only Items is returned and the UI metadata is discarded. The Search-mode visibility
		    // changes still remain on the cached definitions.
		    var contextModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return contextModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected secContentModel GetByKey (string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
		    // Forwards with includes set to null. The dec flag decides how id is parsed.
		    return GetByKey(id, null, contextRequest, dec);
		}

        [ApiExplorerSettings(IgnoreApi = true)]
		protected secContentModel GetByKey (string id, string includes, bool dec)
        {
		    // This overload passes no context, so GetByKey calls GetContextRequest before loading
		    // the entity.
		    return GetByKey(id, includes, null, dec);
		}

        /// <summary>
        /// Loads one content by key and binds it into a model marked as existing. It returns null
        /// when the business layer finds no entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected secContentModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
		    secContentModel model = null;
		    ControllerEventArgs<secContentModel> e = null;

			// Every dash becomes a slash, so a-b-c becomes a/b/c. Only the non-dec branch below
			// uses splittedKey.
			var splittedKey = id.Replace("-", "/");
			var cancel = false;
			secContentModel item = null;
			if (e != null)
			{
				cancel = e.Cancel;
				item = e.Item;
			}

            if (!cancel && item == null)
            {
                var guid = System.Guid.Empty;

                // A dashed Guid such as "3f2a...-..." parses directly only on the dec path. The
                // other path rewrites its dashes first, so callers must pick the flag that matches
                // how the key was encoded.
                if(dec)
                    guid = new Guid(id);
                else
                    guid = new Guid(Utils.GetPropertyKey(splittedKey, null));
                // The model is created before the lookup. If no entity is found, it is dropped and
                // null is returned instead.
                model = new secContentModel();

                // The context is resolved only after the key has parsed, so a malformed key throws
                // FormatException before any context is fetched.
                if (contextRequest == null)
                    contextRequest = GetContextRequest();

				// includes goes straight to the business layer. The call from ApiGetByKeyJson,
				// through the overload without includes, passes null.
				var entity = SOLLAVO.Core.Security.BR.secContentsBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
				// When no entity comes back, the method returns null immediately, so IsNew is set
				// only on models that were found.
				if (entity != null)
					model.Bind(entity);
                else
                    return null;
            }
            else
                model = item;
			// Loaded records are marked as existing so later saves go through update rather than
			// create.
			model.IsNew = false;

			return model;
		}

        /// <summary>
        /// Shorthand for a UI model built without decryption and without an id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secContentModel> GetContextModel(UIModelContextTypes formMode, secContentModel model)
		{
		    return GetContextModel(formMode, model, false, null);
		}

        [ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secContentModel> GetContextModel(UIModelContextTypes formMode, secContentModel model, bool decript, Guid? id)
		{
			// A new UIModel is created on every call, but its Properties come from the shared
			// cache. Settings on the UIModel itself do not carry over between calls, while
			// visibility changes on the properties do.
			var uiModel = new UIModel<secContentModel>(true, "secContents");

			/* UI Model configuration */
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			/* END: UI Model configuration */

			/* General settings */
			uiModel.ContextType = formMode;
			// Id, EntityKey and EntitySetName are secContent, secContent and secContents, matching
			// the BusinessObjectKey and BusinessObjectSet declared by the self-referencing
			// navigations secContent1 and secContent2.
			uiModel.Id = "secContent";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secContent";
			uiModel.EntitySetName = "secContents";

			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secContents";
			// With Id set to secContent, the header view name comes out as HeadersecContent.
			uiModel.HeaderPartialView = "Header" + uiModel.Id;

			// GuidContent is also the definition marked PrimaryKey in GetProperties, so the two
			// must be renamed together.
			uiModel.PropertyKeyName = "GuidContent";

			// No specificProperties are passed, so a first call builds the full list. If an
			// earlier call on this instance cached a partial list, that list is used instead.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			/* END: General settings */

			uiModel.ShowAutoSave = true;
			// Lists default to the most recently updated content first.
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;

			/* Context dependant settings */
			switch (formMode)
			{
				// The order of steps matters. All non-foreign-key properties are first unhidden,
				// then system properties other than the primary key, and then the InitialSlug
				// fields, are hidden again. Reversing these steps would expose audit fields on
				// create.
				case UIModelContextTypes.Create:
					// Auditable is added only for Create, and only to this freshly created UI
					// model, so it does not appear in other form modes.
					uiModel.CustomProperties.Add(new CustomProperty { Name = "Auditable", Value = "true" });
					// GuidContent is unhidden here and, being the PrimaryKey, is not hidden again
					// by the next step, so it stays visible on Create.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);

					// The definitions hidden here are CreatedDate, UpdatedDate, CreatedBy,
					// UpdatedBy and Bytes. SetHide looks each one up by name.
					uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					// The slug snapshots have no SystemProperty and so need explicit hiding.
					// ExistImage, GuidSecFile, their language twins and ComputedOrder are not
					// hidden again on Create and stay visible after the unhide step.
					uiModel.SetHide("InitialSlug");
					uiModel.SetHide("InitialSlug_ES");
					uiModel.SetHide("InitialSlug_EN");
					break;

				case UIModelContextTypes.Edit:
					// Find returns null for any missing name, so this block assumes the cached
					// property list was built in full. A list built from specificProperties that
					// omits one of these names would throw NullReferenceException here.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Find(p => p.PropertyName == "ExistImage").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "GuidSecFile").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "ExistImage_EN").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "GuidSecFile_EN").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "ExistImage_ES").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "GuidSecFile_ES").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "InitialSlug").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "InitialSlug_ES").IsHidden = true;
					uiModel.Properties.Find(p => p.PropertyName == "InitialSlug_EN").IsHidden = true;
					// Unlike Create, Edit hides the computed image fields and ComputedOrder but
					// leaves CreatedDate, UpdatedDate, CreatedBy, UpdatedBy and Bytes visible. The
					// unhide step above covers those fields, and nothing in this branch hides them
					// again.
					uiModel.Properties.Find(p => p.PropertyName == "ComputedOrder").IsHidden = true;
					if(model != null){
					}
					break;

				// List, View and Export change no visibility. Those form modes show whatever
				// IsHidden values the cached definitions hold at that moment, including changes
				// made by an earlier Create, Edit, Search or AllFields request on this instance.
				case UIModelContextTypes.List:
					break;

				case UIModelContextTypes.Search:
					// Search shows only Title, UpdatedDate and GuidContent. Each of them is
					// checked for presence first, so a partial property list is tolerated here.
					if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
					{
						// Nothing is hidden in this branch, so fields left visible by an earlier
						// Create or Edit on the shared definitions also appear in search results.
						uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidContent") != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == "GuidContent").IsHidden = false;
					}
					break;

				case UIModelContextTypes.View:
				    break;
			
				case UIModelContextTypes.Export:
					break;
			}
			/* END: Context dependant settings */

            SetDefaultProperties(uiModel);

			return uiModel;
		}

        #endregion

        private ControllerEventArgs<secContentModel> e = null;
        /// <summary>
        /// Null until the first GetProperties call, then holds the list every later call returns.
        /// As an instance field, it lasts as long as the controller object. ASP.NET Core creates a
        /// controller for each request by default, so in that case the cache lasts for one request.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

    }
}
