#pragma warning disable 1591, 3021, 612, 618

namespace SOLLAVO.Core.Security.Api
{
    #region usings
			
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.IO;
	using System.Net;
	using System.Web;
	using System.Resources;
	using Newtonsoft.Json;
	using Microsoft.AspNetCore.Http;
	using Microsoft.AspNetCore.Http.Features;
	using Microsoft.Extensions.Primitives;
	using Microsoft.AspNetCore.Mvc;
	using Microsoft.AspNetCore.Mvc.Abstractions;
	using Microsoft.AspNetCore.Mvc.Filters;
	
	using SOLLAVO.Core.Api;
	using SOLLAVO.Core.Api.Controllers;
	using SOLLAVO.Core.Api.Models;
    
	using SOLLAVO.Core.Security.Api.Models;
    using SOLLAVO.Core.Security.Api.Models.secMoneyMovementTypes;
	
	using SOLLAVO.Core.Security.BusinessObjects;
	using SOLLAVO.Core.My;
	using SOLLAVO.Core.Entities;
    
	using SOLLAVO.Core;
	using SOLLAVO.Core.Common;
    using SOLLAVO.Core.Data;
    #endregion

    namespace Controllers
    {
        #region usings
            
        #endregion

        /// <summary>
        /// Operations about secMoneyMovementTypesController
        /// </summary>
        [Area("SOLLAVOCoreSecurity")]
        [Route("[area]/[controller]")]
        [ApiController]
        public class secMoneyMovementTypesController : SOLLAVO.Core.Api.Controllers.ControllerBase<secMoneyMovementTypeModel>
        {
            /// <summary>
            /// Filtering information before showing it in the ui
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            [ApiExplorerSettings(IgnoreApi = true)]protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMoneyMovementTypeModel>> e)
            {

            }

