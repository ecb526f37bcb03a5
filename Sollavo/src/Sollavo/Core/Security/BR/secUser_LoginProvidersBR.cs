/*
 * Reads and writes secUser_LoginProviders rows on top of BRBase, using a nullable IsDeleted flag
 * for soft deletion. The many GetBy overloads fill in a ContextRequest, often copying the ambient
 * user and company from SOLLAVO.Core.My.Context. All of them end in one of two core overloads, one
 * for expression predicates and one for dynamic LINQ strings, which add a not-deleted filter and
 * call the base GetBy. QueryBuild and GetSpecificFilter override base hooks that shape the
 * projection and the free-text search. Writes go through Create, Update, UpdateAgile and the bulk
 * methods, which stamp UTC dates and copy navigation keys onto foreign keys, while Delete
 * soft-deletes first and removes a row only when it is already flagged. The
 * preventSecurityRestrictions flag, set by one constructor, decides whether the ambient user and
 * company are required and whether empty dates are filled.
 */
using System.Linq;
using System.Collections.Generic;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.Utilities;
using LinqKit;
using System.Linq.Expressions;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using Microsoft.EntityFrameworkCore;
using EFCore.BulkExtensions;
using System.Text;
using System.Data;

namespace SOLLAVO.Core.Security.BR
{    
    /// <summary>
    /// Null and false in IsDeleted both count as a live row, and every GetBy, GetCount and
    /// GetFromOperation path in this class adds a filter that keeps only those rows.
    /// </summary>
    public class secUser_LoginProvidersBR : SOLLAVO.Core.BR.BRBase<secUser_LoginProviders>
    {
    
		/// <summary>
		/// Backs Instance: it is created on the first read and reused by every later read, so all
		/// callers of Instance share one object and its context field.
		/// </summary>
		private static secUser_LoginProvidersBR singlenton;
        /// <summary>
        /// Created once per object in the constructor and kept for the object's lifetime; the bulk
        /// insert and update calls in CreateOrUpdateBulk go through it, while most other methods
        /// open their own EFContext in a using block.
        /// </summary>
        private EFContext context;

		/// <summary>
		/// Acts only when an ambient user is present; it reads the filter string into a local but
		/// leaves e as it was, so the get goes on with the caller's filter.
		/// </summary>
		private void OnGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secUser_LoginProviders> e)
		{ 
            if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
            {
                var filter = e.FilterExpressionString;
            }
		}
         
