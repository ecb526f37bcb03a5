/*
 * Serves coupon records through the web API. On the write path, each action turns incoming
 * secCouponModel objects into secCoupon business objects with GetBusinessObject and hands them to
 * the secCouponsBR singleton. It then answers through ResolveApiResponse for REST callers, or
 * through Content or Json for other callers, depending on IsRESTRequest. On the read path,
 * business objects are bound into new models with Bind. GetByForShow loads a page, wraps it in a
 * List context model from GetContextModel, and runs it through Showing, where a layout hook and
 * the AllFields switch can change field visibility. Field descriptions come from GetProperties,
 * which builds its list once and keeps it in _properties for later calls.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secCoupons;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Web API controller for coupons, routed as SOLLAVOCoreSecurity/secCoupons. It turns coupon
	/// models into business objects for secCouponsBR and builds the field descriptions that list
	/// and form screens read.
	/// </summary>
	[ Area ( "SOLLAVOCoreSecurity" ) ]
	[ Route ( "[area]/[controller]" ) ]
	[ ApiController ]
	public class secCouponsController : ControllerBase< secCouponModel > 
	{
		private ControllerEventArgs<secCouponModel> e = null;
		/// <summary>
		/// Cache filled by the first GetProperties call. Once it is set, every later call returns
		/// this same list, whatever uiModel, specificProperties, decripted flag or id it receives.
		/// </summary>
		private List<PropertyDefinition> _properties = null;

     	/// <summary>
     	/// IgnoreApi keeps each marked member out of the ApiExplorer API descriptions. These first
     	/// five overrides of base-class UI, export and download hooks have empty bodies, so those
     	/// events add nothing for coupons.
     	/// </summary>
     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override void  OnVirtualFilterShowing(object sender, MyEventArgs< UIModel< secCouponModel > > e)
		{
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override void  OnVirtualExportActionsCreated(object sender, MyEventArgs< UIModel< secCouponModel > > e)
		{
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override void  OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel< secCouponModel > > e)
		{
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override void  OnVirtualShowing(object sender, MyEventArgs< UIModel< secCouponModel > > e)
		{
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override void  OnVirtualUISettings(object sender, MyEventArgs< UIModel< secCouponModel > > e)
		{
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override bool?  OnAuthorizationBase(AuthorizationEventArgs e)
		{
			 // Returns the ValidResult already carried on the event args, so the outcome rests
			 // entirely on what the base code placed there.
			 return e.ValidResult;
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override ActionResult  ApiCreateGen(ApiWrapperCreate<secCouponModel> data, ContextRequest contextRequest)
		{
			 // The response is built from the item returned by Create, not from data.Item, so it
			 // reflects whatever Create hands back.
			 var item = secCouponsBR.Instance.Create(data.Item.GetBusinessObject() , contextRequest);

			 
			// ReturnType picks the payload. Null gives a success response with no data. "key"
			// gives only viewModel.Id. Any other non-null value, for example "model", returns the
			// whole bound model.
			if ( data.ReturnType != null)
			   {
				   secCouponModel viewModel = new secCouponModel ( item );
				   if (data.ReturnType == "key")
				   {
				       return ResolveApiResponse ( "success" , null , null , viewModel.Id );
				   }
				   else
				   {
				       return ResolveApiResponse ( "success" , null , null , viewModel );
				   }
			   }
		       return ResolveApiResponse ( "success" , null , null , null );
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override ActionResult  ApiCreateBulkGen(ApiWrapperCreate<secCouponModel> data, ContextRequest contextRequest)
		{
			  // Every model is converted first, and the whole list then goes to CreateBulk in a
			  // single call. The response carries no data, and exceptions from conversion or
			  // CreateBulk are not caught here.
			  List<secCoupon> items = new List<secCoupon>();
			  foreach (secCouponModel viewModel in data.Items)
			  {
			      items.Add(viewModel.GetBusinessObject());
			  }

			  secCouponsBR.Instance.CreateBulk(items , contextRequest);

			  return ResolveApiResponse ( "success" , null , null , null );
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override ActionResult  ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// Thin override that routes the API call to GetByJson, which adds the context and
			// error handling.
			return GetByJson(filter, pageSize, page, orderBy, orderDir,contextRequest, extraParams);
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected ActionResult  GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// If the context is null or lacks a company or a user, it is replaced wholesale by
			// GetContextRequest, so any partial values the caller supplied are dropped.
			if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
			{
			    contextRequest = GetContextRequest ();
			}
			// Non-REST callers get exceptions thrown back to them. REST callers get a JSON body
			// with result "error" and a generic error message.
			if ( !IsRESTRequest )
			{
			   return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}

			try
		    {
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir,contextRequest,  extraParams);
			}
		    catch (Exception exception)
		    {
			    // The caught exception is not included in the body; REST callers only see the
			    // fixed message.
			    return Json( new{result = "error", resultExceptionType = "exception", resultData = "An error occurred while processing the request."});
		    }
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override ActionResult  ApiGetByCount(string filter, ContextRequest contextRequest)
		{
		    // The same filter string the list reads use is counted by the business rules, and the
		    // count is returned as the response data.
		    int c = secCouponsBR.Instance.GetCount ( filter , contextRequest);
		    return ResolveApiResponse ( "success" , null , null , c);
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override ActionResult  ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
		    // dec is true here, so id must already be a plain Guid string. A key that matches
		    // nothing makes GetByKey return null, and that null is still sent with result
		    // "success".
		    secCouponModel viewModel = GetByKey ( id , contextRequest, true);			 
       	    return ResolveApiResponse ( "success" , null , null , viewModel);
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override ActionResult  ApiDeleteGen(List<secCouponModel> models, ContextRequest contextRequest)
		{
			// Conversion happens before the try, so an exception from GetBusinessObject escapes to
			// the caller instead of becoming an error response.
			List<secCoupon> items = new List<secCoupon>();
			foreach (secCouponModel viewModel in models)
			{
			    items.Add(viewModel.GetBusinessObject());
			}

			try
	       	{
			    // The whole list goes to Delete in one call.
			    secCouponsBR.Instance.Delete(items , contextRequest);
				// REST callers get the ResolveApiResponse wrapper. Other callers get plain text
				// "ok" on success and a bare JSON string on failure.
				if (IsRESTRequest)
				{
			        return ResolveApiResponse ( "success" , null , null , null);
				}
				else
				{
			    return Content(@"ok");
				}
			}
		    catch (Exception exception)
		    {
				if (IsRESTRequest)
				{
			        return ResolveApiResponse ( "error" , @"exception" , "An error occurred while processing the request." , null);
				}
				else
				{
			        return Json("An error occurred while processing the request.");
				}
		    }
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override ActionResult  ApiUpdateGen(List<secCouponModel> models, ContextRequest contextRequest)
		{
			List<secCoupon> items = new List<secCoupon>();
			foreach (secCouponModel viewModel in models)
			{
			    items.Add(viewModel.GetBusinessObject());
			}



		    try
			{
                // A non-empty SpecificProperties list selects the partial path: each item goes to
                // UpdateAgile with an empty name array, and otherwise each goes through a full
                // Update. contextRequest, CustomQuery and SpecificProperties are dereferenced
                // without checks, so a null among them throws inside the try and becomes an error
                // response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
					// Items are sent one at a time. If the third of five throws, the first two
					// have already been passed to the business rules before the error response
					// goes back.
					foreach (secCoupon item in items)
					{
			            secCouponsBR.Instance.UpdateAgile(item , contextRequest, new string[0]);
					}
                }
                else
                {
					foreach (secCoupon item in items)
					{
			            secCouponsBR.Instance.Update(item , contextRequest);
					}
                }



				if (IsRESTRequest)
				{
			        return ResolveApiResponse ( "success" , null , null , null);
				}
				else
				{
			    return Content(@"ok");
				}
			}
		    catch (Exception exception)
		    {
				if (IsRESTRequest)
				{
			        return ResolveApiResponse ( "error" , @"exception" , "An error occurred while processing the request." , null);
				}
				else
				{
			        return Json("An error occurred while processing the request.");
				}
			}
		}

        private void  Validations( secCouponModel model)
        {
        }



     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		public object Authorization(object context)
		{
			// Returns its argument unchanged.
			return context;
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		public List<secCouponModel> GetAll()
		{
			 // Loads every coupon with an empty filter, sorted by CouponCode ascending, under a
			 // freshly built ContextRequest rather than the current request's context, and with no
			 // paging.
			 List<secCoupon> bos = secCouponsBR.Instance.GetBy("" , new ContextRequest() { CustomQuery = new CustomQuery { OrderBy = "CouponCode" , SortDirection = SOLLAVO.Core.Data.SortDirection.ASC}});
			 List<secCouponModel> models = new List<secCouponModel>();
			 secCouponModel viewModel = null;
			 foreach (secCoupon item in bos)
			 {
			    // Each business object is bound into a new model, keeping the order returned by
			    // GetBy.
			    viewModel = new secCouponModel();
			    viewModel.Bind(item);
			    models.Add(viewModel);
			 }

			 return models;
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			// Shorthand overload: decripted is false and id is null.
			return GetProperties(uiModel, false, null, specificProperties);
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// all stays true when specificProperties is null or empty. Every check below then
			// short-circuits on addProperty, so Contains is never called on a null array.
			bool all = true;
			if (specificProperties != null && specificProperties.Length > 0)
			{
			    all = false;
			}

			List<CustomProperty> customProperties = new List<CustomProperty>(); ;
				// Only the first call builds the list. If that first call asks for just
				// "CouponCode", a one-item list is stored, and every later call gets that list
				// back, including calls that want all fields.
				if (_properties == null)
				{
				  List<PropertyDefinition> properties = new List<PropertyDefinition>();
				  string idUrl = GetRouteDataOrQueryParam("id");
				  if (idUrl != null)
				  {
				     if (!decripted)
				     {
				       idUrl = Utils.GetPropertyKey(idUrl.Replace("-", "/") , "GuidCoupon");
				     }
				     else
				     {
				         if (id.HasValue) idUrl = id.Value.ToString();
				     }

				  }
				  bool addProperty = true;
				  bool addPropertyMain = false;
				  if (uiModel.ContextType == UIModelContextTypes.Insert || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.ExtendedData)
				  {
				      addPropertyMain = true;
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("GuidCoupon"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     // The primary key starts required and hidden. Order values run from 100 to
				     // 116 in insertion order, except UpdatedDate, which is added fifth but gets
				     // Order 122.
				     properties.Add ( new PropertyDefinition () { Order = 100 , CustomProperties= customProperties, PropertyName = "GuidCoupon" , MaxLength = 0 , IsRequired = true , IsHidden = true , SystemProperty = SystemProperties.IsPrimaryKey , IsDefaultProperty = false, SortBy = "GuidCoupon" , TypeName = "Guid" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("CreatedBy"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     // The four audit fields carry SystemProperty markers. On Insert,
				     // GetContextModel hides every field with a SystemProperty other than the
				     // primary key.
				     properties.Add ( new PropertyDefinition () { Order = 101 , CustomProperties= customProperties, PropertyName = "CreatedBy" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "CreatedBy" , SystemProperty = SystemProperties.CreatedBy , TypeName = "Guid" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("UpdatedBy"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 102 , CustomProperties= customProperties, PropertyName = "UpdatedBy" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "UpdatedBy" , SystemProperty = SystemProperties.UpdatedBy , TypeName = "Guid" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("CreatedDate"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 103 , CustomProperties= customProperties, PropertyName = "CreatedDate" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "CreatedDate" , SystemProperty = SystemProperties.CreatedDate , TypeName = "DateTime" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("UpdatedDate"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 122 , CustomProperties= customProperties, PropertyName = "UpdatedDate" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "UpdatedDate" , IsUpdatedDate = true , SystemProperty = SystemProperties.UpdatedDate , TypeName = "DateTime" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("GuidBizPartner"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     // GuidBizPartner and GuidCouponType are flagged IsForeignKey, which keeps
				     // them out of the unhide steps that GetContextModel runs for Insert and Edit.
				     properties.Add ( new PropertyDefinition () { Order = 105 , IsForeignKey = true , CustomProperties= customProperties, PropertyName = "GuidBizPartner" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "GuidBizPartner" , TypeName = "Guid" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("ExpirationDate"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 106 , CustomProperties= customProperties, PropertyName = "ExpirationDate" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "ExpirationDate" , TypeName = "DateTime" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("CouponCode"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     // CouponCode is the only field marked IsDefaultProperty, the only one with a
				     // nonzero MaxLength (36), and, with the key, one of the two required fields.
				     properties.Add ( new PropertyDefinition () { Order = 107 , CustomProperties= customProperties, PropertyName = "CouponCode" , MaxLength = 36 , IsRequired = true , IsDefaultProperty = true, SortBy = "CouponCode" , TypeName = "String" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("IsReusable"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 108 , CustomProperties= customProperties, PropertyName = "IsReusable" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "IsReusable" , TypeName = "Boolean" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("UseLimit"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 109 , CustomProperties= customProperties, PropertyName = "UseLimit" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "UseLimit" , TypeName = "Int32" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("Price"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 110 , CustomProperties= customProperties, PropertyName = "Price" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "Price" , TypeName = "Decimal" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("FreeCredits"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 111 , CustomProperties= customProperties, PropertyName = "FreeCredits" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "FreeCredits" , TypeName = "Decimal" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("PercentDiscount"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 112 , CustomProperties= customProperties, PropertyName = "PercentDiscount" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "PercentDiscount" , TypeName = "Decimal" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("GuidCouponType"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     properties.Add ( new PropertyDefinition () { Order = 113 , IsForeignKey = true , CustomProperties= customProperties, PropertyName = "GuidCouponType" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "GuidCouponType" , TypeName = "Guid" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("Bytes"))
				  {
				     customProperties = new List<CustomProperty>(); 
				     // Bytes carries the ByteRow system marker. The secBizPartner navigation below
				     // uses it as its display text.
				     properties.Add ( new PropertyDefinition () { Order = 114 , CustomProperties= customProperties, PropertyName = "Bytes" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "Bytes" , SystemProperty = SystemProperties.ByteRow , TypeName = "Int32" ,IsNavigationProperty = false , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("secBizPartner"))
				  {
				      customProperties = new List<CustomProperty>(); 
				      // The business-partner navigation offers choices from GetAll on
				      // secBizPartners, showing Bytes and storing GuidBizPartner. Fk names this
				      // controller's set, and FiltrablePropertyPathName gives the key path for
				      // filtering by the related record.
				      customProperties.Add ( new CustomProperty () { Name = "Fk", Value = "secCoupons" });
				      customProperties.Add ( new CustomProperty () { Name = "FiltrablePropertyPathName", Value = "secBizPartner.GuidBizPartner" });
				      customProperties.Add ( new CustomProperty () { Name = "BusinessObjectSetName", Value = "secBizPartners" });
				      properties.Add ( new PropertyDefinition () { Order = 115 , ModuleKey = "SOLLAVOCoreSecurity" , BusinessObjectKey = "secBizPartner", BusinessObjectSet = "secBizPartners" , PropertyNavigationKey = "GuidBizPartner" , PropertyNavigationText = "Bytes" , NavigationPropertyType = NavigationPropertyTypes.PropertyIsNavigationPropertyAndInnerObjectIsTheListMainSource, GetMethodName = "GetAll",  GetMethodParameters = "",												  GetMethodDisplayText = "Bytes", 
				  GetMethodDisplayValue = "GuidBizPartner",
				  CustomProperties= customProperties, PropertyName = "secBizPartner" , MaxLength = 0 , Nullable = true , IsDefaultProperty = false, SortBy = "secBizPartner.Bytes" , TypeName = "SOLLAVOCoreSecurityModel.secBizPartner" , IsNavigationProperty = true , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/secBizPartners" } );
				  }
				  addProperty = all;
				  if (addProperty || specificProperties.Contains("secReusableCatalogValue"))
				  {
				      customProperties = new List<CustomProperty>(); 
				      // The catalog-value navigation takes its options from GetBy with an
				      // expression string and shows Title. Both the ReusableCatalogKey custom
				      // property and UseMode are set to "coupontypes".
				      customProperties.Add ( new CustomProperty () { Name = "ReusableCatalogKey", Value = "coupontypes" });
				      customProperties.Add ( new CustomProperty () { Name = "Fk", Value = "secCoupons" });
				      customProperties.Add ( new CustomProperty () { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValue.GuidReusableCatalogValue" });
				      customProperties.Add ( new CustomProperty () { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
				      properties.Add ( new PropertyDefinition () { Order = 116 , ModuleKey = "SOLLAVOCoreSecurity" , BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues" , PropertyNavigationKey = "GuidReusableCatalogValue" , PropertyNavigationText = "Title" , NavigationPropertyType = NavigationPropertyTypes.PropertyIsNavigationPropertyAndInnerObjectIsTheListMainSource, GetMethodName = "GetBy",  GetMethodParameters = "p => p.secReusableCatalog.NameKey == \"\"",												  GetMethodDisplayText = "Title", 
				  GetMethodDisplayValue = "GuidReusableCatalogValue",
				  CustomProperties= customProperties, PropertyName = "secReusableCatalogValue" , MaxLength = 0 , Nullable = true , UseMode = "coupontypes" , IsDefaultProperty = false, SortBy = "secReusableCatalogValue.Title" , TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue" , IsNavigationProperty = true , IsNavigationPropertyMany = false , PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues" } );
				  }

					// The list is stored before it is returned, so later calls skip the build
					// entirely.
					_properties = properties;
				   return _properties;

				}
				else
				{
				   return _properties;
				}
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		private void Showing( ref UIModel< secCouponModel > uiModel)
		{
        // The model is wrapped in event args so OnVirtualLayoutSettings can adjust it or assign a
        // new one.
        MyEventArgs<UIModel<secCouponModel>> e = new MyEventArgs<UIModel<secCouponModel>>
        {
            UIModel = uiModel
        };
        OnVirtualLayoutSettings(this, e);

         // When the API wrapper asks for AllFields, every property is unhidden after the hook
         // runs. This overrides any hiding done earlier, for example by GetContextModel for List.
         if ( ContextRequest != null &&  ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
		 {
		   e.UIModel.Properties.ForEach( p => p.IsHidden = false); 
		 }


			if (e != null)
			{
			   // Copying back through ref lets a hook that assigned a new UIModel pass it on to
			   // the caller.
			   uiModel = e.UIModel;
			}

		 }

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override UIModel< secCouponModel >  GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			   // The caller's filter is URL-decoded, then the "q" query value is appended directly
			   // to it with no separator.
			   filter = HttpUtility.UrlDecode(filter);
			   if (this.Request != null) if (!string.IsNullOrEmpty(Request.Query["q"]))  filter += this.Request.Query["q"];

			   if ( contextRequest == null)
			   {
			        // With no context at all, a new one is built around My.Context.CurrentContext.
			        // Unlike GetByJson, this method does not use GetContextRequest.
			        contextRequest = new ContextRequest();
			        contextRequest.CurrentContext = My.Context.CurrentContext;
			   }

			   // Paging, ordering, the current use mode from GetUseMode and any extra parameters
			   // are passed straight through to the business rules.
			   List<secCoupon> bos = secCouponsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir,GetUseMode(), contextRequest, extraParams);
			   secCouponModel viewModel = null;
			   List<secCouponModel> models = new List<secCouponModel>();

			   foreach (secCoupon item in bos)
			   {
			       viewModel = new secCouponModel();
			       viewModel.Bind(item);
			       models.Add(viewModel);
			   }

			   // The List context model supplies the base visibility rules, and Showing then
			   // applies the layout hook and AllFields on top.
			   UIModel< secCouponModel > uiModel = GetContextModel(UIModelContextTypes.List, null);
			   uiModel.Items = models;

			   Showing ( ref uiModel);

			   return uiModel;
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override List< secCouponModel >  GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			   // Reuses the full show path but discards the UI metadata, returning only the bound
			   // models.
			   UIModel< secCouponModel > uiModel = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			   return uiModel.Items;
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected secCouponModel  GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// No includes; related data is loaded only as far as GetByKey on the business rules
			// does by default.
			return GetByKey ( id , null, contextRequest, dec);
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected secCouponModel  GetByKey(string id, string includes, bool dec)
		{
			// The context is passed as null, so the full overload always falls back to
			// GetContextRequest.
			return GetByKey ( id , includes , null, dec);
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected secCouponModel  GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
	       secCouponModel viewModel = null;
	       ControllerEventArgs<secCouponModel> e = null;
		   string idDec = id.Replace("-" , "/"); 
	 	   bool cancel = false;
           secCouponModel item = null;

		   if (e != null)
		   {
		       cancel = e.Cancel;
		       item = e.Item;
		   }
		   if (!cancel && item == null)
		   {
			     Guid gid = Guid.Empty; 
				 // With dec true, the raw id is parsed as a Guid, and a string that is not a Guid
				 // throws FormatException.
				 if (dec)
				 {
			         gid = new Guid(id);
	 			 } 
	 			 else
				 { 
			         // With dec false, dashes in id are turned back into slashes,
			         // Utils.GetPropertyKey resolves that form, and its result must parse as a
			         // Guid.
			         gid = new Guid( Utils.GetPropertyKey ( idDec , null) );
				 }
			     viewModel = new secCouponModel();

			     if (contextRequest == null)
			     {
				     // Filled only when the caller passed none, which the includes overload always
				     // does.
				     contextRequest = GetContextRequest ();
			     }

	   		     secCoupon bo = secCouponsBR.Instance.GetByKey(gid,GetUseMode(), contextRequest, includes );
 

			   // A missing record returns null before IsNew is touched, so callers must handle a
			   // null model.
			   if (bo != null) viewModel.Bind(bo);
			   else
				   return null;
			}
		    else
		    {
			   viewModel = item;
		    }

		   // Models read from storage are marked as not new, so they are treated as existing
		   // records.
		   viewModel.IsNew = false;

		   return viewModel;
		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		protected override UIModel< secCouponModel > GetContextModel(UIModelContextTypes formMode, secCouponModel model)
		{
			 // Public entry point for the private builder, with no decryption and no id.
			 return GetContextModel ( formMode , model , false, null);

		}

     	[ ApiExplorerSettings ( IgnoreApi = true ) ]
		private UIModel< secCouponModel > GetContextModel(UIModelContextTypes formMode, secCouponModel model, bool decript, Guid? id)
		{
			 // These fixed keys tie the model to the SOLLAVOCoreSecurity area and the secCoupons
			 // controller. Routing and the Header partial view name, "HeadersecCoupon", depend on
			 // them.
			 UIModel< secCouponModel > uiModel= new UIModel< secCouponModel >(true,"secCoupons");
			 uiModel.UseMode = GetUseMode () ;
			 uiModel.Controller = this ;
			 uiModel.OverrideApp = GetOverrideApp ( null );
			 uiModel.ContextType = formMode;
			 uiModel.Id = "secCoupon";
			 uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			 uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			 uiModel.EntityKey = "secCoupon";
			 uiModel.EntitySetName = "secCoupons";
			 uiModel.AreaAction = "SOLLAVOCoreSecurity";
			 uiModel.ControllerAction = "secCoupons";
			 uiModel.HeaderPartialView = "Header" + uiModel.Id;
			 uiModel.PropertyKeyName = "GuidCoupon";
   			 // Properties come from GetProperties and so reuse the list cached by its first call.
   			 // The default sort is UpdatedDate ascending.
   			 uiModel.Properties = GetProperties ( uiModel ,  decript, id);
			 uiModel.SortBy = "UpdatedDate"; 
			 uiModel.SortDirection = UIModelSortDirection.ASC;
 
        switch (formMode)
            {
                case UIModelContextTypes.Insert:
                    // Insert trace: GuidCoupon is unhidden because it is neither "Id" nor a
                    // foreign key, and the second step skips it as the primary key. CreatedBy is
                    // unhidden but then passed to SetHide as a system property. GuidBizPartner
                    // keeps whatever IsHidden it had.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IsPrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    ;
                    break;
                case UIModelContextTypes.Edit :
                    // Edit unhides everything except the primary key, foreign keys and any
                    // property named "Id". A null SystemProperty also counts as "not the primary
                    // key", so GuidCoupon stays hidden while CreatedBy becomes visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IsPrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                case UIModelContextTypes.ExtendedData:
                    break;
                case UIModelContextTypes.List:
					// Lists show UpdatedDate, CouponCode and GuidCoupon. Each one is unhidden only
					// if present, because Find returns null when a cached partial list lacks it.
					if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
					    uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "CouponCode") != null)
					{
					    uiModel.Properties.Find(p => p.PropertyName == "CouponCode").IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == "GuidCoupon") != null)
					{
					    uiModel.Properties.Find(p => p.PropertyName == "GuidCoupon").IsHidden = false;
					}

                     break;
                case UIModelContextTypes.Undefined:
                    break;
              }

		      // Base defaults are applied last, after the per-mode visibility changes.
		      base.SetDefaultProperties ( uiModel);

			  return uiModel;
		}
	}
}
