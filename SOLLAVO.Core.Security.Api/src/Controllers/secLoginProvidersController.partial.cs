/*
 * Serves list reads, single-record lookups and UI metadata for login providers. GetBy passes
 * through GetByForShow. That method merges the "q" query value into the filter, loads business
 * objects through secLoginProvidersBR, binds each one to a model, wraps the models in a
 * List-context UIModel from GetContextModel and passes the result through Showing. GetContextModel
 * fills its property metadata from GetProperties, which builds the definitions once and caches
 * them in _properties for the life of the controller instance, so visibility changes made in one
 * call persist into later calls on the same instance. The GetByKey overloads all end in the
 * four-argument version, which turns the id into a Guid and binds the business object it finds.
 */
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
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using Microsoft.AspNetCore.Mvc;
using System.Web;
using SOLLAVO.Core.Security.Api.Models;

#endregion

namespace SOLLAVO.Core.Security.Api.Controllers
{
    public partial class secLoginProvidersController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel>
    {
        /// <summary>
        /// Perform the summary of Json GetBy action
        /// </summary>
        /// <param name="filter">A Lisql Reverse Polish filter</param>
        /// <param name="pageSize">Number of records per page</param>
        /// <param name="page">Number of page to get records</param>
        /// <param name="orderBy">Property of the Model to order by</param>
        /// <param name="orderDir">Order direction "ASC" | "DESC" values</param>        
        /// <param name="extraParams">extra not used params for extend controller</param>
        /// <returns>Json result</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secLoginProviderModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            #region

            // Only the bound items are returned and the UI metadata is dropped, but the "q" merge,
            // the layout hook and the AllFields handling inside GetByForShow still run and shape
            // the result.
            UIModel<secLoginProviderModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
            
            #endregion
            
        }

        /// <summary>
        /// Get a 'secLoginProviderModel' instance with its properties filled with its relationships segun SpecificPropertyNames custom query
        /// </summary>
        /// <param name="id">Id to find the business object</param>
        /// <returns><see cref="secLoginProviderModel"/> instance, null if not find it</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secLoginProviderModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Passes null includes, so the business rule lookup fills the object without the
            // brute-force include list.
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Get a 'secLoginProviderModel' instance with its properties filled brute force using includes
        /// </summary>
        /// <param name="id">Id to find the business object</param>
        /// <param name="includes">BRB includes to make a brute force fill</param>
        /// <returns><see cref="secLoginProviderModel"/> instance, null if not find it</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secLoginProviderModel GetByKey(string id, string includes, bool dec)
        {
            // Passes a null context, so the full overload obtains one through GetContextRequest
            // before querying.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Get a 'secLoginProviderModel' instance with its properties filled brute force using includes
        /// </summary>
        /// <param name="id">Id to find the business object</param>
        /// <param name="includes">BRB includes to make a brute force fill</param>
        /// <returns><see cref="secLoginProviderModel"/> instance, null if not find it</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secLoginProviderModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secLoginProviderModel dtoModel = null;
           // This local e is set to null and hides the class field of the same name, so the
           // customization branch below is not entered here and the business rule lookup path
           // runs.
           ControllerEventArgs<secLoginProviderModel> e = null;
            // Dashes become slashes before key resolution, so "ab-cd" reaches Utils.GetPropertyKey
            // as "ab/cd". A null id throws here, before any Guid parsing.
            string idSearch = id.Replace("-", "/");

            // Verify if there is a customization
            bool overriden = false;
            secLoginProviderModel customModel = null;

            if (e != null)
            {
                overriden = e.Cancel;
                customModel = e.Item;
            }

            // If there is no customization 
            if (!overriden && customModel == null)
            {

                #region Fill context request object properties from route data

                // When dec is true the raw id must already be a Guid string, and the Guid
                // constructor throws on any other format; when it is false, the text that
                // Utils.GetPropertyKey returns from idSearch is parsed instead.
                System.Guid idBusinessObject = System.Guid.Empty;

                if (dec)
                    idBusinessObject = new System.Guid(id);
                else
                    idBusinessObject = new System.Guid(Utils.GetPropertyKey(idSearch, null));

                dtoModel = new SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel();
                // Callers may pass a null context through the overload at 444, so a fresh one is
                // fetched here rather than failing in the lookup.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                 // The use mode and the optional includes go to the business rule layer. A missing
                 // record makes this method return null, which ApiGetByKeyJson then sends as the
                 // data of a "success" response.
                 SOLLAVO.Core.Security.BusinessObjects.secLoginProvider bo = secLoginProvidersBR.Instance.GetByKey(idBusinessObject, GetUseMode(), contextRequest, includes);
                if (bo != null)
                    dtoModel.Bind(bo);
                else
                {
                    // Null result
                    return null;
                }

                #endregion
            }
            else
            {
                dtoModel = customModel;
            }

            // A model returned from a key lookup always describes a stored record, so it is marked
            // as not new.
            dtoModel.IsNew = false;

            return dtoModel;
        }

