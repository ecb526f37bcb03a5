/*
 * Serves secBusinessObject records through an ASP.NET Core API controller that passes create,
 * read, count, update and delete requests to the secBusinessObjectsBR singleton and wraps most
 * results with ResolveApiResponse. Incoming models become business objects through
 * GetBusinessObject, and outgoing business objects become models through Bind or the model
 * constructor. List and key reads pass GetUseMode, so the business layer and the UI model share
 * one use mode. GetProperties builds the entity's property definitions once per controller
 * instance and caches them in _properties. GetContextModel then changes their visibility for each
 * form mode, and Showing runs the layout hook before applying the AllFields override.
 */
#pragma warning disable CS1591
using System;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core;
using SOLLAVO.Core.Api;
using System.Security.Claims;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
using System.Web;
using System.Linq;
using Newtonsoft.Json;
using SOLLAVO.Core.Api.Controllers;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Security.Api.Models.secBusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Controller for entity secBusinessObject
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secBusinessObjectsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secBusinessObjectModel>
    {

        #region Events


        /// <summary>
        /// System event, to override general validations and behaviours.
        /// </summary>
        /// <param name="sender">Returns the Controller</param>
        /// <param name="e">Returns the event arguments and some auxiliary methos for the event.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secBusinessObjectModel>> e
        )
        {
        }

        /// <summary>
        /// System event, to override general validations and behaviours.
        /// </summary>
        /// <param name="sender">Returns the Controller</param>
        /// <param name="e">Returns the event arguments and some auxiliary methos for the event.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secBusinessObjectModel>> e
        )
        {
        }

        /// <summary>
        /// System event, to override general validations and behaviours.
        /// </summary>
        /// <param name="sender">Returns the Controller</param>
        /// <param name="e">Returns the event arguments and some auxiliary methos for the event.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<ContextActionModel<secBusinessObjectModel>> e
        )
        {
        }

        /// <summary>
        /// System event, to override general validations and behaviours.
        /// </summary>
        /// <param name="sender">Returns the Controller</param>
        /// <param name="e">Returns the event arguments and some auxiliary methos for the event.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secBusinessObjectModel>> e
        )
        {
        }

        /// <summary>
        /// System event, to override general validations and behaviours.
        /// </summary>
        /// <param name="sender">Returns the Controller</param>
        /// <param name="e">Returns the event arguments and some auxiliary methos for the event.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secBusinessObjectModel>> e
        )
        {
        }

        /// <summary>
        /// System event, to override general validations and behaviours.
        /// </summary>
        /// <param name="sender">Returns the Controller</param>
        /// <param name="e">Returns the event arguments and some auxiliary methos for the event.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e
        )
        {
            // The result computed by the base authorization is returned unchanged.
            return e.ValidResult;
        }

        /// <summary>
        /// Creates a single secBusinessObject from data.Item through the business-layer singleton
        /// and builds the reply from what Create returns. The caller picks the payload with
        /// ReturnType, so one endpoint can answer with nothing, with just the key or with the full
        /// model. Every branch reports status "success". Failures in conversion or in Create are
        /// not caught here and propagate out of the action.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secBusinessObjectModel> data, SOLLAVO.Core.My.ContextRequest contextRequest
        )
        {
            // The incoming model is converted inline, so any exception from GetBusinessObject is
            // raised before Create runs and nothing is stored. contextRequest is passed through as
            // received; this method neither checks nor replaces it.
            secBusinessObject resultBO = secBusinessObjectsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // No ReturnType means the reply has a success status and no payload. "key" returns
            // only the new record's Id, and any other non-null value returns the whole model.
            if (data.ReturnType != null)
            {
                // The model is built from the record the business layer returned, so values it set
                // on create (such as the Id) appear in the reply.
                secBusinessObjectModel result = new secBusinessObjectModel(resultBO);
                // The string comparison is ordinal and case-sensitive. Worked example: ReturnType
                // "key" returns only result.Id, while "Key" or "full" fall through to the else
                // branch and return the whole model.
                if (data.ReturnType == "key")
                {
                    // result.Id is read from the model built on resultBO, so it is the value on
                    // the record that Create returned.
                    return this.ResolveApiResponse("success", null, null, result.Id);
                }
                else
                {
                    // The whole model carries every value present on the record Create returned,
                    // so a caller does not need a second read by key to see them.
                    return this.ResolveApiResponse("success", null, null, result);
                }
            }
            else
            {
                // With ReturnType null, resultBO is never turned into a model and the payload is
                // null.
                return this.ResolveApiResponse("success", null, null, null);
            }
        }
        /// <summary>
        /// Creates several records in one business-layer call from data.Items. It uses the same
        /// wrapper type as single create but reads Items instead of Item, and unlike ApiCreateGen
        /// it ignores ReturnType.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secBusinessObjectModel> data, SOLLAVO.Core.My.ContextRequest contextRequest
        )
        {
            // Every incoming item is converted before the single CreateBulk call. A conversion
            // failure therefore stops the request before anything is created.
            var resultBOs = new List<secBusinessObject>();
            // data.Items must be non-null, because foreach over null throws
            // NullReferenceException. An empty Items list is still converted into an empty
            // resultBOs list and passed to CreateBulk.
            foreach (var item in data.Items)
            {
                // resultBOs keeps the request order, so CreateBulk receives the items in the order
                // the client sent them.
                resultBOs.Add(item.GetBusinessObject());
            }
            // The list built above is handed over whole, and nothing from this call is read back
            // into the reply. There is no try here, so any exception from CreateBulk propagates
            // out of this action.
            secBusinessObjectsBR.Instance.CreateBulk(resultBOs, contextRequest);
            // Bulk create always replies with success and no payload; no ids are returned.
            return this.ResolveApiResponse("success", null, null, null);
        }
        /// <summary>
        /// Routes the API's JSON list request to GetByJson with every argument unchanged. The
        /// context defaulting and REST error handling there therefore apply to API calls as well.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            return this.GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Every parameter has a default, so this can be called with no arguments. contextRequest
        /// then comes from GetContextRequest, and the filter, paging and ordering values reach
        /// GetByJsonBase as null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter = null, int? pageSize = null, int? page = null, string orderBy = null, string orderDir = null, SOLLAVO.Core.My.ContextRequest contextRequest = null, params object[] extraParams)
        {
            // A context lacking Company or User is replaced entirely by the request's context. Any
            // other settings on the caller's context are dropped in that case.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = this.GetContextRequest();
            }
            // Non-REST callers get exceptions thrown straight to them. REST callers instead get a
            // JSON body with typeResult "error" and a generic error message in debugInfo.
            if (!this.IsRESTRequest)
            {
                return this.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                try
                {
                    // This is the same call as in the non-REST branch. Only the exception handling
                    // around it differs, and the caught exception itself is not included in the
                    // reply.
                    return this.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // This JSON body does not go through ResolveApiResponse, so its shape differs
                    // from the other responses in this controller.
                    return this.Json(new
                    {
                        typeResult = "error",
                        errorInfo = "exception",
                        debugInfo = "An error occurred while processing the request."
                    });
                }
            }
        }
        /// <summary>
        /// Counts the records that match filter. Only filter and contextRequest reach GetCount,
        /// since paging and ordering do not apply to a count. contextRequest is used as received,
        /// without the Company and User defaulting that GetByJson applies.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest
        )
        {
            // The filter is passed to the business layer unchanged. The count reflects the same
            // filter syntax that GetBy accepts.
            int result = secBusinessObjectsBR.Instance.GetCount(filter, contextRequest);
            // The count is sent as a plain int payload. Worked example: a filter that matches 42
            // records yields a success response carrying 42.
            return this.ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Looks up one record by id for the JSON API. It passes dec true, so id is parsed as plain
        /// Guid text instead of going through GetPropertyKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id,
        SOLLAVO.Core.My.ContextRequest contextRequest
        )
        {
            // No includes string is passed. The FormatException that GetByKey raises for non-Guid
            // text is not caught here, so it propagates out of this action.
            secBusinessObjectModel result = this.GetByKey(id, contextRequest, true);

            // The reply is built the same way whether result holds a model or is null, and status
            // "success" is sent in both cases.
            return this.ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Deletes the posted models in one batch and reports the outcome in a format chosen by
        /// IsRESTRequest. Unlike create, exceptions thrown by the business layer are caught and
        /// turned into a reply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secBusinessObjectModel> models, SOLLAVO.Core.My.ContextRequest contextRequest
        )
        {
            // All models are converted first, outside the try. A conversion exception escapes
            // without the error formatting used below.
            List<secBusinessObject> bos = new List<secBusinessObject>();
            // models must be non-null. foreach over null throws NullReferenceException, and
            // because this loop sits outside the try, that exception escapes uncaught. An empty
            // list reaches Delete with no entries.
            foreach (var model in models)
            {
                bos.Add(model.GetBusinessObject());
            }
            // Only the Delete call and the building of the reply sit inside this try.
            try
            {
                // Every record is deleted in one business-layer call rather than one call per
                // item.
                secBusinessObjectsBR.Instance.Delete(bos, contextRequest);

                // After a successful delete, REST callers receive a ResolveApiResponse envelope
                // with a null payload, and other callers receive plain text.
                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    // Content("ok") sends the text ok as the body, as plain text rather than a
                    // JSON envelope.
                    return this.Content("ok");
                }
            }
            catch (Exception)
            {

                // Errors are caught here rather than thrown. REST callers get an
                // "error"/"exception" response holding a generic error message, and other callers get
                // that text as a JSON string.
                if (this.IsRESTRequest)
                {
                    // The caught exception is not included in the reply, so every failure in this
                    // catch produces the same fixed message.
                    return this.ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    // Json with a string argument serializes it as a JSON string literal, so the
                    // body is the message wrapped in double quotes.
                    return this.Json("An error occurred while processing the request.");
                }
            }
        }

        /// <summary>
        /// Updates each posted model one at a time, choosing UpdateAgile or Update according to
        /// whether the request listed specific properties. It replies in the same formats as
        /// ApiDeleteGen.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secBusinessObjectModel> models, SOLLAVO.Core.My.ContextRequest contextRequest
        )
        {
            // As in delete, conversion happens before the try, so its exceptions are not turned
            // into an error response.
            List<secBusinessObject> bos = new List<secBusinessObject>();
            // models must be non-null. As in delete, a null list throws NullReferenceException
            // outside the try.
            foreach (var model in models)
            {
                bos.Add(model.GetBusinessObject());
            }
            // The try covers the branch choice as well as the updates. A null contextRequest,
            // CustomQuery or SpecificProperties raises NullReferenceException at the Count check,
            // and the catch turns that into the generic error reply.
            try
            {
                // ApiWrapper con specificProperties
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Records are updated one at a time, in the order they arrived.
                    foreach (var item in bos)
                    {
                        // Worked example: three models with a SpecificProperties list holding two
                        // names produce three UpdateAgile calls. Each call gets the same
                        // contextRequest and therefore the same property list.
                        secBusinessObjectsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    // With SpecificProperties empty, every model goes through the full Update
                    // instead, again one call per model in request order.
                    foreach (var item in bos)
                    {
                        // If one update throws, the loop stops there, items after it are not sent,
                        // and the catch below returns the error reply. The UpdateAgile loop above
                        // behaves the same way.
                        secBusinessObjectsBR.Instance.Update(item, contextRequest);
                    }
                }

                // The reply formats match delete: a ResolveApiResponse envelope for REST callers
                // and the text ok for everyone else.
                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return this.Content("ok");
                }
            }
            catch (Exception)
            {
                // Same error shape as delete: REST callers get an "error" response and others get
                // a generic error message as JSON.
                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return this.Json("An error occurred while processing the request.");
                }
            }
        }

