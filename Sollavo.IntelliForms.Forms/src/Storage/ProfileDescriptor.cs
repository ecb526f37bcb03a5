/*
 * Describes a stored form profile as a metadata collection with an identifier, together with the
 * metadata keys for its name, type and type-specific fields. The search key's value is computed
 * from the metadata: the profile type is read, and the names of the public static key fields
 * tagged with a matching SearchKey attribute are returned. Those name arrays are kept per profile
 * type in a static dictionary shared by all instances. The search key's setter delegate is empty,
 * so assigning that key changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sollavo.Core;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Forms.Storage
{
	public class ProfileDescriptor : MetadataCollection, IFormDescriptor
	{
		public string Id { get; set; }

		public ProfileDescriptor(string id)
		{
			Id = id;
		}

		/// <summary>
		/// Holds the name arrays built by the reflection query in SearchKeys, one entry per profile
		/// type, shared across every instance.
		/// </summary>
		private static readonly Dictionary<ProfileTypes, string[]> CachedSearchKeys = new Dictionary<ProfileTypes, string[]>();


		public static readonly MetadataKey<IEnumerable<string>> SearchKeys = new DelegateMetadataKey<IEnumerable<string>>("Profile_SearchKeys",
			metadata =>
			{
				// The profile type decides which tagged fields are matched, so the result differs
				// per profile even on one shared key.
				var profileType = metadata.GetValue(ProfileTypeKey);
				return CachedSearchKeys.GetOrAdd(profileType,
					() => typeof(ProfileDescriptor).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
						.Where(
							f =>
							{
								// Skips fields that are not metadata keys before their attributes
								// are read.
								if (!typeof(MetadataKey).IsAssignableFrom(f.FieldType))
									return false;

								var profileTypeAttribute = f.GetCustomAttributes(typeof(SearchKeyAttribute)).OfType<SearchKeyAttribute>().FirstOrDefault();
								// Untagged keys such as ProfileNameKey and ProfileTypeKey fail
								// this test, so they are never search keys. For Business, five
								// tagged fields match, giving names like
								// "Profile_BusinessClientNumber" and "Profile_BusinessFein".
								return profileTypeAttribute != null && profileTypeAttribute.ProfileType == profileType;
							})
						.Select(f => f.GetValue(null))
						.OfType<MetadataKey>()
						.Select(k => k.Name)
						.ToArray());
			}, (metadata, enumerable) => { });

		public static readonly MetadataKey<string> ProfileNameKey = new MetadataKey<string>("Profile_Name", string.Empty);

		public static readonly MetadataKey<ProfileTypes> ProfileTypeKey = new MetadataKey<ProfileTypes>("Profile_Type", ProfileTypes.Individual, true);

		#region Keys

		#region Individual

		/// <summary>
		/// A new key becomes searchable for a profile type just by carrying this attribute and
		/// being public static. The SearchKeys query then finds it through reflection without a
		/// manual list.
		/// </summary>
		[SearchKey(ProfileTypes.Individual)]
		public static readonly MetadataKey<string> IndividualClientNumberKey = new MetadataKey<string>("Profile_IndividualClientNumber", string.Empty, true);

		[SearchKey(ProfileTypes.Individual)]
		public static readonly MetadataKey<string> IndividualFirstNameKey = new MetadataKey<string>("Profile_IndividualFirstName", string.Empty, true);

		[SearchKey(ProfileTypes.Individual)]
		public static readonly MetadataKey<string> IndividualInitialKey = new MetadataKey<string>("Profile_IndividualInitial", string.Empty, true);

		[SearchKey(ProfileTypes.Individual)]
		public static readonly MetadataKey<string> IndividualLastNameKey = new MetadataKey<string>("Profile_IndividualLastName", string.Empty, true);

		[SearchKey(ProfileTypes.Individual)]
		public static readonly MetadataKey<string> IndividualSsnKey = new MetadataKey<string>("Profile_IndividualSsn", string.Empty, true);

		[SearchKey(ProfileTypes.Individual)]
		public static readonly MetadataKey<string> IndividualSpouseFirstNameKey = new MetadataKey<string>("Profile_IndividualSpouseFirstName", string.Empty, true);

		[SearchKey(ProfileTypes.Individual)]
		public static readonly MetadataKey<string> IndividualSpouseLastNameKey = new MetadataKey<string>("Profile_IndividualSpouseLastName", string.Empty, true);

		#endregion Individual

		#region Business

		[SearchKey(ProfileTypes.Business)]
		public static readonly MetadataKey<string> BusinessClientNumberKey = new MetadataKey<string>("Profile_BusinessClientNumber", string.Empty, true);

		[SearchKey(ProfileTypes.Business)]
		public static readonly MetadataKey<string> BusinessNameKey = new MetadataKey<string>("Profile_BusinessName", string.Empty, true);

		[SearchKey(ProfileTypes.Business)]
		public static readonly MetadataKey<string> BusinessFeinKey = new MetadataKey<string>("Profile_BusinessFein", string.Empty, true);

		[SearchKey(ProfileTypes.Business)]
		public static readonly MetadataKey<string> BusinessStateIdKey = new MetadataKey<string>("Profile_BusinessStateId", string.Empty, true);

		[SearchKey(ProfileTypes.Business)]
		public static readonly MetadataKey<string> BusinessContactNameKey = new MetadataKey<string>("Profile_BusinessContactName", string.Empty, true);

		#endregion Business

		#region Preparer

		[SearchKey(ProfileTypes.Preparer)]
		public static readonly MetadataKey<string> PreparerFirstNameKey = new MetadataKey<string>("Profile_PreparerFirstName", string.Empty, true);

		[SearchKey(ProfileTypes.Preparer)]
		public static readonly MetadataKey<string> PreparerLastNameKey = new MetadataKey<string>("Profile_PreparerLastName", string.Empty, true);

		[SearchKey(ProfileTypes.Preparer)]
		public static readonly MetadataKey<string> PreparerPtinKey = new MetadataKey<string>("Profile_PreparerPtin", string.Empty, true);

		#endregion Preparer

		#endregion Keys

		/// <summary>
		/// Read only by the reflection query in SearchKeys; each tagged field's profile type is
		/// compared with the type stored in the metadata.
		/// </summary>
		private sealed class SearchKeyAttribute : Attribute
		{
			public ProfileTypes ProfileType { get; private set; }

			public SearchKeyAttribute(ProfileTypes profiletype)
			{
				ProfileType = profiletype;
			}
		}
	}
}