        /// <summary>
        /// Create DTO model for show in MVC site and set allowChange properties
        /// </summary>
        /// <param name="formMode">The form mode. Is used to define context of UI </param>
        /// <param name="model">Model instance</param>
        /// <returns>UIModel instance with all metadata and current model </returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secLoginProviderModel> GetContextModel(UIModelContextTypes formMode, secLoginProviderModel model)
        {
            // With decript false and no id, GetProperties resolves the key from route data or the
            // query string instead of from a supplied Guid.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secLoginProviderModel> GetContextModel(UIModelContextTypes formMode, secLoginProviderModel model, bool decript, System.Guid? id)
        {
            #region Get properties for models

            // The identifiers set below use the same area "SOLLAVOCoreSecurity" and controller
            // name "secLoginProviders" as the route attributes on this controller, and they name
            // GuidLoginProvider as the key property.
            UIModel<secLoginProviderModel> uiModel = new UIModel<secLoginProviderModel>(true, "secLoginProviders");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;   
            uiModel.Id = "secLoginProvider";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secLoginProvider";
            uiModel.EntitySetName = "secLoginProviders";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secLoginProviders";
            uiModel.PropertyKeyName = "GuidLoginProvider";
            // GetProperties returns the cached list after its first call, so the IsHidden changes
            // made below act on definitions shared with every later GetContextModel call on this
            // instance.
            uiModel.Properties = GetProperties(uiModel, decript, id);

            #endregion



            #region Custom sort
            // By default, lists show the most recently updated providers first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.DESC;
                 

                        #endregion

            #region  Set properties visibility
            switch (formMode)
            {
                case UIModelContextTypes.Insert:
                    #region Set properties visibility for UIModelContextTypes.Insert

                    // Insert first unhides everything except Id and foreign keys. It then passes
                    // each property that has a system property other than ForeignKey to SetHide;
                    // among the definitions built below, those are Bytes (FieldLength),
                    // CreatedDate and UpdatedDate.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                        uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.ForeignKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));                    
                    break;
                    #endregion
                case UIModelContextTypes.Edit:
                    #region Set properties visibility for UIModelContextTypes.Edit
                    // Unlike Insert, Edit unhides Bytes, CreatedDate and UpdatedDate, but it skips
                    // GuidLoginProvider because that definition is tagged
                    // SystemProperties.ForeignKey, so that property keeps its hidden state.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.ForeignKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    #endregion
                    break;
                #region Filter and Dialog are disabled for this resource
                // Filter and Dialog leave every visibility flag as GetProperties or an earlier
                // call left it.
                case UIModelContextTypes.Filter:
                    break;
                case UIModelContextTypes.Dialog:
                    break;
                #endregion
                // List unhides only Name, UpdatedDate and GuidLoginProvider; every other property
                // keeps its current flag, which may come from an earlier call because the
                // definitions are cached.
                case UIModelContextTypes.List:

                    #region Set tipical user properties visibility

                    // Find is checked first because a specific-property request can leave any of
                    // these names out of the list, and setting IsHidden on a missing entry would
                    // throw.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidLoginProvider") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidLoginProvider").IsHidden = false;
                    }

                    #endregion
                    break;
                case UIModelContextTypes.Undefined:
                    break;
            }

            #endregion

            #region  Set default properties for UI

            // Defaults are applied after the visibility rules, so they see the final hidden state.
            SetDefaultProperties(uiModel);

            #endregion

            return uiModel;
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secLoginProviderModel> uiModel)
        {
            // The hook receives the model inside event arguments. Afterwards, the request's
            // ApiWrapper.AllFields flag can force every column visible, and the possibly replaced
            // e.UIModel is written back through ref.
            MyEventArgs<UIModel<secLoginProviderModel>> e = new MyEventArgs<UIModel<secLoginProviderModel>>();
            e.UIModel = uiModel;

            OnVirtualLayoutSettings(this, e);

            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
            {
                // AllFields overrides the List rules above, so every property, including Url,
                // Description, Bytes and CreatedDate, becomes visible for that request.
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (e != null)
                uiModel = e.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secLoginProviderModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {

            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // The q value is read only when an HTTP request exists, so calls made outside a
            // request context still work with the caller's filter alone.
            if (Request != null)
                if(!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // Without a caller context, a new ContextRequest is bound to
            // My.Context.CurrentContext; GetByKey uses GetContextRequest instead.
            if (contextRequest == null)
            {
                contextRequest = new My.ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }

            // Convert to BRB filter dialect
            List<SOLLAVO.Core.Security.BusinessObjects.secLoginProvider> secLoginProviderList = secLoginProvidersBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secLoginProviderModel model = null;
            // Each business object is bound into a fresh model, so the list keeps the order the
            // business rule layer returned.
            List<secLoginProviderModel> dtoModelList = new List<secLoginProviderModel>();
            foreach (SOLLAVO.Core.Security.BusinessObjects.secLoginProvider businessObject in secLoginProviderList)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secLoginProviders.secLoginProviderModel();
                model.Bind(businessObject);
                dtoModelList.Add(model);
            }
            // The model argument is null because a list context carries its rows in Items, which
            // are attached right after.
            UIModel<secLoginProviderModel> uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = dtoModelList;

            #region Use Showing event

            // Showing runs last, so the layout hook and the AllFields rule see the populated Items
            // and the final property list.
            Showing(ref uiModel);


            #endregion

            return uiModel;
        }

        #region Private For ForShow
        /// <summary>
        /// This cache holds the property definitions per controller instance. The first caller's
        /// specificProperties decide its contents, and every later call returns that same list
        /// whatever names it asks for.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // This shorthand supplies decripted false and a null id to the full overload.
            return GetProperties(uiModel, false, null, specificProperties);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, System.Guid? id, params string[] specificProperties)
        {
            #region Definition
            // With no specific names all stays true, and each block below adds its property;
            // otherwise a block adds its property only if its name appears in specificProperties.
            // For example, ["Name","Url"] yields just two definitions.
            bool all = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                all = false;
            }
            List<CustomProperty> customProperties = new List<CustomProperty>();

            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                #region Key
                string idSearch = GetRouteDataOrQueryParam("id");
                if (idSearch != null)
                {
                    if (decripted == false)
                        idSearch = Utils.GetPropertyKey(idSearch.Replace("-", "/"), "GuidLoginProvider");
                    else if (id != null)
                        idSearch = id.Value.ToString();
                }
                #endregion
                #region CrossCutting properties
                bool includeProperty = true;
                #endregion

                // Set 'IsId' and 'ReadOnly' if it is
                bool IsId = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit
                    || uiModel.ContextType == UIModelContextTypes.Insert
                    ||  uiModel.ContextType == UIModelContextTypes.Dialog)
                    IsId = true;
                #region All properties

