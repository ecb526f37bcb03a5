/*
 * Serves secContentRelation records over an ASP.NET Core API controller. The base class calls the
 * protected overrides here. Create, bulk create, count, delete and update turn incoming models
 * into business objects with GetBusinessObject and pass them to the secContentRelationsBR
 * singleton. They then wrap the outcome with ResolveApiResponse, or with plain Content or Json
 * replies for non-REST calls. Reads go through GetByForShow, which binds business objects into
 * models and places them in a list-mode UIModel built by GetContextModel. That UIModel describes
 * the entity's fields through GetProperties, which builds its property definitions once and keeps
 * them in a field for later calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secContentRelations;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route resolves to SOLLAVOCoreSecurity/secContentRelations, which matches the AreaAction
    /// and ControllerAction values that GetContextModel writes into every UIModel it builds.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secContentRelationsController : ControllerBase<secContentRelationModel>
    {
        #region ControllerMethods

        ControllerEventArgs<secContentRelationModel> e = null;

        /// <summary>
        /// The base class's hooks for filter showing, export actions, downloading, showing and UI
        /// settings are overridden with empty bodies, so none of them alters the UIModel or context
        /// for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secContentRelationModel>> e) { }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secContentRelationModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secContentRelationModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secContentRelationModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secContentRelationModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Hands back the ValidResult already held in the event args unchanged, so this
            // controller adds no authorization rule of its own on top of whatever produced that
            // value.
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record from data.Item and shapes the reply by data.ReturnType. Null gives a
        /// success reply with no data. "key" gives only the new model's Id. Any other string gives
        /// the whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secContentRelationModel> data, ContextRequest contextRequest)
        {
            var bResult = secContentRelationsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                // The reply model wraps bResult, the object returned by Create, rather than the
                // submitted data.Item.
                var model = new secContentRelationModel(bResult);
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

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secContentRelationModel> data, ContextRequest contextRequest)
        {
            // All items are converted before CreateBulk is called once with the whole list. The
            // reply carries no data, and an exception from conversion or from CreateBulk is not
            // caught in this method.
            var bmodelColl = new List<secContentRelation>();
            foreach (var m in data.Items)
            {
                bmodelColl.Add(m.GetBusinessObject());
            }
            secContentRelationsBR.Instance.CreateBulk(bmodelColl, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context lacking either its Company or its User is replaced as a whole by
            // GetContextRequest, so any other settings on the passed context are not kept in that
            // case.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // For non-REST requests an exception from GetByJsonBase propagates to the caller. For
            // REST requests it is caught and turned into a JSON object with result "error" and a
            // generic message, so exception details never reach the client.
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

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to GetCount as received, and the number it returns becomes
            // the success payload.
            var result = secContentRelationsBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, result);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true here, so id is parsed directly as a Guid instead of going through
            // Utils.GetPropertyKey. A malformed id makes the Guid constructor throw
            // FormatException, which this method does not catch.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secContentRelationModel> models, ContextRequest contextRequest)
        {
            // Models are converted before the try block, so a failure in GetBusinessObject escapes
            // uncaught, while failures in Delete are caught below.
            var coll = new List<secContentRelation>();
            foreach (var m in models)
            {
                coll.Add(m.GetBusinessObject());
            }
            try
            {
                secContentRelationsBR.Instance.Delete(coll);

                // REST callers get a ResolveApiResponse envelope. Other callers get the plain text
                // "ok" on success, or a JSON string with the generic message on failure.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }

                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }

                return Json("An error occurred while processing the request.");
            }
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secContentRelationModel> models, ContextRequest contextRequest)
        {
            var coll = new List<secContentRelation>();
            foreach (var m in models)
            {
                coll.Add(m.GetBusinessObject());
            }
            try
            {
                // The choice between UpdateAgile and Update is made once for the whole batch. A
                // null contextRequest or CustomQuery throws here inside the try and so ends in the
                // error reply.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // When the request names specific properties, each object goes through
                    // UpdateAgile, otherwise through the full Update. Objects are processed one by
                    // one, so if a later one throws, the calls for earlier ones have already run
                    // before the catch.
                    foreach (var businessObj in coll)
                    {
                        secContentRelationsBR.Instance.UpdateAgile(businessObj, contextRequest);
                    }
                }
                else
                {
                    foreach (var businessObj in coll)
                    {
                        secContentRelationsBR.Instance.Update(businessObj, contextRequest);
                    }
                }

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }

                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }

                return Json("An error occurred while processing the request.");
            }
        }

        private void Validations(secContentRelationModel model) { }
        #endregion

        #region Additional Methods
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged, adding no check of its own.
            return context;

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secContentRelationModel> GetAll()
        {
            // Reads every record with an empty filter and a fresh ContextRequest that carries only
            // a CustomQuery sorted by OrderParent ascending. The current request's context is not
            // used.
            var result = secContentRelationsBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "OrderParent", SortDirection = SortDirection.Ascending } });
            var modelColl = new List<secContentRelationModel>();
            secContentRelationModel m = null;
            // Each business object is bound into a new model and appended, keeping the order the
            // business layer returned.
            foreach (var bObj in result)
            {
                m = new secContentRelationModel();
                m.Bind(bObj);
                modelColl.Add(m);
            }

            return modelColl;
        }

        #endregion

        #region GetProperties
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Delegates with decripted false and no id, so the route id, if any, is decoded
            // through Utils.GetPropertyKey.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Holds the property definitions built by the first GetProperties call on this controller
        /// instance; later calls return this same list.
        /// </summary>
        List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            var getAllProperties = true;
            // A null or empty specificProperties builds every definition. Otherwise only
            // definitions whose PropertyName is listed are built. For example, passing just
            // "OrderParent" yields one definition with Order 102. This filter only matters on the
            // call that fills the cache.
            if (specificProperties != null && specificProperties.Length > 0)
            {
                getAllProperties = false;
            }
            var customProperties = new List<CustomProperty>();

            if (this._properties == null)
            {

                var result = new List<PropertyDefinition>();

                string defaultKey = GetRouteDataOrQueryParam("id");
                if (defaultKey != null)
                {
                    if (!decripted)
                    {
                        defaultKey = Utils.GetPropertyKey(defaultKey.Replace("-", "/"), "GuidContentsRelation");
                    }
                    else
                    {
                        if (id.HasValue)
                            defaultKey = id.Value.ToString();
                    }
                }

                var getProperty = true;

                var includeNavigationProperties = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Select)
                    includeNavigationProperties = true;

                // getProperty is reset before each block, so every property is tested against the
                // requested names on its own.
                getProperty = getAllProperties;
                if (getProperty || specificProperties.Contains< string >("GuidContent"))
                {

                    customProperties = new List<CustomProperty>();

                    // GuidContent and GuidParent are required foreign keys. GetContextModel uses
                    // IsForeignKey to leave them out of the unhide steps for Create and Edit.
                    result.Add(new PropertyDefinition { Order = 100, IsForeignKey = true, CustomProperties = customProperties, PropertyName= "GuidContent" , MaxLength= 0 , IsRequired= true , IsDefaultProperty= false , SortBy= "GuidContent" , TypeName= "Guid" , IsNavigationProperty= false , IsNavigationPropertyMany= false , PathName= "SOLLAVOCoreSecurity/" });
                }
                getProperty = getAllProperties;
                if (getProperty || specificProperties.Contains< string >("GuidParent"))
                {

                    customProperties = new List<CustomProperty>();

                    result.Add(new PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = customProperties, PropertyName= "GuidParent" , MaxLength= 0 , IsRequired= true , IsDefaultProperty= false , SortBy= "GuidParent" , TypeName= "Guid" , IsNavigationProperty= false , IsNavigationPropertyMany= false , PathName= "SOLLAVOCoreSecurity/" });
                }
                getProperty = getAllProperties;
                if (getProperty || specificProperties.Contains< string >("OrderParent"))
                {

                    customProperties = new List<CustomProperty>();

                    // OrderParent is the only definition flagged IsDefaultProperty, and it is also
                    // the sort key used by GetAll.
                    result.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "OrderParent", MaxLength = 0, Nullable= true , IsDefaultProperty = true , SortBy = "OrderParent", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                getProperty = getAllProperties;
                if (getProperty || specificProperties.Contains< string >("GuidContentsRelation"))
                {

                    customProperties = new List<CustomProperty>();

                    // GuidContentsRelation is the record key. It starts hidden, is tagged
                    // SystemProperties.Key and is named as PropertyKeyName in GetContextModel. The
                    // List branch there makes it visible.
                    result.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "GuidContentsRelation", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidContentsRelation", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                getProperty = getAllProperties;
                if (getProperty || specificProperties.Contains< string >("Bytes"))
                {

                    customProperties = new List<CustomProperty>();

                    // Bytes, CreatedDate and UpdatedDate carry the Size, Created and Edited system
                    // tags. The Create branch of GetContextModel hides every system-tagged
                    // property except the key.
                    result.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable= true , IsDefaultProperty = false , SortBy = "Bytes" , SystemProperty= SystemProperties.Size , TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                getProperty = getAllProperties;
                if (getProperty || specificProperties.Contains< string >("CreatedDate"))
                {

                    customProperties = new List<CustomProperty>();

                    result.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.Created, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                getProperty = getAllProperties;
                if (getProperty || specificProperties.Contains< string >("UpdatedDate"))
                {

                    customProperties = new List<CustomProperty>();

                    // UpdatedDate gets Order 115 although it is added before the navigation
                    // properties with 107 and 108, so ordering by Order places it last. It is also
                    // the only definition flagged IsUpdatedDate.
                    result.Add(new PropertyDefinition { Order = 115, CustomProperties = customProperties, PropertyName= "UpdatedDate" , MaxLength= 0 , Nullable= true , IsDefaultProperty= false , SortBy= "UpdatedDate" , IsUpdatedDate= true , SystemProperty= SystemProperties.Edited , TypeName= "DateTime" , IsNavigationProperty= false , IsNavigationPropertyMany= false , PathName= "SOLLAVOCoreSecurity/" });
                }
                getProperty = getAllProperties;
                // Both navigation definitions point at the secContents set through GuidContent and
                // display Title. They differ only in PropertyName, Order and the Fk custom
                // property. Each sorts by its own name followed by ".Title", for example
                // "secContent.Title".
                if (getProperty || specificProperties.Contains< string >("secContent"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk" , Value= "secContentRelations" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName" , Value= "secContent.GuidContent" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName" , Value= "secContents" });

                    result.Add(new PropertyDefinition { Order = 107, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey ="secContent" , BusinessObjectSet ="secContents" , PropertyNavigationKey ="GuidContent" , PropertyNavigationText ="Title" , NavigationPropertyType = NavigationPropertyTypes.ManyToOne, GetMethodName ="GetAll" , GetMethodParameters ="" , GetMethodDisplayText ="Title" , GetMethodDisplayValue ="GuidContent" , CustomProperties = customProperties, PropertyName= "secContent" , MaxLength= 0 , IsRequired= true , IsDefaultProperty= false , SortBy= "secContent" + "." + "Title" , TypeName= "SOLLAVOCoreSecurityModel.secContent" , IsNavigationProperty= true , IsNavigationPropertyMany= false , PathName= "SOLLAVOCoreSecurity/secContents" });
                }
                getProperty = getAllProperties;
                // Same shape as secContent, but its Fk value is secContentRelations1 and its
                // filter path starts with secContent1.
                if (getProperty || specificProperties.Contains< string >("secContent1"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk" , Value= "secContentRelations1" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName" , Value= "secContent1.GuidContent" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName" , Value= "secContents" });

                    result.Add(new PropertyDefinition { Order = 108, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey ="secContent" , BusinessObjectSet ="secContents" , PropertyNavigationKey ="GuidContent" , PropertyNavigationText ="Title" , NavigationPropertyType = NavigationPropertyTypes.ManyToOne, GetMethodName ="GetAll" , GetMethodParameters ="" , GetMethodDisplayText ="Title" , GetMethodDisplayValue ="GuidContent" , CustomProperties = customProperties, PropertyName= "secContent1" , MaxLength= 0 , IsRequired= true , IsDefaultProperty= false , SortBy= "secContent1" + "." + "Title" , TypeName= "SOLLAVOCoreSecurityModel.secContent" , IsNavigationProperty= true , IsNavigationPropertyMany= false , PathName= "SOLLAVOCoreSecurity/secContents" });
                }
                // The list is stored before it is returned, so it is built at most once per
                // instance. Later calls get it back whatever uiModel, decripted, id or
                // specificProperties they pass.
                this._properties = result;
                return this._properties;
            }
            else
            {
                return this._properties;
            }

        }

        #endregion

        #region Get By

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secContentRelationModel> uiModel)
        {
            // OnVirtualLayoutSettings receives the model wrapped in event args, so a handler may
            // replace eventArgs.UIModel, and the replacement is written back through the ref
            // parameter.
            var eventArgs = new MyEventArgs<UIModel<secContentRelationModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, eventArgs);

            //Clean Hide
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // When the current request's ApiWrapper asks for AllFields, every property is
                // unhidden, including ones hidden by default such as the key.
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            //Cambiar el UIModel si se necesitara en los eventos anteriores
            if (eventArgs != null)
            {
                uiModel = eventArgs.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentRelationModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            // Without a context, a bare ContextRequest is made that carries only the ambient
            // CurrentContext. GetByJson and GetByKey fill a missing context through
            // GetContextRequest instead.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // The combined filter goes to the business layer.
            List<secContentRelation> bObjColl = secContentRelationsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secContentRelationModel model = null;
            List<secContentRelationModel> modelColl = new List<secContentRelationModel>();

            // Each business object is bound into a fresh model, keeping the paging and ordering
            // the business layer applied.
            foreach (var bObj in bObjColl)
            {
                model = new secContentRelationModel();
                model.Bind(bObj);
                modelColl.Add(model);
            }

            // The List context type makes GetContextModel clear the hidden flag on OrderParent,
            // UpdatedDate and GuidContentsRelation before Showing runs.
            UIModel<secContentRelationModel> imodel = GetContextModel(UIModelContextTypes.List, null);
            imodel.Items = modelColl;
            Showing(ref imodel);
            return imodel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secContentRelationModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            UIModel<secContentRelationModel> imodel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            // Only the bound items are returned; the UI metadata built alongside them is dropped.
            return imodel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentRelationModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Delegates with no includes, so the business layer loads the record without extra
            // related data.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentRelationModel GetByKey(string id, string includes, bool dec)
        {
            // Delegates with a null context, which the full overload fills through
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentRelationModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {

            // Resolves id to a Guid and loads the record with includes passed through to the
            // business layer. It returns null when nothing matches, otherwise a bound model marked
            // as not new.
            secContentRelationModel result = null;
            ControllerEventArgs<secContentRelationModel> eventArgs = null;

            // Dashes are turned into slashes before Utils.GetPropertyKey decodes the key, the same
            // conversion GetProperties applies to the route id. When dec is true, the original id
            // is parsed as a Guid and idKey is not used.
            var idKey = id.Replace("-", "/");

            bool cancel = false;
            secContentRelationModel customItem = null;

            if (eventArgs != null)
            {
                cancel = eventArgs.Cancel;
                customItem = eventArgs.Item;
            }


            if (!cancel && customItem == null)
            {
                Guid idChecked = Guid.Empty;
                if (dec)
                {
                    idChecked = new Guid(id);
                }
                else
                {
                    idChecked = new Guid(Utils.GetPropertyKey(idKey, null));
                }

                result = new secContentRelationModel();

                // The context is filled only here, just before the business call, so a null
                // context passed by the caller still reaches GetByKey as a full one.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                var bObj = secContentRelationsBR.Instance.GetByKey(idChecked, GetUseMode(), contextRequest, includes);

                if (bObj != null)
                    result.Bind(bObj);
                else
                    return null;
            }
            else
            {
                result = customItem;
            }
            // Reached only after a record was bound, since a missing record returns null above, so
            // the model is marked as existing.
            result.IsNew = false;
            return result;
        }

        #endregion

        #region Get Context
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentRelationModel> GetContextModel(UIModelContextTypes formMode, secContentRelationModel model)
        {
            // Delegates with decript false and no id, which is how every base-class call builds
            // its UIModel.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secContentRelationModel> GetContextModel(UIModelContextTypes formMode, secContentRelationModel model, bool decript, Guid? id)
        {

            // Fixes the entity's identity for the UI layer: module, namespace, entity and set
            // names, and GuidContentsRelation as the key. The default sort is UpdatedDate
            // descending, so lists show the most recently edited records first.
            var result = new UIModel<secContentRelationModel>(true, "secContentRelations");
            result.UseMode = GetUseMode();
            result.Controller = this;
            result.OverrideApp = GetOverrideApp(null);
            result.ContextType = formMode;
            result.Id = "secContentRelation";
            result.ModuleKey = "SOLLAVOCoreSecurity";
            result.ModuleNamespace = "SOLLAVO.Core.Security";
            result.EntityKey = "secContentRelation";
            result.EntitySetName = "secContentRelations";
            result.AreaAction = "SOLLAVOCoreSecurity";
            result.ControllerAction = "secContentRelations";
            result.PropertyKeyName = "GuidContentsRelation";
            // No property names are passed, so when this call fills the cache, all nine
            // definitions are built.
            result.Properties = GetProperties(result, decript, id);
            result.SortBy = "UpdatedDate";
            result.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // Create first unhides everything except Id and foreign keys, then hides every
                    // system-tagged property other than the key through SetHide. As a result,
                    // Bytes, CreatedDate and UpdatedDate end hidden, GuidContentsRelation is
                    // unhidden, and GuidContent and GuidParent keep their existing flag.
                    result.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    result.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => result.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Edit:
                    // Edit unhides everything that is not the key, a foreign key or Id, so system
                    // fields such as CreatedDate and Bytes are shown, while GuidContentsRelation,
                    // GuidContent and GuidParent are not touched.
                    result.Properties.Where(p => p.SystemProperty != SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;

                case UIModelContextTypes.Delete:
                    break;

                case UIModelContextTypes.Select:
                    break;

                case UIModelContextTypes.List:
                    // Each name is looked up before its flag is set, because a cache filled with
                    // only some definitions may lack it, and Find would then return null.
                    if (result.Properties.Find(p => p.PropertyName == "OrderParent") != null) { result.Properties.Find(p => p.PropertyName == "OrderParent").IsHidden = false; }
                    if (result.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) { result.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false; }
                    if (result.Properties.Find(p => p.PropertyName == "GuidContentsRelation") != null) { result.Properties.Find(p => p.PropertyName == "GuidContentsRelation").IsHidden = false; }
                    break;

                case UIModelContextTypes.Validation:
                    break;

                default:
                    break;
            }

            // Runs after the switch, once the visibility for the chosen mode has been settled.
            SetDefaultProperties(result);

            return result;
        }
        #endregion

    }

}
