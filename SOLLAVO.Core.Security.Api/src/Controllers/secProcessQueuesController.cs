/*
 * Serves process-queue records for the SOLLAVOCoreSecurity area. Create, bulk create, update and
 * delete convert each secProcessQueueModel with GetBusinessObject and pass it to the single
 * BR.secProcessQueuesBR.Instance, while reads bind the returned business objects back into fresh
 * models. Listing runs from GetBy into GetByForShow, which queries the business layer, wraps the
 * models in a Show-mode UIModel from GetContextModel and passes it through Showing for layout
 * hooks. GetContextModel takes its field metadata from GetProperties, which builds the
 * PropertyDefinition list once per controller instance and caches it in _properties, so every
 * later UIModel from that instance shares the same definition objects. Replies depend on
 * IsRESTRequest: REST callers get status envelopes, other callers get plain text, a JSON string or
 * the exception itself.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Linq.Expressions;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route tokens resolve to the area name and to the class name without its Controller
    /// suffix, so this controller answers under SOLLAVOCoreSecurity/secProcessQueues. ApiController
    /// requires attribute routing and returns automatic 400 responses when model validation fails.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secProcessQueuesController : ControllerBase<Models.secProcessQueues.secProcessQueueModel>
    {
        private ControllerEventArgs<Models.secProcessQueues.secProcessQueueModel> e = null;
        /// <summary>
        /// Filled by the first GetProperties call on this controller instance. Once it is non-null
        /// it is returned as is, so the field selection made by that first call is what every later
        /// call receives.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region Virtual Methods

        /// <summary>
        /// This override and the following hook overrides have empty bodies, so this controller
        /// adds no handling when the base raises filter, export, download, show or UI-settings
        /// events. IgnoreApi = true keeps these members out of API explorer descriptions such as
        /// generated Swagger documents.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<Models.secProcessQueues.secProcessQueueModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<Models.secProcessQueues.secProcessQueueModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<Models.secProcessQueues.secProcessQueueModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<Models.secProcessQueues.secProcessQueueModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<Models.secProcessQueues.secProcessQueueModel>> e) { }

        /// <summary>
        /// Passes the authorization decision through unchanged: whatever ValidResult the event
        /// arguments already carry, including null, is the answer for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        #endregion Virtual Methods

        #region CRUD Methods

        /// <summary>
        /// Creates one record and shapes the reply from data.ReturnType. Null gives a success
        /// envelope with no payload, the exact string "key" gives only the Id of the created
        /// record, and any other value, such as "model" or "Key", gives the whole created record as
        /// a model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(Core.Entities.ApiWrapperCreate<Models.secProcessQueues.secProcessQueueModel> data, My.ContextRequest contextRequest)
        {
            // The reply is built from the object that Create returns, not from the request body,
            // so it reflects the business layer's result.
            BusinessObjects.secProcessQueue newItem = BR.secProcessQueuesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                var newModel = new Models.secProcessQueues.secProcessQueueModel(newItem);
                // String == is an ordinal, case-sensitive comparison, so only lowercase "key"
                // takes this branch.
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, newModel.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, newModel);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }

        /// <summary>
        /// Converts every item and sends them to the business layer in one CreateBulk call. There
        /// is no try/catch here, so a failure propagates to the caller, and a successful reply
        /// never carries the created records or their keys.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(Core.Entities.ApiWrapperCreate<Models.secProcessQueues.secProcessQueueModel> data, My.ContextRequest contextRequest)
        {
            var items = new List<BusinessObjects.secProcessQueue>();
            foreach (Models.secProcessQueues.secProcessQueueModel item in data.Items)
            {
                items.Add(item.GetBusinessObject());
            }
            BR.secProcessQueuesBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Forwards unchanged to GetByJson, which holds the context repair and the error handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        /// <summary>
        /// Before querying, a context that is null or lacks a Company or User is replaced as a
        /// whole by GetContextRequest(). It is not patched, so any other settings it carried, such
        /// as a CustomQuery, are not kept.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, object[] extraParams)
        {
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();
            // Only REST requests turn exceptions into a JSON error body with a generic error
            // message. Other callers get the exception thrown to them.
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return Json(new { status = "error", type = "exception", content = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// Counts records matching the raw filter string through the business layer and returns the
        /// number as the success payload. A count of zero is still a success.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, My.ContextRequest contextRequest)
        {
            int count = BR.secProcessQueuesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Passes dec = true, so id must already be a plain Guid string and is parsed directly.
        /// When no record exists, GetByKey returns null and the reply is still a success, with a
        /// null payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, My.ContextRequest contextRequest)
        {
            Models.secProcessQueues.secProcessQueueModel secProcessQueueModel = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, secProcessQueueModel);
        }

        /// <summary>
        /// Converts all models first and then removes them in a single Delete call. The conversion
        /// loop sits outside the try, so an exception from GetBusinessObject is not caught here.
        /// Any exception from Delete becomes a generic message with no detail: an error envelope
        /// for REST callers, a JSON string otherwise. Non-REST success is the plain text "ok".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<Models.secProcessQueues.secProcessQueueModel> models, My.ContextRequest contextRequest)
        {
            List<BusinessObjects.secProcessQueue> listToDell = new List<BusinessObjects.secProcessQueue>();

            foreach (Models.secProcessQueues.secProcessQueueModel m in models)
            {
                listToDell.Add(m.GetBusinessObject());
            }

            try
            {
                // To delete list of entities
                BR.secProcessQueuesBR.Instance.Delete(listToDell, contextRequest);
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
        /// Chooses the update style once for the whole batch. When the request names specific
        /// properties, each item goes through UpdateAgile; otherwise each goes through a full
        /// Update. Items are sent one at a time in list order, and the first exception ends the
        /// loop, so later items are not sent and the generic error reply is returned.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<Models.secProcessQueues.secProcessQueueModel> models, My.ContextRequest contextRequest)
        {
            List<BusinessObjects.secProcessQueue> listToUpdate = new List<BusinessObjects.secProcessQueue>();
            foreach (Models.secProcessQueues.secProcessQueueModel m in models)
            {
                listToUpdate.Add(m.GetBusinessObject());
            }

            try
            {
                // Update SpecialProperties from services sent
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // To update
                    foreach (BusinessObjects.secProcessQueue p in listToUpdate)
                    {
                        BR.secProcessQueuesBR.Instance.UpdateAgile(p, contextRequest);
                    }
                }
                else // Classic Update entire entity
                {
                    foreach (BusinessObjects.secProcessQueue p in listToUpdate)
                    {
                        BR.secProcessQueuesBR.Instance.Update(p, contextRequest);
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

        private void Validations(Models.secProcessQueues.secProcessQueueModel model)
        {

        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Hands the given context back unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Returns every record, with an empty filter and no paging, sorted by Description
        /// ascending. It builds a fresh ContextRequest that holds only that CustomQuery instead of
        /// using the current request's context. No matching rows give an empty list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<Models.secProcessQueues.secProcessQueueModel> GetAll()
        {
            List<BusinessObjects.secProcessQueue> secProcessQueues = BR.secProcessQueuesBR.Instance.GetBy("", new My.ContextRequest() { CustomQuery = new My.CustomQuery() { OrderBy = "Description", SortDirection = Data.SortDirection.Ascending } });
            List<Models.secProcessQueues.secProcessQueueModel> models = new List<Models.secProcessQueues.secProcessQueueModel>();

            Models.secProcessQueues.secProcessQueueModel itm = null;

            foreach (BusinessObjects.secProcessQueue item in secProcessQueues)
            {
                // A new model is created for each row, so every list entry is a separate object
                // bound to its own business object.
                itm = new Models.secProcessQueues.secProcessQueueModel();
                itm.Bind(item);
                models.Add(itm);
            }
            return models;
        }

        #endregion

        #region Aux Methods

        /// <summary>
        /// Shorthand that requests encoded-id handling and no explicit id. specificProperties
        /// passes straight through.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds one PropertyDefinition per entity field in a fixed code order. A field is added
        /// only when no names are requested or when its name is in specificProperties, matched
        /// exactly and case-sensitively. For example, specificProperties { "Title", "Finished" }
        /// yields two definitions, Title with Order 110 and then Finished with Order 111. Null or
        /// an empty array yields all sixteen.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // Null and a zero-length array both count as a request for every field.
            bool allFields = true;
            if (specificProperties != null && specificProperties.Length > 0)
                allFields = false;
            List<CustomProperty> customProperties = new List<CustomProperty>();
            // Only the first call on an instance builds the list. Later calls skip to the final
            // return, so a second call asking for different fields, or for the same fields with a
            // different id, still gets the first list.
            if (_properties == null)
            {
                List<PropertyDefinition> items = new List<PropertyDefinition>();

                string _currentID = GetRouteDataOrQueryParam("id");
                if (_currentID != null)
                {
                    if (!decripted)
                    {
                        _currentID = Entities.Utils.GetPropertyKey(_currentID.Replace("-", "/"), "GuidsecProcessQueue");
                    }
                    else
                    {
                        if (id != null)
                            _currentID = id.ToString();
                    }
                }

                // The key field is required, hidden by default and tagged KeyProperty.
                // GetContextModel relies on that tag to keep the key hidden in Edit mode and to
                // keep it out of the SetHide pass in New mode.
                if (allFields || specificProperties.Contains("GuidsecProcessQueue"))
                {
                    // Each field gets its own new CustomProperties list, so no two definitions
                    // share one list object.
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidsecProcessQueue",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.KeyProperty,
                        IsDefaultProperty = false,
                        SortBy = "GuidsecProcessQueue",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // CreatedBy, UpdatedBy, CreatedDate, UpdatedDate and Bytes carry SystemProperty
                // tags. In New mode, GetContextModel passes each tagged field other than the key
                // to SetHide.
                if (allFields || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 101,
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

                if (allFields || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 102,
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

                if (allFields || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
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

                if (allFields || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // UpdatedDate uses Order 122, outside the 100 to 115 run the other fields use.
                    // It is the only field flagged IsUpdatedDate and is the default sort column
                    // set in GetContextModel.
                    items.Add(new PropertyDefinition()
                    {
                        Order = 122,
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

                // Apart from the key, StartDateTime and Finished are the only fields marked
                // IsRequired. The other fields are declared Nullable.
                if (allFields || specificProperties.Contains("StartDateTime"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "StartDateTime",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "StartDateTime",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                if (allFields || specificProperties.Contains("EndDateTime"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        CustomProperties = customProperties,
                        PropertyName = "EndDateTime",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "EndDateTime",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Description is the only field marked IsDefaultProperty, and GetAll sorts by it.
                // String fields carry their length limit in MaxLength, 500 here, while non-string
                // fields use 0.
                if (allFields || specificProperties.Contains("Description"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "Description",
                        MaxLength = 500,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "Description",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // String identifier of the process, limited to 100 characters.
                if (allFields || specificProperties.Contains("IdProcess"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "IdProcess",
                        MaxLength = 100,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IdProcess",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Declared as a nullable Int32, and this definition sets no range on it.
                if (allFields || specificProperties.Contains("PercentCompleted"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "PercentCompleted",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PercentCompleted",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Title is limited to 200 characters.
                if (allFields || specificProperties.Contains("Title"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 110,
                        CustomProperties = customProperties,
                        PropertyName = "Title",
                        MaxLength = 200,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Title",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                if (allFields || specificProperties.Contains("Finished"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "Finished",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "Finished",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // TypeResult is limited to 150 characters.
                if (allFields || specificProperties.Contains("TypeResult"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 112,
                        CustomProperties = customProperties,
                        PropertyName = "TypeResult",
                        MaxLength = 150,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TypeResult",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // ExtraValues has the largest limit, 2000 characters.
                if (allFields || specificProperties.Contains("ExtraValues"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 113,
                        CustomProperties = customProperties,
                        PropertyName = "ExtraValues",
                        MaxLength = 2000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ExtraValues",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // FinishedUI is a nullable Boolean kept separate from the required Finished flag.
                if (allFields || specificProperties.Contains("FinishedUI"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 114,
                        CustomProperties = customProperties,
                        PropertyName = "FinishedUI",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "FinishedUI",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Tagged ReceiptBytes, so in New mode it falls under the same SetHide pass as the
                // audit fields.
                if (allFields || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    items.Add(new PropertyDefinition()
                    {
                        Order = 115,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.ReceiptBytes,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // The list is stored before it is returned. Any later change to IsHidden on these
                // definitions therefore changes the cached objects as well.
                _properties = items;

                return _properties;
            }
            return _properties;
        }

        /// <summary>
        /// Lets layout handlers adjust the model through OnVirtualLayoutSettings. Then, when the
        /// request's ApiWrapper asks for AllFields, it unhides every property regardless of what
        /// the handlers set. The ref parameter receives eventLayoutSetting.UIModel at the end, so a
        /// handler that swaps in a new UIModel hands that object back to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(
            ref UIModel<
                Models.secProcessQueues.secProcessQueueModel> uiModel)
        {
            MyEventArgs<UIModel<Models.secProcessQueues.secProcessQueueModel>> eventLayoutSetting =
                new MyEventArgs<UIModel<Models.secProcessQueues.secProcessQueueModel>>() { UIModel = uiModel };

            OnVirtualLayoutSettings(this, eventLayoutSetting);
            // This check runs after the hook so that an AllFields request overrides any hidden
            // flags the handlers applied. Both ContextRequest and its ApiWrapper must be present
            // for it to apply.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null)
                if (ContextRequest.ApiWrapper.AllFields)
                    eventLayoutSetting.UIModel.Properties.ForEach(p => { p.IsHidden = false; });

            if (eventLayoutSetting != null)
                uiModel = eventLayoutSetting.UIModel;
        }

        /// <summary>
        /// Queries one page through the business layer and binds each row into a fresh model. The
        /// models are then wrapped in a Show-mode UIModel whose field visibility comes from
        /// GetContextModel and whose layout passes through Showing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Models.secProcessQueues.secProcessQueueModel> GetByForShow(string filter, int? pageSize,
            int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, a filter of "A" with q = "B" becomes "AB". An absent or empty q leaves
            // the decoded filter as it is.
            if (Request != null)
                    if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                        filter += Request.Query["q"].ToString();
            // Only a null context is replaced here, unlike GetByJson, which also replaces one
            // lacking a Company or User. The new context carries just the ambient CurrentContext.
            if (contextRequest == null)
            {
                contextRequest = new My.ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            List<BusinessObjects.secProcessQueue> secProcessQueues = BR.secProcessQueuesBR.Instance.
                GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            Models.secProcessQueues.secProcessQueueModel itm = null;
            List<Models.secProcessQueues.secProcessQueueModel> models = new List<Models.secProcessQueues.secProcessQueueModel>();

            foreach (BusinessObjects.secProcessQueue item in secProcessQueues)
            {
                itm = new Models.secProcessQueues.secProcessQueueModel();
                itm.Bind(item);
                models.Add(itm);
            }

            // Items are assigned before Showing runs, so layout handlers see the loaded rows.
            UIModel<Models.secProcessQueues.secProcessQueueModel> uiModel = GetContextModel(UIModelContextTypes.Show, null);
            uiModel.Items = models;

            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Returns only the Items of the Show-mode UIModel. List results therefore pass through the
        /// same filter handling, business query and Showing hooks as the UI path.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Models.secProcessQueues.secProcessQueueModel> GetBy(
            string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest = null, params object[] extraParams)
        {
            UIModel<Models.secProcessQueues.secProcessQueueModel> uiModel
                 = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return uiModel.Items;
        }

        /// <summary>
        /// Overload for callers that have a context but no includes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secProcessQueues.secProcessQueueModel GetByKey(
            string id, My.ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Overload for callers that have includes but no context. The full GetByKey then falls
        /// back to GetContextRequest().
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secProcessQueues.secProcessQueueModel GetByKey(
            string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Loads one record by key and returns it as a model with IsNew set to false, or null when
        /// the business layer finds nothing. With dec true, id is parsed straight into a Guid, so
        /// anything other than a Guid string makes the Guid constructor throw FormatException. With
        /// dec false, dashes become slashes and the result is decoded by
        /// Entities.Utils.GetPropertyKey before parsing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secProcessQueues.secProcessQueueModel GetByKey(
            string id, string includes, My.ContextRequest contextRequest, bool dec)
        {
            Models.secProcessQueues.secProcessQueueModel m = null;
            ControllerEventArgs<Models.secProcessQueues.secProcessQueueModel> eventArgs = null;
            string _currentID = id.Replace("-", "/");
            bool _cancel = false;
            Models.secProcessQueues.secProcessQueueModel item = null;
            if (eventArgs != null)
            {
                _cancel = eventArgs.Cancel;
                item = eventArgs.Item;
            }
            if (!_cancel && item == null)
            {
                Guid _currentIDAsGuid = Guid.Empty;
                if (dec)
                {
                    _currentIDAsGuid = new Guid(id);
                }
                else
                {
                    _currentIDAsGuid = new Guid(Entities.Utils.GetPropertyKey(_currentID, null));
                }
                m = new Models.secProcessQueues.secProcessQueueModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes is passed to the business layer unchanged and may be null.
                BusinessObjects.secProcessQueue d = BR.secProcessQueuesBR.Instance.GetByKey(_currentIDAsGuid, GetUseMode(), contextRequest, includes);
                if (d != null)
                    m.Bind(d);
                else
                    return null;
            }
            else
            {
                m = item;
            }
            m.IsNew = false;
            return m;
        }

        /// <summary>
        /// Shorthand for GetContextModel with encoded-id handling and no explicit id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Models.secProcessQueues.secProcessQueueModel> GetContextModel(
            UIModelContextTypes formMode, Models.secProcessQueues.secProcessQueueModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }
        /// <summary>
        /// Builds the UIModel for a form mode. It sets fixed entity and routing names, takes field
        /// definitions from GetProperties and sets a default sort of UpdatedDate descending. It
        /// then adjusts hidden flags for the mode before SetDefaultProperties runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        UIModel<Models.secProcessQueues.secProcessQueueModel> GetContextModel(
             UIModelContextTypes formMode, Models.secProcessQueues.secProcessQueueModel model, bool decript, Guid? id)
        {
            UIModel<Models.secProcessQueues.secProcessQueueModel> uiModel = new UIModel<Models.secProcessQueues.secProcessQueueModel>(true, "secProcessQueues");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secProcessQueue";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secProcessQueue";
            uiModel.EntitySetName = "secProcessQueues";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secProcessQueues";
            uiModel.PropertyKeyName = "GuidsecProcessQueue";

            // These are the cached definitions from _properties, so the IsHidden changes below
            // alter objects that later calls on this instance receive again. For example, after an
            // Edit-mode call unhides every non-key field, a later Show-mode call on the same
            // instance finds those fields already visible.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;
            switch (formMode)
            {
                // New mode first unhides every field that is not named "Id" and is not a foreign
                // key, which includes GuidsecProcessQueue because its name differs. It then passes
                // each field whose SystemProperty is set to something other than KeyProperty to
                // uiModel.SetHide.
                case UIModelContextTypes.New:
                    uiModel.Properties.Where(
                        p => p.PropertyName != "Id" && !p.IsForeignKey)
                            .ToList()
                            .ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(
                        p => p.SystemProperty != null && p.SystemProperty != SystemProperties.KeyProperty)
                            .ToList()
                            .ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                // Edit mode unhides every field except the KeyProperty field, foreign keys and any
                // field named "Id". GuidsecProcessQueue therefore stays hidden when editing, while
                // the audit fields become visible.
                case UIModelContextTypes.Edit:
                    uiModel.Properties.Where(
                        p => p.SystemProperty != SystemProperties.KeyProperty && !p.IsForeignKey && p.PropertyName != "Id")
                            .ToList()
                            .ForEach(p => p.IsHidden = false);
                    break;

                // Popup, View and Admin modes leave the hidden flags unchanged.
                case UIModelContextTypes.Popup:
                    break;

                case UIModelContextTypes.View:
                    break;

                // Show mode unhides only UpdatedDate, Description and the key. Each is checked for
                // presence first because a list built from specificProperties may not contain it.
                case UIModelContextTypes.Show:
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "Description") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Description").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidsecProcessQueue") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidsecProcessQueue").IsHidden = false;
                    }

                    break;

                case UIModelContextTypes.Admin:
                    break;
            }

            // Called last, after the mode-specific flag changes, on the fully assembled model.
            SetDefaultProperties(uiModel);
            return uiModel;
        }

        #endregion
    }
}
