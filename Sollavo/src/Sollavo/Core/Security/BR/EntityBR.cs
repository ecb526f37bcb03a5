/*
 * Generic data access that a BR subclass gets by naming its entity type and itself. The static
 * Instance gives one lazily made object per subclass, and NewInstance gives a separate one.
 * Queries, counts and changes each run on an EFContext opened for that call in a using block, so
 * no tracked entities outlive a call; queries, counts and some changes hand the work to the BRBase
 * methods together with a ContextRequest. When the caller gives no request, or one without user
 * and company, these come from the ambient Context.CurrentContext unless
 * preventSecurityRestrictions is set, and two of the string queries throw when neither source has
 * them. Audit columns are found by name through reflection and are skipped when the entity lacks
 * them.
 */
namespace SOLLAVO.Core.Security.BR
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text;
    using Microsoft.EntityFrameworkCore;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.Common.Entities.Metadata;
    using LinqKit;
    using EFCore.BulkExtensions;

    /// <summary>
    /// The uniform members of the generated per-entity BR classes (secXxxBR): the singleton, the
    /// queries by string filter, expression and key, the count, create, update, partial update,
    /// bulk and delete, each on a short-lived EFContext, following the pattern of the BR classes
    /// written out in full (secMoneyMovementsBR and the others). The key is the entity's
    /// EntityInfo PropertyKeyName; audit columns (CreatedDate/By, UpdatedDate/By) are stamped
    /// unless the instance prevents security restrictions.
    /// </summary>
    public abstract class EntityBR<T, TBR> : SOLLAVO.Core.BR.BRBase<T>
        where T : class, new()
        where TBR : EntityBR<T, TBR>, new()
    {
        /// <summary>
        /// Static fields are per closed generic type, so each EntityBR&lt;T, TBR&gt; combination
        /// holds its own instance. It is created on the first read of Instance and shared by every
        /// later caller.
        /// </summary>
        private static TBR singlenton;

        public static TBR Instance
        {
            get
            {
                if (singlenton == null)
                    singlenton = new TBR();
                return singlenton;
            }
        }

        /// <summary>
        /// Returns a fresh object on each call, so a setting changed on it (such as
        /// PreventSecurity) does not reach the shared Instance.
        /// </summary>
        public static TBR NewInstance()
        {
            return new TBR();
        }

        /// <summary>
        /// AppNameKey and EntityKey are handed to the base Create when an entity is stored.
        /// </summary>
        protected EntityBR(string entityKey)
        {
            this.AppNameKey = "SOLLAVOCoreSecurity";
            this.EntityKey = entityKey;
        }

        /// <summary>Set on instances made with preventSecurity true.</summary>
        protected bool PreventSecurity
        {
            set { this.preventSecurityRestrictions = value; }
        }

        protected static string KeyName
        {
            // Read from T's EntityInfoAttribute on every use. KeyEquals, SureKey, Update,
            // UpdateBulk and DeleteBulk all find the key column through this name.
            get { return MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(typeof(T)).PropertyKeyName; }
        }

        #region Queries

        public List<T> GetAll()
        {
            // Goes through GetBy(predicate), so the ambient user and company are applied unless
            // security restrictions are prevented.
            return this.GetBy(p => true);
        }

        public T GetByKey(Guid key)
        {
            return this.GetBy(KeyEquals(key)).FirstOrDefault();
        }

        public T GetByKey(Guid key, bool loadIncludes)
        {
            return this.GetByKey(key);
        }

        public T GetByKey(Guid key, params Expression<Func<T, object>>[] includes)
        {
            // Uses an empty ContextRequest, so no user or company is attached to this lookup.
            return this.GetBy(KeyEquals(key), new ContextRequest(), includes).FirstOrDefault();
        }

        public T GetByKey(Guid key, string usemode, ContextRequest contextRequest, string includes)
        {
            // The usemode argument is used only when no request is given; a request passed in
            // keeps its own UseMode.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.UseMode = usemode;
            }
            if (contextRequest.CustomQuery == null) contextRequest.CustomQuery = new CustomQuery();
            // IsByKey is set on the caller's own request object, which still carries the flag
            // after the call.
            contextRequest.CustomQuery.IsByKey = true;
            using (EFContext context = new EFContext())
            {
                return base.GetBy(context, KeyEquals(key), contextRequest, includes).FirstOrDefault();
            }
        }

        public T GetByKey(Guid key1, Guid key2, string usemode, ContextRequest contextRequest, string includes)
        {
            // The key parts are matched to CompositeKeyNames by position: key1 to the first name,
            // key2 to the second, and so on.
            return GetByCompositeKey(usemode, contextRequest, includes, key1, key2);
        }

        public T GetByKey(Guid key1, Guid key2, Guid key3, string usemode, ContextRequest contextRequest, string includes)
        {
            return GetByCompositeKey(usemode, contextRequest, includes, key1, key2, key3);
        }

        public T GetByKey(Guid key1, Guid key2, Guid key3, Guid key4, string usemode, ContextRequest contextRequest, string includes)
        {
            return GetByCompositeKey(usemode, contextRequest, includes, key1, key2, key3, key4);
        }

        /// <summary>The names of the key parts that GetByKey(key1, key2, ...) takes, in its order: the
        /// properties of the entity's CompositeKey class, in the order that class declares them. The
        /// BR of an entity without that class names them.</summary>
        protected virtual string[] CompositeKeyNames
        {
            // This needs T to declare a nested type named CompositeKey; an entity without one must
            // override this property.
            get { return typeof(T).GetNestedType("CompositeKey").GetProperties().Select(p => p.Name).ToArray(); }
        }

        /// <summary>By the key parts that CompositeKeyNames names, in that order.</summary>
        private T GetByCompositeKey(string usemode, ContextRequest contextRequest, string includes, params Guid[] keys)
        {
            var names = CompositeKeyNames;
            // The predicate starts as true, and each part is ANDed onto it. For example, two keys
            // give true && p.A == key1 && p.B == key2. Passing more keys than there are names
            // makes names[i] throw.
            Expression<Func<T, bool>> predicate = PredicateBuilder.New<T>(true);
            for (int i = 0; i < keys.Length; i++)
                predicate = predicate.And(PropertyEquals(names[i], keys[i]));
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.UseMode = usemode;
            }
            contextRequest.CustomQuery.IsByKey = true;
            using (EFContext context = new EFContext())
            {
                return base.GetBy(context, predicate, contextRequest, includes).FirstOrDefault();
            }
        }

        /// <summary>key = value, with the value as a query parameter.</summary>
        protected static Expression<Func<T, bool>> KeyEquals(object key)
        {
            // Example: for a Guid key on a property named GuidModule, this gives p => p.GuidModule
            // == (Guid)holder.Value.
            return PropertyEquals(KeyName, key);
        }

        protected static Expression<Func<T, bool>> PropertyEquals(string propertyName, object value)
        {
            ParameterExpression p = Expression.Parameter(typeof(T), "p");
            // Expression.Property throws ArgumentException when T has no property with this name.
            MemberExpression property = Expression.Property(p, propertyName);
            // The value is read from a member of a constant object, the same shape a captured
            // local takes in a closure. EF Core turns that shape into a SQL parameter instead of
            // inlining the literal.
            var holder = new ValueHolder() { Value = value };
            // Value is typed object, so it is converted to the property's type; otherwise
            // Expression.Equal would reject the mismatched operands. A boxed Guid compared with a
            // Guid? property is converted to Guid?.
            Expression valueExpression = Expression.Convert(Expression.Property(Expression.Constant(holder), "Value"), property.Type);
            return Expression.Lambda<Func<T, bool>>(Expression.Equal(property, valueExpression), p);
        }

        private class ValueHolder
        {
            public object Value { get; set; }
        }

        public List<T> GetBy(Expression<Func<T, bool>> predicate)
        {
            ContextRequest contextRequest = new ContextRequest();
            // User and company come from the ambient context only here; the other predicate
            // overloads use whatever request they are given.
            if (this.preventSecurityRestrictions == false)
            {
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
                contextRequest.User = (Context.CurrentContext).User;
                contextRequest.Company = (Context.CurrentContext).Company;
            }
            return this.GetBy(predicate, contextRequest, "");
        }

        public List<T> GetBy(Expression<Func<T, bool>> predicate, ContextRequest contextRequest)
        {
            return this.GetBy(predicate, contextRequest, "");
        }

        public List<T> GetBy(Expression<Func<T, bool>> predicate, params Expression<Func<T, object>>[] includes)
        {
            return this.GetBy(predicate, new ContextRequest(), includes);
        }

        /// <summary>
        /// The include lambdas become one comma-separated string. For example, two includes give
        /// "A,B", and null or no includes give "".
        /// </summary>
        public List<T> GetBy(Expression<Func<T, bool>> predicate, ContextRequest contextRequest, params Expression<Func<T, object>>[] includes)
        {
            StringBuilder sb = new StringBuilder();
            if (includes != null)
            {
                foreach (var item in includes)
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append(SOLLAVO.Core.Linq.Utils.IncludeToString(item));
                }
            }
            return this.GetBy(predicate, contextRequest, sb.ToString());
        }

        public List<T> GetBy(Expression<Func<T, bool>> predicate, ContextRequest contextRequest, string includes)
        {
            using (EFContext context = new EFContext())
            {
                // A null predicate becomes always-true, so the call returns every row the base
                // query allows.
                if (predicate == null) predicate = PredicateBuilder.True<T>();
                return base.GetBy(context, predicate, contextRequest, includes);
            }
        }

        public List<T> GetBy(string strWhere)
        {
            // Null includes resolve to the (string, ContextRequest, string) overload, with an
            // empty request.
            return this.GetBy(strWhere, new ContextRequest(), null);
        }

        public List<T> GetBy(string strWhere, string includes)
        {
            return this.GetBy(strWhere, new ContextRequest(), includes);
        }

        public List<T> GetBy(Expression<Func<T, bool>> predicate, string includes)
        {
            return this.GetBy(predicate, new ContextRequest(), includes);
        }

        public List<T> GetBy(string strWhere, ContextRequest contextRequest)
        {
            if (contextRequest == null)
                contextRequest = new ContextRequest();
            if (contextRequest.CustomQuery == null)
                contextRequest.CustomQuery = new CustomQuery();

            // The ambient user and company are used only when the request lacks one of them.
            if (this.preventSecurityRestrictions == false && (contextRequest.User == null || contextRequest.Company == null))
            {
                if ((Context.CurrentContext).Company != null && (Context.CurrentContext).User != null)
                {
                    contextRequest.User = (Context.CurrentContext).User;
                    contextRequest.Company = (Context.CurrentContext).Company;
                }
                else
                    throw new Exception("The security rule require a specific User and Company ");
            }
            // The filter is both stored on the request's CustomQuery and passed on as the query
            // string.
            contextRequest.CustomQuery.FilterExpressionString = strWhere;
            return this.GetBy(strWhere, contextRequest, "");
        }

        public List<T> GetBy(string strWhere, ContextRequest contextRequest, string includes)
        {
            if (contextRequest == null) contextRequest = new ContextRequest();
            // Unlike the predicate overloads, this EFContext is built with the request.
            using (EFContext context = new EFContext(contextRequest))
            {
                return base.GetBy(context, strWhere, contextRequest, includes);
            }
        }

        public List<T> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string useMode, ContextRequest contextRequest, params object[] extraParams)
        {
            // Defaults to ascending by UpdatedDate when the entity has it; only "desc" selects descending.
            if (string.IsNullOrEmpty(orderBy) && typeof(T).GetProperty("UpdatedDate") != null) orderBy = @"UpdatedDate";
            // The comparison is case-sensitive. For example, orderDir "DESC" leaves the sort
            // Ascending, and only the exact "desc" flips it.
            SortDirection sortDirection = SortDirection.Ascending; if (!string.IsNullOrEmpty(orderDir) && orderDir == @"desc") sortDirection = SortDirection.Descending;
            ContextRequest context = contextRequest ?? new ContextRequest();
            // useMode is applied only when the request has no UseMode of its own.
            if (context.UseMode == null && useMode != null) context.UseMode = useMode;
            if (context.CustomQuery == null) context.CustomQuery = new CustomQuery();
            // These paging and sorting fields overwrite any the caller's request already held.
            context.CustomQuery.ExtraParams = extraParams;
            context.CustomQuery.OrderBy = orderBy;
            context.CustomQuery.SortDirection = sortDirection;
            context.CustomQuery.Page = page;
            context.CustomQuery.PageSize = pageSize;

            // Without a current context on the request, the ambient user and company are required.
            if (this.preventSecurityRestrictions == false && context.CurrentContext == null)
            {
                if (Context.CurrentContext != null && Context.CurrentContext.Company != null && Context.CurrentContext.User != null)
                {
                    context.User = (Context.CurrentContext).User;
                    context.Company = (Context.CurrentContext).Company;
                }
                else
                    throw new Exception("The security rule require a specific user and company");
            }
            return this.GetBy(filter, context);
        }

        public int GetCount(Expression<Func<T, bool>> predicate)
        {
            return this.GetCount(predicate, new ContextRequest());
        }

        public int GetCount(Expression<Func<T, bool>> predicate, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                // A null predicate counts every row the base allows.
                return base.GetCount(context, predicate ?? PredicateBuilder.True<T>(), null, contextRequest);
            }
        }

        public int GetCount(string predicate, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                return base.GetCount(context, predicate, null, contextRequest);
            }
        }

        public T GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext(contextRequest))
            {
                // fields is split on commas into the column names, and a fresh T is handed to the
                // base summary operation.
                return base.GetSummaryOperation(context, new T(), function, filterString, usemode, null, null, null, null, null, null, contextRequest, fields.Split(char.Parse(",")));
            }
        }

        /// <summary>"function:field1,field2"; with no fields named, every numeric column.</summary>
        public T GetSummaryOperation(string operation, string filterString, ContextRequest contextRequest)
        {
            string function = operation;
            string fields = null;
            // Example: "sum:Amount,Total" gives function "sum" and fields "Amount,Total". Only the
            // first two colon-separated parts are read, so "a:b:c" gives fields "b".
            if (operation != null && operation.Contains(":"))
            {
                function = operation.Split(':')[0];
                fields = operation.Split(':')[1];
            }
            if (string.IsNullOrEmpty(fields))
            {
                // Only decimal, int, long and double properties, nullable or not, are chosen.
                // Other numeric types such as float are left out.
                fields = string.Join(",", typeof(T).GetProperties()
                    .Where(p => new[] { typeof(decimal), typeof(int), typeof(long), typeof(double) }.Contains(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType))
                    .Select(p => p.Name));
            }
            return GetFromOperation(function, filterString, null, fields, contextRequest);
        }

        #endregion

        #region Changes

        private void Stamp(T entity, ContextRequest contextRequest, bool creating)
        {
            if (preventSecurityRestrictions) return;
            // Audit times are stored in UTC.
            DateTime now = DateTime.Now.ToUniversalTime();
            // With no user on the request, CreatedBy and UpdatedBy are left as they are.
            Guid? user = contextRequest?.User?.GuidUser;
            if (creating)
            {
                SetIfEmpty(entity, "CreatedDate", now);
                if (user.HasValue) SetValue(entity, "CreatedBy", user.Value);
            }
            SetIfEmpty(entity, "UpdatedDate", now);
            if (user.HasValue) SetValue(entity, "UpdatedBy", user.Value);
        }

        private static void SetIfEmpty(T entity, string name, object value)
        {
            PropertyInfo property = typeof(T).GetProperty(name);
            // Fills the property only when its current value is null, which only a nullable
            // property left unset can be.
            if (property != null && property.GetValue(entity) == null) SetValue(entity, name, value);
        }

        private static void SetValue(T entity, string name, object value)
        {
            PropertyInfo property = typeof(T).GetProperty(name);
            // The value's type must equal the property type once Nullable is unwrapped. For
            // example, a Guid user goes onto a Guid? UpdatedBy, but onto a string column it is
            // skipped without error.
            if (property != null && property.CanWrite && (Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType) == value.GetType())
                property.SetValue(entity, value);
        }

        /// <summary>A sequential key is given to an entity whose Guid key is empty.</summary>
        private static void SureKey(T entity)
        {
            PropertyInfo property = typeof(T).GetProperty(KeyName);
            // Only a key of type Guid (not Guid?) that is still Guid.Empty gets a new sequential
            // key; any other key is left alone.
            if (property != null && property.PropertyType == typeof(Guid) && (Guid)property.GetValue(entity) == Guid.Empty)
                property.SetValue(entity, Core.Utilities.UUID.NewSequential());
        }

        public T Create(T entity)
        {
            ContextRequest contextRequest = new ContextRequest();
            // Takes user and company from the ambient context for the stamp.
            contextRequest.User = (Context.CurrentContext).User;
            contextRequest.Company = (Context.CurrentContext).Company;
            return this.Create(entity, contextRequest);
        }

        /// <summary>Stores the entity's own columns (navigation objects are not carried over) and
        /// returns the entity with its key.</summary>
        public T Create(T entity, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                // Stamping and keying come before the copy below, so the copied values already
                // include them.
                Stamp(entity, contextRequest, true);
                SureKey(entity);
                // A reference given only as an object with its key (the models' GetBusinessObject
                // sets secModule = new secModule() { GuidModule = … }) gives its key to the column.
                foreach (var navigation in context.Model.FindEntityType(typeof(T)).GetNavigations().Where(p => p.IsOnDependent && p.PropertyInfo != null))
                {
                    object principal = navigation.PropertyInfo.GetValue(entity);
                    var foreignKey = navigation.ForeignKey;
                    for (int i = 0; principal != null && i < foreignKey.Properties.Count; i++)
                    {
                        object value = foreignKey.PrincipalKey.Properties[i].PropertyInfo?.GetValue(principal);
                        if (value != null && !Equals(value, Guid.Empty))
                            foreignKey.Properties[i].PropertyInfo?.SetValue(entity, value);
                    }
                }
                T dbEntity = new T();
                context.Set<T>().Add(dbEntity);
                // SetValues copies mapped scalar properties only, which is why the foreign keys
                // are filled from the navigations first.
                context.Entry(dbEntity).CurrentValues.SetValues(entity);
                this.Create(dbEntity, context, this.EntityKey, base.AppNameKey, contextRequest);
                // The caller's entity is returned, carrying the key and stamps set above.
                return entity;
            }
        }

        public List<T> CreateBulk(List<T> entities, ContextRequest contextRequest)
        {
            // Each entity is stamped and keyed in memory before the single BulkInsert, and the
            // same list is returned.
            foreach (var entity in entities)
            {
                Stamp(entity, contextRequest, true);
                SureKey(entity);
            }
            using (EFContext context = new EFContext())
            {
                context.BulkInsert(entities);
            }
            return entities;
        }

        public T Update(T entity)
        {
            return this.Update(entity, null);
        }

        public T Update(T entity, ContextRequest contextRequest)
        {
            // With no request, the ambient user and company are used.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.User = (Context.CurrentContext).User;
                contextRequest.Company = (Context.CurrentContext).Company;
            }
            using (EFContext context = new EFContext())
            {
                // Loads the stored row by the key of the entity passed in. The row must exist,
                // because a null result makes the next line throw.
                T dbentity = context.Set<T>().AsExpandable().FirstOrDefault(KeyEquals(typeof(T).GetProperty(KeyName).GetValue(entity)));
                // Every scalar value of the passed entity overwrites the loaded row.
                context.Entry(dbentity).CurrentValues.SetValues(entity);
                var entry = context.Entry(dbentity);
                if (!preventSecurityRestrictions)
                {
                    // Set after the copy so the copied values do not overwrite them. The stamps go
                    // on the loaded row only, so the returned entity does not show them.
                    SetValue(dbentity, "UpdatedDate", DateTime.Now.ToUniversalTime());
                    if (contextRequest.User != null) SetValue(dbentity, "UpdatedBy", contextRequest.User.GuidUser);
                }
                foreach (var name in new[] { "CreatedDate", "CreatedBy", "Bytes" })
                    if (entry.Metadata.FindProperty(name) != null) entry.Property(name).IsModified = false;
                context.SaveChanges();
                return entity;
            }
        }

        public void UpdateAgile(T item, params string[] fields)
        {
            this.UpdateAgile(item, null, fields);
        }

        public void UpdateAgile(T item, ContextRequest contextRequest, params string[] fields)
        {
            ContextRequest context = null;
            if (contextRequest != null)
            {
                // The rest of the method adds to this copy's SpecificProperties, not the caller's
                // request.
                context = Context.BuildContextRequestCopySafe(contextRequest);
            }

            using (EFContext dbcontext = new EFContext())
            {
                // Unlike Stamp, UpdatedDate is set here even when security restrictions are
                // prevented.
                if (typeof(T).GetProperty("UpdatedDate") != null)
                {
                    SetValue(item, "UpdatedDate", DateTime.Now.ToUniversalTime());
                    // The audit column joins SpecificProperties only when that list already names
                    // some fields; an empty list is left empty.
                    if (context != null && (context.CustomQuery?.SpecificProperties?.Count() > 0 && !context.CustomQuery.SpecificProperties.Contains("UpdatedDate")))
                        context.CustomQuery.SpecificProperties.Add("UpdatedDate");
                }

                if (contextRequest?.User != null && typeof(T).GetProperty("UpdatedBy") != null)
                {
                    SetValue(item, "UpdatedBy", contextRequest.User.GuidUser);
                    if (context != null && (context.CustomQuery?.SpecificProperties?.Count() > 0 && !context.CustomQuery.SpecificProperties.Contains("UpdatedBy")))
                        context.CustomQuery.SpecificProperties.Add("UpdatedBy");
                }

                base.UpdateAgile(item, dbcontext, context, fields.ToList());
            }
        }

        public void UpdateBulk(List<T> items, params string[] fields)
        {
            ContextRequest contextRequest = new ContextRequest();
            foreach (var field in fields)
            {
                // The named fields become the request's SpecificProperties for the bulk update.
                contextRequest.CustomQuery.SpecificProperties.Add(field);
            }
            this.UpdateBulk(items, contextRequest);
        }

        public void UpdateBulk(List<T> items, ContextRequest contextRequest)
        {
            // An empty list does nothing and opens no context.
            if (items.Count() > 0)
            {
                foreach (var item in items)
                {
                    if (preventSecurityRestrictions == false)
                    {
                        // UpdatedDate is filled only where it is null, while UpdatedBy is
                        // overwritten whenever the request has a user.
                        SetIfEmpty(item, "UpdatedDate", DateTime.Now.ToUniversalTime());
                        if (contextRequest.User != null) SetValue(item, "UpdatedBy", contextRequest.User.GuidUser);
                    }
                }
                using (EFContext context = new EFContext())
                {
                    // Rows are matched by the key column that KeyName names.
                    BulkUpdate(context, items, contextRequest, KeyName);
                }
            }
        }

        public void Delete(T entity)
        {
            this.Delete(new List<T>() { entity }, null);
        }

        public void Delete(List<T> entities)
        {
            this.Delete(entities, null);
        }

        /// <summary>Deletes each entity on its own; a failure is logged and thrown to the caller.</summary>
        public void Delete(List<T> entities, ContextRequest contextRequest)
        {
            // Each delete has its own context and SaveChanges, so rows deleted before a failure
            // stay deleted.
            foreach (var item in entities)
            {
                try
                {
                    using (EFContext context = new EFContext())
                    {
                        context.Entry(item).State = EntityState.Deleted;
                        context.SaveChanges();
                    }
                }
                catch (Exception ex)
                {
                    Core.My.EventLog.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>Deletes the rows that the filter selects.</summary>
        public void Delete(string filter, ContextRequest contextRequest)
        {
            // One query loads the matching rows, and then each row is deleted in its own round
            // trip.
            this.Delete(this.GetBy(filter, contextRequest), contextRequest);
        }

        /// <summary>Deletes the rows that all the filters select.</summary>
        public void Delete(List<string> filters, ContextRequest contextRequest)
        {
            // Blank filters are dropped and the rest are bracketed. For example, ["A = 1", "", "B
            // = 2"] gives "(A = 1) AND (B = 2)".
            string filter = string.Join(" AND ", filters.Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => "(" + f + ")"));
            this.Delete(filter, contextRequest);
        }

        public void DeleteBulk(List<T> entities, ContextRequest contextRequest = null)
        {
            using (EFContext dbContext = new EFContext())
            {
                PropertyInfo key = typeof(T).GetProperty(KeyName);
                foreach (var entity in entities)
                {
                    // Only the key is copied into a new T, so the DELETE needs no other column.
                    // Two entities with the same key make the second Entry call throw, because the
                    // context tracks one instance per key.
                    T item = new T();
                    key.SetValue(item, key.GetValue(entity));
                    dbContext.Entry<T>(item).State = EntityState.Deleted;
                }

                // All deletes go out in one SaveChanges. A row count that differs from the list
                // size is logged without throwing; for example, 3 entities with 2 rows deleted.
                int number = dbContext.SaveChanges();
                if (number != entities.Count)
                    Core.My.EventLog.Error(("Has been changed " + number.ToString() + " items but the expected value is: " + entities.Count.ToString()));
            }
        }

        #endregion
    }
}
