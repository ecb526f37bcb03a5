/*
 * Serves country records under the SOLLAVOCoreSecurity area, converting between secGeoCountryModel
 * objects and secGeoCountry business objects and handing create, count, key lookup, list, update
 * and delete work to the shared secGeoCountriesBR.Instance. List reads go through GetByForShow,
 * which fetches business objects, binds each one into a model, wraps the models in a UIModel from
 * GetContextModel and lets Showing adjust visibility. GetContextModel builds the entity metadata
 * and takes its property definitions from GetProperties, which fills the _properties cache once
 * per controller instance and then returns it. GetContextModel changes IsHidden on those cached
 * definitions according to the context type. Most replies go through ResolveApiResponse with a
 * "success" or "error" status, while update and delete answer non-REST requests with plain "ok"
 * text or a JSON message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

using SOLLAVO.Core.Security.Api.Models.secGeoCountries;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Api;

using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Routes resolve to SOLLAVOCoreSecurity/secGeoCountries, because [area] takes the Area
    /// attribute value and [controller] takes the class name without its Controller suffix;
    /// GetContextModel writes the same pair into AreaAction and ControllerAction.
    /// </summary>
    [ApiController]
    [Route("[area]/[controller]")]
    [Area("SOLLAVOCoreSecurity")]
    public class secGeoCountriesController : ControllerBase<secGeoCountryModel>
    {
        private ControllerEventArgs<secGeoCountryModel> e = null;
        /// <summary>
        /// Cache of property definitions for this controller instance. It stays null until the
        /// first GetProperties call builds the list; every later call returns that same list, and
        /// GetContextModel changes IsHidden on its entries in place.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// The virtual UI hooks below are overridden with empty bodies, so these events do nothing
        /// for countries; the ApiExplorerSettings attribute keeps each of them out of the API
        /// explorer output.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secGeoCountryModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secGeoCountryModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secGeoCountryModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secGeoCountryModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secGeoCountryModel>> e) { }

        /// <summary>
        /// Passes back the validity result already computed in the event arguments, so this
        /// controller neither grants nor removes access on top of it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record from data.Item. ReturnType controls the payload: null sends no data,
        /// "key" sends only the Id, and any other value, for example "full", sends the whole model.
        /// Exceptions from GetBusinessObject or Create are not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secGeoCountryModel> data, ContextRequest contextRequest)
        {
            secGeoCountry businessObject = secGeoCountriesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                // The model is built from the object returned by Create rather than from the
                // posted item, so the reply reflects what the business layer handed back.
                secGeoCountryModel r = new secGeoCountryModel(businessObject);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, r.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, r);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }

        /// <summary>
        /// Converts every posted item first and then makes a single CreateBulk call with the whole
        /// list. Only a success status is returned, and exceptions from conversion or CreateBulk
        /// propagate to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secGeoCountryModel> data, ContextRequest contextRequest)
        {
            List<secGeoCountry> businessObjs = new List<secGeoCountry>();
            foreach (secGeoCountryModel model in data.Items)
            {
                businessObjs.Add(model.GetBusinessObject());
            }
            secGeoCountriesBR.Instance.CreateBulk(businessObjs, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Forwards every argument unchanged to GetByJson.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Paged JSON query. The filter, page size, page and ordering values go to GetByJsonBase
        /// without any checks here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the request itself, its company or its user is missing, the whole request is
            // replaced by GetContextRequest(). That drops any CustomQuery or other settings the
            // caller put on it. A request that has all three is used as given.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();
            // Non-REST callers let exceptions propagate to the base handling. REST callers instead
            // get a JSON error with a generic message.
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
                    // The exception details are discarded. The reply carries result "error" and
                    // error_key "exception", and it is built with Json directly rather than with
                    // ResolveApiResponse.
                    return Json(new
                    {
                        result = "error",
                        error_key = "exception",
                        error = "An unexpected error occurred."
                    });
                }
            }
        }

        /// <summary>
        /// Counts the records that match the raw filter string through the business layer and
        /// returns the number as the success payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int result = secGeoCountriesBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, result);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // With dec set to true, the id must already be a plain Guid string, and a malformed
            // one makes new Guid throw inside GetByKey. When no record matches, GetByKey returns
            // null, and that null becomes the success payload.
            secGeoCountryModel model = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secGeoCountryModel> models, ContextRequest contextRequest)
        {
            // Each model is turned into a business object before the try block, so an exception
            // from GetBusinessObject escapes this method instead of being reported as the generic
            // error.
            List<secGeoCountry> list = new List<secGeoCountry>();
            foreach (var itemModel in models)
            {
                list.Add(itemModel.GetBusinessObject());
            }

            try
            {
                // The whole list goes to the business layer in one call. REST callers get an error
                // envelope with a generic message, and other callers get that message as JSON.
                secGeoCountriesBR.Instance.Delete(list, contextRequest);
                // The success reply also depends on the request kind: REST callers get the
                // standard success envelope, and other callers get the plain text "ok".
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
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }
                else
                {
                    return Json("An unexpected error occurred.");
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secGeoCountryModel> models, ContextRequest contextRequest)
        {
            // Models are converted outside the try block, as in delete, so conversion failures are
            // not turned into the generic error reply.
            List<secGeoCountry> list = new List<secGeoCountry>();
            foreach (var itemModel in models)
            {
                list.Add(itemModel.GetBusinessObject());
            }

            try
            {
                // A non-empty SpecificProperties list on the custom query selects UpdateAgile for
                // every item; otherwise Update is used. The choice is made once for the whole
                // batch. If contextRequest or its CustomQuery is null, the resulting exception is
                // caught below and reported as the generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are sent one call at a time, and the loop stops at the first
                    // exception. Items earlier in the list have therefore already been passed to
                    // the business layer when the error reply goes out.
                    foreach (var item in list)
                    {
                        secGeoCountriesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in list)
                    {
                        secGeoCountriesBR.Instance.Update(item, contextRequest);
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
                // Failure replies match delete: REST callers get an "error"/"exception" envelope,
                // other callers get a JSON string, and the exception itself is never included.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }
                else
                {
                    return Json("An unexpected error occurred.");
                }
            }
        }

        private void Validations(secGeoCountryModel model)
        {
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context) { return context; }




        /// <summary>
        /// Loads countries through the business layer with an empty filter string, ordered by
        /// ISO_CODE ascending. The ContextRequest here is built fresh and carries only the custom
        /// query. It has none of the company, user or current context that the other readers obtain
        /// from GetContextRequest or Context.CurrentContext.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secGeoCountryModel> GetAll()
        {
            CustomQuery cq = new CustomQuery();
            cq.OrderBy = "ISO_CODE";
            cq.SortDirection = SortDirection.Asc;

            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = cq;

            List<secGeoCountry> businessObjs = secGeoCountriesBR.Instance.GetBy("", contextRequest);
            List<secGeoCountryModel> models = new List<secGeoCountryModel>();
            secGeoCountryModel model = null;
            // Each business object gets its own new model, so the returned list keeps the order
            // the business layer produced.
            foreach (var businessObject in businessObjs)
            {
                model = new secGeoCountryModel();
                model.Bind(businessObject);
                models.Add(model);
            }
            return models;
        }



        /// <summary>
        /// Shortcut for callers that have no key: it passes decripted as false and id as null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds one PropertyDefinition per country field or navigation set. Without specific
        /// names every definition is produced; otherwise only those whose PropertyName appears in
        /// specificProperties, matched case-sensitively by Contains. For example, { "Name",
        /// "Capital" } yields two definitions with Order 101 and 107. The arguments matter only on
        /// the first call, because the result is then cached.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool allProps = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProps = false;
            }

            List<CustomProperty> cpList = new List<CustomProperty>();

            // Once the cache is filled, this check sends every later call to the else branch, even
            // when specificProperties differs. If the first call asked only for "Name", a later
            // call asking for all properties still gets the one-item list.
            if (_properties == null)
            {
                // This local has the same name as the field and hides it inside this block; the
                // field is set from it only by the assignment to this._properties at the end.
                List<PropertyDefinition> _properties = new List<PropertyDefinition>();
                string idField = GetRouteDataOrQueryParam("id");
                if (idField != null)
                {
                    if (!decripted)
                    {
                        idField = Utils.GetPropertyKey(idField.Replace("-", "/"), "GuidCountry");
                    }
                    else
                    {
                        if (id.HasValue) idField = id.Value.ToString();
                    }
                }
                bool forWizard = false;
                if (uiModel.ContextType == UIModelContextTypes.ApiEditing || uiModel.ContextType == UIModelContextTypes.ApiCreate || uiModel.ContextType == UIModelContextTypes.ApiConsult)
                    forWizard = true;
                if (allProps || specificProperties.Contains("ISO_CODE"))
                {
                    // cpList is replaced before every definition so that no two definitions share
                    // a CustomProperties list; the scalar fields all receive an empty list.
                    cpList = new List<CustomProperty>();
                    // ISO_CODE is the only definition marked IsDefaultProperty. MaxLength values
                    // here are carried as metadata and are not enforced by this controller.
                    _properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = cpList, PropertyName = "ISO_CODE", MaxLength = 2, Nullable = true, 
                    IsDefaultProperty = true, SortBy = "ISO_CODE", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("Name"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 101, CustomProperties = cpList, PropertyName = "Name", MaxLength = 300, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("OtherNames"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = cpList, PropertyName = "OtherNames", MaxLength = 500, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "OtherNames", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("GuidCountry"))
                {
                    cpList = new List<CustomProperty>();
                    // GuidCountry is the key property: it is required, hidden when defined and
                    // tagged SystemProperties.Key, and its name matches PropertyKeyName in
                    // GetContextModel. The Key tag excludes it from the unhiding done in
                    // ApiEditing, while ApiQuery unhides it explicitly.
                    _properties.Add(new PropertyDefinition() { Order = 103, CustomProperties = cpList, PropertyName = "GuidCountry", MaxLength = 0, IsRequired = true, 
                    IsHidden = true, SystemProperty = SystemProperties.Key, 
                    IsDefaultProperty = false, SortBy = "GuidCountry", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("ISO_CODE3"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 104, CustomProperties = cpList, PropertyName = "ISO_CODE3", MaxLength = 3, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "ISO_CODE3", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("ISO_NUMERIC"))
                {
                    cpList = new List<CustomProperty>();
                    // Entries with MaxLength 0, such as this Int32 field, are the non-string types
                    // and navigation sets; every String entry carries a positive length.
                    _properties.Add(new PropertyDefinition() { Order = 105, CustomProperties = cpList, PropertyName = "ISO_NUMERIC", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "ISO_NUMERIC", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("fips"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 106, CustomProperties = cpList, PropertyName = "fips", MaxLength = 2, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "fips", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("Capital"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 107, CustomProperties = cpList, PropertyName = "Capital", MaxLength = 100, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "Capital", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("Area"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 108, CustomProperties = cpList, PropertyName = "Area", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "Area", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("Continent"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 109, CustomProperties = cpList, PropertyName = "Continent", MaxLength = 2, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "Continent", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("GeonameId"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 110, CustomProperties = cpList, PropertyName = "GeonameId", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "GeonameId", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("CurrencyCode"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 111, CustomProperties = cpList, PropertyName = "CurrencyCode", MaxLength = 3, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "CurrencyCode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("CurrencyName"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 112, CustomProperties = cpList, PropertyName = "CurrencyName", MaxLength = 100, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "CurrencyName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("PhoneCode"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 113, CustomProperties = cpList, PropertyName = "PhoneCode", MaxLength = 10, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "PhoneCode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("Languages"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 114, CustomProperties = cpList, PropertyName = "Languages", MaxLength = 500, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "Languages", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("SyncDate"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 115, CustomProperties = cpList, PropertyName = "SyncDate", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "SyncDate", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // Bytes, CreatedDate and UpdatedDate carry a SystemProperty other than Key. In
                // ApiCreate, GetContextModel passes each of them to SetHide, while ApiEditing
                // unhides them.
                if (allProps || specificProperties.Contains("Bytes"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 116, CustomProperties = cpList, PropertyName = "Bytes", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.ObjectSize, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("CreatedDate"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 117, CustomProperties = cpList, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // UpdatedDate has Order 141 although it is added before ZipCode with 119, so list
                // position and Order differ. IsUpdatedDate flags it, and GetContextModel sorts by
                // this property descending.
                if (allProps || specificProperties.Contains("UpdatedDate"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 141, CustomProperties = cpList, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                if (allProps || specificProperties.Contains("ZipCode"))
                {
                    cpList = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 119, CustomProperties = cpList, PropertyName = "ZipCode", MaxLength = 10, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "ZipCode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // Navigation entries describe one-to-many sets of secProfile records. The custom
                // properties give the foreign key name, the path used for filtering and the
                // business object set name, and SortBy points at a field of the related record.
                if (allProps || specificProperties.Contains("secProfiles"))
                {
                    cpList = new List<CustomProperty>();
                    cpList.Add(new CustomProperty { Name = "Fk", Value = "secGeoCountry" });
                    cpList.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secProfiles.GuidUser" });
                    cpList.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secProfiles" });
                    _properties.Add(new PropertyDefinition() { Order = 120, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secProfile", BusinessObjectSet = "secProfiles", CustomProperties = cpList, PropertyName = "secProfiles", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "secProfiles.FirstName", TypeName = "SOLLAVOCoreSecurityModel.secProfile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secProfiles"
                    });
                }
                // secProfiles1 uses the same secProfiles set and PathName as the entry above but
                // has a different Fk value, filter path and SortBy, so the two stay separate
                // properties.
                if (allProps || specificProperties.Contains("secProfiles1"))
                {
                    cpList = new List<CustomProperty>();
                    cpList.Add(new CustomProperty { Name = "Fk", Value = "secGeoCountry1" });
                    cpList.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secProfiles1.GuidUser" });
                    cpList.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secProfiles" });
                    _properties.Add(new PropertyDefinition() { Order = 121, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secProfile", BusinessObjectSet = "secProfiles", CustomProperties = cpList, PropertyName = "secProfiles1", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "secProfiles1.FirstName", TypeName = "SOLLAVOCoreSecurityModel.secProfile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secProfiles"
                    });
                }
                // secGeoStates follows the same pattern against the secGeoState set; it is
                // filtered on GuidState and sorted by the state's Name.
                if (allProps || specificProperties.Contains("secGeoStates"))
                {
                    cpList = new List<CustomProperty>();
                    cpList.Add(new CustomProperty { Name = "Fk", Value = "secGeoCountry" });
                    cpList.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secGeoStates.GuidState" });
                    cpList.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secGeoStates" });
                    _properties.Add(new PropertyDefinition() { Order = 122, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secGeoState", BusinessObjectSet = "secGeoStates", CustomProperties = cpList, PropertyName = "secGeoStates", MaxLength = 0, Nullable = true, 
                    IsDefaultProperty = false, SortBy = "secGeoStates.Name", TypeName = "SOLLAVOCoreSecurityModel.secGeoState", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secGeoStates"
                    });
                }
                // Copying the local list into the field is what fills the cache; without this
                // assignment, every call would rebuild the list.
                this._properties = _properties;
                return this._properties;
            }
            else
            {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secGeoCountryModel> uiModel)
        {
            // Wraps the model in MyEventArgs so that OnVirtualLayoutSettings can adjust it. The
            // possibly replaced UIModel is then written back to the caller's variable through ref.
            MyEventArgs<UIModel<secGeoCountryModel>> e2 = new MyEventArgs<UIModel<secGeoCountryModel>> { UIModel = uiModel };

            OnVirtualLayoutSettings(this, e2);

            // When the request's ApiWrapper asks for AllFields, every property is unhidden after
            // the layout hook runs. This overrides whatever visibility GetContextModel or the hook
            // chose.
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
            {
                e2.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (e2 != null)
            {
                uiModel = e2.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secGeoCountryModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // Only a null contextRequest is replaced here, by a new one that holds
            // Context.CurrentContext. Unlike in GetByJson, a request that lacks a company or user
            // is kept as it is.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // Paging, ordering, the use mode and extraParams go to the business layer untouched;
            // this method neither clamps the page size nor checks the order direction.
            List<secGeoCountry> businessObjs = secGeoCountriesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secGeoCountryModel uiFurthermodel = null;
            List<secGeoCountryModel> uiModels = new List<secGeoCountryModel>();
            foreach (var businessObject in businessObjs)
            {
                uiFurthermodel = new secGeoCountryModel();
                uiFurthermodel.Bind(businessObject);
                uiModels.Add(uiFurthermodel);
            }

            // The ApiQuery context type makes GetContextModel unhide ISO_CODE, UpdatedDate and
            // GuidCountry. Showing runs after the items are attached, so the layout hook sees the
            // complete result.
            UIModel<secGeoCountryModel> result = GetContextModel(UIModelContextTypes.ApiQuery, null);
            result.Items = uiModels;

            Showing(ref result);

            return result;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secGeoCountryModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the whole GetByForShow path, including the layout hook, and returns only the
            // bound items.
            UIModel<secGeoCountryModel> r = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return r.Items;
        }

        /// <summary>
        /// Overload that passes null includes to the main GetByKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoCountryModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Overload without a request; the main GetByKey replaces the null contextRequest with
        /// GetContextRequest().
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoCountryModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Resolves a key string to a bound model, or returns null when the business layer finds no
        /// record. With dec set, the id is parsed directly as a Guid; otherwise dashes become
        /// slashes and the result of Utils.GetPropertyKey is parsed. A string that is not a Guid
        /// makes the Guid constructor throw FormatException, which is not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoCountryModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secGeoCountryModel uiModel = null;
            ControllerEventArgs<secGeoCountryModel> e = null;
            string key = id.Replace("-", "/");
            bool cancel = false;
            secGeoCountryModel model = null;
            if (e != null)
            {
                cancel = e.Cancel;
                model = e.Item;
            }
            if (!cancel && model == null)
            {
                Guid keyFound = Guid.Empty;
                if (dec)
                {
                    keyFound = new Guid(id);
                }
                else
                {
                    keyFound = new Guid(Utils.GetPropertyKey(key, null) );
                }
                uiModel = new secGeoCountryModel();
                if(contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                secGeoCountry businessObject = secGeoCountriesBR.Instance.GetByKey(keyFound, GetUseMode(), contextRequest, includes);
                if (businessObject != null)
                    uiModel.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                uiModel = model;
            }
            // Every model that reaches this point has IsNew set to false; the not-found path has
            // already returned null.
            uiModel.IsNew = false;
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secGeoCountryModel> GetContextModel(UIModelContextTypes formMode, secGeoCountryModel model)
        {

            // Forwards with decript set to false and no id.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secGeoCountryModel> GetContextModel(UIModelContextTypes formMode, secGeoCountryModel model, bool decript, Guid? id)
        {            

            // Builds the UIModel metadata for one context type: fixed entity, module and route
            // names, the use mode and override app, the cached property list, and a default sort
            // of UpdatedDate descending. It then adjusts IsHidden according to the context type.
            UIModel<secGeoCountryModel> result = new UIModel<secGeoCountryModel>(true, "secGeoCountries");

            result.UseMode = GetUseMode();
            result.Controller = this;
            result.OverrideApp = GetOverrideApp();

           

            result.ContextType = formMode;

            result.Id = "secGeoCountry";
            result.ModuleKey = "SOLLAVOCoreSecurity";
            result.ModuleNamespace = "SOLLAVO.Core.Security";
            result.EntityKey = "secGeoCountry";
            result.EntitySetName = "secGeoCountries";
            result.AreaAction = "SOLLAVOCoreSecurity";
            result.ControllerAction = "secGeoCountries";
            result.PropertyKeyName = "GuidCountry";
            // No specific names are passed, so the first call builds the full property list and
            // later calls reuse the cached list. The IsHidden changes below are made on those
            // shared definitions and carry over to later models built by the same controller
            // instance.
            result.Properties = GetProperties(result, decript, id);
            result.SortBy = "UpdatedDate";
            result.SortDirection = UIModelSortDirection.Desc;
            switch (formMode)
            {
                // ApiCreate first unhides every property that is not named "Id" and is not a
                // foreign key. It then passes each system property other than the key to SetHide,
                // which with these definitions means Bytes, CreatedDate and UpdatedDate.
                case UIModelContextTypes.ApiCreate:
                    result.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    result.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => result.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.ApiEditing:
                    // ApiEditing unhides every property except the key, foreign keys and one named
                    // "Id". GuidCountry therefore keeps its current IsHidden value, while the size
                    // and date fields become visible.
                    result.Properties.Where(p => p.SystemProperty != SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    if (model != null)
                    {
                    }

                    break;
                case UIModelContextTypes.Filterable:
                    break;
                case UIModelContextTypes.ApiConsult:
                    break;
                // ApiQuery unhides only ISO_CODE, UpdatedDate and GuidCountry. Each is looked up
                // by name, so one missing from the list is skipped, and all other properties keep
                // their current flags. Filterable, ApiConsult and ApiNoneX change nothing.
                case UIModelContextTypes.ApiQuery:
                    if (result.Properties.Find(p => p.PropertyName == "ISO_CODE") != null)
                    {
                        result.Properties.Find(p => p.PropertyName == "ISO_CODE").IsHidden = false;
                    }
                    if (result.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        result.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (result.Properties.Find(p => p.PropertyName == "GuidCountry") != null)
                    {
                        result.Properties.Find(p => p.PropertyName == "GuidCountry").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.ApiNoneX:
                    break;
            }
            // SetDefaultProperties runs last, after all the visibility changes for the context
            // type.
            SetDefaultProperties(result);
            return result;
        }
    }
}
