// Stand-in for EFCore.BulkExtensions (the library is not served): the members the project calls,
// each handing on to EF Core itself (AddRange/UpdateRange + SaveChanges, ExecuteDelete).
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace EFCore.BulkExtensions
{
    /// <summary>Which properties a bulk update writes.</summary>
    public class BulkConfig
    {
        public List<string> PropertiesToInclude { get; set; }
    }

    public static class DbContextBulkExtensions
    {
        public static void BulkInsert<T>(this DbContext context, IList<T> entities) where T : class
        {
            context.Set<T>().AddRange(entities);
            context.SaveChanges();
        }

        public static void BulkUpdate<T>(this DbContext context, IList<T> entities) where T : class
        {
            context.Set<T>().UpdateRange(entities);
            context.SaveChanges();
        }

        /// <summary>Writes only the named properties of each entity (its key is never written, and a
        /// name that is no mapped column is skipped, as the library does).</summary>
        public static void BulkUpdate<T>(this DbContext context, IList<T> entities, BulkConfig bulkConfig) where T : class
        {
            var type = context.Model.FindEntityType(typeof(T));
            foreach (var entity in entities)
            {
                var entry = context.Attach(entity);
                foreach (var name in bulkConfig.PropertiesToInclude.Where(n => type.FindProperty(n) is { } property && !property.IsPrimaryKey()))
                    entry.Property(name).IsModified = true;
            }
            context.SaveChanges();
        }

        /// <summary>Inserts the entities whose key is not stored yet and updates the others.</summary>
        public static void BulkInsertOrUpdate<T>(this DbContext context, IList<T> entities) where T : class
        {
            var key = context.Model.FindEntityType(typeof(T)).FindPrimaryKey();
            foreach (var entity in entities)
            {
                var values = key.Properties.Select(p => p.PropertyInfo.GetValue(entity)).ToArray();
                var tracked = context.Set<T>().Find(values);
                if (tracked == null)
                    context.Set<T>().Add(entity);
                else if (!ReferenceEquals(tracked, entity))
                    context.Entry(tracked).CurrentValues.SetValues(entity);
            }
            context.SaveChanges();
        }

        public static int BatchDelete<T>(this IQueryable<T> query) where T : class
        {
            return query.ExecuteDelete();
        }
    }
}
