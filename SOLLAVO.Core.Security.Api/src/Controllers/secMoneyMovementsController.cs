/*
 * Exposes money-movement records through an ASP.NET Core API controller, converting between
 * secMoneyMovementModel and secMoneyMovement business objects and handing persistence to
 * secMoneyMovementsBR.Instance. The create, bulk create, count, key lookup, delete and update
 * overrides turn wrapper input into business-layer calls and wrap the outcome in success or error
 * responses. Reads go from GetBy to GetByForShow, which fetches business objects, binds each into
 * a model and attaches the models to a list-context UIModel built by GetContextModel.
 * GetContextModel depends on GetProperties, which builds the property definitions once per
 * instance, caches them in _properties and then has their IsHidden flags adjusted per form mode.
 * Key strings arrive in a URL form where "-" stands in for "/", and are turned back before being
 * parsed as Guids.
 */
using System.Collections.Generic;
using SOLLAVO.Core.Api;
using Microsoft.AspNetCore.Mvc;
using System;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using System.IO;
using System.Web;
using System.Linq;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secMoneyMovements;
using SOLLAVO.Core.Security.BusinessObjects;
using System.Linq.Expressions;

namespace SOLLAVO.Core.Security.Api.Controllers
{
        /// <summary>
        /// Attribute routing joins the area name with the class name minus its Controller suffix,
        /// so actions sit under the prefix "SOLLAVOCoreSecurity/secMoneyMovements". The base class
        /// is closed over secMoneyMovementModel, which fixes the model type that every override
        /// below receives and returns.
        /// </summary>
        [Area("SOLLAVOCoreSecurity")]
        [Route("[area]/[controller]")]
        [ApiController]
	public class secMoneyMovementsController: ControllerBase<secMoneyMovementModel>

    {
        /// <summary>
        /// Each method below that needs event arguments declares its own parameter or local named
        /// e, which hides this field inside that method.
        /// </summary>
        ControllerEventArgs<secMoneyMovementModel> e = null;
        /// <summary>
        /// Cache for the property definitions built by GetProperties. It starts null, is filled on
        /// the first call and is then returned as the same list object on every later call made
        /// through this controller instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
        #region "override events"

        /// <summary>
        /// IgnoreApi keeps each member marked this way out of ApiExplorer metadata, so tools that
        /// describe the API from it, such as Swagger generators, do not list them. This hook is
        /// empty, so showing the filter UI adds nothing here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMoneyMovementModel>> e)
        {

        }

        /// <summary>
        /// Empty hook: nothing is added to or removed from the export actions at this point.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMoneyMovementModel>> e)
        {

        }
        /// <summary>
        /// Empty hook: a download goes ahead with the context action model as passed in, untouched
        /// by this controller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMoneyMovementModel>> e)
        {

        }

        /// <summary>
        /// Empty hook: the UIModel is not altered here. Showing below calls a different hook,
        /// OnVirtualLayoutSettings.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMoneyMovementModel>> e)
        {

        }

        /// <summary>
        /// Empty hook for UI settings, so no per-entity settings are applied.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMoneyMovementModel>> e)
        {

        }

        /// <summary>
        /// Returns the ValidResult already carried by the event arguments, unchanged, so this
        /// controller adds no authorization rule of its own. The nullable bool lets that value be
        /// null as well as true or false.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        #endregion


        #region "Generated API"

        /// <summary>
        /// Turns the posted model into a business object and creates it through the business layer
        /// with the given context. The response is built from the object Create returns rather than
        /// from the posted model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(Entities.ApiWrapperCreate<secMoneyMovementModel> data, ContextRequest contextRequest)
        {
            // A null data.Item throws here before Create is reached, and nothing in this method
            // catches a failure from Create either.
            secMoneyMovement bo = secMoneyMovementsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // With no ReturnType the response has no payload. "key" returns only the new Id, and
            // any other value returns the whole created model.
            if (data.ReturnType != null)
            {
                secMoneyMovementModel newItem = new secMoneyMovementModel(bo);
                // The comparison is ordinal and case-sensitive. ReturnType "key" returns only
                // newItem.Id, while "Key" or "KEY" falls to the else branch and returns the full
                // model.
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, newItem.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, newItem);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }

