/*
 * Serves the secCompanyExtraData records over HTTP by filling in the hooks of a generic
 * ControllerBase. Create, bulk create, count, get-by-key, update and delete hooks turn API models
 * into business objects with GetBusinessObject and hand them to the singleton
 * secCompanyExtraDatasBR. Reads go the other way, binding each business object into a new model.
 * List reads pass through GetByForShow, which merges the query's q value into the filter and wraps
 * the results in a UIModel from GetContextModel. GetContextModel takes its field metadata from
 * GetProperties, which builds the definitions once per controller instance, caches them in
 * _properties and then sets field visibility for the form mode. Update and delete hooks answer
 * REST callers through ResolveApiResponse and other callers with plain content, and turn
 * exceptions into a generic message.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
    using Microsoft.AspNetCore.Mvc;
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas;
    using SOLLAVO.Core.Security.BR;
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;

    /// <summary>
    /// The route template expands [area] from the Area attribute and [controller] from the class
    /// name minus its Controller suffix, so requests arrive at area-name/secCompanyExtraDatas. Most
    /// members carry ApiExplorerSettings(IgnoreApi = true), which keeps them out of generated API
    /// descriptions without changing routing.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.Area("SOLLAVOCoreSecurity")]
    [Microsoft.AspNetCore.Mvc.Route("[area]/[controller]")]
    [ApiController]
    public class secCompanyExtraDatasController : SOLLAVO.Core.Api.Controllers.ControllerBase<secCompanyExtraDataModel>
    {
        /// <summary>
        /// The five OnVirtual overrides that start here have empty bodies, so this entity adds no
        /// handling of its own for the filter, export, download, showing and UI-settings events.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secCompanyExtraDataModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secCompanyExtraDataModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secCompanyExtraDataModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secCompanyExtraDataModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secCompanyExtraDataModel>> e)
        {
        }

        /// <summary>
        /// Passes through whatever ValidResult the authorization arguments already carry, null
        /// included, so this controller adds no grant or denial beyond that result.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record from data.Item and shapes the reply by data.ReturnType. Null gives a
        /// success with no payload, "key" gives only the new model's Id, and any other value, even
        /// an empty string, gives the whole model. Nothing here catches exceptions, so a failing
        /// Create propagates to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secCompanyExtraDataModel> data, My.ContextRequest contextRequest)
        {
            secCompanyExtraData item = SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                // The model is built from the object Create returned rather than from data.Item,
                // so the reply reflects whatever that call handed back.
                SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas.secCompanyExtraDataModel model = new Models.secCompanyExtraDatas.secCompanyExtraDataModel(item);
                // The comparison is exact and case-sensitive: a ReturnType of "Key" falls to the
                // else branch and returns the full model.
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
        /// Converts every entry of data.Items and passes the whole list to CreateBulk in one call.
        /// The reply is a bare success regardless of ReturnType. A null Items throws in the foreach
        /// before anything is created.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secCompanyExtraDataModel> data, My.ContextRequest contextRequest)
        {
            List<secCompanyExtraData> items = new List<secCompanyExtraData>();
            foreach (secCompanyExtraDataModel item in data.Items) { items.Add(item.GetBusinessObject()); };
            SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Forwards its arguments unchanged to GetByJson below.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy,
        string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Makes sure a usable context request exists, then delegates to GetByJsonBase. Only REST
        /// requests have exceptions turned into an error reply; other requests let them propagate.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy,
        string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // A request that is missing, or that lacks its Company or its User, is replaced as a
            // whole by GetContextRequest(). A partial request is not patched, so any other values
            // it carried are dropped.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                // On failure the REST branch still answers with a JSON body, a three-part Tuple of
                // "error", "exception" and a fixed message, instead of letting the exception
                // escape.
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // Only a generic message goes back in the response body.
                    return Json(new Tuple<string, string, string>("error", "exception", "An unexpected error occurred."));
                }

            }
        }

        /// <summary>
        /// Passes the raw filter to GetCount. Unlike GetByForShow, it does no URL decoding and no
        /// merging of the q query value.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            int total = SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, total);
        }
        /// <summary>
        /// Calls GetByKey with dec set to true, so id must already be plain Guid text. A record
        /// that is not found yields a success response whose payload is null, not an error.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas.secCompanyExtraDataModel item = null;

            item = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, item);
        }

        /// <summary>
        /// All models are converted before the try block, so an exception from GetBusinessObject is
        /// not caught here. The converted list then goes to Delete in a single call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secCompanyExtraDataModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<secCompanyExtraData> items = new List<secCompanyExtraData>();
            foreach (secCompanyExtraDataModel item in models) { items.Add(item.GetBusinessObject()); };

            // Both outcomes are answered in the caller's style. REST requests get
            // ResolveApiResponse payloads; other requests get the text "ok" or a JSON string
            // holding the generic message. Exception details are never returned.
            try
            {
                SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.Delete(items, contextRequest);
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

        /// <summary>
        /// Updates each converted model through one of two business-layer calls, chosen once for
        /// the whole batch. Replies follow the same shapes as ApiDeleteGen.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secCompanyExtraDataModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<secCompanyExtraData> items = new List<secCompanyExtraData>();
            foreach (secCompanyExtraDataModel item in models) { items.Add(item.GetBusinessObject()); };

            try
            {
                // If any specific properties are named, every item goes through UpdateAgile;
                // otherwise every item goes through Update. For example, SpecificProperties
                // holding only "LegalName" sends all items to UpdateAgile. A null contextRequest
                // or CustomQuery raises here, inside the try, so it ends in the generic error
                // reply.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one call at a time. When one throws, the items before it
                    // have already been handed to the business layer, and only the generic error
                    // is reported.
                    foreach (secCompanyExtraData item in items)
                    {
                        SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (secCompanyExtraData item in items)
                    {
                        SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.Update(item, contextRequest);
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
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }
                else
                {
                    return Json("An unexpected error occurred.");
                }
            }
        }

        private void Validations(secCompanyExtraDataModel model)
        {
        }
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        /// <summary>
        /// Reads every record with an empty filter and a ContextRequest built here, holding only a
        /// CustomQuery that sorts ascending by PaypalIdOrEmail. It does not use the current
        /// request's context.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secCompanyExtraDataModel> GetAll()
        {
            List<secCompanyExtraData> items = SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.GetBy("", new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    OrderBy = "PaypalIdOrEmail",
                    SortDirection = Data.SortDirection.ASC
                }
            });
            List<secCompanyExtraDataModel> models = new List<secCompanyExtraDataModel>();
            secCompanyExtraDataModel model = null;
            foreach (secCompanyExtraData item in items)
            {
                // A new model instance is created for each item; reusing one would make every list
                // entry the same object.
                model = new secCompanyExtraDataModel();
                model.Bind(item);
                models.Add(model);
            }
            return models;
        }
        #region Get UI Data and Context
        /// <summary>
        /// Shortcut to the full overload with decripted false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the field definitions for a UI model. A null or empty specificProperties means
        /// every field; otherwise only the names listed, matched exactly. The first call's list is
        /// stored in _properties, and every later call on the same instance gets it back whatever
        /// arguments it passes. For example, a first call with "LegalName" and "VATKey" yields two
        /// definitions, Order 112 and 113, and a later call naming nothing still gets those two.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // getAll is fixed before any block runs. Each block re-reads it into all and adds its
            // definition when all is true or its property name is in the list.
            bool getAll = true;
            if (specificProperties != null && specificProperties.Length > 0) { getAll = false; }

            // cps is reassigned to a fresh list in every block, so each definition owns its own
            // CustomProperties list. Only the secCompany list has entries.
            List<CustomProperty> cps = new List<CustomProperty>();
            List<PropertyDefinition> props = null;
            if (_properties == null)
            {
                props = new List<PropertyDefinition>();
                string keyRequest = GetRouteDataOrQueryParam("id");
                if (keyRequest != null)
                {
                    if (!decripted) { keyRequest = Utils.GetPropertyKey(keyRequest.Replace("-", "/"), "GuidExtraData"); }
                    else { if (id.HasValue) keyRequest = id.Value.ToString(); }
                }
                bool all = true;

                all = getAll;
                if (all || specificProperties.Contains("GuidExtraData"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    // The key field is the only definition set IsRequired and IsHidden. Its
                    // SystemProperty Id keeps it out of both the SetHide call in GetContextModel's
                    // Create case and the unhide step of its Upsert case.
                    props.Add(new PropertyDefinition
                    {
                        Order=100,
	                    CustomProperties = cps,
	                    PropertyName = "GuidExtraData",
	                    MaxLength = 0,
	                    IsRequired = true,
	                    IsHidden = true,
	                    SystemProperty = SystemProperties.Id,
	                    IsDefaultProperty = false,
                        SortBy = "GuidExtraData",
	                    TypeName ="Guid",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("PaypalIdOrEmail"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    // The only definition with IsDefaultProperty true. It is also the field GetAll
                    // sorts by and one of the three fields the GetBy case unhides.
                    props.Add(new PropertyDefinition
                    {
                        Order=101,
	                    CustomProperties = cps,
	                    PropertyName = "PaypalIdOrEmail",
	                    MaxLength = 200,
	                    Nullable = true,
	                    IsDefaultProperty = true,
                        SortBy = "PaypalIdOrEmail",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("UpdatedDate"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    // The only definition with IsUpdatedDate set. GetContextModel uses this field
                    // for its default descending sort.
                    props.Add(new PropertyDefinition
                    {
                        Order=122,
	                    CustomProperties = cps,
	                    PropertyName = "UpdatedDate",
	                    MaxLength = 0,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.UpdatedDate,
	                    TypeName ="DateTime",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("CreatedDate"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    // CreatedDate, together with the UpdatedDate, UpdatedBy, CreatedBy and Bytes
                    // entries, carries a system-property marker other than Id, so the Create case
                    // in GetContextModel hides it through SetHide.
                    props.Add(new PropertyDefinition
                    {
                        Order=103,
	                    CustomProperties = cps,
	                    PropertyName = "CreatedDate",
	                    MaxLength = 0,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SystemProperties.CreatedDate,
	                    TypeName ="DateTime",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("PayInstructionsPhone"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=104,
	                    CustomProperties = cps,
	                    PropertyName = "PayInstructionsPhone",
	                    MaxLength = 1000,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "PayInstructionsPhone",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("PayInstructionsPaypal"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=105,
	                    CustomProperties = cps,
	                    PropertyName = "PayInstructionsPaypal",
	                    MaxLength = 1000,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "PayInstructionsPaypal",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("PayInstructionsCash"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=106,
	                    CustomProperties = cps,
	                    PropertyName = "PayInstructionsCash",
	                    MaxLength = 1000,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "PayInstructionsCash",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("PayInstructionsPreCard"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=107,
	                    CustomProperties = cps,
	                    PropertyName = "PayInstructionsPreCard",
	                    MaxLength = 1000,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "PayInstructionsPreCard",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("LogoFileName"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=108,
	                    CustomProperties = cps,
	                    PropertyName = "LogoFileName",
	                    MaxLength = 300,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "LogoFileName",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("LogoFileData"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    // The only Binary entry. Like the Guid, DateTime and Int32 entries, its
                    // MaxLength is 0, while string entries carry their own limits, such as 1000
                    // for each pay-instruction text.
                    props.Add(new PropertyDefinition
                    {
                        Order=109,
	                    CustomProperties = cps,
	                    PropertyName = "LogoFileData",
	                    MaxLength = 0,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "LogoFileData",
	                    TypeName ="Binary",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("LogoFileSize"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=110,
	                    CustomProperties = cps,
	                    PropertyName = "LogoFileSize",
	                    MaxLength = 0,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "LogoFileSize",
	                    TypeName ="Int32",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("LogoFileType"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=111,
	                    CustomProperties = cps,
	                    PropertyName = "LogoFileType",
	                    MaxLength = 50,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "LogoFileType",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("LegalName"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=112,
	                    CustomProperties = cps,
	                    PropertyName = "LegalName",
	                    MaxLength = 255,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "LegalName",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("VATKey"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=113,
	                    CustomProperties = cps,
	                    PropertyName = "VATKey",
	                    MaxLength = 12,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "VATKey",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("Address"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=114,
	                    CustomProperties = cps,
	                    PropertyName = "Address",
	                    MaxLength = 300,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "Address",
	                    TypeName ="String",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("UpdatedBy"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=115,
	                    CustomProperties = cps,
	                    PropertyName = "UpdatedBy",
	                    MaxLength = 0,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "UpdatedBy",
                        SystemProperty = SystemProperties.UpdatedBy,

                        TypeName ="Guid",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("CreatedBy"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=116,
	                    CustomProperties = cps,
	                    PropertyName = "CreatedBy",
	                    MaxLength = 0,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "CreatedBy",
                        SystemProperty = SystemProperties.CreatedBy,

                        TypeName ="Guid",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("Bytes"))
                {
                    cps = new List<CustomProperty>
                    {
                    };
                    props.Add(new PropertyDefinition
                    {
                        Order=117,
	                    CustomProperties = cps,
	                    PropertyName = "Bytes",
	                    MaxLength = 0,
	                    Nullable = true,
	                    IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.BytesTotalCount,

                        TypeName ="Int32",
	                    IsNavigationProperty = false,
	                    IsNavigationPropertyMany = false,
	                    PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                all = getAll;
                if (all || specificProperties.Contains("secCompany"))
                {
                    // Pairs the names Fk, FiltrablePropertyPathName and BusinessObjectSetName with
                    // their values. The filter path secCompany.GuidCompany ends in the same key
                    // the navigation definition below stores.
                    cps = new List<CustomProperty>
                    {
                        new CustomProperty() {Name = "Fk", Value = "secCompanyExtraDatas"},
                        new CustomProperty() {Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" },
                        new CustomProperty(){ Name = "BusinessObjectSetName", Value = "secCompanies" },
                    };
                    // The only navigation property: a lookup into secCompanies whose choices come
                    // from a parameterless GetAll, shown by Name and stored by GuidCompany. It
                    // sorts through secCompany.Name rather than the property itself, and unlike
                    // the other entries its PathName ends with the set name.
                    props.Add(new PropertyDefinition
                    {
                        Order = 118,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Lookup,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidCompany",
                        CustomProperties = cps,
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
                _properties = props;

                return _properties;
            }
            else
            {
                return _properties;
            }
        }
        /// <summary>
        /// Wraps uiModel in event arguments, lets OnVirtualLayoutSettings act on them, and writes
        /// ev.UIModel back through ref. A handler that replaces the UIModel therefore changes what
        /// the caller ends up with.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secCompanyExtraDataModel> uiModel)
        {
            SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secCompanyExtraDataModel>> ev = new MyEventArgs<UIModel<secCompanyExtraDataModel>>()
            {
                UIModel = uiModel
            };
            OnVirtualLayoutSettings(this, ev);
            // When the API wrapper asks for AllFields, every field is unhidden after the layout
            // hook has run. This overrides both the hook and the mode-specific visibility set in
            // GetContextModel.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                ev.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (ev != null) { uiModel = ev.UIModel; }
        }

        /// <summary>
        /// Produces the list UI model. It merges the filter, fetches a page from
        /// secCompanyExtraDatasBR, binds each item to a new model, attaches the list to a
        /// GetBy-mode UI model and runs Showing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secCompanyExtraDataModel> GetByForShow(string filter, int? pageSize, int? page,
        string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is joined to it with
            // AND, or taken alone when there is no filter.
            filter = HttpUtility.UrlDecode(filter);
            // Both sides are wrapped in parentheses so an OR inside either one cannot bind across
            // the AND. For example, filter a OR b with q c gives (a OR b) AND (c). A null Request
            // skips the merge entirely.
            if (this.Request != null) if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter = string.IsNullOrEmpty(filter) ? this.Request.Query["q"].ToString() : "(" + filter + ") AND (" + this.Request.Query["q"].ToString() + ")";
            // Unlike GetByJson, a missing request is replaced by a bare ContextRequest carrying
            // only Context.CurrentContext, not by GetContextRequest(). A non-null request is used
            // as given, even without Company or User.
            if (contextRequest == null)
            {
                contextRequest = new My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // Paging, ordering and GetUseMode() go straight to the business layer along with the
            // merged filter.
            List<secCompanyExtraData> items = SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.GetBy(filter, pageSize, page,
                orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secCompanyExtraDataModel model = null;
            List<secCompanyExtraDataModel> list = new List<secCompanyExtraDataModel>();

            foreach (secCompanyExtraData item in items)
            {
                model = new secCompanyExtraDataModel();
                model.Bind(item);
                list.Add(model);
            }

            // The items are attached before Showing, so the layout hook and the AllFields step see
            // both the field definitions and the items.
            UIModel<secCompanyExtraDataModel> uiModel = GetContextModel(UIModelContextTypes.GetBy, null);
            uiModel.Items = list;
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Runs the full GetByForShow path, hooks included, and keeps only the items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secCompanyExtraDataModel> GetBy(string filter, int? pageSize, int? page,
        string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            UIModel<secCompanyExtraDataModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }


        /// <summary>
        /// Both short overloads forward to the four-argument GetByKey: this one without includes,
        /// the next one without a context request, which is later filled by GetContextRequest().
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompanyExtraDataModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompanyExtraDataModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }
        /// <summary>
        /// Turns id into a Guid, fetches the record with the optional includes, and binds it to a
        /// model. With dec true, id is parsed directly. With dec false, dashes are first turned
        /// into slashes and the result of Utils.GetPropertyKey is parsed instead.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompanyExtraDataModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            secCompanyExtraDataModel model = null;

            SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas.secCompanyExtraDataModel> e = null;

            // Replace runs before either branch, so id must be non-null even when dec is true.
            string s = id.Replace("-", "/");
            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas.secCompanyExtraDataModel eventItem = null;
            if (e != null)
            {
                cancel = e.Cancel;
                eventItem = e.Item;
            }

            if (cancel == false && eventItem == null)
            {
                Guid gid = Guid.Empty;
                if (dec)
                {
                    // new Guid throws FormatException on text that is not a Guid, and nothing in
                    // this method catches it.
                    gid = new Guid(id);
                }
                else
                {
                    gid = new Guid(Utils.GetPropertyKey(s, null));
                }
                model = new SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas.secCompanyExtraDataModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // includes is passed through as given; it is null when the call comes through the
                // first short overload.
                secCompanyExtraData item = SOLLAVO.Core.Security.BR.secCompanyExtraDatasBR.Instance.GetByKey(gid, GetUseMode(), contextRequest, includes);
                // Returning null here also skips the IsNew assignment. ApiGetByKeyJson passes that
                // null on as its payload.
                if (item != null) model.Bind(item); else return null;
            }
            else
            {
                model = eventItem;
            }

            // Every model this method returns has IsNew set to false.
            model.IsNew = false;
            return model;

        }
        /// <summary>
        /// Uses decript false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secCompanyExtraDataModel> GetContextModel(UIModelContextTypes formMode, secCompanyExtraDataModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }
        /// <summary>
        /// Builds a UI model with fixed module, entity and controller keys and attaches the
        /// definitions from GetProperties. It then sets the default sort and adjusts field
        /// visibility for formMode before SetDefaultProperties runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secCompanyExtraDataModel> GetContextModel(UIModelContextTypes formMode, secCompanyExtraDataModel model, bool decript, Guid? id)
        {
            UIModel<secCompanyExtraDataModel> uiModel = new UIModel<secCompanyExtraDataModel>(true, "secCompanyExtraDatas")
            {
                UseMode = GetUseMode(),
                Controller = this,
                OverrideApp = GetOverrideApp(null),
                ContextType = formMode,
                Id = "secCompanyExtraData",

                ModuleKey = "SOLLAVOCoreSecurity",
                ModuleNamespace = "SOLLAVO.Core.Security",
                EntityKey = "secCompanyExtraData",
                EntitySetName = "secCompanyExtraDatas",
                AreaAction = "SOLLAVOCoreSecurity",
                ControllerAction = "secCompanyExtraDatas",
                PropertyKeyName = "GuidExtraData"
            };
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // Lists default to the most recently updated first, by UpdatedDate descending.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.DESC;

            switch (formMode)
            {
                case UIModelContextTypes.Create:

                    // Create first unhides every field not named Id and not a foreign key, then
                    // passes each system field except the key to SetHide. UpdatedDate,
                    // CreatedDate, UpdatedBy, CreatedBy and Bytes are therefore hidden, while
                    // GuidExtraData is left out of SetHide.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    break;
                case UIModelContextTypes.Upsert:

                    // A field with no SystemProperty compares unequal to Id and so passes the
                    // test. Upsert therefore unhides every field except the key and any foreign
                    // key, system dates and users included.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                // AddExisting and Bulk leave visibility as it already stands.
                case UIModelContextTypes.AddExisting:
                case UIModelContextTypes.Bulk:
                    break;
                case UIModelContextTypes.GetBy:

                    // GetBy unhides only these three fields. The Find checks guard against a
                    // property list that lacks them, as happens when the cached list was first
                    // built for specific properties.
                    if (uiModel.Properties.Find(p => p.PropertyName == "PaypalIdOrEmail") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "PaypalIdOrEmail").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidExtraData") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidExtraData").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Delete:

                    break;
            }

            SetDefaultProperties(uiModel);

            return uiModel;
        }
        #endregion

        /// <summary>
        /// Null until the first GetProperties call, then the cached definition list for this
        /// controller instance. The direct IsHidden assignments in GetContextModel and Showing
        /// change these same definition objects, so their effect carries into later UI models built
        /// by the same instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
    }
}
