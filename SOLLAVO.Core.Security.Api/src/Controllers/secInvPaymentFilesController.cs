/*
 * Serves the API for secInvPaymentFile records under the "SOLLAVOCoreSecurity" area by filling in
 * the hooks of ControllerBase<secInvPaymentFileModel>. Incoming models are turned into business
 * objects with GetBusinessObject and handed to the singleton secInvPaymentFilesBR.Instance.
 * Returned entities are bound back into new secInvPaymentFileModel instances. Replies go through
 * ResolveApiResponse, Json or Content depending on IsRESTRequest. Listing runs GetByForShow, which
 * fetches entities, builds a UIModel through GetContextModel and then passes it through Showing.
 * GetContextModel takes its column metadata from GetProperties, which builds the
 * PropertyDefinition list once per controller instance and caches it in _properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SOLLAVO.Core.Data;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
	

namespace SOLLAVO.Core.Security.Api.Controllers
{
    using SOLLAVO.Core.Security.Api.Models.secInvPaymentFiles;
    
    /// <summary>
    /// The route template resolves to "SOLLAVOCoreSecurity/secInvPaymentFiles", because [area]
    /// takes the Area value and [controller] drops the "Controller" suffix from the class name.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secInvPaymentFilesController : ControllerBase<secInvPaymentFileModel>
    {
        #region eventos del códifo generadp


        /// <summary>
        /// This override and the four after it have empty bodies, so these UI events add nothing
        /// for this entity. IgnoreApi keeps all of these protected hooks out of API explorer
        /// output.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel>> e)
        {
                        
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel>> e)
        {
                        
        }
    
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<secInvPaymentFileModel>> e)
        {
            
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel>> e)
        {
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel>> e)
        {
			
        }


        /// <summary>
        /// Passes the authorization outcome already held in the event args back unchanged, so this
        /// entity adds no rule of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }
        
        /// <summary>
        /// Creates one record from data.Item and shapes the reply by ReturnType. Null gives a bare
        /// success, "key" gives only the new Id, and any other non-null value, such as "model",
        /// gives the full bound model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secInvPaymentFileModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			// Create returns the stored business object, so wrapping p in a new model exposes
			// values set during creation, such as the key, instead of echoing the request.
			var p = SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                var newModel = new secInvPaymentFileModel(p);

                if (data.ReturnType == "key") 
                    return ResolveApiResponse("success", null, null, newModel.Id);
                else 
                    return ResolveApiResponse("success", null, null, newModel);

            }
            else
                return ResolveApiResponse("success");
        }
        
        /// <summary>
        /// Converts every item first, then makes a single CreateBulk call for the whole list.
        /// ReturnType is not consulted here, so the reply is always a bare success. Exceptions are
        /// not caught in this method and reach the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secInvPaymentFileModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
			List<SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile> models = new List<SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile>();

			foreach (secInvPaymentFileModel model in data.Items)
			{
				models.Add(model.GetBusinessObject());
			}

			SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.CreateBulk(models, contextRequest);

			return ResolveApiResponse("success");
        }

		/// <summary>
		/// Forwards unchanged to GetByJson, which picks the context and the error handling.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		/// <summary>
		/// Obtiene un objeto json con la lista de elementos que coinciden con el critero json de búsqueda aportado
		/// </summary>
		/// <param name="filter">Filtro con el criterio de búsqueda</param>
		/// <param name="pageSize">Número máximo de elementos que se retornarán</param>
		/// <param name="page">Indica la página de elementos que se devolverán</param>
		/// <param name="orderBy">Identica el campo por el que se ordenarán los datos</param>
		/// <param name="orderDir">Dirección de ordenación</param>
        /// <param name="extraParams">Parámetros adicionales</param>
		/// <returns>Json conyenedor de la lista obtenida en la consulta</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
		{
            // The null-conditional access also covers a null contextRequest. If Company or User is
            // missing, the whole context is replaced by GetContextRequest(), so any other values
            // the caller set on it are not kept.
            if (contextRequest?.Company == null || contextRequest?.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Non-REST callers get no catch here, so their exceptions reach the framework. Only
            // REST requests have failures turned into the JSON error object below.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }

            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {
                // A generic message goes into the response body with status "error"; the exception
                // details are not sent to the client.
                return Json(new { status = "error", code = "exception", message = "An error occurred while processing the request." });
            }
		}
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The raw filter string goes straight to the business layer, and the count comes back
            // as the response data.
            int count = SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);

        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Passing true treats id as a plain Guid string rather than an encoded key. If no
            // entity matches, the model is null and the reply is still "success" with null data.
            secInvPaymentFileModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secInvPaymentFileModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // All models are converted before the try block, so a conversion failure is not caught
            // by the handler below.
            List<SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile> bos = new List<SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile>();

            foreach (secInvPaymentFileModel model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
				// The whole list is deleted in one business-layer call, so the catch reports a
				// single error for the batch.
				SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.Delete(bos, contextRequest);

                if (IsRESTRequest)
                    return ResolveApiResponse("success");
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secInvPaymentFileModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {			
			// Conversion happens outside the try, as in ApiDeleteGen.
			List<SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile> bos = new List<SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile>();

            foreach (secInvPaymentFileModel model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
			{
                // A non-empty SpecificProperties list sends each entity through UpdateAgile,
                // otherwise through Update. This check sits inside the try, so a null CustomQuery
                // or context ends in the error reply. Entities are updated one call at a time, so
                // when one fails, the ones before it have already been passed to the business
                // layer.
                if (contextRequest.CustomQuery.SpecificProperties.Count>0)
                {
					foreach (SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile entity in bos)
					{
						SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.UpdateAgile(entity, contextRequest);
					}
                }
                else
                {
					foreach (SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile entity in bos)
					{
						SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.Update(entity, contextRequest);
					}
                }

                if (IsRESTRequest)
                    return ResolveApiResponse("success");
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // REST callers receive a structured error; other callers get a generic error message
                // serialised as a JSON string.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        private void Validations(secInvPaymentFileModel model)
        {
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secInvPaymentFileModel> GetAll()
        {
            // The empty filter and the new ContextRequest carry only the ordering, so no paging,
            // company or user from the current request reaches the business layer.
            var models = SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.GetBy("", new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    OrderBy = "Description",
                    SortDirection = SortDirection.Ascending
                }
            });

            List<secInvPaymentFileModel> newModels = new List<secInvPaymentFileModel>();
            secInvPaymentFileModel model = null;

            foreach (SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile entity in models)
            {
                // A fresh model is created on each pass, so every list entry is a separate object
                // even though the variable is declared outside the loop.
                model = new secInvPaymentFileModel();
                model.Bind(entity);

                newModels.Add(model);
            }

            return newModels;
        }


		#region Métodos sobrecargados del cónsutructor

		/// <summary>
		/// Retorna los atributos, en forma de PropertyDefinition, que representan el Modelo.
		/// </summary>
		/// <param name="specificProperties">Indica el nombre de las columnas de las que se quiere recuperar información (sin indicar este parámetro se devolverá la definición de todas las columnas).</param>
		/// <returns>Definición del modelo</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Uses the encoded-key form (decripted false) with no explicit id.
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Retorna los atributos, en forma de PropertyDefinition, que representan el Modelo.
		/// </summary>
		/// <param name="specificProperties">Indica el nombre de las columnas de las que se quiere recuperar información (sin indicar este parámetro se devolverá la definición de todas las columnas).</param>
		/// <returns>Definición del modelo</returns>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// all stays true unless a non-empty specificProperties array is given. For example
			// {"Description"} sets all to false, so only the Description definition is built.
			bool all = true;
			
			if (specificProperties != null) 
				if (specificProperties.Length > 0) 
					all = false;
		
			List<CustomProperty> cp = new List<CustomProperty>();
		
			// The list is built only when nothing is cached yet. The cached list matches whatever
			// specificProperties the first call used. For example, a first call with
			// {"Description"} caches one definition, and a later call with no filter returns that
			// same one-item list.
			if (_properties == null)
			{
				List<PropertyDefinition> list = new List<PropertyDefinition>();
				string _id = GetRouteDataOrQueryParam("id");
                
                if (_id != null)
                {
                    if (!decripted)
                        _id = Utils.GetPropertyKey(_id.Replace("-", "/"), "GuidInvPaymentFile");
                    else
                    {
                        if (id != null)
                            _id = id.ToString();
                    }
                }
		
				bool showProperty = true;
				bool showPropertyInView = false;
				
				if (uiModel.ContextType == UIModelContextTypes.Create || 
                    uiModel.ContextType == UIModelContextTypes.Update || 
                    uiModel.ContextType == UIModelContextTypes.Delete)
					showPropertyInView = true;
		
				showProperty = all;
				// When all is false, specificProperties is known to be non-null, so Contains is
				// reached only then. When all is true, short-circuiting skips it. Contains
				// compares names case-sensitively.
				if (showProperty || specificProperties.Contains("GuidInvPaymentFile"))

				{
					cp = new List<CustomProperty>();
	
					// The primary key is required and hidden by default. GetContextModel makes it
					// visible again in the Create and Show modes.
					list.Add(new PropertyDefinition { Order = 100
						, CustomProperties = cp, PropertyName = "GuidInvPaymentFile", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.IsPrimaryKey, IsDefaultProperty = false
						, SortBy = "GuidInvPaymentFile"
						, TypeName = typeof(Guid).Name
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("GuidInvoicePayment"))

				{
					cp = new List<CustomProperty>();

					// This raw foreign-key Guid and the secInvoicePayment navigation further down
					// describe the same link; the navigation uses "GuidInvoicePayment" as its
					// PropertyNavigationKey.
					list.Add(new PropertyDefinition { Order = 101
						, IsForeignKey = true
						, CustomProperties = cp, PropertyName = "GuidInvoicePayment", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "GuidInvoicePayment"
						, TypeName = typeof(Guid).Name
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("GuidFile"))

				{
					cp = new List<CustomProperty>();

					list.Add(new PropertyDefinition { Order = 102
						, IsForeignKey = true
						, CustomProperties = cp, PropertyName = "GuidFile", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "GuidFile"
						, TypeName = typeof(Guid).Name
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("Description"))

				{
					cp = new List<CustomProperty>();

					// Description is the only definition marked IsDefaultProperty, and the only
					// one with a length limit (1000).
					list.Add(new PropertyDefinition { Order = 103
						, CustomProperties = cp, PropertyName = "Description", MaxLength = 1000 , Nullable = true, IsDefaultProperty = true
						, SortBy = "Description"
						, TypeName = typeof(String).Name
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("CreatedDate"))

				{
					cp = new List<CustomProperty>();

					// CreatedDate, CreatedBy, UpdatedDate and UpdatedBy carry SystemProperty
					// values, so Create mode hides them in GetContextModel.
					list.Add(new PropertyDefinition { Order = 104
						, CustomProperties = cp, PropertyName = "CreatedDate", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "CreatedDate"
						, TypeName = typeof(DateTime).Name
						, SystemProperty = SystemProperties.CreatedDate
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("CreatedBy"))

				{
					cp = new List<CustomProperty>();

					list.Add(new PropertyDefinition { Order = 105
						, CustomProperties = cp, PropertyName = "CreatedBy", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "CreatedBy"
						, TypeName = typeof(Guid).Name
						, SystemProperty = SystemProperties.CreatedBy
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("UpdatedDate"))

				{
					cp = new List<CustomProperty>();

					// UpdatedDate uses Order 118 while the others run from 100 to 110, so any
					// ordering by Order puts it after all of them. It is also the only one flagged
					// IsUpdatedDate and is the UIModel's default sort column.
					list.Add(new PropertyDefinition { Order = 118
						, CustomProperties = cp, PropertyName = "UpdatedDate", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "UpdatedDate"
							, IsUpdatedDate = true
						, TypeName = typeof(DateTime).Name
						, SystemProperty = SystemProperties.UpdatedDate
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("UpdatedBy"))

				{
					cp = new List<CustomProperty>();

					list.Add(new PropertyDefinition { Order = 107
						, CustomProperties = cp, PropertyName = "UpdatedBy", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "UpdatedBy"
						, TypeName = typeof(Guid).Name
						, SystemProperty = SystemProperties.UpdatedBy
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("Bytes"))

				{
					cp = new List<CustomProperty>();

					// Bytes holds an int marked as the FileSize system property, so Create mode
					// hides it too.
					list.Add(new PropertyDefinition { Order = 108
						, CustomProperties = cp, PropertyName = "Bytes", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "Bytes"
						, TypeName = typeof(int).Name
						, SystemProperty = SystemProperties.FileSize
						, IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("secFile"))

				{
					cp = new List<CustomProperty>();

						// These custom properties name the relation for consumers of the
						// definition: the set this key belongs to, the filterable path into the
						// related object, and the related set's name.
						cp.Add(new CustomProperty { Name = "Fk", Value = "secInvPaymentFiles" });
						cp.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secFile.GuidFile" });
						cp.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secFiles" });
					
					// A dropdown navigation to secFile: options come from GetAll, FileName is
					// shown, GuidFile is stored, and sorting uses secFile.FileName.
					list.Add(new PropertyDefinition { Order = 109
						, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secFile", BusinessObjectSet="secFiles", PropertyNavigationKey = "GuidFile", PropertyNavigationText = "FileName"
						, NavigationPropertyType = NavigationPropertyTypes.Dropdown
						, GetMethodName = @"GetAll", GetMethodParameters = @"", GetMethodDisplayText="FileName"
						, GetMethodDisplayValue = "GuidFile"
						, CustomProperties = cp, PropertyName = "secFile", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "secFile.FileName"
						, TypeName = "SOLLAVOCoreSecurityModel.secFile" 
						, IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secFiles"
					});
				}
								
				showProperty = all;
				if (showProperty || specificProperties.Contains("secInvoicePayment"))

				{
					cp = new List<CustomProperty>();

						cp.Add(new CustomProperty { Name = "Fk", Value = "secInvPaymentFiles" });
						cp.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secInvoicePayment.GuidInvoicePayment" });
						cp.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secInvoicePayments" });
					
					// The same dropdown pattern for secInvoicePayment, except that the related
					// object's Bytes value is both the display text and the sort key.
					list.Add(new PropertyDefinition { Order = 110
						, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secInvoicePayment", BusinessObjectSet="secInvoicePayments", PropertyNavigationKey = "GuidInvoicePayment", PropertyNavigationText = "Bytes"
						, NavigationPropertyType = NavigationPropertyTypes.Dropdown
						, GetMethodName = @"GetAll", GetMethodParameters = @"", GetMethodDisplayText="Bytes"
						, GetMethodDisplayValue = "GuidInvoicePayment"
						, CustomProperties = cp, PropertyName = "secInvoicePayment", MaxLength = 0 , Nullable = true, IsDefaultProperty = false
						, SortBy = "secInvoicePayment.Bytes"
						, TypeName = "SOLLAVOCoreSecurityModel.secInvoicePayment" 
						, IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secInvoicePayments"
					});
				}
	
				// Caching this list means the same PropertyDefinition objects are returned later,
				// so visibility changes made by GetContextModel carry over to later calls on this
				// controller instance.
				_properties = list;
			
				return _properties;
			}
			else
				return _properties;
		}
		#endregion
		
		#region Métodos para la recuperación de información sobre la entidad

      
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel> uiModel)
        {
            MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel>> e = new MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel>>() { UIModel = uiModel };

			this.OnVirtualLayoutSettings(this, e);

            if (this.ContextRequest != null)
                if (this.ContextRequest.ApiWrapper != null)
                    if (this.ContextRequest.ApiWrapper.AllFields == true)
                        e.UIModel.Properties.ForEach(p => p.IsHidden = false);

			// Writing e.UIModel back means a handler that swaps in a whole new model, not just
			// edits it, still reaches the caller.
			if (e != null)
				uiModel = e.UIModel;
			
        }
		
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvPaymentFiles.secInvPaymentFileModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // Request is null outside an HTTP request, and this guard stops the "q" lookup from
            // throwing in that case.
            if (Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            // Only a null context is replaced here. Unlike GetByJson, a context that lacks Company
            // or User is passed on as it is.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            
            // GetUseMode() is passed along with the paging and sorting values, so the business
            // layer receives the current use mode for this query.
            List<SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile> entities = SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secInvPaymentFileModel model = null;
            List<secInvPaymentFileModel> models = new List<secInvPaymentFileModel>();

            foreach (SOLLAVO.Core.Security.BusinessObjects.secInvPaymentFile entity in entities)
            {
                model = new secInvPaymentFileModel();
                model.Bind(entity);

                models.Add(model);
            }

            // Show mode builds the property metadata and default sort, and the bound models are
            // then attached as Items.
            var apiWrapper = this.GetContextModel(UIModelContextTypes.Show, null);
            apiWrapper.Items = models;

            // Showing may replace the wrapper, so the reference returned is the one Showing left
            // behind.
            this.Showing(ref apiWrapper);

            return apiWrapper;
        }
		
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secInvPaymentFileModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full listing path, including the "q" suffix and Showing, and keeps only the
            // items, dropping the UI metadata.
            var apiWrapper = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return apiWrapper.Items;
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected secInvPaymentFileModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // With no includes, the business layer loads the entity without extra related data.
            return GetByKey(id, null, contextRequest, dec);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected secInvPaymentFileModel GetByKey(string id, string includes, bool dec)
        {
            // No context is passed, so GetByKey always falls back to GetContextRequest() for this
            // overload.
            return GetByKey(id, includes, null, dec);
        }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secInvPaymentFileModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            secInvPaymentFileModel model = null;
			
            ControllerEventArgs<secInvPaymentFileModel> e = null;
			
            // Hyphens become slashes only for the encoded form. That converted value is used only
            // when dec is false.
            string entityId = id.Replace("-", "/");
            
            var cancel = false;
            secInvPaymentFileModel itemModel = null;
            if (e != null)
            {
                cancel = e.Cancel;
                itemModel = e.Item;
            }

            if (!cancel)
            {
                if (itemModel == null)
                {
                    Guid _id = Guid.Empty;

                    // With dec true, id must be a Guid string, or the Guid constructor throws
                    // FormatException. Otherwise the value decoded by Utils.GetPropertyKey must
                    // parse as a Guid.
                    if (dec)
                        _id = new Guid(id);
                    else
                        _id = new Guid(Utils.GetPropertyKey(entityId));

                    model = new secInvPaymentFileModel();

                    if (contextRequest == null)
                    {
                        contextRequest = this.GetContextRequest();
                    }

                    var entity = SOLLAVO.Core.Security.BR.secInvPaymentFilesBR.Instance.GetByKey(_id, this.GetUseMode(), contextRequest, includes);

                    // A key with no matching entity returns null instead of an empty model.
                    if (entity != null)
                        model.Bind(entity);   
                    else
                    {
                            return null;    
                    }
                }
                else
                {
                    model = itemModel;                    
                }
			
                // Models loaded by key are marked as existing so later saves treat them as records
                // already stored.
                model.IsNew = false;

                return model;
            }
            
                return null;
        }
		#endregion
		
		#region Métodos para la devolución del modelo
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secInvPaymentFileModel model)
		{
			// Uses the encoded-key form with no explicit id.
			return this.GetContextModel(formMode, model, false, null);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		private SOLLAVO.Core.Api.Models.UIModel<secInvPaymentFileModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, secInvPaymentFileModel model, bool decript, Guid? id)
		{
			// Fills in the identity values that tie the UI model to this module, entity set and
			// key. It then sets the columns, the default sort and the visibility for the mode.
			// SetDefaultProperties runs last, after the mode changes.
			UIModel<secInvPaymentFileModel> uiModel = new UIModel<secInvPaymentFileModel>(true, "secInvPaymentFiles");

			uiModel.UseMode = GetUseMode();
			
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
	
				uiModel.ContextType = formMode;
				
			uiModel.Id = "secInvPaymentFile";
			
				uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			
				uiModel.EntityKey = "secInvPaymentFile";
			
				uiModel.EntitySetName = "secInvPaymentFiles";
			
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			
			uiModel.ControllerAction = "secInvPaymentFiles";
			
			uiModel.PropertyKeyName = "GuidInvPaymentFile";
			
            // No specificProperties are passed, so a first call builds the full list, while later
            // calls get the cached instance.
            uiModel.Properties = this.GetProperties(uiModel, decript, id);
			
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Ascending;

            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // Create unhides everything except foreign keys and any property named "Id",
                    // then hides system properties other than the primary key. For example,
                    // CreatedDate is unhidden by the first step and hidden again by the second.
                    // GuidInvPaymentFile is unhidden and stays visible.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IsPrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    break;

                // Update leaves the visibility as GetProperties built it, or as earlier calls on
                // the cached list left it.
                case UIModelContextTypes.Update:

                    break;

                case UIModelContextTypes.Delete:
                    // The lifted comparison is true when SystemProperty is null. So Description,
                    // which has no system property, is unhidden, while the primary key and foreign
                    // keys keep their current state.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IsPrimaryKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

					if(model != null)
                    {
					}
                    
                    break;
                    
                case UIModelContextTypes.Show:
                    // Each Find is checked first because a cached list built from
                    // specificProperties may lack these columns. Without the check, a missing one
                    // would throw NullReferenceException.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Description") != null)
                    {
					uiModel.Properties.Find(p => p.PropertyName == "Description").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
					uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidInvPaymentFile") != null)
                    {
					uiModel.Properties.Find(p => p.PropertyName == "GuidInvPaymentFile").IsHidden = false;
                    }

                    break;

                case UIModelContextTypes.Export:

                    break;
                    
                case UIModelContextTypes.Filter:
                    break;

                default:
                    break;

            }

            SetDefaultProperties(uiModel);

            return uiModel;
		}

		SOLLAVO.Core.Api.ControllerEventArgs<secInvPaymentFileModel> e = null;

		/// <summary>
		/// Holds the property definitions cache; GetProperties fills it on first use and reuses it
		/// afterwards.
		/// </summary>
		List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
		#endregion
		#endregion
	}
}