#endregion

#region Validations

        private void Validations(secBusinessObjectModel model)
        {

        }
        #endregion

#region Methods

        /// <summary>
        /// Returns its argument as it is, so callers get back the same object they passed in.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {

            return context;
        }

        /// <summary>
        /// Returns every record the business layer exposes as a list of models, independent of the
        /// current request's filter and paging. Each call runs a new query; nothing here is cached.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel> GetAll()
        {
            // The empty filter selects every record the business layer exposes, sorted by Name
            // ascending. This is the source for GetMethodName "GetAll" on the secParent list
            // definition.
            var response = secBusinessObjectsBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SOLLAVO.Core.Data.SortDirection.Asc } });
            List<SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel> result = new List<SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel>();
            SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel model = null;
            // response is enumerated once, in the order GetBy returned it, which the query asked
            // to be Name ascending.
            foreach (SOLLAVO.Core.Security.BusinessObjects.secBusinessObject BO in response)
            {
                // A new model is created for each record, so no two list entries share an
                // instance.
                model = new SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel();
                // BO to model
                model.Bind(BO);
                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// Short overload that passes decripted false and id null to the full GetProperties. Those
        /// two values matter only when this is the first, cache-filling call on the instance.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return this.GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the property definitions for secBusinessObject, optionally narrowed to the names
        /// in specificProperties, and caches them in _properties. Each definition gives a
        /// property's type, length, nullability, sort key and path. Navigation entries also name
        /// the related entity set, and lookup and list entries name the method that fills their
        /// options.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, System.Guid? id, params string[] specificProperties)
        {
            bool allProperties = true;
            // Null or empty specificProperties means every property definition is included.
            if (specificProperties != null && specificProperties.Length > 0)
            {
                // Any non-empty array switches to name matching. Only definitions whose
                // PropertyName appears in the array are built, and names that match no block are
                // skipped without error.
                allProperties = false;
            }
            List<CustomProperty> listCustomProps = new List<CustomProperty>();

            // The definitions are built once per controller instance and then reused. If the first
            // call passed specificProperties, later calls that want every property still get only
            // that subset.
            if (_properties == null)
            {
                // When all properties are requested, the blocks below add 58 definitions: 36 plain
                // or computed fields, 4 single-record navigations and 18 collections. Block order
                // follows ascending Order except for UpdatedDate.
                List<PropertyDefinition> displayProperties = new List<PropertyDefinition>();

                string keyBo = this.GetRouteDataOrQueryParam("id");
                // keyBo is resolved only when an "id" route value or query parameter is present.
                if (keyBo != null)
                {
                    if (!decripted)
                    {
                        // Without decryption, the route id has "-" turned back into "/" before its
                        // GuidBusinessObject value is extracted.
                        keyBo = SOLLAVO.Core.Entities.Utils.GetPropertyKey(keyBo.Replace("-", "/"), "GuidBusinessObject");
                    }
                    else
                    {
                        // When already decrypted, the id argument overrides the route value only
                        // if one was supplied.
                        if (id.HasValue) keyBo = id.ToString();
                    }
                }
                bool addProperty = true;

                // Each block below repeats this rule: include the definition when all properties
                // were requested, or when its name appears in specificProperties. Matching is
                // exact and case-sensitive.
                addProperty = allProperties;
                // || short-circuits, so Contains is not evaluated when allProperties is true. That
                // matters because specificProperties may be null in exactly that case. Worked
                // example: specificProperties {"Name", "secModule"} makes only the Name and
                // secModule blocks add definitions, with Orders 101 and 133.
                if (addProperty || specificProperties.Contains("BusinessObjectKey"))
                {
                    // Each block creates its own CustomProperty list, so no two definitions share
                    // one. With a shared list, a later block's Add calls would also appear on
                    // every earlier definition that holds it.
                    listCustomProps = new List<CustomProperty>();

                    // BusinessObjectKey is a nullable string with MaxLength 60. It has Order 100,
                    // the lowest in this list, and sorts by its own name.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = listCustomProps,
                        PropertyName = "BusinessObjectKey",
                        MaxLength = 60,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "BusinessObjectKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // addProperty is reset from allProperties before every block, so a match in one
                // block never carries over to the next.
                addProperty = allProperties;
                // Name is the only definition here with IsDefaultProperty true, and it is marked
                // IsLocalizableField.
                if (addProperty || specificProperties.Contains("Name"))
                {
                    listCustomProps = new List<CustomProperty>();

                    // MaxLength 300 is shared with Name_ES and Name_EN, so each language value has
                    // the same limit as Name itself.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 101,
                        CustomProperties = listCustomProps,
                        PropertyName = "Name",
                        MaxLength = 300,
                        Nullable = true,
                        IsLocalizableField = true,
                        IsDefaultProperty = true,
                        SortBy = "Name",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // EntitySetName and TableName are both nullable strings with MaxLength 50 and no
                // navigation settings.
                if (addProperty || specificProperties.Contains("EntitySetName"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 102,
                        CustomProperties = listCustomProps,
                        PropertyName = "EntitySetName",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "EntitySetName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("TableName"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 103,
                        CustomProperties = listCustomProps,
                        PropertyName = "TableName",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TableName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // GuidModule is flagged IsForeignKey, so the New and Edit passes in
                // GetContextModel leave its IsHidden unchanged. The secModule lookup, whose
                // PropertyNavigationKey is GuidModule, is the entry that shows this value by Name.
                if (addProperty || specificProperties.Contains("GuidModule"))
                {
                    listCustomProps = new List<CustomProperty>();

                    // TypeName "Guid" with MaxLength 0 is the shape shared by every Guid
                    // definition in this list.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 104,
                        IsForeignKey = true,
                        CustomProperties = listCustomProps,
                        PropertyName = "GuidModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("GuidBusinessObject"))
                {
                    listCustomProps = new List<CustomProperty>();
                    // The record key is required but hidden by default. It is marked
                    // UniqueIdentifier, which GetContextModel uses to leave it alone in New and
                    // Edit modes.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 105,
                        CustomProperties = listCustomProps,
                        PropertyName = "GuidBusinessObject",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.UniqueIdentifier,
                        IsDefaultProperty = false,
                        SortBy = "GuidBusinessObject",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // Name_ES and Name_EN hold per-language values for the localizable Name field, one
                // for each LocalizableLang.
                if (addProperty || specificProperties.Contains("Name_ES"))
                {
                    listCustomProps = new List<CustomProperty>();

                    // Name_ES is marked IsLocalizableDataField rather than IsLocalizableField. The
                    // field flag sits on Name, and the data flag sits on its per-language entries.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 106,
                        CustomProperties = listCustomProps,
                        PropertyName = "Name_ES",
                        MaxLength = 300,
                        Nullable = true,
                        IsLocalizableDataField = true,
                        LocalizableField = "Name",
                        LocalizableLang = "ES",
                        IsDefaultProperty = false,
                        SortBy = "Name_ES",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // Name_EN mirrors Name_ES except for LocalizableLang "EN" and Order 107. Both
                // point back to Name through LocalizableField.
                if (addProperty || specificProperties.Contains("Name_EN"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 107,
                        CustomProperties = listCustomProps,
                        PropertyName = "Name_EN",
                        MaxLength = 300,
                        Nullable = true,
                        IsLocalizableDataField = true,
                        LocalizableField = "Name",
                        LocalizableLang = "EN",
                        IsDefaultProperty = false,
                        SortBy = "Name_EN",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // Syncable is a required Boolean with no Nullable flag, the same shape as
                // IsUICustom, HideFromNavigation and IsCustom.
                if (addProperty || specificProperties.Contains("Syncable"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 108,
                        CustomProperties = listCustomProps,
                        PropertyName = "Syncable",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "Syncable",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // Usemode is a nullable string with MaxLength 255. It is a separate definition
                // from UsemodeFrom below, which is a Guid.
                if (addProperty || specificProperties.Contains("Usemode"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 109,
                        CustomProperties = listCustomProps,
                        PropertyName = "Usemode",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Usemode",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // UsemodeFrom is one of four IsForeignKey definitions, together with GuidModule,
                // GuidReusableStoragePrimary and GuidReusableStorageForGet. Those four keep their
                // hidden state in New and Edit modes.
                if (addProperty || specificProperties.Contains("UsemodeFrom"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 110,
                        IsForeignKey = true,
                        CustomProperties = listCustomProps,
                        PropertyName = "UsemodeFrom",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UsemodeFrom",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("IsUICustom"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 111,
                        CustomProperties = listCustomProps,
                        PropertyName = "IsUICustom",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "IsUICustom",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // TypeId is a nullable string with MaxLength 150.
                if (addProperty || specificProperties.Contains("TypeId"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 112,
                        CustomProperties = listCustomProps,
                        PropertyName = "TypeId",
                        MaxLength = 150,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TypeId",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // In Edit mode, CreatedDate passes the SystemProperty != UniqueIdentifier test in
                // GetContextModel, so it is shown there even though New mode hides it.
                if (addProperty || specificProperties.Contains("CreatedDate"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 113,
                        CustomProperties = listCustomProps,
                        PropertyName = "CreatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SystemProperties.InsertedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("UpdatedDate"))
                {
                    listCustomProps = new List<CustomProperty>();

                    // Order 174 is higher than every other entry (the rest run 100 to 157), so
                    // UpdatedDate sorts after all other properties when ordered by Order.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 174,
                        CustomProperties = listCustomProps,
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
                addProperty = allProperties;
                // UpdatedBy is typed Guid and carries SystemProperty UpdatedBy. Order 115 places
                // it after CreatedDate at 113 and before HideFromNavigation at 116.
                if (addProperty || specificProperties.Contains("UpdatedBy"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 115,
                        CustomProperties = listCustomProps,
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
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("HideFromNavigation"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 116,
                        CustomProperties = listCustomProps,
                        PropertyName = "HideFromNavigation",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "HideFromNavigation",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // DisabledForNavigation is a Boolean like HideFromNavigation, but it is declared
                // Nullable instead of IsRequired.
                if (addProperty || specificProperties.Contains("DisabledForNavigation"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 117,
                        CustomProperties = listCustomProps,
                        PropertyName = "DisabledForNavigation",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "DisabledForNavigation",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // UseModeQuery allows up to 1000 characters, the largest MaxLength in this list.
                if (addProperty || specificProperties.Contains("UseModeQuery"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 118,
                        CustomProperties = listCustomProps,
                        PropertyName = "UseModeQuery",
                        MaxLength = 1000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UseModeQuery",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // Bytes is an Int32 with SystemProperty Bytes. Edit mode makes it visible, because
                // that pass holds back only UniqueIdentifier, foreign keys and "Id".
                if (addProperty || specificProperties.Contains("Bytes"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 119,
                        CustomProperties = listCustomProps,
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
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("IsCustom"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 120,
                        CustomProperties = listCustomProps,
                        PropertyName = "IsCustom",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "IsCustom",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // SQLRows, NoSQLRows, CosmosDBRows and TableStorageRows are all nullable Int64
                // definitions, at Orders 121, 122, 124 and 125.
                if (addProperty || specificProperties.Contains("SQLRows"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 121,
                        CustomProperties = listCustomProps,
                        PropertyName = "SQLRows",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "SQLRows",
                        TypeName = "Int64",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("NoSQLRows"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 122,
                        CustomProperties = listCustomProps,
                        PropertyName = "NoSQLRows",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "NoSQLRows",
                        TypeName = "Int64",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // HideForPermissions is a nullable Boolean at Order 123, placed between NoSQLRows
                // and CosmosDBRows.
                if (addProperty || specificProperties.Contains("HideForPermissions"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 123,
                        CustomProperties = listCustomProps,
                        PropertyName = "HideForPermissions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "HideForPermissions",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("CosmosDBRows"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 124,
                        CustomProperties = listCustomProps,
                        PropertyName = "CosmosDBRows",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CosmosDBRows",
                        TypeName = "Int64",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("TableStorageRows"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 125,
                        CustomProperties = listCustomProps,
                        PropertyName = "TableStorageRows",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TableStorageRows",
                        TypeName = "Int64",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // SQLEnabled, CosmosDBEnabled and TableStorageEnabled are nullable Booleans at
                // consecutive Orders 126 to 128.
                if (addProperty || specificProperties.Contains("SQLEnabled"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 126,
                        CustomProperties = listCustomProps,
                        PropertyName = "SQLEnabled",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "SQLEnabled",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("CosmosDBEnabled"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 127,
                        CustomProperties = listCustomProps,
                        PropertyName = "CosmosDBEnabled",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CosmosDBEnabled",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("TableStorageEnabled"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 128,
                        CustomProperties = listCustomProps,
                        PropertyName = "TableStorageEnabled",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TableStorageEnabled",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // GuidReusableStoragePrimary and GuidReusableStorageForGet are IsForeignKey Guids.
                // GuidReusableStorageType and GuidReusableNoSQLGetDefault below are Guids without
                // that flag, so New and Edit modes unhide those two but leave these two as they
                // are.
                if (addProperty || specificProperties.Contains("GuidReusableStoragePrimary"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 129,
                        IsForeignKey = true,
                        CustomProperties = listCustomProps,
                        PropertyName = "GuidReusableStoragePrimary",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidReusableStoragePrimary",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("GuidReusableStorageForGet"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 130,
                        IsForeignKey = true,
                        CustomProperties = listCustomProps,
                        PropertyName = "GuidReusableStorageForGet",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidReusableStorageForGet",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("GuidReusableStorageType"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 131,
                        CustomProperties = listCustomProps,
                        PropertyName = "GuidReusableStorageType",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidReusableStorageType",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("GuidReusableNoSQLGetDefault"))
                {
                    listCustomProps = new List<CustomProperty>();

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 132,
                        CustomProperties = listCustomProps,
                        PropertyName = "GuidReusableNoSQLGetDefault",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidReusableNoSQLGetDefault",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secModule"))
                {
                    listCustomProps = new List<CustomProperty>();
                    // A lookup to the owning module: GuidModule is the stored value and Name is
                    // shown. Filtering goes through secModule.GuidModule.
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObjects" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });

                    // PropertyNavigationKey and GetMethodDisplayValue both name GuidModule, and
                    // PropertyNavigationText and GetMethodDisplayText both name Name. The stored
                    // value and the option text therefore come from the same two fields.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 133,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.lookup,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidModule",
                        CustomProperties = listCustomProps,
                        PropertyName = "secModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModule.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secModules"
                    });
                }
                addProperty = allProperties;
                // Collection entries such as this one set IsNavigationPropertyMany true and have
                // no NavigationPropertyType or GetMethod settings, unlike the four single-record
                // navigations.
                if (addProperty || specificProperties.Contains("secMessageNotifications"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMessageNotifications.GuidMessageNotification" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secMessageNotifications" });

                    // For a collection, SortBy names a field of the related entity, here
                    // secMessageNotifications.ActionKey.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 134,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secMessageNotification",
                        BusinessObjectSet = "secMessageNotifications",
                        CustomProperties = listCustomProps,
                        PropertyName = "secMessageNotifications",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secMessageNotifications.ActionKey",
                        TypeName = "SOLLAVOCoreSecurityModel.secMessageNotification",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMessageNotifications"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secModuleObjectPermissions"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModuleObjectPermissions.GuidModule" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModuleObjectPermissions" });

                    // secModuleObjectPermissions and secRoleModuleObjectPermissions are built the
                    // same way, and both sort by their related Bytes field.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 135,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleObjectPermission",
                        BusinessObjectSet = "secModuleObjectPermissions",
                        CustomProperties = listCustomProps,
                        PropertyName = "secModuleObjectPermissions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleObjectPermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleObjectPermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleObjectPermissions"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secRoleModuleObjectPermissions"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secRoleModuleObjectPermissions.GuidModule" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secRoleModuleObjectPermissions" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 136,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRoleModuleObjectPermission",
                        BusinessObjectSet = "secRoleModuleObjectPermissions",
                        CustomProperties = listCustomProps,
                        PropertyName = "secRoleModuleObjectPermissions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRoleModuleObjectPermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secRoleModuleObjectPermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secRoleModuleObjectPermissions"
                    });
                }
                addProperty = allProperties;
                // Navigation entries add their related set to PathName, for example
                // "SOLLAVOCoreSecurity/secFilterQueries", while plain fields keep the bare
                // "SOLLAVOCoreSecurity/".
                if (addProperty || specificProperties.Contains("secFilterQueries"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secFilterQueries.GuidFilterQuery" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secFilterQueries" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 137,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secFilterQuery",
                        BusinessObjectSet = "secFilterQueries",
                        CustomProperties = listCustomProps,
                        PropertyName = "secFilterQueries",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secFilterQueries.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secFilterQuery",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secFilterQueries"
                    });
                }
                addProperty = allProperties;
                // Filtering on this collection goes through secAudits.AuditId. It is the only
                // FiltrablePropertyPathName here whose field after the dot does not start with
                // Guid.
                if (addProperty || specificProperties.Contains("secAudits"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secAudits.AuditId" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secAudits" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 138,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secAudit",
                        BusinessObjectSet = "secAudits",
                        CustomProperties = listCustomProps,
                        PropertyName = "secAudits",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secAudits.actionkey",
                        TypeName = "SOLLAVOCoreSecurityModel.secAudit",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secAudits"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secIssues"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    // secIssues sorts by the related Title, as do secFilterQueries,
                    // secWFProcesses, secWFProcesses1 and secContents.
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secIssues.GuidIssue" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secIssues" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 139,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secIssue",
                        BusinessObjectSet = "secIssues",
                        CustomProperties = listCustomProps,
                        PropertyName = "secIssues",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secIssues.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secIssue",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secIssues"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secBizObjProperties"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    // This collection sorts by the related Name field, as do secChilds, secParent
                    // and secBizPropertyDescriptions.
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizObjProperties.GuidBizObjProperty" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBizObjProperties" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 140,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBizObjProperty",
                        BusinessObjectSet = "secBizObjProperties",
                        CustomProperties = listCustomProps,
                        PropertyName = "secBizObjProperties",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secBizObjProperties.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBizObjProperty",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secBizObjProperties"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secSyncMatchDefObjects"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    // SortBy here uses the related NameComputed field.
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secSyncMatchDefObjects.GuidSyncMatchDefObject" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secSyncMatchDefObjects" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 141,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSyncMatchDefObject",
                        BusinessObjectSet = "secSyncMatchDefObjects",
                        CustomProperties = listCustomProps,
                        PropertyName = "secSyncMatchDefObjects",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secSyncMatchDefObjects.NameComputed",
                        TypeName = "SOLLAVOCoreSecurityModel.secSyncMatchDefObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secSyncMatchDefObjects"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secChilds"))
                {
                    listCustomProps = new List<CustomProperty>();
                    // secChilds and secParent are the two sides of a self-reference on
                    // secBusinessObject. Each one's Fk names the other property.
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secParent" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secChilds.GuidBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });

                    // BusinessObjectKey and BusinessObjectSet name this same entity, so the child
                    // collection holds secBusinessObject records and uses this controller's set in
                    // PathName.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 142,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBusinessObject",
                        BusinessObjectSet = "secBusinessObjects",
                        CustomProperties = listCustomProps,
                        PropertyName = "secChilds",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secChilds.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secBusinessObjects"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secParent"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secChilds" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secParent.GuidBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });

                    // The parent selector uses a list rather than a lookup, and fills it from this
                    // controller's GetAll, shown by Name.
                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 143,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBusinessObject",
                        BusinessObjectSet = "secBusinessObjects",
                        PropertyNavigationKey = "GuidBusinessObject",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.list,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidBusinessObject",
                        CustomProperties = listCustomProps,
                        PropertyName = "secParent",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secParent.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secBusinessObjects"
                    });
                }
                addProperty = allProperties;
                // secWFProcesses and secWFProcesses1 both target the secWFProcesses set. They
                // differ in Fk, PropertyName, SortBy prefix and Order, and PropertyName is what
                // tells them apart.
                if (addProperty || specificProperties.Contains("secWFProcesses"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFProcesses.GuidProcess" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFProcesses" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 144,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFProcess",
                        BusinessObjectSet = "secWFProcesses",
                        CustomProperties = listCustomProps,
                        PropertyName = "secWFProcesses",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFProcesses.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secWFActivityUserLogs"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivityUserLogs.GuidWFActivityUserLog" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivityUserLogs" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 145,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFActivityUserLog",
                        BusinessObjectSet = "secWFActivityUserLogs",
                        CustomProperties = listCustomProps,
                        PropertyName = "secWFActivityUserLogs",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFActivityUserLogs.Comments",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUserLog",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFActivityUserLogs"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secWFProcesses1"))
                {
                    listCustomProps = new List<CustomProperty>();
                    // The second relation to secWFProcesses is reached through the
                    // secBizObjUsersWaiting foreign key, hence the "1" suffix on the property
                    // name.
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBizObjUsersWaiting" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFProcesses1.GuidProcess" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFProcesses" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 146,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFProcess",
                        BusinessObjectSet = "secWFProcesses",
                        CustomProperties = listCustomProps,
                        PropertyName = "secWFProcesses1",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFProcesses1.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secCompAppBizObjects"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompAppBizObjects.GuidCompAppBizObject" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompAppBizObjects" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 147,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompAppBizObject",
                        BusinessObjectSet = "secCompAppBizObjects",
                        CustomProperties = listCustomProps,
                        PropertyName = "secCompAppBizObjects",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompAppBizObjects.TotalDeleted",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompAppBizObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompAppBizObjects"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secBizPropertyDescriptions"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizPropertyDescriptions.GuidBizPropertyDescription" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBizPropertyDescriptions" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 148,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBizPropertyDescription",
                        BusinessObjectSet = "secBizPropertyDescriptions",
                        CustomProperties = listCustomProps,
                        PropertyName = "secBizPropertyDescriptions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secBizPropertyDescriptions.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBizPropertyDescription",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secBizPropertyDescriptions"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secNoSQLLogs"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secNoSQLLogs.GuidNoSQLLog" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secNoSQLLogs" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 149,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secNoSQLLog",
                        BusinessObjectSet = "secNoSQLLogs",
                        CustomProperties = listCustomProps,
                        PropertyName = "secNoSQLLogs",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secNoSQLLogs.Message",
                        TypeName = "SOLLAVOCoreSecurityModel.secNoSQLLog",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secNoSQLLogs"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secNoSQLMovements"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secNoSQLMovements.GuidNoSQLMovement" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secNoSQLMovements" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 150,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secNoSQLMovement",
                        BusinessObjectSet = "secNoSQLMovements",
                        CustomProperties = listCustomProps,
                        PropertyName = "secNoSQLMovements",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secNoSQLMovements.ItemsForBulk",
                        TypeName = "SOLLAVOCoreSecurityModel.secNoSQLMovement",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secNoSQLMovements"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secReusableStoragePrimary"))
                {
                    listCustomProps = new List<CustomProperty>();
                    // Two separate lookups point at secReusableCatalogValues, each through a
                    // different foreign key. Both are shown by Title.
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObjects2" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableStoragePrimary.GuidReusableCatalogValue" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 151,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secReusableCatalogValue",
                        BusinessObjectSet = "secReusableCatalogValues",
                        PropertyNavigationKey = "GuidReusableCatalogValue",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.lookup,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidReusableCatalogValue",
                        CustomProperties = listCustomProps,
                        PropertyName = "secReusableStoragePrimary",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secReusableStoragePrimary.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues"
                    });
                }
                addProperty = allProperties;
                // This has the same lookup settings as secReusableStoragePrimary. Only Fk,
                // PropertyName, FiltrablePropertyPathName, Order and SortBy differ.
                if (addProperty || specificProperties.Contains("secReusableStorageForGet"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObjects" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableStorageForGet.GuidReusableCatalogValue" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 152,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secReusableCatalogValue",
                        BusinessObjectSet = "secReusableCatalogValues",
                        PropertyNavigationKey = "GuidReusableCatalogValue",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.lookup,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidReusableCatalogValue",
                        CustomProperties = listCustomProps,
                        PropertyName = "secReusableStorageForGet",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secReusableStorageForGet.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secContents"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents.GuidContent" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 153,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secContent",
                        BusinessObjectSet = "secContents",
                        CustomProperties = listCustomProps,
                        PropertyName = "secContents",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secContents.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secContent",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secContents"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("secContentBusinessObjects"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "Fk", Value = "secBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContentBusinessObjects.GuidContentBusinessObject" });
                    listCustomProps.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContentBusinessObjects" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 154,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secContentBusinessObject",
                        BusinessObjectSet = "secContentBusinessObjects",
                        CustomProperties = listCustomProps,
                        PropertyName = "secContentBusinessObjects",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secContentBusinessObjects.GuidContent",
                        TypeName = "SOLLAVOCoreSecurityModel.secContentBusinessObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secContentBusinessObjects"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("PluralName"))
                {
                    listCustomProps = new List<CustomProperty>();
                    // Properties marked ComputedLinq are computed values, not stored columns.
                    // PluralName, CanRead and CanCreate are hidden again in Edit mode.
                    listCustomProps.Add(new CustomProperty { Name = "ComputedLinq", Value = "true" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 155,
                        CustomProperties = listCustomProps,
                        PropertyName = "PluralName",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PluralName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                // CanRead and CanCreate are Booleans built like PluralName, each with its own
                // one-entry ComputedLinq list.
                if (addProperty || specificProperties.Contains("CanRead"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "ComputedLinq", Value = "true" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 156,
                        CustomProperties = listCustomProps,
                        PropertyName = "CanRead",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CanRead",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                addProperty = allProperties;
                if (addProperty || specificProperties.Contains("CanCreate"))
                {
                    listCustomProps = new List<CustomProperty>();
                    listCustomProps.Add(new CustomProperty { Name = "ComputedLinq", Value = "true" });

                    displayProperties.Add(new PropertyDefinition
                    {
                        Order = 157,
                        CustomProperties = listCustomProps,
                        PropertyName = "CanCreate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CanCreate",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                // Stores the list so later calls return the same instance. Changes a caller makes
                // to IsHidden on these objects persist across calls on this controller.
                _properties = displayProperties;
                return _properties;
            }
            // Every call after the first returns the cached list, so uiModel, decripted, id and
            // specificProperties have no effect from then on.
            return _properties;
        }

        SOLLAVO.Core.Api.ControllerEventArgs<secBusinessObjectModel> e = null;

        /// <summary>
        /// Per-instance cache for GetProperties. It is null until the first call fills it and is
        /// not reset anywhere in this class.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Runs the layout hook, then applies the AllFields override, so a request asking for all
        /// fields sees every property whatever the hook hid.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secBusinessObjectModel> uiModel)
        {
            // _e wraps uiModel so that OnVirtualLayoutSettings can change the UIModel or replace
            // it before it is handed back.
            MyEventArgs<UIModel<secBusinessObjectModel>> _e = new MyEventArgs<UIModel<secBusinessObjectModel>>()
            {
                UIModel = uiModel
            };
            OnVirtualLayoutSettings(this, _e);

            // AllFields makes every property visible, including ones hidden by definition such as
            // GuidBusinessObject.
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
            {
                // All three checks are needed, in this order: ContextRequest or its ApiWrapper may
                // be null, and AllFields is read only when both exist.
                _e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (_e != null)
            {
                // A hook that assigns a new UIModel to _e replaces the caller's uiModel through
                // the ref parameter.
                uiModel = _e.UIModel;
            }
        }


        /// <summary>
        /// Runs a paged, ordered query through the business layer and binds each record to a model.
        /// The models are returned inside a List-mode UIModel that has been through Showing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secBusinessObjectModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest = null, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // Worked example: filter "a%20b" decodes to "a b", and a request with ?q=c turns it
            // into "a bc". A missing or empty q leaves the decoded filter as it is, and with no
            // Request, q is not read.
            if (this.Request != null) if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter += this.Request.Query["q"].ToString();

            // Without a context, a new one is created around the ambient current context instead
            // of taking one from the request.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            // The use mode from GetUseMode is passed through, so results follow the same mode
            // applied to the UI model.
            var response = secBusinessObjectsBR.Instance.GetBy(filter,
            pageSize,
            page,
            orderBy,
            orderDir, GetUseMode(),
            contextRequest,
            extraParams
            );
            secBusinessObjectModel model = null;
            var models = new List<secBusinessObjectModel>();
            // Models are added in the order the business layer returned the records, so orderBy
            // and orderDir carry through to Items.
            foreach (secBusinessObject BO in response)
            {
                model = new secBusinessObjectModel();
                // BO to model
                model.Bind(BO);
                models.Add(model);
            }
            // List context: only Name, UpdatedDate and GuidBusinessObject are forced visible here.
            UIModel<secBusinessObjectModel> uiModel = this.GetContextModel(UIModelContextTypes.List, null);
            // Items is set before Showing runs, so the layout hook sees this page's records.
            uiModel.Items = models;

            // Showing may replace uiModel as a whole through the ref parameter.
            Showing(ref uiModel);

            return uiModel;

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest = null, params object[] extraParams)
        {
            // Shares the whole list pipeline, including the "q" handling and the layout hook, and
            // returns only the items.
            UIModel<secBusinessObjectModel> response = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            // Only Items is returned; UseMode, SortBy and property visibility on the UIModel are
            // discarded.
            return response.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel GetByKey(String id,
        SOLLAVO.Core.My.ContextRequest contextRequest, bool dec
        )
        {
            // Overload with no includes string: related data is loaded only as the business layer
            // does by default.
            return this.GetByKey(id, null, contextRequest, dec);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel GetByKey(String id, string includes, bool dec
        )
        {
            // Overload without a context; one is taken from the current request further down.
            return this.GetByKey(id, includes, null, dec);
        }
        /// <summary>
        /// Turns an id into a bound model. The id is read as a plain Guid when dec is true, or
        /// decoded by GetPropertyKey when dec is false. The record is then loaded with the current
        /// use mode and the optional includes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel GetByKey(String id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec
        )
        {
            secBusinessObjectModel model = null;
            SOLLAVO.Core.Api.ControllerEventArgs<secBusinessObjectModel> e = null;
            // Encrypted keys travel with "/" written as "-" so they can sit in a URL path. This
            // restores the slashes before decoding. It is used only when dec is false.
            var keyBo = id.Replace("-", "/");
            // id must be non-null on both paths, because id.Replace above runs before dec is
            // checked and would throw NullReferenceException.
            bool cancel = false;
            secBusinessObjectModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {

                Guid keyId = Guid.Empty;
                // With dec true, id must already be a plain Guid string. new Guid throws
                // FormatException on any other text, and ArgumentNullException on null.
                if (dec == true)
                {
                    // Worked example: with dec true, id 3f2504e0-4f89-11d3-9a0c-0305e82c3301 is
                    // parsed as given. keyBo, which holds that text with each hyphen turned into a
                    // slash, is not used on this path.
                    keyId = new Guid(id);
                }
                else
                {
                    // The decoded key must also be valid Guid text, or new Guid throws.
                    keyId = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(keyBo, null));
                }

                // The model is created before the lookup but is returned only if a record is
                // found.
                model = new secBusinessObjectModel();

                // A context is fetched from the request only when the caller supplied none.
                if (contextRequest == null)
                {
                    contextRequest = this.GetContextRequest();
                }
                // includes is forwarded as given. The overload that takes a context and no
                // includes passes null here.
                var response = secBusinessObjectsBR.Instance.GetByKey(keyId,
                       GetUseMode(), contextRequest, includes);
                // A key with no matching record yields null rather than an empty model. Callers
                // such as ApiGetByKeyJson pass that null on as the response payload.
                if (response != null) model.Bind(response); else return null;



            }
            else
            {
                model = item;
            }
            // Anything returned from here describes an existing record, so IsNew is always
            // cleared.
            model.IsNew = false;
            return model;
        }


        /// <summary>
        /// Default overload used by the base class. It passes decript false and id null, so the
        /// property definitions are built or reused without decryption.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secBusinessObjectModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }
        /// <summary>
        /// Builds the UIModel for one form mode. It sets the entity and route identifiers, the
        /// property definitions and default sorting, then applies per-mode visibility and finally
        /// SetDefaultProperties.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secBusinessObjectModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secBusinessObjects.secBusinessObjectModel model, bool decript, System.Guid? id)
        {
            // Entity and routing identifiers used by the UI; they must match the area and
            // controller route names.
            UIModel<secBusinessObjectModel> result = new UIModel<secBusinessObjectModel>(true, "secBusinessObjects");
            // UseMode is read from the same GetUseMode that the list and key queries pass to the
            // business layer.
            result.UseMode = this.GetUseMode();
            result.Controller = this;
            result.OverrideApp = GetOverrideApp();
            result.ContextType = formMode;

            result.Id = "secBusinessObject";
            result.ModuleKey = "SOLLAVOCoreSecurity";
            result.ModuleNamespace = "SOLLAVO.Core.Security";
            result.EntityKey = "secBusinessObject";
            result.EntitySetName = "secBusinessObjects";
            result.AreaAction = "SOLLAVOCoreSecurity";
            result.ControllerAction = "secBusinessObjects";
            // PropertyKeyName names GuidBusinessObject, the property whose definition carries
            // SystemProperty UniqueIdentifier and IsRequired.
            result.PropertyKeyName = "GuidBusinessObject";
            // Goes through the cached property list, so decript and id only matter on this
            // instance's first call.
            result.Properties = this.GetProperties(result, decript, id);
            // The default list order is most recently updated first.
            result.SortBy = "UpdatedDate";
            result.SortDirection = UIModelSortDirection.Desc;


            // Show, ModalList, ModalEntity and any mode without a case keep the visibility the
            // definitions already have.
            switch (formMode)
            {
                // Worked example for New: GuidModule, a foreign key, keeps its state.
                // GuidBusinessObject, hidden by its definition, is unhidden and stays visible.
                // CreatedDate is unhidden and then hidden again by SetHide. ToList copies the
                // list, not the definitions, so IsHidden is set on the same objects held in
                // result.Properties.
                case UIModelContextTypes.New:
                    // In New mode, first unhide every property that is neither a foreign key nor
                    // "Id". The next statement then re-hides the system-managed ones, so the two
                    // steps must stay in this order.
                    result.Properties.ToList().Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(
                        p => p.IsHidden = false);

                    // System-set values such as created date, updated date, updated by and Bytes
                    // are hidden on a new form. UniqueIdentifier is excluded from this, so
                    // GuidBusinessObject keeps the visibility from the step above.
                    result.Properties.ToList().Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.UniqueIdentifier).ToList().ForEach(p => result.SetHide(p.PropertyName));
                    break;
                // Worked example for Edit: SystemProperty is nullable, and null !=
                // UniqueIdentifier is true, so plain fields pass the filter. CreatedDate,
                // UpdatedDate, UpdatedBy and Bytes also pass and become visible.
                // GuidBusinessObject and the four foreign keys keep their state.
                case UIModelContextTypes.Edit:

                    // In Edit mode, the key property (UniqueIdentifier), foreign keys and "Id"
                    // keep their existing hidden state. Everything else is made visible.
                    result.Properties.ToList().Where(p => p.SystemProperty != SystemProperties.UniqueIdentifier &&
                    !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(
                        p => p.IsHidden = false);

                    // Find returns null when a property is absent, so these three lines need
                    // PluralName, CanRead and CanCreate in the cached list. If GetProperties first
                    // ran with a specificProperties set that left any of them out, this throws
                    // NullReferenceException.
                    result.Properties.Find(p => p.PropertyName == "PluralName").IsHidden = true;
                    result.Properties.Find(p => p.PropertyName == "CanRead").IsHidden = true;
                    result.Properties.Find(p => p.PropertyName == "CanCreate").IsHidden = true;
                    break;

                case UIModelContextTypes.Show:
                    break;

                case UIModelContextTypes.ModalList:
                case UIModelContextTypes.ModalEntity:

                    break;
                case UIModelContextTypes.List:
                    // Unlike the Edit branch, these lookups are null-checked, so List mode works
                    // with a reduced property set. Name, UpdatedDate and GuidBusinessObject are
                    // forced visible in lists; GuidBusinessObject is otherwise hidden by its
                    // definition.
                    if (result.Properties.Find(p => p.PropertyName == "Name") != null) result.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    if (result.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) result.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    if (result.Properties.Find(p => p.PropertyName == "GuidBusinessObject") != null) result.Properties.Find(p => p.PropertyName == "GuidBusinessObject").IsHidden = false;

                    break;
            }

            // SetDefaultProperties runs after the per-mode visibility changes, so it sees their
            // result.
            SetDefaultProperties(result);

            // Callers such as GetByForShow fill Items on the returned model; this method does not
            // set Items.
            return result;
        }


#endregion

    }
}
#pragma warning restore CS1591
