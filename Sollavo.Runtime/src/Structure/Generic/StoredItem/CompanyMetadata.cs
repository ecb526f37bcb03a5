/*
 * Defines a fixed set of persisted metadata keys for a company record: name, tax identifier,
 * care-of name, street, city, state, zip, phone, fax, email, state ID and an id. Each key pairs a
 * name constant with a static MetadataKey built from that constant, so code can look a value up
 * either by the key object or by its plain name. Every key has PersistValue set to true. All keys
 * but one declare string as their IntrinsicType.
 */
using System;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Generic.StoredItem
{
	public sealed class CompanyMetadata
	{
		/// <summary>
		/// The names are const, so they can be used where C# requires compile-time constants, such
		/// as attribute arguments or switch labels. The static keys below cannot be used there.
		/// </summary>
		public const string CompanyNameName = "CompanyName";
		public const string CompanyEINorSSNName = "CompanyEINorSSN";
		public const string CompanyCareOfNameName = "CompanyCareOfName";
		public const string CompanyStreetAddressName = "CompanyStreetAddress";
		public const string CompanyCityName = "CompanyCity";
		public const string CompanyStateName = "CompanyState";
		public const string CompanyZipName = "CompanyZip";
		public const string CompanyPhoneNumberName = "CompanyPhoneNumber";
		public const string CompanyFaxNumberName = "CompanyFaxNumber";
		public const string CompanyEmailName = "CompanyEmail";
		public const string CompanyStateIDName = "CompanyStateID";
		/// <summary>
		/// Unlike the AppManifest names, these carry no dotted prefix.
		/// </summary>
		public const string CompanyIdName = "CompanyId";

		public static readonly MetadataKey CompanyName = new MetadataKey { Name = CompanyNameName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyEINorSSN = new MetadataKey { Name = CompanyEINorSSNName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyCareOfName = new MetadataKey { Name = CompanyCareOfNameName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyStreetAddress = new MetadataKey { Name = CompanyStreetAddressName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyCity = new MetadataKey { Name = CompanyCityName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyState = new MetadataKey { Name = CompanyStateName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyZip = new MetadataKey { Name = CompanyZipName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyPhoneNumber = new MetadataKey { Name = CompanyPhoneNumberName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyFaxNumber = new MetadataKey { Name = CompanyFaxNumberName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyEmail = new MetadataKey { Name = CompanyEmailName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CompanyStateID = new MetadataKey { Name = CompanyStateIDName, IntrinsicType = typeof(string), PersistValue = true };
		/// <summary>
		/// CompanyId is the one key typed as Guid, not string.
		/// </summary>
		public static readonly MetadataKey CompanyId = new MetadataKey { Name = CompanyIdName, IntrinsicType = typeof(Guid), PersistValue = true };
	}
}
