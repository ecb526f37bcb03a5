/*
 * Registry of named content types, each marked as a container or not and carrying metadata from
 * its base. The static constructor builds the built-in types and a name-keyed dictionary that
 * ignores case. It then registers the ContentType fields of provider types named by assembly
 * attributes in every loaded assembly, and hooks AssemblyLoad so later assemblies are scanned the
 * same way. Parse looks a name up, the Register methods add entries, and Create returns the
 * registered type or registers a new one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

using Sollavo.Core.Metadata;

namespace Sollavo.Core
{
	[DataContract]
	public class ContentType : LazyMetadataProvider, IEquatable<ContentType>, IComparable<ContentType>
	{
		/// <summary>
		/// Keys ignore case, so a type registered as Pdf is also found by Parse("pdf").
		/// </summary>
		private static readonly IDictionary<string, ContentType> ContentTypeByName;

		public static readonly ContentType Null;
		public static readonly ContentType Directory;
		public static readonly ContentType MetadataType;
		public static readonly ContentType Raw;
		public static readonly ContentType Pdf;
		public static readonly ContentType Attachment;
		public static readonly ContentType Formset;
		public static readonly ContentType FormsetData;
		public static readonly ContentType Zip;

		static ContentType()
		{
			Null = new ContentType { Name = "Null", IsContainer = false };
			Directory = new ContentType { Name = "Directory", IsContainer = true };
			MetadataType = new ContentType { Name = "Metadata", IsContainer = false };
			Raw = new ContentType { Name = "Raw", IsContainer = false };
			Pdf = new ContentType { Name = "Pdf", IsContainer = false };
			Attachment = new ContentType { Name = "Attachment", IsContainer = false };
			Formset = new ContentType { Name = "Formset", IsContainer = true };
			FormsetData = new ContentType { Name = "FormsetData", IsContainer = false };
			Zip = new ContentType { Name = "Zip", IsContainer = true };

			// Must exist before the registration below, which writes into it.
			ContentTypeByName = new ConcurrentDictionary<string, ContentType>(StringComparer.OrdinalIgnoreCase);

			// Force the provider registration to occur. Standard implicit initialization is more tricky
			// as we can't control when the provider type is initialized.
			RegisterContentTypes(AppDomain.CurrentDomain
					.GetAssemblies()
					.SelectMany(asm => asm.GetProviderTypeFields<ContentTypeProviderClassAttribute, ContentType>(a => a.ProviderType)));

			// Assemblies loaded after this point are seen only through this handler.
			AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
		}
		private static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{
			RegisterContentTypes(args.LoadedAssembly.GetProviderTypeFields<ContentTypeProviderClassAttribute, ContentType>(a => a.ProviderType));
		}

		/// <summary>
		/// Hands the base a factory that builds a DictionaryMetadata for this type's metadata.
		/// </summary>
		public ContentType() : base(() => new DictionaryMetadata())
		{
		}

		[DataMember(Order = 1)]
		public string Name { get; set; }

		[DataMember(Order = 2)]
		public bool IsContainer { get; set; }

		public int CompareTo(ContentType other)
		{
			return Name.CompareTo(other.Name);
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof(ContentType)) return false;
			return Equals((ContentType)obj);
		}

		public bool Equals(ContentType other)
		{
			if (other == null) return false;

			if (ReferenceEquals(this, other)) return true;

			// Equal when IsContainer matches and Name is equal by ordinary string equality;
			// GetHashCode combines the same two members, so equal types hash alike.
			return other.IsContainer.Equals(IsContainer) && Equals(other.Name, Name);
		}

		public override int GetHashCode()
		{
			return IsContainer.GetHashCode() * 397 ^ (Name != null ? Name.GetHashCode() : 0);
		}

		public static IEnumerable<ContentType> RegisterContentTypes(IEnumerable<ContentType> types)
		{
			// Entries are keyed by each type's Name, and the same sequence is handed back to the
			// caller.
			ContentTypeByName.AddRange(types, t => t.Name);
			return types;
		}

		public static ContentType RegisterContentType(ContentType type)
		{
			// IDictionary.Add on the concurrent dictionary throws if the name, compared ignoring
			// case, is already registered.
			ContentTypeByName.Add(type.Name, type);
			return type;
		}

		public static ContentType Parse(string typeName)
		{
			ContentType result;
			// An unknown name leaves result null, so Parse returns null rather than throwing.
			ContentTypeByName.TryGetValue(typeName, out result);
			return result;
		}

		public static ContentType Create(string name, bool isContainer = false)
		{
			var type = Parse(name);
			// Only unknown names create a type; an existing one is returned as is, even if its
			// IsContainer differs from the argument.
			if (type == null)
			{
				type = new ContentType { Name = name, IsContainer = isContainer };
				ContentTypeByName[name] = type;
			}
			return type;
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class ContentTypeProviderClassAttribute : Attribute
	{
		public ContentTypeProviderClassAttribute(Type providerType)
		{
			ProviderType = providerType;
		}

		public Type ProviderType { get; private set; }
	}
}
