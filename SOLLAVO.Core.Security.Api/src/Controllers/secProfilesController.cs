/*
 * Serves the API for secProfile records, and builds the UI metadata that describes their fields.
 * Create, bulk create, update and delete turn API models into business objects with
 * GetBusinessObject. Count, key lookup and paged listing turn business objects back into models
 * with Bind. Every data call goes to secProfilesBR.Instance. Results are wrapped by
 * ResolveApiResponse for REST callers and sent as plain content or JSON otherwise. Listing runs
 * GetBy, then GetByForShow and the business layer, then GetContextModel in GetByMethod mode, then
 * Showing. GetContextModel takes its field list from GetProperties, which builds it once into the
 * _properties field and then hands back that same list.
 */
using SOLLAVO.Core.Api.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secProfiles;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.BusinessObjects;
using SOLLAVO.Core;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Files;
using SOLLAVO.Core.Data;
using System.Net.Mail;

using Newtonsoft.Json;
using System.Data;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route template expands to "SOLLAVOCoreSecurity/secProfiles", because ASP.NET Core fills
    /// [controller] with the class name minus its "Controller" suffix. [ApiController] turns on
    /// attribute-routing rules and automatic 400 responses for invalid model state, before any
    /// method here runs.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secProfilesController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>
    {
        /// <summary>
        /// GetByKey declares a local variable also named e, and that local hides this field inside
        /// that method.
        /// </summary>
        private ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> e = null;
        /// <summary>
        /// Holds the property list that GetProperties builds. It stays null until the first call.
        /// After that, both GetProperties overloads and GetContextModel get this same list back.
        /// With the default ASP.NET Core controller activation, a new controller is created for
        /// each request, so this cache normally lasts for one request.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// IgnoreApi keeps this hook, like the other members marked with it, out of the generated
        /// API description. The body is empty, so showing the filter UI changes nothing here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>> e)
        {

        }

        /// <summary>
        /// The body is empty, so export actions stay as the base class created them.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>> e)
        {

        }
        /// <summary>
        /// The body is empty, so a download goes ahead with no extra handling from this controller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>> e)
        {

        }
        /// <summary>
        /// The body is empty. Showing, further down, calls OnVirtualLayoutSettings rather than this
        /// hook.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>> e)
        {
           
        }

        /// <summary>
        /// The body is empty, so UI settings pass through unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>> e)
        {
           
        }

        /// <summary>
        /// The return type is bool?, so a null ValidResult from the base class is passed back as
        /// null as well.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // The result worked out by the base class is passed on unchanged.
            return e.ValidResult;
        }

        //-----------------------------------------------------------------

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> data, ContextRequest contextRequest)
        {
            //Step 01: Convert the Api Model to Business Objects
            SOLLAVO.Core.Security.BusinessObjects.secProfile obj = SOLLAVO.Core.Security.BR.secProfilesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // A null ReturnType returns success with no data. "key" returns only the new Id, and
            // any other non-null value returns the full model built from the saved object.
            if (data.ReturnType != null)
            {
                // The model is built from obj, the object Create returned, rather than from
                // data.Item. The response therefore shows the saved object, not the request as it
                // was sent.
                SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model = new SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel(obj);

                // The comparison is exact and case-sensitive. For example, "key" returns only
                // model.Id, while "Key" or "full" both fall through and return the whole model.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
               
            }
            else
                return ResolveApiResponse("success", null, null, null);
            
           



        }
        //-----------------------------------------------------------------

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> data, ContextRequest contextRequest)
        {
            // Every request item is converted before anything is saved. An exception while
            // converting one item ends the request before CreateBulk runs, so none of the items
            // reach the business layer.
            List<SOLLAVO.Core.Security.BusinessObjects.secProfile> l = new List<SOLLAVO.Core.Security.BusinessObjects.secProfile>();
            // data.Items must be non-null, because a foreach over null throws
            // NullReferenceException. This method has no try/catch, so that exception, and any
            // from CreateBulk, go back to the caller unchanged.
            foreach (SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel p in data.Items)
            {
                l.Add(p.GetBusinessObject());
            }

            // The whole list goes to the business layer in one call. An empty Items list still
            // produces a "success" response.
            secProfilesBR.Instance.CreateBulk(l, contextRequest);

            // No created data comes back. Unlike ApiCreateGen, this method ignores
            // data.ReturnType.
            return ResolveApiResponse("success", null, null, null);
        }

        //-----------------------------------------------------------------


        //-----------------------------------------------------------------

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest,
    params Object[] extraParams)
        {
            // All JSON list queries go through GetByJson so the context fallback and REST error
            // handling apply.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Takes the raw filter, the paging values (pageSize, page) and the sort values (orderBy,
        /// orderDir) and hands them to GetByJsonBase in the base class. Any extraParams go along
        /// unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest,
       params Object[] extraParams)
        {

            // The context is rebuilt when the company or the user is missing, not only when it is
            // null.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();
            // Only REST callers get errors turned into a JSON body with Status "error" and a
            // generic error message. For other callers the exception propagates.
            if (IsRESTRequest)
            {
                // The try covers only the base-class query. The context fallback above runs before
                // it, outside any error handling.
                try
                {

                    // Gets the same arguments as the non-REST path below. Only the error handling
                    // differs.
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // The exception details are dropped. Json() leaves the HTTP status at its
                    // default of 200, so a REST caller has to read the Status field to see that
                    // the request failed.
                    return Json(new { Status = "error", ErrorCode = "exception", Message = "An error occurred while processing the request." });
                }


            }
            else
            {
                // There is no try/catch here, so any exception from the base query reaches whoever
                // called GetByJson.
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
        }

        /// <summary>
        /// Has no try/catch, so business-layer exceptions propagate to the caller. Unlike
        /// GetByJson, this method does not fill in a missing context request.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {

            // The count uses the same filter syntax as the list queries, applied through the
            // business layer.
            int count = SOLLAVO.Core.Security.BR.secProfilesBR.Instance.GetCount(filter, contextRequest);
            // For example, a filter that matches 12 profiles gives a "success" response with data
            // 12. A filter that matches nothing gives data 0.
            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// No includes are requested, so the model holds only what the business layer loads without
        /// them.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {

            // true means id is already a plain Guid string, not an encoded key.
            SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model = GetByKey(id, contextRequest, true);
            // If no profile has that key, model is null and the response is still "success", with
            // null data. An id that is not Guid text throws FormatException inside GetByKey, and
            // that exception is not caught here.
            return ResolveApiResponse("success", null, null, model);
        }

        //-----------------------------------------------------------------

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> models, ContextRequest contextRequest)
        {
            // Each model is converted in full into a business object. models must be non-null, and
            // a failure while converting happens before the try below, so it is not turned into an
            // error response.
            List<SOLLAVO.Core.Security.BusinessObjects.secProfile> l = new List<SOLLAVO.Core.Security.BusinessObjects.secProfile>();
            foreach (SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel p in models)
            {
                l.Add(p.GetBusinessObject());
            }

            // Only the Delete call and the response are inside the try. The conversion loop above
            // is outside it.
            try
            {
                // The whole list is passed in one call. Only identifying data from each model is
                // needed, but GetBusinessObject converts every field.
                SOLLAVO.Core.Security.BR.secProfilesBR.Instance.Delete(l, contextRequest);
                // Non-REST callers get the plain text "ok" rather than a wrapped response.
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");

            }
            catch (Exception)
            {
                // Delete reports errors the same way as update: a generic error message, wrapped
                // for REST callers and plain JSON otherwise.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }



        }

        //-----------------------------------------------------------------
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> models, ContextRequest contextRequest)
        {
            // The conversion runs outside the try below. A model that fails in GetBusinessObject
            // therefore raises its exception to the caller instead of producing the generic error
            // response.
            List<SOLLAVO.Core.Security.BusinessObjects.secProfile> l = new List<SOLLAVO.Core.Security.BusinessObjects.secProfile>();
            foreach (SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel p in models)
            {
                l.Add(p.GetBusinessObject());
            }

            // The catch covers both update loops and the CustomQuery check.
            try
            {
                // A non-empty SpecificProperties list switches every item to UpdateAgile, which is
                // meant for partial updates. CustomQuery must be non-null here, or a
                // NullReferenceException is caught and returned as an error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // The same contextRequest, which carries the SpecificProperties list, is
                    // passed with each UpdateAgile call. The items themselves do not carry that
                    // list.
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secProfile item in l)
                        SOLLAVO.Core.Security.BR.secProfilesBR.Instance.UpdateAgile(item, contextRequest);
                }
                else
                {
                    // Items are updated one at a time in request order.
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secProfile item in l)
                        SOLLAVO.Core.Security.BR.secProfilesBR.Instance.Update(item, contextRequest);
                }
                // Reached only when every item was updated without an exception. The loops stop at
                // the first exception, so the items after it are never passed to the business
                // layer.
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");

            }
            catch (Exception)
            {
                // Errors are reported with a generic error message. REST callers get the standard
                // error wrapper; other callers get that text serialized as JSON.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }

        }

        //-----------------------------------------------------------------

        private void Validations(SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model)
        {

        }

        //-----------------------------------------------------------------



        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // The context object is returned unchanged.
            return context;
        }

        //-----------------------------------------------------------------

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> GetAll()
        {
            // Ignores the caller's context and any paging, so every profile the business layer
            // returns with an empty filter ends up in the result.
            List<SOLLAVO.Core.Security.BusinessObjects.secProfile> items;

            // An empty filter returns every profile, sorted by FirstName ascending. A fresh
            // ContextRequest is used, not the caller's.
            items = SOLLAVO.Core.Security.BR.secProfilesBR.Instance.GetBy("",new ContextRequest(){  CustomQuery= new CustomQuery (){ OrderBy= "FirstName",SortDirection= SortDirection.Asc }});
            // The result list keeps the order in which the business layer returned the items,
            // which is FirstName ascending here.
            List<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> models = new List<Models.secProfiles.secProfileModel>();
            SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secProfile item in items)
            {
                // A new model is created for each item. Reusing the variable only avoids a
                // declaration; each list entry is a separate object.
                model = new SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel();
                // Bind fills the model from the business object. ApiCreateGen uses the constructor
                // that takes the object instead.
                model.Bind(item);
                models.Add(model);
            }

            // Returns an empty list when the business layer returns no items.
            return models;
        }


        /// <summary>
        /// Because decripted is false here, a route id found on the first build is resolved through
        /// Utils.GetPropertyKey with the name "GuidUser".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel,params string[] specificProperties) {
            // decripted is false and id is null, so any route id is treated as an encoded key.
            return GetProperties(uiModel, false,null, specificProperties);
        }


        /// <summary>
        /// Everything after the first call comes from the cached _properties list. Later calls get
        /// that same list back whatever uiModel, decripted, id or specificProperties they pass. The
        /// cache lives as long as this controller instance.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel,bool decripted,Guid? id ,params string[] specificProperties)
        {
            //aqui solo estamos generando con _properties si no lo tenemos precargado
            //en "specificProperties" normalmente se pide un listado reducido en el caso de que sea llamada
            //por un getByjson en el que solo se devuelven algunos campos, de ahi la necesidad de limitar las propiedades
            //a devolver
            bool _ApplyAllFields = true;
            // A null or empty specificProperties means every field is described. Any non-empty
            // array limits the list to the names it contains, and unknown names are ignored.
            if (specificProperties != null && specificProperties.Length > 0)
                _ApplyAllFields = false;
            
           
            // Each branch below replaces this list with a fresh one before adding its definition.
            // No two definitions share a CustomProperties list, and the plain fields each get an
            // empty list.
            List<CustomProperty> customProperties = new List<CustomProperty>();
    
            // The list is built only while _properties is null. Each branch below adds a
            // definition when all fields were asked for, or when its name is among
            // specificProperties. The names are matched exactly and are case-sensitive.
            if (_properties == null)
            {
                // _Properties (capital P) is the working list. It becomes the cache _properties
                // only at the end of the build.
                List<PropertyDefinition> _Properties = new List<PropertyDefinition>();
                // pkValue is worked out here but is not read again in this method.
                String pkValue = GetRouteDataOrQueryParam("id");

                // The value is null when neither the route nor the query string carries an "id".
                // In that case both key steps are skipped.
                if (pkValue != null)
                {
                    // A key that is not decrypted has its dashes turned back into slashes before
                    // Utils.GetPropertyKey resolves it against "GuidUser". A decrypted key is
                    // replaced by id only when id has a value.
                    if (!decripted) { pkValue = Entities.Utils.GetPropertyKey(pkValue.Replace("-", "/"), "GuidUser"); }
                    else
                    {
                        // With decripted set and id null, pkValue keeps the raw text from the
                        // route or query.
                        if (id != null)
                            pkValue = id.ToString();
                    }
   
                }



                bool showProperty = true;



                bool applyRequiredPropertyRules = false;
                // Unknow is treated like Insert and Update here, so applyRequiredPropertyRules is
                // true for it as well.
                if (uiModel.ContextType == UIModelContextTypes.Insert || uiModel.ContextType == UIModelContextTypes.Update
                  || uiModel.ContextType == UIModelContextTypes.Unknow) //ponemos Unknow porque parece ser que desde el fromInstance no le estamos pasando el tipo de forma correcta, de todos modos en este caso las properties
                    applyRequiredPropertyRules = true;                    //se toman del GetAll, donde no es necesario aplicar las reglas.
          
                // showProperty is reset to _ApplyAllFields before every branch. When it is true,
                // the || short-circuits, so specificProperties.Contains is never evaluated and a
                // null array does not throw. For example, specificProperties {"FirstName",
                // "Email"} yields two definitions, with Order 100 and 108.
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("FirstName"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // FirstName is the only definition with IsDefaultProperty set to true. Its
                    // text is limited to 300 characters, and it sorts on itself.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 100
                        ,PropertyName ="FirstName"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = true
                        ,SortBy = "FirstName"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("LastName"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // LastName has the same shape as FirstName, 300 characters and nullable, but
                    // it is not the default property. LastName2, next, is the same again with
                    // Order 102.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 101
                        ,PropertyName ="LastName"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "LastName"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("LastName2"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 102
                        ,PropertyName ="LastName2"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "LastName2"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("ActualAddress"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // ActualAddress allows 500 characters, the largest limit among these string
                    // fields.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 103
                        ,PropertyName ="ActualAddress"
                        ,MaxLength = 500
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "ActualAddress"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("BirthDay"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // MaxLength 0 is used for non-string types and for ExtensibleInfo. Only a
                    // positive MaxLength gives a length limit.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 104
                        ,PropertyName ="BirthDay"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "BirthDay"
                        ,TypeName = "DateTime"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("HomePhone"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // HomePhone, WorkPhone, MobilePhone and Email each allow 50 characters. Their
                    // Orders run from 105 to 108.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 105
                        ,PropertyName ="HomePhone"
                        ,MaxLength = 50
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "HomePhone"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("WorkPhone"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 106
                        ,PropertyName ="WorkPhone"
                        ,MaxLength = 50
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "WorkPhone"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("MobilePhone"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 107
                        ,PropertyName ="MobilePhone"
                        ,MaxLength = 50
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "MobilePhone"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("Email"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 108
                        ,PropertyName ="Email"
                        ,MaxLength = 50
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "Email"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("WebAddress"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // WebAddress allows 300 characters. The four IM_ fields that follow, with
                    // Orders 110 to 113, use the same limit.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 109
                        ,PropertyName ="WebAddress"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "WebAddress"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("IM_msn"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 110
                        ,PropertyName ="IM_msn"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "IM_msn"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("IM_yahoo"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 111
                        ,PropertyName ="IM_yahoo"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "IM_yahoo"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("IM_AIM"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 112
                        ,PropertyName ="IM_AIM"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "IM_AIM"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("IM_google"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 113
                        ,PropertyName ="IM_google"
                        ,MaxLength = 300
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "IM_google"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("Sex"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // Sex is an Int32, so MaxLength 0 sets no length limit on it.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 114
                        ,PropertyName ="Sex"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "Sex"
                        ,TypeName = "Int32"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("ExtensibleInfo"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // ExtensibleInfo is a String with MaxLength 0, so unlike the other strings
                    // here it has no positive length limit.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 115
                        ,PropertyName ="ExtensibleInfo"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "ExtensibleInfo"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("IdCompanyFavorite"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // IdCompanyFavorite is a plain Int32 field. It is not marked as a foreign key
                    // and has no navigation entry.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 116
                        ,PropertyName ="IdCompanyFavorite"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "IdCompanyFavorite"
                        ,TypeName = "Int32"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("LocalizacionFavorite"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // LocalizacionFavorite allows at most 4 characters.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 117
                        ,PropertyName ="LocalizacionFavorite"
                        ,MaxLength = 4
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "LocalizacionFavorite"
                        ,TypeName = "String"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("GuidActualCountry"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // The six Guid foreign-key columns are flagged IsForeignKey. Insert and Update
                    // forms leave them hidden, and they are edited through the secGeo navigation
                    // properties below.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 118
                        ,IsForeignKey = true
                        ,PropertyName ="GuidActualCountry"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "GuidActualCountry"
                        ,TypeName = "Guid"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("GuidWorkCountry"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // Orders 118 to 123 keep the six Guid key columns next to each other: country
                    // first, then state, then city, each as an Actual and a Work pair.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 119
                        ,IsForeignKey = true
                        ,PropertyName ="GuidWorkCountry"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "GuidWorkCountry"
                        ,TypeName = "Guid"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("GuidActualState"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // Each state and city key column has the same flags as the country ones:
                    // nullable Guid, foreign key, and sorted on itself.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 120
                        ,IsForeignKey = true
                        ,PropertyName ="GuidActualState"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "GuidActualState"
                        ,TypeName = "Guid"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("GuidWorkState"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 121
                        ,IsForeignKey = true
                        ,PropertyName ="GuidWorkState"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "GuidWorkState"
                        ,TypeName = "Guid"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("GuidActualCity"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 122
                        ,IsForeignKey = true
                        ,PropertyName ="GuidActualCity"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "GuidActualCity"
                        ,TypeName = "Guid"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("GuidWorkCity"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 123
                        ,IsForeignKey = true
                        ,PropertyName ="GuidWorkCity"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "GuidWorkCity"
                        ,TypeName = "Guid"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("GuidUser"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // GuidUser is the key: it is marked SystemProperties.Key, required and hidden.
                    // GetContextModel relies on that mark to keep it out of Insert forms, and it
                    // is the PropertyKeyName set on the UI model.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 124
                        ,SystemProperty = SystemProperties.Key
                        ,PropertyName ="GuidUser"
                        ,MaxLength = 0
                        ,IsDefaultProperty = false
                        ,SortBy = "GuidUser"
                        ,TypeName = "Guid"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,IsRequired = true
                        ,IsHidden = true
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("Bytes"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // Bytes is tagged SystemProperties.Bytes. In Update mode, GetContextModel
                    // hides every property that has a SystemProperty other than Key, and this one
                    // among them.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 125
                        ,PropertyName ="Bytes"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "Bytes"
                        ,SystemProperty = SystemProperties.Bytes
                        ,TypeName = "Int32"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("CreatedDate"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // CreatedDate is a system property. In Insert mode it stays visible, and in
                    // Update mode GetContextModel hides it.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 126
                        ,PropertyName ="CreatedDate"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "CreatedDate"
                        ,SystemProperty = SystemProperties.CreatedDate
                        ,TypeName = "DateTime"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("UpdatedDate"))
                {
                     customProperties = new List<CustomProperty>();
                    
                    // UpdatedDate has Order 161, not 127. It therefore sorts after the navigation
                    // properties (128 to 133), even though it is declared before them.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 161
                        ,IsUpdatedDate = true
                        ,PropertyName ="UpdatedDate"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "UpdatedDate"
                        ,SystemProperty = SystemProperties.UpdatedDate
                        ,TypeName = "DateTime"
                        ,IsNavigationProperty = false
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                // Navigation to secGeoCountries: choices come from GetAll, with GuidCountry as the
                // value and ISO_CODE as the shown text. Sorting goes through
                // secGeoCountry.ISO_CODE.
                if (showProperty || specificProperties.Contains("secGeoCountry"))
                {
                     customProperties = new List<CustomProperty>();
                    // These three custom properties give the generic UI the foreign-key name, the
                    // path used for filtering and the set to load choices from.
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "Fk"
                        ,Value = "secProfiles"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "FiltrablePropertyPathName"
                        ,Value = "secGeoCountry.GuidCountry"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "BusinessObjectSetName"
                        ,Value = "secGeoCountries"
                    });
                    
                    // Choices are loaded by calling GetAll with no parameters. Each choice shows
                    // its ISO_CODE and stores its GuidCountry. For example, picking a country
                    // whose ISO_CODE is shown stores that country's GuidCountry in the profile.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 128
                        ,ModuleKey = "SOLLAVOCoreSecurity"
                        ,BusinessObjectKey = "secGeoCountry"
                        ,BusinessObjectSet = "secGeoCountries"
                        ,PropertyNavigationKey = "GuidCountry"
                        ,PropertyNavigationText = "ISO_CODE"
                        ,NavigationPropertyType = NavigationPropertyTypes.Simple
                        ,GetMethodName = "GetAll"
                        ,GetMethodParameters = ""
                        ,GetMethodDisplayText = "ISO_CODE"
                        ,GetMethodDisplayValue = "GuidCountry"
                        ,PropertyName ="secGeoCountry"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "secGeoCountry.ISO_CODE"
                        ,TypeName = "SOLLAVOCoreSecurityModel.secGeoCountry"
                        ,IsNavigationProperty = true
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/secGeoCountries"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("secGeoCountry1"))
                {
                     // The "1" variants point to the same geo sets as their plain twins. They
                     // differ only in the Fk value, "secProfiles1" instead of "secProfiles", and
                     // in the property path they filter and sort on.
                     customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "Fk"
                        ,Value = "secProfiles1"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "FiltrablePropertyPathName"
                        ,Value = "secGeoCountry1.GuidCountry"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "BusinessObjectSetName"
                        ,Value = "secGeoCountries"
                    });
                    
                    // This entry is a copy of secGeoCountry except for the property name, the Fk
                    // value and the sort path. Order 129 places it directly after secGeoCountry.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 129
                        ,ModuleKey = "SOLLAVOCoreSecurity"
                        ,BusinessObjectKey = "secGeoCountry"
                        ,BusinessObjectSet = "secGeoCountries"
                        ,PropertyNavigationKey = "GuidCountry"
                        ,PropertyNavigationText = "ISO_CODE"
                        ,NavigationPropertyType = NavigationPropertyTypes.Simple
                        ,GetMethodName = "GetAll"
                        ,GetMethodParameters = ""
                        ,GetMethodDisplayText = "ISO_CODE"
                        ,GetMethodDisplayValue = "GuidCountry"
                        ,PropertyName ="secGeoCountry1"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "secGeoCountry1.ISO_CODE"
                        ,TypeName = "SOLLAVOCoreSecurityModel.secGeoCountry"
                        ,IsNavigationProperty = true
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/secGeoCountries"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                // City navigation shows Name and keys on GuidCity. The same layout repeats for the
                // state entries below, which use GuidState.
                if (showProperty || specificProperties.Contains("secGeoCity"))
                {
                     customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "Fk"
                        ,Value = "secProfiles"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "FiltrablePropertyPathName"
                        ,Value = "secGeoCity.GuidCity"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "BusinessObjectSetName"
                        ,Value = "secGeoCities"
                    });
                    
                    // Choices come from secGeoCities through GetAll. The city's Name is the shown
                    // text, and the grid sorts on secGeoCity.Name.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 130
                        ,ModuleKey = "SOLLAVOCoreSecurity"
                        ,BusinessObjectKey = "secGeoCity"
                        ,BusinessObjectSet = "secGeoCities"
                        ,PropertyNavigationKey = "GuidCity"
                        ,PropertyNavigationText = "Name"
                        ,NavigationPropertyType = NavigationPropertyTypes.Simple
                        ,GetMethodName = "GetAll"
                        ,GetMethodParameters = ""
                        ,GetMethodDisplayText = "Name"
                        ,GetMethodDisplayValue = "GuidCity"
                        ,PropertyName ="secGeoCity"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "secGeoCity.Name"
                        ,TypeName = "SOLLAVOCoreSecurityModel.secGeoCity"
                        ,IsNavigationProperty = true
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/secGeoCities"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("secGeoCity1"))
                {
                     customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "Fk"
                        ,Value = "secProfiles1"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "FiltrablePropertyPathName"
                        ,Value = "secGeoCity1.GuidCity"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "BusinessObjectSetName"
                        ,Value = "secGeoCities"
                    });
                    
                    // The "1" twin of the city entry, with Order 131. Its Fk is "secProfiles1" and
                    // it sorts on secGeoCity1.Name.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 131
                        ,ModuleKey = "SOLLAVOCoreSecurity"
                        ,BusinessObjectKey = "secGeoCity"
                        ,BusinessObjectSet = "secGeoCities"
                        ,PropertyNavigationKey = "GuidCity"
                        ,PropertyNavigationText = "Name"
                        ,NavigationPropertyType = NavigationPropertyTypes.Simple
                        ,GetMethodName = "GetAll"
                        ,GetMethodParameters = ""
                        ,GetMethodDisplayText = "Name"
                        ,GetMethodDisplayValue = "GuidCity"
                        ,PropertyName ="secGeoCity1"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "secGeoCity1.Name"
                        ,TypeName = "SOLLAVOCoreSecurityModel.secGeoCity"
                        ,IsNavigationProperty = true
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/secGeoCities"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("secGeoState"))
                {
                     customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "Fk"
                        ,Value = "secProfiles"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "FiltrablePropertyPathName"
                        ,Value = "secGeoState.GuidState"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "BusinessObjectSetName"
                        ,Value = "secGeoStates"
                    });
                    
                    // Choices come from secGeoStates through GetAll. Each choice shows its Name
                    // and is keyed by GuidState.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 132
                        ,ModuleKey = "SOLLAVOCoreSecurity"
                        ,BusinessObjectKey = "secGeoState"
                        ,BusinessObjectSet = "secGeoStates"
                        ,PropertyNavigationKey = "GuidState"
                        ,PropertyNavigationText = "Name"
                        ,NavigationPropertyType = NavigationPropertyTypes.Simple
                        ,GetMethodName = "GetAll"
                        ,GetMethodParameters = ""
                        ,GetMethodDisplayText = "Name"
                        ,GetMethodDisplayValue = "GuidState"
                        ,PropertyName ="secGeoState"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "secGeoState.Name"
                        ,TypeName = "SOLLAVOCoreSecurityModel.secGeoState"
                        ,IsNavigationProperty = true
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/secGeoStates"
                        ,CustomProperties = customProperties
                    });
                }
                showProperty = _ApplyAllFields;
                if (showProperty || specificProperties.Contains("secGeoState1"))
                {
                     customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "Fk"
                        ,Value = "secProfiles1"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "FiltrablePropertyPathName"
                        ,Value = "secGeoState1.GuidState"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                         Name = "BusinessObjectSetName"
                        ,Value = "secGeoStates"
                    });
                    
                    // Order 133 is the last of the navigation entries. Only UpdatedDate, at 161,
                    // sorts after it.
                    _Properties.Add(new PropertyDefinition()
                    {
                        Order = 133
                        ,ModuleKey = "SOLLAVOCoreSecurity"
                        ,BusinessObjectKey = "secGeoState"
                        ,BusinessObjectSet = "secGeoStates"
                        ,PropertyNavigationKey = "GuidState"
                        ,PropertyNavigationText = "Name"
                        ,NavigationPropertyType = NavigationPropertyTypes.Simple
                        ,GetMethodName = "GetAll"
                        ,GetMethodParameters = ""
                        ,GetMethodDisplayText = "Name"
                        ,GetMethodDisplayValue = "GuidState"
                        ,PropertyName ="secGeoState1"
                        ,MaxLength = 0
                        ,Nullable = true
                        ,IsDefaultProperty = false
                        ,SortBy = "secGeoState1.Name"
                        ,TypeName = "SOLLAVOCoreSecurityModel.secGeoState"
                        ,IsNavigationProperty = true
                        ,IsNavigationPropertyMany = false
                        ,PathName = "SOLLAVOCoreSecurity/secGeoStates"
                        ,CustomProperties = customProperties
                    });
                }
                // The new list is stored before it is returned. Later callers, GetContextModel
                // included, therefore get this same list and any IsHidden changes made to it.
                _properties = _Properties;
                // When all fields are requested, the list holds 34 definitions, with Orders 100 to
                // 126, 128 to 133 and 161. No entry uses Order 127.
                return _properties;
             } else return _properties;

        }

        /// <summary>
        /// Runs the layout hook on the UI model, then applies the AllFields flag from the API
        /// wrapper. The ref parameter lets the hook hand back a different UIModel object, which the
        /// caller then uses.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> uiModel)
        {
            // The hook receives the UI model in an event-args object and may change that object's
            // UIModel.
            MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>> myArgsLayout = new MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>>
            {
                UIModel = uiModel
            };


            // Layout overrides run first. The AllFields flag on the API wrapper then makes every
            // property visible, whatever the layout set.
            OnVirtualLayoutSettings(this, myArgsLayout);

            // ContextRequest here is the controller's own property, not a method parameter. The
            // null checks run left to right, so without a context or an API wrapper the visibility
            // set by the layout hook is kept.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // This changes the PropertyDefinition objects in place. While the UI model still
                // holds the list from GetContextModel, those objects are the ones cached in
                // _properties, so the change carries over to later UI models built by this
                // controller instance.
                myArgsLayout.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }


            // myArgsLayout is always set here, so uiModel is always replaced by whatever UIModel
            // the layout hook left in it.
            if (myArgsLayout != null)
                uiModel = myArgsLayout.UIModel;
        }




        /// <summary>
        /// Decodes and extends the filter, queries the business layer, and binds the results into
        /// models. It then wraps them in a GetByMethod UI model and runs the layout step on it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest,
                    params Object[] extraParams)
        {
            //parche para poder pasar filtros con el caracter + en el q libre del grid
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Request is null when the controller is used outside an HTTP request. Only then is
            // the q parameter skipped.
            if (this.Request != null)
                if(!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();


            //-------------------------------------------------------------------------


            if (contextRequest== null)
            {
                 // A missing context is built here from Context.CurrentContext. GetByJson and
                 // GetByKey use GetContextRequest() instead.
                 contextRequest = new SOLLAVO.Core.My.ContextRequest();
                // Only CurrentContext is set on this new request, so any other context values are
                // left at their defaults.
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // The combined filter goes to the business layer.
            var items = SOLLAVO.Core.Security.BR.secProfilesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            // Result items are rebuilt as new models with Bind, one per business object, in the
            // order the business layer returned them.
            SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model = null;
            List<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> list = new List<Models.secProfiles.secProfileModel>();
            foreach (SOLLAVO.Core.Security.BusinessObjects.secProfile item in items)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel();
                model.Bind(item);
                list.Add(model);

            }

            // The UI model uses GetByMethod, so only the grid columns chosen in GetContextModel
            // are visible before Showing runs.
            UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> uiModel = GetContextModel(UIModelContextTypes.GetByMethod, null);
            // The items are attached before Showing runs, so the layout hook sees both the rows
            // and their property settings.
            uiModel.Items = list;

            // Showing may replace uiModel through the ref parameter. The object returned below is
            // whatever UI model the layout step left behind.
            Showing(ref uiModel);

            // The caller gets the rows together with the visibility and sort settings chosen by
            // GetContextModel and Showing.
            return uiModel;
        }

       

        /// <summary>
        /// Builds the full UI model and keeps only its Items. For example, an empty filter with q
        /// set to "x" lists the same rows as passing filter "x" directly.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest,
                    params Object[] extraParams)
        {

            // This goes through GetByForShow, so the q query parameter and the layout hooks also
            // affect this plain list.
            UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            // If the layout hook replaced the UI model, these are the items of the replacement.
            return uiModel.Items;
        }

       

        /// <summary>
        /// The includes value is null in this overload, so no related data is requested.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel GetByKey(String id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Passes a null context, which the main overload below replaces with GetContextRequest().
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel GetByKey(String id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Turns id into a GuidUser value and loads one profile through the business layer. It
        /// returns a bound model marked IsNew = false, or null when no profile matches.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel GetByKey(String id, string includes, ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model = null;
 
            ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> e = null;


            #region Virtual Method
            // Keys that are not decrypted come in with dashes in place of slashes, and they are
            // restored before Utils.GetPropertyKey resolves them.
            String aId = id.Replace("-", "/");
            // cancel and result decide between the lookup below and returning a model that was
            // supplied already.
            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel result = null;
            if (e != null)
            {
                cancel = e.Cancel;
                result = e.Item;
            }
            if (!cancel && result == null)
            {
                // The value starts as Guid.Empty and is always replaced by one of the two parsing
                // branches below before it is used.
                System.Guid guidUser = System.Guid.Empty;



                // With dec set, id must already be a Guid string. new Guid throws FormatException
                // for any other text, and a null id throws sooner, at the Replace call.
                if (dec)
                {
                    // For example, "3f2504e0-4f89-11d3-9a0c-0305e82c3301" parses directly. The
                    // dash replacement above does not affect this branch, because it uses the
                    // original id.
                    guidUser = new Guid(id);
                }
                else
                {
                    // Here the property name passed is null, while GetProperties passes "GuidUser"
                    // for the same kind of key. The text GetPropertyKey returns must be Guid text,
                    // or new Guid throws FormatException.
                    guidUser = new Guid(Entities.Utils.GetPropertyKey(aId, null));
                }



                // The model is created before the lookup. If the lookup finds nothing, the method
                // returns null and this model is dropped.
                model = new SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel();

                // A missing context is filled from the current request before the business layer
                // is called.
                if (contextRequest == null) contextRequest = GetContextRequest();

                // includes is passed through as given. It is null when the call came through the
                // overloads without that argument.
                SOLLAVO.Core.Security.BusinessObjects.secProfile item = SOLLAVO.Core.Security.BR.secProfilesBR.Instance.GetByKey(guidUser, 
                    GetUseMode(), contextRequest, includes);



                // A missing profile gives null rather than an empty model, so callers such as
                // ApiGetByKeyJson can pass a null item on.
                if (item != null)
                    model.Bind(item);
                else
                    return null;

            }
            else
            {
                model = result;
            }
            // A model read from storage is marked as existing so later saves treat it as an
            // update.
            model.IsNew = false;
            #endregion

            // Null is returned only from the missing-item branch above. Any other path returns a
            // bound or supplied model.
            return model;
        }

        /// <summary>
        /// Builds the property list with decript false and no id, so a route id on the first build
        /// is decoded.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model)
        {
            return GetContextModel(formMode, model, false,null);
        }

        /// <summary>
        /// Creates a fresh UIModel each time, fills in its identity, properties and default sort,
        /// and sets field visibility according to formMode.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel model
            ,bool decript, Guid? id)
        {
            // GetProperties below returns the cached list after the first call, so property
            // changes here carry over to later models built by this controller instance.
            UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel> con = new UIModel<SOLLAVO.Core.Security.Api.Models.secProfiles.secProfileModel>(true, "secProfiles");
            // UseMode and OverrideApp come from the base class, and Controller links the model
            // back to this instance. The fixed strings that follow name this module, entity,
            // entity set and controller.
            con.UseMode = GetUseMode();
            con.Controller = this;
            con.OverrideApp = GetOverrideApp();


            con.ContextType = formMode;
            con.Id = "secProfile";
            con.ModuleKey = "SOLLAVOCoreSecurity";
            con.ModuleNamespace = "SOLLAVO.Core.Security";
            con.EntityKey = "secProfile";
            con.EntitySetName = "secProfiles";
            con.AreaAction = "SOLLAVOCoreSecurity";
            con.ControllerAction = "secProfiles";
            // Matches the PropertyName of the definition marked SystemProperties.Key in
            // GetProperties.
            con.PropertyKeyName = "GuidUser";
            // decript and id change the result only on the first build, because GetProperties
            // returns the cache after that.
            con.Properties = GetProperties(con, decript, id);
            // The default grid order is newest update first.
            con.SortBy = "UpdatedDate";
            // For example, a grid built with these defaults lists the most recently updated
            // profile first.
            con.SortDirection = UIModelSortDirection.Desc;


            // Each case only clears or sets IsHidden on the shared definitions. No case adds or
            // removes properties.
            switch (formMode)
            {
                // The foreign-key filter leaves the six Guid key columns as they are. GuidUser
                // also stays hidden, because it was created with IsHidden true.
                case UIModelContextTypes.Insert:
                    // On Insert, every property except the key, the foreign keys and "Id" is
                    // shown. System properties such as CreatedDate stay visible at this point.
                    con.Properties.Where(p => p.SystemProperty != SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                // For example, CreatedDate is first made visible by the next line and then hidden
                // by the line after it. Swapping the two lines would leave it visible.
                case UIModelContextTypes.Update:
                    // On Update, everything except "Id" and the foreign keys is shown first. The
                    // next line then hides every system property except the key, so the order of
                    // these two lines matters.
                    con.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    con.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => con.SetHide(p.PropertyName));
                    break;
                // View, Delete and Unknow change nothing, so they keep whatever visibility the
                // shared definitions already carry.
                case UIModelContextTypes.View:
                    break;
                // Grid listing shows only FirstName, UpdatedDate and GuidUser. Each Find is
                // checked for null because a reduced property list may lack any of them.
                case UIModelContextTypes.GetByMethod:
                    
                    // Each lookup runs Find twice, once to test for null and once to get the
                    // property to change.
                    if (con.Properties.Find(p => p.PropertyName == "FirstName") != null)
                    { con.Properties.Find(p => p.PropertyName == "FirstName").IsHidden = false; }
                    
                    if (con.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    { con.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false; }
                    
                    if (con.Properties.Find(p => p.PropertyName == "GuidUser") != null)
                    { con.Properties.Find(p => p.PropertyName == "GuidUser").IsHidden = false; }
                    
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.Unknow:
                    break;
            }
            // SetDefaultProperties runs after the switch, so it sees the visibility chosen above.
            SetDefaultProperties(con);
            // The caller gets back the model with its Properties list. That list is the cached
            // _properties object, so later edits to it also change the cache.
            return con;
        }

       
    }
}
