/*
 * Serves issue-vote records over an API area route by converting between the API model and the
 * business object, with storage left to the secIssueVotesBR singleton. Create, bulk create, update
 * and delete turn each model into a business object through GetBusinessObject before calling the
 * business rules. Reads bind the returned business objects back into fresh models. GetContextModel
 * builds the UI descriptor for a form mode from the property metadata of GetProperties, which
 * caches its list in the _properties field for the life of the controller instance. Listing runs
 * GetBy into GetByForShow: fetch, bind, wrap in a List-mode UI model, then apply layout settings
 * through Showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using System.Web;
using System.IO;
using Newtonsoft.Json;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;

using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secIssueVotes;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// With these attribute values the route resolves to SOLLAVOCoreSecurity/secIssueVotes. The
	/// [ApiController] attribute turns on ASP.NET Core's automatic model-state validation
	/// responses.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secIssueVotesController :
		ControllerBase<Models.secIssueVotes.secIssueVoteModel>
	{
		#region Controls
		/// <summary>
		/// These five empty overrides leave the base class hooks with no extra behavior for this
		/// entity. IgnoreApi keeps them, like the other members marked the same way, out of
		/// generated API descriptions.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secIssueVoteModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secIssueVoteModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secIssueVoteModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secIssueVoteModel>> e)
		{ }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secIssueVoteModel>> e)
		{ }
		#endregion

		/// <summary>
		/// Passes the verdict already carried in the event args through unchanged, so this
		/// controller adds no authorization rule of its own.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}
        #region APIs
        /// <summary>
        /// Creates one record from data.Item and shapes the response by ReturnType. Null gives no
        /// payload, "key" gives only the new Id, and any other value gives the full model re-bound
        /// from the created entity. Any exception from Create propagates, because this method has
        /// no try/catch.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<Models.secIssueVotes.secIssueVoteModel> data, ContextRequest contextRequest)
        {
            secIssueVote secIssueVote;

            secIssueVote = secIssueVotesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                // The model is built from the entity returned by Create rather than from the
                // submitted item, so values the create step fills in, such as the key, appear in
                // the response.
                Api.Models.secIssueVotes.secIssueVoteModel model = new Api.Models.secIssueVotes.secIssueVoteModel(secIssueVote);
                // The test is an ordinal, case-sensitive string comparison. For example,
                // ReturnType "Key" does not match and falls through to returning the whole model.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            else
                return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Converts every item before the store is touched, then makes a single CreateBulk call. An
        /// empty Items list still calls CreateBulk, with an empty list. ReturnType is ignored here,
        /// so the response never carries keys or models.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secIssueVotes.secIssueVoteModel> data, ContextRequest contextRequest)
        {
            var secIssueVoteList = new List<secIssueVote>();

            foreach (Api.Models.secIssueVotes.secIssueVoteModel model in data.Items)
            {
                secIssueVoteList.Add(model.GetBusinessObject());
            }

            secIssueVotesBR.Instance.CreateBulk(secIssueVoteList, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }
        /// <summary>
        /// Get secIssueVote list in JSON format
        ///
        /// Filter sintaxis: "ApePate = 'Cero 5' AND ApeMate LIKE ('%Alv%' AND '%Valds%')"
        /// </summary>
        /// <param name="filter">Criteria to filter</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="page">Page number</param>
        /// <param name="orderBy">Column to sort by</param>
        /// <param name="orderDir">Sort direction [ASC, DESC]</param>
        /// <param name="contextRequest">Configuration to be used by the method</param>
        /// <returns>secIssueVote List (JsonResult)</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Forwards unchanged to GetByJson, which owns the context fallback and the REST error
            // handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        /// <summary>
        /// A non-REST request lets exceptions from GetByJsonBase propagate. A REST request turns
        /// any exception into a fixed JSON error object. Otherwise both branches make the same
        /// call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If any one of the three is missing, the whole context is replaced, which also
            // discards any CustomQuery the caller had set on it.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = base.GetContextRequest();
            }
            if (!this.IsRESTRequest)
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
                    // The exception detail is dropped, so REST clients only ever see this fixed
                    // message.
                    return Json(new { Status = "error", ErrorType = "exception", Message = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the records matching the filter under the given context and returns the
            // number as the success payload.
            int count = secIssueVotesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // With dec set to true the id goes straight to new Guid(id), so it must be a plain
            // Guid string. A malformed id throws FormatException here, uncaught. An id with no
            // matching record yields a null model, still under status "success".
            var secIssueVote = this.GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, secIssueVote);
        }

		/// <summary>
		/// Every model is converted before the try block, so a conversion failure escapes the error
		/// handling below. OnDeleting runs before the store call, and OnDeleted runs only if Delete
		/// returns normally. If Delete throws, OnDeleted is skipped and the caller gets the error
		/// response.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secIssueVoteModel> models, ContextRequest contextRequest)
		{
			var businessEntities = new List<secIssueVote>();

			foreach (secIssueVoteModel model in models)
			{
				businessEntities.Add(model.GetBusinessObject());
			}

			try
			{
                OnDeleting(models);
				secIssueVotesBR.Instance.Delete(businessEntities, contextRequest);
                this.OnDeleted(models);
                // REST callers get the structured response, while other callers get a plain "ok"
                // text body.
                if (this.IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				else
				{
					return Content("ok");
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
					// Non-REST callers receive the error as a bare JSON string instead of a status
					// object.
					return Json("An error occurred while processing the request.");
				}
			}
		}
		/// <summary>
		/// Mirrors the delete flow: convert every model, call OnUpdating, write, call OnUpdated,
		/// then answer in REST or plain form. Entities are written one at a time. If the third of
		/// five fails, the first two stay updated, the rest are not attempted, and OnUpdated is
		/// skipped.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secIssueVoteModel> models, ContextRequest contextRequest)
		{
			var businessEntities = new List<secIssueVote>();
			foreach (secIssueVoteModel model in models)
			{
				businessEntities.Add(model.GetBusinessObject());
			}
			try
			{
                
                this.OnUpdating(models);
				// This dereference sits inside the try, so a null contextRequest or CustomQuery
				// ends in the generic error response, not an unhandled exception. A non-empty
				// SpecificProperties list selects UpdateAgile for every entity, and an empty one
				// selects the full Update.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (secIssueVote businessEntity in businessEntities)
					{
						secIssueVotesBR.Instance.UpdateAgile(businessEntity, contextRequest);
					}
				}
				else
				{
					foreach (secIssueVote businessEntity in businessEntities)
					{
						secIssueVotesBR.Instance.Update(businessEntity, contextRequest);
					}
				}

                this.OnUpdated(models);
                if (this.IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				else
				{
					return Content("ok");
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
					return Json("An error occurred while processing the request.");
				}
			}
		}
        #endregion
        #region Methods

        private void Validations(secIssueVoteModel model)
        {
        }

        #region OverrideStore
        /// <summary>
        /// Returns its argument as is; nothing is checked or altered.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		/// <summary>
		/// Reads every record with an empty filter and a fresh context whose only setting is a
		/// CustomQuery ordering by Comments ascending, so no company or user is set on it. Each
		/// business object is bound into a new model, in the order the business rules return them.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secIssueVoteModel> GetAll()
		{
			var secIssueVotes = secIssueVotesBR.Instance.GetBy("",
				new SOLLAVO.Core.My.ContextRequest()
				{
					CustomQuery = new My.CustomQuery() { OrderBy = "Comments", SortDirection = Data.SortDirection.ASC }
				});
			var models = new List<secIssueVoteModel>();
			secIssueVoteModel Model = null;
			foreach (secIssueVote secIssueVote in secIssueVotes)
			{
				Model = new secIssueVoteModel();
				Model.Bind(secIssueVote);
				models.Add(Model);
			}

			return models;
		}
		#endregion

        /// <summary>
        /// Stays null until the first GetProperties call builds the list. After that, every call
        /// returns this same list object, whatever uiModel, decripted, id or specificProperties it
        /// receives. Visibility changes that GetContextModel or Showing make on these definitions
        /// therefore carry over to later calls on the same instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
        /// <summary>
        /// Gets all properties
        /// </summary>
        /// <param name="uiModel">UIModel</param>
        /// <param name="specificProperties">If this parameter has values, only these will be put in the list</param>
        /// <returns>Properties list</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }
        /// <summary>
        /// Gets all properties
        /// </summary>
        /// <param name="uiModel">UIModel</param>
        /// <param name="specificProperties">If this parameter has values, only these will be put in the list</param>
        /// <returns>Properties list</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            
            // allFields stays true when no names are given, and each block below adds its
            // definition only if allFields is true or its name is listed. For example,
            // specificProperties { "Comments", "secIssue" } produces a two-entry list, which is
            // then cached as the full set.
            bool allFields = true;
            if (specificProperties != null && specificProperties.Length != 0) { allFields = false; }
            List<CustomProperty> customProperties = new List<CustomProperty>();

            if (this._properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                string currentId = GetRouteDataOrQueryParam("id");
                if (currentId != null)
                {
                    if (!decripted) { currentId = Utils.GetPropertyKey(currentId.Replace("-", "/"), "GuidIssueVote"); } //If it comes from JS the key is in clear
                    else { if(id != null) currentId = id.ToString(); }
                }

                #region GuidIssueVote
                bool allowedForProperty = true;
                bool forceHidden = false;
                if (uiModel.ContextType == UIModelContextTypes.Filter || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Show) forceHidden = true;

                allowedForProperty = allFields || specificProperties.Contains("GuidIssueVote");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    // The primary key is required and hidden by default. GetContextModel's Edit
                    // and List branches unhide it, while its Filter branch leaves it hidden.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidIssueVote", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.PrimaryKey, IsDefaultProperty = false, SortBy = "GuidIssueVote", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region CreatedDate
                allowedForProperty = allFields || specificProperties.Contains("CreatedDate");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    // Tagging CreatedDate as a system property places it in the group that Edit
                    // mode passes to SetHide.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region CreatedBy
                allowedForProperty = allFields || specificProperties.Contains("CreatedBy");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    // CreatedBy is also system-tagged, so it is treated like CreatedDate in Edit
                    // mode.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region VoteValue
                allowedForProperty = allFields || specificProperties.Contains("VoteValue");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    // VoteValue carries no system tag or key flag, so the Edit and Filter branches
                    // both unhide it.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "VoteValue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "VoteValue", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Comments
                allowedForProperty = allFields || specificProperties.Contains("Comments");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    // Comments is the only definition marked IsDefaultProperty, and the List
                    // branch unhides it.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "Comments", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Comments", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region GuidUser
                allowedForProperty = allFields || specificProperties.Contains("GuidUser");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "GuidUser", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidUser", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region GuidIssue
                allowedForProperty = allFields || specificProperties.Contains("GuidIssue");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();

                    // IsForeignKey is set only here. That flag keeps GuidIssue out of the unhide
                    // passes in the Edit and Filter branches of GetContextModel.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidIssue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidIssue", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion

                #region Bytes
                allowedForProperty = allFields || specificProperties.Contains("Bytes");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    // Bytes is tagged with the IsUploaded system property, so Edit mode handles it
                    // with the other system-tagged entries rather than as ordinary data.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.IsUploaded, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region UpdatedDate
                allowedForProperty = allFields || specificProperties.Contains("UpdatedDate");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    // UpdatedDate is flagged IsUpdatedDate and is also the column GetContextModel
                    // sets as the default sort, descending.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 118,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region secIssue
                // Describes the related issue as a navigation property. Its value is GuidIssue,
                // its label is Title, and it is picked from a modal list. The custom properties
                // carry the foreign key name and the filter path secIssue.GuidIssue, and sorting
                // goes through secIssue.Title. It is not flagged as a foreign key, so Edit and
                // Filter unhide this entry while GuidIssue stays as defined.
                allowedForProperty = allFields || specificProperties.Contains("secIssue");
                if (allowedForProperty)
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secIssueVotes" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secIssue.GuidIssue" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secIssues" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secIssue",
                        BusinessObjectSet = "secIssues",
                        PropertyNavigationKey = "GuidIssue",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.ModalList,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidIssue",
                        CustomProperties = customProperties,
                        PropertyName = "secIssue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secIssue.Title", TypeName = "SOLLAVOCoreSecurityModel.secIssue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secIssues"
                    });
                }
                #endregion
                // Stores the freshly built list so every later call skips the whole build above.
                this._properties = properties;
                return this._properties;
            }
            else
            {
                return this._properties;
            }
        }
        private ControllerEventArgs<secIssueVoteModel> e = null;
        /// <summary>
        /// CustomConfiguration
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secIssueVoteModel> uiModel)
        {
            MyEventArgs<UIModel<secIssueVoteModel>> eventParams = new MyEventArgs<UIModel<secIssueVoteModel>>
            {
                UIModel = uiModel
            };

            OnVirtualLayoutSettings(this, eventParams);

            if (base.ContextRequest != null && base.ContextRequest.ApiWrapper != null && base.ContextRequest.ApiWrapper.AllFields)
            {
                eventParams.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (eventParams != null)
            {
                uiModel = eventParams.UIModel;
            }

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secIssueVoteModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			
            // Decoding comes first, so an encoded filter from the query string reaches the
            // business rules in readable form.
            filter = HttpUtility.UrlDecode(filter);
            // The value of "q" is appended with no separator. A filter "A" with q "B" becomes
            // "AB", so q has to carry its own leading space and operator. A null filter with q "x"
            // becomes "x".
            if (Request != null) if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter += this.Request.Query["q"].ToString();
			if (contextRequest == null)
			{
				// This fallback only sets CurrentContext. GetByJson and GetByKey fall back to
				// base.GetContextRequest instead.
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = Context.CurrentContext;
			}
			List<secIssueVote> businessObjects = secIssueVotesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir,
				GetUseMode(),
				contextRequest, extraParams);
			secIssueVoteModel model = null;
			List<secIssueVoteModel> list = new List<secIssueVoteModel>();

			foreach (secIssueVote businessObject in businessObjects)
			{
				model = new secIssueVoteModel();
				model.Bind(businessObject);
				list.Add(model);
			}

			// Items are attached before Showing runs, so the layout hooks see the fetched rows.
			var uiModel = GetContextModel(UIModelContextTypes.List, null);
			uiModel.Items = list;
			Showing(ref uiModel);

			return uiModel;
		}
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secIssueVoteModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Reuses the full listing path and keeps only the bound items, dropping the UI
            // metadata.
            var uiModel = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
		protected secIssueVoteModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			// Fills in a null includes value for the main overload.
			return GetByKey(id, null, contextRequest, dec);
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secIssueVoteModel GetByKey(string id, string includes, bool dec)
		{
			// Passes a null context, so the main overload falls back to base.GetContextRequest.
			return GetByKey(id, includes, null, dec);
		}
		/// <summary>
		/// Resolves one record by key. It returns null when the business rules find nothing, and
		/// otherwise returns a bound model marked as existing.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secIssueVoteModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secIssueVoteModel model = null;
            ControllerEventArgs<secIssueVoteModel> eventParams = null;
			// Every "-" becomes "/", so "ab-cd" is handed to Utils.GetPropertyKey as "ab/cd". When
			// dec is true this replaced form is not used and the raw id is parsed.
			string ids = id.Replace("-", "/");
			bool cancel = false;
			secIssueVoteModel tempModel = null;
			if (eventParams != null)
			{
				cancel = eventParams.Cancel;
				tempModel = eventParams.Item;
			}
			if (!cancel && tempModel == null)
			{
				Guid idGuid = Guid.Empty;
				// Both branches end in a Guid constructor, which throws FormatException for input
				// that is not a valid Guid string.
				if (dec) { idGuid = new Guid(id); }
				else { idGuid = new Guid(Utils.GetPropertyKey(ids, null)); }
                model = new secIssueVoteModel();
				if (contextRequest == null)
				{
					contextRequest = base.GetContextRequest();
				}

				var secIssueVote = secIssueVotesBR.Instance.GetByKey(idGuid, GetUseMode(), contextRequest, includes);
				if (secIssueVote != null) model.Bind(secIssueVote);
				else return null;
			}
			else
			{
				model = tempModel;
			}
			// IsNew false marks the model as an existing record for whatever consumes it next.
			model.IsNew = false;

			return model;
		}
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secIssueVoteModel> GetContextModel(UIModelContextTypes formMode, secIssueVoteModel model)
		{
			// Forwards with decript false and no id.
			return GetContextModel(formMode, model, false, null);
		}
		/// <summary>
		/// Assembles the UI descriptor for one form mode. It fixes the module and entity names,
		/// takes property definitions from GetProperties, and defaults to UpdatedDate descending.
		/// The mode switch then adjusts visibility before the base defaults run.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secIssueVoteModel> GetContextModel(UIModelContextTypes formMode, secIssueVoteModel model, bool decript, Guid? id)
		{
			var me = new UIModel<secIssueVoteModel>(true, "secIssueVotes");
			me.UseMode = base.GetUseMode();
			me.Controller = this;
			me.OverrideApp = base.GetOverrideApp(null);

			me.ContextType = formMode;
			me.Id = "secIssueVote";
			me.ModuleKey = "SOLLAVOCoreSecurity";
			me.ModuleNamespace = "SOLLAVO.Core.Security";
			me.EntityKey = "secIssueVote";
			me.EntitySetName = "secIssueVotes";
			me.AreaAction = "SOLLAVOCoreSecurity";
			me.ControllerAction = "secIssueVotes";
			me.PropertyKeyName = "GuidIssueVote";
			me.Properties = GetProperties(me, decript, id);
			me.SortBy = "UpdatedDate";
			me.SortDirection = UIModelSortDirection.DESC;

			switch (formMode)
			{
				case UIModelContextTypes.Edit:
					// Unhides every property that is not a foreign key and not named "Id", which
					// includes the primary key. It then passes each system-tagged property other
					// than the primary key to SetHide: CreatedDate, CreatedBy, Bytes and
					// UpdatedDate.
					me.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
					me.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => me.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.Filter:
					// Unhides everything except the primary key, foreign keys and anything named
					// "Id". In practice GuidIssueVote and GuidIssue stay hidden while the secIssue
					// entry becomes visible.
					me.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					if (model != null)
					{

					}
					break;
				case UIModelContextTypes.Create:

					break;
				case UIModelContextTypes.Show:

					break;
				case UIModelContextTypes.List:

					// Each Find is checked for null because the cached list may lack a definition.
					// That happens when the first GetProperties call on this instance was limited
					// to specific names.
					if (me.Properties.Find(p => p.PropertyName == "Comments") != null)
					{
						me.Properties.Find(p => p.PropertyName == "Comments").IsHidden = false;
					}
					if (me.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
					{
						me.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
					if (me.Properties.Find(p => p.PropertyName == "GuidIssueVote") != null)
					{
						me.Properties.Find(p => p.PropertyName == "GuidIssueVote").IsHidden = false;
					}

					break;
				case UIModelContextTypes.Delete:
					break;

			}

			// The base defaults run last, so they see the mode-specific visibility already
			// applied.
			base.SetDefaultProperties(me);

			return me;
		}
        #endregion

    }
}
