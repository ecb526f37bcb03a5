/*
 * Serves payment method records through an area-routed API controller that converts between API
 * models and business objects and hands every data operation to the secPaymentMethodsBR singleton.
 * The base controller calls the protected Api* overrides: create, update and delete map each model
 * with GetBusinessObject before calling the business rule, while reads bind business objects back
 * into new models. GetByForShow is the shared list path. It queries, builds a grid UI model
 * through GetContextModel, then passes it through Showing so layout hooks and the AllFields flag
 * can change visibility. GetContextModel takes its property list from GetProperties, which builds
 * the definitions once and keeps them in the _properties field for the life of the controller
 * instance.
 */
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Represents abstraction of controller, exposing all API methods used in view templates.
	/// </summary>
	/// <remarks>
	/// Controller extends system's base controller.
	/// </remarks>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
	[ApiController]
	public class secPaymentMethodsController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel>
    {
		/// <summary>
		/// These hook overrides have empty bodies, so filter, export, download, show and UI-setting
		/// events leave their event arguments exactly as the base class passes them.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel>> e) {        
        }
  
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel>> e) {
		}

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel>> e) {        
        }
		
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel>> e) {        
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Returns the validity the base class already worked out, null included, so this
            // controller adds no authorization rule of its own.
            return e.ValidResult;
        }

        #region Create Methods

        /// <summary>
        /// Creates one record from data.Item and picks the payload from data.ReturnType. Null gives
        /// a success response with no data, "key" gives only the Id, and any other value gives the
        /// whole model. The model is built from the entity that Create returns, so values set
        /// during creation appear in the reply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<Models.secPaymentMethods.secPaymentMethodModel> data, ContextRequest contextRequest)
        {
            SOLLAVO.Core.Security.BusinessObjects.secPaymentMethod entity = SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                var model = new Models.secPaymentMethods.secPaymentMethodModel(entity);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            else
                return ResolveApiResponse("success", null, null, null);
            
        } 

        
        /// <summary>
        /// Converts every item in data.Items and hands the whole list to CreateBulk in one call.
        /// The response carries no data, so callers get no keys back. An empty Items list still
        /// calls CreateBulk, with an empty list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secPaymentMethods.secPaymentMethodModel> data, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secPaymentMethod> entities = new List<SOLLAVO.Core.Security.BusinessObjects.secPaymentMethod>();

            foreach (Models.secPaymentMethods.secPaymentMethodModel m in data.Items)
                entities.Add(m.GetBusinessObject());

            SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.CreateBulk(entities, contextRequest);
                        
            return ResolveApiResponse("success", null, null, null);
            
        }
        #endregion

        #region GetByJson Methods

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
            // A context that lacks its company or user is replaced as a whole by
            // GetContextRequest, so a partly filled context from the caller is dropped, not
            // merged.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            
            // Outside REST, exceptions from GetByJsonBase go up to the framework. Only REST
            // requests reach the catch below.
            if (!IsRESTRequest)
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			try {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			} catch(Exception) {
				// REST callers get a general error message in the message field instead of an
				// error status code.
				return Json(new {status = "error", errortype = "exception", message = "An error occurred while processing the request."});
			}
		}
        #endregion

        #region GetByCount Methods

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter goes to GetCount as received. Unlike GetByForShow, it is not URL-decoded
            // and the q query parameter is not appended.
            int count = SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, count);

        }
        #endregion
        #region GetByKeyJson Methods
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passes dec as true, so id must be plain Guid text, and a malformed id throws from
            // GetByKey without being caught here. A missing record gives null, which is still sent
            // as a success response with null data.
            var result = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, result);
                       
        }
		#endregion

        #region Delete Methods

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<Models.secPaymentMethods.secPaymentMethodModel> models, ContextRequest contextRequest)
		{
			// Models are converted before the try block, so an exception during conversion escapes
			// to the caller instead of producing the error responses below.
			var entities = new List<SOLLAVO.Core.Security.BusinessObjects.secPaymentMethod>();

			foreach(Models.secPaymentMethods.secPaymentMethodModel m in models)
                entities.Add(m.GetBusinessObject());

			// All entities go to Delete in a single call, so whether a failure affects part or all
			// of the list is decided inside Delete.
			try {
                // REST callers get a success wrapper. Other callers get the plain text "ok" on
                // success and a general error message as JSON on failure.
                SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.Delete(entities, contextRequest);

				if (IsRESTRequest)
					return ResolveApiResponse("success", null, null, null);

                return Content("ok");
            } catch (Exception) {
                if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
				
				return Json("An error occurred while processing the request.");
			}
		}
        #endregion

        #region Update Methods

        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<Models.secPaymentMethods.secPaymentMethodModel> models, ContextRequest contextRequest)
		{
			// As in delete, conversion happens outside the try, so its exceptions are not turned
			// into error responses.
			var entities = new List<SOLLAVO.Core.Security.BusinessObjects.secPaymentMethod>();

			foreach(Models.secPaymentMethods.secPaymentMethodModel m in models)
                entities.Add(m.GetBusinessObject());

			try {
                // A non-empty SpecificProperties list selects UpdateAgile for the whole batch, and
                // otherwise Update runs. Each entity gets its own call, in list order, so an
                // exception stops the loop after earlier calls have already run. A null
                // CustomQuery throws inside the try and so returns the error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var entity in entities)
                        SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.UpdateAgile(entity, contextRequest);
                }
                else
                {
                    foreach (var entity in entities)
                        SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.Update(entity, contextRequest);
                }

                if (IsRESTRequest)
					return ResolveApiResponse("success", null, null, null);

                return Content("ok");
            } catch (Exception) {
                if (IsRESTRequest)
					return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");

				return Json("An error occurred while processing the request.");
			}
		}
        #endregion

        #region Get Other Methods

        /// <summary>
        /// Validates the model
        /// </summary>
        /// <param name="model">The model instance</param>
        private void Validations(SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel model)
        {

        }

        #endregion

        #region Dynamic methods

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// Returns the given object unchanged.
			return context;
		}

        
		[ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel> GetAll()
        {
            // Reads every payment method with an empty filter, sorted by Name ascending. It uses a
            // new ContextRequest that carries only this custom query, not the current request's
            // company or user.
            var entities = SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy="Name", SortDirection = SortDirection.ASC}});

            List<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel> models = new List<Models.secPaymentMethods.secPaymentMethodModel>();

            SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel m = null;

            // Each entity is bound into its own new model, so an empty result gives an empty list.
            foreach(var entity in entities)
            {
                m = new SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel();

                m.Bind(entity);

                models.Add(m);
            }

            return models;
        }

        #endregion
        #region Properties
        SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel> e = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties) {
            // Passes decripted as false and no id, and shares the cache used by the longer
            // overload.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Holds the property definitions after the first build. Later calls on this controller
        /// instance return this same list object, whatever arguments they pass, so any change made
        /// to its items, such as the IsHidden edits in GetContextModel, is seen by every later
        /// caller on the instance.
        /// </summary>
        List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool allProperties = true;

            // allProperties is false only when a non-empty specificProperties array is passed.
            // Null or empty means every definition is built.
            if (specificProperties != null && specificProperties.Length > 0) allProperties = false;

            List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

            // Only the first call builds the list, so the specificProperties, decripted and id of
            // that call fix its content.
            if (_properties == null)
            {
                var properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
                string pkProperty = GetRouteDataOrQueryParam("id");
        
                if (pkProperty != null) {

                    if (!decripted)
                    {
                        pkProperty = Core.Entities.Utils.GetPropertyKey(pkProperty.Replace("-", "/"), "GuidPaymentMethod");
                    }
                    else
                    {
                        if (id.HasValue)
                            pkProperty = id.ToString();
                    }
                }

				bool keepAllProperties = true;

				keepAllProperties = allProperties;
				// Each block adds one definition when all properties are wanted or when its exact
				// name, case included, is in specificProperties. For example, {"Name","Bytes"}
				// builds only Name and Bytes, with Order 100 and 103.
				if (keepAllProperties || specificProperties.Contains("Name"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order=100, CustomProperties= customProperties , PropertyName = "Name", MaxLength = 255 , Nullable = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

				keepAllProperties = allProperties;
				if (keepAllProperties || specificProperties.Contains("NameKey"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order=101, CustomProperties= customProperties , PropertyName = "NameKey", MaxLength = 50, IsRequired = true , IsDefaultProperty = false, SortBy = "NameKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

				keepAllProperties = allProperties;
				// This definition is the record key: its system role is Id and it starts hidden.
				// The ShowGrid branch of GetContextModel makes it visible for grids.
				if (keepAllProperties || specificProperties.Contains("GuidPaymentMethod"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order=102, CustomProperties= customProperties , PropertyName = "GuidPaymentMethod", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Id , IsDefaultProperty = false, SortBy = "GuidPaymentMethod", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

				keepAllProperties = allProperties;
				// Bytes carries the Timestamp system role with type Int32. That role makes the
				// Create branch of GetContextModel hide it.
				if (keepAllProperties || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order=103, CustomProperties= customProperties , PropertyName = "Bytes", MaxLength = 0 , Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Timestamp, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

				keepAllProperties = allProperties;
				if (keepAllProperties || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order=104, CustomProperties= customProperties , PropertyName = "CreatedDate", MaxLength = 0 , Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreateDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

				keepAllProperties = allProperties;
				// UpdatedDate has Order 112 though it is the sixth definition added, and
				// GetContextModel uses it as the default sort column.
				if (keepAllProperties || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order=112, CustomProperties= customProperties , PropertyName = "UpdatedDate", MaxLength = 0 , Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true , SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.LastUpdateDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

				keepAllProperties = allProperties;
				// secUserPayments is a one-to-many navigation property. Its custom properties give
				// the foreign key name, the path used for filtering and the set name, and sorting
				// on it uses the Comments field of the related records.
				if (keepAllProperties || specificProperties.Contains("secUserPayments"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                     customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name="Fk", Value="secPaymentMethod"});
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name="FiltrablePropertyPathName", Value="secUserPayments.GuidUserPayment"});
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name="BusinessObjectSetName", Value="secUserPayments"});
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition() { Order=106, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey= "secUserPayment", BusinessObjectSet= "secUserPayments", CustomProperties= customProperties , PropertyName = "secUserPayments", MaxLength = 0 , Nullable = true, IsDefaultProperty = false, SortBy = "secUserPayments.Comments", TypeName = "SOLLAVOCoreSecurityModel.secUserPayment", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secUserPayments" });
                }


                // The cache is set only at the end of the build, so a build that throws leaves
                // _properties null and the next call builds again.
                _properties = properties;

                return _properties;
            }
            else
            {
                return _properties;
            }
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing( ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel> uiModel)
        {
            // Wraps the UI model in event arguments and lets OnVirtualLayoutSettings adjust it.
            // When the request's ApiWrapper asks for AllFields, it then clears IsHidden on every
            // property. Because the parameter is ref, a hook that replaces e.UIModel hands the new
            // object back to the caller.
            var e = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel>>() { UIModel = uiModel };
            
			OnVirtualLayoutSettings(this, e);

            // Se revisa por apiWrapper
            if (base.ContextRequest != null && base.ContextRequest.ApiWrapper != null && base.ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (e != null)
            {
                uiModel = e.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Core.Api.Models.UIModel<Models.secPaymentMethods.secPaymentMethodModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // A non-empty q query parameter is appended to filter with no separator, and the
            // combined string is URL-decoded once before the query. For example, filter "A" with q
            // "B" is queried as "AB".
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
			// Without a context, a new one gets only CurrentContext. GetByJson instead falls back
			// to GetContextRequest.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}
			var businessObjects = SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.GetBy(System.Web.HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams); 

			Models.secPaymentMethods.secPaymentMethodModel m = null; 
			List<Models.secPaymentMethods.secPaymentMethodModel> models = new List<Models.secPaymentMethods.secPaymentMethodModel>();
            Core.Api.Models.UIModel<Models.secPaymentMethods.secPaymentMethodModel> uiModel;
			// Models are added in the order the business rule returns the business objects.
			foreach(SOLLAVO.Core.Security.BusinessObjects.secPaymentMethod businessObject in businessObjects)
			{
				m = new Models.secPaymentMethods.secPaymentMethodModel();
				m.Bind(businessObject); 

				models.Add(m);
			}

			// The grid model is built after the query and only then receives the items, so its
			// visibility follows the ShowGrid rules. Showing runs last so hooks see both the items
			// and that visibility.
			uiModel = GetContextModel(Core.Api.UIModelContextTypes.ShowGrid, null);
			uiModel.Items = models;

            Showing(ref uiModel);

            return uiModel;
        }
			
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<Models.secPaymentMethods.secPaymentMethodModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams) {
            // Returns only the items, but still runs the full grid path, including GetContextModel
            // and Showing.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return uiModel.Items;
		}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secPaymentMethods.secPaymentMethodModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// The two short overloads pass a null includes or a null context. The full overload
			// replaces a null context with GetContextRequest.
			return GetByKey(id, (string)null, contextRequest, dec);
		}

        [ApiExplorerSettings(IgnoreApi = true)]	
		protected Models.secPaymentMethods.secPaymentMethodModel GetByKey(string id, string includes, bool dec)
		{
            return GetByKey(id, includes, (ContextRequest)null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]	
		protected Models.secPaymentMethods.secPaymentMethodModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{

			Models.secPaymentMethods.secPaymentMethodModel m = null;

			SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secPaymentMethods.secPaymentMethodModel> e = null;

            // Dashes become slashes only for key decoding. When dec is true, the id is used as
            // given.
            string key = id.Replace("-", "/");

            bool cancel = false;
			
			Models.secPaymentMethods.secPaymentMethodModel preModelBase = null;
			if(e != null){
				cancel = e.Cancel;
				preModelBase = e.Item;
			}
			
			if (!cancel && preModelBase == null) {

                var pkGuid = Guid.Empty;
                // With dec, id must already be Guid text. Otherwise GetPropertyKey turns the slash
                // form into key text, with no property name. new Guid throws FormatException when
                // the resulting text is not a valid Guid, and nothing here catches it.
                if (dec)
                {
                    pkGuid = new Guid(id);
                }
                else
                {
                    pkGuid = new Guid(Core.Entities.Utils.GetPropertyKey(key, null));
                }
                    
				m = new Models.secPaymentMethods.secPaymentMethodModel();

                if(contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

				var businessObject = SOLLAVO.Core.Security.BR.secPaymentMethodsBR.Instance.GetByKey(pkGuid, GetUseMode(), contextRequest, includes);

				// A missing record returns null to the caller, not an empty model.
				if(businessObject != null)
					m.Bind(businessObject);
				else
					return null;
				        
			} else {
				m = preModelBase;
			}
            // Marks the returned model as an existing record.
            m.IsNew = false;

			return m;
        }

        #region GetUIModel

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Core.Api.Models.UIModel<Models.secPaymentMethods.secPaymentMethodModel> GetContextModel(Core.Api.UIModelContextTypes formMode, Models.secPaymentMethods.secPaymentMethodModel model)
        {
            // Passes decript as false and no id to the full builder.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private Core.Api.Models.UIModel<Models.secPaymentMethods.secPaymentMethodModel> GetContextModel(Core.Api.UIModelContextTypes formMode, Models.secPaymentMethods.secPaymentMethodModel model, bool decript, Guid? id)
        {
            // A new UI model is made on each call, but its Properties list comes from the
            // GetProperties cache, so the visibility changes below write into shared definitions.
            Core.Api.Models.UIModel<Models.secPaymentMethods.secPaymentMethodModel> uiModel = new Core.Api.Models.UIModel<Models.secPaymentMethods.secPaymentMethodModel>(true, "secPaymentMethods");
            uiModel.UseMode = GetUseMode();

            uiModel.Controller = this;

            uiModel.OverrideApp = GetOverrideApp((ControllerContext)null);

            uiModel.ContextType = formMode;

			uiModel.Id = "secPaymentMethod";

            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secPaymentMethod";
			uiModel.EntitySetName = "secPaymentMethods";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secPaymentMethods";
            uiModel.PropertyKeyName = "GuidPaymentMethod";
            
			// No specificProperties are passed, so a first build includes every definition. If the
			// cache already exists, its list is used as it was built.
			uiModel.Properties = GetProperties(uiModel, decript, id);

            // The default sort is the most recent UpdatedDate first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = Core.Api.UIModelSortDirection.DESC;

            switch (formMode) {
				
                // Create first unhides every property not named "Id" and not a foreign key. It
                // then hides each property with a system role other than Id. So Bytes, CreatedDate
                // and UpdatedDate are hidden through SetHide, while GuidPaymentMethod is not.
                case Core.Api.UIModelContextTypes.Create:

                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);

					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                // CreateForm unhides properties whose system role is not Id. A property with no
                // system role also passes, since null compares unequal to Id. GuidPaymentMethod
                // therefore keeps the IsHidden value from its definition, while Bytes, CreatedDate
                // and UpdatedDate pass this check, subject to the same name and foreign key tests.
                case Core.Api.UIModelContextTypes.CreateForm:
                    uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

					if(model != null){
					
					
					}
                    break;
                // Edit, EditForm and ShowForm change nothing here, so visibility comes from the
                // definitions and from any earlier change to the cached list.
                case Core.Api.UIModelContextTypes.Edit:
					
					break;
				
				
                case Core.Api.UIModelContextTypes.EditForm:

				
					
					break;
                case Core.Api.UIModelContextTypes.ShowGrid:

					// ShowGrid unhides Name, UpdatedDate and GuidPaymentMethod. The null checks
					// matter when the cache was built from a specificProperties subset that lacks
					// them.
					if(uiModel.Properties.Find(p => p.PropertyName=="Name") != null){
						uiModel.Properties.Find(p => p.PropertyName=="Name").IsHidden = false;
					}
					if(uiModel.Properties.Find(p => p.PropertyName=="UpdatedDate") != null){
						uiModel.Properties.Find(p => p.PropertyName=="UpdatedDate").IsHidden = false;
					}
					if(uiModel.Properties.Find(p => p.PropertyName=="GuidPaymentMethod") != null){
						uiModel.Properties.Find(p => p.PropertyName=="GuidPaymentMethod").IsHidden = false;
					}
					
					break;

                case Core.Api.UIModelContextTypes.ShowForm:

					
                    break;
			}

			// SetDefaultProperties runs after the mode-specific changes, so it sees the final
			// visibility.
			SetDefaultProperties(uiModel);

            return uiModel;
        }
        #endregion
        #endregion
    }
}
