/*
 * Serves module records of the security area over a web API. It turns secModuleModel objects into
 * secModule business objects and back, and every data operation goes through the
 * secModulesBR.Instance singleton. Create, bulk create, delete and update convert the incoming
 * models with GetBusinessObject before calling the business layer, and reads bind each returned
 * business object into a new model. List reads go from GetBy to GetByForShow, which fetches a
 * page, binds it, wraps it in a Union-layout UI model from GetContextModel and passes that model
 * through Showing. GetContextModel takes its field list from GetProperties, which builds the
 * property definitions once per controller instance and keeps them in _properties, so visibility
 * flags set by one call stay on the shared definitions for the next.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secModules;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.IO;
using SOLLAVO.Core.Security.BR;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Area and the route template together resolve requests to the path
    /// SOLLAVOCoreSecurity/secModules. The same area text appears again as ModuleKey and AreaAction
    /// in GetContextModel and as the PathName prefix of each property definition, so renaming the
    /// area here leaves those values unchanged. ApiController turns on the ASP.NET Core API
    /// conventions for this controller, such as an automatic 400 reply when model state is invalid.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secModulesController : ControllerBase<secModuleModel>
    {
        #region Events

        /// <summary>
        /// The overrides in this region have empty bodies and none of them calls the base
        /// implementation, so the filter-showing, export, download, showing and UI-settings hooks
        /// do nothing for this entity. IgnoreApi, which is set on every member of this class, keeps
        /// each member out of API Explorer descriptions, such as generated OpenAPI documents.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secModuleModel>> e)
        {

        }

        /// <summary>
        /// The export hook leaves its event arguments exactly as it received them, so nothing is
        /// added to or removed from the export actions here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secModuleModel>> e)
        {
        }
        /// <summary>
        /// This is the only hook in the region that receives a ContextActionModel instead of a
        /// UIModel. Like the others, it leaves its argument untouched.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secModuleModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secModuleModel>> e)
        {
        }
        /// <summary>
        /// This is separate from OnVirtualLayoutSettings, which Showing calls and which this class
        /// does not override.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secModuleModel>> e)
        {
        }

        #endregion

        /// <summary>
        /// This controller adds no checks of its own, so the authorization outcome is whatever
        /// value the caller placed in e.ValidResult.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Authorization here simply echoes the base result in e.ValidResult, cast to a
            // nullable bool.
            return ((bool?)(e.ValidResult));
        }

        /// <summary>
        /// Creates one module. The incoming model becomes a business object and is handed, with the
        /// request context, to secModulesBR.Instance.Create. The reply is built from the object
        /// Create returns, not from the incoming model, so values set during Create reach the
        /// client. Exceptions from conversion or from Create are not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secModuleModel> data, ContextRequest contextRequest)
        {
            // The created business object is wrapped in a model only when the client asked for a
            // return value. When ReturnType is null, the reply carries no data.
            secModule newItem = secModulesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                // The model is built through the constructor that takes a business object. The
                // read paths in this class use the parameterless constructor followed by Bind
                // instead.
                secModuleModel newModelItem = new secModuleModel(newItem);
                // ReturnType "key" returns only the new Id. Any other non-null value returns the
                // whole model.
                if (data.ReturnType == "key")
                {
                    // The string comparison is ordinal and case-sensitive. A ReturnType of "Key"
                    // or "KEY" does not match here, so the client gets the full model rather than
                    // the Id.
                    return ResolveApiResponse("success", null, null, newModelItem.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, newModelItem);
                }
            }
            else return ResolveApiResponse("success", null, null, null);

        }

        /// <summary>
        /// Creates many modules in one request. ReturnType is never read here, so the reply carries
        /// no data even when the client asks for keys or models. ApiCreateGen, by contrast, honours
        /// that setting.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secModuleModel> data, ContextRequest contextRequest)
        {
            // The business objects are collected first so that CreateBulk receives them as one
            // list, in the same order as data.Items.
            List<secModule> newItems = new List<secModule>();
            // A null Items list throws here. An empty list still calls CreateBulk with no records.
            foreach (secModuleModel model in data.Items)
            {
                newItems.Add(model.GetBusinessObject());
            }
            // All records go to the business layer in one call, after every model has been
            // converted.
            secModulesBR.Instance.CreateBulk(newItems, contextRequest);
            // Success is reported only once CreateBulk returns. Exceptions from conversion or from
            // CreateBulk are not caught in this method, so they leave it before this line and skip
            // the success reply.
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Delegates to GetByJson, which fills in a missing context and handles REST error
        /// wrapping.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        #region GetBy

        /// <summary>
        /// ApiGetByJson relies on this method. It normalises the context and then hands every
        /// paging, sorting and filter argument unchanged to GetByJsonBase.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A request context is rebuilt when it lacks a company or a user, not only when it is
            // null. A partial context passed in is replaced entirely.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();
            // Only REST requests are wrapped. Exceptions on REST calls are turned into a JSON
            // error object carrying a generic error message. Exceptions on other calls propagate
            // to the caller.
            if (!IsRESTRequest) return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else
            {
                try
                {
                    // This is the same call as in the non-REST branch. Only the exception handling
                    // differs, so a successful result is identical for both kinds of request.
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // This error shape, with model, property and value, differs from what
                    // ResolveApiResponse produces. Clients of this endpoint must handle both
                    // shapes.
                    return Json(new { model = "error", property = "exception", value = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// Returns how many modules match the filter. Errors from GetCount are not caught here, so
        /// they reach the caller as exceptions rather than as a JSON error object.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string is passed through unchanged. Unlike GetByForShow, it is not
            // URL-decoded or extended with "q".
            int cont = secModulesBR.Instance.GetCount(filter, contextRequest);
            // For example, if GetCount finds 12 matching modules, the success response carries the
            // integer 12 as its value.
            return ResolveApiResponse("success", null, null, cont);
        }

        /// <summary>
        /// Fetches one module by its Guid key and reports success whatever the lookup finds. No
        /// exception handling wraps the call, so a FormatException from a malformed key leaves this
        /// method.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // The key is treated as already decoded, because dec is true. It must therefore be a
            // plain Guid string, or Guid parsing throws.
            secModuleModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        #endregion

        #region Delete && Update

        /// <summary>
        /// Nothing in this file assigns or reads this field.
        /// </summary>
        ControllerEventArgs<secModuleModel> e = null;

        /// <summary>
        /// Deletes a list of modules. Every model is converted before the delete starts, so a model
        /// whose conversion throws stops the request before any record is removed.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secModuleModel> models, ContextRequest contextRequest)
        {
            //Convert to BO
            List<secModule> _BOs = new List<secModule>();
            // A null models list throws here, before the try, so it is not reported through the
            // error responses below.
            foreach (var item in models)
            { _BOs.Add(item.GetBusinessObject()); }
            try
            {
                // All records are deleted in a single business-layer call, unlike updates, which
                // are applied one by one.
                secModulesBR.Instance.Delete(_BOs, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    // Non-REST callers get the plain text "ok" on success and a generic error message
                    // as JSON on failure. REST callers get ResolveApiResponse results in both
                    // cases.
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                // Every exception type from Delete ends up here. The exception's type and message
                // are dropped, and only the generic text reaches the client.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                // Passing a bare string to Json serialises it as a JSON string literal. Non-REST
                // callers therefore get a quoted message, not an object with named fields.
                return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Updates a list of modules, choosing for each request between a full Update and
        /// UpdateAgile for named properties. Every model is converted before any business-layer
        /// call, so a failing conversion leaves every record unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secModuleModel> models, ContextRequest contextRequest)
        {
            //Convert to BO
            List<secModule> _BOs = new List<secModule>();
            // A null models list throws here, outside the try block.
            foreach (var item in models)
            { _BOs.Add(item.GetBusinessObject()); }
            try
            {
                // When the query names specific properties, each record goes through UpdateAgile
                // instead of Update, so only those properties are meant to be written. CustomQuery
                // must not be null here, or the property access throws before the try can report
                // it as a handled error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Records are updated one at a time. If one throws, the records before it have
                    // already been saved and the ones after it are skipped.
                    foreach (secModule bo in _BOs)
                    {
                        // For example, with SpecificProperties holding Name and Slogan and three
                        // records, UpdateAgile runs three times, once per record. Each call gets
                        // the same contextRequest and so the same property list.
                        secModulesBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else
                {
                    foreach (secModule bo in _BOs)
                    {
                        // With SpecificProperties empty, Update is called once for each record, in
                        // the order of the incoming models.
                        secModulesBR.Instance.Update(bo, contextRequest);
                    }
                }
                // The success reply is sent only after every record in the list has been updated.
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
                // As in delete, the exception detail is dropped. The reply does not tell the
                // client which record failed or how many were saved before it.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }

        }

        /// <summary>
        /// Called by nothing in this file. It holds no checks.
        /// </summary>
        private void Validations(secModuleModel model)
        {

        }

        #endregion

        /// <summary>
        /// Returns its argument unchanged and performs no check. Passing an object gives back that
        /// same object, and passing null gives back null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(Object context)
        {
            return context;
        }

        //Expuesto para implementaciones, no eliminar
        #region GetAll
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secModuleModel> GetAll()
        {
            // All modules are loaded with an empty filter, ordered by Name ascending, with a
            // context that has no company or user. There is no paging, so the whole table comes
            // back.
            List<secModule> bos = secModulesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.Asc } });
            // Each business object becomes a new model through the parameterless constructor and
            // Bind, the same pattern GetByForShow uses.
            List<secModuleModel> models = new List<secModuleModel>();
            secModuleModel model = null;
            // The loop follows the list from the business layer, so the Name ascending order
            // requested above carries through to the result.
            foreach (var bo in bos)
            {
                model = new secModuleModel();
                model.Bind(bo);
                models.Add(model);
            }
            // When the business layer returns an empty list, this method returns an empty list
            // rather than null.
            return models;
        }
        #endregion

        #region PropertyDefinition

        /// <summary>
        /// Passes decripted false and no id, so a route "id" is resolved through GetPropertyKey
        /// when present.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the property metadata for this entity on the first call on a controller instance,
        /// then serves that stored list. decripted and id only affect how the route key is resolved
        /// into idKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // The method returns every definition when specificProperties is null or empty.
            // Otherwise it returns only the names listed, matched exactly and case-sensitively
            // through Contains.
            bool IsGetAllProperties = true;

            // For example, specificProperties { "Name", "Slogan" } sets the flag to false, so only
            // those two definitions are built. Null or an empty array keeps the flag true, and
            // every definition is built.
            if (specificProperties != null && specificProperties.Length > 0) { IsGetAllProperties = false; }

            // Each block below assigns a fresh list before using it. Every definition therefore
            // gets its own CustomProperties instance, and adding an entry to one never touches
            // another.
            List<CustomProperty> customProperties = new List<CustomProperty>();
            // Building happens only while _properties is null. After that, this method returns the
            // stored list whatever subset was asked for. A caller that first asks for a few names
            // and then for all of them gets only the first subset back.
            if (_properties == null)
            {
                // Definitions are added in the order the code lists them, while Order holds a
                // separate rank. The two disagree only for UpdatedDate, whose Order of 203 is out
                // of sequence.
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                // The "id" route or query value is read and converted into idKey, but nothing
                // below uses idKey. Only the read and the conversion happen.
                string idKey = GetRouteDataOrQueryParam("id");
                // When the request carries no id, idKey stays null and all key resolution is
                // skipped.
                if (idKey != null)
                {
                    // Dashes are turned back into slashes before the key is looked up, the same
                    // way GetByKey does it. A dash-encoded key from a URL becomes the original
                    // slash form. When decripted is true, the raw value is kept unless an explicit
                    // id was passed, and then id wins.
                    if (!decripted) idKey = Entities.Utils.GetPropertyKey(idKey.Replace("-", "/"), "GuidModule");
                    else
                    {
                        if (id != null) idKey = id.ToString();
                    }
                }

                bool includeProperty = true;

                // Name is the default display property and is localizable. Its per-language copies
                // are Name_EN and Name_ES below, linked by LocalizableField "Name".
                if (IsGetAllProperties || specificProperties.Contains("Name"))
                {
                    customProperties = new List<CustomProperty>();
                    // Name opens the list with Order 100. Scalar fields use PathName
                    // "SOLLAVOCoreSecurity/" with nothing after the slash, while navigation fields
                    // add their set name after it.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "Name",
                        MaxLength = 300,
                        Nullable = true,
                        IsLocalizableField = true,
                        IsDefaultProperty = true,
                        SortBy = "Name",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("ModuleParentId"))
                {
                    customProperties = new List<CustomProperty>();
                    // ModuleParentId is a nullable Int32, while this entity's own key, GuidModule,
                    // is a Guid. Every non-string field in this list carries MaxLength 0.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "ModuleParentId",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ModuleParentId",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                // ModuleKey is required and limited to 50 characters.
                if (IsGetAllProperties || specificProperties.Contains("ModuleKey"))
                {
                    customProperties = new List<CustomProperty>();
                    // Unlike Name, ModuleKey sets IsRequired and leaves Nullable unset.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "ModuleKey",
                        MaxLength = 50,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "ModuleKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("ModuleNamespace"))
                {
                    customProperties = new List<CustomProperty>();
                    // ModuleNamespace shares the 300-character limit of Name and is optional.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "ModuleNamespace",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ModuleNamespace",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                // GuidModule is the primary key. It is required and hidden by default, and shown
                // only in the Union layout.
                if (IsGetAllProperties || specificProperties.Contains("GuidModule"))
                {
                    customProperties = new List<CustomProperty>();
                    // Because SystemProperty is PrimaryKey, the Edit-mode rule that hides system
                    // fields skips this one. New mode also leaves its IsHidden value alone, so it
                    // stays hidden there unless an earlier call on the shared list changed it. It
                    // is the only definition built with IsHidden set.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "GuidModule",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.PrimaryKey,
                        IsDefaultProperty = false,
                        SortBy = "GuidModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("IsAllowed"))
                {
                    customProperties = new List<CustomProperty>();
                    // IsAllowed is an optional Boolean at Order 105. It is the last scalar field
                    // tested directly against IsGetAllProperties before includeProperty takes
                    // over.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "IsAllowed",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IsAllowed",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                // includeProperty is reset to IsGetAllProperties before each remaining scalar field.
                // Every block from here on still follows the same rule: include the field when all
                // fields were asked for or when it was named.
                includeProperty = IsGetAllProperties;
                // Name_EN stores the English value of Name, and Name_ES the Spanish one. Both
                // share Name's limit of 300 characters.
                if (includeProperty || specificProperties.Contains("Name_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    // Name_EN and Name_ES carry IsLocalizableDataField together with
                    // LocalizableLang, while the base field Name carries IsLocalizableField.
                    // DescriptionShort and its two copies follow the same split.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        CustomProperties = customProperties,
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
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("Name_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    // Order 107 places the Spanish copy right after the English one. For
                    // DescriptionShort the languages come the other way round, with ES at 109
                    // before EN at 110.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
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
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // DescriptionShort is localizable, and its per-language columns
                // DescriptionShort_ES and DescriptionShort_EN follow it. All three are limited to
                // 500 characters.
                if (includeProperty || specificProperties.Contains("DescriptionShort"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "DescriptionShort",
                        MaxLength = 500,
                        Nullable = true,
                        IsLocalizableField = true,
                        IsDefaultProperty = false,
                        SortBy = "DescriptionShort",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("DescriptionShort_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    // DescriptionShort_ES points back through LocalizableField "DescriptionShort"
                    // with language "ES". The Spanish copy of Name, by contrast, points at "Name".
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "DescriptionShort_ES",
                        MaxLength = 500,
                        Nullable = true,
                        IsLocalizableDataField = true,
                        LocalizableField = "DescriptionShort",
                        LocalizableLang = "ES",
                        IsDefaultProperty = false,
                        SortBy = "DescriptionShort_ES",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("DescriptionShort_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    // DescriptionShort_EN closes the localizable group at Order 110. It has the
                    // same 500-character limit as the base field.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 110,
                        CustomProperties = customProperties,
                        PropertyName = "DescriptionShort_EN",
                        MaxLength = 500,
                        Nullable = true,
                        IsLocalizableDataField = true,
                        LocalizableField = "DescriptionShort",
                        LocalizableLang = "EN",
                        IsDefaultProperty = false,
                        SortBy = "DescriptionShort_EN",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("DomainApp"))
                {
                    customProperties = new List<CustomProperty>();
                    // DomainApp is an optional string of up to 300 characters. It has no
                    // foreign-key or system marking, so New and Edit modes show it like any
                    // ordinary field.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "DomainApp",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "DomainApp",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // A nullable foreign key. IsForeignKey keeps it out of the visibility changes made
                // in Edit and New modes.
                if (includeProperty || specificProperties.Contains("GuidAdminRole"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 112,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidAdminRole",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidAdminRole",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("Slogan"))
                {
                    customProperties = new List<CustomProperty>();
                    // Slogan allows 1000 characters, the largest string limit among these
                    // definitions.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 113,
                        CustomProperties = customProperties,
                        PropertyName = "Slogan",
                        MaxLength = 1000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Slogan",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("AllowAutoService"))
                {
                    customProperties = new List<CustomProperty>();
                    // AllowAutoService is an optional Boolean at Order 114. No definition here
                    // links it to GuidAutoServiceRole or secAutoserviceDefaultRole, which are
                    // defined separately.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 114,
                        CustomProperties = customProperties,
                        PropertyName = "AllowAutoService",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "AllowAutoService",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("ListIDNewsletter"))
                {
                    customProperties = new List<CustomProperty>();
                    // ListIDNewsletter is limited to 50 characters, the same limit as ModuleKey.
                    // Unlike ModuleKey, it is optional.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 115,
                        CustomProperties = customProperties,
                        PropertyName = "ListIDNewsletter",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ListIDNewsletter",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("Langs"))
                {
                    customProperties = new List<CustomProperty>();
                    // Langs is stored as one string of up to 255 characters. Nothing in this
                    // controller splits or checks its content.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 116,
                        CustomProperties = customProperties,
                        PropertyName = "Langs",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Langs",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // WithPublicPage is required, unlike the other booleans, which are nullable.
                if (includeProperty || specificProperties.Contains("WithPublicPage"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 117,
                        CustomProperties = customProperties,
                        PropertyName = "WithPublicPage",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "WithPublicPage",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // GuidAppTemplate is the key used by the secAppTemplate navigation below.
                if (includeProperty || specificProperties.Contains("GuidAppTemplate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 118,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidAppTemplate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidAppTemplate",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // Bytes is marked as the timestamp system property, so Edit mode hides it.
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    // Besides Bytes here, several child collections below sort by a Bytes column,
                    // such as secRoleModulePermissions.Bytes. Those refer to the child's own
                    // field, not to this one.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 119,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.TimeStamp,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // CreatedDate is an optional DateTime at Order 120. Unlike UpdatedDate, it has
                    // no IsUpdatedDate flag and is not the default sort column.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 120,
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
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // UpdatedDate uses Order 203, out of sequence with its neighbours, so it sorts
                // after every other field. It is also the default sort column.
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // IsUpdatedDate appears only on this definition in this file, and this is also
                    // the field GetContextModel names as the default sort.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 203,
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
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("IsTest"))
                {
                    customProperties = new List<CustomProperty>();
                    // No definition uses Order 121, because UpdatedDate took 203. IsTest at 122
                    // therefore follows CreatedDate at 120 directly.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 122,
                        CustomProperties = customProperties,
                        PropertyName = "IsTest",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IsTest",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("FaceBookAppId"))
                {
                    customProperties = new List<CustomProperty>();
                    // The property name is spelled FaceBookAppId with a capital B, unlike
                    // FacebookAppSecret below. Contains matches exactly, so a request for
                    // "FacebookAppId" returns no definition for this field.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 123,
                        CustomProperties = customProperties,
                        PropertyName = "FaceBookAppId",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "FaceBookAppId",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("FacebookAppSecret"))
                {
                    customProperties = new List<CustomProperty>();
                    // FacebookAppSecret is a plain optional String with no IsHidden flag, so New
                    // and Edit modes make it visible along with the other ordinary fields.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 124,
                        CustomProperties = customProperties,
                        PropertyName = "FacebookAppSecret",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "FacebookAppSecret",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("MicrosoftClientId"))
                {
                    customProperties = new List<CustomProperty>();
                    // MicrosoftClientId and MicrosoftClientSecret form a pair at Orders 125 and
                    // 126. Each is an optional string of up to 300 characters.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 125,
                        CustomProperties = customProperties,
                        PropertyName = "MicrosoftClientId",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "MicrosoftClientId",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("MicrosoftClientSecret"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 126,
                        CustomProperties = customProperties,
                        PropertyName = "MicrosoftClientSecret",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "MicrosoftClientSecret",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("GoogleClientId"))
                {
                    customProperties = new List<CustomProperty>();
                    // GoogleClientId and GoogleClientSecret follow at Orders 127 and 128, with the
                    // same 300-character limit as the other provider settings.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 127,
                        CustomProperties = customProperties,
                        PropertyName = "GoogleClientId",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GoogleClientId",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("GoogleClientSecret"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 128,
                        CustomProperties = customProperties,
                        PropertyName = "GoogleClientSecret",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GoogleClientSecret",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // Marked as a foreign key. It is separate from the secAutoserviceDefaultRole
                // navigation, which uses GuidRole as its key.
                if (includeProperty || specificProperties.Contains("GuidAutoServiceRole"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 129,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidAutoServiceRole",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidAutoServiceRole",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("UsePersonalCompDefault"))
                {
                    customProperties = new List<CustomProperty>();
                    // UsePersonalCompDefault is an optional Boolean at Order 130, with no key or
                    // system marking.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 130,
                        CustomProperties = customProperties,
                        PropertyName = "UsePersonalCompDefault",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UsePersonalCompDefault",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("CustomDomain"))
                {
                    customProperties = new List<CustomProperty>();
                    // CustomDomain shares the 255-character limit of the three path fields and the
                    // two reCAPTCHA keys that follow.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 131,
                        CustomProperties = customProperties,
                        PropertyName = "CustomDomain",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CustomDomain",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("DisableCustDomainCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    // DisableCustDomainCompany is an optional Boolean at Order 132. This
                    // controller does not tie it to CustomDomain in any way.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 132,
                        CustomProperties = customProperties,
                        PropertyName = "DisableCustDomainCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "DisableCustDomainCompany",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("HomeAppPath"))
                {
                    customProperties = new List<CustomProperty>();
                    // HomeAppPath, HomePublicPath and HomeDefaultPath are three optional strings
                    // at Orders 133 to 135. This controller stores them without checking their
                    // format.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 133,
                        CustomProperties = customProperties,
                        PropertyName = "HomeAppPath",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "HomeAppPath",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("HomePublicPath"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 134,
                        CustomProperties = customProperties,
                        PropertyName = "HomePublicPath",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "HomePublicPath",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("HomeDefaultPath"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 135,
                        CustomProperties = customProperties,
                        PropertyName = "HomeDefaultPath",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "HomeDefaultPath",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // GuidCompUISetting is the key used by the secCompUISetting navigation below.
                if (includeProperty || specificProperties.Contains("GuidCompUISetting"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 136,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidCompUISetting",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompUISetting",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("RecaptchaPublicKey"))
                {
                    customProperties = new List<CustomProperty>();
                    // RecaptchaPublicKey and RecaptchaPrivateKey are paired at Orders 137 and 138.
                    // Both are optional strings with no hidden flag.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 137,
                        CustomProperties = customProperties,
                        PropertyName = "RecaptchaPublicKey",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "RecaptchaPublicKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("RecaptchaPrivateKey"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 138,
                        CustomProperties = customProperties,
                        PropertyName = "RecaptchaPrivateKey",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "RecaptchaPrivateKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("DisableThirdPartyProviders"))
                {
                    customProperties = new List<CustomProperty>();
                    // The four Booleans at Orders 139 to 142 are all optional and have no system
                    // or key marking, so New and Edit modes both show them.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 139,
                        CustomProperties = customProperties,
                        PropertyName = "DisableThirdPartyProviders",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "DisableThirdPartyProviders",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("HidePlatformBrand"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 140,
                        CustomProperties = customProperties,
                        PropertyName = "HidePlatformBrand",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "HidePlatformBrand",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("PreventDomainByCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 141,
                        CustomProperties = customProperties,
                        PropertyName = "PreventDomainByCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PreventDomainByCompany",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                if (includeProperty || specificProperties.Contains("UseOwnUserRepo"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 142,
                        CustomProperties = customProperties,
                        PropertyName = "UseOwnUserRepo",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UseOwnUserRepo",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // Not flagged as a foreign key, so Edit and New modes treat it as an ordinary
                // field.
                if (includeProperty || specificProperties.Contains("GuidDefaultCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 143,
                        CustomProperties = customProperties,
                        PropertyName = "GuidDefaultCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidDefaultCompany",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                // One-to-many collection. Fk "secModule" names the back-reference on the child,
                // and FiltrablePropertyPathName gives the path used to filter by child key.
                if (IsGetAllProperties || specificProperties.Contains("secBusinessObjects"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secBusinessObjects.GuidBusinessObject" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
                    // Navigation definitions carry ModuleKey, BusinessObjectKey and
                    // BusinessObjectSet, which scalar definitions leave unset, and their PathName
                    // ends with the child set name. TypeName uses the SOLLAVOCoreSecurityModel
                    // prefix instead of a plain type name such as String.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 144,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBusinessObject",
                        BusinessObjectSet = "secBusinessObjects",
                        CustomProperties = customProperties,
                        PropertyName = "secBusinessObjects",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secBusinessObjects.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secBusinessObjects",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secMembershipModules"))
                {
                    // Like secBusinessObjects, this collection filters through the child's own
                    // key, GuidMembershipModule, and sorts by the child's Name.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secMembershipModules.GuidMembershipModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secMembershipModules" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 145,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secMembershipModule",
                        BusinessObjectSet = "secMembershipModules",
                        CustomProperties = customProperties,
                        PropertyName = "secMembershipModules",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secMembershipModules.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secMembershipModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMembershipModules",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secMessageNotifications"))
                {
                    // secMessageNotifications sorts by the child's ActionKey. Each collection sets
                    // its own SortBy column on the child, so no single column is shared by all of
                    // them.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secMessageNotifications.GuidMessageNotification" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secMessageNotifications" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 146,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secMessageNotification",
                        BusinessObjectSet = "secMessageNotifications",
                        CustomProperties = customProperties,
                        PropertyName = "secMessageNotifications",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secMessageNotifications.ActionKey",
                        TypeName = "SOLLAVOCoreSecurityModel.secMessageNotification",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMessageNotifications",
                    });
                }
                // Filtered through GuidModule on the child, not the child's own key, unlike most
                // collections here.
                if (IsGetAllProperties || specificProperties.Contains("secRoleModuleObjectPermissions"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secRoleModuleObjectPermissions.GuidModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secRoleModuleObjectPermissions" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 147,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRoleModuleObjectPermission",
                        BusinessObjectSet = "secRoleModuleObjectPermissions",
                        CustomProperties = customProperties,
                        PropertyName = "secRoleModuleObjectPermissions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRoleModuleObjectPermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secRoleModuleObjectPermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secRoleModuleObjectPermissions",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secRoleModulePermissions"))
                {
                    // Like secRoleModuleObjectPermissions above, secRoleModulePermissions filters
                    // through GuidModule on the child and sorts by the child's Bytes.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secRoleModulePermissions.GuidModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secRoleModulePermissions" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 148,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRoleModulePermission",
                        BusinessObjectSet = "secRoleModulePermissions",
                        CustomProperties = customProperties,
                        PropertyName = "secRoleModulePermissions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRoleModulePermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secRoleModulePermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secRoleModulePermissions",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secModuleObjectPermissions"))
                {
                    // secModuleObjectPermissions uses the same GuidModule filter path and Bytes
                    // sort as the two role permission collections.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleObjectPermissions.GuidModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleObjectPermissions" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 149,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleObjectPermission",
                        BusinessObjectSet = "secModuleObjectPermissions",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleObjectPermissions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleObjectPermissions.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleObjectPermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleObjectPermissions",
                    });
                }
                // Sorted by TotalItems on the child.
                if (IsGetAllProperties || specificProperties.Contains("secUserCompanies"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUserCompanies.GuidUserCompany" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secUserCompanies" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 150,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secUserCompany",
                        BusinessObjectSet = "secUserCompanies",
                        CustomProperties = customProperties,
                        PropertyName = "secUserCompanies",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secUserCompanies.TotalItems",
                        TypeName = "SOLLAVOCoreSecurityModel.secUserCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUserCompanies",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secModuleOptions"))
                {
                    // secModuleOptions filters on GuidModuleOption and sorts by the option's Name.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleOptions.GuidModuleOption" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleOptions" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 151,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleOption",
                        BusinessObjectSet = "secModuleOptions",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleOptions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleOptions.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleOption",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleOptions",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secEventApps"))
                {
                    // secEventApps filters on GuidEventApp and sorts by NameKey on the child.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secEventApps.GuidEventApp" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secEventApps" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 152,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secEventApp",
                        BusinessObjectSet = "secEventApps",
                        CustomProperties = customProperties,
                        PropertyName = "secEventApps",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secEventApps.NameKey",
                        TypeName = "SOLLAVOCoreSecurityModel.secEventApp",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secEventApps",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secIssues"))
                {
                    // secIssues filters on GuidIssue and sorts by the issue's Title.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secIssues.GuidIssue" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secIssues" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 153,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secIssue",
                        BusinessObjectSet = "secIssues",
                        CustomProperties = customProperties,
                        PropertyName = "secIssues",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secIssues.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secIssue",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secIssues",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secEventLogs"))
                {
                    // The filter path for secEventLogs ends in GuidMyEventLog, a key name that
                    // does not follow the set name. Code that builds the path from the set name
                    // would get it wrong here.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secEventLogs.GuidMyEventLog" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secEventLogs" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 154,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secEventLog",
                        BusinessObjectSet = "secEventLogs",
                        CustomProperties = customProperties,
                        PropertyName = "secEventLogs",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secEventLogs.Message",
                        TypeName = "SOLLAVOCoreSecurityModel.secEventLog",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secEventLogs",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secModuleSettings"))
                {
                    // secModuleSettings filters on GuidModuleSetting and sorts by ValueString on
                    // the child.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleSettings.GuidModuleSetting" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleSettings" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 155,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleSetting",
                        BusinessObjectSet = "secModuleSettings",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleSettings",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleSettings.ValueString",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleSetting",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleSettings",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secSettings"))
                {
                    // secSettings filters on GuidSetting and sorts by the setting's Name.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSettings.GuidSetting" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secSettings" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 156,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secSetting",
                        BusinessObjectSet = "secSettings",
                        CustomProperties = customProperties,
                        PropertyName = "secSettings",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secSettings.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secSetting",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secSettings",
                    });
                }
                // Single reference, as IsNavigationPropertyMany is false. Fk is "secModules", the
                // collection on the parent side. The client fills the picker through GetAll,
                // showing Title and storing GuidAppTemplate.
                if (IsGetAllProperties || specificProperties.Contains("secAppTemplate"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModules" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secAppTemplate.GuidAppTemplate" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secAppTemplates" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 157,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secAppTemplate",
                        BusinessObjectSet = "secAppTemplates",
                        PropertyNavigationKey = "GuidAppTemplate",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Model,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidAppTemplate",
                        CustomProperties = customProperties,
                        PropertyName = "secAppTemplate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secAppTemplate.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secAppTemplate",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secAppTemplates",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secTasks"))
                {
                    // secTasks filters on GuidTask and sorts by UrlEndPoint on the child.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secTasks.GuidTask" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secTasks" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 158,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secTask",
                        BusinessObjectSet = "secTasks",
                        CustomProperties = customProperties,
                        PropertyName = "secTasks",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secTasks.UrlEndPoint",
                        TypeName = "SOLLAVOCoreSecurityModel.secTask",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secTasks",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secFeatureConcepts"))
                {
                    // secFeatureConcepts filters on GuidFeatureConcept and sorts by Name.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secFeatureConcepts.GuidFeatureConcept" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secFeatureConcepts" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 159,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secFeatureConcept",
                        BusinessObjectSet = "secFeatureConcepts",
                        CustomProperties = customProperties,
                        PropertyName = "secFeatureConcepts",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secFeatureConcepts.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secFeatureConcept",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secFeatureConcepts",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secCompAppFeatures"))
                {
                    // secCompAppFeatures filters on GuidCompAppFeature and sorts by the child's
                    // Bytes.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompAppFeatures.GuidCompAppFeature" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompAppFeatures" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 160,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompAppFeature",
                        BusinessObjectSet = "secCompAppFeatures",
                        CustomProperties = customProperties,
                        PropertyName = "secCompAppFeatures",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompAppFeatures.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompAppFeature",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompAppFeatures",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secInvoices"))
                {
                    // secInvoices filters on GuidInvoice and sorts by CurrencyCode on the child.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secInvoices.GuidInvoice" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secInvoices" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 161,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secInvoice",
                        BusinessObjectSet = "secInvoices",
                        CustomProperties = customProperties,
                        PropertyName = "secInvoices",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secInvoices.CurrencyCode",
                        TypeName = "SOLLAVOCoreSecurityModel.secInvoice",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secInvoices",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secCompanyModules"))
                {
                    // secCompanyModules sorts by the child's own CustomDomain column, which is
                    // separate from this entity's CustomDomain field above.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompanyModules.GuidCompanyModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanyModules" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 162,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompanyModule",
                        BusinessObjectSet = "secCompanyModules",
                        CustomProperties = customProperties,
                        PropertyName = "secCompanyModules",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanyModules.CustomDomain",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompanyModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompanyModules",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secUpdates"))
                {
                    // secUpdates filters on GuidUpdate and sorts by VersionName.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUpdates.GuidUpdate" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secUpdates" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 163,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secUpdate",
                        BusinessObjectSet = "secUpdates",
                        CustomProperties = customProperties,
                        PropertyName = "secUpdates",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secUpdates.VersionName",
                        TypeName = "SOLLAVOCoreSecurityModel.secUpdate",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secUpdates",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secCompUISettings"))
                {
                    // This is the collection side of the UI-setting relation, with Fk "secModule".
                    // The single secCompUISetting reference below uses "secModules" instead.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompUISettings.GuidCompUISetting" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompUISettings" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 164,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompUISetting",
                        BusinessObjectSet = "secCompUISettings",
                        CustomProperties = customProperties,
                        PropertyName = "secCompUISettings",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompUISettings.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompUISetting",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompUISettings",
                    });
                }
                // Single reference to a UI setting. The secCompUISettings collection above uses
                // the same business object from the other side.
                if (IsGetAllProperties || specificProperties.Contains("secCompUISetting"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModules" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompUISetting.GuidCompUISetting" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompUISettings" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 165,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompUISetting",
                        BusinessObjectSet = "secCompUISettings",
                        PropertyNavigationKey = "GuidCompUISetting",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Model,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidCompUISetting",
                        CustomProperties = customProperties,
                        PropertyName = "secCompUISetting",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompUISetting.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompUISetting",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secCompUISettings",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secModuleUsers"))
                {
                    // secModuleUsers filters on GuidModuleUser and sorts by AppNotificationToken
                    // on the child.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleUsers.GuidModuleUser" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleUsers" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 166,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleUser",
                        BusinessObjectSet = "secModuleUsers",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleUsers",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleUsers.AppNotificationToken",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleUser",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleUsers",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secNotifications"))
                {
                    // secNotifications filters on GuidNotification and sorts by Title.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secNotifications.GuidNotification" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secNotifications" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 167,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secNotification",
                        BusinessObjectSet = "secNotifications",
                        CustomProperties = customProperties,
                        PropertyName = "secNotifications",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secNotifications.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secNotification",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secNotifications",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secModuleUserCompanies"))
                {
                    // secModuleUserCompanies sorts by NewNotifications on the child.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleUserCompanies.GuidModuleUserCompany" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleUserCompanies" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 168,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleUserCompany",
                        BusinessObjectSet = "secModuleUserCompanies",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleUserCompanies",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleUserCompanies.NewNotifications",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleUserCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleUserCompanies",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secChatGroups"))
                {
                    // secChatGroups filters on GuidChatGroup and sorts by NumPersons on the child.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secChatGroups.GuidChatGroup" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secChatGroups" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 169,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secChatGroup",
                        BusinessObjectSet = "secChatGroups",
                        CustomProperties = customProperties,
                        PropertyName = "secChatGroups",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secChatGroups.NumPersons",
                        TypeName = "SOLLAVOCoreSecurityModel.secChatGroup",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secChatGroups",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secTutorials"))
                {
                    // secTutorials filters on GuidTutorial and sorts by Name.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secTutorials.GuidTutorial" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secTutorials" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 170,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secTutorial",
                        BusinessObjectSet = "secTutorials",
                        CustomProperties = customProperties,
                        PropertyName = "secTutorials",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secTutorials.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secTutorial",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secTutorials",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secContents"))
                {
                    // secContents filters on GuidContent and sorts by Title.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secContents.GuidContent" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secContents" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 171,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secContent",
                        BusinessObjectSet = "secContents",
                        CustomProperties = customProperties,
                        PropertyName = "secContents",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secContents.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secContent",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secContents",
                    });
                }
                // Single role reference, listed by RoleName through GetAll.
                if (IsGetAllProperties || specificProperties.Contains("secRole"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModules" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secRole.GuidRole" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secRoles" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 172,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRole",
                        BusinessObjectSet = "secRoles",
                        PropertyNavigationKey = "GuidRole",
                        PropertyNavigationText = "RoleName",
                        NavigationPropertyType = NavigationPropertyTypes.Model,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "RoleName",
                        GetMethodDisplayValue = "GuidRole",
                        CustomProperties = customProperties,
                        PropertyName = "secRole",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secRole.RoleName",
                        TypeName = "SOLLAVOCoreSecurityModel.secRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secRoles",
                    });
                }
                // A second reference to secRole. Fk "secModules1" distinguishes it from the
                // secRole relation above, which uses "secModules".
                if (IsGetAllProperties || specificProperties.Contains("secAutoserviceDefaultRole"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModules1" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secAutoserviceDefaultRole.GuidRole" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secRoles" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 173,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRole",
                        BusinessObjectSet = "secRoles",
                        PropertyNavigationKey = "GuidRole",
                        PropertyNavigationText = "RoleName",
                        NavigationPropertyType = NavigationPropertyTypes.Model,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "RoleName",
                        GetMethodDisplayValue = "GuidRole",
                        CustomProperties = customProperties,
                        PropertyName = "secAutoserviceDefaultRole",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secAutoserviceDefaultRole.RoleName",
                        TypeName = "SOLLAVOCoreSecurityModel.secRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secRoles",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secModulePermissions"))
                {
                    // secModulePermissions filters and sorts by GuidModule on the child, not by a
                    // key of its own.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModulePermissions.GuidModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModulePermissions" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 174,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModulePermission",
                        BusinessObjectSet = "secModulePermissions",
                        CustomProperties = customProperties,
                        PropertyName = "secModulePermissions",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModulePermissions.GuidModule",
                        TypeName = "SOLLAVOCoreSecurityModel.secModulePermission",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModulePermissions",
                    });
                }
                if (IsGetAllProperties || specificProperties.Contains("secModuleRoles"))
                {
                    // secModuleRoles filters and sorts on the child's own key, GuidModuleRole.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secModule" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleRoles.GuidModuleRole" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleRoles" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 175,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleRole",
                        BusinessObjectSet = "secModuleRoles",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleRoles",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleRoles.GuidModuleRole",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleRoles",
                    });
                }
                // The ComputedLinq flag marks this value as computed rather than stored. For that
                // reason New mode hides it.
                if (IsGetAllProperties || specificProperties.Contains("ComputedNumObjects"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "ComputedLinq", Value = "true" });
                    // Order 176 places ComputedNumObjects after every navigation. Its inclusion
                    // test reads IsGetAllProperties directly, without a includeProperty reset
                    // before it.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 176,
                        CustomProperties = customProperties,
                        PropertyName = "ComputedNumObjects",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ComputedNumObjects",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = IsGetAllProperties;
                // No SortBy is set, unlike every other field, so this field offers no sort key.
                if (includeProperty || specificProperties.Contains("CompanyDefaultId"))
                {
                    customProperties = new List<CustomProperty>();
                    // CompanyDefaultId at Order 177 is the last definition built. It is an
                    // optional 255-character string, separate from GuidDefaultCompany, which is a
                    // Guid.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 177,
                        CustomProperties = customProperties,
                        PropertyName = "CompanyDefaultId",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                // The list is stored before it is returned, and every later call hands out that
                // same instance. Callers receive the cached object itself rather than a copy, so
                // any IsHidden change they make stays on it.
                _properties = properties;
                return _properties;
            }
            else
            {
                // Later calls skip all building, so decripted, id and specificProperties have no
                // effect once the cache is filled.
                return _properties;
            }
        }

        #endregion

        #region Default Showing

        /// <summary>
        /// Cache for GetProperties, per controller instance. It stays null until the first
        /// GetProperties call and is never reset in this class.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Applies the layout hook and the AllFields override to a list model, and may replace it
        /// with the hook's result.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secModuleModel> uiModel)
        {
            // A local e is built here. It is separate from the class field e, which nothing in
            // this file assigns.
            MyEventArgs<UIModel<secModuleModel>> e = new MyEventArgs<UIModel<secModuleModel>>();
            // The hook receives the same model instance the caller passed in, so changes it makes
            // in place take effect even if it does not replace e.UIModel.
            e.UIModel = uiModel;
            // The layout hook runs before the AllFields check. Swapping these two steps would let
            // the hook re-hide fields that AllFields should show.
            OnVirtualLayoutSettings(this, e);

            // When the request wrapper asks for all fields, every property is unhidden after the
            // layout hook runs. This overrides any hiding the hook did.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // Properties here is normally the cached list from GetProperties. Unhiding every
                // field therefore also unhides it for later models built by this controller
                // instance, unless the layout hook replaced the list.
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // e was assigned just above, so this check always passes. uiModel is replaced by
            // whatever the layout hook left in e.UIModel, which lets the hook substitute a
            // different model.
            if (e != null)
            {
                uiModel = e.UIModel;
            }
        }

        /// <summary>
        /// Returns the Union-layout model for one page of modules, matching the filter plus any "q"
        /// query text.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModuleModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir,
            ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, filter "abc" with q "def" becomes "abcdef". HttpUtility.UrlDecode
            // returns null for a null filter, and concatenation treats null as empty, so a null
            // filter with q "x" becomes "x".
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter = filter + Request.Query["q"].ToString();
            // A missing context gets a fresh ContextRequest tied to the current ambient context.
            // It gets no company or user, unlike GetByJson, which calls GetContextRequest.
            if (contextRequest == null) { contextRequest = new ContextRequest(); contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext; }
            // The combined filter goes to the business layer.
            List <secModule> bos = secModulesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest,extraParams);

            // model is reused across iterations but gets a new instance each time, so every entry
            // in the list is a separate object.
            secModuleModel model = null;
            List<secModuleModel> models = new List<secModuleModel>();
            // The models keep the order in which GetBy returned the business objects.
            foreach (var bo in bos)
            {
                model = new secModuleModel();
                model.Bind(bo);
                models.Add(model);
            }

            // The list view always uses the Union layout, which shows Name, UpdatedDate and
            // GuidModule when they are defined.
            UIModel<secModuleModel> uiModel = GetContextModel(UIModelContextTypes.Union, null);
            // Items is set before Showing runs, so the layout hook sees the rows as well as the
            // field definitions.
            uiModel.Items = models;
            // Showing may replace uiModel, so the value returned below is whatever it leaves in
            // the variable.
            Showing(ref uiModel);
            return uiModel;
        }

        #endregion
        #region GetBy && GetByKey

        /// <summary>
        /// Returns only the items of the shown page. The UI settings built along the way are
        /// discarded.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secModuleModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir,
            ContextRequest contextRequest, params object[] extraParams)
        {
            // The paging, sorting and filter arguments pass through unchanged, so this list also
            // goes through the URL decoding and the "q" handling inside GetByForShow.
            UIModel<secModuleModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // This overload sets includes to null, so related records come back only if the
            // business layer loads them by default.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleModel GetByKey(string id, string includes, bool dec)
        {
            // This overload sets contextRequest to null, so GetByKey builds one through
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Loads one module by key and returns it as a model marked not new, or returns null when
        /// no record matches. dec decides whether id is parsed directly as a Guid or is first
        /// resolved through Entities.Utils.GetPropertyKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModuleModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secModuleModel model = null;

            // This local e is always null, so cancel stays false and newItem stays null. The load
            // branch below always runs.
            ControllerEventArgs<secModuleModel> e = null;
            // Dashes in the incoming key are mapped back to slashes before the key is resolved.
            // This undoes the URL-safe form used in routes.
            string idParameter = id.Replace("-", "/");

            bool cancel = false;
            secModuleModel newItem = null;
            if (e != null) { cancel = e.Cancel; newItem = e.Item; }
            if (!cancel && (newItem == null))
            {
                Guid newGuid = Guid.Empty;
                // With dec true, id must already be a plain Guid string. new Guid throws
                // FormatException on anything else, including the dash-to-slash form, which is not
                // used on this path.
                if (dec)
                {
                    newGuid = new Guid(id);
                }
                else
                {
                    // With dec false, the slash-restored key is resolved by
                    // Entities.Utils.GetPropertyKey, and its result must parse as a Guid or the
                    // constructor throws.
                    newGuid = new Guid(Entities.Utils.GetPropertyKey(idParameter, null));
                }
                // The model is created before the lookup. If the record is missing, this instance
                // is discarded and null is returned.
                model = new secModuleModel();
                // A context is created here only when none was passed. The includes overload
                // always passes null, so it always reaches this line.
                if (contextRequest == null) contextRequest = GetContextRequest();
                // GetUseMode is read at call time, the same call GetByForShow makes for list
                // reads, so single and list reads use the mode in effect for the request.
                secModule bo = secModulesBR.Instance.GetByKey(newGuid, GetUseMode(), contextRequest, includes);
                // A missing record returns null instead of an empty model. ApiGetByKeyJson then
                // sends null as the success payload.
                if (bo != null) model.Bind(bo); else return null;
            }
            else
            {
                model = newItem;
            }
            // Loaded records are marked as existing, so later saves treat them as updates rather
            // than inserts.
            model.IsNew= false;
            return model;
        }

        #endregion


        /// <summary>
        /// Passes decript false and no id. If GetProperties still has to build the cache, it
        /// therefore resolves any route id through GetPropertyKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModuleModel> GetContextModel(UIModelContextTypes formMode, secModuleModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds the UI description for this entity, with fixed module, entity and controller
        /// names, and per-mode field visibility.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secModuleModel> GetContextModel(UIModelContextTypes formMode, secModuleModel model, bool decript, Guid? id)
        {
            // The property list is fetched below through GetProperties, so every context type
            // shares the cached list from the first call. Hidden flags set here change the shared
            // definitions for later models too.
            UIModel<secModuleModel> uiModel = new UIModel<secModuleModel>(true, "secModules");
            // The settings that follow are fixed strings for this entity. Only UseMode,
            // Controller, OverrideApp and ContextType vary from one call to the next.
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secModule";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secModule";
            uiModel.EntitySetName = "secModules";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secModules";
            // PropertyKeyName matches GuidModule, the definition marked as the primary key in
            // GetProperties.
            uiModel.PropertyKeyName = "GuidModule";
            // No specific properties are passed, so the first call caches all definitions.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // The default list order is newest update first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            // Visibility is changed per mode on the shared definitions. A flag set for one mode
            // can therefore remain when a later call on this controller instance builds a model
            // for another mode.
            switch (formMode)
            {
                case UIModelContextTypes.Edit:
                    // In Edit mode, every non-foreign-key field except one named "Id" is shown
                    // first. Then every system field except the primary key is hidden again, which
                    // covers Bytes, CreatedDate and UpdatedDate. The order matters, because
                    // reversing these steps would re-show those system fields.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // This step hides fields through uiModel.SetHide, while the other steps write
                    // IsHidden directly.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.New:
                    // In New mode, the primary key, foreign keys and "Id" stay as they were. All
                    // other fields are made visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    // Find returns null if ComputedNumObjects is missing from the list, and then
                    // this line throws. The definition must stay in the unfiltered list that this
                    // path uses.
                    uiModel.Properties.Find(p => p.PropertyName == "ComputedNumObjects").IsHidden = true; //computed: not assignable
                    if (model != null)
                    {
                    }
                    break;
                // Query, Copy, Sum and Delete change no flags. Their visibility is whatever the
                // definitions carry at that moment, starting with GuidModule hidden, plus any
                // changes an earlier mode made on this instance.
                case UIModelContextTypes.Query:
                    break;
                case UIModelContextTypes.Copy:
                    break;
                case UIModelContextTypes.Union:
                    // Each field is checked for presence before it is shown, so a trimmed property
                    // list does not throw here.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null) { uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false; }
                    // Union is the mode GetByForShow uses. It only unhides these three fields and
                    // hides nothing, so every other field keeps the flag the shared definitions
                    // carry.
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) { uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false; }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidModule") != null) { uiModel.Properties.Find(p => p.PropertyName == "GuidModule").IsHidden = false; }
                    break;
                case UIModelContextTypes.Sum:
                    break;
                case UIModelContextTypes.Delete:
                    break;
            }
            // Base defaults are applied last, after the per-mode visibility changes.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
    }
}
