/*
 * Serves company type records through the module's API base class by turning API models into
 * business objects and back, and handing each create, read, count, update and delete to the
 * business-rule singleton GBR.Instance. Results go out through ResolveApiResponse for REST calls,
 * or through Content and Json otherwise. Listing runs from GetBy to GetByForShow to
 * GBR.Instance.GetBy, binds each business object to a model, then wraps the list in a UIModel from
 * GetContextModel. That UIModel takes its field metadata from GetProperties and is passed through
 * the layout hook in Showing. GetProperties builds that metadata once per controller instance and
 * keeps it in _properties, so later calls and hidden-flag changes share one list. Key lookups take
 * either a plain Guid string or an encoded key in which '-' stands for '/'.
 */
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using Newtonsoft.Json;
using System;
using G = SOLLAVO.Core.Security.Api.Models.secCompanyTypes;
using GBR = SOLLAVO.Core.Security.BR.secCompanyTypesBR;
using GBO = SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The Area value fills the [area] token and the class name without its "Controller" suffix
    /// fills [controller], so these actions sit under SOLLAVOCoreSecurity/secCompanyTypes;
    /// [ApiController] requires attribute routing and turns on automatic model-state checks.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secCompanyTypesController : ControllerBase<G.secCompanyTypeModel>
    {
        #region Privates
        /// <summary>
        /// Stays null until the first GetProperties call on this controller instance, then holds
        /// that call's list; every later call returns the same object, and edits to its entries
        /// (such as IsHidden) carry over to those calls.
        /// </summary>
        private List<Core.Api.Models.PropertyDefinition> _properties = null;
        #endregion

        #region Exposed
        
        #region Authorization
        /// <summary>
        /// Hands back the context it receives without change; IgnoreApi only keeps the method out
        /// of the API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context) { return context; }
        #endregion
        #endregion


        [ApiExplorerSettings(IgnoreApi = true)]
        public List<G.secCompanyTypeModel> GetAll()
        {
            // Asks the business layer with an empty filter string and a custom query sorted by
            // Name ascending, with no page size or page, so the result order is the order of the
            // returned list.
            List<GBO.secCompanyType> objects = GBR.Instance.GetBy("",new SOLLAVO.Core.My.ContextRequest()
            {
                CustomQuery = new SOLLAVO.Core.My.CustomQuery()
                {
                    OrderBy = "Name",
                    SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending
                }
            });
            List<G.secCompanyTypeModel> list = new List<G.secCompanyTypeModel>();
            G.secCompanyTypeModel model = null;
            foreach (GBO.secCompanyType bo in objects)
            {
                // A new model per business object keeps each list entry a separate instance
                // instead of one model rebound again and again.
                model = new G.secCompanyTypeModel();
                model.Bind(bo);
                list.Add(model);
            }
            return list;
        }

        #region Virtuals
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<G.secCompanyTypeModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<G.secCompanyTypeModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<G.secCompanyTypeModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<G.secCompanyTypeModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<G.secCompanyTypeModel>> e) { }

        /// <summary>
        /// The decision is whatever the caller already put in e.ValidResult; this controller adds
        /// no checks of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) { return e.ValidResult; }
        #endregion

        #region API CRUD      
        
        #region Api Create
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(Core.Entities.ApiWrapperCreate<G.secCompanyTypeModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Create receives the business object built from data.Item and returns the stored
            // object, which feeds the optional response payload below.
            GBO.secCompanyType bo = GBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType picks the payload: null gives a bare success, "key" gives only model.Id,
            // and any other non-null value, for example "full", gives the whole bound model.
            if (data.ReturnType != null)
            {
                G.secCompanyTypeModel model = new Models.secCompanyTypes.secCompanyTypeModel(bo);
                if(data.ReturnType == "key") return ResolveApiResponse("success", null, null, model.Id); 
                else return ResolveApiResponse("success", null, null, model);
            }
            else return ResolveApiResponse("success", null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(Core.Entities.ApiWrapperCreate<G.secCompanyTypeModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Every model is turned into a business object before anything is written, so an error
            // while converting stops the call before CreateBulk runs.
            List<GBO.secCompanyType> objectList = new List<GBO.secCompanyType>();
            foreach (G.secCompanyTypeModel item in data.Items)
            {
                objectList.Add(item.GetBusinessObject());
            }
            // One CreateBulk call takes the whole list; the response carries no created keys or
            // models, only success.
            GBR.Instance.CreateBulk(objectList, contextRequest);
            return ResolveApiResponse("success", null, null);
        }
        #endregion

        #region Api GetByJson
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            #region Context Request
            // A fresh context from GetContextRequest replaces the one passed in when it is null or
            // lacks either its Company or its User, so a context with a company but no user is
            // replaced too.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = this.GetContextRequest();
            #endregion

            // Only REST requests are wrapped: for them any exception becomes a JSON object with
            // status "error" and a generic message, sent with JsonResult's default status code,
            // while for other requests the exception propagates to the caller.
            if (!IsRESTRequest) return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else { try { return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams); } catch (Exception) { return Json(new { status = "error", message = "exception", object_result = "An error occurred while processing the request." }); } }
        }
        #endregion        
        
        #region Api Count
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The filter string goes to the business layer unchanged and the number it returns
            // becomes the payload of a success response.
            int count =  GBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }
        #endregion

        #region Api GetByKeyJson
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // dec is true, so the id must be a plain Guid string; when no record matches, GetByKey
            // returns null and the response is still "success" with a null payload.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }
        #endregion
        
        #region Api Delete
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<G.secCompanyTypeModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<GBO.secCompanyType> objects = new List<GBO.secCompanyType>();

            // Conversion runs before the try block, so an exception from GetBusinessObject is not
            // caught by the error handling below.
            foreach (G.secCompanyTypeModel model in models) objects.Add(model.GetBusinessObject());
            
            try
            {
                // The whole list goes to the business layer in one Delete call, which is why
                // success or failure is reported for the batch as a whole.
                GBR.Instance.Delete(objects, contextRequest);
                if (IsRESTRequest) return ResolveApiResponse("success", null, null);
                else return Content("ok");
            }
            catch (Exception)
            {
                // REST callers get an error envelope through ResolveApiResponse; other callers get
                // the same message as a JSON string, and the exception details are not passed on.
                if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An error occurred while deleting the records.");
                else return Json("An error occurred while deleting the records.");
            }
        }
        #endregion

        #region Api Update
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<G.secCompanyTypeModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            List<GBO.secCompanyType> objects = new List<GBO.secCompanyType>();

            // All models are converted before the try block, so a conversion exception leaves this
            // method instead of becoming an error response.
            foreach (G.secCompanyTypeModel model in models) objects.Add(model.GetBusinessObject());
            
            try
            {            
                // A non-empty SpecificProperties list picks UpdateAgile and an empty one picks the
                // full Update; this line sits inside the try, so a null CustomQuery or
                // SpecificProperties ends in the generic error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Objects are sent one by one, so when a later object throws, the earlier ones
                    // have already been handed to the business layer.
                    foreach (GBO.secCompanyType bo in objects)
                        GBR.Instance.UpdateAgile(bo, contextRequest);
                }
                else
                {
                    foreach (GBO.secCompanyType bo in objects)
                        GBR.Instance.Update(bo, contextRequest);
                }
                if (IsRESTRequest) return ResolveApiResponse("success", null, null);
                else return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                else return Json("An error occurred while processing the request.");
            }
        }
        #endregion        

        #endregion
        
        private void Validations(G.secCompanyTypeModel model)
        {
        }

        #region Properties and Config den UIModel
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted false and no id, so an "id" route or query value is read as
            // an encoded key.
            return GetProperties(uiModel, false, null, specificProperties);
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Core.Api.Models.PropertyDefinition> GetProperties(Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {

            // All properties are built when specificProperties is null or empty; otherwise only
            // listed names are added, for example {"Name"} yields only the Name definition.
            bool processAllProperties = true;
            if (specificProperties != null && specificProperties.Length != 0)
            {
                processAllProperties = false;
            }

            List<Core.Api.Models.CustomProperty> customProperties = new List<Core.Api.Models.CustomProperty>();                                            
            
            #region Properties
            // Building happens only while the cache is empty; once filled, the uiModel, decripted,
            // id and specificProperties of later calls make no difference.
            if (_properties == null)
            {
                List<Core.Api.Models.PropertyDefinition> properties = new List<Core.Api.Models.PropertyDefinition>();
                
                #region Ids
                // The key comes from route data or the query string under "id"; if neither has it
                // the value stays null and no decoding is tried.
                string GuidCompanyType = GetRouteDataOrQueryParam("id");
                if (GuidCompanyType != null)
                {
                    // Not decrypted means '-' is turned back into '/' before GetPropertyKey
                    // resolves the key for GuidCompanyType; decrypted with an id means the Guid
                    // itself is used as text.
                    if(!decripted) GuidCompanyType = Core.Entities.Utils.GetPropertyKey(GuidCompanyType.Replace("-","/"), "GuidCompanyType");
                    else if (id.HasValue) GuidCompanyType = id.Value.ToString();
                }


                #endregion
                
                bool includeProperty = true;                
                bool existModel = false;                               

                if (uiModel.ContextType == Core.Api.UIModelContextTypes.Insert || uiModel.ContextType == Core.Api.UIModelContextTypes.Update || uiModel.ContextType == Core.Api.UIModelContextTypes.Export) existModel = true;
                
                #region Sets
                // Set Name
                includeProperty = processAllProperties;
                // Name is the only default property here, with a limit of 100 characters; like the
                // others it is added when all properties are wanted or its name is listed.
                if (includeProperty || specificProperties.Contains("Name"))
                {
                    // Each definition gets its own CustomProperties list so none of them share the
                    // list that the next step replaces.
                    customProperties = new List<Core.Api.Models.CustomProperty>();
                    
                    properties.Add(new Core.Api.Models.PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "Name",
                        MaxLength = 100,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "Name",
                        TypeName = 	"String",                    
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Set NameKey
                includeProperty = processAllProperties;
                // NameKey is a second optional string field, limited to 50 characters and not the
                // default property.
                if (includeProperty || specificProperties.Contains("NameKey"))
                {
                    customProperties = new List<Core.Api.Models.CustomProperty>();
                    
                    properties.Add(new Core.Api.Models.PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "NameKey",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "NameKey",
                        TypeName = 	"String",                    
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Set GuidCompanyType
                includeProperty = processAllProperties;
                if (includeProperty || specificProperties.Contains("GuidCompanyType"))
                {
                    customProperties = new List<Core.Api.Models.CustomProperty>();
                    
                    // GuidCompanyType is the key: required, hidden by default and marked with
                    // SystemProperties.Id, which the Update and Insert branches of GetContextModel
                    // check for.
                    properties.Add(new Core.Api.Models.PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "GuidCompanyType",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = Core.Api.Models.SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompanyType",
                        TypeName = 	"Guid",                    
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Set Bytes
                includeProperty = processAllProperties;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<Core.Api.Models.CustomProperty>();
                    
                    // Bytes is typed Int32 and marked as the Timestamp system property, so Update
                    // mode hides it while Insert mode shows it.
                    properties.Add(new Core.Api.Models.PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = Core.Api.Models.SystemProperties.Timestamp,
                        TypeName = 	"Int32",                    
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Set CreatedDate
                includeProperty = processAllProperties;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<Core.Api.Models.CustomProperty>();
                    
                    // CreatedDate is marked CreationDate; it is a system property other than Id,
                    // so Update mode hides it.
                    properties.Add(new Core.Api.Models.PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = Core.Api.Models.SystemProperties.CreationDate,
                        TypeName = 	"DateTime",                    
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // Set UpdatedDate
                includeProperty = processAllProperties;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<Core.Api.Models.CustomProperty>();
                    
                    // UpdatedDate has Order 112, above secCompanies at 106, so anything ordering
                    // by Order puts the navigation list before it; it is also the UIModel's
                    // default sort field.
                    properties.Add(new Core.Api.Models.PropertyDefinition()
                    {
                        Order = 112,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = Core.Api.Models.SystemProperties.ModificationDate,
                        TypeName = 	"DateTime",                    
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }                

                #endregion

                #region Navigation lists

                // CompanyType List: secCompanies       
                includeProperty = processAllProperties;
                // secCompanies is the one-to-many navigation to secCompany records; it is only
                // added when all properties are wanted or the name is listed.
                if (includeProperty || specificProperties.Contains("secCompanies"))
                {   
                    customProperties = new List<Core.Api.Models.CustomProperty>();                    
                    // These three entries link the list to its foreign key secCompanyType, the
                    // path secCompanies.GuidCompany used when filtering, and the secCompanies set
                    // name.
                    customProperties.Add(new Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secCompanyType" });
                    customProperties.Add(new Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompanies.GuidCompany" });                    
                    customProperties.Add(new Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });
                    
                    // The navigation definition carries module, entity and set keys and sorts by
                    // secCompanies.Name, letting the related list be addressed under
                    // SOLLAVOCoreSecurity/secCompanies.
                    properties.Add(new Core.Api.Models.PropertyDefinition() {
                        Order = 106,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",                        
                        CustomProperties = customProperties,
                        PropertyName = "secCompanies",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanies.Name",
                        TypeName = 	"SOLLAVOCoreSecurityModel.secCompany",
                        
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secCompanies"                        
                    });
                }
                #endregion
                                
                // The list is stored before it is returned so that later calls skip the whole
                // build.
                _properties = properties;
                return _properties;
            }
            else return _properties;
            #endregion
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<G.secCompanyTypeModel> uiModel)
        {
            // The UIModel goes into event args so OnVirtualLayoutSettings can adjust it or replace
            // it.
            SOLLAVO.Core.Api.MyEventArgs<UIModel<G.secCompanyTypeModel>> myEventArgs = new SOLLAVO.Core.Api.MyEventArgs<UIModel<G.secCompanyTypeModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, myEventArgs);

            // When the request's ApiWrapper asks for AllFields, every property is unhidden after
            // the layout hook has run, which overrides any hiding done by the hook or by
            // GetContextModel.
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields) myEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);

            // Through the ref parameter the caller gets the UIModel held in the args, which may
            // differ from the one passed in when the hook replaced it.
            if (myEventArgs != null) uiModel = myEventArgs.UIModel;

        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<G.secCompanyTypeModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            #region "Include Params From FORM"
            // The filter is URL-decoded and a non-empty "q" query value is then appended with no
            // separator, so filter "a" and q "b" become "ab"; a null filter with q "b" becomes
            // "b".
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();
            #endregion

            #region "Authorization"
            // A missing context is replaced by a new ContextRequest bound to the current context,
            // unlike GetByJson, which falls back to GetContextRequest.
            if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            #endregion
            
            // Paging, ordering, use mode and extra parameters go to the business layer unchanged;
            // this method neither checks nor defaults them.
            List<GBO.secCompanyType> secCompanyTypes = GBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            G.secCompanyTypeModel model = null;
            List<G.secCompanyTypeModel> list = new List<G.secCompanyTypeModel>();
            foreach (GBO.secCompanyType bo in secCompanyTypes)
            {
                model = new G.secCompanyTypeModel();
                model.Bind(bo);
                list.Add(model);
            }
            // The List context marks Name, UpdatedDate and GuidCompanyType visible before the
            // bound models become its Items.
            var uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = list;
            Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<G.secCompanyTypeModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The full UI model is built, hook included, even though only its Items are returned.
            UIModel<G.secCompanyTypeModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected G.secCompanyTypeModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            // Passes no includes, so only the record itself is requested from the business layer.
            return GetByKey(id, null, contextRequest, dec);
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected G.secCompanyTypeModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, which the main overload replaces with GetContextRequest
            // before the lookup.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected G.secCompanyTypeModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)        
        {            
            G.secCompanyTypeModel model = null;
            Core.Api.ControllerEventArgs<G.secCompanyTypeModel> e = null;
            // The '-' to '/' form is only used when dec is false; a null id throws here before
            // either branch runs.
            string GuidCompanyType = id.Replace("-", "/");
            bool cancel = false;
            G.secCompanyTypeModel eventModel = null;
            if (e != null)
            {
                cancel = e.Cancel;
                eventModel = e.Item;
            }
            if (!cancel && eventModel == null)
            {
                Guid guid = Guid.Empty;

                // With dec the id must parse as a Guid or the constructor throws a
                // FormatException; otherwise GetPropertyKey decodes the '/' form first.
                if (dec) guid = new Guid(id);
                else guid = new Guid(Core.Entities.Utils.GetPropertyKey(GuidCompanyType, null));

                model = new G.secCompanyTypeModel();
                if (contextRequest == null) contextRequest = this.GetContextRequest();
                GBO.secCompanyType bo = GBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                // A missing record returns null at once, so IsNew is only set on a model bound
                // from a found object.
                if (bo != null) model.Bind(bo);
                else return null;
            }
            else model = eventModel;
            // Marks the result as existing data, in contrast to a model still waiting to be
            // inserted.
            model.IsNew = false;
            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<G.secCompanyTypeModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, G.secCompanyTypeModel model)
        {
            // Uses no decryption and no id, so GetProperties takes its non-decrypted path if it
            // builds the list.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        SOLLAVO.Core.Api.Models.UIModel<G.secCompanyTypeModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, G.secCompanyTypeModel model, bool decript, Guid? id)
            {
            // The returned UIModel is filled here with use mode, controller, override app, module
            // and entity keys before the mode-specific visibility rules run.
            UIModel<G.secCompanyTypeModel> uiModel = new UIModel<G.secCompanyTypeModel>(true, "secCompanyTypes");
            uiModel.UseMode = this.GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = this.GetOverrideApp(null);
            uiModel.ContextType = formMode;
            
            uiModel.Id = "secCompanyType";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secCompanyType";
            uiModel.EntitySetName = "secCompanyTypes";


            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secCompanyTypes";

            uiModel.PropertyKeyName = "GuidCompanyType";




            // No specific properties are passed, so the first build on this instance holds every
            // definition; a list cached earlier from a subset stays as it is.
            uiModel.Properties = GetProperties(uiModel, decript, id);            

            // Lists default to the newest changes first through UpdatedDate in descending order.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = Core.Api.UIModelSortDirection.Descending;            
            
            switch (formMode)
            {
                case Core.Api.UIModelContextTypes.Update:
                    #region Update
                    // Order matters: first every property not named "Id" and not a foreign key is
                    // unhidden, then system properties other than Id are hidden, so Bytes,
                    // CreatedDate and UpdatedDate end hidden while Name, NameKey, secCompanies and
                    // GuidCompanyType are visible.
                    uiModel.Properties.Where(p => (p.PropertyName != "Id" && !p.IsForeignKey)).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != Core.Api.Models.SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                #endregion
                case Core.Api.UIModelContextTypes.Insert:
                    #region Insert
                    // Insert unhides everything except the Id system property, foreign keys and
                    // anything named "Id", so GuidCompanyType stays hidden while Bytes,
                    // CreatedDate and UpdatedDate are shown.
                    uiModel.Properties.Where(p => p.SystemProperty != Core.Api.Models.SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                #endregion
                case Core.Api.UIModelContextTypes.BulkUpdate:
                    #region Bulk
                    break;
                #endregion
                case Core.Api.UIModelContextTypes.Delete:
                    #region Delete
                    break;
                #endregion
                case Core.Api.UIModelContextTypes.Read:
                    #region Read
                    break;
                #endregion
                case Core.Api.UIModelContextTypes.Show:
                    #region Show
                    break;                
                    #endregion
                case Core.Api.UIModelContextTypes.Export:
                    #region Export
                    break;
                #endregion
                case Core.Api.UIModelContextTypes.List:
                    #region List
                    // Each Find is checked first because a cached subset may lack the property;
                    // these flags change the shared cached definitions too.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                       uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                       uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyType") != null)
                    {
                       uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyType").IsHidden = false;
                    }
                    break;
                #endregion
                case Core.Api.UIModelContextTypes.Button:
                    break;
                default:
                    break;
            }
            // Runs after the mode-specific visibility changes, so it sees the final hidden flags.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        
        #endregion
    }
}
