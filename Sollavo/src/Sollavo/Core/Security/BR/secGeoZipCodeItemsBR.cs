/*
 * Reads and writes zip code items through Entity Framework, with security scoping and dynamic LINQ
 * filters. The many GetBy, GetByKey and GetCount overloads build a ContextRequest carrying the
 * filter, includes, paging, ordering and, unless security restrictions are prevented, the current
 * user and company. They then pass it to the base-class GetBy, GetCount or GetSummaryOperation
 * with a fresh EFContext. QueryBuild fills the request's SpecificProperties and SelectedFields
 * before the base class runs the query, and GetSpecificFilter turns free text into a filter
 * string. Single-item create, update and delete each open their own EFContext per call, while the
 * bulk paths use EFCore.BulkExtensions or a single SaveChanges. UpdateAssociation reuses GetBy and
 * Update to attach or replace related items found by reflection.
 */
namespace SOLLAVO.Core.Security.BR 
{
  	using SOLLAVO.Core.Data;
	using SOLLAVO.Core.Linq;
	using SOLLAVO.Core.My;
	using SOLLAVO.Core.Security.BusinessObjects;
	using System;
	using System.Collections.Generic;
    using System.Text;
	using System.Linq;
	using System.Linq.Dynamic.Core;
	using System.Reflection;
	using Microsoft.EntityFrameworkCore;
	using System.Linq.Expressions;
    using LinqKit;
    using SOLLAVO.Core.Security.BR;
	using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.Web;
	using SOLLAVO.Core.Apps;
	using SOLLAVO.Core.Common.Entities.Metadata;
	using EFCore.BulkExtensions;


	/// <summary>
	/// Business rules for secGeoZipCodeItem, built on the generic BRBase, which supplies
	/// preventSecurityRestrictions, AppNameKey, EntityKey and the query and bulk helpers called
	/// below.
	/// </summary>
	public class secGeoZipCodeItemsBR: SOLLAVO.Core.BR.BRBase<secGeoZipCodeItem>
	{

