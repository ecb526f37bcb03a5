using System;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security
{
    public partial class SOLLAVOCoreSecurityContext
    {
        /// <summary>
        /// The database provider, taken from the settings by the start (or set by a test), given
        /// the options builder and the connection string. Null keeps SQL Server. Every context
        /// made with new EFContext() goes through it, since the BR classes make their own.
        /// </summary>
        public static Action<DbContextOptionsBuilder, string> UseProvider { get; set; }

        /// <summary>
        /// The keys, which the entities declare only in their EntityInfo attribute
        /// (PropertyKeyName), or, for the entities with a nested CompositeKey class, in that
        /// class's properties.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                Type clrType = entityType.ClrType;
                Type compositeKey = clrType.GetNestedType("CompositeKey");
                if (compositeKey != null)
                {
                    modelBuilder.Entity(clrType).HasKey(compositeKey.GetProperties().Select(p => p.Name).ToArray());
                    continue;
                }
                var info = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(clrType);
                if (info != null && !string.IsNullOrEmpty(info.PropertyKeyName) && clrType.GetProperty(info.PropertyKeyName) != null)
                    modelBuilder.Entity(clrType).HasKey(info.PropertyKeyName);
            }
            base.OnModelCreating(modelBuilder);
        }
    }
}
