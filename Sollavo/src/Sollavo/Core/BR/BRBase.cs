/*
 * Runs the reads, counts, aggregates and writes of the business-rule classes on an Entity
 * Framework Core DbContext, with filters written as System.Linq.Dynamic.Core strings. Each query
 * first goes through Prepare, which fills in a missing request and resets the thread-static
 * security flag. BuildFilter then splits off any free text, a virtual hook may answer in place of
 * the database, and QueryBuild adjusts the filter and includes. BaseQuery adds the include,
 * deleted-row and company rules, and Where joins the typed predicate with the filter string.
 * Computed fields are evaluated in memory after loading, and the static parsingConfig is shared by
 * every dynamic call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Reflection;
using EFCore.BulkExtensions;
using LinqKit;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.BR
{
    /// <summary>
    /// Base of the business-rule classes: the query engine behind their GetBy, GetCount,
    /// GetSummaryOperation, Create and UpdateAgile. A query runs on the BR's DbContext: the
    /// OnVirtualGetting hook, the BR's QueryBuild (fields and includes) and GetSpecificFilter
    /// (free text), the dynamic-LINQ filter, deleted rows and the company left out unless the
    /// request asks for them, order and page, then the computed fields and OnVirtualTaken.
    /// The trailing object arguments of the query methods are the per-BR options that the
    /// generated callers pass by position; the engine reads its settings from the request.
    /// </summary>
    public abstract class BRBase<T> where T : class
    {
        /// <summary>
        /// Per-instance switch that stops BaseQuery from adding the company filter to every query
        /// of this BR; unlike preventSecurityForQuery, Prepare never resets it.
        /// </summary>
        protected bool preventSecurityRestrictions;

        /// <summary>What a BR's getting or counting hook decides from the request for the query
        /// that runs on this thread (each query starts it false); true leaves out the company
        /// filter as preventSecurityRestrictions does.</summary>
        [ThreadStatic]
        protected static bool preventSecurityForQuery;

        public string AppNameKey { get; set; }

        public string EntityKey { get; set; }

        /// <summary>
        /// Used by every dynamic Where, OrderBy and Select here; ResolveTypesBySimpleName lets a
        /// filter string name a type without its namespace.
        /// </summary>
        private static readonly ParsingConfig parsingConfig = new ParsingConfig() { ResolveTypesBySimpleName = true };

        #region Hooks

        /// <summary>
        /// Run calls it after BuildFilter and before QueryBuild. Setting Cancel or ReplaceResult
        /// returns e.Items, or an empty list when that is null, without querying. A hook can also
        /// swap ContextRequest, set StringIncludes, or add computed fields and free-search queries.
        /// </summary>
        protected virtual void OnVirtualGetting(object sender, BusinessRulesEventArgs<T> e) { }

        /// <summary>
        /// Count calls it before the database; Cancel or ReplaceResult returns e.CountResult, which
        /// is 0 unless the hook sets it.
        /// </summary>
        protected virtual void OnVirtualCounting(object sender, BusinessRulesEventArgs<T> e) { }

        /// <summary>
        /// Runs after loading and after the computed fields are set; whatever the hook leaves in
        /// e.Items is what GetBy returns.
        /// </summary>
        protected virtual void OnVirtualTaken(object sender, BusinessRulesEventArgs<T> e) { }

        /// <summary>
        /// Cancel here returns e.Item as passed in, with no aggregate set.
        /// </summary>
        protected virtual void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<T> e) { }

        /// <summary>
        /// Receives "getby", "count" or "sum" as method; entries it adds to includesList are
        /// included only if BaseQuery finds them to be navigation paths.
        /// </summary>
        protected virtual void QueryBuild(string predicate, SOLLAVO.Core.Linq.Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList) { }

        /// <summary>
        /// Receives the whole "filter|free text" string; a non-empty result becomes the filter's
        /// "ft" part, while an empty one adds no free-text filter.
        /// </summary>
        protected virtual string GetSpecificFilter(string filter, ContextRequest contextRequest)
        {
            return string.Empty;
        }

        #endregion

        #region Query engine

        /// <summary>
        /// The option arguments are not handed to Run; everything the engine uses comes from
        /// contextRequest and the predicate.
        /// </summary>
        protected List<T> GetBy(DbContext efContext, Expression<Func<T, bool>> predicate, ContextRequest contextRequest, string includes,
            object option1 = null, object option2 = null, object option3 = null, object option4 = null, object option5 = null, object option6 = null, object option7 = null)
        {
            return Run(efContext, predicate, null, contextRequest, includes, "getby");
        }

        protected List<T> GetBy(DbContext efContext, string predicateString, ContextRequest contextRequest, string includes,
            object option1 = null, object option2 = null, object option3 = null, object option4 = null, object option5 = null, object option6 = null, object option7 = null, object option8 = null)
        {
            return Run(efContext, null, predicateString, contextRequest, includes, "getby");
        }

        protected int GetCount(DbContext efContext, string predicateString, string usemode, ContextRequest contextRequest,
            object option1 = null, object option2 = null, object option3 = null, object option4 = null, object option5 = null, object option6 = null, object option7 = null)
        {
            // Prepare keeps a UseMode the request already has and only falls back to usemode when
            // it is null.
            contextRequest = Prepare(contextRequest, usemode);
            return Count(efContext, null, predicateString, contextRequest);
        }

        protected int GetCount(DbContext efContext, Expression<Func<T, bool>> predicate, string usemode, ContextRequest contextRequest,
            object option1 = null, object option2 = null, object option3 = null, object option4 = null, object option5 = null, object option6 = null, object option7 = null)
        {
            contextRequest = Prepare(contextRequest, usemode);
            return Count(efContext, predicate, null, contextRequest);
        }

        /// <summary>
        /// Runs an aggregate ("sum", "avg", "min", "max", "count") over each of the fields for the
        /// rows that the filter selects, and returns the item with each field set to its result.
        /// </summary>
        protected T GetSummaryOperation(DbContext efContext, T item, string function, string filterString, string usemode,
            object option1, object option2, object option3, object option4, object option5, object option6,
            ContextRequest contextRequest, params string[] fields)
        {
            contextRequest = Prepare(contextRequest, usemode);
            var e = new BusinessRulesEventArgs<T>() { ContextRequest = contextRequest, FilterExpressionString = filterString, Item = item };
            OnVirtualSummaryOperation(this, e);
            if (e.Cancel) return e.Item;

            var filter = BuildFilter(filterString, contextRequest);
            QueryBuild(filterString, filter, efContext, contextRequest, "sum", new List<string>());
            // No includes, order or paging: every matching row is loaded and aggregated in memory.
            IQueryable<T> query = Where(BaseQuery(efContext, contextRequest, new List<string>()), null, filter, contextRequest);
            var rows = query.ToList();
            foreach (var field in fields.Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => f.Trim()))
            {
                PropertyInfo property = typeof(T).GetProperty(field);
                if (property == null) continue;
                // Null values are skipped, so they do not count toward "count" or "avg"; a value
                // Convert.ToDecimal cannot take makes the call throw.
                var values = rows.Select(r => property.GetValue(r)).Where(v => v != null).Select(Convert.ToDecimal).ToList();
                decimal? result;
                // A null function means sum, and names are case-insensitive. Any unknown name also
                // falls to sum. For values 2, 4 and 9, avg gives 5, min 2, max 9 and sum 15; with
                // no values, sum and count give 0 while avg, min and max give null.
                switch ((function ?? "sum").ToLowerInvariant())
                {
                    case "count": result = values.Count; break;
                    case "avg": case "average": result = values.Count == 0 ? (decimal?)null : values.Average(); break;
                    case "min": result = values.Count == 0 ? (decimal?)null : values.Min(); break;
                    case "max": result = values.Count == 0 ? (decimal?)null : values.Max(); break;
                    default: result = values.Sum(); break;
                }
                // The decimal is converted to the property's underlying type, so an avg of 2.5
                // written to an int? property goes through Convert.ChangeType and becomes 2.
                Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (property.CanWrite)
                    property.SetValue(item, result.HasValue ? Convert.ChangeType(result.Value, target) : null);
            }
            return item;
        }

        /// <summary>The same, for the callers that name the item type.</summary>
        protected TItem GetSummaryOperation<TItem>(DbContext efContext, TItem item, string function, string filterString, string usemode,
            object option1, object option2, object option3, object option4, object option5, object option6,
            ContextRequest contextRequest, params string[] fields) where TItem : T
        {
            return (TItem)GetSummaryOperation(efContext, (T)item, function, filterString, usemode, option1, option2, option3, option4, option5, option6, contextRequest, fields);
        }

        private ContextRequest Prepare(ContextRequest contextRequest, string usemode)
        {
            // Filling the missing request and CustomQuery lets the later steps read CustomQuery
            // without null checks.
            if (contextRequest == null) contextRequest = new ContextRequest();
            if (contextRequest.CustomQuery == null) contextRequest.CustomQuery = new CustomQuery();
            if (contextRequest.UseMode == null) contextRequest.UseMode = usemode;
            // The flag is thread-static, so without this reset a value a hook set for an earlier
            // query on the same thread would carry over.
            preventSecurityForQuery = false;
            return contextRequest;
        }

        private SOLLAVO.Core.Linq.Filter BuildFilter(string predicateString, ContextRequest contextRequest)
        {
            var filter = new SOLLAVO.Core.Linq.Filter();
            string text = predicateString ?? string.Empty;
            if (text.Contains("|"))
            {
                // "filter|free text": the free text goes through the BR's GetSpecificFilter.
                string specific = GetSpecificFilter(text, contextRequest);
                // For "Age > 3|smith", FreeText becomes "smith" and ProcessText gets "Age > 3";
                // text after a second "|" is dropped.
                contextRequest.FreeText = text.Split('|')[1];
                if (!string.IsNullOrEmpty(specific))
                    filter.SetFilterPart("ft", specific);
                text = text.Split('|')[0];
            }
            filter.ProcessText(text);
            return filter;
        }

        private List<T> Run(DbContext efContext, Expression<Func<T, bool>> predicate, string predicateString, ContextRequest contextRequest, string includes, string method)
        {
            contextRequest = Prepare(contextRequest, null);
            var filter = BuildFilter(predicateString, contextRequest);
            var e = new BusinessRulesEventArgs<T>() { ContextRequest = contextRequest, Filter = filter, FilterExpressionString = predicateString };
            OnVirtualGetting(this, e);
            if (e.Cancel || e.ReplaceResult) return e.Items ?? new List<T>();
            // A hook may hand back a different request, and everything after this point uses that
            // one.
            contextRequest = e.ContextRequest ?? contextRequest;
            // A non-empty StringIncludes replaces the caller's includes rather than adding to
            // them.
            if (!string.IsNullOrEmpty(e.StringIncludes)) includes = e.StringIncludes;

            List<string> includesList = SplitList(includes);
            QueryBuild(predicateString, filter, efContext, contextRequest, method, includesList);
            // Selected field names join the include list, but BaseQuery includes only those that
            // are navigations, so plain columns are passed over.
            foreach (var field in contextRequest.CustomQuery.SelectedFields)
                if (!includesList.Contains(field.Name)) includesList.Add(field.Name);

            // Free-search queries go under the same "ft" key as GetSpecificFilter's part, and only
            // when the request carries free text.
            AddFreeSearch(filter, e);
            IQueryable<T> query = Where(BaseQuery(efContext, contextRequest, includesList), predicate, filter, contextRequest);
            // Ordering and paging come after all filters, so a page holds only matching rows.
            query = OrderAndPage(query, contextRequest);
            List<T> items = query.ToList();
            SetComputedFields(items, e.ComputedFields);

            e.Items = items;
            OnVirtualTaken(this, e);
            return e.Items;
        }

        private int Count(DbContext efContext, Expression<Func<T, bool>> predicate, string predicateString, ContextRequest contextRequest)
        {
            var filter = BuildFilter(predicateString, contextRequest);
            var e = new BusinessRulesEventArgs<T>() { ContextRequest = contextRequest, Filter = filter, FilterExpressionString = predicateString };
            OnVirtualCounting(this, e);
            // Count does not call Prepare; the GetCount overloads have already done so.
            if (e.Cancel || e.ReplaceResult) return e.CountResult;
            QueryBuild(predicateString, filter, efContext, contextRequest, "count", new List<string>());
            AddFreeSearch(filter, e);
            // The count runs in the database, with no includes, order or paging.
            return Where(BaseQuery(efContext, contextRequest, new List<string>()), predicate, filter, contextRequest).Count();
        }

        private static void AddFreeSearch(SOLLAVO.Core.Linq.Filter filter, BusinessRulesEventArgs<T> e)
        {
            if (e.FreeSearchQueries.Count > 0 && !string.IsNullOrEmpty(e.ContextRequest?.FreeText))
                filter.SetFilterPart("ft", string.Join(" ", e.FreeSearchQueries));
        }

        /// <summary>The set with the navigations asked for, less deleted rows and other companies' rows
        /// unless the request includes them.</summary>
        private IQueryable<T> BaseQuery(DbContext efContext, ContextRequest contextRequest, List<string> includesList)
        {
            IQueryable<T> query = efContext.Set<T>().AsQueryable();
            // Distinct keeps a path named twice, such as by the caller and by a selected field,
            // from being included twice.
            foreach (var include in includesList.Distinct())
            {
                if (IsNavigationPath(efContext, include))
                    query = query.Include(include);
            }

            var entityType = efContext.Model.FindEntityType(typeof(T));
            // Deleted rows are left out only for entities that have an IsDeleted column in the
            // model.
            if (!contextRequest.CustomQuery.IncludeDeleted && entityType?.FindProperty("IsDeleted") != null)
                query = query.Where(parsingConfig, SOLLAVO.Core.Linq.Dynamic.IsNotDeleted);

            string keyName = KeyName(efContext);
            // An entity keyed by GuidCompany is never narrowed by it. For an entity keyed by Id
            // with a GuidCompany column and a request for company X, only X's rows are returned
            // unless a flag or IncludeAllCompanies lifts the rule.
            if (!preventSecurityRestrictions && !preventSecurityForQuery && !contextRequest.CustomQuery.IncludeAllCompanies && contextRequest.Company != null
                && keyName != "GuidCompany" && entityType?.FindProperty("GuidCompany") != null)
                query = query.Where(parsingConfig, "GuidCompany = @0", contextRequest.Company.GuidCompany);
            return query;
        }

        /// <summary>True when each step of the dotted path is a navigation of the model (a field
        /// name, a computed field or a navigation left out of the model is not included).</summary>
        private static bool IsNavigationPath(DbContext efContext, string path)
        {
            var entityType = efContext.Model.FindEntityType(typeof(T));
            // For "Orders.Lines", Orders must be a navigation of T and Lines a navigation of
            // Orders' target type; a first step such as "Name" ends the walk with false.
            foreach (var step in path.Split('.'))
            {
                if (entityType == null) return false;
                var navigation = (Microsoft.EntityFrameworkCore.Metadata.INavigationBase)entityType.FindNavigation(step) ?? entityType.FindSkipNavigation(step);
                if (navigation == null) return false;
                entityType = navigation.TargetEntityType;
            }
            return true;
        }

        private static IQueryable<T> Where(IQueryable<T> query, Expression<Func<T, bool>> predicate, SOLLAVO.Core.Linq.Filter filter, ContextRequest contextRequest)
        {
            if (predicate != null)
                query = query.AsExpandable().Where(predicate);
            string where = filter.GetFilterComplete();
            if (!string.IsNullOrWhiteSpace(where))
                query = query.Where(parsingConfig, where, contextRequest.CustomQuery.ExtraParams ?? new object[0]);
            return query;
        }

        private static IQueryable<T> OrderAndPage(IQueryable<T> query, ContextRequest contextRequest)
        {
            CustomQuery customQuery = contextRequest.CustomQuery;
            if (!string.IsNullOrWhiteSpace(customQuery.OrderBy))
            {
                string direction = customQuery.SortDirection == SortDirection.Descending ? " descending" : " ascending";
                // The direction is added once at the end, so "Name, Date" with Descending sorts
                // Name ascending and Date descending.
                query = query.OrderBy(parsingConfig, customQuery.OrderBy + direction);
            }
            if (customQuery.PageSize.HasValue && customQuery.PageSize.Value > 0)
            {
                // A missing or zero Page counts as 1; Page 3 with PageSize 20 skips 40 rows and
                // takes 20.
                int page = Math.Max(customQuery.Page ?? 1, 1);
                query = query.Skip((page - 1) * customQuery.PageSize.Value).Take(customQuery.PageSize.Value);
            }
            return query;
        }

        private static void SetComputedFields(List<T> items, List<SelectedField> computedFields)
        {
            foreach (var field in computedFields)
            {
                PropertyInfo property = typeof(T).GetProperty(field.Name);
                if (property == null || !property.CanWrite || string.IsNullOrEmpty(field.Linq)) continue;
                foreach (var item in items)
                {
                    // Each item is wrapped in a one-element in-memory queryable so the dynamic
                    // Select, such as "Price * Quantity", runs against it alone.
                    object value = new[] { item }.AsQueryable().Select(parsingConfig, field.Linq).Cast<object>().FirstOrDefault();
                    property.SetValue(item, value);
                }
            }
        }

        private static List<string> SplitList(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new List<string>();
            // "a, ,b" becomes ["a", "b"].
            return text.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }

        private static string KeyName(DbContext efContext)
        {
            var key = efContext.Model.FindEntityType(typeof(T))?.FindPrimaryKey();
            // A composite key, or a type outside the model, falls back to EntityInfoAttribute's
            // PropertyKeyName, and to null without that attribute.
            if (key != null && key.Properties.Count == 1) return key.Properties[0].Name;
            var info = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(typeof(T));
            return info?.PropertyKeyName;
        }

        #endregion

        #region Changes

        /// <summary>Stores a new entity that the caller has added to (or leaves for) the context.</summary>
        protected T Create(T entity, DbContext efContext, string entityName, string appNameKey, ContextRequest contextRequest)
        {
            // A row without a company gets the request's, as BaseQuery reads only that company's rows.
            var company = efContext.Model.FindEntityType(typeof(T))?.FindProperty("GuidCompany")?.PropertyInfo;
            // GuidCompany is filled only when it is null or Guid.Empty, the key is not
            // GuidCompany, and the request names a company with a non-empty Guid.
            if (company != null && KeyName(efContext) != "GuidCompany" && contextRequest?.Company != null && contextRequest.Company.GuidCompany != Guid.Empty
                && (company.GetValue(entity) == null || Equals(company.GetValue(entity), Guid.Empty)))
                company.SetValue(entity, contextRequest.Company.GuidCompany);
            // An entity the caller already tracks is not added a second time.
            if (efContext.Entry(entity).State == EntityState.Detached)
                efContext.Set<T>().Add(entity);
            // SaveChanges also writes any other pending changes of the same context.
            efContext.SaveChanges();
            return entity;
        }

        /// <summary>
        /// Updates only the named fields of a stored entity: those given and those that the
        /// request's SpecificProperties name; with none named, every stored column is written.
        /// </summary>
        protected void UpdateAgile(T item, DbContext efContext, ContextRequest contextRequest, List<string> fields)
        {
            var names = new List<string>(fields ?? new List<string>());
            if (contextRequest?.CustomQuery?.SpecificProperties != null)
                names.AddRange(contextRequest.CustomQuery.SpecificProperties);
            var entityType = efContext.Model.FindEntityType(typeof(T));
            // Names that are not model properties, or that belong to the primary key, are dropped.
            // Fields ["Name"] with SpecificProperties ["Name", "Id"], where Id is the key, give
            // ["Name"].
            var columns = names.Distinct().Where(n => entityType.FindProperty(n) != null && !entityType.FindProperty(n).IsPrimaryKey()).ToList();

            var entry = efContext.Entry(item);
            if (columns.Count == 0)
            {
                // Modified marks every mapped property, so the UPDATE writes all columns.
                entry.State = EntityState.Modified;
            }
            else
            {
                // Unchanged first, then the named columns flagged, makes the UPDATE set only those
                // columns.
                entry.State = EntityState.Unchanged;
                foreach (var column in columns)
                    entry.Property(column).IsModified = true;
            }
            efContext.SaveChanges();
        }

        /// <summary>
        /// Bulk-updates the items in one call. When the request names specific properties, only
        /// those and the key are written; with none named, whole rows are.
        /// </summary>
        protected static void BulkUpdate(DbContext efContext, List<T> items, ContextRequest contextRequest, string keyName)
        {
            var fields = contextRequest?.CustomQuery?.SpecificProperties;
            if (fields != null && fields.Count > 0)
            {
                var propertiesToInclude = new List<string>(fields);
                // The key is added so the list of columns always carries it, even when the
                // request's properties leave it out.
                if (!propertiesToInclude.Contains(keyName))
                    propertiesToInclude.Add(keyName);
                efContext.BulkUpdate(items, new BulkConfig { PropertiesToInclude = propertiesToInclude });
            }
            else
            {
                efContext.BulkUpdate(items);
            }
        }

        #endregion
    }
}