		/// <summary>
		/// Shared instance handed out by Instance, created on the first read of that property.
		/// </summary>
		private static secGeoZipCodeItemsBR singlenton; 
		/// <summary>
		/// Set by both constructors and cleared on the cancel branches of Create and Delete; the
		/// query and write methods declare their own local EFContext, which hides this field inside
		/// them.
		/// </summary>
		private EFContext context;
		/// <summary>
		/// The get, count, take and summary hooks are overridden with empty bodies, so this class
		/// adds nothing at those points.
		/// </summary>
		protected override void OnVirtualGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs <secGeoZipCodeItem> e)
		{
 
		}
		protected override void OnVirtualCounting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs < secGeoZipCodeItem> e)
		{
 
		}
		protected override void OnVirtualTaken(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> e)
		{
  
		}
		protected override void OnVirtualSummaryOperation(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> e)
		{
  
		}
    
		/// <summary>
		/// Unlike Instance, every call returns a separate object with its own context field and
		/// flags.
		/// </summary>
		public static secGeoZipCodeItemsBR NewInstance()
		{
			return new secGeoZipCodeItemsBR();
		}


		/// <summary>
		/// Lazily creates the shared instance; every caller gets the same object after that, and it
		/// is built with security restrictions active.
		/// </summary>
		public static secGeoZipCodeItemsBR Instance
		{
			get
			{
				if (singlenton == null)
				{
					singlenton = new secGeoZipCodeItemsBR();
				}
				return singlenton;
			}
		}
    
        public bool PreventAuditTrail { get; set; }
        /// <summary>
        /// AppNameKey and EntityKey are the same strings Create later passes to the base Create
        /// call.
        /// </summary>
        public secGeoZipCodeItemsBR()
		{
			AppNameKey = "SOLLAVOCoreSecurity";
			EntityKey = "secGeoZipCodeItem";
			context = new EFContext(); 
		}

		/// <summary>
		/// Passing true makes every GetBy overload skip copying user and company from
		/// Context.CurrentContext and never raise the "security rule require" exceptions.
		/// </summary>
		public secGeoZipCodeItemsBR(bool preventSecurity)
		{
			AppNameKey = "SOLLAVOCoreSecurity";
			EntityKey = "secGeoZipCodeItem";
			preventSecurityRestrictions = preventSecurity;
			context = new EFContext();
		}

		/// <summary>
		/// Returns an unexecuted query over a new EFContext that is not disposed here, so the query
		/// can still be enumerated after the method returns.
		/// </summary>
		public IQueryable<secGeoZipCodeItem> Get()
		{
			EFContext context = new EFContext();
			{
				return context.secGeoZipCodeItems.AsQueryable();
 			}
		}

 
 
		/// <summary>
		/// Routes through the predicate-only GetBy, which attaches the current context, user and
		/// company unless security is prevented.
		/// </summary>
		public List<secGeoZipCodeItem> GetAll()
		{
			return GetBy(p => true);
		}

        /// <summary>
        /// Routes through GetBy(predicate, string), which attaches no user or company to the
        /// request.
        /// </summary>
        public List<secGeoZipCodeItem> GetAll(string includes)
        {
            return GetBy(p => true, includes);
        }   

		/// <summary>
		/// Loads relations by default.
		/// </summary>
		public secGeoZipCodeItem GetByKey(Guid guidGeoZipCodeItem)
        {
            return GetByKey(guidGeoZipCodeItem, true);
        }

		public secGeoZipCodeItem GetByKey(Guid guidGeoZipCodeItem, bool loadIncludes)
        {
            ExpressionStarter<secGeoZipCodeItem> predicate = PredicateBuilder.New<secGeoZipCodeItem>(true);
	        // Builds a dynamic LINQ filter such as GuidGeoZipCodeItem = Guid("…"), using the key
	        // in its default hyphenated 36-character form.
	        var filterExpressionString = $"GuidGeoZipCodeItem = Guid(\"{guidGeoZipCodeItem.ToString()}\")";
            ContextRequest contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = filterExpressionString;
            // FirstOrDefault makes an unknown key return null rather than throw.
            return GetBy(filterExpressionString, loadIncludes, contextRequest).FirstOrDefault();
        }

        /// <summary>
        /// With loadRelations false, the request goes through GetBy(string, ContextRequest), which
        /// fills in user and company or throws. With true, it goes straight to the includes
        /// overload with an empty include list and skips that check.
        /// </summary>
        public List<secGeoZipCodeItem> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
            {
                return GetBy(strWhere, contextRequest);
            }
            else
            {
                return GetBy(strWhere, contextRequest, "");
            }
        }

        /// <summary>
        /// Same choice as the overload above, but each branch starts from a new ContextRequest.
        /// </summary>
        public List<secGeoZipCodeItem> GetBy(string strWhere, bool loadRelations)
        {
            if (!loadRelations)
            {
                return GetBy(strWhere, new ContextRequest());
            }
            else
            {
                return GetBy(strWhere, new ContextRequest(), "");
            }
        }

        /// <summary>
        /// Filters with a typed equality lambda instead of the string filter; the lambda overload
        /// it calls attaches user and company.
        /// </summary>
        public secGeoZipCodeItem GetByKey(Guid guidGeoZipCodeItem, params Expression<Func<secGeoZipCodeItem, object>>[] includes)
        {
            var filterExpressionString = $"GuidGeoZipCodeItem = Guid(\"{guidGeoZipCodeItem.ToString()}\")";
    	 	Expression<Func<secGeoZipCodeItem, bool>> firstLambda = p => p.GuidGeoZipCodeItem == guidGeoZipCodeItem;
            return GetBy(firstLambda, includes).FirstOrDefault();
        }

        /// <summary>
        /// Uses the string filter and the comma-separated include list.
        /// </summary>
        public secGeoZipCodeItem GetByKey(Guid guidGeoZipCodeItem, string includes)
        {
            var filterExpressionString = $"GuidGeoZipCodeItem = Guid(\"{guidGeoZipCodeItem.ToString()}\")";
            return GetBy(filterExpressionString, includes).FirstOrDefault();
        }

        public secGeoZipCodeItem GetByKey(Guid guidGeoZipCodeItem, string usemode, string includes)
        {
            return GetByKey(guidGeoZipCodeItem, usemode, null, includes);
        }

        /// <summary>
        /// A caller-supplied context keeps its own UseMode and FilterExpressionString, and only
        /// IsByKey is forced, so its CustomQuery must already exist.
        /// </summary>
        public secGeoZipCodeItem GetByKey(Guid guidGeoZipCodeItem, string usemode, ContextRequest context, string includes)
        {
            var filterExpressionString = $"GuidGeoZipCodeItem = Guid(\"{guidGeoZipCodeItem.ToString()}\")";
            // A missing context gets a new request marked as a by-key query, with this key's
            // filter and the given use mode.
            if (context == null)
            {
                context = new ContextRequest();
                context.CustomQuery = new CustomQuery();
                context.CustomQuery.IsByKey = true; 
                context.CustomQuery.FilterExpressionString = filterExpressionString;
                context.UseMode = usemode;
            }

            // Set again so a caller-supplied context is also treated as a by-key query.
            context.CustomQuery.IsByKey = true;
            return GetBy(filterExpressionString, context, includes).FirstOrDefault();
        }

		/// <summary>
		/// Paging without order or sort direction; both are passed on as null.
		/// </summary>
		public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, int? pageSize, int? page)
        {
        	 return GetBy(predicate, pageSize, page, null, null);
        } 

		public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, ContextRequest contextRequest)
        {
        	 return GetBy(predicate, contextRequest, "");
        }  

        /// <summary>
        /// Turns each include lambda into its string form and joins them with commas, so two
        /// includes give "A,B". A null array gives an empty string, and the call continues with no
        /// includes.
        /// </summary>
        public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secGeoZipCodeItem, object>>[] includes)
        {

			 var stringIncludes = new StringBuilder();
             if(includes != null)
             {            
			     foreach (var p in includes)
				 {
					  if(stringIncludes.Length > 0)
					  {
						 stringIncludes.Append(",");
					  }
					  stringIncludes.Append(SOLLAVO.Core.Linq.Utils.IncludeToString<secGeoZipCodeItem>(p));
				 }
			 }

        	 return GetBy(predicate, contextRequest, stringIncludes.ToString());
        } 

        /// <summary>
        /// The request gets an empty filter string and no user or company, so scoping depends only
        /// on what the base class does with an unscoped request.
        /// </summary>
        public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, string includes)
        {
        	var contextRequest = new ContextRequest();
	        contextRequest.CustomQuery = new CustomQuery();
	        contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }   
    
        /// <summary>
        /// Copies user and company from the ambient context unless security restrictions are
        /// prevented.
        /// </summary>
        public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, params Expression<Func<secGeoZipCodeItem, object>>[] includes)
        {
          	var contextRequest = new ContextRequest();
	        contextRequest.CustomQuery = new CustomQuery();
            if (!preventSecurityRestrictions)
            {
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company;
            }            

	        contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }  

		public bool DisableCache { get; set; }

		/// <summary>
		/// Disposes its context after the base call returns the materialised list; useMode is fixed
		/// to "secGeoCountry" and the other base arguments start empty or false.
		/// </summary>
		public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, ContextRequest contextRequest, string includes)
		{
			using(EFContext context = new EFContext())
			{
				var useMode = "secGeoCountry";
				var includesList = new List<string>();
			
				// A null predicate becomes the always-true LinqKit starter, so the query returns
				// all rows allowed by the request.
				if (predicate == null)
				{
					predicate = PredicateBuilder.New<secGeoZipCodeItem>(true);
				}

				string filter = null;
				Expression<Func<secGeoZipCodeItem, bool>> filterPredicate = null;
				var useCacheLocal = false;
				string asQueryableQuery = null;
				Expression<Func<secGeoZipCodeItem, bool>> selectQuery = null;

 				// Get list
				return GetBy(context, predicate, contextRequest, includes, useMode, includesList, asQueryableQuery, filter, useCacheLocal, filterPredicate, selectQuery);
			}
		}

		public List<secGeoZipCodeItem> GetBy(string predicateString, ContextRequest contextRequest, string includes)
		{
			// Unlike the lambda path, this one builds the EFContext from the request itself.
			using(EFContext context = new EFContext(contextRequest))
			{
 				var function = "";
				var useMode = "secGeoCountry";
				var includesList = new List<string>();
				string filterString = null;
				string filter = null;
				bool useCacheLocal = false;
				string asQueryableQuery = null;
				string filterAfterquery = null;

	
				// Get list
				return GetBy(context, predicateString, contextRequest, includes, useMode,  includesList, asQueryableQuery, filterString, useCacheLocal, filter, filterAfterquery, function);
			}
		}
    
		
		/// <summary>
		/// Splits fields on commas with no trimming or removal of empties, so "a, b" gives "a" and
		/// " b". A null fields string throws before the base summary runs, and the base receives a
		/// blank item.
		/// </summary>
		public secGeoZipCodeItem GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
				
				var method = "";
				List<string> includesList = new List<string>();
				string filter = null;
				string filterAfterquery = null;
				bool useCache = false;
				string queryResult = null;
				string asQueryableQuery =  null; 
 

				// Get list
				return GetSummaryOperation(context, new secGeoZipCodeItem(), function,  filterString, usemode, queryResult, filter, useCache, filterAfterquery, asQueryableQuery,  method, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());
			}
        }

 
		/// <summary>
		/// Prepares the CustomQuery in place: default properties, the key, the order-by column, and
		/// SelectedFields with the dynamic LINQ selector for each property.
		/// </summary>
		protected override void QueryBuild(string predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest  contextRequest, string method, List<string> includesList)
		{
		 
			// Defaults apply only when the caller gave no SpecificProperties; a caller list is
			// kept as it is, even if it leaves out the country navigation.
			if(contextRequest.CustomQuery.SpecificProperties.Count == 0)
			{
		 
        		contextRequest.CustomQuery.SpecificProperties.Add(secGeoZipCodeItem.PropertyNames.ZipCode);
		 
        		contextRequest.CustomQuery.SpecificProperties.Add(secGeoZipCodeItem.PropertyNames.SyncDate);
		 
        		contextRequest.CustomQuery.SpecificProperties.Add(secGeoZipCodeItem.PropertyNames.CountryCode);
		 
        		contextRequest.CustomQuery.SpecificProperties.Add(secGeoZipCodeItem.PropertyNames.GuidCountry);
        		contextRequest.CustomQuery.SpecificProperties.Add(secGeoZipCodeItem.PropertyNames.secGeoCountry);

			}

			// List and sum queries always need the key in the projection, and also any property
			// they sort by.
			if(method == "getby" || method == "sum")
			{
				if(!contextRequest.CustomQuery.SpecificProperties.Contains("GuidGeoZipCodeItem"))
				{
					// the id only is neccesary when the query is from getBy, sum
					contextRequest.CustomQuery.SpecificProperties.Add("GuidGeoZipCodeItem");
				}

				// Only the root segment of a dotted sort path is added: OrderBy
				// "secGeoCountry.ISO_CODE" adds "secGeoCountry" when that name is not already in
				// the list.
				if(!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
				{
					var existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
					if(contextRequest.CustomQuery.OrderBy.Contains("."))
					{
						existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."), StringSplitOptions.None)[0];
					}
					
					if(!contextRequest.CustomQuery.SpecificProperties.Exists(p=> p == existPropertyOrderBy))
					{
						contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
					}
				}

		 
			}

		  
			var isForDetails = contextRequest.IsFromUI("secGeoZipCodeItems", UIActions.GetForDetails, contextRequest);

			var filterExpressionString = predicate + filter.GetFilterComplete();

			var haveFilter = !string.IsNullOrEmpty(filterExpressionString);

			var isSumMethod = method == "sum"; 



			// Fill SelectedFields into contextRequest
			if(contextRequest.CustomQuery.SelectedFields.Count == 0)
			{
			 	// SelectedFields are built only when empty. Each property selects itself by name,
			 	// except the country navigation.
			 	foreach (var property in contextRequest.CustomQuery.SpecificProperties)
				{
					var selectField = property; 
					// If the country is requested as an include, the whole navigation is selected.
					// Otherwise a trimmed secGeoCountry is projected.
					if(property == "secGeoCountry")
					{
						if(includesList.Contains(property))
						{
							selectField = "it.secGeoCountry as secGeoCountry";
						}
						else
						{
							// The trimmed country carries only GuidCountry and ISO_CODE, and is
							// null for rows with no country, so the projection never dereferences
							// a missing navigation.
							selectField = "iif(it.secGeoCountry != null, new secGeoCountry(it.secGeoCountry.GuidCountry, it.secGeoCountry.ISO_CODE), null) as secGeoCountry";
						}

					}
					contextRequest.CustomQuery.SelectedFields.Add(new SOLLAVO.Core.BR.SelectedField{
						Name = property,
						Linq = selectField
					});

					// Removing already-projected properties from includesList stops the loop below
					// from selecting them a second time as "it.X as X".
					if(method == "getby" || method == "sum")
					{
						if(includesList.Contains(property))
						{
							includesList.Remove(property);
						}		 
					}
				} 
				
			}

			if(method == "getby" || method == "sum")
			{
				// En el caso que queden objetos fuera de SpecificProperties, estan seran incluidos mediante el "Includes" de LINQ, todo existente en este array
				// se incluira incondicionalmente
				foreach (var itemInclude in includesList.Where(p=> !string.IsNullOrEmpty(p)))
				{
					// Every include still left adds a field such as "it.Foo as Foo". If
					// SelectedFields were preset by the caller, no removal happened above, so all
					// includes are added here.
					contextRequest.CustomQuery.SelectedFields.Add(new SOLLAVO.Core.BR.SelectedField{
						Name = itemInclude,
						Linq = $"it.{itemInclude} as {itemInclude}"
					});	
				}   
			}

			SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> br = null;

			if(br != null)
			{
				contextRequest = br.ContextRequest;
			}

		} 	   


		/// <summary>
		/// With relations on, the include string is "secGeoZipCodes".
		/// </summary>
		public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        {
            if (!loadRelations)
            {
                return GetBy(predicate, contextRequest);
            }
            else
            {
                return GetBy(predicate, contextRequest, "secGeoZipCodes");
            }
        }   
            
        /// <summary>
        /// Builds the request only from paging and sort values, with no user or company, then runs
        /// the lambda path with no includes.
        /// </summary>
        public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
           ContextRequest contextRequest = new ContextRequest()
		   {
		        CustomQuery = new CustomQuery()
				{
				    Page = page,
				    PageSize = pageSize,
				    OrderBy = orderBy,
				    SortDirection = sortDirection
				}
		   };
           return GetBy(predicate, contextRequest);
        }  

        /// <summary>
        /// Besides user and company, this overload also copies the whole CurrentContext onto the
        /// request and sets a null filter string.
        /// </summary>
        public List<secGeoZipCodeItem> GetBy(Expression<Func<secGeoZipCodeItem, bool>> predicate)
        {
            var contextRequest = new ContextRequest();
	        contextRequest.CustomQuery = new CustomQuery();

            if (!preventSecurityRestrictions)
            {
                contextRequest.CurrentContext = Context.CurrentContext;
                contextRequest.User = Context.CurrentContext.User;
                contextRequest.Company = Context.CurrentContext.Company; 
            }            
            
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");
        }
    

		/// <summary>
		/// Only the part after the first "|" is free text: "x|abc" searches "abc", and any further
		/// "|" segments are ignored. A filter without "|", or with nothing after it, yields "". A
		/// null filter throws.
		/// </summary>
		protected override string GetSpecificFilter(string filter, ContextRequest contextRequest) 
		{ 
			var specialFilter = "";  
			var freeText = string.Empty;
			// For "x|abc" the result is ZipCode.Contains("abc") OR CountryCode.Contains("abc") OR
			// it.secGeoCountry.ISO_CODE.Contains("abc").
			if(filter.Contains("|"))
			{
				freeText = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];
			} 

			// Free search text
			if(!string.IsNullOrEmpty(freeText))
			{ 
				StringBuilder expressionFilterFreeText = new StringBuilder();
				var arrayFilter = EscapeFilterLiteral(freeText);
				// The escaped text goes into every clause, so a quote in the search cannot end the
				// string literal early.
				expressionFilterFreeText.Append(string.Format("ZipCode.Contains(\"{0}\")", arrayFilter));
				expressionFilterFreeText.Append(" OR ");
				expressionFilterFreeText.Append(string.Format("CountryCode.Contains(\"{0}\")", arrayFilter));
				expressionFilterFreeText.Append(" OR ");
				expressionFilterFreeText.Append(string.Format("it.secGeoCountry.ISO_CODE.Contains(\"{0}\")", arrayFilter));

 
				specialFilter += $"{expressionFilterFreeText}";
 
			}
 
            
			return specialFilter;
		}

		/// <summary>
		/// Backslashes are doubled first so the backslashes added for quotes are not doubled again:
		/// a"b becomes a\"b, and a\b becomes a\\b.
		/// </summary>
		private static string EscapeFilterLiteral(string value)
		{
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

 


 
        public List<secGeoZipCodeItem> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams) 
		{
			return GetBy(filter,  pageSize,  page,  orderBy,  orderDir,   null, extraParams);
		}

        public List<secGeoZipCodeItem> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams) 
		{
			return GetBy(filter,  pageSize,  page,  orderBy,  orderDir,   usemode, null, extraParams);
		}

		/// <summary>
		/// Turns UI-style paging and sorting arguments into a request. ExtraParams, order,
		/// direction, page and page size overwrite whatever the given context already held.
		/// </summary>
		public List<secGeoZipCodeItem> GetBy(string filter, 	 int? pageSize, 	 int? page, 	 string orderBy, 	 string orderDir, 	 string usemode, 	ContextRequest context, params object[] extraParams ) 
		{
			// With no sort column, results are ordered by ZipCode.
			if (string.IsNullOrEmpty(orderBy))
			{
				orderBy = "ZipCode"; 
			}

			var direction = SortDirection.Ascending;

			// Only the exact lowercase "desc" sorts descending; "DESC" or any other value stays
			// ascending.
			if (!string.IsNullOrEmpty(orderDir) && orderDir == "desc")
			{
				direction = SortDirection.Descending;
			}

			if(context == null)
			{
				context = new ContextRequest();
			}

			// A use mode already on the context wins over the argument.
			if(context.UseMode == null && usemode != null)
			{
				context.UseMode = usemode;
			}
			 

            if (context.CustomQuery == null)
            {
                context.CustomQuery = new CustomQuery();
            }

			// Extra parameters, such as the key arrays passed by Delete and UpdateAssociation,
			// travel to the base query in CustomQuery.ExtraParams.
			context.CustomQuery.ExtraParams = extraParams;
			context.CustomQuery.OrderBy = orderBy;
			context.CustomQuery.SortDirection = direction;
			context.CustomQuery.Page = page; 
			context.CustomQuery.PageSize = pageSize;

 		    // This check only runs when the request has no CurrentContext. User and company then
 		    // come from the ambient context, and the call throws if that context, its user or its
 		    // company is missing.
 		    if(!preventSecurityRestrictions && context.CurrentContext == null)
			{
					// Sino hay current context lo leemos de este
					if(SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null )
					{
					    context.User = SOLLAVO.Core.My.Context.CurrentContext.User;
						context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
					}
					else
					{
						throw new Exception("The security rule require a specific user and company");
					}
			}
 

			return GetBy(filter, context);

		}

		/// <summary>
		/// Central string-filter entry: makes sure user and company are present when security
		/// applies, stores strWhere as the filter string and runs without includes.
		/// </summary>
		public List<secGeoZipCodeItem> GetBy(string strWhere, ContextRequest contextRequest)
		{
			strWhere.Replace("*extraFreeText*", "").Replace("()", "");
 			// A null request is replaced by a new one whose CustomQuery is created if the
 			// constructor left it null.
 			if(contextRequest == null)
			{
				contextRequest  = new ContextRequest();
				if(contextRequest.CustomQuery == null)
				{
					contextRequest.CustomQuery = new CustomQuery();  
				}

			}

			// User or company missing on the request are filled from the ambient context together;
			// if either ambient value is missing, the call throws.
			if(!preventSecurityRestrictions)
			{
				// Sino hay current context lo leemos de este
				if(contextRequest.User == null || contextRequest.Company == null)
				{
					if(SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null )
					{
					   contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
					   contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
					}
					else
					{
						throw new Exception("The security rule require a specific User and Company ");
					}
				}
			}
			
			// A caller-supplied request must already have a CustomQuery here.
			contextRequest.CustomQuery.FilterExpressionString = strWhere;
			return GetBy(strWhere, contextRequest, "");
 		}

		/// <summary>
		/// Passes null includes and no user or company.
		/// </summary>
		public List<secGeoZipCodeItem> GetBy(string strWhere) 
		{
  			var contextRequest = new ContextRequest();
	        contextRequest.CustomQuery = new CustomQuery();
			contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, null);
		}
 
 
		public List<secGeoZipCodeItem> GetBy(string strWhere, string includes)
  		{ 
			
			var contextRequest = new ContextRequest();
	        contextRequest.CustomQuery = new CustomQuery();
			contextRequest.CustomQuery.FilterExpressionString = strWhere;
 			return GetBy(strWhere, contextRequest, includes);
		}

		// CREATE 


		public secGeoZipCodeItem Create(secGeoZipCodeItem entity)
		{   
			// Uses the ambient user and company for the single-item create.
			var contextRequest = new ContextRequest();
			contextRequest.User = Context.CurrentContext.User;
			contextRequest.Company = Context.CurrentContext.Company;
            return Create(entity, contextRequest);
		}

		/// <summary>
		/// Copies the scalar fields into a fresh entity, assigns a key if needed, adds it to a new
		/// context and hands it to the base Create with this class's app and entity keys.
		/// </summary>
		public secGeoZipCodeItem Create(secGeoZipCodeItem entity, ContextRequest contextRequest)
		{   
			var returnBrEvent = false;

			if(contextRequest != null && contextRequest.PreventInterceptors )
			{
                returnBrEvent = true; 
			}

			using(EFContext context = new EFContext())
			{
				secGeoZipCodeItem newEntity = new secGeoZipCodeItem();
				
				SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> br = null;

				if(br != null && br.Cancel)
				{
					this.context = null; 
					return br.Item;
				}   	
				// An empty key gets a sequential UUID, written back into the caller's object so
				// the returned entity carries the new key.
				if(entity.GuidGeoZipCodeItem == Guid.Empty)
				{
					entity.GuidGeoZipCodeItem = Utilities.UUID.NewSequential(); 
				}  
				 
				// Only the key and scalar columns are copied; the secGeoCountry navigation is not,
				// so the link to a country depends on GuidCountry alone.
				newEntity.GuidGeoZipCodeItem = entity.GuidGeoZipCodeItem;
				newEntity.GuidGeoZipCodeItem = entity.GuidGeoZipCodeItem;
				newEntity.ZipCode = entity.ZipCode;
				newEntity.SyncDate = entity.SyncDate;
				newEntity.CountryCode = entity.CountryCode;
				newEntity.GuidCountry = entity.GuidCountry;

				
				// The copy, not the caller's object, is the instance tracked by this context.
				context.secGeoZipCodeItems.Add(newEntity);

				
				// The base Create receives the tracked copy, the context and the request; the save
				// happens there, not in this method.
				Create(newEntity, context, "secGeoZipCodeItem", "SOLLAVOCoreSecurity", contextRequest);

				// Moverlo despues del Create para tener la key en caso de secuencial
				if( contextRequest != null && contextRequest.PreventInterceptors )
				{
                    returnBrEvent = true; 
				}		

				if(br != null && br.Item != null)
				{
					return br.Item;
				}
				else
				{
					// Returns the caller's object, which now holds the key that was assigned.
					return entity; 
				}	 
			}	
			 
		}
		 
		/// <summary>
		/// Scopes the list create to the ambient user and company.
		/// </summary>
		public void Create(List<secGeoZipCodeItem> entities)
		{
        	var contextRequest = new ContextRequest();
	    	contextRequest.User = Context.CurrentContext.User;
	 		contextRequest.Company = Context.CurrentContext.Company;
			Create(entities, contextRequest);
		}

		/// <summary>
		/// Each item goes through the single-item Create with its own EFContext; no transaction
		/// wraps the loop here, and an exception stops it at the failing item.
		/// </summary>
		public void Create(List<secGeoZipCodeItem> entities, ContextRequest contextRequest)
		{

			foreach (var entity in entities)
			{ 	
                Create(entity, contextRequest);
			}	 
		}
		
		/// <summary>
		/// Bulk path that skips the per-item Create. actionKey "c" inserts, "u" updates, and any
		/// other value, such as "cu", does an insert-or-update.
		/// </summary>
		private void CreateOrUpdateBulk(List<secGeoZipCodeItem> entities, string actionKey, ContextRequest contextRequest)
		{
 

			// An empty list returns before any context is opened.
			if(entities.Count() > 0) 
			{ 

				var returnBrEvent = false;

				if(contextRequest != null && contextRequest.PreventInterceptors)
				{
					returnBrEvent = true;
				}  

				// Keys and foreign keys are fixed on the caller's objects before the bulk call, so
				// those objects keep the changes.
				foreach (var entity in entities)
				{
					
						if(entity.GuidGeoZipCodeItem == Guid.Empty)
						{
							entity.GuidGeoZipCodeItem = Utilities.UUID.NewSequential(); 
						}  

				    // Actualizar las propiedades ExtraInfo de los id que vengan en Guid
					if(entity.secGeoCountry != null)
					{
						// A set country navigation overrides GuidCountry, because the bulk
						// operations write the scalar column.
						entity.GuidCountry = entity.secGeoCountry.GuidCountry; 
		
					}
 
				}
 

				using(EFContext context = new EFContext())
				{
					// The bulk calls run on the EFCore.BulkExtensions context extensions and need
					// no SaveChanges.
					if(actionKey == "c")
					{ 
                    	context.BulkInsert(entities);
					}
					else if(actionKey == "u")
					{ 
                    	context.BulkUpdate(entities);
					}
					else
					{
						context.BulkInsertOrUpdate(entities);
					}
								
					
					 
				}
			}
	
		}

		/// <summary>
		/// The "cu" key takes the insert-or-update branch.
		/// </summary>
		public void CreateOrUpdateBulk(List<secGeoZipCodeItem> entities, ContextRequest contextRequest)
		{
			 CreateOrUpdateBulk(entities, "cu", contextRequest);
		}

		/// <summary>
		/// The "c" key takes the plain bulk insert branch.
		/// </summary>
		public void CreateBulk(List<secGeoZipCodeItem> entities, ContextRequest contextRequest)
		{
			  CreateOrUpdateBulk(entities, "c", contextRequest);
		}

		// UPDATE

		public void UpdateAgile(secGeoZipCodeItem item, params string[] fields)
		{
			// Updates only the named fields without a request.
			UpdateAgile(item, null, fields);
		}

		/// <summary>
		/// Hands a partial update of the named fields to the base UpdateAgile inside a new context;
		/// a null fields array throws at ToList.
		/// </summary>
		public void UpdateAgile(secGeoZipCodeItem item, ContextRequest contextRequest, params string[] fields)
		{
			ContextRequest contextRequestCopy = null;

			if(contextRequest != null)
			{
				// The base call receives a copy from BuildContextRequestCopySafe, or null when no
				// request was given.
				contextRequestCopy = Context.BuildContextRequestCopySafe(contextRequest);
			}

			bool returnBrEvent = false;



			if(contextRequest?.PreventInterceptors == true)
			{
                returnBrEvent = true; 
			}

			SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> br = null;

			if(br != null && br.Cancel)
            {
				return;
			}
				
			using(EFContext context = new EFContext())
			{
				base.UpdateAgile(item, context, contextRequestCopy, fields.ToList()); 
			} 
		}

		

		/// <summary>
		/// The field names travel in SpecificProperties of the request handed to UpdateBulk and
		/// then to the base BulkUpdate.
		/// </summary>
		public void UpdateBulk(List<secGeoZipCodeItem> items, params string[] fields)
		{
        	ContextRequest contextRequest = new ContextRequest();
			contextRequest.CustomQuery = new CustomQuery();
			foreach(var field in fields)
			{
			    contextRequest.CustomQuery.SpecificProperties.Add(field);
			}
			UpdateBulk(items, contextRequest);
		}


		/// <summary>
		/// Deletes by key only: each input is replaced by a stub holding just GuidGeoZipCodeItem
		/// and marked Deleted, so the other values of the inputs are ignored.
		/// </summary>
		public void DeleteBulk(List<secGeoZipCodeItem> entities, ContextRequest contextRequest = null)
		{

			using(var context = new EFContext())
			{
				foreach(var item in entities)
				{
					// Two inputs with the same key make EF Core refuse to track the second stub,
					// and the call throws before anything is saved.
					var entity = new secGeoZipCodeItem{GuidGeoZipCodeItem = item.GuidGeoZipCodeItem};
					context.Entry(entity).State = EntityState.Deleted; 
				}
         		// All deletes go out in one SaveChanges, whose return value is the number of rows
         		// EF reports as affected.
         		int count = context.SaveChanges();

				// A count that differs from the list size is only logged; the method does not
				// throw.
				if(count != entities.Count)
				{
					EventLog.Error($"Has been changed {count.ToString()} items but the expected value is: {entities.Count.ToString()}" );
				}
				 
            }

		}

		/// <summary>
		/// Bulk update keyed on GuidGeoZipCodeItem; an empty list opens no context.
		/// </summary>
		public void UpdateBulk(List<secGeoZipCodeItem> items, ContextRequest contextRequest)
		{
 
			if(items.Count() > 0) 
			{ 
				foreach (var entity in items)
				{
					// Actualizar el ID en caso que sea un object
					if(entity.secGeoCountry != null)
					{
						// Same foreign-key sync as the bulk create: a set navigation wins over
						// GuidCountry.
						entity.GuidCountry = entity.secGeoCountry.GuidCountry; 
		
					}

				}
 
				using(EFContext context = new EFContext())
				{
                    // The request's SpecificProperties, filled by the fields overload, reach the
                    // base BulkUpdate along with the key column name.
                    BulkUpdate(context, items, contextRequest, "GuidGeoZipCodeItem");
					
					 
				}
			}
		}

        /// <summary>
        /// Uses the ambient user and company.
        /// </summary>
        public secGeoZipCodeItem Update(secGeoZipCodeItem entity)
        {
			var contextRequest = new ContextRequest();
			contextRequest.User = Context.CurrentContext.User;
			contextRequest.Company = Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }

		/// <summary>
		/// Full update: loads the stored row by key, copies the incoming values onto it and saves
		/// in one new context.
		/// </summary>
		public secGeoZipCodeItem Update(secGeoZipCodeItem entity, ContextRequest contextRequest)
		{    
			if(contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.User = Context.CurrentContext.User;
				contextRequest.Company = Context.CurrentContext.Company;
			}
 
			using(EFContext context = new EFContext())
			{
				SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> br = null;
				bool returnBrEvent = false;
				if(contextRequest != null && contextRequest.PreventInterceptors)
				{
					returnBrEvent = true; 
				}
				
				if(br != null && br.Cancel)
				{
					return br.Item;
				}	

				var oldContext = contextRequest.CopySafe();
				oldContext.CustomQuery.IncludeDeleted = true;
                oldContext.CustomQuery.IncludeAllCompanies = true;
                oldContext.PreventInterceptors = true;
				secGeoZipCodeItemsBR securityBR = new secGeoZipCodeItemsBR(true); 

  				// When no row has this key, oldItem is null and the Entry call on the next line
  				// throws.
  				var oldItem = context.secGeoZipCodeItems.FirstOrDefault(p=> p.GuidGeoZipCodeItem == entity.GuidGeoZipCodeItem);
				// SetValues copies properties matched by name from the incoming object onto the
				// tracked row, so only changed columns are marked modified; navigation objects are
				// not copied.
				context.Entry(oldItem).CurrentValues.SetValues(entity);
 
				context.SaveChanges();
				 
 				// Returns the caller's object, not the tracked row.
 				return entity;
			}  
		}

        // SAVE
        public secGeoZipCodeItem Save(secGeoZipCodeItem entity)
        {
			// Save always inserts through Create, whatever the key on the entity.
			return Create(entity);
		}

		// SAVE
        public int Save(List<secGeoZipCodeItem> entities)
        {
			// Returns the size of the input list, not a count read back from the database.
			Create(entities);
			return entities.Count;
		}

		// DELETE
        public void Delete(secGeoZipCodeItem entity)
        {
			// Goes through the list delete with a null request.
			Delete(entity, null);
		}

		// DELETE
        public void Delete(secGeoZipCodeItem entity, ContextRequest contextRequest)
        {
			var entities = new List<secGeoZipCodeItem>();
			entities.Add(entity);
			Delete(entities, contextRequest); 
		}

		/// <summary>
		/// Finds the rows with GetBy and deletes them. The key array rides as extra parameters, and
		/// the new rules object has security active, so a request without CurrentContext needs an
		/// ambient user and company.
		/// </summary>
		public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
		{
  			var br = new secGeoZipCodeItemsBR();
			// All paging and ordering arguments are null, so GetBy sorts by ZipCode ascending.
			var result = br.GetBy(query, null, null, null, null, null, contextRequest, guids);
			Delete(result, contextRequest);
		}
        /// <summary>
        /// Deletes one item in its own context and saves at once. The entity only needs a correct
        /// key, because it is attached as Deleted rather than loaded.
        /// </summary>
        public void Delete(secGeoZipCodeItem entity, ContextRequest contextRequest, SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> br = null)
        {
 			
			using(var context = new EFContext())
			{
  
				SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> auxBrEvents = null;

				var entities = new List<secGeoZipCodeItem>();
				entities.Add(entity);
				
				if(br == null || !br.PreventPartialPropagate)
				{  
					if(br != null)
					{
                        br.Item = entity;
					}
				}
				if(auxBrEvents != null && auxBrEvents.Cancel)
				{
					this.context = null;
					return;
				}

                // Marking an untracked entity Deleted attaches it, and SaveChanges issues the
                // delete by its key.
                context.Entry(entity).State = EntityState.Deleted;

                context.SaveChanges();

				if(br == null || !br.PreventPartialPropagate)
				{ 
					if(auxBrEvents == null)
					{
						auxBrEvents = new SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem>{ContextRequest = contextRequest, Item = entity, Items = null };
					}
				}
			}   
        }

		/// <summary>
		/// Deletes the list one item at a time, sharing one event-args object across the whole
		/// call.
		/// </summary>
		public void Delete(List<secGeoZipCodeItem> entities, ContextRequest contextRequest = null)
        {  

            // cancelar la operación

			SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> auxBrEventBulk = null;
            if (auxBrEventBulk != null && auxBrEventBulk.Cancel)
            {
				context = null;
                return;
            }

			// Gestion de contextos para las interceptors

			SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem> br = new SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem>();

  			if (auxBrEventBulk != null)
			{
				br = auxBrEventBulk;
			}
			else 
			{
				// Item is set only for a single-entity call: with one entity it is that entity,
				// and with three it is null, while Items always holds the full list.
				br = new SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem>{ContextRequest = contextRequest, Item  = entities.Count == 1 ? entities[0] : null, Items = entities};
			}
			 
			
			// procesamiento normal para un item en concreto
			foreach (var entity in entities)
			{
				// A failure on one item is logged through EventLog.Error and the loop goes on, so
				// the caller gets no exception and the other items are still deleted.
				try 
				{   				
					
					Delete(entity, contextRequest, br);

				}
				catch(Exception ex)
				{
					EventLog.Error(ex);		
				}

			}


            // marcar el evento anterior como fin de la llamada la primera vez

			if(auxBrEventBulk == null)
			{
				auxBrEventBulk = new SOLLAVO.Core.BR.BusinessRulesEventArgs<secGeoZipCodeItem>{ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities};
			}  
        }

		// GetCount
        public int GetCount(Expression<Func<secGeoZipCodeItem, bool>> predicate)
        {
			// Scopes the count to the ambient user and company.
			var contextRequest = new ContextRequest();
			contextRequest.User = Context.CurrentContext.User;
			contextRequest.Company = Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

		/// <summary>
		/// Counts on the DbSet with LINQ rather than through the base string-filter path; a null
		/// predicate counts every row.
		/// </summary>
		public int GetCount(Expression<Func<secGeoZipCodeItem, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
				if (predicate == null)
				{
					predicate = PredicateBuilder.New<secGeoZipCodeItem>(true);
				}
				// AsExpandable, from LinqKit, lets predicates built with PredicateBuilder be
				// translated by EF.
				return context.secGeoZipCodeItems.AsQueryable().AsExpandable().Count(predicate);
            }
        }


		/// <summary>
		/// Passes a null use mode.
		/// </summary>
		public int GetCount(string predicate, ContextRequest contextRequest)
		{
			return GetCount(predicate, null, contextRequest);
		}

		public int GetCount(string predicate)
		{
			var contextRequest = new ContextRequest();
			contextRequest.User = Context.CurrentContext.User;
			contextRequest.Company = Context.CurrentContext.Company;
			return GetCount(predicate, contextRequest);
		}

		public int GetCount(string predicate, string usemode)
		{
			var contextRequest = new ContextRequest();
			contextRequest.User = Context.CurrentContext.User;
			contextRequest.Company = Context.CurrentContext.Company;
			return GetCount(predicate, usemode, contextRequest);
		}

		/// <summary>
		/// String-filter count, done by the base GetCount with empty or false defaults and a
		/// context that is disposed once the count returns.
		/// </summary>
		public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
		{
			using(EFContext context = new EFContext())
			{
				var function = "";
				var includesList = new List<string>();
				string filter = null;
				string extraCriteria = null;
				bool useCache = false;
				string asQueryableQuery = null;
				string asQueryableResult = null;

				// Get list
				return GetCount(context, predicate, usemode, contextRequest, includesList, asQueryableResult, filter, useCache, extraCriteria, asQueryableQuery, function);
       		}
		}

        /// <summary>
        /// Counts all rows through the ambient-scoped lambda overload.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }
         
        /// <summary>
        /// For each item matched by query and ids, either creates a related child record or sets or
        /// clears a single related item, using reflection over EntityInfoAttribute metadata. The
        /// module comes from the "area" route or query value of the request.
        /// </summary>
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
			var resutl = GetBy(query, null, null, null, null, null, contextRequest, ids);
			var area = SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area");
			var module = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey(area);
			foreach(var item in resutl)
			{
				Guid? relationValueGuid = null;
				// A non-empty relationValue must be a valid GUID, or Guid.Parse throws; empty or
				// null means clear the relation.
				if (!string.IsNullOrEmpty(relationValue))
				{
				    relationValueGuid = Guid.Parse(relationValue);
				}	
				// A dotted relation must look like "Child.Key|ForceKey": Child is a list property
				// on the item, Key receives the item's own key, and ForceKey receives
				// relationValue. Without the "|" part, levels[1] throws.
				if(relation.Contains(".")) 
				{
       				// Nested items
					var levels = relation.Split(char.Parse("|"), StringSplitOptions.None);

                 	var relations = levels[0].Split(char.Parse("."), StringSplitOptions.None);
                 	var childRelation = relations[0];
                
                 	var childRelationKey = relations[1];

                 	var forceUpdateRelationKey = levels[1];
                    // The child type is the element type of the list property named Child.
                    var itemChildType = SOLLAVO.Core.Entities.Utils.GetTypeFromList(item.GetType().GetProperty(childRelation));

                 	
                 	var instanceItemChild = Activator.CreateInstance(itemChildType);
                 

                 	PropertyInfo prop = instanceItemChild.GetType().GetProperty(childRelationKey);

					EntityInfoAttribute attribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(itemChildType);  

                 	PropertyInfo forceUpdateProp = instanceItemChild.GetType().GetProperty(forceUpdateRelationKey);
 
                 	// Check info of instance item child

                 	if(prop != null && attribute != null && forceUpdateProp != null)
                 	{
                        // Set the attribute
                     	var mainItemRelationAttribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
                     

                        // The item's own key value is read through the PropertyKeyName from the
                        // item type's EntityInfoAttribute.
                        var mainItemId = item.GetType().GetProperty(mainItemRelationAttribute.PropertyKeyName).GetValue(item);

                      	if(mainItemId != null)
                      	{
                            prop.SetValue(instanceItemChild, mainItemId);
                      	}
 
                      	// Parses relationValue again here, so an empty value throws on this nested
                      	// path.
                      	forceUpdateProp.SetValue(instanceItemChild, Guid.Parse(relationValue));

                    	// The child type must declare static EntityName and EntitySetName fields,
                    	// read by reflection, to route the create.
                    	var entityNameNestedItem = instanceItemChild.GetType().GetField("EntityName").GetValue(null);
                    	var entitySetNameNestedItem = instanceItemChild.GetType().GetField("EntitySetName").GetValue(null);
                    	
                    	
                       	// Creates the child through Integration in the namespace of the module
                       	// resolved from the area.
                       	Integration.CreateItemFromApp(entityNameNestedItem.ToString(), entitySetNameNestedItem.ToString(), module.ModuleNamespace, instanceItemChild, contextRequest);
                   }
		
				}  
				else
				{
					// Without a dot, relation names a single navigation property on the item, such
					// as secGeoCountry.
					var mainPropType = item.GetType().GetProperty(relation);
					// Only navigation types carrying EntityInfoAttribute are handled; for others
					// nothing is changed or saved.
					EntityInfoAttribute attribute = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(mainPropType.PropertyType);
					 
					if(attribute != null)
					{
						var instanceChild = Activator.CreateInstance(mainPropType.PropertyType);
						// With a value, a new stub of the related type is given the key, set as
						// the navigation, and copied to any item property named like that key.
						if(relationValueGuid != null)
						{
							mainPropType.PropertyType.GetProperty(attribute.PropertyKeyName).SetValue(instanceChild, relationValueGuid);
							item.GetType().GetProperty(relation).SetValue(item, instanceChild);
							// The foreign key property on the item is set only if a property with
							// the related key's name exists.
							item.GetType().GetProperty(attribute.PropertyKeyName)?.SetValue(item, relationValueGuid);
						}
						else
						{
							// With no value, only the navigation property is set to null.
							item.GetType().GetProperty(relation).SetValue(item, null);
						}
  						// Saves through Update, which copies the item's values onto the stored
  						// row.
  						Update(item, contextRequest);
					} 
				}	
			}
			 
        }
	 
		}
}
