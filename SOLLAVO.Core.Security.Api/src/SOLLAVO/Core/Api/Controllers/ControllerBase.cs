/*
 * Serves create, read, update and delete calls over HTTP for one entity type. Every routed action
 * first reads the lazily built ContextRequest, then checks permission through Authorize, which
 * feeds the result of Security.IsAllowed through the overridable OnAuthorizationBase. It then
 * hands the call to a virtual hook. Most base hooks throw NotSupportedException, so a route works
 * only once a derived controller overrides its hook. Answers go through ResolveApiResponse, which
 * prefers a response already stored in HttpContext.Items under "api-response". The POST actions
 * attach the posted wrapper to ContextRequest before authorizing, so the permission check can see
 * the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Globals;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Api.Controllers
{
    /// <summary>What the generic controllers share whatever their model (a UI model's Controller).</summary>
    public abstract class ControllerBase : Controller
    {
    }

    /// <summary>
    /// Base of the generated CRUD controllers. It holds the routed actions under
    /// /[area]/[controller]/…: Get, Get/{id}, GetCount, Create, CreateBulk, Update, Delete and
    /// UIModel. Each action builds the request's ContextRequest, asks OnAuthorizationBase, and
    /// hands on to the hook (ApiGetByJson, ApiCreateGen, …) that the controller overrides; the
    /// controller's hooks go through its BR class to the EF context.
    /// </summary>
    public abstract class ControllerBase<T> : ControllerBase where T : class
    {
        /// <summary>
        /// Cached for the life of this controller instance; the getter fills it and the setter
        /// replaces it.
        /// </summary>
        private ContextRequest contextRequest;

        /// <summary>The status and reason words of the answer, as some controllers name them.</summary>
        protected const string ActionCompleted = "success";
        /// <summary>
        /// "error" is also the status text that Forbidden sends, though Forbidden writes it as a
        /// literal.
        /// </summary>
        protected const string ActionCompletedWithErrors = "error";
        protected const string ActionErrorException = "exception";

        /// <summary>The request's context, built on first use.</summary>
        public ContextRequest ContextRequest
        {
            get
            {
                // Built once; assigning null through the setter makes the next read build a fresh
                // one.
                if (contextRequest == null)
                    contextRequest = GetContextRequest();
                return contextRequest;
            }
            set { contextRequest = value; }
        }

        /// <summary>True when the call came in as a web request (JSON answers), false when the
        /// controller is called in-process.</summary>
        protected bool IsRESTRequest
        {
            // ControllerContext has no HttpContext when the controller is constructed and called
            // directly, and the null-conditional keeps that case from throwing.
            get { return ControllerContext?.HttpContext != null; }
        }

        #region Routed actions

        /// <summary>One page of the set; a missing filter means every row.</summary>
        [HttpGet("Get")]
        public ActionResult Get(string filter, int? pageSize, int? page, string orderBy, string orderDir)
        {
            // Authorize reads ContextRequest, so on a GET the request context is first built here,
            // before the hook runs.
            if (!Authorize(BasicActions.View)) return Forbidden();
            // A null filter becomes an empty string. ExtraParams is null unless something has
            // already set a wrapper, and GetByJsonBase turns a null into an empty array.
            return ApiGetByJson(filter ?? string.Empty, pageSize, page, orderBy, orderDir, ContextRequest, ContextRequest.ApiWrapper?.ExtraParams);
        }

        [HttpGet("Get/{id}")]
        public ActionResult GetByKey(string id)
        {
            if (!Authorize(BasicActions.View)) return Forbidden();
            // The id stays text and the override parses it; the base hook throws
            // NotSupportedException.
            return ApiGetByKeyJson(id, ContextRequest);
        }

        [HttpGet("GetCount")]
        public ActionResult GetCount(string filter)
        {
            if (!Authorize(BasicActions.View)) return Forbidden();
            return ApiGetByCount(filter ?? string.Empty, ContextRequest);
        }

        [HttpPost("Create")]
        public ActionResult Create([FromBody] ApiWrapperCreate<T> data)
        {
            // Set before Authorize so IsAllowed and OnAuthorizationBase receive the posted wrapper
            // through ContextRequest.
            ContextRequest.ApiWrapper = data;
            if (!Authorize(BasicActions.Add)) return Forbidden();
            return ApiCreateGen(data, ContextRequest);
        }

        [HttpPost("CreateBulk")]
        public ActionResult CreateBulk([FromBody] ApiWrapperCreate<T> data)
        {
            ContextRequest.ApiWrapper = data;
            if (!Authorize(BasicActions.Add)) return Forbidden();
            return ApiCreateBulkGen(data, ContextRequest);
        }

        [HttpPost("Update")]
        public ActionResult Update([FromBody] ApiWrapper<T> data)
        {
            ContextRequest.ApiWrapper = data;
            if (!Authorize(BasicActions.Edit)) return Forbidden();
            // Appends to any names GetContextRequest already took from the "fields" query value.
            // For example, Fields "Name,Email" adds "Name" and "Email"; the parts are not trimmed.
            if (!string.IsNullOrEmpty(data.Fields))
                ContextRequest.CustomQuery.SpecificProperties.AddRange(data.Fields.Split(','));
            // ItemsOf merges the wrapper's Items list and its single Item, so either form of body
            // works.
            return ApiUpdateGen(ItemsOf(data), ContextRequest);
        }

        [HttpPost("Delete")]
        public ActionResult Delete([FromBody] ApiWrapper<T> data)
        {
            ContextRequest.ApiWrapper = data;
            if (!Authorize(BasicActions.Delete)) return Forbidden();
            return ApiDeleteGen(ItemsOf(data), ContextRequest);
        }

        /// <summary>The UI metadata of the entity set for one context (Show, Insert, Update…).</summary>
        [HttpGet("UIModel")]
        public ActionResult GetUIModel(UIModelContextTypes contextType = UIModelContextTypes.Show)
        {
            if (!Authorize(BasicActions.View)) return Forbidden();
            // The base GetContextModel gets its definitions from GetProperties, which yields none
            // unless it is overridden.
            UIModel<T> uiModel = GetContextModel(contextType, null);
            var e = new MyEventArgs<UIModel<T>>() { UIModel = uiModel };
            OnVirtualUISettings(this, e);
            // Sends e.UIModel rather than the local, because OnVirtualUISettings may have replaced
            // it.
            return ResolveApiResponse("success", null, null, e.UIModel);
        }

        /// <summary>The file that one item's binary field holds (the definition that names a
        /// FileDataField; "field" picks one of several), sent with its type and name after the
        /// controller's OnVirtualDownloading.</summary>
        [HttpGet("Download/{id}")]
        public ActionResult Download(string id, string field)
        {
            if (!Authorize(BasicActions.View)) return Forbidden();
            // Reuses the get-by-key hook and unpacks its JsonResult. Any other kind of result,
            // such as a raw ContentResult from a replaced response, leaves item null and gives
            // 404.
            T item = ((ApiGetByKeyJson(id, ContextRequest) as JsonResult)?.Value as ApiWrapperResponse)?.data as T;
            // Asks for definitions with decripted set to true. When "field" is given it must equal
            // a PropertyName exactly; otherwise the first definition that has a FileDataField is
            // used.
            PropertyDefinition definition = GetProperties(new UIModel<T>(), true, null).FirstOrDefault(p => p.FileDataField != null && (field == null || p.PropertyName == field));
            if (item == null || definition == null) return NotFound();
            var e = new MyEventArgs<ContextActionModel<T>>() { UIModel = new ContextActionModel<T>() { Item = item, ActionKey = "download" } };
            // The hook may swap the item, so every value below is read from e.UIModel.Item, not
            // from item.
            OnVirtualDownloading(this, e);
            // A null value or one that is not a byte array gives 404.
            if (!(ValueOf(e.UIModel.Item, definition.FileDataField) is byte[] data)) return NotFound();
            // A missing type falls back to application/octet-stream. A null name sends the file
            // without a download name.
            return File(data, ValueOf(e.UIModel.Item, definition.FileTypeField) as string ?? "application/octet-stream", ValueOf(e.UIModel.Item, definition.FileNameField) as string);
        }

        private static object ValueOf(T item, string propertyName)
        {
            // Reads a public property by reflection. A null or unknown name gives null instead of
            // throwing.
            return propertyName == null ? null : typeof(T).GetProperty(propertyName)?.GetValue(item);
        }

        private static List<T> ItemsOf(ApiWrapper<T> data)
        {
            // Copies the list so the wrapper's own Items stay unchanged; null Items gives an empty
            // list.
            var items = new List<T>(data.Items ?? new List<T>());
            // Contains uses T's Equals. For Items [a, b], an Item of b leaves [a, b], while a new
            // c gives [a, b, c].
            if (data.Item != null && !items.Contains(data.Item))
                items.Add(data.Item);
            return items;
        }

        private bool Authorize(BasicActions action)
        {
            // The controller name is null when no action descriptor exists, as in in-process
            // calls, and IsAllowed receives it as null.
            var e = new AuthorizationEventArgs()
            {
                ActionName = action.ToString(),
                ValidResult = SOLLAVO.Core.Globals.Security.IsAllowed(action, ControllerContext?.ActionDescriptor?.ControllerName, ContextRequest)
            };
            // Only an explicit true allows the action; a null from OnAuthorizationBase denies it.
            return OnAuthorizationBase(e) == true;
        }

        private ActionResult Forbidden()
        {
            var result = ResolveApiResponse("error", "unauthorized", "The action is not allowed.", null);
            // Only a JsonResult gets the 403. A ContentResult from a serialized replacement keeps
            // its default status.
            if (result is JsonResult json) json.StatusCode = 403;
            return result;
        }

        #endregion

        #region Hooks the controllers override

        /// <summary>
        /// The base hooks below throw until a derived controller overrides them, so the matching
        /// route fails with NotSupportedException.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual ActionResult ApiCreateGen(ApiWrapperCreate<T> data, ContextRequest contextRequest)
        {
            throw new NotSupportedException();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual ActionResult ApiCreateBulkGen(ApiWrapperCreate<T> data, ContextRequest contextRequest)
        {
            throw new NotSupportedException();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Uses the shared path, so a controller that overrides only GetByForShow answers Get
            // too.
            return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            throw new NotSupportedException();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            throw new NotSupportedException();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual ActionResult ApiUpdateGen(List<T> models, ContextRequest contextRequest)
        {
            throw new NotSupportedException();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual ActionResult ApiDeleteGen(List<T> models, ContextRequest contextRequest)
        {
            throw new NotSupportedException();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual List<T> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Returns just the items of GetByForShow's model, dropping the rest of the UI model.
            return GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams).Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual UIModel<T> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            throw new NotSupportedException();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual UIModel<T> GetContextModel(UIModelContextTypes formMode, T model)
        {
            UIModel<T> uiModel = new UIModel<T>();
            // ContextType is set before GetProperties runs, so an override receives the form mode
            // on the model.
            uiModel.ContextType = formMode;
            uiModel.Properties = GetProperties(uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Defaults to decripted false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // Returns none by default, so Download answers 404 until a controller supplies
            // definitions.
            return new List<PropertyDefinition>();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Passes the security result through unchanged; an override may allow, deny, or return
            // null, which denies.
            return e.ValidResult;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnVirtualShowing(object sender, MyEventArgs<UIModel<T>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<T>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnVirtualUISettings(object sender, MyEventArgs<UIModel<T>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<T>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<T>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnVirtualLayoutSettings(object sender, MyEventArgs<UIModel<T>> e) { }

        /// <summary>Called by a controller before and after it updates or deletes models.</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnUpdating(List<T> models) { }

        /// <summary>
        /// Empty by default, like the other update and delete hooks; nothing happens unless a
        /// controller overrides them.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnUpdated(List<T> models) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnDeleting(List<T> models) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected virtual void OnDeleted(List<T> models) { }

        #endregion

        #region Helpers

        /// <summary>
        /// The standard answer { status, reason, message, data }. When a business rule replaced
        /// the answer (ContextRequest.ReplaceApiResponse), that one is sent instead.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult ResolveApiResponse(object status, object reason = null, string message = null, object data = null)
        {
            var http = ControllerContext?.HttpContext;
            // A response a business rule left in HttpContext.Items replaces every argument.
            // In-process calls have no HttpContext, so they always get the fresh answer.
            if (http != null && http.Items.TryGetValue("api-response", out object replaced) && replaced is ApiWrapperResponse replacedResponse)
            {
                // When flagged as serialized, the data already holds JSON text and goes out raw as
                // application/json instead of being serialized again.
                if (http.Items.TryGetValue("api-response-isserialized", out object serialized) && serialized is bool isSerialized && isSerialized)
                    return Content(Convert.ToString(replacedResponse.data), "application/json");
                return Json(replacedResponse);
            }
            // Status and reason are turned to text, so enums or other objects arrive as their
            // ToString form.
            return Json(new ApiWrapperResponse() { status = status?.ToString(), reason = reason?.ToString(), message = message, data = data });
        }

        /// <summary>The same answer, for the callers that name the argument types.</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult ResolveApiResponse<TStatus, TReason, TMessage, TData>(TStatus status, TReason reason, TMessage message, TData data)
        {
            // Boxes the typed arguments and turns the message into text, so both overloads share
            // one path.
            return ResolveApiResponse((object)status, (object)reason, message?.ToString(), (object)data);
        }

        /// <summary>Runs the query through the controller's GetByForShow and answers with the items.</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJsonBase(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // GetByForShow takes params, so a null array becomes an empty one before the call.
            UIModel<T> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams ?? new object[0]);
            return ResolveApiResponse("success", null, null, uiModel.Items);
        }

        /// <summary>The use mode named by the request ("usemode" in the route or query, else the wrapper's).</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected string GetUseMode()
        {
            // A route value wins over the query, and the query wins over the wrapper. It reads the
            // field rather than the property, so it never triggers building, and during the first
            // build the wrapper fallback is null.
            return GetRouteDataOrQueryParam("usemode") ?? contextRequest?.ApiWrapper?.Usemode;
        }

        /// <summary>The application that the request overrides ("overrideApp" or the wrapper's).</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected string GetOverrideApp()
        {
            return GetRouteDataOrQueryParam("overrideApp") ?? contextRequest?.ApiWrapper?.OverrideAppNameKey;
        }

        /// <summary>The application that the given (else this) controller context's request overrides.</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected string GetOverrideApp(ControllerContext controllerContext)
        {
            // A query value on the given context wins; otherwise it falls back to this
            // controller's route, query and wrapper.
            var request = (controllerContext ?? ControllerContext)?.HttpContext?.Request;
            if (request != null && request.Query.ContainsKey("overrideApp"))
                return request.Query["overrideApp"].ToString();
            return GetOverrideApp();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected string GetRouteDataOrQueryParam(string name)
        {
            object value = null;
            // A route value that is present but null counts as missing and falls through to the
            // query.
            if (RouteData != null && RouteData.Values.TryGetValue(name, out value) && value != null)
                return value.ToString();
            var request = ControllerContext?.HttpContext?.Request;
            // StringValues.ToString joins repeated keys with commas, so "?fields=a&fields=b"
            // yields "a,b".
            if (request != null && request.Query.ContainsKey(name))
                return request.Query[name].ToString();
            return null;
        }

        /// <summary>A new ContextRequest for this request: the current user and company, the HTTP
        /// context, the use mode, and the fields and free text that the query string names.</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ContextRequest GetContextRequest()
        {
            ContextRequest request = new ContextRequest();
            // Program's middleware sets this for each request from the session's user and company.
            CurrentContextInfo current = SOLLAVO.Core.My.Context.CurrentContext;
            if (current != null)
            {
                // The context travels as a CopySafe copy, while User and Company are taken from
                // the ambient context.
                request.CurrentContext = current.CopySafe();
                request.User = current.User;
                request.Company = current.Company;
            }
            request.HttpContext = ControllerContext?.HttpContext;
            // Same test as IsRESTRequest: true only when an HttpContext exists.
            request.IsApiRequest = request.HttpContext != null;
            // Carries nothing on the first build because the field is still null. It keeps the
            // wrapper when a ContextRequest is rebuilt after one was attached.
            request.ApiWrapper = contextRequest?.ApiWrapper;
            request.UseMode = GetUseMode();
            request.OverrideApp = GetOverrideApp();
            string fields = GetRouteDataOrQueryParam("fields");
            if (!string.IsNullOrEmpty(fields))
                request.CustomQuery.SpecificProperties.AddRange(fields.Split(','));
            request.FreeText = GetRouteDataOrQueryParam("freetext");
            return request;
        }

        /// <summary>Marks the model's default property (the first one flagged, else the first
        /// string) and sorts the definitions by Order.</summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected void SetDefaultProperties(UIModel uiModel)
        {
            // Returns at once on null Properties.
            if (uiModel.Properties == null) return;
            if (!uiModel.Properties.Any(p => p.IsDefaultProperty))
            {
                // Only a visible definition whose TypeName is exactly "String" qualifies. For A
                // (Int32, Order 2), B (hidden String, Order 1) and C (String, Order 3), C is
                // marked.
                var first = uiModel.Properties.FirstOrDefault(p => p.TypeName == "String" && !p.IsHidden);
                if (first != null) first.IsDefaultProperty = true;
            }
            // OrderBy is stable, so equal Orders keep their order. The example above ends as B, A,
            // C.
            uiModel.Properties = uiModel.Properties.OrderBy(p => p.Order).ToList();
        }

        #endregion
    }
}