                #region First Level Properties
                // Every scalar property shares this path; only the relation property below uses
                // its own sub-path.
                string realPath = "SOLLAVOCoreSecurity/";
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Name"))
                {
                    string parentProperty = "Name";
                    customProperties = new List<CustomProperty>();                    
                    // Name is the default property and its definition caps it at 20 characters,
                    // like Url and Description.
                    properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = customProperties, PropertyName = "Name", MaxLength = 20, Nullable = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = realPath });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Url"))
                {
                    string parentProperty = "Url";
                    customProperties = new List<CustomProperty>();                    
                    properties.Add(new PropertyDefinition() { Order = 101, CustomProperties = customProperties, PropertyName = "Url", MaxLength = 20, Nullable = true, IsDefaultProperty = false, SortBy = "Url", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = realPath });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Description"))
                {
                    string parentProperty = "Description";
                    customProperties = new List<CustomProperty>();                    
                    properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = customProperties, PropertyName = "Description", MaxLength = 20, Nullable = true, IsDefaultProperty = false, SortBy = "Description", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = realPath });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("GuidLoginProvider"))
                {
                    string parentProperty = "GuidLoginProvider";
                    customProperties = new List<CustomProperty>();
                customProperties.Clear();
                    // The key is required and hidden when built. Its ForeignKey system tag is what
                    // keeps Edit from unhiding it and keeps Insert from passing it to SetHide.
                    properties.Add(new PropertyDefinition() { Order = 103, CustomProperties = customProperties, PropertyName = "GuidLoginProvider", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.ForeignKey, IsDefaultProperty = false, SortBy = "GuidLoginProvider", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = realPath });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    string parentProperty = "Bytes";
                    customProperties = new List<CustomProperty>();
                customProperties.Clear();
                    // The FieldLength system tag is why Insert hides Bytes while Edit shows it.
                    properties.Add(new PropertyDefinition() { Order = 104, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.FieldLength, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = realPath });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    string parentProperty = "CreatedDate";
                    customProperties = new List<CustomProperty>();
                customProperties.Clear();
                    properties.Add(new PropertyDefinition() { Order = 105, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = realPath });
                }
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    string parentProperty = "UpdatedDate";
                    customProperties = new List<CustomProperty>();
                customProperties.Clear();
                    // Order 114 puts UpdatedDate after the relation at 107. It is flagged
                    // IsUpdatedDate and is the column GetContextModel sorts on, descending.
                    properties.Add(new PropertyDefinition() { Order = 114, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = realPath });
                }
                #endregion

                #region Relation Properties
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("secUser_LoginProviders"))
                {
                    String parentProperty = "secUser_LoginProviders";
                    
                    #region  Values
                    customProperties = new List<CustomProperty>();
                    // These custom entries record the entity this relation points back to, the
                    // path used for filtering on the related set, and the set's name.
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secLoginProvider" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUser_LoginProviders.GuidUserLoginProvider" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secUser_LoginProviders" });

                    #endregion


                    // The relation is a one-to-many navigation to the user login providers set and
                    // sorts by the related UrlProfile.
                    properties.Add(new PropertyDefinition() { Order = 107, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser_LoginProviders", BusinessObjectSet = "secUser_LoginProviders", CustomProperties = customProperties, PropertyName = "secUser_LoginProviders", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser_LoginProviders.UrlProfile", TypeName = "SOLLAVOCoreSecurityModel.secUser_LoginProviders", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secUser_LoginProviders"});
                }
                #endregion

                #endregion

                // The list is stored before it is returned, so later calls skip everything above
                // and take the cached definitions.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
            #endregion
        }
        #endregion

    }
}
