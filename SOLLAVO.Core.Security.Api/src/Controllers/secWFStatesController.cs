/*
 * Serves workflow state records over HTTP under the SOLLAVOCoreSecurity area. Create, count, key
 * lookup, update and delete go to the secWFStatesBR singleton, and JSON list calls go to the base
 * class's GetByJsonBase. Incoming models become business objects through GetBusinessObject, and
 * business objects come back as models through Bind or the model constructor. Alongside the data
 * calls, the controller describes every workflow state field as a PropertyDefinition, caches that
 * list on the instance, and GetContextModel adjusts field visibility for each form mode. List data
 * flows from GetBy through GetByForShow to the business rules, is bound into models, is wrapped in
 * an Index-mode UI model, and passes through Showing for the layout hook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Configuration;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api.Controllers;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Security.Api.Models.secWFStates;



namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The area and controller tokens resolve the route to SOLLAVOCoreSecurity/secWFStates.
    /// GetContextModel stores that same pair as literal strings in AreaAction and ControllerAction,
    /// so renaming the class or the area changes the URL, and those stored strings would then no
    /// longer match it.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
   



   [ApiController]
    public class secWFStatesController : ControllerBase<Models.secWFStates.secWFStateModel>
    {


    #region "Overrided methods"


        /// <summary>
        /// IgnoreApi keeps these overrides out of the generated API description. This hook and the
        /// four that follow have empty bodies, so the points they override add nothing for this
        /// entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<Models.secWFStates.secWFStateModel>> e)
        {            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<Models.secWFStates.secWFStateModel>> e)
        {            
        }

        /// <summary>
        /// Unlike its neighbours, this hook receives a ContextActionModel rather than a UIModel, so
        /// code added here works on an action context and not on the field layout.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<Models.secWFStates.secWFStateModel>> e)
        {            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<Models.secWFStates.secWFStateModel>> e)
        {            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<Models.secWFStates.secWFStateModel>> e)
        {            
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // The base decision is returned unchanged, so this controller adds no authorization
            // rule of its own.
            return e.ValidResult;
        }

        /// <summary>
        /// Only data.Item is read here; bulk input arrives through ApiCreateBulkGen instead. No try
        /// block surrounds this method, so an exception thrown by Create or by GetBusinessObject
        /// leaves it unhandled.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate< Models.secWFStates.secWFStateModel> data, ContextRequest contextRequest)
        {
    		// The business object returned by Create is the one bound into the reply, so values
    		// set while saving, such as the key, appear in the response.
    		var businessObject = SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // The comparison is case sensitive. ReturnType "key" returns only the Id, while "Key"
            // or "id" fall to the else branch and return the whole model.
            if(data.ReturnType != null)
            {
                // The reply model is built with the constructor that takes the business object,
                // whereas the list and key paths create an empty model and then call Bind.
                var model = new Models.secWFStates.secWFStateModel(businessObject);
                // ReturnType "key" returns only the new Id. Any other non-null value returns the
                // whole model, and null returns no item.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else            
                    return ResolveApiResponse("success", null, null, model);
            }
            // When ReturnType is null, the created object is never turned into a model and the
            // reply carries no item.
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Bulk create reads data.Items rather than data.Item, and it offers no ReturnType
        /// handling, so callers cannot get the created keys back from this reply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secWFStates.secWFStateModel> data, ContextRequest contextRequest)
        {
            var businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secWFState>();
            // All items are converted before CreateBulk is called, so a conversion failure stops
            // the batch before anything is saved.
            foreach (var model in data.Items)
                businessObjects.Add(model.GetBusinessObject());

            // A single CreateBulk call receives the whole list. An empty Items list still reaches
            // it as an empty list, while a null Items makes the foreach above throw before this
            // line runs.
            SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.CreateBulk(businessObjects, contextRequest);
            // Errors from conversion or from CreateBulk are not caught here, unlike delete and
            // update, which turn their failures into error replies.
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// This override only forwards to GetByJson, so the context fallback and the REST error
        /// handling there apply to every JSON list call that arrives through it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }


        /// <summary>
        /// The method is protected but not an override, so subclasses can call it directly with the
        /// same arguments ApiGetByJson receives.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {


            // A context missing its company or user is replaced whole by the request's own
            // context, so partial values passed in are lost.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = base.GetContextRequest();

            // Non-REST calls let exceptions propagate. REST calls instead turn any exception into
            // a JSON error body that includes a generic error message.
            if (!base.IsRESTRequest)
                return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else
            {
                try
                {
                    return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // The caught exception is discarded, so its message never reaches the client.
                    // The JsonResult carries no status code of its own, so clients must read
                    // messageType to see that the call failed.
                    return Json(new { messageType = "error", message = "exception", exceptionMessage = "An error occurred while processing the request." });
                }
            }

        }

        /// <summary>
        /// The count path has no REST check and no try block, so any exception from GetCount
        /// propagates out of this method. A null contextRequest is also passed on as is, whereas
        /// GetByJson swaps it for GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string is passed unchanged to the count, with no decoding, unlike the
            // list path.
            var count = SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.GetCount(filter, contextRequest);
            // The count travels in the item slot of ResolveApiResponse, the same slot the create
            // path uses for the Id or the model.
            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// A missing record reaches the client as a success reply with a null item, not as an
        /// error. An id that is not a Guid string, such as "1234", makes GetByKey throw before any
        /// lookup, and nothing in this method catches that exception.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so the id here must be a plain Guid string and is not decoded as a
            // property key.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Conversion runs before the try block. A model whose GetBusinessObject throws therefore
        /// escapes the method instead of producing the error reply further down.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<Models.secWFStates.secWFStateModel> models, ContextRequest contextRequest)
        {
            var businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secWFState>();
            // A null models list also throws here, outside the try block.
            foreach(var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            try
            {
                // All records are passed to Delete in one call. REST callers get the standard
                // response, while other callers get plain "ok" or a generic error message as JSON.
                SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.Delete(businessObjects, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                // Non-REST failures return the message as a bare JSON string, while non-REST
                // success returns the plain text "ok". Such callers tell the two outcomes apart by
                // content type or by value.
                return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// This method uses the same layout as ApiDeleteGen: models are converted before the try
        /// block, and failures inside the try block become a generic error reply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List< Models.secWFStates.secWFStateModel > models, ContextRequest contextRequest)
        {
            var businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secWFState>();
            foreach(var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            // contextRequest, its CustomQuery and its SpecificProperties are all read inside this
            // try block. If any of them is null, the resulting exception is caught and returned as
            // the generic error reply instead of escaping the method.
            try
            {
                // When the query names specific properties, each record goes through UpdateAgile,
                // presumably so that only those fields are written. Otherwise each record goes
                // through a full Update. Records are updated one by one, so an exception part way
                // through leaves the earlier ones already updated.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var businessObject in businessObjects)
                    {
                        // For example, a query that names Title and StateOrder sends every record
                        // through UpdateAgile, one call per record, in list order.
                        SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.UpdateAgile(businessObject, contextRequest);
                    }
                }
                else
                {
                    foreach (var businessObject in businessObjects)
                    {
                        // An empty SpecificProperties list selects this branch, so a request that
                        // names no fields runs a full Update on each record.
                        SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.Update(businessObject, contextRequest);
                    }
                }
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                // Content("ok") is plain text, unlike the JSON reply that REST callers get.
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                return Json("An error occurred while processing the request.");
            }
        }
    #endregion

    #region "Actions"
         /// <summary>
         /// This is a hook for model validation. It currently accepts every model.
         /// </summary>
         private void Validations(SOLLAVO.Core.Security.Api.Models.secWFStates.secWFStateModel model)
         {         }

	    /// <summary>
	    /// The argument is returned unchanged, so the object passed in is exactly the object handed
	    /// back.
	    /// </summary>
	    [ApiExplorerSettings(IgnoreApi = true)]
         public object Authorization(object context)
         {
             return context;
         }

         SOLLAVO.Core.Api.ControllerEventArgs<Models.secWFStates.secWFStateModel> e = null;
     
	    /// <summary>
	    /// The ContextRequest built here carries only a CustomQuery; no company, user or current
	    /// context is set on it. The key lookup path differs, because it falls back to
	    /// GetContextRequest when no context is given.
	    /// </summary>
	    [ApiExplorerSettings(IgnoreApi = true)]
         public List<Models.secWFStates.secWFStateModel> GetAll()
         {
            // All states are returned with no filter and sorted by Title ascending. Dropdowns use
            // this method through GetMethodName "GetAll".
            var businessObjects = SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "Title", SortDirection = SortDirection.Ascending } });
            var models = new List<Models.secWFStates.secWFStateModel>();
            // model is declared outside the loop but replaced by a new instance on each pass, so
            // every list entry is a separate object.
            Models.secWFStates.secWFStateModel model = null;
            foreach(var businessObject in businessObjects)
            {
                model = new Models.secWFStates.secWFStateModel();
                model.Bind(businessObject);
                models.Add(model);
            }

            // When GetBy yields no records, the result is an empty list rather than null.
            return models;
         }

        /// <summary>
        /// This field stays null until the first GetProperties call on this controller instance
        /// fills it. With ASP.NET Core's default per-request controller creation, the cache lives
        /// for a single request.
        /// </summary>
        List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // This overload fixes decripted to false and id to null. Any "id" route value is
            // therefore decoded through GetPropertyKey inside the full overload.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the field descriptions used for generated forms and lists. When
        /// specificProperties is null or empty every field is described; otherwise only the named
        /// fields are. Only the first call on an instance builds the list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool getAll = true;
            // getAll is true when specificProperties is null, so each "showHideWhen ||
            // specificProperties.Contains(...)" test stops at showHideWhen. This keeps Contains
            // from ever running on a null array.
            if (specificProperties != null && specificProperties.Count() > 0) getAll = false;

            // This first list is never attached to a definition. Each block below replaces it with
            // a new list before adding its definition.
            var customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();

            if(_properties == null)
            {
                // properties stays local until the end of the build, when it becomes the cache. If
                // a block throws part way through, nothing is cached and the next call starts
                // over.
                List<SOLLAVO.Core.Api.Models.PropertyDefinition> properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition >();

                // idKey is read through GetRouteDataOrQueryParam under the name "id". A null
                // result skips all of the decoding below.
                var idKey = base.GetRouteDataOrQueryParam("id");
                if (idKey != null)
        		{
                    // For example, a route id "ab-cd" is turned into "ab/cd" before GetPropertyKey
                    // decodes it against the GuidWFState key name.
                    if(!decripted)
                        idKey = SOLLAVO.Core.Entities.Utils.GetPropertyKey(idKey.Replace("-", "/"), "GuidWFState");
                    else
                    {
                        // When decripted is true but id is null, idKey keeps the raw route value
                        // unchanged.
                        if (id.HasValue)
                            idKey = id.Value.ToString();
                    }
				}

                //1
                bool includeProperty = true;
                bool showHideWhenAux = false;

                if (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Modify || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Create || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Read)
                    showHideWhenAux = true;

                // Each field block below resets includeProperty to getAll, so a field is added either
                // because all fields were asked for or because its name is in specificProperties.
                includeProperty = getAll;

                // Each block tests only its own name. A call with specificProperties {"Title"}
                // therefore adds just the Title definition, and because getAll is false, Contains
                // runs in every block.
                if (includeProperty || specificProperties.Contains("GuidWFState"))
                {
                    // Each block gets a fresh list, so every definition owns its CustomProperties.
                    // If one list were shared, the Fk entries added by the relation blocks would
                    // appear on every field.
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // This is the key field, GuidWFState. It is required and hidden by default.
                    // GetContextModel shows it again in Index mode, and Create and Modify leave it
                    // visible once they have unhidden it.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 100,
                            CustomProperties = customProperties,
                            PropertyName = "GuidWFState", 
                            MaxLength = 0, 
                            IsRequired = true, 
                            IsHidden = true,
                            SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Id,
                            IsDefaultProperty = false, 
                            SortBy = "GuidWFState",
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //2
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("Title"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // Title is required and limited to 255 characters. It is the only definition
                    // here with IsDefaultProperty set to true, and GetContextModel also forces it
                    // visible in Index mode.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 101,
                            CustomProperties = customProperties,
                            PropertyName = "Title", 
                            MaxLength = 255, 
                            IsRequired = true, 
                            IsDefaultProperty = true, 
                            SortBy = "Title",
                            TypeName = "String",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //3
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // CreatedDate carries SystemProperty CreatedDate. In Create mode it is
                    // therefore first unhidden along with the other non-foreign-key fields and
                    // then hidden again through SetHide.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 102,
                            CustomProperties = customProperties,
                            PropertyName = "CreatedDate", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "CreatedDate",
                            SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate,
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //4
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // CreatedBy is typed Guid rather than a text name, and it follows the same
                    // Create-mode hiding as the other stamp fields.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 103,
                            CustomProperties = customProperties,
                            PropertyName = "CreatedBy", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "CreatedBy",
                            SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedBy,
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //5
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // UpdatedBy pairs with UpdatedDate below. Both are system properties, so
                    // neither appears on a Create form.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 104,
                            CustomProperties = customProperties,
                            PropertyName = "UpdatedBy", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "UpdatedBy",
                            SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedBy,
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //34
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // The Order value 130 puts UpdatedDate after the other scalar fields even
                    // though its block is built sixth. Display order follows Order, not the order
                    // in which blocks are added.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 130,
                            CustomProperties = customProperties,
                            PropertyName = "UpdatedDate", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "UpdatedDate",
                            IsUpdatedDate = true,
                            SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate,
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //22
                includeProperty = getAll;

                // Order jumps from 104 to 106 here. No block in this method uses 105, and
                // UpdatedDate sits at 130.
                if (includeProperty || specificProperties.Contains("GuidWorkFlow"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // GuidWorkFlow is flagged as a foreign key, so Create and Modify never unhide
                    // it.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 106,
                            IsForeignKey = true,                            
                            CustomProperties = customProperties,
                            PropertyName = "GuidWorkFlow",
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "GuidWorkFlow",
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //23
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("StateOrder"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // StateOrder is an Int32 with MaxLength 0, like the other non-text fields in
                    // this list.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 107,
                            CustomProperties = customProperties,
                            PropertyName = "StateOrder", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "StateOrder",
                            TypeName = "Int32",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //24
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("ColorClassName"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // ColorClassName and ColorClassNameRow share Title's 255 limit but, unlike
                    // Title, they are nullable and not required.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 108,
                            CustomProperties = customProperties,
                            PropertyName = "ColorClassName", 
                            MaxLength = 255, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "ColorClassName",
                            TypeName = "String",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //26
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("SetPropertyValue"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // SetPropertyValue is typed String but has MaxLength 0, unlike the other text
                    // fields here, which carry 255 or 100.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 109,
                            CustomProperties = customProperties,
                            PropertyName = "SetPropertyValue", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "SetPropertyValue",
                            TypeName = "String",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //44
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("StateKey"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // StateKey has the tightest text limit in this list, 100 characters, and it is
                    // optional.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 110,
                            CustomProperties = customProperties,
                            PropertyName = "StateKey", 
                            MaxLength = 100, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "StateKey",
                            TypeName = "String",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //45
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("GuidPropertySetTrue"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // GuidPropertySetTrue is a foreign key like GuidWorkFlow, so Modify mode
                    // leaves its hidden state alone.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 111,
                            IsForeignKey = true,                            
                            CustomProperties = customProperties,
                            PropertyName = "GuidPropertySetTrue",
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "GuidPropertySetTrue",
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //46
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("ColorClassNameRow"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 112,
                            CustomProperties = customProperties,
                            PropertyName = "ColorClassNameRow", 
                            MaxLength = 255, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "ColorClassNameRow",
                            TypeName = "String",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //48
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("GuidPropertySetFalse"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // GuidPropertySetFalse is the third foreign key field, and it follows the same
                    // Modify rule as GuidPropertySetTrue.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 113,
                            IsForeignKey = true,                            
                            CustomProperties = customProperties,
                            PropertyName = "GuidPropertySetFalse",
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "GuidPropertySetFalse",
                            TypeName = "Guid",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //50
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				








                    // Bytes is typed Int32 and marked SystemProperty Bytes, which places it among
                    // the fields that Create mode hides again after unhiding them.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 114,
                            CustomProperties = customProperties,
                            PropertyName = "Bytes", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "Bytes",
                            SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Bytes,
                            TypeName = "Int32",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false
                            ,PathName = "SOLLAVOCoreSecurity/"
                        }
                    );
                }
                //25
                includeProperty = getAll;

                // This is a one-to-many link to workflow activities. The Fk custom property names
                // the relation on the related side, and FiltrablePropertyPathName is the related
                // key path used for filtering.
                if (includeProperty || specificProperties.Contains("secDecisionNO_WFActivities"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					// Every relation block adds its three entries in the same order: Fk,
					// FiltrablePropertyPathName, then BusinessObjectSetName.
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secDecisionNo_WFState" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secDecisionNO_WFActivities.GuidWFActivity" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivities" });





                    // BusinessObjectSet, the BusinessObjectSetName custom property and the tail of
                    // PathName all name the secWFActivities set. A rename of that set has to be
                    // made in all three places.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 115,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secWFActivity",
                            BusinessObjectSet = "secWFActivities",
                            CustomProperties = customProperties,
                            PropertyName = "secDecisionNO_WFActivities", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secDecisionNO_WFActivities.Title",
                            TypeName = "SOLLAVOCoreSecurityModel.secWFActivity",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = true,
                            PathName = "SOLLAVOCoreSecurity/secWFActivities"
                        }
                    );
                }
                //27
                includeProperty = getAll;

                // This block has the same shape as the NO decision list, but it uses the YES
                // relation.
                if (includeProperty || specificProperties.Contains("secDecisionYES_WFActivities"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secDecisionYes_WFState" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secDecisionYES_WFActivities.GuidWFActivity" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivities" });





                    // Order 116 keeps the YES list directly after the NO list at 115.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 116,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secWFActivity",
                            BusinessObjectSet = "secWFActivities",
                            CustomProperties = customProperties,
                            PropertyName = "secDecisionYES_WFActivities", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secDecisionYES_WFActivities.Title",
                            TypeName = "SOLLAVOCoreSecurityModel.secWFActivity",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = true,
                            PathName = "SOLLAVOCoreSecurity/secWFActivities"
                        }
                    );
                }
                //29
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("secFromState_WFActivities"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					// This third activity list differs from the two decision lists only in its Fk,
					// FiltrablePropertyPathName and PropertyName. The related set and the Title
					// sort field stay the same.
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secFromState_WFState" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secFromState_WFActivities.GuidWFActivity" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivities" });





                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 117,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secWFActivity",
                            BusinessObjectSet = "secWFActivities",
                            CustomProperties = customProperties,
                            PropertyName = "secFromState_WFActivities", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secFromState_WFActivities.Title",
                            TypeName = "SOLLAVOCoreSecurityModel.secWFActivity",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = true,
                            PathName = "SOLLAVOCoreSecurity/secWFActivities"
                        }
                    );
                }
                //39
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("secWFProcesses"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					// Here Fk is the bare "secWFState", and filtering uses GuidProcess, the
					// process key, rather than an activity key.
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secWFState" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFProcesses.GuidProcess" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secWFProcesses" });





                    // secWFProcesses, a many-valued list, and secWFProcess below, a single value,
                    // point to the same secWFProcesses set. Only the single one is set up as a
                    // dropdown.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 118,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secWFProcess",
                            BusinessObjectSet = "secWFProcesses",
                            CustomProperties = customProperties,
                            PropertyName = "secWFProcesses", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secWFProcesses.Title",
                            TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = true,
                            PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                        }
                    );
                }
                //43
                includeProperty = getAll;

                // This is a single reference shown as a dropdown, filled by GetAll on workflow
                // processes. GuidProcess is the stored value and Title is the text shown.
                if (includeProperty || specificProperties.Contains("secWFProcess"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secWFStates" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFProcess.GuidProcess" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secWFProcesses" });





                    // GetMethodDisplayValue and GetMethodDisplayText repeat PropertyNavigationKey
                    // and PropertyNavigationText. Both pairs therefore agree that GuidProcess is
                    // stored and Title is shown.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 119,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secWFProcess",
                            BusinessObjectSet = "secWFProcesses",
                            PropertyNavigationKey = "GuidProcess",
                            PropertyNavigationText= "Title",
                            NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.dropdown,
                            GetMethodName = "GetAll",
                            GetMethodParameters = "",
                            GetMethodDisplayText = "Title",
                            GetMethodDisplayValue = "GuidProcess",
                            CustomProperties = customProperties,
                            PropertyName = "secWFProcess", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secWFProcess.Title",
                            TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                        }
                    );
                }
                //36
                includeProperty = getAll;

                // There are two collections of activity user logs. This one follows the
                // state-before relation and the next one, secWFActivityUserLogs1, follows the
                // state-after relation. Both sort by Comments.
                if (includeProperty || specificProperties.Contains("secWFActivityUserLogs"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secState_Before_WFState" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivityUserLogs.GuidWFActivityUserLog" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivityUserLogs" });





                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 120,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secWFActivityUserLog",
                            BusinessObjectSet = "secWFActivityUserLogs",
                            CustomProperties = customProperties,
                            PropertyName = "secWFActivityUserLogs", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secWFActivityUserLogs.Comments",
                            TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUserLog",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = true,
                            PathName = "SOLLAVOCoreSecurity/secWFActivityUserLogs"
                        }
                    );
                }
                //37
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("secWFActivityUserLogs1"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					// Only the Fk and the property names differ from the block above. The related
					// key path still ends in GuidWFActivityUserLog.
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secState_After_WFState" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivityUserLogs1.GuidWFActivityUserLog" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivityUserLogs" });





                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 121,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secWFActivityUserLog",
                            BusinessObjectSet = "secWFActivityUserLogs",
                            CustomProperties = customProperties,
                            PropertyName = "secWFActivityUserLogs1", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secWFActivityUserLogs1.Comments",
                            TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUserLog",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = true,
                            PathName = "SOLLAVOCoreSecurity/secWFActivityUserLogs"
                        }
                    );
                }
                //31
                includeProperty = getAll;

                // This is a dropdown of business object properties, filled by GetAll, that stores
                // GuidBizObjProperty and shows Name. The SetFalse variant below follows the
                // secWFStates1 relation instead.
                if (includeProperty || specificProperties.Contains("secBizObjProperty"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					// The Fk value "secWFStates" is the same one secWFProcess uses. This relation
					// is told apart by its FiltrablePropertyPathName and BusinessObjectSetName.
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secWFStates" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizObjProperty.GuidBizObjProperty" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secBizObjProperties" });





                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 122,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secBizObjProperty",
                            BusinessObjectSet = "secBizObjProperties",
                            PropertyNavigationKey = "GuidBizObjProperty",
                            PropertyNavigationText= "Name",
                            NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.dropdown,
                            GetMethodName = "GetAll",
                            GetMethodParameters = "",
                            GetMethodDisplayText = "Name",
                            GetMethodDisplayValue = "GuidBizObjProperty",
                            CustomProperties = customProperties,
                            PropertyName = "secBizObjProperty", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secBizObjProperty.Name",
                            TypeName = "SOLLAVOCoreSecurityModel.secBizObjProperty",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/secBizObjProperties"
                        }
                    );
                }
                //47
                includeProperty = getAll;

                if (includeProperty || specificProperties.Contains("secBizObjPropertySetFalse"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
				
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "Fk", Value = "secWFStates1" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizObjPropertySetFalse.GuidBizObjProperty" });
					customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secBizObjProperties" });





                    // Order 123 is the highest among the relation blocks, so this dropdown sorts
                    // last among them, ahead only of UpdatedDate at 130.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition
                        {
                            Order = 123,
                            ModuleKey = "SOLLAVOCoreSecurity",
                            BusinessObjectKey = "secBizObjProperty",
                            BusinessObjectSet = "secBizObjProperties",
                            PropertyNavigationKey = "GuidBizObjProperty",
                            PropertyNavigationText= "Name",
                            NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.dropdown,
                            GetMethodName = "GetAll",
                            GetMethodParameters = "",
                            GetMethodDisplayText = "Name",
                            GetMethodDisplayValue = "GuidBizObjProperty",
                            CustomProperties = customProperties,
                            PropertyName = "secBizObjPropertySetFalse", 
                            MaxLength = 0, 
                            Nullable = true,
                            IsDefaultProperty = false, 
                            SortBy = "secBizObjPropertySetFalse.Name",
                            TypeName = "SOLLAVOCoreSecurityModel.secBizObjProperty",
                            IsNavigationProperty = true,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/secBizObjProperties"
                        }
                    );
                }

    
                // The list is cached on the controller instance, so every later call returns this
                // same list whatever uiModel, decripted, id or specificProperties it is given.
                // Callers that set IsHidden on these entries change the cached objects.
                _properties = properties;
    
                return _properties;
            }
            else
            {
               return _properties;
            }
        }

	    /// <summary>
	    /// Runs the layout hook on a UI model and hands back the possibly replaced model through
	    /// ref. GetByForShow calls it after Items has been set.
	    /// </summary>
	    [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secWFStates.secWFStateModel> uiModel)
        {
            // The event args wrap the same uiModel reference. Changes the hook makes to its
            // properties are therefore visible even if the hook never replaces UIModel.
            var eventArgs = new MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<Models.secWFStates.secWFStateModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, eventArgs);

			
            // When the request asks for all fields, every described property is unhidden after the
            // layout hook has run. This overrides any hiding done by the hook or by the context
            // mode.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // In a list request with AllFields set, every described field ends up visible, not
                // just the three that Index mode forces visible. These are the cached definitions,
                // so the unhiding persists for later calls on the same instance.
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // uiModel is a ref parameter, so the model held by eventArgs, which may have been
            // replaced by the hook, goes back to the caller.
            if (eventArgs != null)
                uiModel = eventArgs.UIModel;          
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<Models.secWFStates.secWFStateModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Request is checked for null so that the method still runs when the controller is
            // used outside an HTTP request.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();



            // With no context given, a fresh ContextRequest is made that carries only the current
            // context. No company or user is set here.
            if (contextRequest == null)
            {
                // Unlike GetByJson and GetByKey, this path does not fall back to
                // GetContextRequest.
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // GetUseMode is passed through, so the business rules get the same use mode that
            // GetContextModel records on the UI model.
            var businessObjects = SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            Models.secWFStates.secWFStateModel model = null;
            var models = new List<Models.secWFStates.secWFStateModel>();
            foreach (var businessObject in businessObjects)
            {
                model = new Models.secWFStates.secWFStateModel();
                model.Bind(businessObject);
                models.Add(model);
            }

            // The UI model is built in Index mode and then goes through Showing, so list results
            // get the Index visibility rules and the layout hook.
            var uiModel = GetContextModel(UIModelContextTypes.Index, null);
            // Items is set before Showing so that the layout hook sees the loaded records.
            uiModel.Items = models;
            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Models.secWFStates.secWFStateModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // This returns only the bound items. The UI metadata built by GetByForShow is dropped.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }



        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secWFStates.secWFStateModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // A null includes value is passed through to the business rules.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secWFStates.secWFStateModel GetByKey(string id, string includes, bool dec)
        {
            // A null context is passed on, and the full overload replaces it with
            // GetContextRequest before the lookup.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secWFStates.secWFStateModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            Models.secWFStates.secWFStateModel model = null;
            ControllerEventArgs<Models.secWFStates.secWFStateModel> e = null;

            #region "Model  GetByKey"
            // Dashes in a route id are turned back into slashes before the key is decoded. This is
            // the same "-" to "/" mapping GetProperties uses for the "id" route value.
            string primaryKeyFilter = id.Replace("-", "/");
            // primaryKeyFilter is only read when dec is false. When dec is true, the raw id is
            // parsed instead.
            bool cancel = false;
            Models.secWFStates.secWFStateModel modelTemp = null;


            if (e != null)
            {
                cancel = e.Cancel;
                modelTemp = e.Item;
            }


            if (!cancel && modelTemp == null)
            {
                // Guid.Empty is only a starting value. Each branch below either overwrites it or
                // throws.
                Guid idGuid = Guid.Empty;
                // When dec is true, the id must already be a plain Guid string, and the Guid
                // constructor throws FormatException if it is not. Otherwise the id is decoded
                // through GetPropertyKey first, and that result must parse as a Guid too.
                if(dec)
                {
                    idGuid = new Guid(id);
                }
                else
                {
                    // GetPropertyKey is called here with a null key name, whereas GetProperties
                    // passes "GuidWFState" when it decodes the same route id.
                    idGuid = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(primaryKeyFilter, null));
                }
                // The model is created before the lookup, but it is returned only when a record is
                // found.
                model = new Models.secWFStates.secWFStateModel();
                if(contextRequest == null) 
                {
                    contextRequest = base.GetContextRequest();
                }
                // includes is passed on as given, and it arrives as null through the GetByKey(id,
                // contextRequest, dec) overload.
                var businessObject = SOLLAVO.Core.Security.BR.secWFStatesBR.Instance.GetByKey(idGuid, GetUseMode(), contextRequest, includes);
                // A missing record gives null rather than an empty model, so callers such as
                // ApiGetByKeyJson pass null on as the response item.
                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
                model = modelTemp;

            // A model loaded from storage is never new. Without this flag it would be treated as
            // an insert when it is saved.
            model.IsNew = false;
            return model;
            #endregion
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<Models.secWFStates.secWFStateModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, Models.secWFStates.secWFStateModel model)
        {
            // Decryption is off and no id is supplied, so GetProperties decodes any route id
            // itself.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        SOLLAVO.Core.Api.Models.UIModel<Models.secWFStates.secWFStateModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, Models.secWFStates.secWFStateModel model, bool decript, Guid? id)
        {
            // The entity set name given here must match EntitySetName and ControllerAction below,
            // because they identify the same "secWFStates" set.
            var uiModel = new SOLLAVO.Core.Api.Models.UIModel<Models.secWFStates.secWFStateModel>(true, "secWFStates");
            // UseMode comes from the same GetUseMode that the data calls pass to the business
            // rules.
            uiModel.UseMode = GetUseMode();
            // The UI model keeps a reference back to this controller instance.
            uiModel.Controller = this;

            uiModel.OverrideApp = this.GetOverrideApp(null);			
            uiModel.ContextType = formMode;

            // Id and EntityKey both hold the singular "secWFState", while EntitySetName and
            // ControllerAction hold the plural "secWFStates".
            uiModel.Id = "secWFState";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secWFState";
            uiModel.EntitySetName = "secWFStates";

            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secWFStates";

            // PropertyKeyName names the field whose definition carries SystemProperty Id, which is
            // the one system field that Create mode keeps visible.
            uiModel.PropertyKeyName = "GuidWFState";

            // Properties come from the per-instance cache after the first call. The visibility
            // changes below therefore act on shared definitions, and later calls see them.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            // Lists sort by UpdatedDate, newest first, by default. UpdatedDate has to stay in the
            // property list for this sort to refer to a described field.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            // Delete, Read and Empty make no changes, so visibility stays as the definitions set
            // it, together with any changes made earlier to the cached list on this instance.
            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // In Create mode, every field that is not named "Id" and is not a foreign key
                    // is first unhidden. The next line then hides the system fields (created and
                    // updated stamps, Bytes) but keeps the key. The order matters: if the two
                    // lines were swapped, the system fields would end up shown.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // SetHide is used here instead of setting IsHidden directly. For example,
                    // CreatedBy is unhidden by the line above and then hidden here because its
                    // SystemProperty is CreatedBy. GuidWFState is also unhidden above, but it is
                    // skipped here because its SystemProperty is Id.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Modify:
                    // In Modify mode, fields are unhidden except the key system property, foreign
                    // keys and "Id". Foreign keys such as GuidWorkFlow keep whatever hidden state
                    // they had before.
                    uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.Read:
                    break;
                case UIModelContextTypes.Index:
                    // In Index mode only Title, UpdatedDate and GuidWFState are forced visible.
                    // Find can return null when the cached list came from a call that asked for
                    // specificProperties, so each one is checked before use.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
                    {
                        // Find runs twice per field, once for the null test and once to set the
                        // flag, and both calls return the same cached definition.
                        uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidWFState") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidWFState").IsHidden = false;
                    }
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Empty:
                    break;
			}
            // Base defaults are applied last, after the mode-specific visibility rules have been
            // set.
            base.SetDefaultProperties(uiModel);
            // The returned UI model shares its Properties list with the controller's cache, so
            // later edits to its visibility also reach future calls on this instance.
            return uiModel;
        }
    #endregion
    }
}
