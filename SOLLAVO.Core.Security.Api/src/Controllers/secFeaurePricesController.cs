/*
 * Converts feature price API models to and from business objects and relays create, bulk create,
 * update, delete, count and query requests to the secFeaurePricesBR singleton. Results go back
 * through ResolveApiResponse for REST requests and through Json or Content for the rest. Read
 * paths run through GetByForShow, which fetches rows, binds each one into a model, and wraps the
 * list in a Filter-mode UIModel. That UIModel's field list comes from GetProperties, which builds
 * its definitions once per controller instance and keeps them in _properties; GetContextModel then
 * sets field visibility for each form mode. Key lookups either parse the id directly as a GUID or
 * swap its hyphens for slashes and pass it through Utils.GetPropertyKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.SqlTypes;

using SOLLAVO.Core;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;

using Microsoft.AspNetCore.Mvc;

using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models;
using Ms = SOLLAVO.Core.Security.Api.Models.secFeaurePrices;

namespace SOLLAVO.Core.Security.Api.Controllers
{
        /// <summary>
        /// Serves price tiers at the route SOLLAVOCoreSecurity/secFeaurePrices. Each tier has Min
        /// and Max quantity bounds, prices in several currencies, and labels in PriceBy, PriceBy_ES
        /// and PriceBy_EN. It also supplies the field metadata used to build generated screens.
        /// </summary>
        [Area("SOLLAVOCoreSecurity")]
        [Route("[area]/[controller]")]
    [ApiController]
    public class secFeaurePricesController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel>
    {
        ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel> e = null;

        /// <summary>
        /// Cache for the field definitions built by GetProperties. It starts null; the first call
        /// fills it, and every later call on the same controller instance returns this same list.
        /// The arguments of that first call therefore decide which fields exist for the rest of the
        /// instance's life.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region partial methods

            [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(Object sender, MyEventArgs<UIModel<Ms.secFeaurePriceModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(Object sender, MyEventArgs<UIModel<Ms.secFeaurePriceModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(Object sender, MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(Object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(Object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel>> e)
        {

        }



        [ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Hands back the ValidResult already in the event args and adds no rule of its own.
            return e.ValidResult;
        }

        #endregion

        #region CRUD Methods

            [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The posted model becomes a business object before the call. The response is built
            // from the object the BR returns, not from the posted one, so values the BR fills in
            // reach the caller.
            var item = SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // ReturnType picks the payload. Null gives success with no data, "key" gives only the
            // Id, and any other value gives the whole model. Example: "full" returns the bound
            // model; "Key" also returns the whole model, because the comparison is case-sensitive.
            if (data.ReturnType != null)
            {
                SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel model = new SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel(item);

                if (data.ReturnType == "key")
                {
                    return this.ResolveApiResponse(ApiStatus.success, null,null, model.Id);
                }
                else
                {
                    return this.ResolveApiResponse(ApiStatus.success, null,null, model);
                }
            }
            else
            {
                // Success with null data; the created row is not echoed.
                return this.ResolveApiResponse(ApiStatus.success, null,null, null);
            }

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Every posted model is converted first, then the whole list goes to the BR in one
            // CreateBulk call. Nothing the BR returns is echoed, so the response always carries
            // null data. A null Items list makes the foreach throw before anything is sent.
            List<SOLLAVO.Core.Security.BusinessObjects.secFeaurePrice> items = new List<BusinessObjects.secFeaurePrice>();

            foreach (var i in data.Items)
            {
                items.Add(i.GetBusinessObject());
            }

            SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.CreateBulk(items, contextRequest);

            return this.ResolveApiResponse(ApiStatus.success, null,null, null);

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // Routes the framework's JSON query entry point to GetByJson below.
            return this.GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // A context that lacks Company or User is thrown away and rebuilt from the current
            // request, so callers may pass null or a partial context.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = this.GetContextRequest();

            // For REST callers an exception becomes a JSON object with status "error" and a
            // generic error message. For other callers the exception propagates.
            if (this.IsRESTRequest)
            {
                try
                {
                    return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return this.Json(new { status = "error", type = "exception", value = "An error occurred while processing the request." });
                }
            }
            else
            {
                return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The raw filter and context go to the BR as given. There is no try block here, so an
            // exception from GetCount propagates instead of being turned into an error response.
            var count = SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.GetCount(filter, contextRequest);
            return this.ResolveApiResponse(ApiStatus.success, null,null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // dec is true here, so id must be a GUID string that GetByKey can parse directly. A
            // missing row makes GetByKey return null, and this still answers with success status
            // and null data. A malformed id throws from the Guid constructor and is not caught
            // here.
            var model = this.GetByKey(id, contextRequest, true);

            return this.ResolveApiResponse(ApiStatus.success, null,null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Conversion runs before the try, so an error while building business objects
            // propagates. Only the BR Delete call and building the response are guarded.
            List<BusinessObjects.secFeaurePrice> items = new List<BusinessObjects.secFeaurePrice>();

            foreach (var i in models)
            {
                items.Add(i.GetBusinessObject());
            }

            try
            {
                // The whole list goes to the BR in one call. Errors are reported as a response
                // instead of being thrown: the REST shape for REST requests, or a generic error message
                // as JSON otherwise.
                SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.Delete(items, contextRequest);

                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse(ApiStatus.success, null,null, null);
                }
                // Non-REST callers get the plain text "ok" on success.
                return this.Content("ok");
            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    // REST failures get ApiStatus.error with the exception code and a fixed
                    // message; no exception details are included.
                    return this.ResolveApiResponse(ApiStatus.error, ApiErrorCodes.exception, "An error occurred while processing the request.", null);
                }
                // Non-REST failures get the message as a bare JSON string, not as a status object.
                return this.Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Same conversion as in delete, also run before the try, so its failures propagate.
            List<SOLLAVO.Core.Security.BusinessObjects.secFeaurePrice> items = new List<BusinessObjects.secFeaurePrice>();

            foreach (var i in models)
            {
                items.Add(i.GetBusinessObject());
            }

            try
            {
                // When the request names specific properties, every item goes through UpdateAgile;
                // otherwise every item goes through Update. Example: SpecificProperties holding
                // only "Price" sends each item via UpdateAgile. Items are sent one by one in list
                // order. An exception stops the loop, so items after it are never sent, and the
                // error is answered as a response. A null contextRequest or CustomQuery also
                // throws here inside the try and is reported the same way.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in items)
                    {
                        SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in items)
                    {
                        SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.Update(item, contextRequest);
                    }
                }



                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse(ApiStatus.success, null,null, null);
                }
                return this.Content("ok");
            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse(ApiStatus.error, ApiErrorCodes.exception, "An error occurred while processing the request.", null);
                }
                return this.Json("An error occurred while processing the request.");
            }
        }

        private void Validations(SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel model)
        {

        }

        #endregion

        #region other methods

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged.
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<Ms.secFeaurePriceModel> GetAll()
        {

            // Uses an empty filter and a fresh ContextRequest instead of a caller's context. Rows
            // are sorted by PriceBy_ES ascending with no page size, so every row the BR returns
            // for that context is listed.
            var items = SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery() { OrderBy = "PriceBy_ES", SortDirection = SortDirection.Ascending } });

            List<Ms.secFeaurePriceModel> list = new List<Ms.secFeaurePriceModel>();
            Ms.secFeaurePriceModel m = null;

            foreach (var value in items)
            {
                // Each row gets a new model, so the list holds separate model objects.
                m = new Ms.secFeaurePriceModel();
                m.Bind(value);
                list.Add(m);
            }

            return list;
        }

        #endregion

        #region UIModel Methods

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Shortcut that passes decripted false and no id to the full overload.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {

            bool setAll = true;
            // setAll is true when specificProperties is null or empty, and then every block below
            // adds its definition. Otherwise a block runs only if its exact name is listed, and
            // Contains on the string array is case-sensitive. Example: {"Min","Price"} on the
            // first call yields two definitions, with Order 102 and 104.
            if (specificProperties != null && specificProperties.Length > 0) setAll = false;

            List<CustomProperty> customProperties = new List<CustomProperty>();

            // Only the first call builds the list. Later calls go straight to the else branch and
            // ignore every argument.
            if (this._properties == null)
            {
                List<PropertyDefinition> ps = new List<PropertyDefinition>();

                //Start setting of properties for UIMOdel
                String routeId = this.GetRouteDataOrQueryParam("id");
                if (routeId != null)
                {
                    if (decripted == false)
                    {
                        routeId = Utils.GetPropertyKey(routeId.Replace("-", "/"), "GuidFeaturePrice");
                    }
                    else
                    {
                        if (id != null) routeId = id.Value.ToString();
                    }
                }

                bool allowNullables = true;
                bool useHelp = false;
                if ((uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Create) || (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Update) || (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Show))
                    useHelp = true;

                #region GuidFeatureConcept
                if (setAll || specificProperties.Contains("GuidFeatureConcept"))
                {
                    // Each block creates a fresh customProperties list so that no two definitions
                    // share one. The list stays empty for every field except the navigation
                    // property at the end.
                    customProperties = new List<CustomProperty>();

                    // GuidFeatureConcept is flagged IsForeignKey, so GetContextModel leaves its
                    // visibility untouched in Create and Update modes. The MaxLength expression
                    // evaluates to 0 here and for every non-string field.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidFeatureConcept",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidFeatureConcept",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region GuidFeaturePrice
                if (setAll || specificProperties.Contains("GuidFeaturePrice"))
                {
                    customProperties = new List<CustomProperty>();

                    // Primary key, required and hidden by default. Create mode unhides it because
                    // it is neither a foreign key nor named "Id"; Update leaves it hidden; Filter
                    // unhides it.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "GuidFeaturePrice",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.PrimaryKey,
                        IsDefaultProperty = false,
                        SortBy = "GuidFeaturePrice",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Min
                if (setAll || specificProperties.Contains("Min"))
                {
                    customProperties = new List<CustomProperty>();

                    // Min and Max are nullable Int32 bounds with Order 102 and 103, so they sort
                    // right after the two keys.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "Min",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Min",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Max
                if (setAll || specificProperties.Contains("Max"))
                {
                    customProperties = new List<CustomProperty>();

                    ps.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "Max",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Max",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Price
                if (setAll || specificProperties.Contains("Price"))
                {
                    customProperties = new List<CustomProperty>();

                    // The three price fields are nullable Decimals with Order 104 to 106.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "Price",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Price",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Price_USD
                if (setAll || specificProperties.Contains("Price_USD"))
                {
                    customProperties = new List<CustomProperty>();

                    ps.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "Price_USD",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Price_USD",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Price_MXN
                if (setAll || specificProperties.Contains("Price_MXN"))
                {
                    customProperties = new List<CustomProperty>();

                    ps.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        CustomProperties = customProperties,
                        PropertyName = "Price_MXN",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Price_MXN",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region PriceBy_ES
                if (setAll || specificProperties.Contains("PriceBy_ES"))
                {
                    customProperties = new List<CustomProperty>();

                    // PriceBy_ES is the only definition with IsDefaultProperty true. It has a 255
                    // limit, GetAll sorts by it, and Filter mode makes it visible.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "PriceBy_ES",
                        MaxLength = ((255 >= 0) ? (int?)255 : null),
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "PriceBy_ES",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region PriceBy
                if (setAll || specificProperties.Contains("PriceBy"))
                {
                    customProperties = new List<CustomProperty>();

                    // PriceBy and PriceBy_EN share the 255 limit of PriceBy_ES but are not default
                    // properties.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "PriceBy",
                        MaxLength = ((255 >= 0) ? (int?)255 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PriceBy",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region PriceBy_EN
                if (setAll || specificProperties.Contains("PriceBy_EN"))
                {
                    customProperties = new List<CustomProperty>();

                    ps.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "PriceBy_EN",
                        MaxLength = ((255 >= 0) ? (int?)255 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PriceBy_EN",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Bytes
                if (setAll || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();

                    // Bytes is typed Int32 but marked as the Timestamp system property.
                    // CreatedDate and UpdatedDate carry the CreationDate and UpdateDate markers.
                    // Create mode hides all three through SetHide because they are system
                    // properties other than the primary key.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 110,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Timestamp,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region CreatedDate
                if (setAll || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    ps.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedDate",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreationDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region UpdatedDate
                if (setAll || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    // Order 126 puts UpdatedDate after every other field, including the navigation
                    // property at 113. It is also flagged IsUpdatedDate, and GetContextModel uses
                    // it as the default sort, newest first.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 126,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedDate",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdateDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region --
                // This block is keyed on "secFeatureConcept", not "GuidFeatureConcept", so a
                // request naming only the foreign key gets no selector.
                if (setAll || specificProperties.Contains("secFeatureConcept"))
                {
                    customProperties = new List<CustomProperty>();

                    // These entries tie the selector back to this entity set, give the path used
                    // when filtering by concept, and name the set the options come from.
                    customProperties.Add(new CustomProperty
                    {
                        Name = "Fk",
                        Value = "secFeaurePrices"
                    });
                    customProperties.Add(new CustomProperty
                    {
                        Name = "FiltrablePropertyPathName",
                        Value = "secFeatureConcept.GuidFeatureConcept"
                    });

                    customProperties.Add(new CustomProperty
                    {
                        Name = "BusinessObjectSetName",
                        Value = "secFeatureConcepts"
                    });
                    // Selector over secFeatureConcepts. Options come from a GetAll method with no
                    // parameters; each option shows Name and stores GuidFeatureConcept. Sorting
                    // this column uses secFeatureConcept.Name.
                    ps.Add(new PropertyDefinition()
                    {
                        Order = 113,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secFeatureConcept",
                        BusinessObjectSet = "secFeatureConcepts",
                        PropertyNavigationKey = "GuidFeatureConcept",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Selector,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidFeatureConcept",
                        CustomProperties = customProperties,
                        PropertyName = "secFeatureConcept",
                        MaxLength = ((0 >= 0) ? (int?)0 : null),
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secFeatureConcept.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secFeatureConcept",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/secFeatureConcepts"
                    });

                }

                #endregion

                // The list is stored before returning so that the next call takes the else branch.
                this._properties = ps;
                return this._properties;
            }
            else
            {
                return this._properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel> uiModel)
        {
            // Wraps the model in event args so the layout hook can inspect or replace it.
            MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel>> ev = new MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel>>()
            {
                UIModel = uiModel
            };

            this.OnVirtualLayoutSettings(this, ev);

            // When the API wrapper asks for all fields, every property is unhidden after the hook
            // runs. This overrides both the hook and the visibility chosen in GetContextModel.
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
            {
                ev.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (ev != null)
            {
                // Copies ev.UIModel back through the ref parameter, so if the hook swapped in a
                // different UIModel, the caller receives that replacement.
                uiModel = ev.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // When Request is null, only the decoded filter is used. Example: filter "a%20b"
            // decodes to "a b"; with q set to "c" the result is "a bc".
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            // Only a null context is replaced here, with a new one bound to
            // Context.CurrentContext. Unlike GetByJson, a context missing Company or User is
            // passed on as it is.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // The combined filter goes to the business layer.
            var items = SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, this.GetUseMode(), contextRequest, extraParams);

            // Each row is bound into a fresh model, and the list keeps the order the BR returned.
            Ms.secFeaurePriceModel model = null;
            List<Ms.secFeaurePriceModel> list = new List<Ms.secFeaurePriceModel>();

            foreach (var value in items)
            {
                model = new Ms.secFeaurePriceModel();
                model.Bind(value);
                list.Add(model);
            }

            // The list is always wrapped in a Filter-mode UIModel, whichever screen asked, so the
            // Filter visibility rules apply before Showing runs.
            var uiModel = this.GetContextModel(UIModelContextTypes.Filter, null);

            uiModel.Items = list;

            // Showing may replace uiModel through the ref, so the result is whatever the layout
            // hook left behind.
            this.Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Ms.secFeaurePriceModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full UIModel build, hooks included, and keeps only the items.
            var uiModel = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Ms.secFeaurePriceModel GetByKey(String id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            // Both short overloads feed the four-argument GetByKey. This one supplies a context
            // but no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Ms.secFeaurePriceModel GetByKey(String id, string includes, bool dec)
        {
            // This one supplies includes but no context, so the main overload falls back to
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Ms.secFeaurePriceModel GetByKey(String id, string includes, ContextRequest contextRequest, bool dec)
        {
            Ms.secFeaurePriceModel r = null;

            ControllerEventArgs<Ms.secFeaurePriceModel> e = null;

            // The slash form is used only when dec is false; with dec true the original id is
            // parsed as it is.
            var _id = id.Replace("-", "/");

            bool cancel = false;

            Ms.secFeaurePriceModel model = null;

            if (e != null)
            {
                cancel = e.Cancel;
                model = e.Item;
            }

            if (!cancel && model == null)
            {
                Guid kId = Guid.Empty;

                // With dec true, id must already be a GUID string; the Guid constructor throws
                // FormatException on bad input. With dec false, the slash form goes to
                // Utils.GetPropertyKey and its result is parsed.
                if (dec)
                {
                    kId = new Guid(id);
                }
                else
                {
                    kId = new Guid(Utils.GetPropertyKey(_id));
                }

                r = new Ms.secFeaurePriceModel();

                // A null context falls back to the one for the current request.
                if (contextRequest == null)
                {
                    contextRequest = this.GetContextRequest();
                }

                var item = SOLLAVO.Core.Security.BR.secFeaurePricesBR.Instance.GetByKey(kId, this.GetUseMode(), contextRequest, includes);
                // A missing row makes this method return null, not an empty model.
                if (item != null) r.Bind(item);
                else return null;
            }
            else
            {
                r = model;
            }

            // Every model returned from here has IsNew set to false.
            r.IsNew = false;

            return r;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Ms.secFeaurePriceModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel model)
        {
            // Passes decript false and id null through to the private overload.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<Ms.secFeaurePriceModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secFeaurePrices.secFeaurePriceModel model, bool decript, System.Guid? id)
        {
            #region  Overrides
            UIModel<Ms.secFeaurePriceModel> uiModel = new UIModel<Ms.secFeaurePriceModel>(true, "secFeaurePrices");

            // The same GetUseMode value is also passed to the BR by GetByForShow and GetByKey.
            uiModel.UseMode = GetUseMode();

            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();

            uiModel.ContextType = formMode;
            uiModel.Id = "secFeaurePrice";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";

            uiModel.EntityKey = "secFeaurePrice";
            uiModel.EntitySetName = "secFeaurePrices";

            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secFeaurePrices";
            uiModel.PropertyKeyName = "GuidFeaturePrice";

            // The definitions come from the GetProperties cache, so after the first call the same
            // list comes back for every form mode.
            uiModel.Properties = this.GetProperties(uiModel, decript, id);

            // The default sort is UpdatedDate descending, newest first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.Create:
                    // Create runs two passes in this order. First it unhides every field except
                    // "Id" and foreign keys, then it hides every system property other than the
                    // primary key. Traced: GuidFeaturePrice, Min, Max, the prices, the labels and
                    // the concept selector end visible; Bytes, CreatedDate and UpdatedDate end
                    // hidden; GuidFeatureConcept keeps its default. Running the passes the other
                    // way round would leave the system fields visible.
                    uiModel.Properties.Where(p => (p.PropertyName != "Id" && !p.IsForeignKey)).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Update:
                    // Update unhides every field except the primary key, foreign keys and "Id".
                    // Bytes, CreatedDate and UpdatedDate become visible, while GuidFeaturePrice
                    // stays hidden.
                    uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    if (model != null)
                    {
                    }

                    break;
                // Delete and Show change nothing, so the visibility set in the definitions stands.
                case SOLLAVO.Core.Api.UIModelContextTypes.Delete:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Show:

                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Filter:

                    // Each field is looked up before it is unhidden. The cached list may lack a
                    // field when the first GetProperties call named only some properties, and Find
                    // then returns null.
                    if (uiModel.Properties.Find(p => p.PropertyName == "PriceBy_ES") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "PriceBy_ES").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidFeaturePrice") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidFeaturePrice").IsHidden = false;
                    }

                    break;
                // Unknown falls through to default and changes nothing.
                case SOLLAVO.Core.Api.UIModelContextTypes.Unknown:

                default:
                    break;
            }

            // Runs after the mode-specific visibility changes, on the finished model.
            SetDefaultProperties(uiModel);

            #endregion
            return uiModel;
        }
        #endregion
    }
}
