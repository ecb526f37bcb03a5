/*
 * Serves user payment records through the shared API base controller, handing each create, count,
 * read, update and delete to the secUserPaymentsBR singleton after converting models with
 * GetBusinessObject. Reads go through GetByForShow, which queries the business layer, binds each
 * entity into a secUserPaymentModel, wraps the list in a UIModel from GetContextModel and lets
 * Showing adjust visibility. GetContextModel takes its column metadata from GetProperties, which
 * builds the definition list on its first call and keeps it in _properties. Every later visibility
 * change therefore acts on those same shared objects. Update and delete catch failures and reply
 * with a generic error whose shape depends on IsRESTRequest, while the create paths let exceptions
 * propagate.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secUserPayments;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route combines the area with the controller name, so actions resolve under the area and
    /// secUserPayments path. The generic argument ties every inherited action of the base
    /// controller to secUserPaymentModel.
    /// </summary>
    [ApiController]
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    public class secUserPaymentsController : ControllerBase<secUserPaymentModel>
    {
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secUserPaymentModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secUserPaymentModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secUserPaymentModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secUserPaymentModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secUserPaymentModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Passes the base authorization outcome through unchanged, so this controller adds no
            // rule of its own; whatever e.ValidResult holds, null included, is what the base
            // receives.
            return e.ValidResult;
        }

        #region "API"
        /// <summary>
        /// Creates one record from data.Item and shapes the reply by data.ReturnType. Null returns
        /// success with no data, "key" returns only the new model's Id, and any other value, for
        /// example "full", returns the whole model. There is no try/catch here, so a failure in
        /// GetBusinessObject or Create leaves this method as an exception.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secUserPaymentModel> data, ContextRequest contextRequest)
        {
            // The reply is built from the entity Create returns, not from data.Item, so it
            // reflects whatever Create stored or set.
            secUserPayment item = SOLLAVO.Core.Security.BR.secUserPaymentsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                secUserPaymentModel model = new secUserPaymentModel(item);

                // The comparison is exact and case-sensitive: "Key" or "KEY" fall through to the
                // full-model branch.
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
        /// Converts every model in data.Items and hands the whole list to CreateBulk in one call.
        /// The reply never carries the created records or their keys, and an exception from
        /// conversion or CreateBulk is not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secUserPaymentModel> data, ContextRequest contextRequest)
        {
            List<secUserPayment> items = new List<secUserPayment>();
            foreach (secUserPaymentModel model in data.Items)
            {
                items.Add(model.GetBusinessObject());
            }

            SOLLAVO.Core.Security.BR.secUserPaymentsBR.Instance.CreateBulk(items, contextRequest);
            
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir)
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Delegates straight to GetByJson so its context repair and REST error handling apply
            // to this entry point too.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context missing its company or its user is replaced entirely by GetContextRequest,
            // so a partly filled context from the caller is discarded rather than merged.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Outside REST requests an exception from GetByJsonBase is not caught in this method
            // and propagates to the caller; only REST requests get the generic error JSON below.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);//Default. Ignores all exceptions
            }
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);//Default. Ignores all exceptions
                }
                catch (Exception)
                {
                    // The exception detail is dropped for a fixed message, and the result comes
                    // from Json rather than ResolveApiResponse, so its shape is exactly the
                    // anonymous object written here.
                    return Json(new { status = "error", type = "exception", message = "An unexpected error occurred." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Counts with the raw filter string; unlike GetByForShow, this path neither
            // URL-decodes the filter nor appends the q query value.
            int count = SOLLAVO.Core.Security.BR.secUserPaymentsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true here, so id must be a Guid string in standard form; anything else makes
            // new Guid throw. When no record matches, GetByKey returns null and the reply still
            // reports success with null data.
            secUserPaymentModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secUserPaymentModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // All models are converted before the try block, so a conversion failure escapes as an
            // exception instead of the error reply; Delete then receives the full list in a single
            // call.
            List<secUserPayment> items = new List<secUserPayment>();
            foreach (secUserPaymentModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                SOLLAVO.Core.Security.BR.secUserPaymentsBR.Instance.Delete(items, contextRequest);

                // REST callers get the standard wrapper; other callers get the plain text "ok", so
                // a non-REST client has to check for that literal.
                if (IsRESTRequest) {
                    return ResolveApiResponse("success", null, null, null);
                }else {
                    return Content("ok");
                }

            }
            catch (Exception)
            {
                // The error shape differs by caller as well: REST gets ResolveApiResponse with
                // status error, others the anonymous JSON object, and neither includes the
                // exception message.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }else
                {
                    return Json(new { status = "error", type = "exception", message = "An unexpected error occurred." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secUserPaymentModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Conversion again happens outside the try, so a bad model throws from here before any
            // update is attempted.
            List<secUserPayment> items = new List<secUserPayment>();
            foreach (secUserPaymentModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                // A non-empty SpecificProperties list sends every item to UpdateAgile with the
                // same contextRequest; an empty list uses the full Update. contextRequest and its
                // CustomQuery must not be null, or the NullReferenceException raised here is
                // caught and reported as the generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one at a time in list order; if one call throws, the loop
                    // stops, later items are never attempted, and earlier items have already been
                    // passed to the business layer.
                    foreach (secUserPayment businessObject in items)
                    {
                        SOLLAVO.Core.Security.BR.secUserPaymentsBR.Instance.UpdateAgile(businessObject, contextRequest);
                    }
                }
                else
                {
                    foreach (secUserPayment businessObject in items)
                    {
                        SOLLAVO.Core.Security.BR.secUserPaymentsBR.Instance.Update(businessObject, contextRequest);
                    }
                }

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }else {
                    return Content("ok");
                }

            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }else {
                    return Json(new { status = "error", type = "exception", message = "An unexpected error occurred." });
                }
            }
        }
        #endregion

        private void Validations(secUserPaymentModel model)
        {
        }

        //Controller customizations (Example: Paging, Authentication, Authorization)
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Hands the context back as given, with no check of its own.
            return context;
        }
        /// <summary>
        /// Returns every payment record as a list of models, with no paging.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secUserPaymentModel> GetAll()
        {
            // Uses an empty filter sorted by Comments ascending. The ContextRequest is built fresh
            // with only CustomQuery set, so no company, user or current context from the request
            // reaches the business layer.
            List<secUserPayment> secUserPayments = SOLLAVO.Core.Security.BR.
                            secUserPaymentsBR.Instance.GetBy("",
                            new ContextRequest()
                            {
                                CustomQuery = new SOLLAVO.Core.My.CustomQuery()
                                {
                                    OrderBy = "Comments",
                                    SortDirection = SortDirection.Ascending
                                }
                            });

            List<secUserPaymentModel> secUserPaymentModels = new List<secUserPaymentModel>();
            secUserPaymentModel secUserPaymentModel = null;
            // The variable is reassigned to a new instance on each pass, so every list entry is a
            // separate model bound from its own entity.
            foreach (secUserPayment secUserPayment in secUserPayments)
            {
                secUserPaymentModel = new secUserPaymentModel();
                secUserPaymentModel.Bind(secUserPayment);
                secUserPaymentModels.Add(secUserPaymentModel);
            }
            return secUserPaymentModels;
        }
        /// <summary>
        /// Caches the definition list for the life of this controller instance. Once set,
        /// GetProperties returns it for any later arguments, and IsHidden changes made by
        /// GetContextModel or Showing land on these same objects.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Short form that passes decripted false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // With specificProperties null or empty, every definition is built; otherwise only
            // those whose PropertyName appears in the array, matched exactly and case-sensitively.
            // For example { "Amount", "secUser" } yields two definitions, Amount with Order 101
            // and secUser with Order 112.
            bool allProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }

            List<CustomProperty> customProperties = new List<CustomProperty>();

            // The list is built only on the first call, and that call's arguments decide the
            // contents for every later call on this instance, even one that asks for different
            // specificProperties.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                string currentId = GetRouteDataOrQueryParam("id");
                if (currentId != null)
                {
                    if (!decripted)
                    {
                        currentId = Utils.GetPropertyKey(currentId.Replace("-", "/"), "GuidUserPayment");
                    }
                    else
                    {
                        if (id.HasValue) currentId = id.Value.ToString();
                    }
                }

                bool includeProperty = true;

                bool filterLoaded = false;
                if (uiModel.ContextType == UIModelContextTypes.Insert || uiModel.ContextType == UIModelContextTypes.Update
                    || uiModel.ContextType == UIModelContextTypes.Display
                    ) filterLoaded = true;

                // includeProperty is reset from allProperties before each block. When
                // allProperties is true the || short-circuits, so a null specificProperties never
                // reaches Contains.
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidUserPayment"))
                {
                    customProperties = new List<CustomProperty>();
                    // Required, hidden and flagged EntityId. The Insert pass in GetContextModel
                    // skips EntityId, so the key stays hidden there, while the Filter view unhides
                    // it by name.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidUserPayment",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.EntityId,
                        IsDefaultProperty = false,
                        SortBy = "GuidUserPayment",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Amount"))
                {
                    customProperties = new List<CustomProperty>();
                    // A nullable Decimal with MaxLength 0; every definition except Comments uses
                    // 0, and only Comments has a limit of 255.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "Amount",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Amount",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // Order 117 is the highest value in this list, whose other orders run from 100
                    // to 113. This is the only definition with IsUpdatedDate, and GetContextModel
                    // sorts by this column descending.
                    properties.Add(new PropertyDefinition()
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
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // CreatedDate, UpdatedDate, CreatedBy, UpdatedBy and Bytes each carry a
                    // SystemProperty other than EntityId. The Update view therefore passes them to
                    // SetHide, while the Insert pass sets them visible.
                    properties.Add(new PropertyDefinition()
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
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Comments"))
                {
                    customProperties = new List<CustomProperty>();
                    // The only String column, capped at 255 and the only one with
                    // IsDefaultProperty true. GetAll sorts by it, and the Filter view unhides it
                    // by name.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "Comments",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "Comments",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidPaymentMethod"))
                {
                    customProperties = new List<CustomProperty>();
                    // IsForeignKey true keeps this raw key out of both the Update and the Insert
                    // unhide passes in GetContextModel. The secPaymentMethod navigation definition
                    // refers to it through PropertyNavigationKey.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidPaymentMethod",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidPaymentMethod",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidUser"))
                {
                    customProperties = new List<CustomProperty>();
                    // Same foreign-key treatment as GuidPaymentMethod, paired with the secUser
                    // navigation definition through PropertyNavigationKey.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidUser",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidUser",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedBy",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedBy",
                        SystemProperty = SystemProperties.CreatedBy,
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedBy",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedBy",
                        SystemProperty = SystemProperties.UpdatedBy,
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    // Typed Int32 and flagged SystemProperties.Bytes, so it goes to SetHide on
                    // Update along with the audit columns.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.Bytes,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secPaymentMethod"))
                {
                    customProperties = new List<CustomProperty>();
                    // These three name and value pairs give the Fk name, the filter path through
                    // the relation and the set name for this single-valued navigation.
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secUserPayments" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secPaymentMethod.GuidPaymentMethod" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secPaymentMethods" });

                    // Shown as a combo whose options come from GetAll on secPaymentMethods; each
                    // option displays Name and submits GuidPaymentMethod, and sorting follows
                    // secPaymentMethod.Name.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 110,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secPaymentMethod",
                        BusinessObjectSet = "secPaymentMethods",
                        PropertyNavigationKey = "GuidPaymentMethod",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Combo,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidPaymentMethod",
                        CustomProperties = customProperties,
                        PropertyName = "secPaymentMethod",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secPaymentMethod.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secPaymentMethod",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secPaymentMethods"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secMoneyMovements"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secUserPayment" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secMoneyMovements.GuidMovement" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secMoneyMovements" });

                    // A many-valued navigation (IsNavigationPropertyMany) with no combo or
                    // GetMethod settings. Sorting follows the movements' Comments, and its Fk
                    // entry is the singular secUserPayment.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secMoneyMovement",
                        BusinessObjectSet = "secMoneyMovements",
                        CustomProperties = customProperties,
                        PropertyName = "secMoneyMovements",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secMoneyMovements.Comments",
                        TypeName = "SOLLAVOCoreSecurityModel.secMoneyMovement",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMoneyMovements"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secUser"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secUserPayments" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secUsers" });

                    // A combo like secPaymentMethod, but its options display UserName and submit
                    // GuidUser, and sorting follows secUser.UserName.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 112,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secUser",
                        BusinessObjectSet = "secUsers",
                        PropertyNavigationKey = "GuidUser",
                        PropertyNavigationText = "UserName",
                        NavigationPropertyType = NavigationPropertyTypes.Combo,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "UserName",
                        GetMethodDisplayValue = "GuidUser",
                        CustomProperties = customProperties,
                        PropertyName = "secUser",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secUser.UserName",
                        TypeName = "SOLLAVOCoreSecurityModel.secUser",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secUsers"
                    });
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secUserPayments" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });

                    // A combo over secCompanies whose options display Name and submit GuidCompany,
                    // sorted by secCompany.Name.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 113,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Combo,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidCompany",
                        CustomProperties = customProperties,
                        PropertyName = "secCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompany.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secCompanies"
                    });
                }
                // The list is stored before returning, so this build branch runs once per
                // controller instance.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        //Object Events     
        private ControllerEventArgs<secUserPaymentModel> e = null;

        //Customization Methods
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secUserPaymentModel> uiModel)
        {
            // The layout hook receives the model inside event args and may replace it; the last
            // line copies eventArgs.UIModel back through the ref parameter so the caller sees that
            // result.
            MyEventArgs<UIModel<secUserPaymentModel>> eventArgs = new MyEventArgs<UIModel<secUserPaymentModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, eventArgs);


            // When the API wrapper asks for AllFields, every property is unhidden after the hook
            // ran, overriding any hiding it or GetContextModel applied. Because the definitions
            // are the cached ones, the change persists for later calls on this instance.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            
            if (eventArgs != null) uiModel = eventArgs.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secUserPaymentModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Appends the q query value with no separator, so filter "A" and q "B" become "AB"; a
            // null filter plus q gives just "B". The combined string is URL-decoded before it
            // reaches the business layer.
            if (Request!=null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();

            // Without a context, a new one is made that carries only the current context;
            // GetByJson instead repairs a context with GetContextRequest.
            if (contextRequest == null) {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            List<secUserPayment> secUserPayments = SOLLAVO.Core.Security.BR.
                            secUserPaymentsBR.Instance.GetBy(System.Web.HttpUtility.UrlDecode(filter),
                            pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secUserPaymentModel secUserPaymentModel = null;
            List<secUserPaymentModel> secUserPaymentModels = new List<secUserPaymentModel>();
            foreach (secUserPayment secUserPayment in secUserPayments)
            {
                secUserPaymentModel = new secUserPaymentModel();
                secUserPaymentModel.Bind(secUserPayment);
                secUserPaymentModels.Add(secUserPaymentModel);
            }

            // The model is built for the Filter context, so GetContextModel unhides UpdatedDate,
            // Comments and GuidUserPayment before Showing runs.
            UIModel<secUserPaymentModel> uiModel = GetContextModel(UIModelContextTypes.Filter, null);
            uiModel.Items = secUserPaymentModels;

            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secUserPaymentModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the same query, binding and visibility steps as GetByForShow and keeps only the
            // items.
            UIModel<secUserPaymentModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserPaymentModel GetByKey(string id, ContextRequest contextRequest, Boolean dec)
        {
            // Both short overloads forward to the full GetByKey, filling the missing includes or
            // context with null; a null context is later replaced by GetContextRequest.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserPaymentModel GetByKey(string id, string includes, Boolean dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserPaymentModel GetByKey(string id, string includes, ContextRequest contextRequest, Boolean dec)
        {
            secUserPaymentModel model = null;
            ControllerEventArgs<secUserPaymentModel> eventArgs = null;

            string decPath = id.Replace("-", "/");
            bool eventCancel = false;
            SOLLAVO.Core.Security.Api.Models.secUserPayments.secUserPaymentModel item = null;
            if (eventArgs != null)
            {
                eventCancel = eventArgs.Cancel;
                item = eventArgs.Item;
            }
            if (!eventCancel && item == null)
            {
                Guid guid = System.Guid.Empty;
                if (dec)
                {
                    guid = new Guid(id);
                }
                else
                {
                    guid = new Guid(Utils.GetPropertyKey(decPath, null));
                }

                model = new secUserPaymentModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                secUserPayment secUserPayment = SOLLAVO.Core.Security.BR.
                    secUserPaymentsBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);

                if (secUserPayment != null) model.Bind(secUserPayment);
                else
                    return null;
            }
            else
            {
                model = item;
            }

            // Every model returned from here is marked as existing rather than new.
            model.IsNew = false;
            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secUserPaymentModel> GetContextModel(UIModelContextTypes formMode, secUserPaymentModel model)
        {
            // Short overload with no decripted flag and no id.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secUserPaymentModel> GetContextModel(UIModelContextTypes formMode, secUserPaymentModel model, Boolean decript, Guid? id)
        {
            UIModel<secUserPaymentModel> uiModel = new UIModel<secUserPaymentModel>(true, "secUserPayments");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secUserPayment";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secUserPayment";
            uiModel.EntitySetName = "secUserPayments";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secUserPayments";
            // Concatenates the prefix with Id, giving "HeadersecUserPayment".
            uiModel.HeaderPartialView = "Header" + uiModel.Id;
            uiModel.PropertyKeyName = "GuidUserPayment";
            // decript and id are forwarded but only matter on the first call, when the cached list
            // is built.
            uiModel.Properties = GetProperties(uiModel, decript, id);


            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            switch (formMode)
            {
                case UIModelContextTypes.Update:

                    // First sets IsHidden false on properties not named "Id" whose IsForeignKey
                    // equals false; GuidPaymentMethod and GuidUser, flagged true, stay as they
                    // were.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false)
                        .ToList().ForEach(p => p.IsHidden = false);

                    // The null check excludes plain columns and the EntityId check keeps the key
                    // away from SetHide; with this list the five audit and Bytes columns are the
                    // ones passed on.
                    uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.EntityId)
                        .ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Insert:
                    // Sets IsHidden false on every property that is not the EntityId, not flagged
                    // IsForeignKey true and not named "Id". With this list that covers every
                    // definition except GuidUserPayment, GuidPaymentMethod and GuidUser.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.EntityId &&
                        !(p.IsForeignKey == true) && p.PropertyName != "Id")
                   .ToList().ForEach(p => p.IsHidden = false);

                    if (model != null)
                    {

                    }
                    break;

                case UIModelContextTypes.Delete:
                    break;

                case UIModelContextTypes.Display:
                    break;

                case UIModelContextTypes.Filter:
                    // Filter keeps the built visibility except for three explicit unhides. Each is
                    // looked up by name and skipped when absent, as happens when the cached list
                    // came from a specificProperties subset.
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "Comments") != null)
                    {
                uiModel.Properties.Find(p => p.PropertyName == "Comments").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidUserPayment") != null)
                    {
                uiModel.Properties.Find(p => p.PropertyName == "GuidUserPayment").IsHidden = false;
                    }

                    break;
                case UIModelContextTypes.Export:
                    break;
            }
            // Runs last, after every mode-specific visibility change has been applied.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
    }
}
