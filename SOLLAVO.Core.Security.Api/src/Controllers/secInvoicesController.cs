/*
 * Serves invoice records through ASP.NET Core by overriding the hooks of a generic controller
 * base. Each data hook turns incoming secInvoiceModel items into secInvoice business objects with
 * GetBusinessObject, calls the secInvoicesBR singleton to create, query, count, update or delete
 * them, and wraps the outcome with ResolveApiResponse, Content or Json. The ContextRequest
 * received by a hook is passed on to the business layer; GetByJson rebuilds it from
 * GetContextRequest when company or user is missing. IsRESTRequest decides which response shape is
 * returned and, for queries, whether exceptions are caught.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using Es = System.Reflection;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models.secInvoices;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Area SOLLAVOCoreSecurity
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public partial class secInvoicesController : ControllerBase<secInvoiceModel>
    {
        #region Api
        /// <summary>
        /// The UI hooks below override the base with empty bodies, so these events have no
        /// invoice-specific behavior; the attribute keeps each member out of generated API
        /// descriptions.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secInvoiceModel>> e) { }
    
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secInvoiceModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secInvoiceModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secInvoiceModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secInvoiceModel>> e) { }

        /// <summary>
        /// Returns the result already carried by the event arguments unchanged, so this controller
        /// adds no authorization rule of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(ApiWrapperCreate<secInvoiceModel> data, ContextRequest contextRequest)
        {
            // The created object returned by the business layer, not the incoming model, feeds the
            // response, so values set during creation appear in it.
            var dbObject = secInvoicesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // ReturnType picks the payload: null gives a bare success, "key" returns only the Id,
            // and any other value, such as "full", returns the whole model.
            if (data.ReturnType != null)
            {
                var model = new secInvoiceModel(dbObject);

                if(data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, model.Id);
                } else
                {
                    return ResolveApiResponse("success", null, null, model);
                }
            } else            
                return ResolveApiResponse("success", null);

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(ApiWrapperCreate<secInvoiceModel> data, ContextRequest contextRequest)
        {
            // Every item is converted before one CreateBulk call; an empty Items list passes an
            // empty list on. No ReturnType handling exists here, so the response is always a bare
            // success.
            var dbObjects = new List<secInvoice>();

            foreach (var item in data.Items)
            {
                dbObjects.Add(item.GetBusinessObject());
            }

            secInvoicesBR.Instance.CreateBulk(dbObjects, contextRequest);

            return ResolveApiResponse("success", null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return this.GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Falls back to the current request's context when the caller supplies none or one
            // lacking company or user.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = this.GetContextRequest();

            // Outside REST requests exceptions from the base query propagate; REST requests get a
            // JSON error object instead.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // The error content is a generic message without exception details.
                    return Json(new { status = "error", type = "exception", content = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The count is passed as the response content, for example 42 for a filter matching 42
            // invoices.
            int count = secInvoicesBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Delete runs once on the whole list. On failure, REST callers get an error status and
        /// other callers get a generic error message as JSON.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<secInvoiceModel> models, ContextRequest contextRequest)
        {
            // Conversion runs before the try block, so an exception from GetBusinessObject is not
            // turned into either error response.
            var dbObjects = new List<secInvoice>();

            foreach (var model in models)
            {
                dbObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // The whole list goes to the business layer in a single Delete call.
                secInvoicesBR.Instance.Delete(dbObjects, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null);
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
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<secInvoiceModel> models, ContextRequest contextRequest)
        {
            var dbObjects = new List<secInvoice>();

            foreach (var model in models)
            {
                dbObjects.Add(model.GetBusinessObject());
            }

            try
            {
                // A non-empty SpecificProperties list sends every item through UpdateAgile;
                // otherwise each goes through Update. Items are updated one at a time, so if the
                // third of five throws, the first two have already been passed on before the error
                // response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in dbObjects)
                    {
                        secInvoicesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in dbObjects)
                    {
                        secInvoicesBR.Instance.Update(item, contextRequest);
                    }
                }

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null);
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
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        #endregion

        private void Validations(secInvoiceModel model)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Microsoft.AspNetCore.Mvc.ActionResult GetSummaryOperation(string operation, string filter)
        {
            var model = new secInvoiceModel();

            // The filter is URL-decoded before use, and the context comes from the current request
            // rather than a parameter.
            var dbBaseObject = secInvoicesBR.Instance.GetSummaryOperation(operation, System.Web.HttpUtility.UrlDecode(filter), GetContextRequest());

            // A null result leaves the freshly constructed model unbound, and that default model
            // is still returned.
            if (dbBaseObject != null)
            {
                model.Bind(dbBaseObject);
            }

            var uiModel = new UIModel<secInvoiceModel>();

            uiModel.Items.Add(model);

            // The response is the single model, not the UIModel wrapper.
            return Json(model);
        }

        #region Extended
        //Aqui va el codigo extendido de la clase. Aqui NO se deben crear ENDPOINTS

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument as given.
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secInvoiceModel> GetAll()
        {
            // An empty filter with a new ContextRequest asks for all invoices, sorted by
            // CurrencyCode ascending; no company or user is set on this context.
            List<secInvoice> dbObjects = secInvoicesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "CurrencyCode", SortDirection = SortDirection.Asc } });
            List<secInvoiceModel> models = new List<secInvoiceModel>();
            secInvoiceModel model = null;
            // Each business object is bound into its own new model, so the returned list matches
            // the query's order and length.
            foreach (secInvoice dbObject in dbObjects)
            {
                model = new secInvoiceModel();
                model.Bind(dbObject);
                models.Add(model);
            }

            return models;
        }
        #endregion
    }
}
