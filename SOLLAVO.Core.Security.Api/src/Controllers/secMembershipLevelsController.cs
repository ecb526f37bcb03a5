/*
 * Serves membership-level records through an ASP.NET Core API controller by overriding the base
 * controller's Api* hooks. Those hooks pass work to secMembershipLevelsBR.Instance and wrap the
 * results with ResolveApiResponse, Content or Json. Reads go through GetByForShow, which loads
 * business objects, binds each into a secMembershipLevelModel and places them in a UIModel built
 * by GetContextModel. GetContextModel takes its column metadata from GetProperties, which builds
 * the list once per controller instance and keeps it in _properties, and then changes visibility
 * for each form mode. Every method but Validations carries ApiExplorerSettings(IgnoreApi = true),
 * so ApiExplorer leaves them out of generated API descriptions.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;

using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secMembershipLevels;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The [area]/[controller] template resolves to SOLLAVOCoreSecurity/secMembershipLevels,
    /// because ASP.NET Core drops the Controller suffix from the class name. The generic argument
    /// ties the base controller's pipeline to secMembershipLevelModel.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secMembershipLevelsController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secMembershipLevels.secMembershipLevelModel>
    {

        //Virtual methods
        #region "Virtual methods"

        #region Virtual Filter Showing
        ControllerEventArgs<secMembershipLevelModel> e = null;


        /// <summary>
        /// Left empty, like the next four hook overrides, so the base controller's filter-showing
        /// hook changes nothing for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMembershipLevelModel>> e)
        {

        }
        #endregion        

        #region Virtual Export Actions Created
        /// <summary>
        /// Empty, so the UIModel this hook receives is left as it arrives.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMembershipLevelModel>> e)
        {

        }
        #endregion

        #region Virtual Downloading
        /// <summary>
        /// Empty; the download context passed in is not changed.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMembershipLevelModel>> e)
        {

        }
        #endregion

        #region Virtual Showing

        /// <summary>
        /// Empty; this hook is separate from the OnVirtualLayoutSettings call made in the private
        /// Showing method below.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMembershipLevelModel>> e)
        {

        }
        #endregion

        #region Virtual UI Settings
        /// <summary>
        /// Empty; UI settings arrive and leave unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMembershipLevelModel>> e)
        {

        }
        #endregion

        #region Virtual Authorize
        /// <summary>
        /// Returns the result already held in the event args, so this controller adds no decision
        /// of its own; a null ValidResult passes through as null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }
        #endregion

        #endregion

        #region "Api Methods"
       
        #region Gen Methods

        //Método para crear un registro generico
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secMembershipLevelModel> data, ContextRequest contextRequest)
        {
            // GetBusinessObject converts the API model before Create. The object Create returns,
            // not the input, is wrapped for the response, so whatever it carries after creation
            // reaches the caller.
            var model = secMembershipLevelsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                var newModel = new secMembershipLevelModel(model);

                // ReturnType picks the payload. "key" returns only newModel.Id, any other non-null
                // text returns the whole model, and a null ReturnType returns success with no
                // payload. The comparison is an exact ordinal match, so "Key" gets the full model.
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

        //Método para crear bulk de registros genericos
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMembershipLevelModel> data, ContextRequest contextRequest)
        {
            // Every item is converted first, and then the whole list goes to one CreateBulk call,
            // even when Items is empty. There is no try/catch, so a failure during conversion or
            // creation propagates to the caller.
            var models = new List<secMembershipLevel>();
            foreach (var item in data.Items)
            {
                models.Add(item.GetBusinessObject());
            }
            secMembershipLevelsBR.Instance.CreateBulk(models, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        //Método para obtener registros para el grid en modo json
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Forwards unchanged to GetByJson, which supplies a missing context and picks the
            // error handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context that lacks its Company or User is replaced whole by GetContextRequest, so
            // a partly filled context passed in is discarded rather than completed.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Only REST requests have exceptions turned into a JSON error object with a generic
            // error message; other callers get the exception raised to them.
            if (IsRESTRequest)
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // Exception details are dropped; the caller sees only this fixed message with
                    // result "error" and type "exception".
                    return Json(new { result = "error", type = "exception", exception = "An error occurred while processing the request." });
                }
            }
            else
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
        }

        //Método para obtner el número de registros con filtro aplicado
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes straight to GetCount, and the number returned becomes the
            // success payload. Nothing here catches exceptions.
            var result = secMembershipLevelsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }

        //Método para obtener un registro por Key (Id)
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so id must already be a plain Guid string in hyphenated form. A
            // malformed id makes the Guid constructor throw, and an unknown key yields a null
            // model that is still sent as a success payload.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        //Método para eliminar registros
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secMembershipLevels.secMembershipLevelModel> models, ContextRequest contextRequest)
        {
            // Conversion happens before the try block, so an exception from GetBusinessObject does
            // not become one of the error responses below.
            var toDelete = new List<secMembershipLevel>();
            foreach (var item in models)
            {
                toDelete.Add(item.GetBusinessObject());
            }

            try
            {
                // All records go to one Delete call. Errors come back as text: a result object for
                // REST callers, or a generic error message as JSON for other callers.
                secMembershipLevelsBR.Instance.Delete(toDelete, contextRequest);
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

        //Método para actualizar registro
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secMembershipLevels.secMembershipLevelModel> models, ContextRequest contextRequest)
        {
            // Models are converted outside the try, as in ApiDeleteGen, so a conversion exception
            // escapes uncaught.
            List<SOLLAVO.Core.Security.BusinessObjects.secMembershipLevel> businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secMembershipLevel>();
            foreach (var item in models)
            {
                businessObjects.Add(item.GetBusinessObject());
            }
            try
            {

                // A non-empty SpecificProperties list sends every item through UpdateAgile, and an
                // empty one sends every item through Update. The choice is made once for the whole
                // batch.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in businessObjects)
                    {
                        // There is one call per item. If the third of five items fails, the first
                        // two have already been passed to UpdateAgile before the error response is
                        // returned; the Update loop below behaves the same way.
                        secMembershipLevelsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in businessObjects)
                    {
                        secMembershipLevelsBR.Instance.Update(item, contextRequest);
                    }
                }

                // Success answers match ApiDeleteGen: a result object for REST callers and the
                // text "ok" for others.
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
                    // Non-REST failures get the fixed message as a JSON string rather than a
                    // result object.
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        #endregion

        #endregion

        #region "UI"

        #region Gets and access properties
        /// <summary>
        /// Cache for GetProperties. The first call fills it, and every later call on this
        /// controller instance returns it as it is.
        /// </summary>
        List<PropertyDefinition> _properties = null;

        private void Validations(secMembershipLevelModel model)
        {
        }

        #region Authorization
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns the given context unchanged; no check is made here.
            return context;
        }
        #endregion

        #region Gets and access


        //Método para obtener registros
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secMembershipLevelModel> GetAll()
        {
            // Uses an empty filter and a fresh ContextRequest whose only setting is sorting by
            // Name descending, so "Zeta" comes before "Alpha". No Company or User is set on that
            // context.
            var models = secMembershipLevelsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.DESC } });
            var modelsToShow = new List<secMembershipLevelModel>();
            secMembershipLevelModel modelToShow = null;
            foreach (var item in models)
            {
                // Each business object is bound into a new model through Bind. The result is a
                // plain list and is not wrapped in a UIModel.
                modelToShow = new secMembershipLevelModel();
                modelToShow.Bind(item);
                modelsToShow.Add(modelToShow);
            }
            return modelsToShow;
        }

        #region Model
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Shortcut for the encoded-key case: decripted is false and no id is given.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means every property. Otherwise only names listed
            // in it are added, matched exactly by Contains.
            bool allProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }

            var customProperties = new List<CustomProperty>();
            // The list is built only when the cache is empty. Later calls return the cached list,
            // so the specificProperties of the first call decide its contents: if the first call
            // asks for just "Name", every later caller on this instance gets that one definition.
            if (_properties == null)
            {
                _properties = new List<PropertyDefinition>();
                // idParam is read from route data or the query string.
                var idParam = GetRouteDataOrQueryParam("id");

                if (idParam != null)
                {

                    if (!decripted)
                    {
                        // Dashes in the incoming id are turned into slashes before
                        // Utils.GetPropertyKey reads the GuidMembershipLevel key from it. When
                        // decripted is true, the id argument, if given, is used as a string
                        // instead.
                        idParam = Utils.GetPropertyKey(idParam.Replace("-", "/"), "GuidMembershipLevel"); ;
                    }
                    else
                    {
                        if (id != null) idParam = id.ToString();
                    }


                }

                #region Prepare delete property to notify in nav property many
                var onlyCreate = true;
                var onlyRead = false;
                if ((uiModel.ContextType == UIModelContextTypes.Search || uiModel.ContextType == UIModelContextTypes.Index) || uiModel.ContextType == UIModelContextTypes.Update)
                    onlyRead = true;
                #endregion

                // Primary key: required and hidden by default, with SystemProperty Id.
                // GetContextModel unhides it for Index and Details but leaves it hidden for
                // Search.
                if (allProperties || specificProperties.Contains("GuidMembershipLevel"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidMembershipLevel",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidMembershipLevel",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                // Name is the default property and is flagged as localizable; Name_ES and Name_EN
                // below hold its per-language values with the same 300-character MaxLength.
                if (allProperties || specificProperties.Contains("Name"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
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
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                // NameKey is a separate plain string with the same 300-character limit and no
                // localization flags.
                if (allProperties || specificProperties.Contains("NameKey"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "NameKey",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "NameKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                // MembershipLevel is a nullable Int32. MaxLength 0 is used for every non-string
                // property in this list.
                if (allProperties || specificProperties.Contains("MembershipLevel"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "MembershipLevel",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "MembershipLevel",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }






                // Each language column points back to its base field through LocalizableField and
                // names its language in LocalizableLang. It is flagged as a localizable data
                // field, not as a localizable field itself.
                if (allProperties || specificProperties.Contains("Name_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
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
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                if (allProperties || specificProperties.Contains("Name_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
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
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }









                // Order 125 places UpdatedDate after the two navigation properties (117 and 118)
                // in any ordering by Order, while CreatedDate carries on at 107. UpdatedDate alone
                // sets IsUpdatedDate, and GetContextModel uses it as the default sort column.
                if (allProperties || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 125,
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


                // The audit columns CreatedDate, UpdatedBy and CreatedBy carry SystemProperty
                // values, so GetContextModel passes them to SetHide in Index mode and unhides them
                // in Search mode.
                if (allProperties || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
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

                // UpdatedBy and CreatedBy are Guid-typed, unlike the two DateTime audit columns.
                if (allProperties || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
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

                if (allProperties || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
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





                // DescriptionShort follows the same localizable pattern as Name, with a
                // 500-character limit that its ES and EN columns share.
                if (allProperties || specificProperties.Contains("DescriptionShort"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 110,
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
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                if (allProperties || specificProperties.Contains("DescriptionShort_ES"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 111,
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
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                if (allProperties || specificProperties.Contains("DescriptionShort_EN"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 112,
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
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                // Price, Price_USD and Price_MXN are three independent nullable Decimal columns;
                // nothing here links them as localized or derived values.
                if (allProperties || specificProperties.Contains("Price"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 113,
                        CustomProperties = customProperties,
                        PropertyName = "Price",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Price",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                if (allProperties || specificProperties.Contains("Price_USD"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 114,
                        CustomProperties = customProperties,
                        PropertyName = "Price_USD",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Price_USD",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                if (allProperties || specificProperties.Contains("Price_MXN"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 115,
                        CustomProperties = customProperties,
                        PropertyName = "Price_MXN",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Price_MXN",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }








                // Bytes carries SystemProperty Bytes, so, like the audit columns, it goes to
                // SetHide in Index mode and is unhidden in Search mode.
                if (allProperties || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 116,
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





                #region Nav Properties
                //Nav property secMembershipModules {secMembershipModule}
                if (allProperties || specificProperties.Contains("secMembershipModules"))
                {
                    // Each navigation property gets a fresh CustomProperty list holding the
                    // foreign-key name, the path used when filtering by the related key, and the
                    // set name. IsNavigationPropertyMany marks it as a collection navigation.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secMembershipLevel" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secMembershipModules.GuidMembershipModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secMembershipModules" });


                    // SortBy points into the related set (secMembershipModules.Name). PathName
                    // adds the set name to the module path, unlike the plain columns, whose
                    // PathName ends at the module.
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 117,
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
                        PathName = "SOLLAVOCoreSecurity/secMembershipModules"
                    });
                }



                //Nav property secMemLevelFeatures {secMemLevelFeature}
                if (allProperties || specificProperties.Contains("secMemLevelFeatures"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secMembershipLevel" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secMemLevelFeatures.GuidMemLevelFeature" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secMemLevelFeatures" });


                    // Same shape as secMembershipModules, but sorted by the related ValueInt
                    // column.
                    _properties.Add(new PropertyDefinition()
                    {
                        Order = 118,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secMemLevelFeature",
                        BusinessObjectSet = "secMemLevelFeatures",
                        CustomProperties = customProperties,
                        PropertyName = "secMemLevelFeatures",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secMemLevelFeatures.ValueInt",
                        TypeName = "SOLLAVOCoreSecurityModel.secMemLevelFeature",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secMemLevelFeatures"
                    });
                }
                #endregion
                // Both branches return the same cached list object. A caller that changes IsHidden
                // on its entries therefore changes them for every later caller on this instance.
                return _properties;
            }
            else
            {
                return _properties;
            }
        }
        #endregion

        #region Context Model

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secMembershipLevelModel> uiModel)
        {
            // The UIModel is wrapped in event args so the layout hook can change it or replace it
            // outright.
            var e = new MyEventArgs<UIModel<secMembershipLevelModel>>()
            {
                UIModel = uiModel
            };

           // OnVirtualLayoutSettings runs before the AllFields check, so AllFields can unhide
           // properties that a handler hid.
           OnVirtualLayoutSettings(this, e);

            // When the API wrapper asks for AllFields, every property is made visible, including
            // the hidden GuidMembershipLevel key.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach((p) => p.IsHidden = false);
            }
            if (e != null)
            {
                // Copies back through ref, so a UIModel that a handler placed in e reaches
                // GetByForShow.
                uiModel = e.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMembershipLevelModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            //Local parameters added in uri
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // The filter is URL-decoded first, and then any non-empty "q" query value is appended
            // with no separator: filter "a" with q "b" gives "ab". A null Request skips the
            // append.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // Without a context, a new one takes only CurrentContext from My.Context, unlike
            // GetByJson, which uses GetContextRequest.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }

            // The combined filter goes to the business layer.
            var businessObjects = secMembershipLevelsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secMembershipLevelModel model = null;
            var models = new List<secMembershipLevelModel>();
            // Each business object is bound into a new model, in the order GetBy returned them.
            foreach (var item in businessObjects)
            {
                model = new secMembershipLevelModel();
                model.Bind(item);
                models.Add(model);
            }
            // The wrapper is always built in Details mode with no model, whichever view asked for
            // the data, so the Details visibility rules apply to these items.
            var uiModel = GetContextModel(UIModelContextTypes.Details, null);
            uiModel.Items = models;

            // Showing runs after Items is set, so layout handlers see the loaded records.
            this.Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secMembershipLevelModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full GetByForShow path, including the q parameter and the layout hook, and
            // then keeps only the items.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMembershipLevelModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // This overload passes null includes to the four-argument GetByKey.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMembershipLevelModel GetByKey(string id, string includes, bool dec)
        {
            // This overload passes a null context, which the four-argument GetByKey replaces with
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMembershipLevelModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secMembershipLevelModel model = null;

            // e is a local declared null. Cancel and a preset item are read from it only when it
            // is set; otherwise the key is parsed and the record loaded.
            ControllerEventArgs<secMembershipLevelModel> e = null;

            // oId is the id with dashes turned into slashes, and only the encoded path reads it.
            var oId = id.Replace("-", "/");

            bool cancel = false;
            secMembershipLevelModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            if (!cancel && item == null)
            {
                Guid guid = Guid.Empty;
                // When dec is true, id is parsed directly as a Guid; when it is false, oId is
                // decoded through Utils.GetPropertyKey first. Either way, a string that is not a
                // valid Guid makes the Guid constructor throw FormatException.
                if (dec)
                {
                    guid = new Guid(id);
                }
                else
                {
                    guid = new Guid(Utils.GetPropertyKey(oId));
                }
                model = new secMembershipLevelModel();
                // The context is filled after parsing, so a bad id fails before any context is
                // fetched.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // includes is passed through unchanged. A null business object ends the lookup
                // with null rather than an empty model.
                var businessObject = secMembershipLevelsBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                model = item;
            }

            // Loaded records are marked as not new before returning.
            model.IsNew = false;

            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMembershipLevelModel> GetContextModel(UIModelContextTypes formMode, secMembershipLevelModel model)
        {
            // The protected override uses the encoded-key defaults: decript false and id null.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secMembershipLevelModel> GetContextModel(UIModelContextTypes formMode, secMembershipLevelModel model, bool decript, Guid? id)
        {
            // A new UIModel is built on every call, but its Properties come from the cached
            // GetProperties list, so the PropertyDefinition objects are shared across calls on
            // this instance.
            UIModel<secMembershipLevelModel> uiModel = new UIModel<secMembershipLevelModel>(true, "secMembershipLevels");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);


            uiModel.ContextType = formMode;
            uiModel.Id = "secMembershipLevel";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secMembershipLevel";
            uiModel.EntitySetName = "secMembershipLevels";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secMembershipLevels";
            uiModel.PropertyKeyName = "GuidMembershipLevel";
            // Only uiModel, decript and id are passed, so specificProperties is empty and a first
            // call here builds the full list.
            uiModel.Properties = GetProperties(uiModel, decript, id);


            #region Local Properties


            #endregion

            #region Add required custom properties


            #endregion

            #region Context Properties
            // The default sort is UpdatedDate, newest first, set before the per-mode rules and
            // before SetDefaultProperties.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.DESC;
            switch (formMode)
            {
                // Index first unhides every property that is not named Id and is not a foreign
                // key. It then passes every system property except the key to SetHide, so Name
                // stays visible while UpdatedDate, CreatedDate, UpdatedBy, CreatedBy and Bytes go
                // to SetHide.
                case UIModelContextTypes.Index:
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach((p) => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Id).ToList().ForEach((p) => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Search:
                    // Search unhides every property except the key, foreign keys and any property
                    // named Id, so the audit columns and Bytes become visible but
                    // GuidMembershipLevel stays hidden.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach((p) => p.IsHidden = false);
                    if (model != null)
                    {

                    }
                    break;
                // Create, Update and Delete leave the flags as GetProperties, or earlier calls on
                // this instance, left them.
                case UIModelContextTypes.Create:
                    break;
                case UIModelContextTypes.Update:
                    break;
                case UIModelContextTypes.Details:
                    // Details unhides only Name, UpdatedDate and GuidMembershipLevel. Each Find is
                    // checked first because a list built for specific names may lack them.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }


                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }


                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidMembershipLevel") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidMembershipLevel").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Delete:
                    break;
            }
            #endregion

            // SetDefaultProperties runs last, after every per-mode visibility change.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
        #endregion
        #endregion

        #region Layout

        #endregion

        #endregion

        #endregion

    }
}
