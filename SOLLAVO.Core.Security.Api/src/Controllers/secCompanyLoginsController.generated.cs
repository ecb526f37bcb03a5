/*
 * Exposes company login records through API handlers: each has a Guid key, six nullable provider
 * flags, two Microsoft client strings and a required link to a company. The handlers turn request
 * models into business objects and pass them to the secCompanyLoginsBR singleton for create, bulk
 * create, count, read, update and delete. List reads go the other way: entities from the business
 * layer are bound into models, placed in a UIModel built by GetContextModel, and adjusted by
 * Showing before being returned. GetContextModel gets its property definitions from GetProperties,
 * which builds them once and caches them in _properties for the life of the controller instance,
 * then changes their visibility by form mode. In delete, update and list-by-JSON, exceptions
 * become a generic error response for REST requests; delete and update answer other callers with
 * plain content or a JSON string.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
    using SOLLAVO.Core.Security.Api.Models.secCompanyLogins;
    using System;
    using System.Data;
    using System.Linq;
    using Microsoft.AspNetCore.Mvc;
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Api.Models;
    using System.Collections.Generic;
    using SOLLAVO.Core.Api.Controllers;
    using System.Web;
    using Entities = SOLLAVO.Core.Security.BusinessObjects;
    using BR = SOLLAVO.Core.Security.BR;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Entities;


    /// <summary>
    /// The area and controller tokens resolve the route to "SOLLAVOCoreSecurity/secCompanyLogins",
    /// because ASP.NET Core drops the "Controller" suffix from the class name; the handlers
    /// declared here carry IgnoreApi, which keeps them out of the API explorer's descriptions.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secCompanyLoginsController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>
    {

        public secCompanyLoginsController()
        {

        }


        #region Events



        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>> e)
        {

        }
        #endregion Events

        #region ApiMethods

        /// <summary>
        /// Returns the validity already carried by the event arguments unchanged, adding no rule of
        /// its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record from data.Item and picks the payload from data.ReturnType: null sends
        /// none, "key" sends only the new model's Id, and any other value, for example "full",
        /// sends the whole model built from the entity that Create returned. No exception is caught
        /// here, so a failing Create propagates to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> data, ContextRequest contextRequest)
        {

            Entities.secCompanyLogin secCompanyLogin = BR.secCompanyLoginsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel model;
                model = new SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel(secCompanyLogin);

                if (data.ReturnType == "key")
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
        /// Converts every item in data.Items, which must not be null, before calling CreateBulk
        /// once with the whole list, so a conversion failure stops the request before anything
        /// reaches the business layer. An empty Items list still calls CreateBulk, with an empty
        /// list, and the response never carries the created records.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> data, ContextRequest contextRequest)
        {
            List<Entities.secCompanyLogin> entities = new List<Entities.secCompanyLogin>();
            foreach (var item in data.Items)
            {
                entities.Add(item.GetBusinessObject());
            }
            BR.secCompanyLoginsBR.Instance.CreateBulk(entities, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }


        /// <summary>
        /// Forwards unchanged to GetByJson, which holds the context fallback and the error
        /// handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Replaces the context with GetContextRequest when the caller supplied none, or one
        /// lacking Company or User, so a context with a company but no user is also replaced. For
        /// REST requests any exception from GetByJsonBase becomes a JSON object with result
        /// "error", type "exception" and a fixed message, leaving out the exception detail; other
        /// requests let the exception propagate.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {


            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            if ((IsRESTRequest))
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return Json(new { result = "error", type = "exception", message = "An error occurred while processing the request." });
                }
            }
            else
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
        }

        /// <summary>
        /// Passes the raw filter string to GetCount and returns the number as the success payload;
        /// contextRequest is used as given, with no fallback.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int count = BR.secCompanyLoginsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Calls GetByKey with dec set to true, so id must be a plain Guid string that new Guid can
        /// parse, and a malformed id throws FormatException out of this method. When no entity
        /// matches, GetByKey returns null and the success response carries a null payload rather
        /// than an error.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {

            var data = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, data);

        }

        /// <summary>
        /// Builds the whole list of business objects before the try block, so a conversion error is
        /// not caught here, then deletes all of them in a single Delete call. On success REST
        /// callers get a success response and other callers the plain text "ok"; any exception from
        /// Delete becomes a generic error message in the matching format.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> models, ContextRequest contextRequest)
        {
            List<Entities.secCompanyLogin> secCompanyLogins = new List<Entities.secCompanyLogin>();
            foreach (var item in models)
            {
                secCompanyLogins.Add(item.GetBusinessObject());
            }
            try
            {
                BR.secCompanyLoginsBR.Instance.Delete(secCompanyLogins, contextRequest);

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
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        /// <summary>
        /// Chooses the update path once for the whole batch from
        /// contextRequest.CustomQuery.SpecificProperties: a non-empty list sends each item through
        /// UpdateAgile, an empty one through Update. Items go one call at a time, so if the third
        /// of five throws, the first two calls have already been made and the last two are never
        /// sent. contextRequest and its CustomQuery are dereferenced inside the try, so a missing
        /// one also ends in the generic error response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> models, ContextRequest contextRequest)
        {
            List<Entities.secCompanyLogin> secCompanyLogins = new List<Entities.secCompanyLogin>();
            foreach (var item1 in models)
            {
                secCompanyLogins.Add(item1.GetBusinessObject());
            }
            try
            {
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in secCompanyLogins)
                    {
                        SOLLAVO.Core.Security.BR.secCompanyLoginsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in secCompanyLogins)
                    {
                        SOLLAVO.Core.Security.BR.secCompanyLoginsBR.Instance.Update(item, contextRequest);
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
            catch (Exception)
            {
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
        private void Validations(SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel model)
        {
        }



        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        #endregion ApiMethods

        #region BAL

        /// <summary>
        /// Loads every record with an empty filter, sorted ascending by MicrosoftClientId, using a
        /// fresh ContextRequest that sets only CustomQuery, so no company or user from the current
        /// request is passed to GetBy. Each entity is bound into a new model, keeping the order the
        /// business layer returned.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> GetAll()
        {
            List<Entities.secCompanyLogin> list = BR.secCompanyLoginsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery() { OrderBy = "MicrosoftClientId", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
            List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> result = new List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>();
            SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel model = null;

            foreach (var item in list)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel();
                model.Bind(item);
                result.Add(model);
            }
            return result;
        }






        #endregion BAL


        #region Filter

        /// <summary>
        /// Holds the definitions built by the first GetProperties call on this controller instance;
        /// once set, the same list is returned as is, and GetContextModel changes IsHidden on these
        /// same objects.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Shorthand that builds the definitions with decripted false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the property definitions that drive the UI model, one per field, with Order
        /// running from 100 for the key to 109 for the company link. When specificProperties is
        /// null or empty all ten are added; otherwise only the names in it are added, so passing
        /// "Google" and "secCompany" yields two definitions with orders 102 and 109. The result is
        /// cached in _properties, so the first call's arguments decide the content and later calls
        /// get that same list whatever they pass.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool all = true;
            if ((specificProperties != null && specificProperties.Length > 0))
            {
                all =
              false;
            }
            List<CustomProperty> cps = new List<CustomProperty>();

            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();


                string pId = GetRouteDataOrQueryParam("id");
                if (pId != null)
                {
                    if (!decripted)
                    {
                        pId = Utils.GetPropertyKey(pId.Replace("-", "/"), "GuidCompanyLogin");
                    }
                    else
                    {
                        if (id.HasValue)
                            pId = id.ToString();
                    }
                }

                
                bool visible = true;
                bool criteriaContext = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.ExportFile)
                    criteriaContext = true;


                
                if (all || specificProperties.Contains("GuidCompanyLogin"))
                {



                    cps = new List<CustomProperty>();


                    // The Guid key is required, hidden and tagged as the key system property,
                    // which GetContextModel uses to keep it out of SetHide in create mode and out
                    // of the unhide pass in edit mode.
                    properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = cps, MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidCompanyLogin", PropertyName = "GuidCompanyLogin", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("Microsoft"))
                {



                    cps = new List<CustomProperty>();


                    // The six provider flags from here to Order 106 share one shape: nullable
                    // Boolean, no length limit, and sorting by their own name.
                    properties.Add(new PropertyDefinition() { Order = 101, CustomProperties = cps, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Microsoft", PropertyName = "Microsoft", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("Google"))
                {



                    cps = new List<CustomProperty>();


                    properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = cps, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Google", PropertyName = "Google", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("LinkedIn"))
                {



                    cps = new List<CustomProperty>();


                    properties.Add(new PropertyDefinition() { Order = 103, CustomProperties = cps, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "LinkedIn", PropertyName = "LinkedIn", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("Facebook"))
                {



                    cps = new List<CustomProperty>();


                    properties.Add(new PropertyDefinition() { Order = 104, CustomProperties = cps, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Facebook", PropertyName = "Facebook", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("Yahoo"))
                {



                    cps = new List<CustomProperty>();


                    properties.Add(new PropertyDefinition() { Order = 105, CustomProperties = cps, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Yahoo", PropertyName = "Yahoo", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("Twitter"))
                {



                    cps = new List<CustomProperty>();


                    properties.Add(new PropertyDefinition() { Order = 106, CustomProperties = cps, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Twitter", PropertyName = "Twitter", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("MicrosoftClientId"))
                {



                    cps = new List<CustomProperty>();


                    // MicrosoftClientId is the only definition marked as the default property;
                    // GetAll sorts by it and Index mode unhides it.
                    properties.Add(new PropertyDefinition() { Order = 107, CustomProperties = cps, MaxLength = 255, Nullable = true, IsDefaultProperty = true, SortBy = "MicrosoftClientId", PropertyName = "MicrosoftClientId", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("MicrosoftClientSecret"))
                {



                    cps = new List<CustomProperty>();


                    // A nullable string capped at 255 characters like MicrosoftClientId, but not
                    // the default property.
                    properties.Add(new PropertyDefinition() { Order = 108, CustomProperties = cps, MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "MicrosoftClientSecret", PropertyName = "MicrosoftClientSecret", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });

                }
                if (all || specificProperties.Contains("secCompany"))
                {



                    cps = new List<CustomProperty>();

                    // These custom properties name the foreign-key set, the path used to filter by
                    // the company's GuidCompany, and the business-object set of the target.
                    cps.Add(new CustomProperty { Name = "Fk", Value = "secCompanyLogins" });
                    cps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    cps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanies" });


                    // Navigation to the owning company: lookups call GetAll on secCompanies, store
                    // GuidCompany and display Name, and sorting goes by secCompany.Name rather
                    // than by the object itself. It is required and, at Order 109, comes last.
                    properties.Add(new PropertyDefinition() { Order = 109, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompany", BusinessObjectSet = "secCompanies", PropertyNavigationKey = "GuidCompany", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Detail, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidCompany", CustomProperties = cps, MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secCompany.Name", PropertyName = "secCompany", TypeName = "SOLLAVOCoreSecurityModel.secCompany", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secCompanies" });
                }





                // Stores the list before returning it, so every later call skips the building
                // above.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }
        #endregion


        #region Forms
        private ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> e = null;

        /// <summary>
        /// Lets the OnVirtualLayoutSettings hook adjust the model through a wrapper event argument,
        /// then, when the request's ApiWrapper sets AllFields, unhides every property. The ref
        /// parameter then receives the model held by the event argument, so a hook that replaces
        /// eCustom.UIModel changes the caller's model too.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> uiModel)
        {
            MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>> eCustom = new MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>>() { UIModel = uiModel };

            OnVirtualLayoutSettings(this, eCustom);
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null)
            {
                if (this.ContextRequest.ApiWrapper.AllFields)
                {
                    eCustom.UIModel.Properties.ForEach(p => p.IsHidden = false);
                }

            }
            if (eCustom != null)
                uiModel = eCustom.UIModel;
        }

        /// <summary>
        /// Decodes the URL-encoded filter and appends any "q" query value straight onto it with no
        /// separator, so filter "a" and q "b" give "ab". A null context is replaced by a new one
        /// carrying only the current context; the matching entities are then bound into models and
        /// placed in an Index-mode UI model, which Showing may still adjust.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!(string.IsNullOrEmpty(Request.Query["q"].ToString())))
                    filter += Request.Query["q"].ToString();
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // Paging, ordering and extra parameters go to the business layer untouched, together
            // with the use mode from GetUseMode.
            List<Entities.secCompanyLogin> entities = BR.secCompanyLoginsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel model = null;
            List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> viewModels = new List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>();
            foreach (var i in entities)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel();
                model.Bind(i);
                viewModels.Add(model);
            }
            // Index mode is requested so that GetContextModel applies its Index visibility rules
            // to the list columns.
            UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> uiModel = GetContextModel(UIModelContextTypes.Index, null);
            uiModel.Items = viewModels;
            Showing(ref uiModel);

            return uiModel;
        }

        /// <summary>
        /// Returns only the items of GetByForShow, so list reads go through the same filter
        /// decoding, Index model building and Showing hook.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> r = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return r.Items;
        }

        /// <summary>
        /// Looks up without includes; the four-argument overload fills in a context when this one
        /// is null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Leaves the context null, so the four-argument overload fetches it through
        /// GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Turns id into a Guid and loads one entity through the business layer's GetByKey,
        /// returning null when none is found, otherwise a bound model marked as not new. With dec
        /// true, id is parsed directly, so its "-" characters stay as Guid separators; with dec
        /// false, every "-" is first replaced by "/" and the result goes to Utils.GetPropertyKey,
        /// whose output must parse as a Guid.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {

            SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel model = null;
            ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> e = null;
            string key = id.Replace("-", "/");

            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel viewModel = null;
            if (e != null)
            {
                cancel = e.Cancel;
                viewModel = e.Item;
            }
            if (!(cancel) && viewModel == null)
            {
                Guid gID = Guid.Empty;
                if (dec)
                {
                    gID = new Guid(id);
                }
                else
                {
                    gID = new Guid(Utils.GetPropertyKey(key, null));
                }
                model = new SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                Entities.secCompanyLogin entity = BR.secCompanyLoginsBR.Instance.GetByKey(gID, GetUseMode(), contextRequest, includes);
                if (entity != null)
                    model.Bind(entity);
                else
                    return null;
            }
            else
                model = viewModel;


            model.IsNew = false;

            return model;
        }

        /// <summary>
        /// Overload used by GetByForShow; it passes decript false and no id, so GetProperties
        /// receives the same defaults as its shorthand overload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Fills a fresh UIModel with the fixed module, entity, controller and key names for this
        /// entity, loads its property definitions, then sets IsHidden by form mode before
        /// base.SetDefaultProperties runs on the result. Because the definitions come from the
        /// _properties cache, visibility changes made here stay on the same objects for later calls
        /// on this controller instance.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel model, bool decript, Guid? id)
        {
            UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel> uiModel = new UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyLogins.secCompanyLoginModel>(true, "secCompanyLogins");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secCompanyLogin";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secCompanyLogin";
            uiModel.EntitySetName = "secCompanyLogins";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secCompanyLogins";
            uiModel.PropertyKeyName = "GuidCompanyLogin";
            uiModel.Properties = GetProperties(uiModel, decript, id);
            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.Create:

                    // In create mode every property not named "Id" and not flagged as a foreign
                    // key is shown, then each system property other than the key is hidden through
                    // SetHide, so the key itself is left to the first pass.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Edit:
                    // Edit mode shows the same set but also excludes the key, so GuidCompanyLogin
                    // keeps the IsHidden true from its definition unless an earlier call on the
                    // cached list already cleared it.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    if (model != null)
                    {
                    }
                    break;
                // Show and ExportFile leave visibility as the definitions and any earlier calls
                // set it.
                case SOLLAVO.Core.Api.UIModelContextTypes.Show:

                    break;

                case SOLLAVO.Core.Api.UIModelContextTypes.ExportFile:
                    break;

                case SOLLAVO.Core.Api.UIModelContextTypes.Index:
                    // Index mode unhides the default MicrosoftClientId column and the key; each is
                    // looked up first, because a list built from specific properties may lack it.
                    if (uiModel.Properties.Find(p => p.PropertyName == "MicrosoftClientId") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "MicrosoftClientId").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyLogin") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyLogin").IsHidden = false;

                    }
                    break;

            }
            base.SetDefaultProperties(uiModel);
            return uiModel;
        }

        #endregion
    }
}
