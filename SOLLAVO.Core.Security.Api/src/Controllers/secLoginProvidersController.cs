#region Using directives

using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secLoginProviders;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using Microsoft.AspNetCore.Mvc;

#endregion

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Provides services to handle requests related to the resource 'LoginProviders'.
    /// </summary>
    [ApiController]
    [Area("SOLLAVOCoreSecurity")]    
    [Route("[area]/[controller]")]   public partial class secLoginProvidersController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel>
    {

        /// <summary>
        /// Called when [virtual filter showing].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MyEventArgs&lt;UIModel&lt;secLoginProviderModel&gt;&gt;"/> instance containing the event data.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secLoginProviderModel>> e)
        {

        }

        /// <summary>
        /// Called when [virtual export actions created].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MyEventArgs&lt;UIModel&lt;secLoginProviderModel&gt;&gt;"/> instance containing the event data.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secLoginProviderModel>> e)
        {

        }

        /// <summary>
        /// Called when controller downloading returns the file.
        /// </summary>
        /// <param name="sender">The sedner.</param>
        /// <param name="e">Arguments for download event.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secLoginProviderModel>> e)
        {
            return;
        }

        /// <summary>
        /// Called when [virtual showing].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MyEventArgs&lt;UIModel&lt;secLoginProviderModel&gt;&gt;"/> instance containing the event data.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secLoginProviderModel>> e)
        {

        }

        /// <summary>
        /// Called when controller ui settings its called and because does not exists an UI Customization.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secLoginProviderModel>> e)
        {

        }

        /// <summary>
        /// Called when [virtual authorization base]. If this method return value is null
        /// the call authorize.
        /// </summary>
        /// <param name="e">Arguments for Authorization event.</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Called when [ API create gen].
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secLoginProviderModel> data, ContextRequest contextRequest)
        {
            // Create and get Business Object
            secLoginProvider secLoginProvider = secLoginProvidersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
                        
            // If needs to return some value
            if (data.ReturnType != null)
            {
                
                secLoginProviderModel model = new secLoginProviderModel(secLoginProvider);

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
        /// Called when [ API create bulk gen].
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secLoginProviderModel> data, ContextRequest contextRequest)
        {
            // Create and get Business Object
            List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider> secLoginProviderList = new List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider>();
            foreach (secLoginProviderModel iSecLoginPro in data.Items)
            {
                secLoginProviderList.Add(iSecLoginPro.GetBusinessObject());
            }

            secLoginProvidersBR.Instance.CreateBulk(secLoginProviderList, contextRequest);

            return ResolveApiResponse("success", null, null, null);
            
        }

        /// <summary>
        /// Perform the sumary of API rest getall action
        /// </summary>
        /// <param name="filter">A Lisql Reverse Polish filter</param>
        /// <param name="pageSize">Number of records per page</param>
        /// <param name="page">Number of page to get records</param>
        /// <param name="orderBy">Property of the Model to order by</param>
        /// <param name="orderDir">Order direction "ASC" | "DESC" values</param>        
        /// <param name="extraParams">extra not used params for extend controller</param>
        /// <returns>Json result</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Gets CBM filtered dataset in Json format
        /// </summary>
        /// <param name="filter">A Lisql Reverse Polish filter</param>
        /// <param name="pageSize">Number of records per page</param>
        /// <param name="page">Number of page to get records</param>
        /// <param name="orderBy">Property of the Model to order by</param>
        /// <param name="orderDir">Order direction "ASC" | "DESC" values</param>
        /// <returns>ActionResult in Json format</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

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
                    return Json(new { result = "error", message = "exception", data = "An error occurred while processing the request." });
                }
            }
        }


        /// <summary>
        /// Perform the summary of rest count by filter 
        /// </summary>
        /// <param name="filter">A Lisql Reverse Polish filter</param>
        /// <returns>And Response with a data objet</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the number of object by filter
            int entityCount = secLoginProvidersBR.Instance.GetCount(filter, contextRequest);

            // Response the Api
            return ResolveApiResponse("success", null, null, entityCount);
        }

        /// <summary>
        /// Perform the summary of REST GetByKey in Json format.
        /// </summary>
        /// <param name="id">String Key</param>
        /// <returns>Api response</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            secLoginProviderModel dtoModel = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, dtoModel);
        }

        /// <summary>
        /// Called when [ API delete gen].
        /// </summary>
        /// <param name="models">The models.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secLoginProviderModel> models, ContextRequest contextRequest)
        {
            // Create and get Business Objects
            List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider> secLoginProviderList = new List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider>();

            foreach (secLoginProviderModel dtoModel in models)
            {
                secLoginProviderList.Add(dtoModel.GetBusinessObject());
            }

            try
            {                
                // Call BR
                secLoginProvidersBR.Instance.Delete(secLoginProviderList, contextRequest);

                // if rest, return ActionResult
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Called when [ API update gen].
        /// </summary>
        /// <param name="models">The models.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secLoginProviderModel> models, ContextRequest contextRequest)
        {
            // Create and get Business Object
            List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider> secLoginProviderList = new List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider>();
            foreach (secLoginProviderModel dtoModel in models)
            {
                secLoginProviderList.Add(dtoModel.GetBusinessObject());
            }

            try
            {
                // I have "SpecificPropertyNames" in request then
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var secLoginProvider in secLoginProviderList)
                    {
                        secLoginProvidersBR.Instance.UpdateAgile(secLoginProvider, contextRequest);
                    }
                }
                else // For all properties
                {
                    foreach (var secLoginProvider in secLoginProviderList)
                    {
                        secLoginProvidersBR.Instance.Update(secLoginProvider, contextRequest);
                    }
                }

                // if rest, return ActionResult
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");

            }
        }

        /// <summary>
        /// Validations the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        private void Validations(SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel model)
        {

        }



        #region helpers

        /// <summary>
        /// Authorizations the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secLoginProviderModel> GetAll()
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider> businessObjects = secLoginProvidersBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.Ascending } });
            List<SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel> models = new List<SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel>();
            secLoginProviderModel dtoModel = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secLoginProvider businessObject in businessObjects)
            {
                dtoModel = new SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel();
                dtoModel.Bind(businessObject);
                models.Add(dtoModel);
            }

            return models;
        }

        #endregion

        /// <summary>
        /// variable 'e' is used by QuickApiGen process ! DO NOT EDIT !
        /// </summary>
        ControllerEventArgs<secLoginProviderModel> e = null;
    }
}