        /// <summary>
        /// Override of the base get hook; it forwards to OnGetting with the same arguments.
        /// </summary>
        protected override void OnVirtualGetting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secUser_LoginProviders> e)
        {
            OnGetting(sender, e); 
        }

        /// <summary>
        /// The counting, taken and summary hooks are overridden with empty bodies, so this class
        /// adds no work to those events.
        /// </summary>
        protected override void OnVirtualCounting(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secUser_LoginProviders> e)
        {
        }

        protected override void OnVirtualTaken(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secUser_LoginProviders> e)
        {
        }

        protected override void OnVirtualSummaryOperation(object sender, SOLLAVO.Core.BR.BusinessRulesEventArgs<secUser_LoginProviders> e)
        {
        }

        /// <summary>
        /// Returns a separate object with its own context field, unlike Instance, which hands back
        /// the shared one.
        /// </summary>
        public static secUser_LoginProvidersBR NewInstance()
        {
            return new secUser_LoginProvidersBR();
        }
    
        public bool PreventAuditTrail { get; set; }

        public static secUser_LoginProvidersBR Instance
        {
            get
            { 
                if (secUser_LoginProvidersBR.singlenton == null)
                    secUser_LoginProvidersBR.singlenton = new secUser_LoginProvidersBR();

                return secUser_LoginProvidersBR.singlenton;
            }
        }

        /// <summary>
        /// AppNameKey and EntityKey are the strings the base class is given for this application
        /// and entity; both constructors set the same values.
        /// </summary>
        public secUser_LoginProvidersBR()
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secUser_LoginProviders";
            context = new EFContext();
        }

        /// <summary>
        /// With preventSecurity true, the GetBy overloads stop filling User and Company from the
        /// ambient context and stop throwing when those are missing, and Create and the bulk
        /// methods stop filling empty CreatedDate and UpdatedDate; UnDelete builds its reader this
        /// way.
        /// </summary>
        public secUser_LoginProvidersBR(bool preventSecurity)
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            EntityKey = "secUser_LoginProviders";
            preventSecurityRestrictions = preventSecurity;
            context = new EFContext();
        }

        #region "Gets"
      
         /// <summary>
         /// The query this returns runs on a fresh context, which stays open after return.
         /// </summary>
         public IQueryable<secUser_LoginProviders> Get()
         {
            // Unlike the GetBy overloads, this query has no IsDeleted filter, so soft-deleted rows
            // are included.
            var c = new EFContext();
            return c.secUser_LoginProviders.AsQueryable();
         }

			/// <summary>
			/// The always-true predicate still goes through the single-argument GetBy, which copies
			/// the ambient context, user and company and adds the IsDeleted filter, so the result
			/// is every live row.
			/// </summary>
			public List<secUser_LoginProviders> GetAll()
			{
                Expression<Func<secUser_LoginProviders, bool>> predicate = 
                    p => true;
				return GetBy(predicate);
			}
			
			/// <summary>
			/// Goes through the string-includes GetBy, which does not read the ambient context;
			/// includes is a comma-separated list of navigation names, the same form as
			/// "secLoginProvider,secUser,secFile".
			/// </summary>
			public List<secUser_LoginProviders> GetAll(string includes)
			{
                Expression<Func<secUser_LoginProviders, bool>> predicate = 
                    p => true;
				return GetBy(predicate, includes); 
			}

         /// <summary>
         /// Defaults loadIncludes to true.
         /// </summary>
         public secUser_LoginProviders GetByKey(Guid guidUserLoginProvider)
         {
            return GetByKey(guidUserLoginProvider, true);
         }
	
         public secUser_LoginProviders GetByKey(Guid guidUserLoginProvider, bool loadIncludes)
         {
            // Builds a dynamic LINQ filter: a key k gives GuidUserLoginProvider = Guid("k"), with
            // k in the hyphenated form that Guid.ToString() returns.
            var filterExpressionString = "GuidUserLoginProvider = Guid(\"" + guidUserLoginProvider.ToString() + "\")";
                
            var contextRequest = new ContextRequest(); 
            // The same filter is stored on the request's CustomQuery and also passed as strWhere.
            contextRequest.CustomQuery = new CustomQuery { FilterExpressionString = filterExpressionString };
               
            // FirstOrDefault returns null when no live row has the key, which includes a row that
            // exists but is soft-deleted.
            return this.GetBy(filterExpressionString, loadIncludes, contextRequest).FirstOrDefault();
         } 
		
		public System.Collections.Generic.List<secUser_LoginProviders> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
        {
			// With false, the call goes through the two-argument overload, which fills User and
			// Company from the ambient context and throws when they are absent; with true, it goes
			// straight to the three-argument overload with empty includes and skips that check.
			if(!loadRelations)
                return GetBy(strWhere, contextRequest);
            else
                return GetBy(strWhere, contextRequest, "");
        }

        public System.Collections.Generic.List<secUser_LoginProviders> GetBy(string strWhere, bool loadRelations)
        {
			// Same split as the overload above, but always on a new request, so with false and
			// restrictions on, a missing ambient user or company throws.
			if(!loadRelations)
                return GetBy(strWhere, new ContextRequest());
            else
                return GetBy(strWhere, new ContextRequest(), "");
        }

        public secUser_LoginProviders GetByKey(Guid guidUserLoginProvider, params Expression<Func<secUser_LoginProviders, object>>[] includes)
        {
            // Compares keys in an expression instead of a filter string, and goes through the
            // params-includes overload, which copies the ambient user and company unless
            // restrictions are off.
            Expression<Func<secUser_LoginProviders, bool>> predicate =
                p =>
                    p.GuidUserLoginProvider == guidUserLoginProvider;
           
            return GetBy(predicate, includes).FirstOrDefault();
        }

        public secUser_LoginProviders GetByKey(Guid guidUserLoginProvider, string includes)
        {
            // Goes through the two-string GetBy, which builds its own request and does not read
            // the ambient context.
            var filterExpressionString = "GuidUserLoginProvider = Guid(\"" + guidUserLoginProvider.ToString() + "\")";
            
            return GetBy(filterExpressionString, includes).FirstOrDefault(); 
        }
      
        public secUser_LoginProviders GetByKey(Guid guidUserLoginProvider, string usemode, string includes)
        {
            // Passes null for the request, so the four-argument overload builds one that is marked
            // as a key lookup.
            return GetByKey(guidUserLoginProvider, usemode, null, includes);
        }

        public secUser_LoginProviders GetByKey(Guid guidUserLoginProvider, string usemode, ContextRequest context, string includes)
        {
            var filterExpressionString = "GuidUserLoginProvider = Guid(\"" + guidUserLoginProvider.ToString() + "\")";

            // A new request gets the key filter and usemode. A supplied request keeps its own
            // filter and UseMode and only gets IsByKey set, so it must already carry a
            // CustomQuery.
            if (context == null) { context = new ContextRequest(); context.CustomQuery = new CustomQuery(); context.CustomQuery.IsByKey = true; context.CustomQuery.FilterExpressionString = filterExpressionString; context.UseMode = usemode; }
            context.CustomQuery.IsByKey = true;
            return GetBy(filterExpressionString, context, includes).FirstOrDefault();
        }
        
        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, int? pageSize, int? page)
        {
            // Page and pageSize are nullable; null values are stored on the CustomQuery as they
            // are, with no ordering set.
            return GetBy(predicate, pageSize, page, null, null);
        }

	
        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, ContextRequest contextRequest)
        {
            return GetBy(predicate, contextRequest, "");
        }

        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secUser_LoginProviders, object>>[] includes)
        {
            // Each lambda is turned into text by IncludeToString and joined with commas, so two
            // includes give "A,B", where A and B are the texts returned for each; null or no
            // includes give an empty string.
            var includesString = new StringBuilder();
            if (includes != null)
               foreach (var include in includes)
               {
				if(includesString.Length>0)
					includesString.Append(",");
                includesString.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(include));
               }
            return GetBy(predicate, contextRequest, includesString.ToString());
        }

        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, string includes)
        {
            // Builds a fresh request without copying the ambient user or company, unlike the
            // params-includes overload below.
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = "";
			
            return GetBy(predicate, contextRequest, includes);
        }

        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, params Expression<Func<secUser_LoginProviders, object>>[] includes)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();

            // With restrictions on, the ambient user and company are read without a null check, so
            // this needs SOLLAVO.Core.My.Context.CurrentContext to be set.
            if(!preventSecurityRestrictions)
            {
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
			
            contextRequest.CustomQuery.FilterExpressionString = "";
            return GetBy(predicate, contextRequest, includes);
        }		
        public bool DisableCache { get; set; }

        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            // The context lives only for this call, so base.GetBy must return a filled list before
            // the using block disposes the context.
            using (var efContext = new EFContext())
            { 
               // Names the three navigation properties of this entity, the same ones that
               // QueryBuild projects.
               var allIncludes = "secLoginProvider,secUser,secFile";
               var  includesList = new List<string>(); 
               
               // A null predicate becomes an always-true one, so the IsDeleted filter can still be
               // ANDed onto it.
               if(predicate==null) 
                    predicate = PredicateBuilder.True<secUser_LoginProviders>(); 

				// Example: a row with IsDeleted true is excluded, while false and null both pass.
				// The plain predicate and this combined filter are passed to the base method as
				// separate arguments.
				var operationsFilter = predicate.And(p => p.IsDeleted != true || p.IsDeleted == null);
				return base.GetBy(efContext, predicate, contextRequest, includes, allIncludes, includesList, null, "IsDeleted", false, operationsFilter, null);
            }
        }
		
        /// <summary>
        /// String counterpart of the overload above: the context is built from contextRequest, and
        /// operationsFilter is the same soft-delete rule written in dynamic LINQ syntax.
        /// </summary>
        public List<secUser_LoginProviders> GetBy(string predicateString, ContextRequest contextRequest, string includes)
        {
            var defaultFilterExpressionString = "";
            using (var c = new EFContext(contextRequest))
            {
                var allIncludes = "secLoginProvider,secUser,secFile";
                var  includesList = new List<string>(); 

				var operationsFilter = "(IsDeleted != true OR IsDeleted = null)";

                return base.GetBy(c, predicateString, contextRequest, includes, allIncludes, includesList, null, "IsDeleted", false, operationsFilter, null, defaultFilterExpressionString);
            }
        }


		
		/// <summary>
		/// Runs the summary named by function over rows that match filterString, still leaving out
		/// soft-deleted ones. fields is split on commas, so "Bytes,UserName" becomes two names;
		/// fields must not be null.
		/// </summary>
		public secUser_LoginProviders GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
		{
            var defaultFilterExpressionString = "";
            using (var c = new EFContext(contextRequest))
            {
                var operationsFilter = "(IsDeleted != true OR IsDeleted = null)";
			
							 
                return GetSummaryOperation(c, new secUser_LoginProviders(), function, filterString, usemode, null, "IsDeleted", false, operationsFilter, null, defaultFilterExpressionString, contextRequest, fields.Split(char.Parse(",")).ToArray());
            }
        }
        /// <summary>
        /// Turns the request's property names into SelectedFields whose Linq text is a dynamic LINQ
        /// projection; for the getby and sum methods it also makes sure the key column, the sort
        /// column and any leftover includes are selected.
        /// </summary>
        protected override void QueryBuild(string predicate, Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
        {
         // An empty SpecificProperties list stands for all properties: every scalar column and the
         // three navigations are added, in this order. A caller that lists its own properties
         // skips this step and gets only those.
         if(contextRequest.CustomQuery.SpecificProperties.Count==0)
         {

					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.UrlProfile);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.UserName);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.FavoriteName);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.FirstName);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.LastName);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.Email);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.IsEmailValid);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.GuidUser);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.GuidLoginProvider);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.IdUserProvider);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.Bytes);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.CreatedDate);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.UpdatedDate);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.GuidFile);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.AccessToken);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.AvatarUrl);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.IsDeleted);
					  contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.UIDFirebase);

				contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.secLoginProvider);
                
								contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.secUser);
                
								contextRequest.CustomQuery.SpecificProperties.Add(secUser_LoginProviders.PropertyNames.secFile);
                
         }
		
		if(method=="getby" || method == "sum"){
		// The key column is added for getby and sum even when the caller's list leaves it out.
		if(!contextRequest.CustomQuery.SpecificProperties.Contains("GuidUserLoginProvider")){
			contextRequest.CustomQuery.SpecificProperties.Add("GuidUserLoginProvider");
		}
		
		if(!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
		{
			// Contains order relations
			var existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
			// Example: OrderBy "secUser.UserName" is cut at the first dot to "secUser", which is
			// added unless already present, while OrderBy "Email" is checked as it stands.
			if(contextRequest.CustomQuery.OrderBy.Contains("."))
			{
				existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split('.')[0];
			}
			// Order Key may be are not in selectedFields, because that is necessary to add it to specificproperties
			if(!contextRequest.CustomQuery.SpecificProperties.Exists(p=>p == existPropertyOrderBy))
			{
					contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
			}
		}
		}
            
            // Projections are built only when the caller has not supplied SelectedFields; each
            // SpecificProperties name becomes one SelectedField.
            if (contextRequest.CustomQuery.SelectedFields.Count == 0)
            {  
                foreach (var sp in contextRequest.CustomQuery.SpecificProperties)
                {
					var embeddedSelect = sp;
					// Scalars project as their own name. A navigation listed in includesList
					// projects the whole related entity; otherwise an iif guards against a null
					// relation and builds a reduced object with only its key and one display
					// field, so secUser carries only GuidUser and UserName.
					switch(sp)
					{
						case "secLoginProvider":
							if(includesList.Contains(sp))
								embeddedSelect = "it.secLoginProvider as secLoginProvider"; 
							else
								embeddedSelect = "iif(it.secLoginProvider != null, new secLoginProvider(it.secLoginProvider.GuidLoginProvider, it.secLoginProvider.Name), null) as secLoginProvider";
							break;
						case "secUser":
							if(includesList.Contains(sp))
								embeddedSelect = "it.secUser as secUser"; 
							else
								embeddedSelect = "iif(it.secUser != null, new secUser(it.secUser.GuidUser, it.secUser.UserName), null) as secUser";
							break;
						case "secFile":
							if(includesList.Contains(sp))
								embeddedSelect = "it.secFile as secFile"; 
							else
								embeddedSelect = "iif(it.secFile != null, new secFile(it.secFile.GuidFile, it.secFile.FileName), null) as secFile";
							break;
					}
                    var property = new SOLLAVO.Core.BR.SelectedField() { Name = sp, Linq = embeddedSelect};
                    contextRequest.CustomQuery.SelectedFields.Add(property);
	
					// A navigation that has already been projected is removed from includesList,
					// so the loop below does not add it a second time.
					if(method == "getby" || method == "sum"){
						if(includesList.Contains(sp)){
							includesList.Remove(sp);
						}
					}
                }
            }
			
			// All properties not added in specific properties, would be added thru Include clousures
			if(method == "getby" || method == "sum"){
				// Example: "secFile" left in includesList becomes "it.secFile as secFile"; empty
				// names are skipped.
				foreach(var include in includesList.Where(p=>!string.IsNullOrEmpty(p)))
				{
					var property = new SOLLAVO.Core.BR.SelectedField() { Name = include, Linq = "it." + include + " as " + include};
					contextRequest.CustomQuery.SelectedFields.Add(property);
				}
			}
        } 
		
        /// <summary>
        /// Both branches reach the string-includes overload with empty includes, so loadRelations
        /// gives the same result either way.
        /// </summary>
        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
        { 
			if(!loadRelations)
                return GetBy(predicate, contextRequest);
            else
                return GetBy(predicate, contextRequest, "");
		}
		
        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
        {
            // orderBy and sortDirection may be null; they are stored on the request as they are.
            return GetBy(predicate, new ContextRequest{CustomQuery = new CustomQuery {Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection}});
        } 
        /// <summary>
        /// Unlike the other predicate overloads, this one also copies the ambient CurrentContext
        /// onto the request, and it sets FilterExpressionString to null rather than to an empty
        /// string.
        /// </summary>
        public List<secUser_LoginProviders> GetBy(Expression<Func<secUser_LoginProviders, bool>> predicate)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            if(!preventSecurityRestrictions)
            {
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }
			
            contextRequest.CustomQuery.FilterExpressionString = null;
            return GetBy(predicate, contextRequest, "");
        }
		
         
        /// <summary>
        /// Builds a free-text search: the text after the first '|' in filter is matched with
        /// Contains against ten text columns and the display field of each of the three relations,
        /// all joined by OR. Example: "q|ann" searches for "ann", while "ann" with no '|', or "q|",
        /// returns an empty string.
        /// </summary>
        protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            var specificFilter = "";
            var newFilter = string.Empty;
            // Only element [1] of the split is kept, so in "a|b|c" only "b" is searched.
            if (filter.Contains("|"))
                newFilter = filter.Split(char.Parse("|"))[1];

            if(!string.IsNullOrEmpty(newFilter))
            {
                // Backslashes are doubled first and quotes escaped second, so the value stays
                // inside the quoted literal: a\b"c becomes a\\b\"c. In the other order, the
                // backslash added before the quote would be doubled as well.
                var filterValue = newFilter.Replace("\\", "\\\\").Replace("\"", "\\\"");
				
                var strOperation =  new StringBuilder();
				
					strOperation.Append(string.Format("UrlProfile.Contains(\"{0}\")", filterValue));
					strOperation.Append(" OR ");
					strOperation.Append(string.Format("UserName.Contains(\"{0}\")", filterValue));
					strOperation.Append(" OR ");
					strOperation.Append(string.Format("FavoriteName.Contains(\"{0}\")", filterValue));
					strOperation.Append(" OR ");
					strOperation.Append(string.Format("FirstName.Contains(\"{0}\")", filterValue));
					strOperation.Append(" OR ");
					strOperation.Append(string.Format("LastName.Contains(\"{0}\")", filterValue));
					strOperation.Append(" OR ");
					strOperation.Append(string.Format("Email.Contains(\"{0}\")", filterValue));
					strOperation.Append(" OR ");
						strOperation.Append(string.Format("IdUserProvider.Contains(\"{0}\")", filterValue));
						strOperation.Append(" OR ");
						strOperation.Append(string.Format("AccessToken.Contains(\"{0}\")", filterValue));
						strOperation.Append(" OR ");
						strOperation.Append(string.Format("AvatarUrl.Contains(\"{0}\")", filterValue));
						strOperation.Append(" OR ");
						strOperation.Append(string.Format("UIDFirebase.Contains(\"{0}\")", filterValue));
						strOperation.Append(" OR ");				
			
						// The relation fields are reached through it., the row variable in the
						// dynamic LINQ text; this last term has no trailing OR, which closes the
						// chain that the Appends above leave open.
						strOperation.Append(string.Format("it.secLoginProvider.Name.Contains(\"{0}\")", filterValue) + " OR " + string.Format("it.secUser.UserName.Contains(\"{0}\")", filterValue) + " OR " + string.Format("it.secFile.FileName.Contains(\"{0}\")", filterValue));

                specificFilter = strOperation.ToString();
            }
            return specificFilter;
        }

        public List<secUser_LoginProviders> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
        }

         public List<secUser_LoginProviders> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
        {
            return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
         }
         /// <summary>
         /// Fills sort, paging, usemode and extra parameters into a request, creating the request
         /// and its CustomQuery when missing, checks the ambient user and company, and then hands
         /// the filter to the two-argument string GetBy.
         /// </summary>
         public List<secUser_LoginProviders> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
        {
            // orderBy defaults to UpdatedDate. Only the exact text "desc" sorts descending, so
            // "DESC", "asc" and null all sort ascending.
            var theOrderBy = orderBy;

            if (string.IsNullOrEmpty(theOrderBy))
            {
                theOrderBy = "UpdatedDate";
            }

            var theSortDirection = SortDirection.Ascending;
            if (!string.IsNullOrEmpty(orderDir))
                if (orderDir == "desc")
                    theSortDirection = SortDirection.Descending;

            if (context == null) { context = new ContextRequest(); }

			// A UseMode already on the request wins over the usemode argument.
			if(context.UseMode == null && usemode != null){
				context.UseMode = usemode;
			}
				
            if (context.CustomQuery == null) { context.CustomQuery = new CustomQuery(); }

            // The Guid array that Delete, UnDelete and UpdateAssociation pass arrives here as a
            // single element, because a Guid[] is not an object[].
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = theOrderBy;
            context.CustomQuery.SortDirection = theSortDirection;

            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // With restrictions on and no CurrentContext on the request, the ambient user and
            // company are required: if either of them, or the ambient context itself, is missing,
            // this throws before any query runs. A request that already has a CurrentContext skips
            // the check.
            if (!preventSecurityRestrictions)
                if (context.CurrentContext == null)
                {
                    if (SOLLAVO.Core.My.Context.CurrentContext != null && SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
                    {
                        context.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                        context.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
                    }
                    else
                        throw new Exception("The security rule require a specific user and company");
                }

            return GetBy(filter, context);
        }

		/// <summary>
		/// A null request is replaced by a new one with a CustomQuery; a supplied request must
		/// already carry a CustomQuery, because its filter string is set below.
		/// </summary>
		public List<secUser_LoginProviders> GetBy(string strWhere, ContextRequest contextRequest)
        {
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                if (contextRequest.CustomQuery == null) { contextRequest.CustomQuery = new CustomQuery(); }
            }
                
			if(!preventSecurityRestrictions)
			{
			    // Ambient values are used only when the request lacks User or Company; a request
			    // that carries both passes through unchanged.
			    if (contextRequest.User == null || contextRequest.Company == null)
			    {
                    if (SOLLAVO.Core.My.Context.CurrentContext.Company != null && SOLLAVO.Core.My.Context.CurrentContext.User != null)
			        {
			            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
			            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
			        }
                    else
                        throw new Exception("The security rule require a specific User and Company ");
                }
			}
    		
			contextRequest.CustomQuery.FilterExpressionString = strWhere;
			
            return GetBy(strWhere, contextRequest,"");
        }

        /// <summary>
        /// Neither this overload nor the next reads the ambient context; both go straight to the
        /// core string overload, this one with null includes.
        /// </summary>
        public List<secUser_LoginProviders> GetBy(string strWhere)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, null);
        }
		
        public List<secUser_LoginProviders> GetBy(string strWhere, string includes)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return GetBy(strWhere, contextRequest, includes);
        }
       
        /// <summary>
        /// Reads the ambient user and company without a null check, so it needs a current context
        /// even when restrictions are off.
        /// </summary>
        public secUser_LoginProviders Create(secUser_LoginProviders entity)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Create(entity, contextRequest);

        }

		public secUser_LoginProviders Create(secUser_LoginProviders entity, ContextRequest contextRequest)
        {
            bool preventInterceptors = false;
            if (contextRequest != null)
                if (contextRequest.PreventInterceptors)
                    preventInterceptors = true;
					
            using (var efContext = new EFContext())
            {
                          secUser_LoginProviders item = new secUser_LoginProviders();

				// Missing timestamps are filled in UTC only when restrictions apply; with
				// restrictions off, null dates are stored as null.
				if(!preventSecurityRestrictions)
				{
                 if (entity.CreatedDate == null)
                     entity.CreatedDate = DateTime.Now.ToUniversalTime();

                 if (entity.UpdatedDate == null)
                     entity.UpdatedDate = DateTime.Now.ToUniversalTime();
				}

                BusinessRulesEventArgs<secUser_LoginProviders> eventArgs = null;

                if(eventArgs!=null&&eventArgs.Cancel) { context=null; return eventArgs.Item;}


            // An empty key gets a sequential GUID from UUID.NewSequential. The key is written onto
            // entity, so the caller sees it in the returned object.
            if (entity.GuidUserLoginProvider == Guid.Empty)
                entity.GuidUserLoginProvider = UUID.NewSequential();

                // Fields are copied one by one into a fresh item, so navigation objects on entity
                // are not attached to this context; only the foreign keys already set on entity
                // are stored.
                item.GuidUserLoginProvider = entity.GuidUserLoginProvider;
                item.UrlProfile = entity.UrlProfile;
                item.UserName = entity.UserName;
                item.FavoriteName = entity.FavoriteName;
                item.FirstName = entity.FirstName;
                item.LastName = entity.LastName;
                item.Email = entity.Email;
                item.IsEmailValid = entity.IsEmailValid;
                item.GuidUser = entity.GuidUser;
                item.GuidUserLoginProvider = entity.GuidUserLoginProvider;
                item.GuidLoginProvider = entity.GuidLoginProvider;
                item.IdUserProvider = entity.IdUserProvider;
                item.Bytes = entity.Bytes;
                item.CreatedDate = entity.CreatedDate;
                item.UpdatedDate = entity.UpdatedDate;
                item.GuidFile = entity.GuidFile;
                item.AccessToken = entity.AccessToken;
                item.AvatarUrl = entity.AvatarUrl;
                item.IsDeleted = entity.IsDeleted;
                item.UIDFirebase = entity.UIDFirebase;

                efContext.secUser_LoginProviders.Add(item);
                // The item is added to efContext before the base Create receives it together with
                // the entity and app keys.
                this.Create(item, efContext, "secUser_LoginProviders", "SOLLAVOCoreSecurity", contextRequest); 

				if (contextRequest != null && contextRequest.PreventInterceptors)
                    preventInterceptors = true;
                if(eventArgs!=null&&eventArgs.Item!=null) return eventArgs.Item;
                // Returns the caller's entity, carrying the key and dates set above, rather than
                // the tracked item.
                return entity;
            }
        }

		public void Create(List<secUser_LoginProviders> entities){
            var contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
			Create(entities, contextRequest);
		}
		
        /// <summary>
        /// Each entity is created by a separate call with its own context; an exception thrown for
        /// one entity ends the loop, so later ones are not attempted.
        /// </summary>
        public void Create(List<secUser_LoginProviders> entities, ContextRequest contextRequest)
        {
		   foreach(var entity in entities)
				Create(entity, contextRequest);
        }

        public void CreateOrUpdateBulk(List<secUser_LoginProviders> entities, ContextRequest contextRequest)
        {
	       CreateOrUpdateBulk(entities, "cu", contextRequest);
        }

        /// <summary>
        /// actionKey "c" inserts, "u" updates, and any other value, such as "cu", inserts or
        /// updates, all through EFCore.BulkExtensions on the context field. An empty list does
        /// nothing.
        /// </summary>
        void CreateOrUpdateBulk(List<secUser_LoginProviders> entities, string actionKey, ContextRequest contextRequest)
        {
			if(entities.Count()>0){
			foreach(var entity in entities){
                    if (entity.GuidUserLoginProvider == Guid.Empty) 
                        entity.GuidUserLoginProvider = UUID.NewSequential();

				if(!preventSecurityRestrictions){
				// CreatedDate is left alone for "u", so a bulk update does not fill it; the other
				// keys fill it when it is null. Both date fills happen only with restrictions on.
				if(actionKey != "u"){                if (!entity.CreatedDate.HasValue) 
                    entity.CreatedDate = DateTime.Now.ToUniversalTime();
				}
                if (!entity.UpdatedDate.HasValue) 
                    entity.UpdatedDate = DateTime.Now.ToUniversalTime();
				}

				// A loaded navigation object wins over the foreign key: its key overwrites
				// GuidLoginProvider, GuidUser or GuidFile before the write.
				if(entity.secLoginProvider!=null)
					entity.GuidLoginProvider = entity.secLoginProvider.GuidLoginProvider;

				if(entity.secUser!=null)
					entity.GuidUser = entity.secUser.GuidUser;

				if(entity.secFile!=null)
					entity.GuidFile = entity.secFile.GuidFile;
			}

				using (var efContext = new EFContext())
				{
					if(actionKey == "c")
						context.BulkInsert(entities);
					else
					if(actionKey == "u")
						context.BulkUpdate(entities);
					else
						context.BulkInsertOrUpdate(entities);
				}
			}
        }

        public void CreateBulk(List<secUser_LoginProviders> entities, ContextRequest contextRequest)
        {
	       CreateOrUpdateBulk(entities, "c", contextRequest);
        }
		
		/// <summary>
		/// Passes a null request, so the base method gets only the field names and no request.
		/// </summary>
		public void UpdateAgile(secUser_LoginProviders item, params string[] fields )
		{
			UpdateAgile(item, null, fields);
		}
		
		public void UpdateAgile(secUser_LoginProviders item, ContextRequest contextRequest, params string[] fields )
		{
			// The steps below work on the object returned by BuildContextRequestCopySafe, and it
			// is that object, not contextRequest itself, whose SpecificProperties get UpdatedDate.
			ContextRequest copyOfContextRequest = null;
            if (contextRequest != null)
				copyOfContextRequest = SOLLAVO.Core.My.Context.BuildContextRequestCopySafe(contextRequest);
			
        bool preventInterceptors = false;
        if (contextRequest != null)
            if (contextRequest.PreventInterceptors == true)
                preventInterceptors = true;
					
            BusinessRulesEventArgs<secUser_LoginProviders> eventArgs = null;

            if (eventArgs != null && eventArgs.Cancel)
            {
                return;
            }
			
            using (var efContext = new EFContext())
            {
                   // UpdatedDate is always reset to the current UTC time here, whatever the caller
                   // set.
                   item.UpdatedDate = DateTime.Now.ToUniversalTime();
					if(copyOfContextRequest!=null)
					{
						// When the request names specific properties, UpdatedDate is appended if
						// absent so that the new timestamp is among the listed columns; a null
						// CustomQuery makes the ?. comparison false and skips this.
						if(copyOfContextRequest.CustomQuery?.SpecificProperties.Count() > 0)						{
							if(!copyOfContextRequest.CustomQuery.SpecificProperties.Contains("UpdatedDate")) copyOfContextRequest.CustomQuery.SpecificProperties.Add("UpdatedDate");
						}
					}
				// With no field names, params gives an empty array, and an empty list is passed
				// on.
				base.UpdateAgile(item, efContext, copyOfContextRequest, fields.ToList());
            }
		}

        /// <summary>
        /// No ambient user or company is set on this request.
        /// </summary>
        public void UpdateBulk(List<secUser_LoginProviders> items, params string[] fields)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery = new CustomQuery();
            // The field names become SpecificProperties, which the request-based UpdateBulk below
            // uses as the only columns to write.
            foreach (var sp in fields)
            {
                {
                    contextRequest.CustomQuery.SpecificProperties.Add(sp);
                }
            }

            UpdateBulk(items, contextRequest);
        }


        public void DeleteBulk(List<secUser_LoginProviders> entities, ContextRequest contextRequest = null)
        {
            using (var efContext = new EFContext())
            { 
                 // Each item is replaced by a stub that holds only its key and is marked Deleted,
                 // so rows are removed outright whatever IsDeleted holds. A count mismatch is
                 // logged, not thrown: 3 items with 2 rows removed log "Has been changed 2 items
                 // but the expected value is: 3". Two items with the same key make EF Core refuse
                 // to track the second stub and throw.
                 foreach (var item in entities){                    var entity = new secUser_LoginProviders(){ GuidUserLoginProvider = item.GuidUserLoginProvider };                    efContext.Entry(entity).State = EntityState.Deleted;                }                 int recordsAffected = efContext.SaveChanges();                if(recordsAffected != entities.Count)                {                    SOLLAVO.Core.My.EventLog.Error("Has been changed " + recordsAffected.ToString() + " items but the expected value is: " + entities.Count.ToString());                }            }
        }

    	/// <summary>
    	/// An empty list returns without opening a context. UpdatedDate is filled only when null,
    	/// unlike UpdateAgile, which always resets it; navigation keys are copied onto the foreign
    	/// keys, and the base BulkUpdate is given GuidUserLoginProvider as the key name.
    	/// </summary>
    	public void UpdateBulk(List<secUser_LoginProviders> items, ContextRequest contextRequest)
		{
            if (items.Count() > 0)
            {
                foreach (var entity in items)
                {
				if(!preventSecurityRestrictions)
				{
				if(entity.UpdatedDate == null)                     entity.UpdatedDate = DateTime.Now.ToUniversalTime();
				}
                if (entity.secLoginProvider != null)
                    entity.GuidLoginProvider = entity.secLoginProvider.GuidLoginProvider;
                if (entity.secUser != null)
                    entity.GuidUser = entity.secUser.GuidUser;
                if (entity.secFile != null)
                    entity.GuidFile = entity.secFile.GuidFile;
                }

                using (var efContext = new EFContext())
                {
                    BulkUpdate(efContext, items, contextRequest, "GuidUserLoginProvider");
                }
            }
		}

        /// <summary>
        /// Reads the ambient user and company directly, so it needs a current context.
        /// </summary>
        public secUser_LoginProviders Update(secUser_LoginProviders entity)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return Update(entity, contextRequest);
        }
        
        public secUser_LoginProviders Update(secUser_LoginProviders entity, ContextRequest contextRequest)
        {

            // A null request is replaced by one built from the ambient context.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
                contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            }

            using (var efContext = new EFContext())
            { 
                BusinessRulesEventArgs<secUser_LoginProviders> eventArgs = null;
                bool preventInterceptors = false;
                if (contextRequest != null)
                    if (contextRequest.PreventInterceptors)
                        preventInterceptors = true;
                        
                if (eventArgs != null && eventArgs.Cancel)
                    return eventArgs.Item;

ContextRequest cr = contextRequest.CopySafe();
                cr.CustomQuery.IncludeDeleted = true;
                cr.CustomQuery.IncludeAllCompanies = true;
                cr.PreventInterceptors = true;

                // Loads the stored row by key; a key with no stored row leaves item null, which
                // Entry rejects with an exception.
                secUser_LoginProviders item = efContext.secUser_LoginProviders.FirstOrDefault(p => p.GuidUserLoginProvider == entity.GuidUserLoginProvider);
                    
                // SetValues copies the matching property values from entity, and then UpdatedDate
                // is overwritten with the current UTC time.
                efContext.Entry(item).CurrentValues.SetValues(entity);
                item.UpdatedDate = DateTime.Now.ToUniversalTime();
				if(entity.secUser != null)
				{
					// Only for a UI edit or create, or the updateRel action: if no secUser with
					// that key is counted, one is ensured through
					// Integration.SureCreateIntegratedItem, and the returned key is written to
					// entity.secUser.GuidUser.
					if(contextRequest.IsForUIEdit() || contextRequest.IsForUICreate() || contextRequest.IsActionExecuting("updateRel"))
					{
						if(secUsersBR.Instance.GetCount(p=>p.GuidUser == entity.secUser.GuidUser, contextRequest)==0)
						{
							entity.secUser.GuidUser = SOLLAVO.Core.Apps.Integration.SureCreateIntegratedItem(entity.secUser.GuidUser, "secUser", "secUsers", "SOLLAVOCoreSecurity", "SOLLAVO.Core.Security", contextRequest).Value;
						}
					}
				}
                // SetValues may have copied these three columns from entity, but marking them
                // unmodified leaves them out of the UPDATE, so CreatedDate, IsDeleted and Bytes
                // cannot be changed through this method.
                efContext.Entry(item).Property(x => x.CreatedDate).IsModified = false;
                efContext.Entry(item).Property(x => x.IsDeleted).IsModified = false;
                efContext.Entry(item).Property(x => x.Bytes).IsModified = false;
                efContext.SaveChanges();

                // Returns the caller's entity, not the tracked item that holds the new
                // UpdatedDate.
                return entity;
            }
        }

        /// <summary>
        /// Always inserts through Create, without checking whether the key already exists.
        /// </summary>
        public secUser_LoginProviders Save(secUser_LoginProviders entity)
        {
            return Create(entity);
        }

        /// <summary>
        /// Returns the input count, not a count of rows written.
        /// </summary>
        public int Save(List<secUser_LoginProviders> entities)
        {
            Create(entities);
            return entities.Count;
        }
        
        public void Delete(secUser_LoginProviders entity)
        {
            Delete(entity, null);
        }

        public void Delete(secUser_LoginProviders entity, ContextRequest contextRequest)
        {
            var entities = new List<secUser_LoginProviders>();
            entities.Add(entity);
            Delete(entities, contextRequest);
        }
		
        /// <summary>
        /// Reads the rows that match query and guids through a new instance with restrictions on,
        /// so the ambient user and company are needed unless contextRequest has a CurrentContext;
        /// then it deletes them.
        /// </summary>
        public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
        {
		var secUser_LoginProvidersBR = new secUser_LoginProvidersBR();
            var entities = secUser_LoginProvidersBR.GetBy(query, null, null, null, null, null, contextRequest, guids);
            Delete(entities, contextRequest);            
        }

		
        public void Delete(secUser_LoginProviders entity, ContextRequest contextRequest, BusinessRulesEventArgs<secUser_LoginProviders> eventArgs = null)
        {
            using (var efContext = new EFContext())
            {
			        BusinessRulesEventArgs<secUser_LoginProviders> eventArgsAfter = null;


				var _entities = new List<secUser_LoginProviders>();
				_entities.Add(entity);
				// With shared event args, Item is set to the entity now being deleted unless
				// PreventPartialPropagate is set.
				if((eventArgs == null || !eventArgs.PreventPartialPropagate)){if(eventArgs != null) eventArgs.Item = entity;}


            	if (eventArgsAfter != null && eventArgsAfter.Cancel) { context = null; return; }

            // Two-stage delete: an entity whose IsDeleted is null or false is soft-deleted by
            // writing IsDeleted true and UpdatedDate through UpdateAgile, while one already
            // flagged true is removed outright. So deleting the same row twice first hides it and
            // then erases it.
            bool delete = true;
			if(entity.IsDeleted != null)
            {
                if ((bool)entity.IsDeleted)
					delete = false;
                else
					entity.IsDeleted = true;
            }

            if (delete)
            {
                entity.IsDeleted = true;
				entity.UpdatedDate = DateTime.UtcNow;
                // PreventInterceptors is set on the caller's own request object, so it stays set
                // for later uses of that request, including the next entities in a list delete.
                if (contextRequest != null)
                    contextRequest.PreventInterceptors = true;

                // UpdateAgile opens its own context; efContext here is used only by the
                // hard-delete branch below.
                UpdateAgile(entity, contextRequest, "IsDeleted", "UpdatedDate");
            }
            else
            {
                // The entity as given is attached with Deleted state, and its key identifies the
                // row to remove.
                efContext.Entry(entity).State = EntityState.Deleted;
                efContext.SaveChanges();
            }
				if((eventArgs == null || !eventArgs.PreventPartialPropagate)){if(eventArgsAfter==null)eventArgsAfter=new BusinessRulesEventArgs<secUser_LoginProviders>{ContextRequest = contextRequest, Item = entity, Items = null}; }
            }
        }

		 
		/// <summary>
		/// contextRequest and its CustomQuery must be non-null, since IncludeDeleted is set on them
		/// directly. The reader is built with restrictions off, so no ambient user or company is
		/// needed.
		/// </summary>
		public void UnDelete(string query, Guid[] guids, ContextRequest contextRequest)
        {
		var secUser_LoginProvidersBR = new secUser_LoginProvidersBR(true);
			contextRequest.CustomQuery.IncludeDeleted = true;
            var entities = secUser_LoginProvidersBR.GetBy(query, null, null, null, null, null, contextRequest, guids);
                foreach (var entity in entities){
					// Each row is revived and stamped with the current UTC time before the bulk
					// write.
					entity.IsDeleted = false;
                    entity.UpdatedDate = DateTime.UtcNow;
				}
				// The overload that takes field names writes only those columns.
				UpdateBulk(entities, "IsDeleted", "UpdatedDate");
        }

        /// <summary>
        /// Each entity is deleted on its own; an exception is logged and the loop moves on, so one
        /// failure does not stop the rest. Item on the shared event args is set only for a list of
        /// one entity.
        /// </summary>
        public void Delete(List<secUser_LoginProviders> entities, ContextRequest contextRequest = null)
        {
            BusinessRulesEventArgs<secUser_LoginProviders> eventArgsAfter = null;
            BusinessRulesEventArgs<secUser_LoginProviders> eventArgs = null;
            if (eventArgs != null && eventArgs.Cancel) { context = null; return; }

            if (eventArgs != null)
                eventArgs = eventArgs;
            else
                eventArgs = new BusinessRulesEventArgs<secUser_LoginProviders>{ ContextRequest = contextRequest, Item = entities.Count == 1? entities[0] : null, Items = entities};
            foreach (var entity in entities)
            {
                    try
                    {
                        Delete(entity, contextRequest, eventArgs);
                    }
                    catch (Exception ex)
                    {
                        SOLLAVO.Core.My.EventLog.Error(ex);
                    }
            }
				if(eventArgsAfter==null)eventArgsAfter=new BusinessRulesEventArgs<secUser_LoginProviders>{ContextRequest = contextRequest,CountResult = entities.Count , Item = null, Items = entities};
        }
		#endregion
        #region "GetCount"
        public int GetCount(Expression<Func<secUser_LoginProviders, bool>> predicate)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }
       
        /// <summary>
        /// Unlike the string overloads, this one ignores contextRequest and counts straight from
        /// the table; AsExpandable lets LinqKit expand the And-combined predicate into one query.
        /// Example: of three rows with IsDeleted true, false and null, two are counted.
        /// </summary>
        public int GetCount(Expression<Func<secUser_LoginProviders, bool>> predicate, ContextRequest contextRequest)
        {
            using (var context = new EFContext())
            {
                if (predicate == null) predicate = PredicateBuilder.True<secUser_LoginProviders>();
				predicate = predicate.And(p => p.IsDeleted != true || p.IsDeleted == null);
				return context.secUser_LoginProviders.AsExpandable().Count(predicate);
            }
        }
			 
        /// <summary>
        /// Passes a null usemode.
        /// </summary>
        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            return GetCount(predicate, null, contextRequest);
        }

        public int GetCount(string predicate)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, contextRequest);
        }

        public int GetCount(string predicate, string usemode)
        {
            var contextRequest = new ContextRequest();
            contextRequest.User = SOLLAVO.Core.My.Context.CurrentContext.User;
            contextRequest.Company = SOLLAVO.Core.My.Context.CurrentContext.Company;
            return GetCount(predicate, usemode, contextRequest);
        }

        /// <summary>
        /// String counterpart: the not-deleted rule goes to the base GetCount as dynamic LINQ text,
        /// together with the request and usemode.
        /// </summary>
        public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
        {
            var defaultFilterExpressionString = "";

            using (var context = new EFContext())
            {
             
                  var includesList = new List<string>();

				var operationsFilter = "(IsDeleted != true OR IsDeleted = null)";
				
				return GetCount(context, predicate, usemode, contextRequest, includesList, null, "IsDeleted", false, operationsFilter, null, defaultFilterExpressionString);
            }
        }
        /// <summary>
        /// Counts all live rows through the expression overload, which needs an ambient context.
        /// </summary>
        public int GetCount()
        {
            return GetCount(p => true);
        }

        #endregion
            #region "Methods"
        
        public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
        {
            // The ids reach the paged GetBy as extra parameters; the module is looked up from the
            // "area" route value or query parameter of the request.
            var items = GetBy(query, null, null, null, null, null, contextRequest, ids);
            var thisModule = SOLLAVO.Core.Cache.Caching.SystemObjects.GetModuleByKey(SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
			
            foreach (var item in items)
            {
                Guid? forValueRelation = null;

                // An empty relationValue leaves forValueRelation null, which clears a single
                // relation below.
                if(!string.IsNullOrEmpty(relationValue))
                    forValueRelation = Guid.Parse(relationValue);

                // A dotted relation has the form "List.Prop|Filter", where List names a collection
                // property on the item and Prop and Filter are properties of its element type.
                // Example: "A.B|C" creates one A element per item, with B set to the item's key
                // and C set to relationValue. Without a '|', index [1] throws.
                if (relation.Contains("."))
                {
                    var partsUpperRelation = relation.Split(char.Parse("|"));
                    var relationParts = partsUpperRelation[0].Split(char.Parse("."));
                    var relationKey = relationParts[0];
                    var relationName = relationParts[1].ToString();
                    var relationFilterKey = partsUpperRelation[1].ToString();
                    var relationType = SOLLAVO.Core.Entities.Utils.GetTypeFromList(item.GetType().GetProperty(relationKey));

                    var relationEmptyObject = Activator.CreateInstance(relationType);

                    var relationNameProperty = relationEmptyObject.GetType().GetProperty(relationName);
                    var relationNameAtt = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(relationType);
                    var relationFilterProperty = relationEmptyObject.GetType().GetProperty(relationFilterKey);
                    // The new element is created only when both properties and the element type's
                    // EntityInfoAttribute are found; otherwise the item is skipped without notice.
                    if(relationNameProperty!=null && relationNameAtt!=null && relationFilterProperty != null)
                    {
                        var entityAtt = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(item.GetType());
                        var mainEntityKeyValue = item.GetType().GetProperty(entityAtt.PropertyKeyName).GetValue(item);

                        if(mainEntityKeyValue!=null)
                            relationNameProperty.SetValue(relationEmptyObject, mainEntityKeyValue);

                        // relationValue must hold a Guid here; an empty value makes Guid.Parse
                        // throw a FormatException.
                        relationFilterProperty.SetValue(relationEmptyObject, Guid.Parse(relationValue));
                        // EntityName and EntitySetName are read as static fields of the element
                        // type, and together with the module namespace they tell
                        // Integration.CreateItemFromApp what to create.
                        var entityName = relationEmptyObject.GetType().GetField("EntityName").GetValue(null);
                        var entitySetName = relationEmptyObject.GetType().GetField("EntitySetName").GetValue(null);

						SOLLAVO.Core.Apps.Integration.CreateItemFromApp(entityName.ToString(), entitySetName.ToString(), thisModule.ModuleNamespace, relationEmptyObject, contextRequest);
                    }
                }
                else
                {
                    // A plain relation names a single navigation property. If its type carries
                    // EntityInfoAttribute, the property is replaced by a new object that holds
                    // only the key from relationValue, or set to null when relationValue was
                    // empty, and the item is then saved with Update.
                    var relationProperty = item.GetType().GetProperty(relation);
                    var rpat = SOLLAVO.Core.Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute>(relationProperty.PropertyType);
                    if(rpat!=null)
                    {
                        var emptyEntity = Activator.CreateInstance(relationProperty.PropertyType);
                        if(forValueRelation.HasValue)
                        {
                            relationProperty.PropertyType.GetProperty(rpat.PropertyKeyName).SetValue(emptyEntity, forValueRelation);
                            item.GetType().GetProperty(relation).SetValue(item, emptyEntity);

                        } else {
                            item.GetType().GetProperty(relation).SetValue(item, null);
                        }

                        Update(item, contextRequest);
                    }
                }
            }
        }
        #endregion
     }
}
