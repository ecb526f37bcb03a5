/*
 * Exposes the feature-concept entity over ASP.NET Core in the SOLLAVOCoreSecurity area. Incoming
 * models become business objects that go to the singleton secFeatureConceptsBR to be created, bulk
 * created, queried, counted, looked up by key, deleted or updated. Read paths turn each business
 * object back into a secFeatureConceptModel through Bind. Lists are wrapped in a UIModel from
 * GetContextModel, whose property list comes from GetProperties and whose visibility is adjusted
 * per context type before the layout hooks in Showing run. GetProperties builds its
 * PropertyDefinition list once per controller instance and keeps it in _properties, so later calls
 * get that same list. REST callers mostly get the ResolveApiResponse envelope, while other callers
 * get plain content or JSON.
 */
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secFeatureConcepts;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace SOLLAVO.Core.Security.Api.Controllers
{   
   	/// <summary>
   	/// Routes resolve to "SOLLAVOCoreSecurity/secFeatureConcepts": the [area] token takes the Area
   	/// attribute value and [controller] takes the class name without its "Controller" suffix.
   	/// [ApiController] makes ASP.NET Core reply with a 400 automatically when model validation
   	/// fails.
   	/// </summary>
   	[Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secFeatureConceptsController : ControllerBase<secFeatureConceptModel>
    {
        #region virtual methods

        #region UIEvents       
        
        /// <summary>
        /// Each hook in this region is overridden with an empty body, so the base events for filter
        /// display, export actions, downloads, showing and UI settings add nothing for this entity.
        /// IgnoreApi keeps these members out of the generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secFeatureConceptModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secFeatureConceptModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secFeatureConceptModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secFeatureConceptModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secFeatureConceptModel>> e)
        {
        }
        #endregion

        /// <summary>
        /// Passes through the result that base authorization already computed in e.ValidResult,
        /// adding no entity-specific rule.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) { return e.ValidResult; }

        #region API
        /// <summary>
        /// The business object is created first, and ReturnType then decides the response. Null
        /// returns a success envelope with no payload, "key" returns only the new Id, and any other
        /// value, even an empty string, returns the whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secFeatureConceptModel> data, ContextRequest contextRequest)
        {
            secFeatureConcept item = secFeatureConceptsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                // Built from the object that Create returned rather than from data.Item, so the
                // response reflects the business layer's result instead of what the caller sent.
                secFeatureConceptModel secFeatureConceptModel = new secFeatureConceptModel(item);

                if (data.ReturnType == "key")
                {
                    return this.ResolveApiResponse("success", null, null, secFeatureConceptModel.Id);
                }
                else
                {
                    return this.ResolveApiResponse("success", null, null, secFeatureConceptModel);
                }
            }
            else {
                return this.ResolveApiResponse("success", null, null, null);
            }
        }

    	[ApiExplorerSettings(IgnoreApi = true)]
    	protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secFeatureConceptModel> data, ContextRequest contextRequest)
    	{
    		// Every incoming model is converted before anything is stored, and they all reach the
    		// business layer in one CreateBulk call. No try/catch wraps this method, so a failure
    		// propagates to the caller instead of producing an error envelope.
    		var items = new List<secFeatureConcept>();

    		foreach (var item in data.Items)
    		{
    			items.Add(item.GetBusinessObject());
    		}

    		secFeatureConceptsBR.Instance.CreateBulk(items, contextRequest);

    		return this.ResolveApiResponse("success", null, null, null);
    	}

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Forwards unchanged to GetByJson, which fills in a missing context and chooses the
            // error handling by request type.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context missing its company or user is replaced entirely by GetContextRequest,
            // which discards any other settings the caller put on it.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            //REST Request
            if (!this.IsRESTRequest)
            {
                // Non-REST callers get no catch here, so exceptions reach whatever handles them
                // above this controller.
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
                    // REST failures become a fixed object with result, type and response fields,
                    // and no exception detail is included.
                    return this.Json(new
                    {
                        result = "error",
                        type = "exception",
                        response = "An error occurred while processing the request."
                    });
                }
            }

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counting takes the same filter string as the listing calls and returns the bare
            // integer inside the success envelope.
            int count = secFeatureConceptsBR.Instance.GetCount(filter, contextRequest);

            return this.ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true here, so id must already be plain Guid text and the Utils.GetPropertyKey
            // decoding is skipped. When no record matches, GetByKey returns null and the success
            // envelope carries a null item.
            secFeatureConceptModel item = this.GetByKey(id, contextRequest, true);

            return this.ResolveApiResponse("success", null, null, item);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secFeatureConceptModel> models, ContextRequest contextRequest)
        {
            // Conversion happens outside the try block, so a model that fails to convert throws
            // before the delete and is not turned into an error response.
            List<secFeatureConcept> bos = new List<secFeatureConcept>();

            foreach (var model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
                // The whole list goes to the business layer in one Delete call.
                secFeatureConceptsBR.Instance.Delete(bos, contextRequest);

                // On success, REST callers get the success envelope and other callers get the
                // plain text "ok".
                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse("success", null, null, null);
                }

                return Content("ok");
            }

            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    // REST callers get the standard error envelope. Other callers get a generic
                    // error message serialized as JSON.
                    return this.ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    // Non-REST callers get the message serialized as a JSON string, the same shape
                    // as the non-REST branch of ApiUpdateGen.
                    return Json("An error occurred while processing the request.");
                }

            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secFeatureConceptModel> models, ContextRequest contextRequest)
        {
            List<secFeatureConcept> bos = new List<secFeatureConcept>();

            foreach (var model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
                // A non-empty SpecificProperties list selects UpdateAgile for every item,
                // otherwise Update is used. CustomQuery is read inside the try, so a null
                // contextRequest or CustomQuery lands in the catch and returns the generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var bo in bos)
                    {
                        // Items are updated one at a time, and the first exception stops the loop,
                        // so items after it are not attempted.
                        secFeatureConceptsBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else
                {
                    foreach (var bo in bos)
                    {
                        secFeatureConceptsBR.Instance.Update(bo, contextRequest);
                    }
                }

                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse("success", null, null, null);
                }

                return Content("ok");
            }

            catch (Exception)
            {
                if (this.IsRESTRequest)
                {
                    return this.ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        #endregion API

        #region Web Service Methods

        private void Validations(secFeatureConceptModel model)
        {
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secFeatureConceptModel> GetAll()
        {
            // Passes a new ContextRequest that carries only the sort order, Name ascending, with
            // an empty filter, so nothing from the current request's context reaches GetBy.
            List<secFeatureConcept> items = secFeatureConceptsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.Ascending } });

            List<secFeatureConceptModel> models = new List<secFeatureConceptModel>();
            secFeatureConceptModel model = null;

            // Each business object is copied into its own fresh model through Bind, so the list
            // entries stay distinct.
            foreach (var item in items)
            {
                model = new secFeatureConceptModel();
                model.Bind(item);

                models.Add(model);
            }

            return models;
        }
        #endregion
        
        #region Controller

		
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
        	// Overload for callers without a decoded key: it passes decripted as false and id as
        	// null.
        	return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
 		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// p is true when no specific properties are requested, and then every definition is
			// added; with a non-empty list only the named ones are. For example,
			// specificProperties {"Name","Price"} sets p to false, and the result holds just Name
			// (Order 101) and Price (Order 108, with its currency format).
			var p = true;
			
			if (specificProperties != null && specificProperties.Length != 0)
			{
				p = false;
			}

			List<CustomProperty> cprops = new List<CustomProperty>();

			// The list is built only while _properties is still null. After that it is returned as
			// is, so a later call with different specificProperties, decripted or id values gets
			// the list built by the first call.
			if (this._properties == null)
			{
				var properties = new List<PropertyDefinition>();
				
			

				var _guidFeatureConcept = this.GetRouteDataOrQueryParam("id");
				if (_guidFeatureConcept != null)
				{
					if (!decripted)
					{
						_guidFeatureConcept = Utils.GetPropertyKey(_guidFeatureConcept.Replace("-","/"), "GuidFeatureConcept");
					}
					else
					{
						if(id != null)
						_guidFeatureConcept = id.ToString();
					}
				}

				bool withoutComplexTypes = true;

				bool wct = false;

				if (uiModel.ContextType == UIModelContextTypes.SiblingEdit
					|| uiModel.ContextType == UIModelContextTypes.SiblingCreate
					|| uiModel.ContextType == UIModelContextTypes.Embed)
					wct = true;

				//GuidFeatureConcept
				withoutComplexTypes = p; //Is OK

				// p is true whenever specificProperties is null or empty, so Contains is reached
				// only with a non-empty array and the null case never throws. The same guard
				// repeats for every property below.
				if (withoutComplexTypes || specificProperties.Contains("GuidFeatureConcept"))
				{
					cprops = new List<CustomProperty>();

					// The key property is required, hidden by default and tagged
					// SystemProperties.Id. GetContextModel relies on that tag to keep it visible
					// in SiblingCreate and untouched in SiblingEdit.
					properties.Add(new PropertyDefinition
					{
						Order = 100,
						CustomProperties = cprops,

						PropertyName = "GuidFeatureConcept",
						MaxLength = 0,
						IsRequired = true,
						IsHidden = true,
						SystemProperty = SystemProperties.Id,
						IsDefaultProperty = false,
						SortBy = "GuidFeatureConcept",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}


				//Name
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("Name"))
				{
					cprops = new List<CustomProperty>();

					// Name is the only definition flagged IsDefaultProperty, and GetAll also sorts
					// on it.
					properties.Add(new PropertyDefinition
					{
						Order = 101,
						CustomProperties = cprops,

						PropertyName = "Name",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = true,
						SortBy = "Name",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//Name_ES
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("Name_ES"))
				{
					cprops = new List<CustomProperty>();

					properties.Add(new PropertyDefinition
					{
						Order = 102,
						CustomProperties = cprops,

						PropertyName = "Name_ES",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Name_ES",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//Name_EN
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("Name_EN"))
				{
					cprops = new List<CustomProperty>();

					properties.Add(new PropertyDefinition
					{
						Order = 103,
						CustomProperties = cprops,

						PropertyName = "Name_EN",
						MaxLength = 255,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Name_EN",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//NameKey
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("NameKey"))
				{
					cprops = new List<CustomProperty>();

					// NameKey allows 100 characters, against 255 for the three name fields above.
					properties.Add(new PropertyDefinition
					{
						Order = 104,
						CustomProperties = cprops,

						PropertyName = "NameKey",
						MaxLength = 100,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "NameKey",
						TypeName = "String",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//GuidModule
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("GuidModule"))
				{
					cprops = new List<CustomProperty>();

					// IsForeignKey makes GetContextModel skip this property when it unhides fields
					// for sibling create and edit, so it keeps its default visibility there. The
					// secModule definition below uses this GuidModule as its navigation key.
					properties.Add(new PropertyDefinition
					{
						Order = 105,
						IsForeignKey = true,
						CustomProperties = cprops,

						PropertyName = "GuidModule",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "GuidModule",
						TypeName = "Guid",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//Price_USD
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("Price_USD"))
				{
					cprops = new List<CustomProperty>();

					properties.Add(new PropertyDefinition
					{
						Order = 106,
						CustomProperties = cprops,

						PropertyName = "Price_USD",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Price_USD",
						TypeName = "Decimal",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//Price_MXN
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("Price_MXN"))
				{
					cprops = new List<CustomProperty>();

					properties.Add(new PropertyDefinition
					{
						Order = 107,
						CustomProperties = cprops,

						PropertyName = "Price_MXN",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Price_MXN",
						TypeName = "Decimal",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//Price
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("Price"))
				{
					cprops = new List<CustomProperty>();

					// "{0:C}" is the .NET currency format string, so Price renders with the
					// current culture's currency symbol and decimals. Price_USD and Price_MXN
					// carry no such format.
					cprops.Add(new CustomProperty { Name = "UIFormat", Value = "{0:C}" });

					properties.Add(new PropertyDefinition
					{
						Order = 108,
						CustomProperties = cprops,

						PropertyName = "Price",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Price",
						TypeName = "Decimal",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//Bytes
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("Bytes"))
				{
					cprops = new List<CustomProperty>();

					// Bytes, CreatedDate and UpdatedDate carry SystemProperty tags other than Id,
					// which is why SiblingCreate hides them again through SetHide.
					properties.Add(new PropertyDefinition
					{
						Order = 109,
						CustomProperties = cprops,

						PropertyName = "Bytes",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "Bytes",
						SystemProperty = SystemProperties.Bytes,
						TypeName = "Int32",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//CreatedDate
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("CreatedDate"))
				{
					cprops = new List<CustomProperty>();

					properties.Add(new PropertyDefinition
					{
						Order = 110,
						CustomProperties = cprops,

						PropertyName = "CreatedDate",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "CreatedDate",
						SystemProperty = SystemProperties.CreatedDate,
						TypeName = "DateTime",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//UpdatedDate
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("UpdatedDate"))
				{
					cprops = new List<CustomProperty>();

					// UpdatedDate is marked IsUpdatedDate and is the default descending sort set
					// in GetContextModel. Its Order of 129 places it after every other definition
					// here.
					properties.Add(new PropertyDefinition
					{
						Order = 129,
						CustomProperties = cprops,

						PropertyName = "UpdatedDate",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "UpdatedDate",
						IsUpdatedDate = true,
						SystemProperty = SystemProperties.UpdatedDate,
						TypeName = "DateTime",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				//secMemLevelFeatures
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("secMemLevelFeatures"))
				{
					cprops = new List<CustomProperty>();

					// These three custom properties link the collection to its parent through the
					// "Fk" value, give the filterable child path and name the business object set.
					// Each one-to-many navigation below repeats this pattern with its own child
					// type.
					cprops.Add(new CustomProperty { Name = "Fk", Value = "secFeatureConcept" });
                    cprops.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMemLevelFeatures.GuidMemLevelFeature"});
					cprops.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secMemLevelFeatures" });

					// A one-to-many navigation, so IsNavigationPropertyMany is true and PathName
					// points at the child set instead of the module root. Sorting goes by a child
					// field, here ValueInt.
					properties.Add(new PropertyDefinition
					{
						Order = 112,

                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secMemLevelFeature",
                        BusinessObjectSet = "secMemLevelFeatures",

						CustomProperties = cprops,

						PropertyName = "secMemLevelFeatures",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secMemLevelFeatures.ValueInt",
						TypeName = "SOLLAVOCoreSecurityModel.secMemLevelFeature",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,

						PathName = "SOLLAVOCoreSecurity/secMemLevelFeatures"
					});
				}

				//secFeaurePrices
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("secFeaurePrices"))
				{
					cprops = new List<CustomProperty>();

					cprops.Add(new CustomProperty { Name = "Fk", Value = "secFeatureConcept" });
                    cprops.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secFeaurePrices.GuidFeaturePrice"});
					cprops.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secFeaurePrices" });

					properties.Add(new PropertyDefinition
					{
						Order = 113,

                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secFeaurePrice",
                        BusinessObjectSet = "secFeaurePrices",

						CustomProperties = cprops,

						PropertyName = "secFeaurePrices",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secFeaurePrices.PriceBy_ES",
						TypeName = "SOLLAVOCoreSecurityModel.secFeaurePrice",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,

						PathName = "SOLLAVOCoreSecurity/secFeaurePrices"
					});
				}

				//secModule
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("secModule"))
				{
					cprops = new List<CustomProperty>();

					// Unlike the collection navigations, the Fk value here is the plural set name
					// "secFeatureConcepts".
					cprops.Add(new CustomProperty { Name = "Fk", Value = "secFeatureConcepts" });
                    cprops.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule"});
					cprops.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });

					// A single-valued FK navigation: the related module is matched through
					// GuidModule and displayed by Name. Its lookup list comes from a method named
					// GetAll called with no parameters, whose GuidModule and Name fields supply
					// each option's value and text.
					properties.Add(new PropertyDefinition
					{
						Order = 114,

                        ModuleKey = "SOLLAVOCoreSecurity",
                    	BusinessObjectKey = "secModule",
                    	BusinessObjectSet = "secModules",
                    	PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.FK,
                        GetMethodName="GetAll",
                        GetMethodParameters="",
                        GetMethodDisplayText="Name",
                    	GetMethodDisplayValue="GuidModule",

						CustomProperties = cprops,

						PropertyName = "secModule",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secModule.Name",
						TypeName = "SOLLAVOCoreSecurityModel.secModule",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/secModules"
					});
				}

				//secCompAppFeatures
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("secCompAppFeatures"))
				{
					cprops = new List<CustomProperty>();

					cprops.Add(new CustomProperty { Name = "Fk", Value = "secFeatureConcept" });
                    cprops.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompAppFeatures.GuidCompAppFeature"});
					cprops.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompAppFeatures" });

					properties.Add(new PropertyDefinition
					{
						Order = 115,

                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompAppFeature",
                        BusinessObjectSet = "secCompAppFeatures",

						CustomProperties = cprops,

						PropertyName = "secCompAppFeatures",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secCompAppFeatures.Bytes",
						TypeName = "SOLLAVOCoreSecurityModel.secCompAppFeature",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,

						PathName = "SOLLAVOCoreSecurity/secCompAppFeatures"
					});
				}

				//secInvoiceDetails
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("secInvoiceDetails"))
				{
					cprops = new List<CustomProperty>();

					cprops.Add(new CustomProperty { Name = "Fk", Value = "secFeatureConcept" });
                    cprops.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secInvoiceDetails.GuidInvoiceDetail"});
					cprops.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secInvoiceDetails" });

					properties.Add(new PropertyDefinition
					{
						Order = 116,

                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secInvoiceDetail",
                        BusinessObjectSet = "secInvoiceDetails",

						CustomProperties = cprops,

						PropertyName = "secInvoiceDetails",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						SortBy = "secInvoiceDetails.Bytes",
						TypeName = "SOLLAVOCoreSecurityModel.secInvoiceDetail",
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,

						PathName = "SOLLAVOCoreSecurity/secInvoiceDetails"
					});
				}

				//DiscountForCompany
				withoutComplexTypes = p; //Is OK

				if (withoutComplexTypes || specificProperties.Contains("DiscountForCompany"))
				{
					cprops = new List<CustomProperty>();

					// DiscountForCompany is the only definition given no SortBy.
					properties.Add(new PropertyDefinition
					{
						Order = 117,
						CustomProperties = cprops,

						PropertyName = "DiscountForCompany",
						MaxLength = 0,
						Nullable = true,
						IsDefaultProperty = false,
						TypeName = "Decimal",
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,

						PathName = "SOLLAVOCoreSecurity/"
					});
				}

				// Storing the list before returning makes it the result of every later call on
				// this controller instance.
				this._properties = properties;
				return this._properties;
			}

			return this._properties;
		}

        #region _context
		[ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secFeatureConceptModel> uiModel)
        {
            // The layout hook receives the model inside the event args and may replace it there.
            // The last line copies any replacement back to the caller through the ref parameter.
            var eventArgs = new MyEventArgs<UIModel<secFeatureConceptModel>> { UIModel = uiModel };
            this.OnVirtualLayoutSettings(this, eventArgs);

            // When the API wrapper asks for AllFields, every property is unhidden after the layout
            // hook has run, which overrides any hiding the hook did.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (eventArgs != null) uiModel = eventArgs.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secFeatureConceptModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = System.Web.HttpUtility.UrlDecode(filter);
			// Request can be null outside an HTTP request, and then only the decoded filter is
			// used.
			if (Request != null) if (!String.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString(); 
            
            		
            	

			// A null context gets a new ContextRequest carrying only the current context. A
			// non-null one is used as given, even if its company or user is missing, unlike in
			// GetByJson.
			if(contextRequest == null)
			{
				 contextRequest = new ContextRequest();
				 contextRequest.CurrentContext = Context.CurrentContext;
			}
            				
            // GetUseMode supplies the mode here, so the business layer sees the same use mode that
            // the UIModel built below records.
            var items = secFeatureConceptsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            
            secFeatureConceptModel model = null;
            List<secFeatureConceptModel> models = new List<secFeatureConceptModel>();
            UIModel<secFeatureConceptModel> uiModel;

            foreach (var item in items)
            {
                model = new secFeatureConceptModel();
                model.Bind(item);
                models.Add(model);                
            }

            // The context model is built after the query with GetBy as the context type, so the
            // listing also shows Name, UpdatedDate and the key column.
            uiModel = GetContextModel(UIModelContextTypes.GetBy, null);
            uiModel.Items = models;
            Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secFeatureConceptModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {                       
            // Goes through GetByForShow so the layout hooks in Showing still run, then keeps only
            // the items.
            UIModel<secFeatureConceptModel> uiModel = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        /// <summary>
        /// These two overloads forward to the full GetByKey with either no includes or no context.
        /// The full method fills a null context from GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secFeatureConceptModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secFeatureConceptModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secFeatureConceptModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secFeatureConceptModel model = null;
            ControllerEventArgs<secFeatureConceptModel> e = null;
            // When dec is false, dashes in id are turned back into slashes before
            // Utils.GetPropertyKey decodes the value into Guid text.
            var tempId = id.Replace("-", "/");
            
            var cancel = false;
            secFeatureConceptModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                Guid _guidFeatureConcept = Guid.Empty;
                if (dec)
                {
                    // new Guid(string) throws FormatException when the text is not a valid Guid,
                    // so a malformed id fails here instead of returning null.
                    _guidFeatureConcept = new Guid(id);
                }
                else
                {
                    _guidFeatureConcept = new Guid(Utils.GetPropertyKey(tempId, null));
                }

               
                model = new secFeatureConceptModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // includes goes to the business layer unchanged. A null result from it makes this
                // method return null instead of an empty model.
                var bo = secFeatureConceptsBR.Instance.GetByKey(_guidFeatureConcept, this.GetUseMode(), contextRequest, includes);

                if (bo != null) model.Bind(bo);
                else return null;
            }
            else
            {
                model = item;
            }

            // Marks the model as loaded from storage rather than new.
            model.IsNew = false;

            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secFeatureConceptModel> GetContextModel(UIModelContextTypes formMode, secFeatureConceptModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secFeatureConceptModel> GetContextModel(UIModelContextTypes formMode, secFeatureConceptModel model, bool decript, Guid? id)
        {
			//Type
            UIModel<secFeatureConceptModel> uiModel = new UIModel<secFeatureConceptModel>(true, "secFeatureConcepts");

			uiModel.UseMode = GetUseMode();

			// The controller, area, entity and key names set here identify this entity to the
			// shared UI code. PropertyKeyName has to match the GuidFeatureConcept property
			// definition.
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secFeatureConcept";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secFeatureConcept";
			uiModel.EntitySetName = "secFeatureConcepts";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secFeatureConcepts";
			uiModel.PropertyKeyName = "GuidFeatureConcept";

        	// Properties come from the cached list in GetProperties, so the visibility changes in
        	// the switch below act on the same PropertyDefinition objects that later calls on this
        	// instance receive.
        	uiModel.Properties = GetProperties(uiModel, decript, id);
            
			// The default sort puts the most recently updated records first.
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;

            #region Context
            
            switch (formMode)
            {
                // First every property that is not a foreign key or named "Id" is unhidden, then
                // every property tagged with a SystemProperty other than Id is hidden. Traced:
                // GuidFeatureConcept is unhidden and stays visible because its tag is Id. Bytes,
                // CreatedDate and UpdatedDate are unhidden and then hidden again, and GuidModule
                // keeps its default.
                case UIModelContextTypes.SiblingCreate:

                    //All Visible but cant is FK and i cant hidden
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);

                    //Dont visible not fields (CombobboxHelp, etc...) 
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                                
                // SystemProperty != SystemProperties.Id is true for properties with no tag, so
                // every plain field is unhidden. The key GuidFeatureConcept and the foreign key
                // GuidModule are left as they were.
                case UIModelContextTypes.SiblingEdit:

                    //All Visible                    
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey & p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    
                    if (model != null)
                    {
                    }

                    break;

                // Metadata, Embed and Web keep the visibility that GetProperties set.
                case UIModelContextTypes.Metadata:
                    break;

                case UIModelContextTypes.Embed:
                    break;

                case UIModelContextTypes.GetBy:

                    // Each Find is checked first because a list restricted by specificProperties
                    // may lack the field, and a null result is skipped instead of throwing.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {                    	
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidFeatureConcept") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidFeatureConcept").IsHidden = false;
                    }

                    break;
    
                case UIModelContextTypes.Web:
                    break;
            }
            #endregion
            
            // Runs last, after the visibility for the context has been set.
            SetDefaultProperties(uiModel);
            
            return uiModel;
        }

        #endregion _context
		
        #endregion
        #endregion

        private ControllerEventArgs<secFeatureConceptModel> e = null;

        private List<PropertyDefinition> _properties = null;

    }
}