        /// <summary>
        /// Unlike ApiCreateGen, this reads data.Items rather than data.Item, and it always replies
        /// with an empty success payload whatever ReturnType says.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(Entities.ApiWrapperCreate<secMoneyMovementModel> data, ContextRequest contextRequest)
        {
            List<secMoneyMovement> list = new List<secMoneyMovement>();
            // All items are converted first and then passed in one CreateBulk call. An empty Items
            // list still reaches CreateBulk, and a null Items list throws here.
            foreach (secMoneyMovementModel model in data.Items)
            {
                 list.Add(model.GetBusinessObject());
            }
            // One call covers the whole batch. There is no try block, so an exception from
            // CreateBulk propagates to whatever invoked this override instead of becoming an error
            // response.
            secMoneyMovementsBR.Instance.CreateBulk(list, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Forwards every argument unchanged to GetByJson, which adds the context fallback and the
        /// REST-only error handling around GetByJsonBase.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Hidden from the API description like the overrides, but callable from derived code. All
        /// querying is handed to GetByJsonBase.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Any context lacking a company or user is replaced wholesale by the request's own
            // context, so partial contexts are never passed down.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                // The replacement comes from GetContextRequest, the same source the main GetByKey
                // overload falls back to.
                contextRequest = GetContextRequest();
            }

            // Non-REST callers get exceptions propagated. REST callers get them folded into a JSON
            // error body that holds a generic error message.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }

            // This makes the same call as the non-REST branch. Only the try block differs, so a
            // successful call behaves the same for both kinds of caller.
            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {
                // This error body is built directly with Json, while ApiDeleteGen and ApiUpdateGen
                // build their REST errors through ResolveApiResponse. The caught exception itself
                // is not kept.
                return Json(new { status = "error", error = "exception", message = "An error occurred while processing the request." });
            }

        }

