/*
 * Exposes secMessage records through an ASP.NET Core API controller, converting between
 * secMessageModel objects and secMessage business objects and handing all storage work to the
 * singleton secMessagesBR.Instance. Write paths (create, bulk create, update, delete) turn each
 * incoming model into a business object with GetBusinessObject before calling the business layer,
 * and read paths bind each returned row into a fresh model. Listing runs GetBy into GetByForShow,
 * which loads rows, wraps them in a List-mode UIModel from GetContextModel and passes that through
 * Showing. GetContextModel builds the UI metadata, takes its property list from GetProperties,
 * which caches it in _properties for the life of the controller instance, and then adjusts
 * visibility for the requested form mode.
 */
using SOLLAVO.Core.Api.Controllers;
using System;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Collections.Generic;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models.secMessages;
using SOLLAVO.Core.Security.BusinessObjects;
using System.IO;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api;
using SOLLAVO.Core;
using SOLLAVO.Core.Security.BR;


namespace SOLLAVO.Core.Security.Api.Controllers
{
    [Area("SOLLAVOCoreSecurity"), Route("[area]/[controller]"), ApiController]
    public partial class secMessagesController : ControllerBase<secMessageModel>
    {
        #region Virtual Methods
        #region Api

         #region Validations
         #region Api

            /// <summary>
            /// Has an empty body, so a model passed here is accepted as it is and nothing is
            /// checked or changed.
            /// </summary>
            private void Validations(secMessageModel model)
            {
            }
         #endregion
        #endregion

         #region Authorization
         #region Api

            [ApiExplorerSettings(IgnoreApi = true)]
        	public object Authorization(object context){
            	return context;
            }
        #endregion
        #endregion
       
        /// <summary>
        /// Empty override: the filter UI model passes through without changes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMessageModel>> e)
        {
        }

        /// <summary>
        /// Empty override: export actions are left exactly as the base class created them.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMessageModel>> e)
        {
        } 

       
       
        
        /// <summary>
        /// Empty override: a download request is not altered here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMessageModel>> e)
        {
        }

        /// <summary>
        /// Empty override: the UI model being shown is not altered here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMessageModel>> e)
        {
        }   
        
        /// <summary>
        /// Empty override: UI settings are left as they arrive.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMessageModel>> e)
        {
        } 

       
        
        /// <summary>
        /// Hands back the result already stored in the event args, so this controller adds no
        /// authorization decision of its own; the return type is bool?, so a null in ValidResult is
        /// passed on as null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

      


        /// <summary>
        /// Creates one record from data.Item and shapes the reply by data.ReturnType: null gives a
        /// success reply with no payload, "key" gives only the new model's Id, and any other value
        /// gives the whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secMessageModel> data, ContextRequest contextRequest)
        {
        
         	// The reply is built from the row that Create returns rather than from data.Item, so
         	// the model in the reply reflects what the business layer handed back.
         	secMessage row = secMessagesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

             if (data.ReturnType != null)
            {
                // For example, ReturnType "key" sends back result.Id alone, while ReturnType
                // "full" falls through to the else branch and sends back the whole result model.
                secMessageModel result = new secMessageModel(row);
                if (data.ReturnType == "key")
                { 
                    return  ResolveApiResponse("success", null, null, result.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, result);
                }
            }
            else
            {

                 return ResolveApiResponse("success", null, null, null);
            }
        }


        /// <summary>
        /// Converts every item in data.Items into a business object and passes the whole list to
        /// CreateBulk in a single call; unlike ApiCreateGen it ignores ReturnType and answers
        /// success with no payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMessageModel> data, ContextRequest contextRequest)
        {
            
            // There is no try/catch in this method, so an exception from a conversion or from
            // CreateBulk leaves the method instead of being turned into an error reply.
            List<secMessage> rows = new List<secMessage>();
        	foreach(secMessageModel model in data.Items)
            {
                rows.Add(model.GetBusinessObject());
            }

           secMessagesBR.Instance.CreateBulk(rows, contextRequest);
            
            return ResolveApiResponse("success", null, null, null);
        }


