/*
 * Serves create, read, update, delete and count requests for issue relation records, and describes
 * their fields to the UI layer. Incoming models are turned into secIssueRelation business objects
 * with GetBusinessObject and handed to the shared secIssueRelationsBR.Instance; results come back
 * through ResolveApiResponse for REST callers, and as plain content or JSON otherwise. Reads run
 * GetBy → GetByForShow → the business layer → Bind on a new model per record → a grid UI model
 * from GetContextModel → Showing. GetContextModel takes its field list from GetProperties, which
 * builds the list once per controller instance and caches it in _properties, then sets visibility
 * by context type.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
    #region usings
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AspNetCore.Mvc;
    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Api.Controllers;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Entities;

    using SOLLAVO.Core.Security.BusinessObjects;
    using SOLLAVO.Core.Security.BR;
    using SOLLAVO.Core.Security.Api.Models;
    using SOLLAVO.Core.Security.Api.Models.secIssueRelations;

    #endregion

    #region controller

    /// <summary>
    /// With the Area value filled into [area] and the class name minus its "Controller" suffix
    /// filled into [controller], the base route is SOLLAVOCoreSecurity/secIssueRelations. Every
    /// method below is marked IgnoreApi, so none of them appears in generated API descriptions.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secIssueRelationsController : ControllerBase<secIssueRelationModel>
    {
        #region Custom methods
        private ControllerEventArgs<secIssueRelationModel> e = null;

        /// <summary>
        /// The hooks that follow are overrides with empty bodies, so nothing is added at the
        /// filter, export, download, show or UI-settings points for this entity.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secIssueRelationModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secIssueRelationModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secIssueRelationModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secIssueRelationModel>> e)
        {

        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secIssueRelationModel>> e)
        {

        }

        /// <summary>
        /// Returns the authorization result that the caller already worked out, unchanged, so this
        /// entity adds no rule of its own.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
			return e.ValidResult;
        }

          /// <summary>
          /// Creates one record. A null ReturnType returns success with no data, "key" returns only
          /// the new Id, and any other non-null value returns the full model rebuilt from what
          /// Create returned.
          /// </summary>
          [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secIssueRelationModel> data, ContextRequest contextRequest)
        {
            var returnData = secIssueRelationsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if(data.ReturnType != null)
            {
                var item = new secIssueRelationModel(returnData);
                if (data.ReturnType == "key") return ResolveApiResponse(@"success", null, null, item.Id);
                else return ResolveApiResponse(@"success", null, null, item);
            }
            else return ResolveApiResponse(@"success", null, null, null);
        }

        /// <summary>
        /// Converts every incoming model first and then sends the whole list in a single CreateBulk
        /// call. The response carries no data back, not even keys.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secIssueRelationModel> data, ContextRequest contextRequest)
        {
            var items = new List<secIssueRelation >();
            
            foreach(var item in data.Items)
            {
               items.Add(item.GetBusinessObject());
            }
            secIssueRelationsBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse(@"success", null, null, null);
        }
        
        /// <summary>
        /// Passes straight through to GetByJson, so the context fallback and error wrapping there
        /// apply to API calls as well.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context that lacks a company or a user is replaced as a whole by
            // GetContextRequest, not patched field by field.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();
            // Page calls let exceptions propagate to the normal pipeline. REST calls catch them
            // and return a JSON object with SF_Result "error" and the exception message.
            if (!this.IsRESTRequest) //Is called by js (from html)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else //Is called by external components
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception ex)
                {
                    return Json(new { SF_Result = @"error", SF_ExceptionType = @"exception", SF_Message = ex.Message });
                }
            }
        }

        /// <summary>
        /// Counts the records that match the filter string through the business layer and returns
        /// the number as the success payload.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            var count = secIssueRelationsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse(@"success", null, null, count);
        }

        /// <summary>
        /// Calls GetByKey with dec set to true, so id must already be a plain Guid string and is
        /// not run through Utils.GetPropertyKey. A key with no matching record still returns
        /// success, with a null model.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
      
            secIssueRelationModel model = GetByKey(id, contextRequest, true);
            
            return ResolveApiResponse(@"success", null, null, model);
            
        }

        /// <summary>
        /// All models are converted before the try block, so a conversion error escapes the error
        /// handling below. The converted items are then deleted in one Delete call.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secIssueRelationModel> models, ContextRequest contextRequest)
        {      
            List<secIssueRelation> Items = new List<secIssueRelation>();
            foreach (secIssueRelationModel model in models)
            {
                Items.Add(model.GetBusinessObject());
            }

            try
            {
                secIssueRelationsBR.Instance.Delete(Items, contextRequest);

                // REST callers get the standard wrapped response, while page callers get the
                // literal text "ok".
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(@"success", null, null, null);
                }
                else
                {
                    return Content(@"ok");
                }
            }
            catch (SecurityException ex)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(@"error", @"exception", "An error occurred while processing the request.", null);

                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(@"error", @"exception", "An error occurred while processing the request.", null);

                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        /// <summary>
        /// Updates each item with its own business-layer call, in list order. An exception stops
        /// the loop at that item and goes to the catch blocks.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secIssueRelationModel> models, ContextRequest contextRequest)
        {
            List<secIssueRelation> Items = new List<secIssueRelation>();
            foreach (secIssueRelationModel model in models)
            {
                Items.Add(model.GetBusinessObject());
            }
            try
            {
                // When the request names specific properties, UpdateAgile is used; otherwise
                // Update is called with the whole object. This line reads
                // contextRequest.CustomQuery, so both must be present.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                   foreach(var item in Items)
                   {
                      secIssueRelationsBR.Instance.UpdateAgile(item, contextRequest);
                   }
                }
                else
                {
                   foreach(var item in Items)
                   {
                      secIssueRelationsBR.Instance.Update(item, contextRequest);
                   }
                }

                if (IsRESTRequest)
                {
                    return ResolveApiResponse(@"success", null, null, null);
                }
                else
                {
                    return Content(@"ok");
                }
            }
            catch (SecurityException ex)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(@"error", @"exception", "An error occurred while processing the request.", null);

                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(@"error", @"exception", "An error occurred while processing the request.", null);

                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        #region Validations

        /// <summary>
        /// Hook for model checks before saving. Its body is empty, so it checks nothing.
        /// </summary>
        private void Validations(secIssueRelationModel model)
        {
            
        }
        #endregion
        #endregion
        #region Custom methods mine


        /// <summary>
        /// Returns the context it was given, unchanged.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Loads every record with an empty filter and a fresh ContextRequest, sorted ascending by
        /// Bytes, and binds each one into a new model. This is the source that lookups with
        /// GetMethodName "GetAll" point at.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        public List<secIssueRelationModel> GetAll()
        {
            List<secIssueRelation> BusinessObjects = secIssueRelationsBR.Instance.GetBy("", new ContextRequest()
                 {
                     CustomQuery = new CustomQuery()
                     {
                        OrderBy = "Bytes",
                        SortDirection = SortDirection.ASC
                     }
                 });
            List<secIssueRelationModel> Models = new List<secIssueRelationModel>();
            secIssueRelationModel model = null;
            foreach (secIssueRelation BusinessObject in BusinessObjects)
            {
                model = new secIssueRelationModel();
                model.Bind(BusinessObject);
                Models.Add(model);
            }

            return Models;
        }

        /// <summary>
        /// Shorter overload: no decryption and no explicit id, with the named property filter
        /// passed on.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Field list cached by the first call to the full GetProperties overload and returned by
        /// later calls on the same controller instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means every property is included. Because of
            // this, the Contains calls below only run when the array is non-null. For example,
            // passing {"Bytes"} on the first call yields a one-element list.
            bool AllProperties = true;
            if (specificProperties != null && specificProperties.Length > 0) AllProperties = false;

            List<CustomProperty> CustomProperties = new List<CustomProperty>();



            if (_properties == null)
            {
                List<PropertyDefinition> listProperties = new List<PropertyDefinition>();
                #region Instantiate properties
				// Reads the id from route data or the query string. Unless decripted is set,
				// dashes are turned back into slashes and the result is decoded with
				// Utils.GetPropertyKey. When decripted is set, a supplied id replaces the value.
				string Key = GetRouteDataOrQueryParam(@"id");
				if (Key != null)
				{
					if (!decripted) Key = Utils.GetPropertyKey(Key.Replace(@"-", @"/"), @"GuidIssueRelation");
					else
					{
						if (id.HasValue) Key = id.Value.ToString();
					}
				}

                bool IsNotCatalogType = true;

                bool IsCatalogOrSystem = false;

                if (uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Filter || uiModel.ContextType == UIModelContextTypes.Lookup) IsCatalogOrSystem = true;
                
				IsNotCatalogType = AllProperties;
				#region GuidIssueRelation
				// Each block below follows the same pattern: include the property when all are
				// requested or when its exact name, matched case-sensitively, is in
				// specificProperties. Each block also gets a fresh CustomProperties list, so no
				// two properties share one.
				if(IsNotCatalogType || specificProperties.Contains(@"GuidIssueRelation"))
				{
				CustomProperties = new List<CustomProperty>();
				// Primary key of the record. It is required and hidden by default, and
				// GetContextModel unhides it in grid mode.
				listProperties.Add(new PropertyDefinition{ Order = 100,PropertyName = "GuidIssueRelation",MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = @"GuidIssueRelation", CustomProperties = CustomProperties,TypeName = @"Guid",IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region CreatedDate
				if(IsNotCatalogType || specificProperties.Contains(@"CreatedDate"))
				{
				CustomProperties = new List<CustomProperty>();
				listProperties.Add(new PropertyDefinition{ Order = 101,PropertyName = "CreatedDate",MaxLength = 0, SystemProperty = SystemProperties.CreatedDate, IsDefaultProperty = false, SortBy = @"CreatedDate", Nullable = true,CustomProperties = CustomProperties,TypeName = @"DateTime",IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region CreatedBy
				if(IsNotCatalogType || specificProperties.Contains(@"CreatedBy"))
				{
				CustomProperties = new List<CustomProperty>();
				listProperties.Add(new PropertyDefinition{ Order = 102,PropertyName = "CreatedBy",MaxLength = 0, SystemProperty = SystemProperties.CreatedBy, IsDefaultProperty = false, SortBy = @"CreatedBy", Nullable = true,CustomProperties = CustomProperties,TypeName = @"Guid",IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region GuidIssue
				if(IsNotCatalogType || specificProperties.Contains(@"GuidIssue"))
				{
				CustomProperties = new List<CustomProperty>();
				// GuidIssue, GuidIssueOther and GuidStatus are raw foreign-key Guids. The Filter
				// and New branches of GetContextModel only unhide properties that are not foreign
				// keys.
				listProperties.Add(new PropertyDefinition{ Order = 103,PropertyName = "GuidIssue",MaxLength = 0, IsDefaultProperty = false, SortBy = @"GuidIssue", Nullable = true,CustomProperties = CustomProperties,TypeName = @"Guid",IsForeignKey = true,IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region GuidIssueOther
				if(IsNotCatalogType || specificProperties.Contains(@"GuidIssueOther"))
				{
				CustomProperties = new List<CustomProperty>();
				listProperties.Add(new PropertyDefinition{ Order = 104,PropertyName = "GuidIssueOther",MaxLength = 0, IsDefaultProperty = false, SortBy = @"GuidIssueOther", Nullable = true,CustomProperties = CustomProperties,TypeName = @"Guid",IsForeignKey = true,IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region GuidStatus
				if(IsNotCatalogType || specificProperties.Contains(@"GuidStatus"))
				{
				CustomProperties = new List<CustomProperty>();
				listProperties.Add(new PropertyDefinition{ Order = 105,PropertyName = "GuidStatus",MaxLength = 0, IsDefaultProperty = false, SortBy = @"GuidStatus", Nullable = true,CustomProperties = CustomProperties,TypeName = @"Guid",IsForeignKey = true,IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region Bytes
				if(IsNotCatalogType || specificProperties.Contains(@"Bytes"))
				{
				CustomProperties = new List<CustomProperty>();
				// The only property marked as the default. It is also the sort field used by
				// GetAll.
				listProperties.Add(new PropertyDefinition{ Order = 106,PropertyName = "Bytes",MaxLength = 0, SystemProperty = SystemProperties.NumbersInOrder, IsDefaultProperty = true, SortBy = @"Bytes", Nullable = true,CustomProperties = CustomProperties,TypeName = @"Int32",IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region UpdatedDate
				if(IsNotCatalogType || specificProperties.Contains(@"UpdatedDate"))
				{
				CustomProperties = new List<CustomProperty>();
				// Its Order value of 119 places it after the navigation properties (108 to 110) in
				// any ordering by Order, even though it is listed before them here.
				listProperties.Add(new PropertyDefinition{ Order = 119,PropertyName = "UpdatedDate",MaxLength = 0, SystemProperty = SystemProperties.UpdatedDate, IsDefaultProperty = false, SortBy = @"UpdatedDate", IsUpdatedDate = true,Nullable = true,CustomProperties = CustomProperties,TypeName = @"DateTime",IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region secIssue
				if(IsNotCatalogType || specificProperties.Contains(@"secIssue"))
				{
				CustomProperties = new List<CustomProperty>();
				CustomProperties.Add(new CustomProperty{ Value = "secIssueRelations", Name = "Fk" });
CustomProperties.Add(new CustomProperty{ Value = "secIssue.GuidIssue", Name = "FiltrablePropertyPathName" });
CustomProperties.Add(new CustomProperty{ Value = "secIssues", Name = "BusinessObjectSetName" });
				// Navigation to the main issue through GuidIssue, shown by Title. Its lookup
				// values come from the secIssues set through GetAll.
				listProperties.Add(new PropertyDefinition{ Order = 108,PropertyName = "secIssue",MaxLength = 0, IsDefaultProperty = false, SortBy = @"secIssue.Title", ModuleKey = "SOLLAVOCoreSecurity",BusinessObjectKey = "secIssue",BusinessObjectSet = "secIssues",PropertyNavigationKey = @"GuidIssue",PropertyNavigationText = "Title",NavigationPropertyType = NavigationPropertyTypes.Normal,GetMethodName = "GetAll",GetMethodParameters = "",GetMethodDisplayText = "Title",GetMethodDisplayValue = "GuidIssue",Nullable = true,CustomProperties = CustomProperties,TypeName = "SOLLAVOCoreSecurityModel.secIssue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secIssues" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region secIssueOther
				if(IsNotCatalogType || specificProperties.Contains(@"secIssueOther"))
				{
				CustomProperties = new List<CustomProperty>();
				CustomProperties.Add(new CustomProperty{ Value = "secIssueRelations1", Name = "Fk" });
CustomProperties.Add(new CustomProperty{ Value = "secIssueOther.GuidIssue", Name = "FiltrablePropertyPathName" });
CustomProperties.Add(new CustomProperty{ Value = "secIssues", Name = "BusinessObjectSetName" });
				// Second navigation to the same secIssues set. It differs from secIssue by the
				// Inverse navigation type and the Fk name "secIssueRelations1".
				listProperties.Add(new PropertyDefinition{ Order = 109,PropertyName = "secIssueOther",MaxLength = 0, IsDefaultProperty = false, SortBy = @"secIssueOther.Title", ModuleKey = "SOLLAVOCoreSecurity",BusinessObjectKey = "secIssue",BusinessObjectSet = "secIssues",PropertyNavigationKey = @"GuidIssue",PropertyNavigationText = "Title",NavigationPropertyType = NavigationPropertyTypes.Inverse,GetMethodName = "GetAll",GetMethodParameters = "",GetMethodDisplayText = "Title",GetMethodDisplayValue = "GuidIssue",Nullable = true,CustomProperties = CustomProperties,TypeName = "SOLLAVOCoreSecurityModel.secIssue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secIssues" });
				}
				#endregion

				IsNotCatalogType = AllProperties;
				#region secReusableStatus
				if(IsNotCatalogType || specificProperties.Contains(@"secReusableStatus"))
				{
				CustomProperties = new List<CustomProperty>();
				CustomProperties.Add(new CustomProperty{ Value = "IssueStatus", Name = "ReusableCatalogKey" });
CustomProperties.Add(new CustomProperty{ Value = "secIssueRelations", Name = "Fk" });
CustomProperties.Add(new CustomProperty{ Value = "secReusableStatus.GuidReusableCatalogValue", Name = "FiltrablePropertyPathName" });
CustomProperties.Add(new CustomProperty{ Value = "secReusableCatalogValues", Name = "BusinessObjectSetName" });
				// Status navigation into the shared catalog-value set, limited by UseMode
				// "IssueStatus" and the matching ReusableCatalogKey. Its values are loaded through
				// GetBy with the given predicate text instead of GetAll.
				listProperties.Add(new PropertyDefinition{ Order = 110,PropertyName = "secReusableStatus",MaxLength = 0, IsDefaultProperty = false, SortBy = @"secReusableStatus.Title", ModuleKey = "SOLLAVOCoreSecurity",BusinessObjectKey = "secReusableCatalogValue",BusinessObjectSet = "secReusableCatalogValues",PropertyNavigationKey = @"GuidReusableCatalogValue",PropertyNavigationText = "Title",NavigationPropertyType = NavigationPropertyTypes.Normal,GetMethodName = "GetBy",GetMethodParameters = "p => p.secReusableCatalog.NameKey == \"\"",GetMethodDisplayText = "Title",GetMethodDisplayValue = "GuidReusableCatalogValue",Nullable = true,CustomProperties = CustomProperties,TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", UseMode = "IssueStatus",IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secReusableCatalogValues" });
				}
				#endregion
                #endregion

                // Stores the list just built, so later calls on this instance return the same list
                // object.
                _properties = listProperties;

                return listProperties;
            }
            else
            {
                return _properties;
            }
        }


        /// <summary>
        /// Lets OnVirtualLayoutSettings adjust the UI model. When the API wrapper asks for all
        /// fields, every property is then unhidden. The result is written back through ref, so the
        /// caller's variable holds whatever the hook left in mevent.UIModel.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        private void Showing(ref UIModel<secIssueRelationModel> uiModel)
        {
            var mevent = new MyEventArgs<UIModel<secIssueRelationModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, mevent);
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                mevent.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (mevent != null)
            {
                uiModel = mevent.UIModel;
            }
        }

        /// <summary>
        /// Builds the grid view of one page of records. The filter is URL-decoded, and a non-empty
        /// "q" query value is appended straight onto it with no separator, so filter "a" plus q "b"
        /// becomes "ab".
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override UIModel<secIssueRelationModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            #region Filter for SQuery
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
            #endregion

            // A missing context is replaced by a new ContextRequest that carries only the current
            // ambient context. GetByJson's fallback to GetContextRequest is not used here.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            var BusinessObjects = secIssueRelationsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secIssueRelationModel model = null;
            List<secIssueRelationModel> Models = new List<secIssueRelationModel>();
            foreach (secIssueRelation BusinessObject in BusinessObjects)
            {
                model = new secIssueRelationModel();

                model.Bind(BusinessObject);
                Models.Add(model);
            }

      // The grid model is built after the records are loaded, and its properties get grid
      // visibility before Showing runs the layout hook.
      UIModel<secIssueRelationModel> uiModel = GetContextModel(UIModelContextTypes.Grid, null);
      uiModel.Items = Models;

            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Returns only the bound models. Since it goes through GetByForShow, the "q" query append
        /// and the Showing hook still run.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override List<secIssueRelationModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return uiModel.Items;
        }

        /// <summary>
        /// Overload without includes. It forwards to the full GetByKey with includes set to null.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected secIssueRelationModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Overload without a context. The full GetByKey falls back to GetContextRequest.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected secIssueRelationModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Parses the key either as a plain Guid when dec is true, or through Utils.GetPropertyKey
        /// on the id with dashes turned into slashes. It then loads the record with the current use
        /// mode and the includes, and binds it into a new model. Returns null when no record
        /// matches; otherwise the model comes back with IsNew set to false. A malformed key makes
        /// the Guid constructor throw.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected secIssueRelationModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secIssueRelationModel model = null;
            
                ControllerEventArgs <secIssueRelationModel> e  = null;

                string Id = id.Replace("-", "/");

                bool cancel = false;
                secIssueRelationModel item = null;
                if (e != null)
                {
                    cancel = e.Cancel;
                    item = e.Item;
                }

                if (!cancel && item == null)
                {
                    Guid newKey = Guid.Empty;
                    if (dec) newKey = new Guid(id);
                    else newKey = new Guid(Utils.GetPropertyKey(Id));
                    model = new secIssueRelationModel();

                    if(contextRequest == null) {
                    contextRequest = GetContextRequest();
                    
                }   
                    var object0 = secIssueRelationsBR.Instance.GetByKey(newKey, GetUseMode(), contextRequest, includes);
                    if (object0 != null) model.Bind(object0);
                    else return null;
                }
                else
                {
                    model = item;
                }

            model.IsNew = false;
            return model;
        }

        /// <summary>
        /// Public-facing form of GetContextModel that uses no decryption and no id when building
        /// the field list.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secIssueRelationModel> GetContextModel(UIModelContextTypes formMode, secIssueRelationModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Fills the UI model with routing and entity metadata, attaches the field list from
        /// GetProperties, and sets the default sort to UpdatedDate ascending. It then adjusts
        /// visibility by context type and finally applies SetDefaultProperties.
        /// </summary>
        [ApiExplorerSettingsAttribute(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<secIssueRelationModel> GetContextModel(UIModelContextTypes formMode, secIssueRelationModel model, bool decript, Guid? id)
        {
            var uiModel = new UIModel<secIssueRelationModel>(true, "secIssueRelations");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secIssueRelation";
            uiModel.ModuleKey ="SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace ="SOLLAVO.Core.Security";
            uiModel.EntityKey ="secIssueRelation";
            uiModel.EntitySetName = @"secIssueRelations";
            uiModel.AreaAction ="SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secIssueRelations";
            uiModel.PropertyKeyName = "GuidIssueRelation" ;
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.ASC;
            switch (formMode)
            {
                // Filter mode first unhides every non-foreign-key property not named "Id". It then
                // hides, through SetHide, every property that has a system role other than Key,
                // such as the created and updated audit fields.
                case UIModelContextTypes.Filter:
                    uiModel.Properties.Where(p => p.PropertyName !="Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                // New mode unhides editable fields and leaves the key and the foreign-key Guids as
                // they were.
                case UIModelContextTypes.New:
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                case UIModelContextTypes.Catalogs:
                    break;
                case UIModelContextTypes.Lookup:
                    break;
                // Grid mode unhides only Bytes, UpdatedDate and GuidIssueRelation, each only if it
                // is in the list. With a filtered property list, any of them may be missing.
                // Catalogs, Lookup and Simple leave visibility unchanged.
                case UIModelContextTypes.Grid:
                    if (uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidIssueRelation") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidIssueRelation").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Simple:
                    break;
            }
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion
    }
    #endregion
}
