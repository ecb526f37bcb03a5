/*
 * Serves security roles over HTTP. Each create, read, count, update and delete entry point
 * converts secRoleModel objects to secRole business objects (or back through Bind), hands the work
 * to secRolesBR.Instance, and wraps the outcome with ResolveApiResponse, or with Content and Json
 * for non-REST calls. Listing runs from GetBy into GetByForShow, which queries the business rules
 * and binds each row into a model. It then builds a UIModel through GetContextModel and passes it
 * through Showing, which applies the layout hook and the AllFields switch. GetContextModel takes
 * its field metadata from GetProperties, which builds the PropertyDefinition list on first use and
 * keeps it in _properties for the life of the controller instance; GetContextModel then changes
 * visibility flags on those shared objects for each context mode. Two POST actions check whether a
 * role name or name key is already in use, and GetAll supplies the role list behind the secRole1
 * field.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Web;
using System.Linq.Expressions;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secRoles;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using Base=SOLLAVO.Core.Api;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
namespace SOLLAVO.Core.Security.Api.Controllers{
	/// <summary>
	/// Routes in this class combine the area name with the controller name, so the two POST actions
	/// at the end answer at SOLLAVOCoreSecurity/secRoles/ followed by the action name. The base
	/// controller is typed on secRoleModel, and the overrides below supply its create, read, count,
	/// update, delete and metadata steps for roles.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]

   public class secRolesController : ControllerBase<secRoleModel> {
		

		/// <summary>
		/// Every override below that takes a parameter named e hides this field inside its body, so
		/// those methods read their own argument and not this field.
		/// </summary>
		private SOLLAVO.Core.Api.ControllerEventArgs<secRoleModel> e = null;
		
		/// <summary>
		/// This hook and the next four are overridden with empty bodies and no call to the base
		/// method, so whatever the base class does for filter display, export actions, downloads,
		/// showing and UI settings does not run for roles. IgnoreApi keeps each marked member out
		/// of the API description that ApiExplorer builds.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secRoleModel>> e) {}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secRoleModel>> e) {}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secRoleModel>> e) {}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secRoleModel>> e) {}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secRoleModel>> e) {}

		
		/// <summary>
		/// The result is nullable: the caller gets back whatever true, false or null the base
		/// authorization logic placed in ValidResult.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e){
			

			// No extra checks are added here; the base result is passed through as it is.
			return e.ValidResult;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secRoleModel> data, ContextRequest contextRequest) {
			// The response is built from the object Create returns, not from the incoming model,
			// so values set during creation show up in it. A null Item throws before Create is
			// called.
			secRole item = secRolesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			if (data.ReturnType != null) {
				// A model is built for both non-null return types, although the key branch sends
				// only its Id.
				secRoleModel model = new secRoleModel(item);

				// A ReturnType of "key" returns only the new Id. Any other non-null value returns
				// the whole model, and null returns no data.
				if (data.ReturnType == "key") {
					
					return ResolveApiResponse("success", null, null, model.Id);
				}
				else {
					
					return ResolveApiResponse("success", null, null, model);
				}
			}
			else {
				
				return ResolveApiResponse("success", null, null, null);
			}
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secRoleModel> data, ContextRequest contextRequest) {

			List<secRole> items = new List<secRole>();
			foreach(secRoleModel model in data.Items) {
				items.Add(model.GetBusinessObject());
			}

			// All models are converted first, then saved in one bulk call. A null Items list
			// throws during conversion, before anything is saved.
			secRolesBR.Instance.CreateBulk(items, contextRequest);

			// ReturnType is not read on this path, so a bulk create never returns the new roles or
			// their keys.
			return ResolveApiResponse("success", null, null, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams) {
			// This calls through to GetByJson below, so its context replacement and its REST-only
			// error wrapping apply to every ApiGetByJson call.
			return this.GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams) {

			// A context missing its company or user is replaced entirely by the controller's own
			// request context, so any other values the caller set on it are dropped.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
				contextRequest = this.GetContextRequest();
			}

			// Both branches pass the same arguments to GetByJsonBase. IsRESTRequest decides only
			// whether an exception becomes a JSON error body or reaches the caller.
			if (!this.IsRESTRequest) {

				return this.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else { // REST ONLY
				try {


					return this.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
					



				}
				catch(Exception) {
					// REST callers get a general error message in a JSON body instead of an error
					// status. Non-REST calls let the exception spread to the caller.
					return Json(new {
						result = "error",
						type = "exception",
						message = "An unexpected error occurred while processing the request.",
					});
				}
					
			}
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest) {

			// The filter string is passed as received. GetByForShow URL-decodes its filter before
			// querying, so a URL-encoded filter reaches the count query and the list query in
			// different forms.
			int count = secRolesBR.Instance.GetCount(filter, contextRequest);

			// The count is sent as the response data. Nothing here catches a failure in GetCount,
			// so such a failure reaches the caller.
			return ResolveApiResponse("success", null, null, count);
		}
		/// <summary>
		/// Passing true for dec means the id must be a plain Guid string here. A role that is not
		/// found still gives a success response with null as its data, because GetByKey returns
		/// null in that case.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest) {
			// Bind
			secRoleModel model = this.GetByKey(id, contextRequest, true);

			// Response
			return ResolveApiResponse("success", null, null, model);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secRoleModel> models, ContextRequest contextRequest) {

			
			
			// The conversion loop sits outside the try below, so a null list or a model that fails
			// to convert throws to the caller instead of becoming an error response.
			List<secRole> objects = new List<secRole>();

			foreach (var m in models) {
				objects.Add(m.GetBusinessObject());
			}

			try {
				// All converted roles go to a single Delete call, while the update path saves
				// roles one by one.
				secRolesBR.Instance.Delete(objects, contextRequest);


				// IsRESTRequest picks the response format for both success and failure, so REST
				// and non-REST callers must parse different shapes.
				if (this.IsRESTRequest) {
					
					
					return ResolveApiResponse("success", null, null, null);
				} else {

					// Non-REST callers get plain "ok" text on success, while errors come back as a
					// JSON string.
					return Content("ok");
				}




			}
			catch (Exception exc) {
				if (this.IsRESTRequest) {
					
					// Update and delete failures are turned into responses here, so the caller
					// must read the result to find out about an error; nothing is thrown to it.
					return ResolveApiResponse("error", "exception", "An unexpected error occurred while processing the request.", null);
				} else {
					// The result of Exception.ToString is serialized as a JSON string, so the
					// non-REST error body carries the exception type, message and stack trace, not
					// the fixed message that REST callers get.
					return Json(exc.ToString());
				}
			}
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secRoleModel> models, ContextRequest contextRequest) {
	
			
			// As in delete, conversion happens before the try, so a failure here is thrown rather
			// than turned into a response.
			List<secRole> objects = new List<secRole>();

			foreach(var m in models) {
				objects.Add(m.GetBusinessObject());
			}
     		
			// A null contextRequest, CustomQuery or SpecificProperties makes the count check below
			// throw inside this try, so that case becomes an error response rather than an
			// exception.
			try {

				// When the request names specific properties, each role goes through UpdateAgile,
				// which is meant for partial updates; otherwise each goes through a full Update.
				// Roles are saved one at a time, so a failure partway leaves the earlier ones
				// already saved.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (secRole obj in objects)
					{
						secRolesBR.Instance.UpdateAgile(obj, contextRequest);
					}
				}
				else
				{
					foreach (secRole obj in objects)
					{

						secRolesBR.Instance.Update(obj, contextRequest);

					}
				}


				


				// Success is reported the same way as in delete: a success response for REST
				// callers, and plain "ok" text otherwise.
				if (this.IsRESTRequest) {

					return ResolveApiResponse("success", null, null, null);
				} else {

					return Content("ok");
				}




			}
			catch (Exception exc) {
				if (this.IsRESTRequest) {

					// REST callers get the same fixed message whatever went wrong, so the
					// exception details are not in this response.
					return ResolveApiResponse("error", "exception", "An unexpected error occurred while processing the request.", null);
				} else {
					return Json(exc.ToString());
				}
			}
		}

		private void Validations(secRoleModel model) {
			bool valid = true;
			string message = "";
			

			if (!valid)
				ModelState.AddModelError("RoleName", message);
		}




		protected ActionResult RoleNameAvailable(string RoleName, string InitialRoleName, string GuidRole) {
			bool valid = true;
			string message = "";
	
			
			if (valid)
				return Json(valid);
			else
				return Json(message);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context){



			return context;

		}

		/// <summary>
		/// This is the list source named by the secRole1 property definition. It asks for every
		/// role, with an empty filter and RoleName ascending, through a new ContextRequest that
		/// carries only that sort, so the current request's context is not passed along.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secRoleModel> GetAll() {
			// BusinessRules
			List<secRole> items = secRolesBR.Instance.GetBy("", new ContextRequest
            {
                CustomQuery = new CustomQuery
                {
                    OrderBy = "RoleName",
                    SortDirection = SortDirection.Ascending
                }
            });
			List<secRoleModel> models = new List<secRoleModel>();
			secRoleModel model = null;

			// Each role is bound into a fresh model, and the shared variable only holds the one
			// being filled. When GetBy returns no roles, the result is an empty list.
			foreach (secRole item in items) {
				model = new secRoleModel();
				model.Bind(item);

				models.Add(model);
			}
			return models;

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties){
			// This overload always passes decripted as false and id as null. Because the main
			// overload caches its list, those values matter only when this is the first call on
			// the instance.
			return this.GetProperties(uiModel, false, null, specificProperties);
		}


		
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool allProperties = true;

            // A null or empty specificProperties means every property is described. Otherwise only
            // the names listed are added, and the result keeps the order of the blocks below, not
            // the order of the request.
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }
            // customProperties starts empty and is replaced inside each block before use, so this
            // first list is never attached to a definition.
            List<CustomProperty> customProperties = new List<CustomProperty>();


            // The property list is built once per controller instance and cached in _properties.
            // Later calls return the cached list even when they pass different specificProperties,
            // decripted or id values, so the first call decides what every later call on this
            // instance sees.
            if (this._properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();


				
                string pkValue = this.GetRouteDataOrQueryParam("id");

                if (pkValue != null)
                {
                  
                    
                    if (!decripted)
                    {
                        // As in GetByKey, the route id has "-" in place of "/", which is restored
                        // before the GuidRole key is read from it. When decripted is true the id
                        // argument is used only if it is not null; otherwise the raw route value
                        // is kept.
                        pkValue = Utils.GetPropertyKey(pkValue.Replace("-", "/"), "GuidRole");
                        
                    }
                    else
                    {
                        if (id != null)
                            pkValue = id.ToString();

                    }

                }



                bool canShow = true;
                bool editionModeHasCollection = false;
                // This is true for every context other than Create and Edit, and ExternalEdition
                // is also listed on its own.
                if (!(uiModel.ContextType != UIModelContextTypes.Create && uiModel.ContextType != UIModelContextTypes.Edit)
                    || (uiModel.ContextType == UIModelContextTypes.ExternalEdition))
                    editionModeHasCollection = true;




                // canShow is reset to allProperties before every block. When it is true the ||
                // stops there, so Contains is never called on a null specificProperties. Otherwise
                // the block is added only if its exact name is listed. The string match is
                // case-sensitive, so "rolename" does not select RoleName.
                canShow = allProperties;
                if (canShow || specificProperties.Contains("RoleId"))
                {
                    // Each block creates its own customProperties list before adding to it, so no
                    // two definitions share one list object.
                    customProperties = new List<CustomProperty>();





                    // Order values rise from 100 to 128 in the order the blocks appear, with 102
                    // unused. UpdatedDate is the exception: it carries 133, so anything that sorts
                    // by Order puts UpdatedDate last although it is added third.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "RoleId",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "RoleId",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("RoleName"))
                { 
                    customProperties = new List<CustomProperty>();


                    // The client asks the RoleNameAvailable action to check the name remotely as
                    // the user types, so that action name has to match the route declared below.
                    customProperties.Add(new CustomProperty
                    {
                        Name = "RemoteValidationAction",
                        Value = "RoleNameAvailable"
                    });



                    // RoleName is the only definition here with IsDefaultProperty set to true. Its
                    // MaxLength of 100 is the smallest non-zero limit in the list.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "RoleName",
                        
                        MaxLength = 100,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "RoleName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});
                     
                }


                canShow = allProperties;
                if (canShow || specificProperties.Contains("UpdatedDate"))
                {





                    customProperties = new List<CustomProperty>();






                    // UpdatedDate is the only definition with IsUpdatedDate set. As a system
                    // property it is hidden by the Create step in GetContextModel. It is one of
                    // the three fields that Show unhides, and GetContextModel also uses it as the
                    // default sort column.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 133,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedDate",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.UpdatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();




                    // CreatedDate is tagged as a system property too, so Create hides it. Of the
                    // modes in GetContextModel, only Edit unhides it, because Edit's step unhides
                    // every property that is not the Id system property, not a foreign key and not
                    // named "Id".
                    properties.Add(new PropertyDefinition
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedDate",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SystemProperties.CreatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("GuidRole"))
                {
                    customProperties = new List<CustomProperty>();




                    // GuidRole is the key that GetContextModel names in PropertyKeyName. It starts
                    // hidden. Create unhides it, and its Id tag keeps it out of Create's hiding
                    // step. Edit leaves its flag unchanged, and Show unhides it.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "GuidRole",
                        
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidRole",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("ParentGuidRole"))
                {
                    customProperties = new List<CustomProperty>();


                    // ParentGuidRole is the only scalar definition marked as a foreign key, so
                    // neither the Create nor the Edit unhide step changes its visibility.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 105,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "ParentGuidRole",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ParentGuidRole",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});
                }




                canShow = allProperties;
                if (canShow || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();




                    // CreatedBy, and UpdatedBy below, are system properties, so Create hides them
                    // while Edit unhides them along with CreatedDate and UpdatedDate.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 106,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedBy",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedBy",
                        SystemProperty = SystemProperties.UserCreatedBy,
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();




                    properties.Add(new PropertyDefinition
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedBy",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedBy",
                        SystemProperty = SystemProperties.UserUpdatedBy,
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("RoleName_ES"))
                {
                    customProperties = new List<CustomProperty>();




                    properties.Add(new PropertyDefinition
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "RoleName_ES",
                        
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "RoleName_ES",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("RoleName_EN"))
                {
                    customProperties = new List<CustomProperty>();




                    properties.Add(new PropertyDefinition
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "RoleName_EN",
                        
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "RoleName_EN",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("Description"))
                {
                    customProperties = new List<CustomProperty>();




                    properties.Add(new PropertyDefinition
                    {
                        Order = 110,
                        CustomProperties = customProperties,
                        PropertyName = "Description",
                        
                        MaxLength = 1000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Description",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("Description_EN"))
                {
                    customProperties = new List<CustomProperty>();




                    properties.Add(new PropertyDefinition
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "Description_EN",
                        
                        MaxLength = 1000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Description_EN",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("OwnerCompany"))
                {
                    customProperties = new List<CustomProperty>();


                    // OwnerCompany holds a Guid but is not marked as a foreign key, so the Create
                    // and Edit unhide steps do include it.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 112,
                        CustomProperties = customProperties,
                        PropertyName = "OwnerCompany",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "OwnerCompany",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});
                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("IsHeritable"))
                {
                    customProperties = new List<CustomProperty>();




                    // IsHeritable sets IsRequired and leaves Nullable unset, as GuidRole does;
                    // every other scalar definition sets Nullable to true.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 113,
                        CustomProperties = customProperties,
                        PropertyName = "IsHeritable",
                        
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "IsHeritable",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("UrlStartForced"))
                {
                    customProperties = new List<CustomProperty>();




                    properties.Add(new PropertyDefinition
                    {
                        Order = 114,
                        CustomProperties = customProperties,
                        PropertyName = "UrlStartForced",
                        
                        MaxLength = 500,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UrlStartForced",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("NameKey"))
                {
                    customProperties = new List<CustomProperty>();




                    // NameKey is the field that the RoleNameKeyAvailable action checks for
                    // clashes, without regard to case.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 115,
                        CustomProperties = customProperties,
                        PropertyName = "NameKey",
                        
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "NameKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }



                canShow = allProperties;
                if (canShow || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();





                    // Bytes is tagged as the concurrency control counter. As a system property it
                    // is hidden in Create and unhidden in Edit. Several collection properties
                    // below sort by a Bytes field on their related object.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 116,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.ConcurrencyControlCounter,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }

                canShow = allProperties;
                if (canShow || specificProperties.Contains("IsFullAccess"))
                {
                    customProperties = new List<CustomProperty>();




                    properties.Add(new PropertyDefinition
                    {
                        Order = 117,
                        CustomProperties = customProperties,
                        PropertyName = "IsFullAccess",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IsFullAccess",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }





                // Each collection block below follows one pattern: three custom properties, Fk,
                // FiltrablePropertyPathName and BusinessObjectSetName, and then a definition
                // marked as a navigation property with many values. The filter path is the
                // property name, a dot and a key of the related object, for example
                // secModules.GuidModule here.
                canShow = allProperties;
                if (canShow || specificProperties.Contains("secModules"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secModules.GuidModule"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secModules"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 118,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        CustomProperties = customProperties,
                        PropertyName = "secModules",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModules.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModules",
					});
                }





                // secModules1 targets the same secModules set and PathName as secModules. Only its
                // property name, Fk value, filter path and Order set the two apart.
                canShow = allProperties;
                if (canShow || specificProperties.Contains("secModules1"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secAutoserviceDefaultRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secModules1.GuidModule"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secModules"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 119,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        CustomProperties = customProperties,
                        PropertyName = "secModules1",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModules1.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModules",
					});
                }





                // secRoleDataPermissions and the two permission collections after it all sort by
                // the related object's Bytes field. Their filter paths differ:
                // secRoleDataPermissions filters by GuidRole, and the other two filter by
                // GuidModule.
                canShow = allProperties;
                if (canShow || specificProperties.Contains("secRoleDataPermissions"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secRoleDataPermissions.GuidRole"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secRoleDataPermissions"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 120,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRoleDataPermission",
                        BusinessObjectSet = "secRoleDataPermissions",
                        CustomProperties = customProperties,
                        PropertyName = "secRoleDataPermissions",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRoleDataPermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secRoleDataPermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secRoleDataPermissions",
					});
                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("secRoleModuleObjectPermissions"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secRoleModuleObjectPermissions.GuidModule"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secRoleModuleObjectPermissions"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 121,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRoleModuleObjectPermission",
                        BusinessObjectSet = "secRoleModuleObjectPermissions",
                        CustomProperties = customProperties,
                        PropertyName = "secRoleModuleObjectPermissions",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRoleModuleObjectPermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secRoleModuleObjectPermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secRoleModuleObjectPermissions",
					});
                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("secRoleModulePermissions"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secRoleModulePermissions.GuidModule"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secRoleModulePermissions"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 122,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRoleModulePermission",
                        BusinessObjectSet = "secRoleModulePermissions",
                        CustomProperties = customProperties,
                        PropertyName = "secRoleModulePermissions",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRoleModulePermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secRoleModulePermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secRoleModulePermissions",
					});
                }





                // secRoles1 and secRole1 are the two ends of a link from secRole to itself. The Fk
                // value of each names the other, and both point at the secRoles set.
                canShow = allProperties;
                if (canShow || specificProperties.Contains("secRoles1"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole1"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secRoles1.GuidRole"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secRoles"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 123,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRole",
                        BusinessObjectSet = "secRoles",
                        CustomProperties = customProperties,
                        PropertyName = "secRoles1",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRoles1.RoleName",
                        TypeName = "SOLLAVOCoreSecurityModel.secRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secRoles",
					});
                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("secRole1"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRoles1"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secRole1.GuidRole"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secRoles"});
                   



                // This is the only single-valued navigation property. Its choices come from this
                // controller's GetAll, showing RoleName and storing GuidRole, so GetAll must keep
                // that name and shape.
                properties.Add(new PropertyDefinition
                    {
                        Order = 124,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRole",
                        BusinessObjectSet = "secRoles",
                        PropertyNavigationKey = "GuidRole",
                        PropertyNavigationText = "RoleName",
                        NavigationPropertyType = NavigationPropertyTypes.List,
                        GetMethodName = "GetAll", // Service method
                        GetMethodParameters = "",
                        GetMethodDisplayText = "RoleName",
                        GetMethodDisplayValue = "GuidRole",
                        CustomProperties = customProperties,
                        PropertyName = "secRole1",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRole1.RoleName",
                        TypeName = "SOLLAVOCoreSecurityModel.secRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secRoles",
					});
                }





                // secUserCompanies sorts by TotalItems on the related object, while
                // secCompanyRoles and secModuleRoles below sort by GuidCompany and GuidModuleRole.
                canShow = allProperties;
                if (canShow || specificProperties.Contains("secUserCompanies"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secUserCompanies.GuidUserCompany"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secUserCompanies"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 125,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secUserCompany",
                        BusinessObjectSet = "secUserCompanies",
                        CustomProperties = customProperties,
                        PropertyName = "secUserCompanies",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secUserCompanies.TotalItems",
                        TypeName = "SOLLAVOCoreSecurityModel.secUserCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUserCompanies",
					});
                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("secCompanyRoles"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secCompanyRoles.GuidCompanyRole"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secCompanyRoles"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 126,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompanyRole",
                        BusinessObjectSet = "secCompanyRoles",
                        CustomProperties = customProperties,
                        PropertyName = "secCompanyRoles",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanyRoles.GuidCompany",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompanyRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompanyRoles",
					});
                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("secModuleRoles"))
                {
                    customProperties = new List<CustomProperty>();


                    //Join
                    customProperties.Add(new CustomProperty{ Name = "Fk", Value = "secRole"});
                    customProperties.Add(new CustomProperty{ Name = "FiltrablePropertyPathName", Value = "secModuleRoles.GuidModuleRole"});
                    customProperties.Add(new CustomProperty{ Name = "BusinessObjectSetName", Value = "secModuleRoles"});
                   



                properties.Add(new PropertyDefinition
                    {
                        Order = 127,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleRole",
                        BusinessObjectSet = "secModuleRoles",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleRoles",
                        
                        
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleRoles.GuidModuleRole",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleRoles",
					});
                }





                canShow = allProperties;
                if (canShow || specificProperties.Contains("InitialRoleName"))
                {
                    customProperties = new List<CustomProperty>();

                    // InitialRoleName is a computed field taken from RoleName. It keeps the loaded
                    // name so a uniqueness check can tell the role's own current name apart from a
                    // clash with another role.
                    customProperties.Add(new CustomProperty
                    {
                        Name = "Computed",
                        Value = "RoleName"
                    });






                    // InitialRoleName is the only definition without a SortBy value. Edit mode
                    // hides it explicitly, after the step that unhides the other fields.
                    properties.Add(new PropertyDefinition
                    {
                        Order = 128,
                        CustomProperties = customProperties,
                        PropertyName = "InitialRoleName",
                        
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
					});




                }



                


                this._properties = properties;
                return this._properties;
            }
            else
            {
                return this._properties;
            }
        }
		
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secRoleModel> uiModel) {

			// Custom: Campos, filtros y acciones
			var e = new MyEventArgs<UIModel<secRoleModel>>()
            {
                UIModel = uiModel
            };
			// The layout hook receives the model first, so any changes it makes can still be
			// overridden by the AllFields rule below.
			this.OnVirtualLayoutSettings(this, e);




			// When the API caller asks for AllFields, every property is made visible after the
			// layout hook runs, overriding any hiding that the hook or the context mode applied.
			if (this.ContextRequest != null
				&& this.ContextRequest.ApiWrapper != null
				&& this.ContextRequest.ApiWrapper.AllFields)
            {

                // Properties holds the cached PropertyDefinition objects, so this unhiding also
                // carries over to every later UIModel that this controller instance builds.
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            

            
            // e is created above and never set to null, so this assignment always runs. It hands
            // back e.UIModel, which the layout hook may have replaced with another object.
            if (e != null)
            {
                uiModel = e.UIModel;
            }
		}

		
		/// <summary>
		/// The first GetProperties call fills this field, and nothing in this class clears it, so
		/// it lasts as long as the controller instance.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secRoleModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams) {

			// Any "q" query value is added straight onto the filter text with
			// nothing in between, so filter plus q must still form one valid expression.
			if(this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

           

			// A missing context gets a fresh request that takes the current ambient context.
			if (contextRequest == null) {
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}

            // The combined filter is URL-decoded once here.
            List<secRole> objects = secRolesBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, this.GetUseMode(), contextRequest, extraParams);


            secRoleModel model = null;
			List<secRoleModel> models = new List<secRoleModel>();

			// Rows keep the order in which GetBy returned them, so the paging and sorting
			// arguments passed to the business rules decide the list order here.
			foreach (secRole result in objects) {
				// Bind
				model = new secRoleModel();
				model.Bind(result);

				models.Add(model);
			}

			// Context
			var formModel = this.GetContextModel(UIModelContextTypes.Show, null);
			// Items is set before Showing, so the layout hook receives the bound rows along with
			// the metadata.
			formModel.Items = models;

			// Showing may replace formModel with the model returned through the layout event, so
			// the returned object can differ from the one built above.
			Showing(ref formModel);

			// Response
			return formModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secRoleModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams) {
			// This goes through the whole show path, including the layout hook and the AllFields
			// rule, and keeps only the items. If the hook swapped the model, these are the
			// replacement model's items.
			var formModel = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			return formModel.Items;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secRoleModel GetByKey(string id, ContextRequest contextRequest, bool dec) {
			// This forwards with null includes. A null context is filled in by the main overload.
			return this.GetByKey(id, null, contextRequest, dec);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secRoleModel GetByKey(string id, string includes, bool dec)
        {
			// This passes a null context, so the main overload falls back to GetContextRequest.
			return this.GetByKey(id, includes, null, dec);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secRoleModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec) {
			secRoleModel model = null;


			// Ids travel with "/" replaced by "-" so they fit in a URL; this restores the "/"
			// before the key is read back. When dec is true the id is used as a plain Guid string
			// and this value is ignored.
			string utils = id.Replace("-", "/");

			// BusinessRules
			Guid pk = Guid.Empty;

			if (dec) {
				// With dec set the id must already be a Guid string; anything else makes the Guid
				// constructor throw, and nothing here catches it.
				pk = new Guid(id);
			}else{
				
				// The key is read from the restored string and parsed as a Guid, so a value that
				// does not yield a Guid string throws here as well.
				pk = new Guid(Utils.GetPropertyKey(utils, null));
			}

            model = new secRoleModel();

            // This falls back to GetContextRequest only when the context is null. GetByJson also
            // replaces a context that lacks a company or user, and GetByForShow instead builds a
            // new ContextRequest from the ambient context.
            if (contextRequest == null)
            {
                contextRequest = this.GetContextRequest();
            }
            // A missing role gives null to the caller rather than an empty model, so callers must
            // check for null before using the result.
            secRole obj = secRolesBR.Instance.GetByKey(pk, this.GetUseMode(), contextRequest, includes);
            // Bind


            if (obj != null)
                model.Bind(obj);
            else
                return null;








            // Anything loaded by key is an existing record, so it is marked as not new and later
            // saves update it instead of inserting it.
            model.IsNew = false;

            // Response
            return model;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secRoleModel> GetContextModel(UIModelContextTypes formMode, secRoleModel model) {
			
			// GetByForShow calls this overload. It passes decript as false and a null id, so if it
			// makes the first GetProperties call on the instance, the key comes from the route
			// value.
			return this.GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secRoleModel> GetContextModel(UIModelContextTypes formMode, secRoleModel model, bool decript, Guid? id) {

			UIModel<secRoleModel> uiModel = new UIModel<secRoleModel>(true, "secRoles");

			// GetUseMode is the same source that GetByForShow and GetByKey pass to the business
			// rules, so the UI model records the mode that the data was read with.
			uiModel.UseMode = this.GetUseMode();
			uiModel.Controller = this;

			uiModel.OverrideApp = this.GetOverrideApp(null);

			uiModel.ContextType = formMode;
			// Id feeds HeaderPartialView below: "Header" plus "secRole" gives "HeadersecRole", so
			// Id must be set before that line.
			uiModel.Id = "secRole";

			// Navegacion y pantalla
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secRole";
			uiModel.EntitySetName = "secRoles";
			// AreaAction and ControllerAction match the Area attribute value and the controller
			// name that the class route uses.
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secRoles";

			// Partial View
			uiModel.HeaderPartialView = "Header" + uiModel.Id;

			// Propiedades
			uiModel.PropertyKeyName = "GuidRole";
			// Visibility flags are changed below on shared PropertyDefinition objects from the
			// cached list, so a change made for one context mode stays in effect on this instance
			// for later modes.
			uiModel.Properties = this.GetProperties(uiModel, decript, id);


			// Properties Sort
			uiModel.SortBy = "UpdatedDate";
			// With UpdatedDate descending as the default sort, the most recently updated roles
			// come first.
			uiModel.SortDirection = UIModelSortDirection.Descending;

			// Ocultar o mostrar campos en EditMode
			switch(formMode) {
				case UIModelContextTypes.Create:
					// In Create every field except "Id" and foreign keys is shown first. The next
					// line then hides every system property except the Id one, so CreatedDate,
					// UpdatedBy, Bytes and similar fields are never typed in by hand. This order
					// must be kept, because the second step undoes part of the first.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);

					uiModel.Properties.Where(p=> p.SystemProperty != null && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
				
					break;
				case UIModelContextTypes.Edit:
					// The Id system property stays hidden in Edit because the key of an existing
					// role must not change.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					// Find returns null when InitialRoleName is missing from the list. That
					// happens when the cached list was built for a specificProperties subset that
					// left it out, and then this line throws.
					uiModel.Properties.Find(p => p.PropertyName == "InitialRoleName").IsHidden = true;



					break;

                // Config, ExternalEdition and Filter change no flags. They see the flags that
                // GetProperties set, or whatever an earlier mode left on the cached definitions.
                case UIModelContextTypes.Config:
                    break;
                case UIModelContextTypes.ExternalEdition:
                    break;
                case UIModelContextTypes.Show:
                    // The Show list always displays RoleName, UpdatedDate and GuidRole. Each one
                    // is checked first because a cached subset of the property list may not
                    // contain it.
                    if (uiModel.Properties.Find(p => p.PropertyName == "RoleName") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "RoleName").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidRole") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidRole").IsHidden = false;
                    }

                    break;
                case UIModelContextTypes.Filter:
                    break;
			}

			// Custom Properties UIModel
			this.SetDefaultProperties(uiModel);

            return uiModel;
		}

		#region Actions


        /// <summary>
        /// This action answers POST at SOLLAVOCoreSecurity/secRoles/RoleNameAvailable, the action
        /// that the RoleName definition names for remote validation. The name to check is read from
        /// the wrapper under the key roleName, and the count is scoped by this.ContextRequest
        /// rather than by a passed context.
        /// </summary>
        [HttpPost]
		[Route("[action]")]
		[MyAPIAuthorizeFilter()]
		public ActionResult RoleNameAvailable([FromBody]ApiWrapper<secRoleModel> data){

			string roleName = data.GetParam<string>("roleName");

            // The name is compared without regard to case, and roles with a null RoleName are
            // skipped. A null roleName parameter throws here. The result is true only when no role
            // has the name, including the role being edited, so an unchanged name is reported as
            // taken.
            int count = secRolesBR.Instance.GetCount(p => p.RoleName != null && p.RoleName.ToLower() == roleName.ToLower(), this.ContextRequest);


            // The response holds the availability flag itself, true when the count is zero, not
            // the count.
            return ResolveApiResponse("success", null, null, count == 0);
		}

		/// <summary>
		/// This action answers POST at SOLLAVOCoreSecurity/secRoles/RoleNameKeyAvailable with the
		/// same wrapper shape, reading the value under the key nameKey and scoping the count by
		/// this.ContextRequest.
		/// </summary>
		[HttpPost]
		[Route("[action]")]
		[MyAPIAuthorizeFilter()]
		public ActionResult RoleNameKeyAvailable([FromBody]ApiWrapper<secRoleModel> data){

			string nameKey = data.GetParam<string>("nameKey");

            // This is the same case-insensitive test as RoleNameAvailable, applied to NameKey; a
            // null nameKey parameter throws.
            int count = secRolesBR.Instance.GetCount(p => p.NameKey != null && p.NameKey.ToLower() == nameKey.ToLower(), this.ContextRequest);


            // As in RoleNameAvailable, the data is true when no role has this key and false
            // otherwise.
            return ResolveApiResponse("success", null, null, count == 0);
		}


		#endregion Actions


    }
}