            /// <summary>
            /// Used to arrange export actions created
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            [ApiExplorerSettings(IgnoreApi = true)]protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMoneyMovementTypeModel>> e)
            {

            }
            /// <summary>
            /// event justo before export
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            [ApiExplorerSettings(IgnoreApi = true)]
			protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMoneyMovementTypeModel>> e)
            {

            }
            /// <summary>
            /// Filtering information before showing it in the ui
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            [ApiExplorerSettings(IgnoreApi = true)]
			protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMoneyMovementTypeModel>> e)
            {

            }

            /// <summary>
            /// OnVirtualUISettings 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            [ApiExplorerSettings(IgnoreApi = true)]
			protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMoneyMovementTypeModel>> e)
            {
                
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		    {
                // The base authorization result is passed through unchanged.
                return e.ValidResult;
            }
            
            /// <summary>
            /// Creates a  new secMoneyMovementType
            /// </summary>
            /// <param name="data">Data to be saved</param>
            /// <param name="contextRequest">Context for the request</param>
            
            /// <returns>Returns a list of secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(ApiWrapperCreate<secMoneyMovementTypeModel> data, ContextRequest contextRequest)
		    {
		        // The new item is created first. ReturnType then only decides the reply: null
		        // gives a bare success, "key" gives just the new Id, and any other value gives the
		        // whole model.
		        var result = SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
		        if (data.ReturnType!=null)
                {
                    var resultModel = new secMoneyMovementTypeModel(result);
                    if (data.ReturnType == "key")
                    {
                        return ResolveApiResponse("success", null, null, resultModel.Id);

                    }
                    else
                    {
                        return ResolveApiResponse("success", null, null, resultModel);
                    }
                }
                return ResolveApiResponse("success", null);
                        
		    }

            /// <summary>
            /// Creates a  list of secMoneyMovementType
            /// </summary>
            /// <param name="data">Data to be saved</param>
            /// <param name="contextRequest">Context for the request</param>
            /// <returns>Returns a list of secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMoneyMovementTypeModel> data, ContextRequest contextRequest)
	        {	
                // Every model is converted before anything is saved, so a conversion error stops
                // the request before CreateBulk runs. An empty Items list sends an empty list
                // through.
                var bos = new List<BusinessObjects.secMoneyMovementType>();
                foreach (var item in data.Items)
                {
                    bos.Add(item.GetBusinessObject());
                }
		        SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.CreateBulk(bos, contextRequest);
	            return ResolveApiResponse("success", null);
	        }
           
            /// <summary>
            /// Gets a list of secMoneyMovementType from filtered parameter
            /// </summary>
            /// <param name="filter">A flexible query language for HTTP APIs used for filter</param>
            /// <param name="pageSize">The page size to obtain</param>
            /// <param name="page">Specify the page index if don't want to start in the first page</param>
            /// <param name="orderBy">The property used for order</param>
            /// <param name="orderDir">Use ASC for ascendent and DESC for descendent order</param>
            /// <param name="contextRequest">The ui model context for the request</param>
            /// <param name="extraParams">Custom parameters for query a secMoneyMovementType list</param>
            /// <returns>Returns a list of secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		    {
                return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		    }

            /// <summary>
            /// Gets a list of  secMoneyMovementType from filtered parameter
            /// </summary>
            /// <param name="filter">A flexible query language for HTTP APIs used for filter</param>
            /// <param name="pageSize">The page size to obtain</param>
            /// <param name="page">Specify the page index if don't want to start in the first page</param>
            /// <param name="orderBy">The property used for order</param>
            /// <param name="orderDir">Use ASC for ascendent and DESC for descendent order</param>
            /// <param name="contextRequest">The ui model context for the request</param>
            /// <param name="extraParams">Custom parameters for query a secMoneyMovementType list</param>
            /// <returns>Returns a list of secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		    {
                // A context that lacks Company or User is replaced wholesale by the request's own
                // context. Any other settings on the passed context are lost in that case.
                if((contextRequest == null || contextRequest.Company == null) || contextRequest.User == null) {
                    contextRequest = GetContextRequest();
                }
                
		        // Only REST callers get exceptions turned into a JSON error object carrying the
		        // generic error message. Other callers see the exception propagate.
		        if (!IsRESTRequest)
		        {
		            return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		        }
		        else
		        {
		            try
		            {
		                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest,extraParams);
		            }
		            catch (Exception)
		            {
		                return Json(new { type = "error", code = "exception", msg = "An error occurred while processing the request." });
                    }


                }

            }
            
            /// <summary>
            /// Gets count of secMoneyMovementType from filtered parameter
            /// </summary>
            /// <param name="filter">A flexible query language for HTTP APIs used for filter</param>
            /// <param name="contextRequest">The ui model context for the request</param>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
                {
				// The count uses the same filter syntax as the list queries and is returned as the
				// success payload.
				int entity = SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.GetCount(filter, contextRequest);
                return ResolveApiResponse("success", null, null, entity);

            }
            
            /// <summary>
            /// Gets a  secMoneyMovementType from filtered parameter
            /// </summary>
            /// <param name="id">The id of secMoneyMovementType to be obtained</param>
            /// <param name="contextRequest">The ui model context for the request</param>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
            {
                var entity = GetByKey(id, contextRequest, true);
                return ResolveApiResponse("success", null, null, entity);

            }
            
            /// <summary>
            /// Access and permit operations ( CRUD and x1000_REST ) against the secMoneyMovementType.
            /// </summary>
            /// <param name="models">secMoneyMovementType you want to delete</param>
            /// <param name="contextRequest">Context request</param>
            /// <returns>Returns the deleted secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<secMoneyMovementTypeModel> models, ContextRequest contextRequest)
            {
                // The models are converted outside the try block. A conversion failure therefore
                // escapes as an exception instead of becoming an error response.
                var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType>();
                foreach (var model in models)
                {
                    bos.Add(model.GetBusinessObject());
                }
                
                try
                {
                    // All items are deleted in a single business-rule call. REST callers get a
                    // wrapped response, while others get plain "ok" or a generic error message as JSON.
                    SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.Delete(bos, contextRequest);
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
            /// <summary>
            /// Access and permit operations ( CRUD and x1000_REST ) against the secMoneyMovementType.
            /// </summary>
            /// <param name="models">secMoneyMovementType you want to be update</param>
            /// <param name="contextRequest">Context request</param>
            /// <returns>Returns update secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<secMoneyMovementTypeModel> models, ContextRequest contextRequest)
            {
                var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType>();
                foreach (var model in models)
                {
                    bos.Add(model.GetBusinessObject());
                }
                
                try
                {
                    // contextRequest and its CustomQuery must be non-null here, or this throws
                    // before any update. When specific properties are listed, UpdateAgile is used
                    // so that only those properties are written.
                    if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                    {
                        // Each item is updated in its own call. An exception stops the loop, so
                        // items after the failing one are not sent, and the error is returned like
                        // in delete.
                        foreach (var bo in bos)
                        {
                            SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.UpdateAgile(bo,contextRequest);
                        }
                    }
                    else
                    {
                        foreach (var bo in bos)
                        {
                            SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.Update(bo, contextRequest);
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

            void Validations(secMoneyMovementTypeModel model)
            {
               
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            public object Authorization(object context)
            {
                return context;
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            public List<secMoneyMovementTypeModel> GetAll()
            {
                // This loads every entry with an empty filter, sorted by NameKey ascending. It
                // uses a fresh context with no company or user set.
                var bos = SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.GetBy(string.Empty, new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "NameKey", SortDirection = SOLLAVO.Core.Data.SortDirection.Asc } });
                var models = new List<secMoneyMovementTypeModel>();
                secMoneyMovementTypeModel model = null;
                foreach (var bo in bos)
                {
                    model = new secMoneyMovementTypeModel();
                    model.Bind(bo);
                    models.Add(model);
                }
                return models;
            }

            /// <summary>
            /// Contains all the UI elements that than with a BusinessObject
            /// </summary>
            /// <param name="uiModel">ui element about the business object</param>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
            {
                return GetProperties(uiModel, false, null, specificProperties);
            }

            /// <summary>
            /// Contains all the UI elements that than with a BusinessObject
            /// </summary>
            /// <param name="uiModel">ui element about the business object</param>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
            {
                // With no specific properties (null or empty), every property is included. In that
                // case showProperty is true, so the Contains checks short-circuit and never touch
                // a null specificProperties.
                bool all = true; if (specificProperties != null && specificProperties.Length > 0) { all = false; }

                var customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                // The property list is built only once per controller instance and kept in
                // _properties. Every later call returns that same list, whatever uiModel,
                // decripted, id or specificProperties it passes. If the first call asked for a
                // subset, later callers get only that subset.
                if (_properties == null)
                {
                    List<PropertyDefinition> listProperties = new List<PropertyDefinition>();
                    
                    string idKey = GetRouteDataOrQueryParam("id");
                    if (idKey != null)
                    {
                        if (!decripted)
                        {
                            // Route ids arrive with "-" in place of "/", so the dashes are turned
                            // back before the key is extracted for GuidMoneyMovementType.
                            idKey = SOLLAVO.Core.Entities.Utils.GetPropertyKey(idKey.Replace("-", "/"), "GuidMoneyMovementType");
                        }
                        else
                        {
                            // With an already decrypted id, the caller's Guid is used as the key.
                            // If id is null, the raw route value stays in idKey.
                            if(id.HasValue)
                                 idKey = id.Value.ToString();
                        }
                    }

                    bool showProperty = true;
                    bool showColumnRule = false;

                    // Show, Grid and Insert contexts switch on showColumnRule. Other contexts,
                    // such as Update and ExportExcel, leave it false.
                    if (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Show ||
											uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Grid ||
											uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Insert)
										showColumnRule = true;

                    showProperty = all;
                            ////custom properties

                if (showProperty || specificProperties.Contains("NameKey"))
                        {
                        customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();                 //custom properties



                    // The Order values set the display sequence: NameKey 100, Name 101,
                    // GuidMoneyMovementType 102, Bytes 103, CreatedDate 104, secMoneyMovements
                    // 106, UpdatedDate 112. UpdatedDate therefore sorts last even though it is
                    // added before secMoneyMovements.
                    listProperties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "NameKey" ,
						MaxLength = 50,
						Nullable = true,
						IsDefaultProperty = true,
						SortBy = "NameKey", TypeName="String", IsNavigationProperty = false, IsNavigationPropertyMany = false,  
					PathName = "SOLLAVOCoreSecurity/" });
				}

                if (showProperty || specificProperties.Contains("Name"))
                        {
                        customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();                 //custom properties



                    listProperties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "Name" ,
						MaxLength = 2550,
						IsRequired=true,
						IsDefaultProperty = false,
						SortBy = "Name", TypeName="String", IsNavigationProperty = false, IsNavigationPropertyMany = false,  
					PathName = "SOLLAVOCoreSecurity/" });
				}

                if (showProperty || specificProperties.Contains("GuidMoneyMovementType"))
                        {
                        customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();                 //custom properties


                                // This is the primary key. It stays hidden by default and is still
                                // required, so it must travel with every update and delete
                                // payload.
                                listProperties.Add(new PropertyDefinition()
                                {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "GuidMoneyMovementType" ,
						MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.PrimaryKey,
                        IsDefaultProperty = false,
						SortBy = "GuidMoneyMovementType", TypeName="Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false,  
                        PathName = "SOLLAVOCoreSecurity/" });
                }

                if (showProperty || specificProperties.Contains("Bytes"))
                        {
                        customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();                 //custom properties




                    // Marked as the concurrency property, so it is treated as a system field and
                    // hidden in grids.
                    listProperties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes" ,
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Bytes", SystemProperty = SystemProperties.Concurrency, TypeName="Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false,  
					PathName = "SOLLAVOCoreSecurity/" });
				}

                if (showProperty || specificProperties.Contains("CreatedDate"))
                        {
                        customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();                 //custom properties



                    listProperties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedDate" ,
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "CreatedDate", SystemProperty = SystemProperties.CreationDate, TypeName="DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false,  
					PathName = "SOLLAVOCoreSecurity/" });
				}

                if (showProperty || specificProperties.Contains("UpdatedDate"))
                        {
                        customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();                 //custom properties




                    // Flagged as the updated date for auditing. It is also the default sort column
                    // set in GetContextModel.
                    listProperties.Add(new PropertyDefinition()
                    {
                        Order = 112,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedDate" ,
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.AuditDate, TypeName="DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false,  
					PathName = "SOLLAVOCoreSecurity/" });
				}

                if (showProperty || specificProperties.Contains("secMoneyMovements"))
                        {
                        customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();                 //custom properties


                                            // These custom properties link this one-to-many
                                            // navigation to secMoneyMovement. Filters run against
                                            // secMoneyMovements.GuidMovement, while the sort path
                                            // uses the movement's Comments.
                                            customProperties.Add( new CustomProperty(){ Name = "Fk", Value = "secMoneyMovementType"}); 
                                            customProperties.Add( new CustomProperty(){ Name = "FiltrablePropertyPathName", Value = "secMoneyMovements.GuidMovement"}); 
                                            customProperties.Add( new CustomProperty(){ Name = "BusinessObjectSetName", Value = "secMoneyMovements"}); 


                                listProperties.Add(new PropertyDefinition()
                                {
                        Order = 106,
                        ModuleKey = "SOLLAVOCoreSecurity" , 
						BusinessObjectKey = "secMoneyMovement",
						BusinessObjectSet = "secMoneyMovements",
						CustomProperties = customProperties,
						PropertyName = "secMoneyMovements" ,
						MaxLength = 0,
						Nullable=true,
						IsDefaultProperty = false,
						SortBy = "secMoneyMovements.Comments", TypeName="SOLLAVOCoreSecurityModel.secMoneyMovement", IsNavigationProperty = true, IsNavigationPropertyMany = true,
						PathName = "SOLLAVOCoreSecurity/secMoneyMovements"
                        });
                    }

                   

                    _properties = listProperties;
                    return _properties;
                }
                else
                {
                    return _properties;
                }
            }

		


            [ApiExplorerSettings(IgnoreApi = true)]
		    private void Showing(ref UIModel<secMoneyMovementTypeModel> uiModel)
 		    {
                // The layout hook may replace or adjust the UI model in args. Whatever it leaves
                // there is copied back to the caller through the ref parameter.
                var args = new MyEventArgs<UIModel<secMoneyMovementTypeModel>>()
 				{
					UIModel = uiModel
			    };
			    OnVirtualLayoutSettings(this, args);

                // When the request asks for all fields, every property is unhidden after the
                // layout hook runs. This overrides anything the hook or GetContextModel hid.
                if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                {
                    args.UIModel.Properties.ForEach(p => p.IsHidden = false);
                }
                
                if(args != null) { uiModel = args.UIModel; } 
 		    }


            [ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secMoneyMovementTypeModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
                // The caller's filter is URL-decoded, then the "q" query value is appended directly
                // to it with no separator.
                filter = HttpUtility.UrlDecode(filter);
                if(Request != null)
                    if(!string.IsNullOrEmpty(Request.Query["q"]))
                    filter += Request.Query["q"];
                
                // A missing context is replaced by a new one bound only to the current ambient
                // context. Unlike GetByJson, it does not call GetContextRequest.
                if(contextRequest == null) {
                    contextRequest = new ContextRequest();
                    contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                }
                
                
                    
                // The combined filter goes to the business layer.
                var bos = SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
				secMoneyMovementTypeModel model = null;
                List<secMoneyMovementTypeModel> models = new List<secMoneyMovementTypeModel>();
                foreach (SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType bo in bos)
                    {
                    model = new secMoneyMovementTypeModel();
                    model.Bind(bo);
					models.Add(model);
                }

				// List results always use the ExportExcel context. NameKey, UpdatedDate and the
				// primary key are therefore unhidden, whatever the caller is showing.
				var uiModel = GetContextModel(UIModelContextTypes.ExportExcel, null);
                  uiModel.Items = models;
                  Showing(ref uiModel);
                return uiModel;

            }


			/// <summary>
			/// Gets a list of secMoneyMovementType from filtered parameter
			/// </summary>
			/// <param name="filter">A flexible query language for HTTP APIs used for filter</param>
			/// <param name="pageSize">The page size to obtain</param>
			/// <param name="page">Specify the page index if don't want to start in the first page</param>
			/// <param name="orderBy">The property used for order</param>
			/// <param name="orderDir">Use ASC for ascendent and DESC for descendent order</param>
			/// <param name="contextRequest">The ui model context for the request</param>
			/// <param name="extraParams">Custom parameters for query a secMoneyMovementType list</param>
			/// <returns>Returns a list of secMoneyMovementType</returns>
            [ApiExplorerSettings(IgnoreApi = true)]protected override List<secMoneyMovementTypeModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
              // Runs the full show pipeline, including the "q" query value and the layout hook,
              // and keeps only the bound items. The UI model built along the way is dropped.
              UIModel<secMoneyMovementTypeModel> retorno = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
	          return retorno.Items;
              }

            /// <summary>
            /// Gets a secMoneyMovementType from filtered parameter
            /// </summary>
            /// <param name="id">The Id of secMoneyMovementType</param>
            
			/// <returns>Returns a list of secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected secMoneyMovementTypeModel GetByKey(string id, ContextRequest contextRequest, bool dec)
            {

                // With includes passed as null, no related sets are loaded.
                return GetByKey(id,null, contextRequest, dec);

            }



            /// <summary>
            /// Gets a secMoneyMovementType from filtered parameter
            /// </summary>
            /// <param name="id">The Id of secMoneyMovementType</param>
            
			/// <returns>Returns a list of secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected secMoneyMovementTypeModel GetByKey(string id, string includes, bool dec)
            {

                // With a null context, the full overload falls back to GetContextRequest.
                return GetByKey(id,includes, null, dec);

            }


            /// <summary>
            /// Gets a secMoneyMovementType from filtered parameter
            /// </summary>
            /// <param name="id">The Id of secMoneyMovementType</param>
            /// <param name="contextRequest">The ui model context for the request</param>
			/// <returns>Returns a list of secMoneyMovementType</returns>
			[ApiExplorerSettings(IgnoreApi = true)]
			protected secMoneyMovementTypeModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
            {
                
                secMoneyMovementTypeModel model = null;
                ControllerEventArgs<secMoneyMovementTypeModel> e = null;
                
                // Ids arrive with "-" standing in for "/" and are converted back before the key is
                // extracted.
                var idKey = id.Replace("-", "/");
                    bool cancel = false;
                    secMoneyMovementTypeModel mod = null;
                    if (e != null)
                    {
                        cancel = e.Cancel;
                        mod = e.Item;
                    }

                if (!cancel && mod == null)
                {
                    Guid k = Guid.Empty;
                    // When dec is true, the raw id must already be a Guid string. Otherwise the
                    // key is extracted from the encoded id. Either way, a value that is not a
                    // valid Guid makes the Guid constructor throw a FormatException.
                    if (dec==true)
                    {
                         k = new Guid(id);
                    }
                    else
                    {
                         k = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(idKey, null));
                    }
                    model = new secMoneyMovementTypeModel();

                    if(contextRequest == null) {
                        contextRequest = GetContextRequest();
                    }
                    
                    var bo = SOLLAVO.Core.Security.BR.secMoneyMovementTypesBR.Instance.GetByKey(k, GetUseMode(), contextRequest, includes);
                    // When no entity matches, the method returns null rather than an empty model.
                    // Callers such as ApiGetByKeyJson pass that null on as the response payload.
                    if (bo != null) model.Bind(bo);else return null;
                }
                else
                {
                    model = mod;
                }
                
                // Items loaded by key are always marked as existing, not new.
                model.IsNew = false;
                return model;
            }




			/// <summary>
			///  Gets UIContext with all the required fields
			/// </summary>
			[ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secMoneyMovementTypeModel> GetContextModel(UIModelContextTypes formMode, secMoneyMovementTypeModel model)
            {
                return GetContextModel(formMode, model, false, null);
            }


            /// <summary>
            ///  Gets UIContext with just the key fields
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
		    private UIModel<secMoneyMovementTypeModel> GetContextModel(UIModelContextTypes formMode, secMoneyMovementTypeModel model, bool decript, Guid? id)
		    {
                var uiModel = new UIModel<secMoneyMovementTypeModel>(true, "secMoneyMovementTypes");
                uiModel.UseMode = GetUseMode();
                uiModel.Controller = this;
                uiModel.OverrideApp = GetOverrideApp();
                uiModel.ContextType = formMode;
                uiModel.Id = "secMoneyMovementType";
                uiModel.ModuleKey = "SOLLAVOCoreSecurity";
                uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
				uiModel.EntityKey = "secMoneyMovementType";
                uiModel.EntitySetName = "secMoneyMovementTypes";
                uiModel.AreaAction = "SOLLAVOCoreSecurity";
                uiModel.ControllerAction = "secMoneyMovementTypes";
				uiModel.PropertyKeyName = "GuidMoneyMovementType";
                uiModel.Properties = GetProperties(uiModel, decript, id);

                // By default lists are sorted by UpdatedDate, newest first.
                uiModel.SortBy = "UpdatedDate";
                uiModel.SortDirection = UIModelSortDirection.Desc;


                switch (formMode)
                {
                    case UIModelContextTypes.Grid: 
                        // Grid order matters. First every property except Id and foreign keys is
                        // unhidden, then system properties other than the primary key are hidden
                        // again. The result is that the key shows, but Bytes, CreatedDate and
                        // UpdatedDate do not.
                        uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                        uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                        break;
                    case UIModelContextTypes.Show:
                        // In Show mode everything except the primary key, foreign keys and Id is
                        // unhidden. System fields such as Bytes and the dates stay visible here.
                        uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                        if (model != null)
                        {
							                           }
                        break;
                    case UIModelContextTypes.Update:
                        break;
                    case UIModelContextTypes.Insert:
                        break;
                    case UIModelContextTypes.ExportExcel:
                        {
                            // Each Find is checked for null because the cached property list may
                            // have been built for a subset of properties and lack these entries.
                            if (uiModel.Properties.Find(p => p.PropertyName == "NameKey") != null)
                            {
                                uiModel.Properties.Find(p => p.PropertyName == "NameKey").IsHidden = false;
                            }
                            if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                            {
                                uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                            }
                            if (uiModel.Properties.Find(p => p.PropertyName == "GuidMoneyMovementType") != null)
                            {
                                uiModel.Properties.Find(p => p.PropertyName == "GuidMoneyMovementType").IsHidden = false;
                            }
                            break;
                        }
                    case UIModelContextTypes.Unknown:
                        break;
                }
                // Runs after the per-mode visibility changes, so it sees the final hidden flags.
                SetDefaultProperties(uiModel);
                return uiModel;
            }

            

             ControllerEventArgs<secMoneyMovementTypeModel > e = null;
             List<PropertyDefinition> _properties = null;

        }
    }
}