        /// <summary>
        /// Forwards every argument unchanged to GetByJson, which holds the context and error
        /// handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter,  int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
        
            // A context missing its company or its user is treated as missing altogether and is
            // replaced by the one GetContextRequest builds for the current request.
            if(contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();
            
        
            // For non-REST requests any exception from GetByJsonBase propagates to the caller;
            // only REST requests get the catch below.
            if(!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else{
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch(Exception)
                {
                    // The REST error reply always carries the fixed message "exception" with a
                    // null detail, so the exception's own text is never sent to the client.
                    return Json(new { result = "error", message = "exception", detail = (string)null });
                }
            }
        }



        /// <summary>
        /// Counts the records matching the filter text through the business layer and returns that
        /// number as the success payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult  ApiGetByCount(string filter, ContextRequest contextRequest){
        
            int result = secMessagesBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, result);
        }


        /// <summary>
        /// Passes dec as true, so the id is parsed directly as Guid text rather than decoded as a
        /// composite key.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            secMessageModel result = GetByKey(id, contextRequest, true);

             // If no row matches, GetByKey returns null and this still answers "success", with a
             // null payload.
             return ResolveApiResponse("success", null, null, result);
        }


        /// <summary>
        /// Deletes all given models with one Delete call and reports the outcome in the format that
        /// fits the request type.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secMessageModel> models, ContextRequest contextRequest)
        {

        	// The conversion loop runs before the try block, so an exception while converting a
        	// model propagates instead of becoming the "error" reply.
        	List<secMessage> rows = new List<secMessage>();
            foreach (secMessageModel model in models){
                rows.Add(model.GetBusinessObject());
            }

            
            try
            {
                // Every row goes to the business layer in one call, so the whole list is deleted
                // or the whole call fails and the catch answers.
                secMessagesBR.Instance.Delete(rows, contextRequest);
                
                
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // REST callers get an "error" reply with the message "exception"; other callers
                // get the JSON string "error", in contrast to the plain "ok" text on success.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", null, null);
                else
                    return Json("error");
            }
        }

        /// <summary>
        /// Updates each given model; when the request names specific properties it uses UpdateAgile
        /// for each row, otherwise the full Update.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secMessageModel> models, ContextRequest contextRequest)
        {

            List<secMessage> rows = new List<secMessage>();
            foreach (secMessageModel model in models)
            {
                rows.Add(model.GetBusinessObject());
            }

            // contextRequest.CustomQuery is read inside the try, so a null query object surfaces
            // as the "error" reply rather than an unhandled exception.
            try
            {
               // For example, if the request names two specific properties the count is 2 and
               // every row goes through UpdateAgile; with an empty list every row goes through
               // Update.
               if (contextRequest.CustomQuery.SpecificProperties.Count > 0) {
        		  // Rows are sent one at a time, so an exception on one row ends the loop: rows
        		  // after it are not passed on, and the caller gets the error reply.
        		  foreach(secMessage row in rows)
                  	secMessagesBR.Instance.UpdateAgile(row, contextRequest);
               }
               else {
                  foreach(secMessage row in rows)
                  	secMessagesBR.Instance.Update(row, contextRequest);
               }

                // Success replies mirror ApiDeleteGen: a success result for REST callers and the
                // plain text "ok" for others.
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", null, null);
                else
                    return Json("error");
            }

        }
    
    #endregion
    #endregion





        
        #region Read Methods
            
 			#region Api
            /// <summary>
            /// Loads every secMessage with an empty filter, sorted by TitleMessage ascending, and
            /// binds each row into a new model.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            public List<secMessageModel> GetAll()
            {
                // The ContextRequest here is created fresh with only CustomQuery set, so no
                // company or user from the current request is attached to this query.
                List<secMessage> rows = secMessagesBR.Instance.GetBy("", new ContextRequest{CustomQuery = new CustomQuery{OrderBy = "TitleMessage" , SortDirection = SortDirection.Asc }}) ;
                List<secMessageModel> result = new List<secMessageModel>();

                secMessageModel model = null;
                foreach (secMessage row in rows)
                {
                    // A new model is created for each row so that no two list entries share an
                    // instance.
                    model = new secMessageModel();
                    model.Bind(row);
                    result.Add(model);
                }

                return result;
        
            }
            #endregion
        #endregion



        #region Attributes
        /// <summary>
        /// Class-level field; Showing and GetByKey each declare a local of the same name, so
        /// neither of those methods reads or writes this field.
        /// </summary>
        private ControllerEventArgs<secMessageModel> e = null;
        /// <summary>
        /// Cache for the property definitions: after GetProperties fills it, later calls on this
        /// controller instance return this same list.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #endregion
        
        

    	#region Properties

            /// <summary>
            /// Shorthand overload: treats the route id as encoded (decripted false) and passes no
            /// explicit id.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties) {
				return GetProperties(uiModel, false, null, specificProperties);
            }
        
            /// <summary>
            /// Builds one PropertyDefinition for each secMessage property, either for all of them
            /// or only for the names in specificProperties, and caches the first list it builds.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
            {  
               
                      
                // All properties are loaded when specificProperties is null or empty; for example,
                // GetProperties(ui, "TitleMessage") yields only the TitleMessage definition.
                bool allProperties = true;
                if(specificProperties != null && specificProperties.Length > 0)
                    allProperties = false;
                
                
                List<CustomProperty> oCustomProperties ;
                
                // Once _properties is set, the arguments of later calls (including
                // specificProperties and id) no longer change the result, because the cached list
                // is returned as it stands.
                if(_properties == null)
                {
                    List<PropertyDefinition> properties = new List<PropertyDefinition>();
                    // The "id" value is read from route data or the query string; when it is
                    // encoded, its dashes become slashes and the result is passed to
                    // Utils.GetPropertyKey with the key name "GuidMessage".
                    string idValue = GetRouteDataOrQueryParam("id");
                    if (idValue != null )
                    {
                        if(!decripted)
                            idValue = Utils.GetPropertyKey(idValue.Replace("-","/"), "GuidMessage");
                        else{
                            // In the decoded case an explicit id, when one is given, takes the
                            // place of the route value.
                            if( id.HasValue )
                                idValue = id.Value.ToString();
                        }
                    }
                    
                    bool loadAllProperties  = true;
                    
                    
                    bool prefetchProp = false;
                    if(uiModel.ContextType == UIModelContextTypes.Edit 
                        || uiModel.ContextType == UIModelContextTypes.Create 
                        || uiModel.ContextType == UIModelContextTypes.Detail )
                            prefetchProp = true;
                  
                    #region Properties Definition
                    
							
							// Each block resets loadAllProperties from allProperties and adds its
							// definition when all are wanted or its name is listed; when
							// allProperties is true, the || short-circuits, so a null
							// specificProperties is never searched.
							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("Readed")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // Readed is computed rather than stored: the ComputedLinq
                                // expression is true when some secMessageToUsers entry for the
                                // current context user has a non-null Readed value.
                                oCustomProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = $"p.secMessageToUsers.Any(z=&gt;z.Readed != null &amp;&amp; z.GuidUser == SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser)"});
                                properties.Add( new PropertyDefinition {Order = 100
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "Readed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Readed",  TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("SendedToOther")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // SendedToOther is also computed: it is true when no
                                // secMessageToUsers entry carries the current context user's
                                // GuidUser.
                                oCustomProperties.Add(new CustomProperty { Name = "ComputedLinq", Value = $"(p.secMessageToUsers.Any(z=&gt;z.GuidUser == SOLLAVO.Core.My.Context.CurrentContext.User.GuidUser) == false)"});
                                properties.Add( new PropertyDefinition {Order = 101
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "SendedToOther", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "SendedToOther",  TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("GuidUser")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // Marked as a foreign key, so the Create and Edit branches of
                                // GetContextModel leave its IsHidden flag as they find it.
                                properties.Add( new PropertyDefinition {Order = 102 

                                , IsForeignKey = true

                                , CustomProperties = oCustomProperties 
                                , PropertyName = "GuidUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUser",  TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("TitleMessage")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // TitleMessage is the default property, allows at most 300
                                // characters, is the sort key for GetAll and is one of the columns
                                // the List mode shows.
                                properties.Add( new PropertyDefinition {Order = 103 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "TitleMessage", MaxLength = 300, Nullable = true, IsDefaultProperty = true, SortBy = "TitleMessage",  TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("ContentMessage")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 104 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "ContentMessage", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ContentMessage",  TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("SendDate")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 105 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "SendDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "SendDate",  TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("ReadDate")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 106 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "ReadDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ReadDate",  TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("ToUser")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // ToUser is also a foreign key, so like GuidUser it is skipped
                                // when Create and Edit unhide properties.
                                properties.Add( new PropertyDefinition {Order = 107 

                                , IsForeignKey = true

                                , CustomProperties = oCustomProperties 
                                , PropertyName = "ToUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ToUser",  TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("ToEmail")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // ToEmail allows at most 100 characters and ToCC, below, allows at
                                // most 300.
                                properties.Add( new PropertyDefinition {Order = 108 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "ToEmail", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "ToEmail",  TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("ToCC")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 109 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "ToCC", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "ToCC",  TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("GuidMessage")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // GuidMessage is the record key: required, hidden by default and
                                // tagged SystemProperties.Id, matching PropertyKeyName in
                                // GetContextModel; Edit keeps it hidden while Create and List
                                // unhide it.
                                properties.Add( new PropertyDefinition {Order = 110 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "GuidMessage", MaxLength = 0, IsRequired = true, IsHidden = true , SystemProperty = SystemProperties.Id , IsDefaultProperty = false, SortBy = "GuidMessage",  TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("FromCompany")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 111 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "FromCompany", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "FromCompany",  TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("IsDraft")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 112 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "IsDraft", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "IsDraft",  TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("IsProcessed")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 113 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "IsProcessed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "IsProcessed",  TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("Bytes")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // Bytes, CreatedDate and UpdatedDate carry SystemProperty values
                                // other than Id, which is what makes the Create branch of
                                // GetContextModel hide them.
                                properties.Add( new PropertyDefinition {Order = 114 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes",  SystemProperty= SystemProperties.Bytes , TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("CreatedDate")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                properties.Add( new PropertyDefinition {Order = 115 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate",  SystemProperty= SystemProperties.CreatedTime , TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("UpdatedDate")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // UpdatedDate is flagged IsUpdatedDate and uses Order 137 where
                                // its neighbours use 115 and 117; GetContextModel also uses it as
                                // the default sort, newest first.
                                properties.Add( new PropertyDefinition {Order = 137 
                                , CustomProperties = oCustomProperties 
                                , PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true,  SystemProperty= SystemProperties.UpdatedTime , TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" 

                                #region Filtrable
                                #endregion

                                #region Editable
                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("secMessageToUsers")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // secMessageToUsers is a one-to-many navigation property pointing
                                // at the secMessageToUsers set, and it sorts by
                                // secMessageToUsers.Bytes.
                                oCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secMessage"});
                                oCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMessageToUsers.GuidMessageToUser"});
                                oCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secMessageToUsers"});
                                properties.Add( new PropertyDefinition {Order = 117 

									, ModuleKey = "SOLLAVOCoreSecurity"
                                    , BusinessObjectKey = "secMessageToUser"
                                     , BusinessObjectSet = "secMessageToUsers"

                                , CustomProperties = oCustomProperties 
                                , PropertyName = "secMessageToUsers", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secMessageToUsers.Bytes",  TypeName = "SOLLAVOCoreSecurityModel.secMessageToUser", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secMessageToUsers" 

                                #region Filtrable

                                #endregion

                                #region Editable

                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("secUser")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // secUser is a single navigation property into the secUsers set,
                                // offered as an autocomplete that calls GetAll and shows UserName
                                // while storing GuidUser.
                                oCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secMessages"});
                                oCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser"});
                                oCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers"});
                                properties.Add( new PropertyDefinition {Order = 118 

									, ModuleKey = "SOLLAVOCoreSecurity"
                                    , BusinessObjectKey = "secUser"
                                     , BusinessObjectSet = "secUsers"

                                , PropertyNavigationKey = "GuidUser"
                                , PropertyNavigationText = "UserName"
                                ,  NavigationPropertyType = NavigationPropertyTypes.AutoComplete
                                ,  GetMethodName = "GetAll"
                                ,  GetMethodParameters = ""
                                ,  GetMethodDisplayText = "UserName"
                                ,  GetMethodDisplayValue = "GuidUser"

                                , CustomProperties = oCustomProperties 
                                , PropertyName = "secUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser.UserName",  TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers" 

                                #region Filtrable

                                #endregion

                                #region Editable

                                #endregion
                            });
                      }



							loadAllProperties = allProperties;
                      if(loadAllProperties

                        || specificProperties.Contains("secUser1")

                        ) {
                            
                              oCustomProperties = new List<CustomProperty>();
                              
                                // secUser1 points at the same secUsers set as secUser but uses the
                                // Fk value "secMessages1", so the two navigation properties are
                                // kept apart.
                                oCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secMessages1"});
                                oCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUser1.GuidUser"});
                                oCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers"});
                                properties.Add( new PropertyDefinition {Order = 119 

									, ModuleKey = "SOLLAVOCoreSecurity"
                                    , BusinessObjectKey = "secUser"
                                     , BusinessObjectSet = "secUsers"

                                , PropertyNavigationKey = "GuidUser"
                                , PropertyNavigationText = "UserName"
                                ,  NavigationPropertyType = NavigationPropertyTypes.AutoComplete
                                ,  GetMethodName = "GetAll"
                                ,  GetMethodParameters = ""
                                ,  GetMethodDisplayText = "UserName"
                                ,  GetMethodDisplayValue = "GuidUser"

                                , CustomProperties = oCustomProperties 
                                , PropertyName = "secUser1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser1.UserName",  TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers" 

                                #region Filtrable

                                #endregion

                                #region Editable

                                #endregion
                            });  
                      }
                    
							
                      #endregion
            

					// The list is cached even when it was built for a subset of names, so a later
					// call that asks for all properties on this instance gets that subset.
					_properties = properties;
                    
                    return _properties;
                }
                else
                    return _properties;
            }
        #endregion
        
        
        #region Layout

        #region Api
        /// <summary>
        /// Lets the layout hook adjust the UI model, then unhides every property when the API
        /// wrapper asks for all fields, and writes the result back through the ref parameter.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref UIModel<secMessageModel> uiModel)
        {
			MyEventArgs<UIModel<secMessageModel>> e = new MyEventArgs<UIModel<secMessageModel>> { UIModel = uiModel };
            // OnVirtualLayoutSettings receives the event args holding the model, so it can change
            // properties or swap e.UIModel before the settings below run.
            OnVirtualLayoutSettings(this, e);

			#region Settings
			// Every link in the chain is checked for null; without an ApiWrapper, or when
			// AllFields is false, the hidden flags chosen by GetContextModel stay as they are.
			if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields) {
                e.UIModel.Properties.ForEach(p=>p.IsHidden = false);
            }
			#endregion

			if (e != null)
                uiModel = e.UIModel;
        }
        #endregion

        /// <summary>
        /// Loads one page of records for display and returns them wrapped in a List-mode UIModel
        /// that has already passed through Showing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMessageModel> GetByForShow( string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
        

            // The filter is URL-decoded first, and then any "q" query value is appended with no
            // separator; for example, filter "A%20B" with q "X" becomes "A BX".
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
        
            // A missing context is replaced by a new one that only carries Context.CurrentContext,
            // unlike GetByJson, which asks GetContextRequest for one.
            if(contextRequest == null ) {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // The use mode from GetUseMode is passed on with the paging, ordering and extra
            // parameters, so the business layer applies them all in one query.
            List<secMessage> rows = secMessagesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secMessageModel model = null;
            List<secMessageModel> items = new List<secMessageModel>();

            foreach (secMessage row in rows)
            {
                model = new secMessageModel();
                model.Bind(row);
                items.Add(model);
            }
            
            // The UI model is built in List mode with no model, so only TitleMessage, UpdatedDate
            // and GuidMessage are unhidden explicitly there.
            UIModel<secMessageModel> uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = items;
                
            Showing(ref uiModel);
            return uiModel;

        }


        /// <summary>
        /// Runs the same path as GetByForShow and keeps only the items, dropping the layout
        /// information.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secMessageModel> GetBy( string filter,  int? pageSize,  int? page, string orderBy, string orderDir,  ContextRequest contextRequest, params object[] extraParams)
        {
            UIModel<secMessageModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest , extraParams);
            return uiModel.Items;
        }





       /// <summary>
       /// Convenience overload that loads a record without extra includes.
       /// </summary>
       [ApiExplorerSettings(IgnoreApi = true)]
      protected secMessageModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
			return GetByKey(id, null, contextRequest, dec);
		}
       /// <summary>
       /// Convenience overload without a context; the main overload then falls back to
       /// GetContextRequest.
       /// </summary>
       [ApiExplorerSettings(IgnoreApi = true)]
		protected secMessageModel GetByKey(string id, string includes, bool dec)
        {
			return GetByKey(id, includes, null, dec);
		}
       /// <summary>
       /// Loads one record by id and returns it as a model marked not new, or null when no row
       /// matches.
       /// </summary>
       [ApiExplorerSettings(IgnoreApi = true)]
		protected secMessageModel GetByKey(string id, string includes, ContextRequest contextRequest,  bool dec)
        {
            secMessageModel model = null;
			ControllerEventArgs<secMessageModel> e = null; ;

            // Converts the dashes in the id to slashes to form the composite key text that
            // Utils.GetPropertyKey reads; a null id makes this Replace call throw.
            string compositeId = id.Replace("-", "/");
            bool cancel = false;
            secMessageModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            if (!cancel && item == null)
            {
                Guid guidMessage= Guid.Empty;
                
                // With dec true the id must already be Guid text; the Guid constructor throws
                // FormatException for anything else, and the same applies to the decoded key in
                // the else branch.
                if(dec){
                    guidMessage = new Guid(id);
                }
                else{
                    guidMessage = new Guid(Utils.GetPropertyKey(compositeId));
                }
            
                model = new secMessageModel();

                // A missing context is filled from GetContextRequest before the query, so the
                // business layer always receives one.
                if(contextRequest == null) {
                    contextRequest = GetContextRequest();
                }

                // The includes string is passed straight through, so callers decide which related
                // data is loaded together with the row.
                secMessage row = secMessagesBR.Instance.GetByKey(guidMessage, GetUseMode(), contextRequest, includes);

                // When no row matches, the method returns null right away, before IsNew is set.
                if(row != null)
                    model.Bind(row);
                else
                    return null;
            }
            else
            {
                model = item;
            }

                
			// A model loaded from storage is marked as not new, which separates it from a model
			// being created.
			model.IsNew = false;
            
            return model;
        }


        

        #region Nuevo
        /// <summary>
        /// Shorthand overload that builds the UI model with an encoded id and no explicit Guid.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMessageModel> GetContextModel(UIModelContextTypes formMode, secMessageModel model)
        {
			return GetContextModel(formMode, model, false, null);
        }
        #endregion
       
        /// <summary>
        /// Builds the UIModel describing the secMessage entity (keys, names, routing, properties
        /// and default sort) and then adjusts property visibility for the requested form mode.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secMessageModel> GetContextModel(UIModelContextTypes formMode, secMessageModel model, bool decript, Guid? id)
        {
            UIModel<secMessageModel> uiModel = new UIModel<secMessageModel>(true, "secMessages");
            uiModel.UseMode = GetUseMode() ;
            uiModel.Controller = this;
        
            uiModel.OverrideApp = GetOverrideApp(); 
			uiModel.ContextType = formMode;
		

            uiModel.Id = "secMessage";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secMessage";
            uiModel.EntitySetName = "secMessages";

			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secMessages";

			// The header view name is built from the Id, giving "HeaderSecMessage" with the
			// capitalisation of the Id set above, that is "HeadersecMessage".
			uiModel.HeaderPartialView = "Header" + uiModel.Id;
            
            uiModel.PropertyKeyName = "GuidMessage";
            // Because GetProperties hands back its cached list, the IsHidden changes below act on
            // the same PropertyDefinition objects that later calls on this controller instance
            // receive.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            // By default lists are sorted by UpdatedDate in descending order, so the most recently
            // updated messages come first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;
        
			switch (formMode)
            {

                case UIModelContextTypes.Create:
                    
                    // Create first unhides every property that is not a foreign key; for example,
                    // GuidMessage becomes visible while GuidUser and ToUser keep their flag.
                    uiModel.Properties.Where(p=>p.PropertyName !="Id" && p.IsForeignKey == false ).ToList().ForEach(p=>p.IsHidden=false);

        
                    // Then, in that order, properties tagged with a system property other than Id
                    // (Bytes, CreatedDate, UpdatedDate) are hidden through SetHide, so this step
                    // overrides the unhiding above.
                    uiModel.Properties.Where(p=>p.SystemProperty != null && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p=> uiModel.SetHide(p.PropertyName));

                    break;
                case UIModelContextTypes.Edit:
                    
                    // Edit unhides every property that is neither the Id system property nor a
                    // foreign key, so GuidMessage stays hidden in this mode.
                    uiModel.Properties.Where(p=> p.SystemProperty != SystemProperties.Id && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p=>p.IsHidden=false);

                    // The computed Readed and SendedToOther flags are then hidden again; Find
                    // returns null when GetProperties did not build them, so both must be in the
                    // property list for these lines to work.
                    uiModel.Properties.Find(p=>p.PropertyName == "Readed").IsHidden=true;
                    uiModel.Properties.Find(p=>p.PropertyName == "SendedToOther").IsHidden=true;
            
                    // An empty block: the model being edited has no effect on the layout here.
                    if (model != null)
                    {
                    }
                    
                    break;
                // Detail, Clone, Find, Export and Show leave the flags as GetProperties set them.
                case UIModelContextTypes.Detail:
                    break;
                case UIModelContextTypes.Clone:
                    break;
                case UIModelContextTypes.List:
                    
                    // List mode unhides its three columns, and each one is looked up and checked
                    // for null first, so a property list built for fewer names does not fail here.
                    if(uiModel.Properties.Find(p=>p.PropertyName=="TitleMessage") != null)
                    { uiModel.Properties.Find(p=>p.PropertyName=="TitleMessage").IsHidden=false;}
                    if(uiModel.Properties.Find(p=>p.PropertyName=="UpdatedDate") != null)
                    { uiModel.Properties.Find(p=>p.PropertyName=="UpdatedDate").IsHidden=false;}
                    if(uiModel.Properties.Find(p=>p.PropertyName=="GuidMessage") != null)
                    { uiModel.Properties.Find(p=>p.PropertyName=="GuidMessage").IsHidden=false;}
                    
                    break;
                case UIModelContextTypes.Find:
                    break;
                case UIModelContextTypes.Export:
                    break;
                case UIModelContextTypes.Show:
                    break;

            }
        
            // Runs after the mode-specific changes, so whatever SetDefaultProperties applies sees
            // the final visibility flags.
            SetDefaultProperties(uiModel);

            return uiModel;
		}
        #endregion
    }
}