        /// <summary>
        /// Passes filter and contextRequest to GetCount exactly as received. Unlike GetByForShow,
        /// the filter is not URL-decoded and no "q" value is appended. Unlike GetByJson, a null
        /// context is not replaced before the call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int count = secMoneyMovementsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Looks up with dec set to true, so id must already be plain Guid text in the 36-character
        /// hyphenated form, and the "-" to "/" rewrite plays no part on that path. An unknown key
        /// makes GetByKey return null, which is still sent with status "success" and a null
        /// payload. Malformed text throws FormatException out of this method.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            secMoneyMovementModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Deletes the whole list in one Delete call, so the business layer gets every item at once
        /// rather than one by one. Non-REST callers get plain text "ok" on success but a
        /// JSON-encoded string on failure, so they must accept two content types.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secMoneyMovementModel> models, ContextRequest contextRequest)
        {
            List<secMoneyMovement> businessObject = new List<secMoneyMovement>();
            foreach (var model in models)
            {
                businessObject.Add(model.GetBusinessObject());
            }
            try
            {
                // All models are converted before the try block. A conversion failure therefore
                // escapes this method's error handling, while delete failures are reported as an
                // error response or JSON text.
                secMoneyMovementsBR.Instance.Delete(businessObject, contextRequest);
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
        /// Writes each model back one call at a time. The mode check and the saves both sit inside
        /// the try block, so a null contextRequest or CustomQuery throws NullReferenceException
        /// there and becomes the same error response as a failed save.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secMoneyMovementModel> models, ContextRequest contextRequest)
        {
            List<secMoneyMovement> businessObject = new List<secMoneyMovement>();
            foreach (var model in models)
            {
                businessObject.Add(model.GetBusinessObject());
            }
            try
            {
                // When the query names specific properties, only those fields are written through
                // UpdateAgile. Otherwise the whole object is updated. Each item is saved
                // separately, so a failure partway leaves the earlier items already saved.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // The choice is made once for the whole batch. When SpecificProperties holds
                    // one or more names, every item goes through UpdateAgile and none through
                    // Update.
                    foreach (var bo in businessObject)
                    {
                        secMoneyMovementsBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else
                {
                    foreach (var bo in businessObject)
                    {
                        secMoneyMovementsBR.Instance.Update(bo, contextRequest);
                    }
                }

                // The response is built only after every item has been saved.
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

        private void Validations(secMoneyMovementModel model)
        {
        }  
        #endregion

        /// <summary>
        /// Returns its argument unchanged and applies no check.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
          
        /// <summary>
        /// Loads every record sorted by Comments and binds each one into a new model, keeping the
        /// order the business layer returns. No page size is passed, so the whole set comes back in
        /// one list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secMoneyMovementModel> GetAll()
        {
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.OrderBy = "Comments";
            contextRequest.CustomQuery.SortDirection = SortDirection.ASC;
            // An empty filter requests every record, ordered by Comments ascending. This ignores
            // the request's user and company, because a fresh ContextRequest is used.
            List<secMoneyMovement> bo = secMoneyMovementsBR.Instance.GetBy("", contextRequest);
            List<secMoneyMovementModel> list = new List<secMoneyMovementModel>();
            secMoneyMovementModel model = null;
            foreach (var item in bo)
            {
                // Each record gets a fresh model. Reusing one instance would leave every list
                // entry pointing at the last record bound.
                model = new secMoneyMovementModel();
                model.Bind(item);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// Shortcut overload with no decrypted key and no id, so an "id" route value, if present,
        /// goes through the encoded-key branch.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds one PropertyDefinition per field, in the order given by their Order values. Every
        /// block has the same shape: a guard that tests filter mode or a named property, a fresh
        /// CustomProperties list, then the definition added to items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            //properties containing one or more propertyNames couldn't be displayed on filter
            bool filterableProperties = true;
            // Naming any specific property switches to selection mode, where only the named
            // properties are added. Passing null or an empty array adds all of them and keeps them
            // usable in filters.
            if (specificProperties != null && specificProperties.Count()>0)
            {
                // Example: specificProperties {"Amount", "Comments"} sets this to false. On a
                // first call only the Amount and Comments blocks then run, and the list holds two
                // definitions with Order 101 and 102.
                filterableProperties = false;
            }

            // Every block below replaces this with a new list before adding to it, so no two
            // definitions share a CustomProperties list.
            List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

            // Only the first call builds the definitions. A non-null _properties short-circuits
            // everything below, including the filterableProperties choice.
            if (_properties == null)
            {
                // Each guarded block below appends to this list. Its final content depends on
                // filterableProperties and on which names specificProperties holds.
                List<PropertyDefinition> items = new List<PropertyDefinition>();

                // The route or query "id" is only rewritten here and not read again in this
                // method. When it is encoded, "-" stands in for "/" and is turned back before the
                // key is resolved for "GuidMovement".
                string keyValue = GetRouteDataOrQueryParam("id");
                // A missing id leaves keyValue null and skips both rewrites.
                if (keyValue!=null)
                {
                    if (!decripted)
                    {
                        keyValue = Utils.GetPropertyKey(keyValue.Replace("-", "/"), "GuidMovement");
                    }
                    else
                    {
                        // With decripted set, the route value is replaced only when an id was
                        // supplied. Otherwise the raw route value stays.
                        if (id.HasValue)
                            keyValue = id.Value.ToString();
                    }
                }


                // specificProperties is dereferenced only when filterableProperties is false, and
                // that happens only when it is non-null. So the Contains calls in this guard and
                // in every later one never receive a null array.
                if (filterableProperties || specificProperties.Contains("ChargeOrPayment"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
// ChargeOrPayment has no stored column. It is computed from whether the secUser navigation is
// null, giving "__payment__" when it is null and "__charge__" otherwise. The quotes are
// HTML-escaped because the value is carried as markup-safe text.
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "ComputedLinq",
Value = "(p.secUser == null ? &quot;__payment__&quot;: &quot;__charge__&quot; )"
});


// Order 100 puts the computed field first. It sets Nullable but not IsRequired, and it is the
// field the Add branch of GetContextModel hides again.
items.Add(new PropertyDefinition
{
    Order = 100,
    CustomProperties = customProperties,
    PropertyName = "ChargeOrPayment",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "ChargeOrPayment",
    TypeName = "String",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});








                }

                // Contains uses default string equality, which is case-sensitive, so asking for
                // "amount" does not select this block.
                if (filterableProperties || specificProperties.Contains("Amount"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
// Amount is the only definition given a SimpleListVisibility entry.
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "SimpleListVisibility",
Value = "true"
});


// Amount is required and typed Decimal. List mode un-hides it along with Comments, UpdatedDate and
// GuidMovement.
items.Add(new PropertyDefinition
{
    Order = 101,
    CustomProperties = customProperties,
    PropertyName = "Amount",
    MaxLength = 0,
    IsRequired = true,
    IsDefaultProperty = false,
    SortBy = "Amount",
    TypeName = "Decimal",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});








                }

                // Comments is the only field marked IsDefaultProperty and the only one with a
                // nonzero MaxLength, 255. GetAll also sorts by it.
                if (filterableProperties  || specificProperties.Contains("Comments"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
items.Add(new PropertyDefinition
{
    Order = 102,
    CustomProperties = customProperties,
    PropertyName = "Comments",
    MaxLength = 255,
    IsRequired = true,
    IsDefaultProperty = true,
    SortBy = "Comments",
    TypeName = "String",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});








                }

                // GuidMovement starts hidden and is the primary key. Traced through
                // GetContextModel: List un-hides it, and Add skips primary keys, so there it stays
                // hidden. Edit un-hides it in its first pass, and its second pass skips the key,
                // so there it stays visible.
                if (filterableProperties || specificProperties.Contains("GuidMovement"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
{
    Order = 103,
    CustomProperties = customProperties,
    PropertyName = "GuidMovement",
    MaxLength = 0,
    IsRequired = true,
    IsHidden = true,
    SystemProperty = SystemProperties.PrimaryKey,
    IsDefaultProperty = false,
    SortBy = "GuidMovement",
    TypeName = "Guid",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                // DateMovement has no SystemProperty, so the Edit branch leaves it visible for
                // editing, unlike the audit fields that follow.
                if (filterableProperties  || specificProperties.Contains("DateMovement"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
{
    Order = 104,
    CustomProperties = customProperties,
    PropertyName = "DateMovement",
    MaxLength = 0,
    IsRequired = true,
    IsDefaultProperty = false,
    SortBy = "DateMovement",
    TypeName = "DateTime",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                // IsUpdatedDate and SystemProperty both mark this as the update timestamp.
                // GetContextModel also sorts list screens by this property name.
                if (filterableProperties || specificProperties.Contains("UpdatedDate"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

// UpdatedDate uses Order 128, out of step with the 100–122 sequence of its neighbours, so it sorts
// after every other field wherever Order drives layout.
items.Add(new PropertyDefinition
{
    Order = 128,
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

                // UpdatedBy, CreatedBy, CreatedDate, UpdatedDate and Bytes carry SystemProperty
                // values, so Edit passes each of them to SetHide. Add does not exclude them, so
                // they are un-hidden there.
                if (filterableProperties || specificProperties.Contains("UpdatedBy"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
items.Add(new PropertyDefinition
{
    Order = 106,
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

                // Typed Guid like UpdatedBy. Both are nullable and neither is required.
                if (filterableProperties || specificProperties.Contains("CreatedBy"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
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

                // A nullable DateTime. With Order 108 it sorts ahead of the raw foreign keys.
                if (filterableProperties || specificProperties.Contains("CreatedDate"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
{
    Order = 108,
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

                // The six definitions marked IsForeignKey, from here through
                // GuidMoneyMovementType, are skipped by both the Add and Edit un-hide passes. They
                // therefore keep whatever IsHidden value they already have.
                if (filterableProperties || specificProperties.Contains("GuidUserPayment"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
items.Add(new PropertyDefinition
{
    Order = 109,
    IsForeignKey = true,
    CustomProperties = customProperties,
    PropertyName = "GuidUserPayment",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "GuidUserPayment",
    TypeName = "Guid",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                // Same shape as GuidUserPayment: a nullable Guid marked IsForeignKey, with an
                // empty CustomProperties list.
                if (filterableProperties || specificProperties.Contains("GuidCompanyAdd"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
{
    Order = 110,
    IsForeignKey = true,
    CustomProperties = customProperties,
    PropertyName = "GuidCompanyAdd",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "GuidCompanyAdd",
    TypeName = "Guid",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                if (filterableProperties || specificProperties.Contains("GuidCompanyCharge"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
{
    Order = 111,
    IsForeignKey = true,
    CustomProperties = customProperties,
    PropertyName = "GuidCompanyCharge",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "GuidCompanyCharge",
    TypeName = "Guid",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                if (filterableProperties || specificProperties.Contains("GuidUserCharge"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
items.Add(new PropertyDefinition
{
    Order = 112,
    IsForeignKey = true,
    CustomProperties = customProperties,
    PropertyName = "GuidUserCharge",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "GuidUserCharge",
    TypeName = "Guid",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                if (filterableProperties || specificProperties.Contains("GuidUserAdd"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
{
    Order = 113,
    IsForeignKey = true,
    CustomProperties = customProperties,
    PropertyName = "GuidUserAdd",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "GuidUserAdd",
    TypeName = "Guid",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                // This name also appears as the PropertyNavigationKey and GetMethodDisplayValue of
                // the secMoneyMovementType definition further down.
                if (filterableProperties || specificProperties.Contains("GuidMoneyMovementType"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
items.Add(new PropertyDefinition
{
    Order = 114,
    IsForeignKey = true,
    CustomProperties = customProperties,
    PropertyName = "GuidMoneyMovementType",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "GuidMoneyMovementType",
    TypeName = "Guid",
    IsNavigationProperty = false,
    IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/"
});




                }

                // Bytes is typed Int32 and tagged SystemProperties.Bytes, so Edit passes it to
                // SetHide along with the audit fields.
                if (filterableProperties || specificProperties.Contains("Bytes"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

items.Add(new PropertyDefinition
{
    Order = 115,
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

                // The only collection navigation here. Unlike the single-valued ones below, it
                // sets none of the PropertyNavigation or GetMethod fields.
                if (filterableProperties || specificProperties.Contains("secMemberModuleCompCovers"))
                {customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

// Every navigation definition gets the same three entries: Fk, FiltrablePropertyPathName and
// BusinessObjectSetName. The filter path joins the navigation name with a key name, as in
// secUser.GuidUser.
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "Fk",
Value = "secMoneyMovement"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "FiltrablePropertyPathName",
Value = "secMemberModuleCompCovers.GuidMemModuleCompCover"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "BusinessObjectSetName",
Value = "secMemberModuleCompCovers"
});


// IsNavigationPropertyMany is true only here. PathName extends the module path with the set name,
// as in every navigation definition.
items.Add(new PropertyDefinition
{
    Order = 116,
    ModuleKey = "SOLLAVOCoreSecurity",
    BusinessObjectKey = "secMemberModuleCompCover",
    BusinessObjectSet = "secMemberModuleCompCovers",
    CustomProperties = customProperties,
    PropertyName = "secMemberModuleCompCovers",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "secMemberModuleCompCovers.GuidMemberModuleComp",
    TypeName = "SOLLAVOCoreSecurityModel.secMemberModuleCompCover",
    IsNavigationProperty = true,
IsNavigationPropertyMany = true,
    PathName = "SOLLAVOCoreSecurity/secMemberModuleCompCovers"
});






                }

                // Single-valued navigation to secMoneyMovementType in the secMoneyMovementTypes
                // set.
                if (filterableProperties || specificProperties.Contains("secMoneyMovementType"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "Fk",
Value = "secMoneyMovements"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "FiltrablePropertyPathName",
Value = "secMoneyMovementType.GuidMoneyMovementType"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "BusinessObjectSetName",
Value = "secMoneyMovementTypes"
});


// A Complex navigation that names GetAll, with empty parameters, as its get method, NameKey as
// display text and GuidMoneyMovementType as display value. SortBy uses the same NameKey path, so
// sorting by this column orders by the displayed text.
items.Add(new PropertyDefinition
{
    Order = 117,
    ModuleKey = "SOLLAVOCoreSecurity",
    BusinessObjectKey = "secMoneyMovementType",
    BusinessObjectSet = "secMoneyMovementTypes",
    PropertyNavigationKey = "GuidMoneyMovementType",
    PropertyNavigationText = "NameKey",
    NavigationPropertyType = NavigationPropertyTypes.Complex,
    GetMethodName = "GetAll",
    GetMethodParameters = "",
    GetMethodDisplayText = "NameKey",
    GetMethodDisplayValue = "GuidMoneyMovementType",
    CustomProperties = customProperties,
    PropertyName = "secMoneyMovementType",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "secMoneyMovementType.NameKey",
    TypeName = "SOLLAVOCoreSecurityModel.secMoneyMovementType",
    IsNavigationProperty = true,
IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/secMoneyMovementTypes"
});









                }

                // Same pattern for secUserPayment, except that the display text and sort path use
                // Comments.
                if (filterableProperties || specificProperties.Contains("secUserPayment"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "Fk",
Value = "secMoneyMovements"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "FiltrablePropertyPathName",
Value = "secUserPayment.GuidUserPayment"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "BusinessObjectSetName",
Value = "secUserPayments"
});


items.Add(new PropertyDefinition
{
    Order = 118,
    ModuleKey = "SOLLAVOCoreSecurity",
    BusinessObjectKey = "secUserPayment",
    BusinessObjectSet = "secUserPayments",
    PropertyNavigationKey = "GuidUserPayment",
    PropertyNavigationText = "Comments",
    NavigationPropertyType = NavigationPropertyTypes.Complex,
    GetMethodName = "GetAll",
    GetMethodParameters = "",
    GetMethodDisplayText = "Comments",
    GetMethodDisplayValue = "GuidUserPayment",
    CustomProperties = customProperties,
    PropertyName = "secUserPayment",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "secUserPayment.Comments",
    TypeName = "SOLLAVOCoreSecurityModel.secUserPayment",
    IsNavigationProperty = true,
IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/secUserPayments"
});









                }

                // secUser and secUser1 both point at the secUser entity in the secUsers set with
                // identical lookup settings. They differ only in PropertyName, the Fk value, the
                // filter path and SortBy. The ChargeOrPayment expression tests secUser, not
                // secUser1.
                if (filterableProperties || specificProperties.Contains("secUser"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "Fk",
Value = "secMoneyMovements"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "FiltrablePropertyPathName",
Value = "secUser.GuidUser"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "BusinessObjectSetName",
Value = "secUsers"
});


items.Add(new PropertyDefinition
{
    Order = 119,
    ModuleKey = "SOLLAVOCoreSecurity",
    BusinessObjectKey = "secUser",
    BusinessObjectSet = "secUsers",
    PropertyNavigationKey = "GuidUser",
    PropertyNavigationText = "UserName",
    NavigationPropertyType = NavigationPropertyTypes.Complex,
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

                // The Fk value "secMoneyMovements1" and the PropertyName "secUser1" are what tell
                // this definition apart from secUser.
                if (filterableProperties || specificProperties.Contains("secUser1"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "Fk",
Value = "secMoneyMovements1"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "FiltrablePropertyPathName",
Value = "secUser1.GuidUser"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "BusinessObjectSetName",
Value = "secUsers"
});


items.Add(new PropertyDefinition
{
    Order = 120,
    ModuleKey = "SOLLAVOCoreSecurity",
    BusinessObjectKey = "secUser",
    BusinessObjectSet = "secUsers",
    PropertyNavigationKey = "GuidUser",
    PropertyNavigationText = "UserName",
    NavigationPropertyType = NavigationPropertyTypes.Complex,
    GetMethodName = "GetAll",
    GetMethodParameters = "",
    GetMethodDisplayText = "UserName",
    GetMethodDisplayValue = "GuidUser",
    CustomProperties = customProperties,
    PropertyName = "secUser1",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "secUser1.UserName",
    TypeName = "SOLLAVOCoreSecurityModel.secUser",
    IsNavigationProperty = true,
IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/secUsers"
});









                }

                // secCompany and secCompany1 both point at secCompany in the secCompanies set,
                // showing Name and storing GuidCompany.
                if (filterableProperties || specificProperties.Contains("secCompany"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "Fk",
Value = "secMoneyMovements"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "FiltrablePropertyPathName",
Value = "secCompany.GuidCompany"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "BusinessObjectSetName",
Value = "secCompanies"
});


items.Add(new PropertyDefinition
{
    Order = 121,
    ModuleKey = "SOLLAVOCoreSecurity",
    BusinessObjectKey = "secCompany",
    BusinessObjectSet = "secCompanies",
    PropertyNavigationKey = "GuidCompany",
    PropertyNavigationText = "Name",
    NavigationPropertyType = NavigationPropertyTypes.Complex,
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

                // Differs from secCompany only in PropertyName, the Fk value "secMoneyMovements1",
                // the filter path and SortBy.
                if (filterableProperties || specificProperties.Contains("secCompany1"))
                {
customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "Fk",
Value = "secMoneyMovements1"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "FiltrablePropertyPathName",
Value = "secCompany1.GuidCompany"
});
customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty
{
Name = "BusinessObjectSetName",
Value = "secCompanies"
});


items.Add(new PropertyDefinition
{
    Order = 122,
    ModuleKey = "SOLLAVOCoreSecurity",
    BusinessObjectKey = "secCompany",
    BusinessObjectSet = "secCompanies",
    PropertyNavigationKey = "GuidCompany",
    PropertyNavigationText = "Name",
    NavigationPropertyType = NavigationPropertyTypes.Complex,
    GetMethodName = "GetAll",
    GetMethodParameters = "",
    GetMethodDisplayText = "Name",
    GetMethodDisplayValue = "GuidCompany",
    CustomProperties = customProperties,
    PropertyName = "secCompany1",
    MaxLength = 0,
    Nullable = true,
    IsDefaultProperty = false,
    SortBy = "secCompany1.Name",
    TypeName = "SOLLAVOCoreSecurityModel.secCompany",
    IsNavigationProperty = true,
IsNavigationPropertyMany = false,
    PathName = "SOLLAVOCoreSecurity/secCompanies"
});









                }
                
                // The list is cached in _properties on first build, so later calls return it
                // unchanged even when they pass different specificProperties, decripted or id. A
                // first call that asks for only "Amount" leaves every later caller, form modes
                // included, with that one-item list.
                _properties = items;
                // The first caller receives the same list object that has just been cached.
                return items;
            }
            else
            {
                // The same List instance is handed out each time, so adding or removing entries
                // through any UIModel changes it for every later call on this instance.
                return _properties;
            }
        }

        /// <summary>
        /// Wraps the UIModel in event arguments, lets the layout hook work on it, applies the
        /// AllFields override and passes the result back through ref.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secMoneyMovementModel> uiModel)
        {
            MyEventArgs<UIModel<secMoneyMovementModel>> e = new MyEventArgs<UIModel<secMoneyMovementModel>>() { UIModel = uiModel };
            // The layout hook runs before the AllFields override, so a property the hook hides is
            // shown again when AllFields is set.
            OnVirtualLayoutSettings(this, e);
            // When the API wrapper asks for all fields, every property is made visible, overriding
            // the per-mode hiding done in GetContextModel.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach((p) => p.IsHidden = false);
            }

            if (e != null)
            {
                // Copies back the UIModel held in the event arguments, so a hook that swaps in a
                // new UIModel hands it to the caller through ref.
                uiModel = e.UIModel;
            }
        }

        /// <summary>
        /// Example: filter "a%20b" decodes to "a b", and a query value q=c then makes it "a bc".
        /// Any separator must already be part of one of the two strings.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMoneyMovementModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams )
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Without a Request the "q" step is skipped. A missing "q" key yields an empty string,
            // so nothing is appended.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                        filter += Request.Query["q"].ToString();
            // This fallback differs from GetByJson and GetByKey, which use GetContextRequest.
            if (contextRequest == null)
            {
                // When no context is supplied, one is built from the ambient current context
                // rather than from GetContextRequest.
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            // Paging, ordering and extraParams go to the business layer untouched, and GetUseMode
            // supplies the use mode.
            List<secMoneyMovement> bo = secMoneyMovementsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir,  GetUseMode(), contextRequest, extraParams);
            secMoneyMovementModel model = null;
            List<secMoneyMovementModel> list = new List<secMoneyMovementModel>();
            foreach (var item in bo)
            {
                model = new secMoneyMovementModel();
                model.Bind(item);
                list.Add(model);
            }
            // Building the list-context UIModel is also what calls GetProperties, so the first
            // read on an instance decides the cached property list for it.
            UIModel<secMoneyMovementModel> uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = list;
            // Showing runs after Items is set, so the layout hook sees the loaded records.
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Returns only Items, but it still runs the full GetByForShow path, including the UIModel
        /// build and the visibility changes on the shared definitions.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secMoneyMovementModel> GetBy(string filter,  int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest , params object[] extraParams)
        {
            UIModel<secMoneyMovementModel> uiModel =  GetByForShow(filter,  pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        /// <summary>
        /// Passes no includes. The context may be null, and the main overload resolves it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMoneyMovementModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Passes a null context, which the main overload replaces with GetContextRequest once a
        /// lookup runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMoneyMovementModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Resolves the key to a Guid, loads the record through the business layer and binds it
        /// into a new model. It returns null when nothing is found and throws when the key text
        /// cannot be parsed.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMoneyMovementModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secMoneyMovementModel model = null;             
            ControllerEventArgs<secMoneyMovementModel> e = null;             
            // Keys arrive in URL form with "/" replaced by "-", and this restores them before
            // decoding. When dec is true the raw id is parsed directly as a Guid instead.
            string arg = id.Replace("-", "/");
            bool cancel = false;
            secMoneyMovementModel modelNew = null;
            // e is always null at this point, so the cancel and replacement path is never taken
            // and a lookup always runs.
            if (e != null)
            {
                cancel = e.Cancel;
                modelNew = e.Item;
            }
            if (!cancel && modelNew == null)
            {
                // Guid.Empty is only a placeholder, and both branches overwrite it before use.
                Guid guid = Guid.Empty;
                if (dec)
                {
                    // new Guid throws FormatException when the text is not a Guid, and that
                    // exception is not caught here.
                    guid = new Guid(id);
                }
                else
                {
                    // With dec false, the key text comes from Utils.GetPropertyKey on the
                    // slash-restored id, and that result must itself be Guid text or new Guid
                    // throws.
                    guid= new Guid(Utils.GetPropertyKey(arg, null));
                }
                model = new secMoneyMovementModel();
                // The context is resolved only after parsing, so a malformed id throws before any
                // context is built.
                if (contextRequest == null)
            	{
            		contextRequest = GetContextRequest();
            	}
                    
                // includes is passed through as given, and the first overload passes null.
                secMoneyMovement bo = secMoneyMovementsBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                // A missing record returns null before IsNew is set, so callers such as
                // ApiGetByKeyJson receive a null model.
                if (bo != null)
                    model.Bind(bo);
                else
                    return null;
            }
            else
            {
                model = modelNew;
            }
            // A fetched record is marked as existing so that save paths update it instead of
            // inserting it.
            model.IsNew = false;
            return model;
        }

        /// <summary>
        /// The base-facing overload passes no decrypt flag and no id down to the private overload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secMoneyMovementModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secMoneyMovementModel model)
		{
			return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds the UIModel for one form mode: identity settings, the cached property list, a
        /// default sort, then per-mode visibility changes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<secMoneyMovementModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secMoneyMovementModel model, bool decript, Guid? id)
        {
            // The settings below tie the UI model to the "secMoneyMovements" entity set and to
            // this controller's area and name.
            UIModel<secMoneyMovementModel> uiModel = new UIModel<secMoneyMovementModel>(true, "secMoneyMovements");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secMoneyMovement";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secMoneyMovement";
            uiModel.EntitySetName = "secMoneyMovements";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secMoneyMovements";
            // Concatenation gives "HeadersecMoneyMovement" as the header partial view name.
            uiModel.HeaderPartialView = "Header" + uiModel.Id;
            // Matches the definition marked SystemProperties.PrimaryKey in GetProperties and the
            // key name that GetProperties uses to resolve an encoded id.
            uiModel.PropertyKeyName = "GuidMovement";
            // The property list comes from the shared cache, so visibility flags set below mutate
            // the same PropertyDefinition objects that later requests receive.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // List screens default to the most recently updated records first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.DESC;
            switch (formMode)
            {
                // Only these four fields are un-hidden. Every other field keeps whatever IsHidden
                // value it already has.
                case UIModelContextTypes.List:
                    // Each lookup is guarded because a selective property list may not contain the
                    // field. Unlike the Add branch, a missing field here is simply skipped.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Amount")!=null)
                    {
                        // Find runs twice per field. The first call only checks that the field is
                        // present.
                        uiModel.Properties.Find(p => p.PropertyName == "Amount").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "Comments")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Comments").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidMovement")!=null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidMovement").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Add:
                    // In add forms every field except the primary key, foreign keys and "Id" is
                    // shown. ChargeOrPayment is then hidden again because it is derived, not
                    // entered.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach((p) => p.IsHidden = false);
                    // This runs only when ChargeOrPayment is in the list. Find returns null if a
                    // cached or selective list left it out, and the IsHidden assignment then
                    // throws.
                    uiModel.Properties.Find(p => p.PropertyName == "ChargeOrPayment").IsHidden = true;
                    break;
                // Foreign keys are skipped in the first pass, so in Edit they keep their earlier
                // IsHidden value, as in Add.
                case UIModelContextTypes.Edit:
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach((p) => p.IsHidden = false);
                    // Edit forms first show every non-foreign-key field and then hide the system
                    // properties except the key. So audit fields such as CreatedBy, UpdatedDate
                    // and Bytes stay read-only or invisible, and this order must be kept.
                    uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.PrimaryKey ).ToList().ForEach((p) => uiModel.SetHide(p.PropertyName));
                    break;
                // View, SimpleAdd and NoContext change no visibility flags. Definitions keep
                // whatever state they already hold, including GuidMovement's initial IsHidden true
                // if nothing has changed it.
                case UIModelContextTypes.View:
                    break;
                case UIModelContextTypes.SimpleAdd:
                    break;
                case UIModelContextTypes.NoContext:
                    break;
            }
            // Runs last, on the finished UIModel, after the sort order and visibility are set.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
    }
}
