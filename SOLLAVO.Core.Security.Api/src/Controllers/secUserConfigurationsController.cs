/*
 * Serves user configuration records, each keyed by a user Guid and a reusable catalog Guid, by
 * overriding the API hooks of its generic base controller. Writes turn incoming models into
 * business objects and pass them to the secUserConfigurationsBR singleton. Reads bind the business
 * objects it returns into fresh models. Listing runs GetByForShow, which asks GetContextModel for
 * a Show UI model whose property list comes from GetProperties and is cached in _properties for
 * the life of the controller instance. Single lookups go through GetByKey, which turns one id
 * string into the two Guids of the composite key.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Http;
using System.Web;
using Microsoft.Extensions.Primitives;
namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// With these attributes the route template resolves to
    /// "SOLLAVOCoreSecurity/secUserConfigurations": the area comes from the Area attribute and the
    /// controller token is the class name without its "Controller" suffix.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secUserConfigurationsController:ControllerBase<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>
    {

				/// <summary>
				/// These overrides have empty bodies and never call base, so filter, export,
				/// download, show and UI-settings events do nothing for this entity.
				/// </summary>
				[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>> e)
		{
		}
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>> e)
		{
		}

		
		// Interceptable method used in an automatic authorization process.
		
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			// Passes through the verdict already held in e.ValidResult unchanged, so this hook
			// neither grants nor denies anything on its own.
			return e.ValidResult;
		}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> data, Core.My.ContextRequest contextRequest)
        {
            // Create returns the stored business object, and its values, not the request's, feed
            // the response below.
            var tmpBO = Security.BR.secUserConfigurationsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType picks the payload. Null gives a bare "success". "key" returns only the
            // new model's Id. Any other non-null value, for example "model", returns the whole
            // model built from the created business object.
            if (data.ReturnType != null) { var tmpModel = new SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel(tmpBO); if (data.ReturnType == "key") { return ResolveApiResponse("success", null, null, tmpModel.Id); } else { return ResolveApiResponse("success", null, null, tmpModel); } } else { return ResolveApiResponse("success"); }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> data, Core.My.ContextRequest contextRequest)
        {
            // Only data.Items is read here, not data.Item. Every item is converted before the
            // single CreateBulk call, and nothing from the result is echoed back.
            var tmpBOs = new List<SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration>();
            foreach (var tmpModel in data.Items) { tmpBOs.Add(tmpModel.GetBusinessObject()); }
            // No try block wraps this call, so an exception from CreateBulk leaves this method
            // uncaught.
            Security.BR.secUserConfigurationsBR.Instance.CreateBulk(tmpBOs, contextRequest);
            return ResolveApiResponse("success");
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // The REST hook and the internal listing share GetByJson, so context repair and error
            // handling are the same on both paths.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // If the passed context lacks a company or a user, it is replaced as a whole by
            // GetContextRequest(), and anything else it carried is dropped with it.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Outside REST, exceptions from GetByJsonBase propagate to the caller. Under REST they
            // are caught and turned into a fixed JSON error, and the exception text is not
            // returned.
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
                catch (Exception exp)
                {
                    return Json(new { status = "error", code = "exception", data = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, Core.My.ContextRequest contextRequest)
        {
            // The filter goes to GetCount as received, without the URL-decoding and "q" appending
            // that GetByForShow applies before listing.
            var tmpCount = Security.BR.secUserConfigurationsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, tmpCount);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, Core.My.ContextRequest contextRequest)
        {
            // dec is true here, so the id must be the plain "user|catalog" form. A missing record
            // makes GetByKey return null, and the response is still "success" with null data.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> models, Core.My.ContextRequest contextRequest)
        {
            var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration>();
            // Models become business objects before the try block, so an exception while
            // converting one is not turned into the error responses below.
            foreach (SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel model in models) { bos.Add(model.GetBusinessObject()); }
            try
            {
                // The whole list is passed to Delete in one call.
                SOLLAVO.Core.Security.BR.secUserConfigurationsBR.Instance.Delete(bos, contextRequest);
                // REST callers get the standard response wrapper, while other callers get the
                // plain text "ok".
                if (IsRESTRequest) { return ResolveApiResponse("success"); } else { return Content("ok"); }
            }
            catch (Exception exp)
            {
                // REST callers get a fixed message. Other callers get the full exception text
                // serialized as a JSON string.
                if (IsRESTRequest) { return ResolveApiResponse("error", "exception", "An error occurred while processing the request."); } else { return Json(exp.ToString()); }
            }

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> models, Core.My.ContextRequest contextRequest)
        {
            var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration>();
            foreach (SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel model in models) { bos.Add(model.GetBusinessObject()); }
            try
            {
                // If the request's CustomQuery names specific properties, each object goes through
                // UpdateAgile; otherwise each goes through the full Update. Either way there is
                // one business-rules call per object, in list order. This reads
                // contextRequest.CustomQuery, so a null context or query throws inside the try and
                // ends in the error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0) {foreach (var bo in bos) { SOLLAVO.Core.Security.BR.secUserConfigurationsBR.Instance.UpdateAgile(bo, contextRequest); }} else { foreach (var bo in bos) { SOLLAVO.Core.Security.BR.secUserConfigurationsBR.Instance.Update(bo, contextRequest); }}
                // Same REST and non-REST split as in delete: the response wrapper or plain "ok".
                if (IsRESTRequest){return ResolveApiResponse("success");} else {return Content("ok");}
            }
            catch (Exception exp)
            {
                if (IsRESTRequest) { return ResolveApiResponse("error", "exception", "An error occurred while processing the request."); } else { return Json(exp.ToString()); }
            }
        }

        private void Validations(SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel model)
        {
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			// Returns its argument unchanged.
			return context;
		}

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> GetAll()
        {
            // An empty filter with a fresh ContextRequest whose query orders by ValueString
            // ascending. That context carries no company or user of its own.
            List<SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration> tmpBOs = Security.BR.secUserConfigurationsBR.Instance.GetBy("", new Core.My.ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "ValueString", SortDirection = Data.SortDirection.Ascending } });
            List<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> tmpModels = new List<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>();
            SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel tmpModel = null;
            foreach (var tmpBO in tmpBOs)
            {
                // Each business object is bound into a new model, so the returned list holds no
                // references to the business objects.
                tmpModel = new SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel();
                tmpModel.Bind(tmpBO);
                tmpModels.Add(tmpModel);
            }
            return tmpModels;
        }

       

        [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
            {
                // Defaults to an encoded route id (decripted false) and no explicit Guid.
                return GetProperties(uiModel, false, null, specificProperties);
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
            {
                // With no specific property names, every definition block below is added. With
                // names, only matching blocks are added; for example {"ValueInt"} yields just the
                // ValueInt definition.
                bool emptyList = true;
                if (specificProperties != null && specificProperties.Length > 0) { emptyList = false; }
                List<CustomProperty> customProperties = new List<CustomProperty>();

                // Building runs only when _properties is null. Later calls on the same instance
                // return the cached list whatever uiModel, decripted, id or specificProperties
                // they pass, and changes made to those definitions carry over.
                if (_properties == null)
                {
                    var tmpProperties = new List<PropertyDefinition>();
                    string propKey = GetRouteDataOrQueryParam("id");
                    if (propKey != null)
                    {
                        if (!decripted)
                        {propKey = Utils.GetPropertyKey(propKey.Replace("-", "/"), "GuidUser");}
                        else
                        {
                            if (id != null) propKey = id.Value.ToString();
                        }
                    }
                    bool onlyRequestUIModel = true;
                    bool removeVirtual = false;
                    if (uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Filter) { removeVirtual = true; }

                    #region GuidUser

                    // GuidUser is one half of the composite key. It is a required, hidden foreign
                    // key tagged with the PrimaryKey system property, at order 100.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("GuidUser"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 100,
                            IsForeignKey = true,
                            CustomProperties = customProperties,
                            PropertyName = "GuidUser",
                            MaxLength = 0,
                            IsRequired = true,
                            IsHidden = true,
                            SystemProperty = SystemProperties.PrimaryKey,
                            IsDefaultProperty = false,
                            SortBy = "GuidUser",
                            TypeName = "Guid",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion

                    #region GuidReusableCatalog

                    // GuidReusableCatalog is the other key half. Its flags match GuidUser's, at
                    // order 101.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("GuidReusableCatalog"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 101,
                            IsForeignKey = true,
                            CustomProperties = customProperties,
                            PropertyName = "GuidReusableCatalog",
                            MaxLength = 0,
                            IsRequired = true,
                            IsHidden = true,
                            SystemProperty = SystemProperties.PrimaryKey,
                            IsDefaultProperty = false,
                            SortBy = "GuidReusableCatalog",
                            TypeName = "Guid",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion

                    #region ValueString

                    // ValueString is the only definition marked as the default property, and its
                    // maximum length is 20.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("ValueString"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 102,
                            CustomProperties = customProperties,
                            PropertyName = "ValueString",
                            MaxLength = 20,
                            Nullable = true,
                            IsDefaultProperty = true,
                            SortBy = "ValueString",
                            TypeName = "String",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion

                    #region ValueInt

                    // ValueInt is nullable with no length limit (MaxLength 0).
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("ValueInt"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 103,
                            CustomProperties = customProperties,
                            PropertyName = "ValueInt",
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "ValueInt",
                            TypeName = "Int32",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion

                    #region ValueBoolean

                    // ValueBoolean is nullable with no length limit.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("ValueBoolean"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 104,
                            CustomProperties = customProperties,
                            PropertyName = "ValueBoolean",
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "ValueBoolean",
                            TypeName = "Boolean",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion

                    #region Bytes

                    // Bytes is typed Int32 and tagged with the Bytes system property, so New mode
                    // hides it, as GetContextModel shows.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("Bytes"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 105,
                            CustomProperties = customProperties,
                            PropertyName = "Bytes",
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "Bytes",
                            SystemProperty = SystemProperties.Bytes,
                            TypeName = "Int32",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion

                    #region CreatedDate

                    // CreatedDate is tagged as a system property, so New mode hides it as well.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("CreatedDate"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 106,
                            CustomProperties = customProperties,
                            PropertyName = "CreatedDate",
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "CreatedDate",
                            SystemProperty = SystemProperties.CreatedDate,
                            TypeName = "DateTime",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion

                    #region UpdatedDate

                    // UpdatedDate has order 117, above every other definition here (100 to 109),
                    // so it comes last when sorted by order. It is also flagged IsUpdatedDate, and
                    // GetContextModel sorts by it by default.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("UpdatedDate"))
                    )
                    {
                        customProperties = new List<CustomProperty>();
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 117,
                            CustomProperties = customProperties,
                            PropertyName = "UpdatedDate",
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "UpdatedDate",
                            IsUpdatedDate = true,
                            SystemProperty = SystemProperties.UpdatedDate,
                            TypeName = "DateTime",
                            PathName = "SOLLAVOCoreSecurity/",
                            }
                        );
                    }
                    #endregion


                    #region secReusableCatalog
                    // secReusableCatalog is the navigation to the catalog half of the key. It
                    // shows NameKey, stores GuidReusableCatalog, and fills its options from
                    // "GetAll" with no parameters. Its custom properties give the filter path
                    // "secReusableCatalog.GuidReusableCatalog" and the set name.
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("secReusableCatalog"))
                    )
                    {
                    // A new list per definition keeps each PropertyDefinition's CustomProperties
                    // separate; reusing the previous list would merge the custom entries of
                    // several properties.
                    customProperties = new List<CustomProperty>();
                        customProperties.Add(new CustomProperty { Name = "Fk", Value = "secUserConfigurations" });
                        customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalog.GuidReusableCatalog" });
                        customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogs" });
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 108,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secReusableCatalog",
                            BusinessObjectSet = "secReusableCatalogs",
                            PropertyNavigationKey = "GuidReusableCatalog",
                            PropertyNavigationText = "NameKey",
                            NavigationPropertyType = NavigationPropertyTypes.OneWayManyToMany,
                            GetMethodName = "GetAll",
                            GetMethodParameters = "",
                            GetMethodDisplayText = "NameKey",
                            GetMethodDisplayValue = "GuidReusableCatalog",
                            CustomProperties = customProperties,
                            PropertyName = "secReusableCatalog",
                            MaxLength = 0,
                            IsRequired = true,
                            IsDefaultProperty = false,
                            SortBy = "secReusableCatalog.NameKey",
                            TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalog",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/secReusableCatalogs"
                        }
                        );
                    }
                    #endregion

                    #region secUser
                    // secUser is the navigation to the user half of the key. It displays UserName,
                    // uses GuidUser as its value, and sorts by "secUser.UserName".
                    if
                    (
                        (emptyList) ||
                        (onlyRequestUIModel && specificProperties.Contains("secUser"))
                    )
                    {
                    customProperties = new List<CustomProperty>();
                        customProperties.Add(new CustomProperty { Name = "Fk", Value = "secUserConfigurations" });
                        customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
                        customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers" });
                        tmpProperties.Add(new PropertyDefinition
                        {
                            Order = 109,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secUser",
                            BusinessObjectSet = "secUsers",
                            PropertyNavigationKey = "GuidUser",
                            PropertyNavigationText = "UserName",
                            NavigationPropertyType = NavigationPropertyTypes.OneWayManyToMany,
                            GetMethodName = "GetAll",
                            GetMethodParameters = "",
                            GetMethodDisplayText = "UserName",
                            GetMethodDisplayValue = "GuidUser",
                            CustomProperties = customProperties,
                            PropertyName = "secUser",
                            MaxLength = 0,
                            IsRequired = true,
                            IsDefaultProperty = false,
                            SortBy = "secUser.UserName",
                            TypeName = "SOLLAVOCoreSecurityModel.secUser",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/secUsers"
                        }
                        );
                    }
                    #endregion

                    // Caches the built list on the instance. Every later call returns this list,
                    // including to GetContextModel, which mutates IsHidden on it.
                    _properties = tmpProperties;
                    return _properties;

                }
                else
                { return _properties; }
            }

			#region GetByForShow

		ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> e = null;

		/// <summary>
		/// Property definition cache: null until the first GetProperties call, then kept as long as
		/// the controller instance lives.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> uiModel)
		{
			// Wraps the model in event args so that the OnVirtualLayoutSettings handler can adjust
			// it or swap it out.
			MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>> myEventArgs = new MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>>() { UIModel = uiModel };
			this.OnVirtualLayoutSettings(this, myEventArgs);

			// When the request's API wrapper sets AllFields, every property is unhidden,
			// overriding the visibility GetContextModel chose for Show mode.
			if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields) { myEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false); }
			// Writes the handler's UIModel back through ref, so a replacement made by the handler
			// reaches GetByForShow.
			if (myEventArgs != null){ uiModel = myEventArgs.UIModel;} 
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// A "q" query parameter is appended directly to any filter passed in, with no
			// separator. For example, a filter "A" with ?q=B gives "AB". The combined filter is
			// then URL-decoded once before the query runs.
			if (this.Request != null) if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter += this.Request.Query["q"].ToString();
			// A missing context is built here from Core.My.Context.CurrentContext, whereas
			// GetByJson and GetByKey use GetContextRequest().
			if (contextRequest == null)
			{
				contextRequest = new Core.My.ContextRequest();
				contextRequest.CurrentContext = Core.My.Context.CurrentContext;
			}
			// GetUseMode() is passed along with paging and ordering, and page size, page and sort
			// are forwarded unchanged.
			List<SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration> bos = SOLLAVO.Core.Security.BR.secUserConfigurationsBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			 SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel model = null;
			var tmpModels = new List<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>();
			// Each business object is bound into its own new model, giving one model per row in
			// the order GetBy returned them.
			foreach (var tmpBO in bos)
			{
				  model = new SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel();
				model.Bind(tmpBO);
				tmpModels.Add(model);
			}
							// Show mode unhides ValueString, UpdatedDate and the two key Guids
							// before the items are attached.
							UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> uiModel = GetContextModel(UIModelContextTypes.Show, null);
			uiModel.Items = tmpModels;
			// Showing runs last, so the layout hook and the AllFields override both act on the
			// final Show model.
			Showing(ref uiModel);
			return uiModel;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, params object[] extraParams)
		{
			// GetBy returns only the items and discards the UI metadata, but it still pays for
			// building the model and running the Showing hooks.
			UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
		}


		#endregion

		#region GetByKey

		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel GetByKey(string id, Core.My.ContextRequest contextRequest, bool dec)
		{
			// No includes. The caller's context passes through.
			return GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel GetByKey(string id, string includes, bool dec)
		{
			// The null context is replaced later by GetContextRequest() inside the main overload.
			return GetByKey(id, includes, null, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel GetByKey(string id, string includes, Core.My.ContextRequest contextRequest, bool dec)
		{
			SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel model = null;
			ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> e = null;
			// Every '-' becomes '/', the same conversion GetProperties applies to the route id,
			// before Utils.GetPropertyKey reads the named parts.
			var correctKey = id.Replace("-", "/");
			bool cancel = false;
			SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel tmpModel = null;
			if (e != null)
			{
				cancel = e.Cancel;
				tmpModel = e.Item;
			}
			if (!cancel && tmpModel == null)
			{
				Guid GuidUserbase = Guid.Empty;
				// Both halves of the composite key are built from the same id. When dec is true
				// the id is the plain key, "user|catalog" as the business object's Key gives it, and
				// GuidUserbase and GuidReusableCatalogGuid each take their part by its place. When
				// dec is false each takes its own named part of correctKey from
				// Utils.GetPropertyKey. A malformed id makes new Guid throw a FormatException here
				// rather than return null.
				if (dec) { GuidUserbase = new Guid(id.Split('|')[0]); } else { GuidUserbase = new Guid(Utils.GetPropertyKey(correctKey, "GuidUser")); }
				Guid GuidReusableCatalogGuid = Guid.Empty;
				// With dec true, an id holding no '|' makes Split return one element, so index [1]
				// throws IndexOutOfRangeException. For "{user}|{catalog}", the part after the bar
				// becomes the catalog Guid.
				if (dec) { GuidReusableCatalogGuid = new Guid(id.Split('|')[1]); } else { GuidReusableCatalogGuid = new Guid(Utils.GetPropertyKey(correctKey, "GuidReusableCatalog")); }
				model = new SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel();
				// Only a missing context is replaced; a context lacking a company or user is used
				// as given.
				if (contextRequest == null) { contextRequest = GetContextRequest(); }
				// Both Guids, the use mode and the includes string go to the business-rules lookup
				// unchanged.
				var tmpBO = SOLLAVO.Core.Security.BR.secUserConfigurationsBR.Instance.GetByKey(GuidUserbase, GuidReusableCatalogGuid, GetUseMode(), contextRequest, includes);
				// When no record matches, the method returns null before IsNew is set, so callers
				// must handle null.
				if (tmpBO != null) model.Bind(tmpBO); else return null;
			}
			else
			{
				model = tmpModel;
			}
			// Models loaded from storage are marked not new.
			model.IsNew = false;
			return model;
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel model)
		{
			// The public overload always uses an encoded id (decript false) and no explicit Guid.
			return GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel model, bool decript, Guid? id)
		{
			// The constructor receives the entity set name "secUserConfigurations", which also
			// appears below as EntitySetName and ControllerAction.
			var uiModel = new UIModel<SOLLAVO.Core.Security.Api.Models.secUserConfigurations.secUserConfigurationModel>(true, "secUserConfigurations");

			uiModel.UseMode = GetUseMode(); uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp();
			uiModel.ContextType = formMode;
			uiModel.Id = "secUserConfiguration";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secUserConfiguration";
			uiModel.EntitySetName = "secUserConfigurations";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secUserConfigurations";
			// Only GuidUser is named as the key property, although lookups also need
			// GuidReusableCatalog.
			uiModel.PropertyKeyName = "GuidUser";
			// No specific properties are passed, so the first build on an instance yields the full
			// list. After that the cached list comes back, carrying any IsHidden changes from
			// earlier calls.
			uiModel.Properties = GetProperties(uiModel, decript, id);
			// The default listing is newest UpdatedDate first.
			uiModel.SortDirection = UIModelSortDirection.Descending;
			uiModel.SortBy = "UpdatedDate";
			
			switch (formMode)
			{
				case UIModelContextTypes.New:
					// New first unhides everything that is not a foreign key and not "Id"; the two
					// key Guids are foreign keys and stay hidden. Then SetHide hides system
					// properties other than PrimaryKey: Bytes, CreatedDate and UpdatedDate.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.Edit:
					// Edit unhides every non-key, non-foreign-key property, system dates included.
					// Unlike New, it does not hide them again afterwards.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					break;
				case UIModelContextTypes.Show:
					// Show unhides only these four properties if present. The others keep whatever
					// IsHidden they already had, from their definitions or from an earlier mode on
					// the same cached list.
					if (uiModel.Properties.Find(p => p.PropertyName == "ValueString") != null) { uiModel.Properties.Find(p => p.PropertyName == "ValueString").IsHidden = false; }
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) { uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false; }
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidUser") != null) { uiModel.Properties.Find(p => p.PropertyName == "GuidUser").IsHidden = false; }
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalog") != null) { uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalog").IsHidden = false; }
					break;
				case UIModelContextTypes.Filter:
					// Filter leaves visibility as it is.
					break;
			}

			// Runs after the mode-specific visibility changes, on the finished property list.
			SetDefaultProperties(uiModel);

			return uiModel;
		}


		#endregion


	}
}
