using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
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
        /// The model that the entities only imply (they carry no [Key] and almost no [ForeignKey]):
        /// the keys from their EntityInfo attribute (PropertyKeyName), or the properties of their
        /// nested CompositeKey class; each reference navigation joined to the foreign-key column
        /// that its setter writes (else the column named as the principal's key) and to the
        /// collection on the other side with the same number suffix (secUser1 and
        /// secMoneyMovements1, as the database-first names pair them). A navigation whose column
        /// cannot be found, and a collection that no reference answers (other than one plain
        /// many-to-many pair), are left out of the model.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var types = modelBuilder.Model.GetEntityTypes().Select(p => p.ClrType).Where(p => !p.IsGenericType).Distinct().ToList();
            var entities = new HashSet<Type>(types);

            foreach (var type in types)
            {
                var key = KeyOf(type);
                if (key != null)
                    modelBuilder.Entity(type).HasKey(key);
            }

            var answered = new HashSet<string>();
            foreach (var type in types)
            {
                foreach (var navigation in Mapped(type).Where(p => entities.Contains(p.PropertyType)))
                {
                    Type principal = navigation.PropertyType;
                    string foreignKey = ForeignKeyOf(type, navigation, principal);
                    if (foreignKey == null)
                    {
                        modelBuilder.Entity(type).Ignore(navigation.Name);
                        continue;
                    }
                    string inverse = InverseOf(type, navigation, principal, answered);
                    if (inverse != null)
                        answered.Add(principal.FullName + "." + inverse);
                    modelBuilder.Entity(type).HasOne(principal, navigation.Name).WithMany(inverse).HasForeignKey(foreignKey);
                }
            }

            foreach (var type in types)
            {
                foreach (var collection in Mapped(type).Where(p => ElementOf(p) != null && entities.Contains(ElementOf(p))))
                {
                    if (answered.Contains(type.FullName + "." + collection.Name))
                        continue;
                    Type other = ElementOf(collection);
                    bool manyToMany = other != type
                        && Mapped(type).Count(p => ElementOf(p) == other) == 1
                        && Mapped(other).Count(p => ElementOf(p) == type) == 1
                        && !Mapped(other).Any(p => p.PropertyType == type)
                        && !Mapped(type).Any(p => p.PropertyType == other);
                    if (!manyToMany)
                        modelBuilder.Entity(type).Ignore(collection.Name);
                }
            }
            base.OnModelCreating(modelBuilder);
        }

        private static string[] KeyOf(Type type)
        {
            Type compositeKey = type.GetNestedType("CompositeKey");
            if (compositeKey != null)
                return compositeKey.GetProperties().Select(p => p.Name).ToArray();
            var info = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(type);
            if (info != null && !string.IsNullOrEmpty(info.PropertyKeyName) && type.GetProperty(info.PropertyKeyName) != null)
                return new[] { info.PropertyKeyName };
            return null;
        }

        private static IEnumerable<PropertyInfo> Mapped(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<NotMappedAttribute>() == null);
        }

        private static Type ElementOf(PropertyInfo property)
        {
            Type type = property.PropertyType;
            if (type == typeof(string) || !type.IsGenericType) return null;
            var enumerable = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        private static string ForeignKeyOf(Type dependent, PropertyInfo navigation, Type principal)
        {
            var declared = navigation.GetCustomAttribute<ForeignKeyAttribute>();
            if (declared != null) return declared.Name;

            string[] principalKey = KeyOf(principal);
            if (principalKey == null || principalKey.Length != 1) return null;
            PropertyInfo principalKeyProperty = principal.GetProperty(principalKey[0]);
            if (principalKeyProperty.PropertyType != typeof(Guid)) return null;
            var columns = Mapped(dependent).Where(p => p.CanRead && (p.PropertyType == typeof(Guid) || p.PropertyType == typeof(Guid?))).ToList();

            // The column that the navigation's setter writes the principal's key into.
            if (navigation.CanWrite)
            {
                try
                {
                    object item = Activator.CreateInstance(dependent);
                    object related = Activator.CreateInstance(principal);
                    Guid probe = Guid.NewGuid();
                    principalKeyProperty.SetValue(related, probe);
                    navigation.SetValue(item, related);
                    var written = columns.Where(p => Equals(p.GetValue(item), probe)).ToList();
                    if (written.Count == 1) return written[0].Name;
                }
                catch (Exception)
                {
                    // An entity that cannot be made or set this way is matched by name below.
                }
            }

            bool single = Mapped(dependent).Count(p => p.PropertyType == principal) == 1;
            if (single && columns.Any(p => p.Name == principalKey[0]) && KeyOf(dependent)?.SequenceEqual(principalKey) != true)
                return principalKey[0];
            if (columns.Any(p => p.Name == navigation.Name + principalKey[0]))
                return navigation.Name + principalKey[0];
            return null;
        }

        private static string InverseOf(Type dependent, PropertyInfo navigation, Type principal, HashSet<string> answered)
        {
            var candidates = Mapped(principal).Where(p => ElementOf(p) == dependent && !answered.Contains(principal.FullName + "." + p.Name)).ToList();
            string suffix = Regex.Match(navigation.Name, @"\d+$").Value;
            var same = candidates.Where(p => Regex.Match(p.Name, @"\d+$").Value == suffix).ToList();
            if (same.Count == 1) return same[0].Name;
            if (candidates.Count == 1 && Mapped(dependent).Count(p => p.PropertyType == principal) == 1) return candidates[0].Name;
            return null;
        }
    }
}
