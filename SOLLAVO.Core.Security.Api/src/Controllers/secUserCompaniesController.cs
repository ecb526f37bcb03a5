/*
 * Handles HTTP requests for the secUserCompany entity. Create, bulk create, list, count, get by
 * key, update and delete requests turn their models into secUserCompany business objects and pass
 * them to the secUserCompaniesBR singleton. Replies go out through ResolveApiResponse, Content or
 * Json. Reads run through GetByForShow, which binds each returned business object into a
 * secUserCompanyModel and wraps the list in a grid UIModel built by GetContextModel. That UIModel
 * takes its column metadata from GetProperties, which builds the PropertyDefinition list once per
 * controller instance and keeps it in _properties. Each form mode then adjusts the IsHidden flags
 * on that shared list.
 */
using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Web;

using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secUserCompanies;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Controller class for entity: secUserCompany
    /// </summary>
    [ApiController]
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    public class secUserCompaniesController : ControllerBase<secUserCompanyModel>
    {

        #region "Variables and Properties"

        private SOLLAVO.Core.Api.ControllerEventArgs<secUserCompanyModel> e = null;
        /// <summary>
        /// Holds the PropertyDefinition list built by the first GetProperties call and is null
        /// until then. Once set, every later GetProperties call on this instance returns this same
        /// list object. IsHidden changes made by GetContextModel or Showing therefore stay on these
        /// shared definitions for any later request served by the same instance.
        /// </summary>
        private List<PropertyDefinition> _properties= null;

        #endregion

        #region "Virtual events"

        /// <summary>
        /// This override and the four hook overrides after it have empty bodies. The filter,
        /// export-actions, download, showing and UI-settings events reach them and leave their
        /// event arguments exactly as they arrived.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secUserCompanyModel>> e)
        {
             
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secUserCompanyModel>> e)
        {
             
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secUserCompanyModel>> e)
        {
             
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secUserCompanyModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secUserCompanyModel>> e)
        {

        }

        /// <summary>
        /// Passes authorization straight through. It returns whatever ValidResult the caller
        /// already placed in the AuthorizationEventArgs, so this controller adds no rule of its
        /// own, and a null result comes back as null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }
        #endregion

        #region "API request"

        /// <summary>
        /// Converts the posted model to a business object, creates it through secUserCompaniesBR
        /// and shapes the reply by data.ReturnType. A null ReturnType gives success with no
        /// payload. The value "key" returns only the Id of the model rebuilt from the created
        /// object. Any other non-null string, for example "full", falls to the else branch and
        /// returns that whole model. Nothing here catches exceptions, so a failure inside Create
        /// propagates to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secUserCompanyModel> data, ContextRequest contextRequest)
        {
            // data.Item must be non-null because it is dereferenced before ReturnType is looked
            // at. The create therefore happens whether or not the caller asked for a payload.
            var response = secUserCompaniesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                // The reply is built from the object that Create returned, not from data.Item. Any
                // values Create filled in are the ones sent back.
                var returnItem = new Models.secUserCompanies.secUserCompanyModel(response);

                // The comparison is ordinal and case-sensitive. "Key" or "KEY" does not match here
                // and takes the full-model branch.
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, returnItem.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, returnItem);
                }
            }
            else
            {
                // With no ReturnType the caller learns only that the create succeeded. The created
                // object is not sent back.
                return ResolveApiResponse("success", null, null, null);
            }

        }

        /// <summary>
        /// Converts every posted item with GetBusinessObject first, then makes one CreateBulk call
        /// with the whole list. A conversion failure on any item therefore stops the request before
        /// anything reaches the business layer. The only reply this method returns itself is
        /// success with no payload; an exception from CreateBulk propagates because nothing here
        /// catches it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secUserCompanyModel> data, ContextRequest contextRequest)
        {
            List<secUserCompany> models = new List<secUserCompany>();

            // data.Items must be non-null for the foreach. An empty list still reaches CreateBulk,
            // with zero items.
            foreach (var item in data.Items)
            {
                models.Add(item.GetBusinessObject());
            }

            SOLLAVO.Core.Security.BR.secUserCompaniesBR.Instance.CreateBulk(models, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Routes JSON list requests to GetByJson below, passing every argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }


        /// <summary>
        /// Lists entities for JSON callers by delegating to GetByJsonBase. Both branches make the
        /// identical call and differ only in error handling. Non-REST requests let exceptions rise
        /// to the caller. REST requests get an anonymous JSON object with Response "error",
        /// ErrorKey "exception" and a fixed Error message.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The null checks run left to right, so Company and User are read only when
            // contextRequest itself exists. A context lacking either one is replaced wholesale by
            // GetContextRequest rather than merged, which drops whatever else the caller had set
            // on it.
            if (contextRequest is null || contextRequest.Company is null || contextRequest.User is null)
            {
                contextRequest = this.GetContextRequest();
            }

            if (!this.IsRESTRequest)
            {
                return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                try
                {
                    return base.GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // The exception details are dropped, and the client sees only this fixed text.
                    // The shape is a plain Json result with Response, ErrorKey and Error members,
                    // not a ResolveApiResponse result.
                    return this.Json(new { Response = "error", ErrorKey = "exception", Error = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// Returns the number of secUserCompany records that match filter as the success payload.
        /// The filter string reaches GetCount unchanged, and exceptions are not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int val = SOLLAVO.Core.Security.BR.secUserCompaniesBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, val);
        }

        /// <summary>
        /// Looks up one record with dec set to true, so id must already be a plain Guid string that
        /// goes straight to the Guid constructor. When no record exists, GetByKey returns null and
        /// this method still answers success, with a null payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            var model = this.GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, model);

        }

        /// <summary>
        /// Converts every model before the try block, so an exception thrown during conversion is
        /// not turned into the error reply below. All converted objects go to the business layer in
        /// one Delete call. REST callers get a ResolveApiResponse result. Other callers get the
        /// plain text "ok" on success, or a JSON-serialized string holding the fixed message on
        /// failure.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secUserCompanyModel> models, ContextRequest contextRequest)
        {
            var myModels = new List<secUserCompany>();

            // models must be non-null for the foreach. An empty list still calls Delete, with an
            // empty list.
            foreach (var model in models)
            {
                myModels.Add(model.GetBusinessObject());
            }

            try
            {
                // A single call deletes the whole batch. Whether a failure part-way leaves some
                // rows deleted depends on secUserCompaniesBR, not on this method.
                SOLLAVO.Core.Security.BR.secUserCompaniesBR.Instance.Delete(myModels, contextRequest);

                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return this.Content("ok");
                }
            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return this.Json("An error occurred while processing the request.");
                }
            }
        }

        /// <summary>
        /// Picks the update path once per request, not once per item. When the query names specific
        /// properties, every item goes through UpdateAgile; otherwise every item goes through
        /// Update. Items are sent one at a time in list order. If the third of five items throws,
        /// the first two have already been passed to the business layer and the reply is still the
        /// error result.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secUserCompanyModel> models, ContextRequest contextRequest)
        {
            // Conversion happens before the try block, so a model that fails GetBusinessObject
            // throws out of this method instead of producing the error reply.
            var myModels = new List<secUserCompany>();

            foreach (var item in models)
            {
                myModels.Add(item.GetBusinessObject());
            }

            try
            {

                // contextRequest and its CustomQuery are dereferenced inside the try, so a null
                // here surfaces as the generic error reply rather than escaping. For example, a
                // SpecificProperties list holding the single name "Disabled" sends every item
                // through UpdateAgile.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (secUserCompany item in myModels)
                    {
                        secUserCompaniesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (secUserCompany item in myModels)
                    {
                        secUserCompaniesBR.Instance.Update(item, contextRequest);
                    }
                }

                // The success reply mirrors ApiDeleteGen: a ResolveApiResponse result for REST
                // callers, the plain text "ok" for everyone else.
                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return this.Content("ok");
                }
            }
            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return this.Json("An error occurred while processing the request.");
                }
            }
        }

        private void Validations(secUserCompanyModel model)
        {
                    
        }

        /// <summary>
        /// Returns its argument unchanged; no check or transformation is applied to the context.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Returns every secUserCompany the business layer yields for an empty filter, ordered by
        /// TotalItems ascending, each bound into a new secUserCompanyModel. The new ContextRequest
        /// carries only that CustomQuery, so no company or user from the current request goes along
        /// with it. The navigation definitions in GetProperties name a method called GetAll in
        /// their GetMethodName.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secUserCompanyModel> GetAll()
        {
            var response = SOLLAVO.Core.Security.BR.secUserCompaniesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "TotalItems", SortDirection = SortDirection.ASC } });

            List<secUserCompanyModel> myModels = new List<secUserCompanyModel>();
            secUserCompanyModel model = null;

            foreach (secUserCompany item in response)
            {
                model = new secUserCompanyModel();
                // Bind copies the business object's data into the fresh model. A new model is made
                // for every row, so no two list entries share one instance.
                model.Bind(item);
                myModels.Add(model);
            }

            return myModels;
        }


        #endregion

        #region "Helpers"

        /// <summary>
        /// Convenience overload that passes decripted false and no id to the full builder, together
        /// with whatever property names the caller listed.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the column metadata for secUserCompany: one PropertyDefinition for each scalar
        /// field and one for each navigation to another entity. Each definition carries a name,
        /// type, sort path, nullability and Order. When specificProperties has entries, only
        /// definitions whose PropertyName appears in it are added, in the fixed order of the blocks
        /// below. For example, {"Email","secRole"} yields secRole (Order 122) and then Email (Order
        /// 128). The list is built only while _properties is null; after that the stored list is
        /// returned as is, whatever arguments arrive.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {

            // allProperties stays true when the array is null or empty. Every block below tests
            // includeProperty first, so specificProperties.Contains runs only when the array is
            // non-empty, and a null array is never dereferenced.
            bool allProperties = true;

            if (specificProperties != null && specificProperties.Length > 0)
            {
                allProperties = false;
            }

            // Every block replaces customProperties with a new list before using it. No two
            // definitions therefore share a CustomProperties list, and adding to one never changes
            // another.
            List<CustomProperty> customProperties = new List<CustomProperty>();

            if (_properties is null)
            {

                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                string idProperty = null;

                idProperty = GetRouteDataOrQueryParam("id");

                if (idProperty != null)
                {
                    if (!decripted)
                    {
                        idProperty = Utils.GetPropertyKey(idProperty.Replace("-", "/"), "GuidUserCompany");
                    }
                    else
                    {
                        if (id.HasValue) idProperty = id.Value.ToString();

                    }
                }

                var includeProperty = true;
                var uiForceVisible = false;

                if (uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Filter)
                    uiForceVisible = true;

                //GuidUser
                includeProperty = allProperties;
                // GuidUser is a nullable Guid marked IsForeignKey. That flag keeps it out of the
                // unhide passes that GetContextModel runs for the Edit and New modes, so its
                // visibility there is left as it was.
                if (includeProperty || specificProperties.Contains("GuidUser"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 1 * 100,
                        IsForeignKey = true
                  ,
                        CustomProperties = customProperties
                  ,
                        PropertyName = "GuidUser"
                  ,
                        MaxLength = 0
                  ,
                        Nullable = true
                  ,
                        IsDefaultProperty = false
                  ,

                        SortBy = "GuidUser"
                  ,
                        TypeName = "Guid"
                  ,
                        IsNavigationProperty = false
                  ,
                        IsNavigationPropertyMany = false
                  ,
                        PathName = "SOLLAVOCoreSecurity/"
                });

                }

                //GuidUserCompany
                includeProperty = allProperties;
                // The primary key is required, hidden by default and marked
                // SystemProperties.PrimaryKey. That mark excludes it from the New-mode unhide pass
                // and from the Edit-mode hide pass, and Grid mode unhides it by name.
                // uiModel.PropertyKeyName names this same property.
                if (includeProperty || specificProperties.Contains("GuidUserCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 101,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "GuidUserCompany"
                  ,
                            MaxLength = 0
                  ,
                            IsRequired = true
                  ,
                            IsHidden = true
                  ,
                            SystemProperty = SystemProperties.PrimaryKey
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "GuidUserCompany"
                  ,
                            TypeName = "Guid"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //CompanyAccepted
                includeProperty = allProperties;
                // Plain scalar fields like this nullable Boolean use MaxLength 0, Nullable true
                // and an empty CustomProperties list. SortBy equals PropertyName, so sorting on
                // this column uses the field itself.
                if (includeProperty || specificProperties.Contains("CompanyAccepted"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 102,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "CompanyAccepted"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "CompanyAccepted"
                  ,
                            TypeName = "Boolean"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //Useraccepted
                includeProperty = allProperties;
                // The PropertyName here is spelled Useraccepted, with a lower-case a. Matching
                // against specificProperties is an ordinal, case-sensitive Contains, so a caller
                // asking for "UserAccepted" gets nothing back for this field.
                if (includeProperty || specificProperties.Contains("Useraccepted"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 103,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "Useraccepted"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "Useraccepted"
                  ,
                            TypeName = "Boolean"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //CreatedBy
                includeProperty = allProperties;
                // SystemProperties.CreatedBy marks this as a system-managed Guid. In Edit mode
                // GetContextModel passes every property with a non-PrimaryKey system mark to
                // SetHide. The New-mode unhide filter excludes only the PrimaryKey value, so this
                // definition is not excluded by it.
                if (includeProperty || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 104,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "CreatedBy"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,
                            SortBy = "CreatedBy"
                  ,
                            SystemProperty = SystemProperties.CreatedBy
                  ,
                            TypeName = "Guid"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }



                //CompanyUser
                includeProperty = allProperties;
                // A nullable Guid carried as a plain column. Unlike GuidUser, GuidRole and
                // GuidModule it is not flagged IsForeignKey, so the Edit and New unhide passes do
                // reach it.
                if (includeProperty || specificProperties.Contains("CompanyUser"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 105,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "CompanyUser"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "CompanyUser"
                  ,
                            TypeName = "Guid"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }


                //CreatedDate
                includeProperty = allProperties;
                // Like CreatedBy, SystemProperties.CreatedDate puts this DateTime in the Edit-mode
                // SetHide pass while leaving it to the ordinary New-mode unhide filter.
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 106,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "CreatedDate"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,
                            SortBy = "CreatedDate"
                  ,
                            SystemProperty = SystemProperties.CreatedDate
                  ,
                            TypeName = "DateTime"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }



                //Disabled
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Disabled"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 107,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "Disabled"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "Disabled"
                  ,
                            TypeName = "Boolean"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //GuidRole
                includeProperty = allProperties;
                // GuidRole is a foreign key whose value pairs with the secRole navigation below,
                // which uses GuidRole as its PropertyNavigationKey and display value.
                if (includeProperty || specificProperties.Contains("GuidRole"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 108,
                            IsForeignKey = true
                  ,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "GuidRole"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "GuidRole"
                  ,
                            TypeName = "Guid"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }



                //LastSelectedDate
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("LastSelectedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 109,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "LastSelectedDate"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "LastSelectedDate"
                  ,
                            TypeName = "DateTime"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }


                //GuidModule
                includeProperty = allProperties;
                // GuidModule is the foreign key behind the secModule navigation below. That
                // navigation stores GuidModule and shows the module's Name.
                if (includeProperty || specificProperties.Contains("GuidModule"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 110,
                            IsForeignKey = true
                  ,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "GuidModule"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "GuidModule"
                  ,
                            TypeName = "Guid"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //ENewsLetterSync
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("ENewsLetterSync"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 111,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "ENewsLetterSync"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "ENewsLetterSync"
                  ,
                            TypeName = "Boolean"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //TotalItems
                includeProperty = allProperties;
                // This is the only definition in the list with IsDefaultProperty true. Grid mode
                // unhides it, and GetAll sorts by it in ascending order.
                if (includeProperty || specificProperties.Contains("TotalItems"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 112,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "TotalItems"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = true
                  ,

                            SortBy = "TotalItems"
                  ,
                            TypeName = "Int32"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }


                //UpdatedDateTotalItems
                includeProperty = allProperties;
                // A nullable DateTime with no system mark, so unlike UpdatedDate it is not passed
                // to SetHide in Edit mode.
                if (includeProperty || specificProperties.Contains("UpdatedDateTotalItems"))
                {
                    customProperties = new List<CustomProperty>();
                	properties.Add(new PropertyDefinition()
                    	{
                    		Order = 1 * 113,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "UpdatedDateTotalItems"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "UpdatedDateTotalItems"
                  ,
                            TypeName = "DateTime"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });
                	
                }

                //Bytes
                includeProperty = allProperties;
                // SystemProperties.Bytes marks this Int32 as system-managed, so it is among the
                // fields sent to SetHide in Edit mode.
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 114,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "Bytes"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,
                            SortBy = "Bytes"
                  ,
                            SystemProperty = SystemProperties.Bytes
                  ,
                            TypeName = "Int32"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }


                //UpdatedDate
                includeProperty = allProperties;
                // Order 152 is the highest Order value in this list; the rest run from 100 to 134.
                // The definition also carries IsUpdatedDate and SystemProperties.UpdatedDate.
                // GetContextModel uses UpdatedDate as the default sort, descending, and Grid mode
                // unhides it.
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 152,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "UpdatedDate"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,
                            SortBy = "UpdatedDate"
                  ,
                            IsUpdatedDate = true
                  ,
                            SystemProperty = SystemProperties.UpdatedDate
                  ,
                            TypeName = "DateTime"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //NewNotifications
                includeProperty = allProperties;
                // This block and the next describe nullable Int32 counters with no system mark.
                // Visibility for them comes only from the generic mode passes.
                if (includeProperty || specificProperties.Contains("NewNotifications"))
                {
                    customProperties = new List<CustomProperty>();
                	properties.Add(new PropertyDefinition()
                    	{
                    		Order = 1 * 116,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "NewNotifications"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "NewNotifications"
                  ,
                            TypeName = "Int32"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });
                	
                }

                //TotalNotifications
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("TotalNotifications"))
                {
                    customProperties = new List<CustomProperty>();
                	properties.Add(new PropertyDefinition()
                    	{
                    		Order = 1 * 117,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "TotalNotifications"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "TotalNotifications"
                  ,
                            TypeName = "Int32"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });
                	
                }


                //secModule
                includeProperty = allProperties;
                // Navigation to the related secModule. Selection uses the ButtonPage type, shows
                // Name and stores GuidModule, and the lookup method is named GetAll with no
                // parameters. The custom properties tie it back through Fk to secUserCompanies,
                // give secModule.GuidModule as the filter path and name secModules as the target
                // set. Sorting goes through secModule.Name rather than the key.
                if (includeProperty || specificProperties.Contains("secModule"))
                {
                    ///Context properties
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "Fk",
                                                               Value = "secUserCompanies"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "FiltrablePropertyPathName",
                                                               Value = "secModule.GuidModule"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "BusinessObjectSetName",
                                                               Value = "secModules"
                                                           });

                    ///PropertyDefinition
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 118,
                            ModuleKey = "SOLLAVOCoreSecurity"
                  ,
                            BusinessObjectKey = "secModule"
                  ,
                            BusinessObjectSet = "secModules"
                  ,
                            PropertyNavigationKey = "GuidModule"
                  ,
                            PropertyNavigationText = "Name"
                  ,
                            NavigationPropertyType = NavigationPropertyTypes.ButtonPage
                  ,
                            GetMethodName = "GetAll"
                  ,
                            GetMethodParameters = ""
                  ,
                            GetMethodDisplayText = "Name"
                  ,
                            GetMethodDisplayValue = "GuidModule"
                  ,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "secModule"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "secModule.Name"
                  ,
                            TypeName = "SOLLAVOCoreSecurityModel.secModule"
                  ,
                            IsNavigationProperty = true
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/secModules"
                        });

                }



                //secUser
                includeProperty = allProperties;
                // Same navigation pattern for the related user, shown by UserName through a
                // ButtonList and stored as GuidUser. Two extra custom properties travel with this
                // definition only: GlobalData with value GlobalUser, and AllowUnregisteredUser set
                // to "true". Custom property values are strings, so flags are stored as text.
                if (includeProperty || specificProperties.Contains("secUser"))
                {
                    ///Context properties
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "GlobalData",
                                                               Value = "GlobalUser"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "AllowUnregisteredUser",
                                                               Value = "true"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "Fk",
                                                               Value = "secUserCompanies"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "FiltrablePropertyPathName",
                                                               Value = "secUser.GuidUser"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "BusinessObjectSetName",
                                                               Value = "secUsers"
                                                           });

                    ///PropertyDefinition
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 119,
                            ModuleKey = "SOLLAVOCoreSecurity"
                  ,
                            BusinessObjectKey = "secUser"
                  ,
                            BusinessObjectSet = "secUsers"
                  ,
                            PropertyNavigationKey = "GuidUser"
                  ,
                            PropertyNavigationText = "UserName"
                  ,
                            NavigationPropertyType = NavigationPropertyTypes.ButtonList
                  ,
                            GetMethodName = "GetAll"
                  ,
                            GetMethodParameters = ""
                  ,
                            GetMethodDisplayText = "UserName"
                  ,
                            GetMethodDisplayValue = "GuidUser"
                  ,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "secUser"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "secUser.UserName"
                  ,
                            TypeName = "SOLLAVOCoreSecurityModel.secUser"
                  ,
                            IsNavigationProperty = true
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/secUsers"
                        });

                }



                //secCompany
                includeProperty = allProperties;
                // Navigation to the company, picked from a ComboBox that shows Name and stores
                // GuidCompany, with UILookUp set to "true". Unlike the other navigations it is
                // marked IsRequired and sets no Nullable flag. No scalar GuidCompany definition
                // exists in this list; the filter path secCompany.GuidCompany reaches the key
                // through the navigation.
                if (includeProperty || specificProperties.Contains("secCompany"))
                {
                    ///Context properties
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "UILookUp",
                                                               Value = "true"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "Fk",
                                                               Value = "secUserCompanies"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "FiltrablePropertyPathName",
                                                               Value = "secCompany.GuidCompany"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "BusinessObjectSetName",
                                                               Value = "secCompanies"
                                                           });

                    ///PropertyDefinition
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 120,
                            ModuleKey = "SOLLAVOCoreSecurity"
                  ,
                            BusinessObjectKey = "secCompany"
                  ,
                            BusinessObjectSet = "secCompanies"
                  ,
                            PropertyNavigationKey = "GuidCompany"
                  ,
                            PropertyNavigationText = "Name"
                  ,
                            NavigationPropertyType = NavigationPropertyTypes.ComboBox
                  ,
                            GetMethodName = "GetAll"
                  ,
                            GetMethodParameters = ""
                  ,
                            GetMethodDisplayText = "Name"
                  ,
                            GetMethodDisplayValue = "GuidCompany"
                  ,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "secCompany"
                  ,
                            MaxLength = 0
                  ,
                            IsRequired = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "secCompany.Name"
                  ,
                            TypeName = "SOLLAVOCoreSecurityModel.secCompany"
                  ,
                            IsNavigationProperty = true
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/secCompanies"
                        });

                }



                //secChatGroups
                includeProperty = allProperties;
                // Collection navigation: IsNavigationPropertyMany is true, and no navigation key,
                // display text or GetMethod values are set. Its Fk value is the singular
                // secUserCompany, where the other navigations use secUserCompanies. It sorts by
                // secChatGroups.NumPersons.
                if (includeProperty || specificProperties.Contains("secChatGroups"))
                {
                    ///Context properties
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "Fk",
                                                               Value = "secUserCompany"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "FiltrablePropertyPathName",
                                                               Value = "secChatGroups.GuidChatGroup"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "BusinessObjectSetName",
                                                               Value = "secChatGroups"
                                                           });

                    ///PropertyDefinition
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 121,
                            ModuleKey = "SOLLAVOCoreSecurity"
                  ,
                            BusinessObjectKey = "secChatGroup"
                  ,
                            BusinessObjectSet = "secChatGroups"
                  ,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "secChatGroups"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "secChatGroups.NumPersons"

                  ,
                            TypeName = "SOLLAVOCoreSecurityModel.secChatGroup"
                  ,
                            IsNavigationProperty = true
                  ,
                            IsNavigationPropertyMany = true
                  ,
                            PathName = "SOLLAVOCoreSecurity/secChatGroups"
                        });

                }


                //secRole
                includeProperty = allProperties;
                // Navigation to the role, picked through ButtonPage, shown by RoleName and stored
                // as GuidRole. Sorting uses secRole.RoleName.
                if (includeProperty || specificProperties.Contains("secRole"))
                {
                    ///Context properties
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "Fk",
                                                               Value = "secUserCompanies"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "FiltrablePropertyPathName",
                                                               Value = "secRole.GuidRole"
                                                           });

                    customProperties.Add(new CustomProperty()
                                                           {
                                                               Name = "BusinessObjectSetName",
                                                               Value = "secRoles"
                                                           });

                    ///PropertyDefinition
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 122,
                            ModuleKey = "SOLLAVOCoreSecurity"
                  ,
                            BusinessObjectKey = "secRole"
                  ,
                            BusinessObjectSet = "secRoles"
                  ,
                            PropertyNavigationKey = "GuidRole"
                  ,
                            PropertyNavigationText = "RoleName"
                  ,
                            NavigationPropertyType = NavigationPropertyTypes.ButtonPage
                  ,
                            GetMethodName = "GetAll"
                  ,
                            GetMethodParameters = ""
                  ,
                            GetMethodDisplayText = "RoleName"
                  ,
                            GetMethodDisplayValue = "GuidRole"
                  ,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "secRole"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "secRole.RoleName"
                  ,
                            TypeName = "SOLLAVOCoreSecurityModel.secRole"
                  ,
                            IsNavigationProperty = true
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/secRoles"
                        });

                }

                //UserOwner
                includeProperty = allProperties;
                // Computed text column with DisableSearch set to "true". Its ComputedLinq
                // expression, with quotes stored as &quot; entities, joins FirstName and LastName
                // of secCompany.secUser with a space when both secCompany and its secUser exist,
                // and otherwise yields an empty string. New mode hides this definition by name.
                if (includeProperty || specificProperties.Contains("UserOwner"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "DisableSearch",
                        Value = "true"
                    });

                    customProperties.Add(new CustomProperty()
                    {
                        Name = "ComputedLinq",
                        Value = "(p.secCompany != null ? (p.secCompany.secUser != null ? ( p.secCompany.secUser.FirstName + &quot; &quot; + p.secCompany.secUser.LastName ) : &quot;&quot; ) : &quot;&quot; )"
                    });


                    properties.Add(new PropertyDefinition()
                        {
                                Order = 1 * 123,
                                CustomProperties = customProperties
                  ,
                                PropertyName = "UserOwner"
                  ,
                                MaxLength = 0
                  ,
                                Nullable = true
                  ,
                                IsDefaultProperty = false
                  ,

                                SortBy = "UserOwner"
                  ,
                                TypeName = "String"
                  ,
                                IsNavigationProperty = false
                  ,
                                IsNavigationPropertyMany = false
                  ,
                                PathName = "SOLLAVOCoreSecurity/"
                        });

                }
                //IsForTest
                includeProperty = allProperties;
                // From here on, only UserGuidFile, Email and CompanyGuidFile set a SortBy. This
                // Boolean and the following test, setup and name fields carry none.
                if (includeProperty || specificProperties.Contains("IsForTest"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 124,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "IsForTest"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "Boolean"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //ForTestPattern
                includeProperty = allProperties;
                // String column capped at MaxLength 255. Numeric and Boolean fields above use
                // MaxLength 0.
                if (includeProperty || specificProperties.Contains("ForTestPattern"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 125,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "ForTestPattern"
                  ,
                            MaxLength = 255
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "String"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //ForTestNumber
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("ForTestNumber"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 126,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "ForTestNumber"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "Int32"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //UserGuidFile
                includeProperty = allProperties;
                // Here ComputedLinq holds the flag value "true" rather than an expression, as it
                // also does for Email and CompanyGuidFile below. These three and UserOwner are the
                // four definitions that New mode hides by name.
                if (includeProperty || specificProperties.Contains("UserGuidFile"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "ComputedLinq",
                        Value = "true"
                    });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 1 * 127,
                        CustomProperties = customProperties
                      ,
                        PropertyName = "UserGuidFile"
                      ,
                        MaxLength = 0
                      ,
                        Nullable = true
                      ,
                        IsDefaultProperty = false
                      ,

                        SortBy = "UserGuidFile"
                      ,
                        TypeName = "Guid"
                      ,
                        IsNavigationProperty = false
                      ,
                        IsNavigationPropertyMany = false
                      ,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }

                //Email
                includeProperty = allProperties;
                // Email is a computed String marked the same way as UserGuidFile. New mode hides
                // it explicitly after its general unhide pass.
                if (includeProperty || specificProperties.Contains("Email"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "ComputedLinq",
                        Value = "true"
                    });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 1 * 128,
                        CustomProperties = customProperties
                      ,
                        PropertyName = "Email"
                      ,
                        MaxLength = 0
                      ,
                        Nullable = true
                      ,
                        IsDefaultProperty = false
                      ,

                        SortBy = "Email"
                      ,
                        TypeName = "String"
                      ,
                        IsNavigationProperty = false
                      ,
                        IsNavigationPropertyMany = false
                      ,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }

                //CompanyGuidFile
                includeProperty = allProperties;
                // CompanyGuidFile is the last computed field that New mode hides by name. Its Find
                // there is not null-checked, so this block must have run for that mode to work.
                if (includeProperty || specificProperties.Contains("CompanyGuidFile"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "ComputedLinq",
                        Value = "true"
                    });
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 129,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "CompanyGuidFile"
                  ,
                            MaxLength = 0
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            SortBy = "CompanyGuidFile"
                  ,
                            TypeName = "Guid"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }


                //SetInitialData
                includeProperty = allProperties;
                // A nullable Boolean declared with MaxLength 255, with no sort path and no custom
                // properties.
                if (includeProperty || specificProperties.Contains("SetInitialData"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 130,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "SetInitialData"
                  ,
                            MaxLength = 255
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "Boolean"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //FirstName
                includeProperty = allProperties;
                // This block and LastName describe nullable strings up to 255 characters with no
                // sort path.
                if (includeProperty || specificProperties.Contains("FirstName"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 131,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "FirstName"
                  ,
                            MaxLength = 255
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "String"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //LastName
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("LastName"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 132,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "LastName"
                  ,
                            MaxLength = 255
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "String"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //Password
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Password"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 133,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "Password"
                  ,
                            MaxLength = 255
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "String"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }

                //AppNameKey
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("AppNameKey"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                        {
                            Order = 1 * 134,
                            CustomProperties = customProperties
                  ,
                            PropertyName = "AppNameKey"
                  ,
                            MaxLength = 255
                  ,
                            Nullable = true
                  ,
                            IsDefaultProperty = false
                  ,

                            TypeName = "String"
                  ,
                            IsNavigationProperty = false
                  ,
                            IsNavigationPropertyMany = false
                  ,
                            PathName = "SOLLAVOCoreSecurity/"
                        });

                }


                // Stores the finished list so the build branch is skipped on every later call for
                // this controller instance. The caller receives this same list object, not a copy,
                // so changes it makes are seen by later callers.
                _properties =  properties;

                return _properties;
            }
            else
            {
                return _properties;
            }

        }

        /// <summary>
        /// Runs the OnVirtualLayoutSettings hook on the grid model. Then, when the current
        /// request's ApiWrapper asks for AllFields, it clears IsHidden on every property. Finally
        /// the ref argument is replaced with e.UIModel, so a handler that swaps in a different
        /// UIModel object changes what GetByForShow returns.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secUserCompanyModel> uiModel)
        {
            MyEventArgs<UIModel<secUserCompanyModel>> e = new MyEventArgs<UIModel<secUserCompanyModel>>();
            e.UIModel = uiModel;
            OnVirtualLayoutSettings(this, e);


            // Each link in the chain is null-checked, so a missing ContextRequest or ApiWrapper
            // just skips the unhide step. Properties normally holds the shared list from
            // GetProperties, so clearing IsHidden there stays on those definitions afterwards.
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }


            if (!(e is null))
            {
                uiModel = e.UIModel;
            }
        }

        /// <summary>
        /// Runs a paged, sorted query and returns it as a grid UIModel. The filter is URL-decoded
        /// first. Then the raw q query value, if non-empty, is appended with no separator: filter
        /// "abc" and q "def" become "abcdef". Results are bound one by one into secUserCompanyModel
        /// objects, set as Items on a Grid context model and passed through Showing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secUserCompanyModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            filter = HttpUtility.UrlDecode(filter);
            // The Request null check guards the q lookup, so outside an HTTP request the decoded
            // filter is used alone. A null filter decodes to null, and null plus the q text is
            // just the q text.
            if (this.Request != null)
                if (!String.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter = filter + this.Request.Query["q"].ToString();

            // Only a null context is replaced here, with one carrying just
            // My.Context.CurrentContext. Unlike GetByJson, a context that lacks Company or User is
            // kept as passed.
            if (contextRequest is null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }

            // pageSize, page, orderBy and orderDir are passed exactly as received, nulls included,
            // along with the controller's current use mode and any extra parameters.
            var response = secUserCompaniesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, this.GetUseMode(), contextRequest, extraParams);

            secUserCompanyModel model = null;
            List<secUserCompanyModel> myModels = new List<secUserCompanyModel>();

            UIModel<secUserCompanyModel> uiModel;

            foreach (secUserCompany item in response)
            {
                model = new secUserCompanyModel();
                model.Bind(item);
                myModels.Add(model);
            }

            // The model argument is null, and formMode Grid makes GetContextModel unhide
            // TotalItems, UpdatedDate and GuidUserCompany before the items are attached.
            uiModel = this.GetContextModel(UIModelContextTypes.Grid, (secUserCompanyModel)null);
            uiModel.Items = myModels;
            Showing(ref uiModel);

            return uiModel;
        }

        /// <summary>
        /// Uses the same query path as GetByForShow and keeps only its Items list. The UIModel
        /// built on the way, including its property visibility, is not returned to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secUserCompanyModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return uiModel.Items;
        }

        /// <summary>
        /// Overload without includes: it passes null includes to the main GetByKey along with the
        /// given context.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserCompanyModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return this.GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Overload without a context: it passes null, so the main GetByKey fills the context from
        /// GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserCompanyModel GetByKey(string id, string includes, bool dec)
        {
            return this.GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Loads one record by key and returns it bound into a model with IsNew set to false. With
        /// dec true, id must be a Guid string and goes straight to the Guid constructor. With dec
        /// false, each '-' in id is turned back into '/' and the result is passed through
        /// Utils.GetPropertyKey with a null key name, whose output must parse as a Guid. A
        /// malformed value makes the Guid constructor throw before the business layer is called.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secUserCompanyModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {

            secUserCompanyModel model = null;

            SOLLAVO.Core.Api.ControllerEventArgs<secUserCompanyModel> e = null;

            // id must be non-null, because Replace runs on it before the dec branch, even when dec
            // is true and fullId goes unused.
            string fullId = id.Replace("-", "/");

            bool cancel = false;
            secUserCompanyModel modelAssimilated = null;

            if (e != null)
            {
                cancel = e.Cancel;
                modelAssimilated = e.Item;
            }

            if ((cancel == false) && (modelAssimilated == null))
            {
                Guid idGuid = Guid.Empty;

                if (dec)
                {
                    idGuid = new System.Guid(id);
                }
                else
                {
                    idGuid = new System.Guid(Utils.GetPropertyKey(fullId, null));
                }

                model = new secUserCompanyModel();

                // A null context is filled from GetContextRequest only after the key has been
                // parsed. A parse error therefore surfaces without the request context being read.
                if (contextRequest is null)
                {
                    contextRequest = this.GetContextRequest();
                }

                // includes is passed through as given and may be null when reached through the
                // context-only overload.
                var response = SOLLAVO.Core.Security.BR.secUserCompaniesBR.Instance.GetByKey(idGuid, this.GetUseMode(), contextRequest, includes);

                // A missing record returns null straight away and skips the IsNew assignment.
                // Callers such as ApiGetByKeyJson must cope with a null model.
                if (response != null)
                    model.Bind(response);
                else
                    return null;
            }
            else
            {
                model = modelAssimilated;
            }

            model.IsNew = false;

            return model;
        }

        /// <summary>
        /// Default overload: it passes decript false and a null id to the full builder.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secUserCompanyModel> GetContextModel(UIModelContextTypes formMode, secUserCompanyModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds the UIModel for one form mode. It fixes the module, entity and controller names,
        /// takes the property definitions from GetProperties and sets the default sort to
        /// UpdatedDate descending. It then adjusts IsHidden per mode, and SetDefaultProperties runs
        /// last. View, Filter and Desasigned leave visibility as it stood. Because the definitions
        /// come from the shared _properties list, flags set for one mode remain on those objects
        /// when another mode is built later on the same controller instance.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secUserCompanyModel> GetContextModel(UIModelContextTypes formMode, secUserCompanyModel model, bool decript, Guid? id)
        {
            UIModel<secUserCompanyModel> uiModel = new UIModel<secUserCompanyModel>(true, "secUserCompanies");

            uiModel.UseMode = this.GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secUserCompany";
            // Module 
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secUserCompany";
            uiModel.EntitySetName = "secUserCompanies";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secUserCompanies";
            // Id is assigned above, so this yields "HeadersecUserCompany".
            uiModel.HeaderPartialView = "Header" + uiModel.Id;
            uiModel.PropertyKeyName = "GuidUserCompany";
            // No property names are passed here, so on the first build the list contains every
            // definition. decript and id affect only that first build.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            switch (formMode)
            {
                case (UIModelContextTypes.Edit):
                    // Edit mode makes two passes. The first unhides every property except "Id" and
                    // the foreign keys. The second passes each property whose SystemProperty is
                    // set to something other than PrimaryKey (CreatedBy, CreatedDate, Bytes and
                    // UpdatedDate) to uiModel.SetHide. The foreign keys GuidUser, GuidRole and
                    // GuidModule keep whatever IsHidden they already had.
                    uiModel.Properties.Where(p => true && (p.PropertyName != "Id" && p.IsForeignKey == false)).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => true && (p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey)).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case (UIModelContextTypes.New):
                    // New mode unhides every property that is not the primary key, not a foreign
                    // key and not named "Id"; this includes system fields such as CreatedBy. The
                    // four computed fields UserOwner, UserGuidFile, Email and CompanyGuidFile are
                    // then hidden again by name. Find returns null for a missing name, so all four
                    // must be in Properties or the assignment throws NullReferenceException.
                    uiModel.Properties.Where(p => true && (p.SystemProperty != SystemProperties.PrimaryKey && p.IsForeignKey == false && p.PropertyName != "Id")).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Find(p => p.PropertyName == "UserOwner").IsHidden = true;
                    uiModel.Properties.Find(p => p.PropertyName == "UserGuidFile").IsHidden = true;
                    uiModel.Properties.Find(p => p.PropertyName == "Email").IsHidden = true;
                    uiModel.Properties.Find(p => p.PropertyName == "CompanyGuidFile").IsHidden = true;
                    if (model != null)
                    {
                    }
                    break;
                case (UIModelContextTypes.View):
                    break;
                case (UIModelContextTypes.Filter):
                    break;
                case (UIModelContextTypes.Grid):

                    // Unlike the New branch, each Find here is null-checked, so a property list
                    // without one of these names is tolerated. The three columns unhidden are
                    // TotalItems, UpdatedDate and the GuidUserCompany key.
                    if (uiModel.Properties.Find(p => p.PropertyName == "TotalItems" ) != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "TotalItems" ).IsHidden = false;    
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate" ) != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate" ).IsHidden = false;    
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidUserCompany" ) != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidUserCompany" ).IsHidden = false;    
                    }

                    break;
                case (UIModelContextTypes.Desasigned):
                    break;
            }

            // The base class's defaults are applied after all the mode-specific visibility changes
            // above, on the same uiModel that is then returned.
            base.SetDefaultProperties(uiModel);
            return uiModel;
        }

        #endregion
    }
}
