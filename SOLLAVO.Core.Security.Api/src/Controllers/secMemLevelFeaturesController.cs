/*
 * Serves membership level feature records over a REST-style API. Create, bulk create, update,
 * delete, count, key lookup and filtered listing each convert models with GetBusinessObject, hand
 * them to the secMemLevelFeaturesBR singleton, and wrap the outcome with ResolveApiResponse,
 * Content or Json. Reads go the other way and bind each returned entity into a
 * secMemLevelFeatureModel. GetContextModel builds the UIModel for a form mode from the property
 * definitions of GetProperties, then changes their visibility for that mode; GetByForShow uses the
 * List mode model to carry fetched items through Showing. GetProperties caches its first result in
 * _properties, so the list and its PropertyDefinition objects are shared by later calls on the
 * same controller instance, including the visibility changes made to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System.Web;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secMemLevelFeatures;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Exposes create, update, delete, count, lookup and listing for membership level features
    /// under the SOLLAVOCoreSecurity area, and builds the field and lookup metadata used by list and
    /// edit screens.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secMemLevelFeaturesController : ControllerBase<secMemLevelFeatureModel>
    {

          ControllerEventArgs<secMemLevelFeatureModel> e = null;
          
            /// <summary>
            /// These UI, export and download hooks are overridden with empty bodies, so this entity
            /// adds nothing at those points.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMemLevelFeatureModel>> e)
            {
            }
            

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMemLevelFeatureModel>> e)
            {
            }
            

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMemLevelFeatureModel>> e)
            {
            }
            

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMemLevelFeatureModel>> e)
            {
            }
            

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMemLevelFeatureModel>> e)
            {
            }
            

            /// <summary>
            /// Passes back the validity decision already held in the event arguments unchanged,
            /// including a null value.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
            {
                return e.ValidResult;
            }
            

            /// <summary>
            /// Creates one entity and shapes the reply by data.ReturnType. A null ReturnType gives
            /// a success reply with no data. "key" gives only the new model's Id. Any other value,
            /// such as "full", gives the whole model built from the entity that Create returned.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiCreateGen(ApiWrapperCreate<secMemLevelFeatureModel> data, ContextRequest contextRequest)
            {
            // The model is converted to a business object before Create. The reply is built from
            // the entity Create returns, not from the input, so values set by the business layer
            // appear in it.
            secMemLevelFeature entity = secMemLevelFeaturesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                var model = new secMemLevelFeatureModel(entity);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            else
                return ResolveApiResponse("success", null, null, null);
            }

            /// <summary>
            /// Converts every item and passes them all to CreateBulk in one call. The reply never
            /// carries the created entities or their keys, only success.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMemLevelFeatureModel> data, ContextRequest contextRequest)
            {
            List<secMemLevelFeature> entities = new List<secMemLevelFeature>();
            foreach (var item in data.Items)
                entities.Add(item.GetBusinessObject());
            secMemLevelFeaturesBR.Instance.CreateBulk(entities, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

            /// <summary>
            /// Sends the JSON listing through GetByJson, which handles the context and the REST
            /// error reply.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
            {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }

            /// <summary>
            /// Supplies a request context when the given one lacks a company or user, then
            /// delegates to GetByJsonBase for the filtered, paged JSON listing.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
            {
            // A context missing either Company or User is treated the same as no context:
            // GetContextRequest replaces it as a whole rather than filling in the missing part.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Only REST requests turn exceptions into an error JSON holding a generic error
            // message. For other requests the exception propagates to the caller.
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
                    return Json(new
                    {
                        result = "error",
                        type = "exception",
                        data = "An error occurred while processing the request."
                    });

                }

            }

        }

            /// <summary>
            /// Returns the value from GetCount for the filter as the data of a success reply. There
            /// is no error wrapping here, so exceptions propagate to the caller.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
            {
            var list = secMemLevelFeaturesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, list);
        }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
            {
            // dec is true, so id must already be a plain Guid string. When no entity matches,
            // GetByKey returns null and the success reply carries null data.
            var entity = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, entity);
        }


            /// <summary>
            /// Deletes a batch. Each model is converted to a business object before the try block,
            /// so a conversion failure throws out of the method before anything is deleted.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiDeleteGen(List<secMemLevelFeatureModel> models, ContextRequest contextRequest)
            {
            var entities = new List<secMemLevelFeature>();
            foreach (var model in models)
                entities.Add(model.GetBusinessObject());
            // The whole list is passed to the business layer in a single Delete call. A failure
            // returns a generic error message in the shape the caller expects.
            try
            {
                secMemLevelFeaturesBR.Instance.Delete(entities, contextRequest);
                // REST callers get the standard reply envelope, and other callers get the plain
                // text "ok".
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // The error reply mirrors the success shape: an error envelope for REST and a JSON
                // string otherwise. No exception details are included.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

            /// <summary>
            /// Updates a batch one entity at a time. It uses UpdateAgile when the request names
            /// specific properties and Update otherwise.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiUpdateGen(List<secMemLevelFeatureModel> models, ContextRequest contextRequest)
            {
            // As with delete, conversion happens before the try block, so a model that fails to
            // convert throws out of the method instead of producing the error reply.
            var entities = new List<secMemLevelFeature>();
            foreach (var model in models)
                entities.Add(model.GetBusinessObject());
            try
            {
                // contextRequest, its CustomQuery and SpecificProperties are used without a null
                // check. If any of them is null, the NullReferenceException is caught below and
                // the caller gets the generic error reply. A list naming, say, ValueInt and
                // ValueBoolean sends every entity through UpdateAgile.
                if (contextRequest.CustomQuery.SpecificProperties.Count() > 0)
                {
                    // Entities are updated in sequence. If one fails, those before it have already
                    // gone to the business layer, and the whole call still reports an error.
                    foreach (var entity in entities)
                        secMemLevelFeaturesBR.Instance.UpdateAgile(entity, contextRequest);
                }
                else
                {
                    foreach (var entity in entities)
                        secMemLevelFeaturesBR.Instance.Update(entity, contextRequest);
                }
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

            private void Validations(secMemLevelFeatureModel model)
            {
            }


            /// <summary>
            /// Hands back its argument unchanged; no check is made on it.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            public object Authorization(object context)
            {
            return context;
    }

            /// <summary>
            /// Returns every record, using an empty filter and ascending ValueInt order, as bound
            /// models. It builds a fresh ContextRequest that carries only that sort, not the
            /// current request's context.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            public List<secMemLevelFeatureModel> GetAll()
            {
            var list = secMemLevelFeaturesBR.Instance.GetBy("", new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    OrderBy = "ValueInt",
                    SortDirection = SortDirection.Asc
                }
            });
            var models = new List<secMemLevelFeatureModel>();
            secMemLevelFeatureModel model = null;
            foreach (var entity in list)
            {
                // A new model is created for each entity, so each list element is a separate
                // object bound to its own entity.
                model = new secMemLevelFeatureModel();
                model.Bind(entity);
                models.Add(model);
            }
            return models;
        }

            /// <summary>
            /// Forwards to the full overload with decripted false and no id, so any route or query
            /// id is resolved through Utils.GetPropertyKey there.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
            {
            return GetProperties(uiModel, false, null, specificProperties);
        }
        

            /// <summary>
            /// Builds the property definitions for list and edit screens: one for each scalar field
            /// plus the two navigation combos, optionally limited to the names in
            /// specificProperties. The first result is stored in _properties and returned on every
            /// later call, whatever arguments are given.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
            {
            // A null or empty specificProperties means all definitions. Any names given restrict
            // the list to exactly those names, matched case-sensitively.
            bool all = true;
            if (specificProperties != null && specificProperties.Length > 0)
                all = false;

            var defcustomProperties = new List<CustomProperty>();
            // Only the first call builds the list. For example, a first call asking only for
            // ValueInt caches a one-element list, and later requests for all properties receive
            // that same list.
            if (_properties == null)
            {
                List<PropertyDefinition> propertyDefinitionCol = new List<PropertyDefinition>();
                // The id comes from route data or the query string. When decripted is false, its
                // dashes become slashes and it is resolved through Utils.GetPropertyKey with the
                // key property name. When decripted is true, the id argument, if given, replaces
                // it.
                string paramId = base.GetRouteDataOrQueryParam("id");
                if (paramId != null)
                {
                    if (!decripted)
                        paramId = Utils.GetPropertyKey(paramId.Replace("-", "/"), "GuidMemLevelFeature");
                    else
                    {
                        if (id != null) paramId = id.ToString();
                    }
                }

                /*availables contexts*/
                bool filterVisibles = true,
                filterEditables = false;

                // Enroll, Edit and View set filterEditables; List and the other modes leave it
                // false.
                if (uiModel.ContextType == UIModelContextTypes.Enroll || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.View)
                    filterEditables = true;

        /*se creó la property:GuidFeatureConcept*/
        if (all || specificProperties.Contains("GuidFeatureConcept"))
        {
            // Each definition gets its own CustomProperties list. The variable is reset before
            // every block, so no two definitions share a list.
            defcustomProperties = new List<CustomProperty>();

            // GuidFeatureConcept is the stored foreign key behind the secFeatureConcept combo.
            // IsForeignKey keeps it out of the Enroll and Edit un-hiding in GetContextModel.
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 100,
                IsForeignKey = true,
                CustomProperties = defcustomProperties,
                PropertyName = "GuidFeatureConcept",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "GuidFeatureConcept",
                TypeName = "Guid",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:GuidMembershipLevel*/
        if (all || specificProperties.Contains("GuidMembershipLevel"))
        {
            defcustomProperties = new List<CustomProperty>();

            // GuidMembershipLevel is the stored foreign key named in the secMembershipLevel
            // combo's PropertyNavigationKey and filter path. It is also flagged IsForeignKey.
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 101,
                IsForeignKey = true,
                CustomProperties = defcustomProperties,
                PropertyName = "GuidMembershipLevel",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "GuidMembershipLevel",
                TypeName = "Guid",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:GuidMemLevelFeature*/
        if (all || specificProperties.Contains("GuidMemLevelFeature"))
        {
            defcustomProperties = new List<CustomProperty>();

            // The key field is required, hidden and tagged as the item Guid system property. In
            // GetContextModel, Enroll un-hides it and then leaves it out of the system-property
            // hiding, Edit leaves it out of its un-hiding, and List shows it explicitly.
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 102,
                CustomProperties = defcustomProperties,
                PropertyName = "GuidMemLevelFeature",
                MaxLength = 0,
                IsRequired = true,
                IsHidden = true,
                SystemProperty = SystemProperties.ItemGuidProperty,
                IsDefaultProperty = false,
                SortBy = "GuidMemLevelFeature",
                TypeName = "Guid",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:ValueBoolean*/
        if (all || specificProperties.Contains("ValueBoolean"))
        {
            defcustomProperties = new List<CustomProperty>();

            // ValueBoolean, ValueUnlimited and ValueLimited are nullable Boolean fields with no
            // system property and no foreign key flag, so Enroll and Edit both un-hide them.
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 103,
                CustomProperties = defcustomProperties,
                PropertyName = "ValueBoolean",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "ValueBoolean",
                TypeName = "Boolean",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:ValueInt*/
        if (all || specificProperties.Contains("ValueInt"))
        {
            defcustomProperties = new List<CustomProperty>();

            // ValueInt is the only definition flagged as the default property. It is also the
            // field GetAll sorts by and one that List mode forces visible.
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 104,
                CustomProperties = defcustomProperties,
                PropertyName = "ValueInt",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = true,
                SortBy = "ValueInt",
                TypeName = "Int32",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:ValueUnlimited*/
        if (all || specificProperties.Contains("ValueUnlimited"))
        {
            defcustomProperties = new List<CustomProperty>();

            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 105,
                CustomProperties = defcustomProperties,
                PropertyName = "ValueUnlimited",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "ValueUnlimited",
                TypeName = "Boolean",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:ValueLimited*/
        if (all || specificProperties.Contains("ValueLimited"))
        {
            defcustomProperties = new List<CustomProperty>();

            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 106,
                CustomProperties = defcustomProperties,
                PropertyName = "ValueLimited",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "ValueLimited",
                TypeName = "Boolean",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:ValueDecimal*/
        if (all || specificProperties.Contains("ValueDecimal"))
        {
            defcustomProperties = new List<CustomProperty>();

            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 107,
                CustomProperties = defcustomProperties,
                PropertyName = "ValueDecimal",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "ValueDecimal",
                TypeName = "Decimal",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:Bytes*/
        if (all || specificProperties.Contains("Bytes"))
        {
            defcustomProperties = new List<CustomProperty>();

            // Bytes, CreatedDate and UpdatedDate are tagged as system properties, so Enroll mode
            // hides them through SetHide.
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 108,
                CustomProperties = defcustomProperties,
                PropertyName = "Bytes",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "Bytes",
                SystemProperty = SystemProperties.ItemBytesLength,
                TypeName = "Int32",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:CreatedDate*/
        if (all || specificProperties.Contains("CreatedDate"))
        {
            defcustomProperties = new List<CustomProperty>();

            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 109,
                CustomProperties = defcustomProperties,
                PropertyName = "CreatedDate",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "CreatedDate",
                SystemProperty = SystemProperties.ItemCreationDate,
                TypeName = "DateTime",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:UpdatedDate*/
        if (all || specificProperties.Contains("UpdatedDate"))
        {
            defcustomProperties = new List<CustomProperty>();

            // UpdatedDate uses Order 123, which places it after the navigation properties at 111
            // and 112. It is flagged IsUpdatedDate and is the default sort field, descending, in
            // GetContextModel.
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 123,
                CustomProperties = defcustomProperties,
                PropertyName = "UpdatedDate",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "UpdatedDate",
                IsUpdatedDate = true,
                SystemProperty = SystemProperties.ItemUpdateDate,
                TypeName = "DateTime",
                IsNavigationProperty = false,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/"

            });
        }

        
        /*se creó la property:secMembershipLevel*/
        if (all || specificProperties.Contains("secMembershipLevel"))
        {
            // Navigation to the membership level is shown as a combo. The combo is filled by
            // calling GetAll on the secMembershipLevels set, displays Name, stores
            // GuidMembershipLevel, and sorts by the related Name rather than by the Guid.
            defcustomProperties = new List<CustomProperty>();
            // These custom properties name the owning set, the path used when filtering by this
            // navigation, and the related set's name.
            defcustomProperties.Add(new CustomProperty() { Name = "Fk", Value = "secMemLevelFeatures" });
            defcustomProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secMembershipLevel.GuidMembershipLevel" });
            defcustomProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secMembershipLevels" });
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 111,
                ModuleKey = "SOLLAVOCoreSecurity",
                BusinessObjectKey = "secMembershipLevel",
                BusinessObjectSet = "secMembershipLevels",
                PropertyNavigationKey = "GuidMembershipLevel",
                PropertyNavigationText = "Name",
                NavigationPropertyType = NavigationPropertyTypes.Combo,
                GetMethodName = "GetAll",
                GetMethodParameters = "",
                GetMethodDisplayText = "Name",
                GetMethodDisplayValue = "GuidMembershipLevel",
                CustomProperties = defcustomProperties,
                PropertyName = "secMembershipLevel",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "secMembershipLevel.Name",
                TypeName = "SOLLAVOCoreSecurityModel.secMembershipLevel",
                IsNavigationProperty = true,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/secMembershipLevels"

            }); /*se creó la property:secFeatureConcept*/
        }
        
        // Same combo setup for the feature concept, keyed by GuidFeatureConcept, displaying Name,
        // with its own filter path and set name.
        if (all || specificProperties.Contains("secFeatureConcept"))
        {
            defcustomProperties = new List<CustomProperty>();
            defcustomProperties.Add(new CustomProperty() { Name = "Fk", Value = "secMemLevelFeatures" });
            defcustomProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secFeatureConcept.GuidFeatureConcept" });
            defcustomProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secFeatureConcepts" });
            propertyDefinitionCol.Add(new PropertyDefinition()
            {
                Order = 112,
                ModuleKey = "SOLLAVOCoreSecurity",
                BusinessObjectKey = "secFeatureConcept",
                BusinessObjectSet = "secFeatureConcepts",
                PropertyNavigationKey = "GuidFeatureConcept",
                PropertyNavigationText = "Name",
                NavigationPropertyType = NavigationPropertyTypes.Combo,
                GetMethodName = "GetAll",
                GetMethodParameters = "",
                GetMethodDisplayText = "Name",
                GetMethodDisplayValue = "GuidFeatureConcept",
                CustomProperties = defcustomProperties,
                PropertyName = "secFeatureConcept",
                MaxLength = 0,
                Nullable = true,
                IsDefaultProperty = false,
                SortBy = "secFeatureConcept.Name",
                TypeName = "SOLLAVOCoreSecurityModel.secFeatureConcept",
                IsNavigationProperty = true,
                IsNavigationPropertyMany = false,
                PathName = "SOLLAVOCoreSecurity/secFeatureConcepts"
            });
        }

         // The cached list is the same object handed to callers, so later IsHidden changes on its
         // definitions persist for this controller instance.
         _properties = propertyDefinitionCol;
                return _properties;
    }
            else
            {
                 return _properties;
            }
}

            /// <summary>
            /// Cache for GetProperties; it stays null until the first call builds it.
            /// </summary>
            private List<PropertyDefinition> _properties = null;

            /// <summary>
            /// Lets OnVirtualLayoutSettings adjust the UI model first. Then, when the request's
            /// ApiWrapper asks for AllFields, it un-hides every property. That step runs after the
            /// hook, so it overrides any hiding the hook did.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            private void Showing(ref UIModel<secMemLevelFeatureModel> uiModel)
    {
            MyEventArgs<UIModel<secMemLevelFeatureModel>> e = new MyEventArgs<UIModel<secMemLevelFeatureModel>>();
            e.UIModel = uiModel;
            OnVirtualLayoutSettings(this, e);

            if (base.ContextRequest != null && base.ContextRequest.ApiWrapper != null && base.ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach((PropertyDefinition p) => p.IsHidden = false);
            }

            if (e != null)
            {
                // The event's UIModel is written back through ref, so a hook that swaps in a
                // different model object takes effect for the caller.
                uiModel = e.UIModel;
            }
        }

            /// <summary>
            /// Fetches entities for the filter and paging and binds them into models. It returns
            /// the List mode UI model carrying them as Items after Showing has run.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secMemLevelFeatureModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // The q query value is read only when Request is set and q is non-empty.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();

            // When no context is given, a new one is made from the ambient current context. The
            // JSON and key lookups use GetContextRequest instead.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // Paging and ordering go straight to the business layer, together with the use mode
            // from GetUseMode.
            var entities = secMemLevelFeaturesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secMemLevelFeatureModel model = null;
            var models = new List<secMemLevelFeatureModel>();
            foreach (var entity in entities)
            {
                model = new secMemLevelFeatureModel();
                model.Bind(entity);
                models.Add(model);
            }
            // The fetched models replace whatever items the List context model had, and Showing
            // may then replace the model object itself.
            UIModel<secMemLevelFeatureModel> x = GetContextModel(UIModelContextTypes.List, null);
            x.Items = models;
            Showing(ref x);
            return x;
        }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<secMemLevelFeatureModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
            // Only the items are kept; the UI metadata built along the way is discarded.
            UIModel<secMemLevelFeatureModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected secMemLevelFeatureModel GetByKey(string id, ContextRequest contextRequest, bool dec)
            {
            // Overload without includes.
            return GetByKey(id, null, contextRequest, dec);
        }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected secMemLevelFeatureModel GetByKey(string id, string includes, bool dec)
            {
            // Overload without a context; the full overload then gets one from GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

            /// <summary>
            /// Loads one model by key. With dec true, the id is parsed directly as a Guid.
            /// Otherwise its dashes become slashes and Utils.GetPropertyKey supplies the Guid text.
            /// It returns null when no entity matches.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected secMemLevelFeatureModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
            {
            secMemLevelFeatureModel model = null;
            ControllerEventArgs<secMemLevelFeatureModel> e = null;
            // id must not be null, because Replace is called on it before either branch.
            string gid = id.Replace("-", "/");
            bool cancel = false;
            var item = (secMemLevelFeatureModel)null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                var key = Guid.Empty;
                if (dec)
                {
                    // A string that is not a valid Guid makes the Guid constructor throw
                    // FormatException; no fallback is tried.
                    key = new Guid(id);
                }
                else
                {
                    key = new Guid(Utils.GetPropertyKey(gid, null));
                }
                model = new secMemLevelFeatureModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                var entity = secMemLevelFeaturesBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);
                // A missing entity returns null at once, so the IsNew flag below is never set for
                // it.
                if (entity != null)
                    model.Bind(entity);
                else
                    return null;
            }
            else
            {
                model = item;
            }
            // Models returned from this path are flagged as not new.
            model.IsNew = false;
            return model;
        }

            /// <summary>
            /// Forwards with no decryption flag and no id.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secMemLevelFeatureModel> GetContextModel(UIModelContextTypes formMode, secMemLevelFeatureModel model)
            {
            return GetContextModel(formMode, model, false, null);
        }
           
            [ApiExplorerSettings(IgnoreApi = true)]
            private UIModel<secMemLevelFeatureModel> GetContextModel(UIModelContextTypes formMode, secMemLevelFeatureModel model, bool decript, Guid? id)
            {

            /*generador de módelo de contexto */
            UIModel<secMemLevelFeatureModel> entityUIModel = new UIModel<secMemLevelFeatureModel>(true, "secMemLevelFeatures");
            /*settings comunes de todos los contextos */
            entityUIModel.UseMode = GetUseMode();
            entityUIModel.Controller = this;
            entityUIModel.OverrideApp = GetOverrideApp(null);
            entityUIModel.ContextType = formMode;
            entityUIModel.Id = ("secMemLevelFeature");
            entityUIModel.ModuleKey = ("SOLLAVOCoreSecurity");
            entityUIModel.ModuleNamespace = ("SOLLAVO.Core.Security");
            entityUIModel.EntityKey = ("secMemLevelFeature");
            entityUIModel.EntitySetName = ("secMemLevelFeatures");
            entityUIModel.AreaAction = ("SOLLAVOCoreSecurity");
            entityUIModel.ControllerAction = ("secMemLevelFeatures");
            entityUIModel.PropertyKeyName = ("GuidMemLevelFeature");
            // An empty name array asks for all definitions on a first call. After that the cached
            // list is returned, so every UI model from this controller instance shares the same
            // PropertyDefinition objects, and the per-mode changes below build up on them.
            entityUIModel.Properties = GetProperties(entityUIModel, decript, id, new string[] { });
            // Default ordering shows the most recently updated records first.
            entityUIModel.SortBy = ("UpdatedDate");
            entityUIModel.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                // Enroll first un-hides every non-foreign-key property not named Id, then hides
                // every system property except the item Guid one. Here that leaves
                // GuidMemLevelFeature visible and hides Bytes, CreatedDate and UpdatedDate.
                case UIModelContextTypes.Enroll:
                    entityUIModel.Properties.Where(p => p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach((PropertyDefinition p) => p.IsHidden = false);
                    entityUIModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.ItemGuidProperty).ToList().ForEach((PropertyDefinition p) => entityUIModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit un-hides non-foreign-key properties other than the item Guid one. A
                    // definition with no SystemProperty passes the test because a null nullable
                    // compares unequal, so the value fields and both combos are shown.
                    // GuidMemLevelFeature keeps its hidden flag unless an earlier mode on this
                    // instance already cleared it.
                    entityUIModel.Properties.Where(p => p.SystemProperty != SystemProperties.ItemGuidProperty && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach((PropertyDefinition p) => p.IsHidden = false);
                    break;
                // Delete and View make no changes for their mode.
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.View:
                    break;
                case UIModelContextTypes.List:
                    // List shows ValueInt, UpdatedDate and the key GuidMemLevelFeature. Each is
                    // looked up first because a cached subset may not contain it.
                    if (entityUIModel.Properties.Find(p => p.PropertyName == "ValueInt") != null)
                    {
                        entityUIModel.Properties.Find(p => p.PropertyName == "ValueInt").IsHidden = false;
                    }
                    if (entityUIModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        entityUIModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (entityUIModel.Properties.Find(p => p.PropertyName == "GuidMemLevelFeature") != null)
                    {
                        entityUIModel.Properties.Find(p => p.PropertyName == "GuidMemLevelFeature").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Undefined:
                    break;
            }

            /*Mejora masiva de settings comunes de todos los contextos */
            SetDefaultProperties(entityUIModel);

            return entityUIModel;
        }
    }
}
