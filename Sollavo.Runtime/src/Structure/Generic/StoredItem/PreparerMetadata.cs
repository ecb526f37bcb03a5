/*
 * Defines the preparer-related metadata keys as shared read-only MetadataKey instances, each
 * paired with a public const string that holds its name. Every key takes its Name from its paired
 * const, declares an IntrinsicType of string, bool or Guid, and sets PersistValue to true. The
 * class has no methods and no mutable state, so these fields are its whole contract.
 */
using Sollavo.Core.Metadata;
using System;




namespace Sollavo.Runtime.Structure.Generic.StoredItem
{
    /// <summary>
    /// A sealed holder of static keys only; callers read the fields directly and never need an
    /// instance.
    /// </summary>
    public sealed class PreparerMetadata
    {
        /// <summary>
        /// Each static field here reads a const declared just below it. That works because consts
        /// are compile-time values; if the const became a static readonly field, textual order
        /// would matter and Name would be null in this initializer.
        /// </summary>
        public static readonly MetadataKey PreparerEIN = new MetadataKey
        {
            Name = PreparerEINName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        /// <summary>
        /// The const string matches its key's field name letter for letter. Because it is a const,
        /// its value is copied into every assembly that uses it, so changing it means rebuilding
        /// those callers to keep them in step with the key.
        /// </summary>
        public const string PreparerEINName = "PreparerEIN";
        
        /// <summary>
        /// One of four bool-typed keys, along with PreparerShouldPrintSignature, PreparerIsERO and
        /// PreparerIsForeignPreparer. Every other key carries a string, except PreparerId, which
        /// carries a Guid.
        /// </summary>
        public static readonly MetadataKey PreparerIsSelfEmployed = new MetadataKey
        {
            Name = PreparerIsSelfEmployedName,
            IntrinsicType = typeof(bool),
            PersistValue = true
        };
        
        public const string PreparerIsSelfEmployedName = "PreparerIsSelfEmployed";
        
        /// <summary>
        /// Typed string like the other identifier keys, so nothing in this declaration constrains
        /// its format or length.
        /// </summary>
        public static readonly MetadataKey PreparerSSN = new MetadataKey
        {
            Name = PreparerSSNName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerSSNName = "PreparerSSN";
        
        public static readonly MetadataKey PreparerPTIN = new MetadataKey
        {
            Name = PreparerPTINName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerPTINName = "PreparerPTIN";
        
        /// <summary>
        /// Typed bool, so this key holds a flag rather than any signature content.
        /// </summary>
        public static readonly MetadataKey PreparerShouldPrintSignature = new MetadataKey
        {
            Name = PreparerShouldPrintSignatureName,
            IntrinsicType = typeof(bool),
            PersistValue = true
        };
        
        public const string PreparerShouldPrintSignatureName = "PreparerShouldPrintSignature";
        
        public static readonly MetadataKey PreparerFirmName = new MetadataKey
        {
            Name = PreparerFirmNameName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerFirmNameName = "PreparerFirmName";
        
        /// <summary>
        /// The address is split across separate string keys for street, city, state and zip;
        /// nothing here ties them together or checks that all four are set.
        /// </summary>
        public static readonly MetadataKey PreparerStreetAddress = new MetadataKey
        {
            Name = PreparerStreetAddressName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerStreetAddressName = "PreparerStreetAddress";
        
        public static readonly MetadataKey PreparerCity = new MetadataKey
        {
            Name = PreparerCityName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerCityName = "PreparerCity";
        
        public static readonly MetadataKey PreparerState = new MetadataKey
        {
            Name = PreparerStateName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerStateName = "PreparerState";
        
        public static readonly MetadataKey PreparerZip = new MetadataKey
        {
            Name = PreparerZipName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerZipName = "PreparerZip";
        
        public static readonly MetadataKey PreparerEmailAddress = new MetadataKey
        {
            Name = PreparerEmailAddressName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerEmailAddressName = "PreparerEmailAddress";
        
        public static readonly MetadataKey PreparerPhoneNumber = new MetadataKey
        {
            Name = PreparerPhoneNumberName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerPhoneNumberName = "PreparerPhoneNumber";
        
        public static readonly MetadataKey PreparerFaxNumber = new MetadataKey
        {
            Name = PreparerFaxNumberName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerFaxNumberName = "PreparerFaxNumber";
        
        public static readonly MetadataKey PreparerIsERO = new MetadataKey
        {
            Name = PreparerIsEROName,
            IntrinsicType = typeof(bool),
            PersistValue = true
        };
        
        public const string PreparerIsEROName = "PreparerIsERO";
        
        public static readonly MetadataKey PreparerDisplayName = new MetadataKey
        {
            Name = PreparerDisplayNameName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerDisplayNameName = "PreparerDisplayName";
        
        /// <summary>
        /// PreparerFirstName, PreparerMiddleInitial and PreparerLastName are stored independently
        /// of PreparerDisplayName and PreparerFullName. This class derives none of them from the
        /// others, so keeping them consistent is up to the code that writes them.
        /// </summary>
        public static readonly MetadataKey PreparerFirstName = new MetadataKey
        {
            Name = PreparerFirstNameName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerFirstNameName = "PreparerFirstName";
        
        /// <summary>
        /// Typed string rather than char, so the key itself does not limit the value to one
        /// character.
        /// </summary>
        public static readonly MetadataKey PreparerMiddleInitial = new MetadataKey
        {
            Name = PreparerMiddleInitialName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerMiddleInitialName = "PreparerMiddleInitial";
        
        public static readonly MetadataKey PreparerLastName = new MetadataKey
        {
            Name = PreparerLastNameName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerLastNameName = "PreparerLastName";
        
        public static readonly MetadataKey PreparerCentralizedAuthorizationFile = new MetadataKey
        {
            Name = PreparerCentralizedAuthorizationFileName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerCentralizedAuthorizationFileName = "PreparerCentralizedAuthorizationFile";
        
        /// <summary>
        /// The foreign-preparer flag and PreparerForeignCountry below are separate keys; no rule
        /// here links setting one to setting the other.
        /// </summary>
        public static readonly MetadataKey PreparerIsForeignPreparer = new MetadataKey
        {
            Name = PreparerIsForeignPreparerName,
            IntrinsicType = typeof(bool),
            PersistValue = true
        };
        
        public const string PreparerIsForeignPreparerName = "PreparerIsForeignPreparer";
        
        public static readonly MetadataKey PreparerForeignCountry = new MetadataKey
        {
            Name = PreparerForeignCountryName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerForeignCountryName = "PreparerForeignCountry";
        
        /// <summary>
        /// PreparerEFIN, PreparerEROPin and PreparerSSPin are three separate string keys, related
        /// here only by their declaration order.
        /// </summary>
        public static readonly MetadataKey PreparerEFIN = new MetadataKey
        {
            Name = PreparerEFINName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerEFINName = "PreparerEFIN";
        
        public static readonly MetadataKey PreparerEROPin = new MetadataKey
        {
            Name = PreparerEROPinName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerEROPinName = "PreparerEROPin";
        
        public static readonly MetadataKey PreparerSSPin = new MetadataKey
        {
            Name = PreparerSSPinName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerSSPinName = "PreparerSSPin";
        
        /// <summary>
        /// Note the casing: this name uses TPRIN while the next key's name uses Tprin. Strings for
        /// these two keys must therefore be copied exactly rather than built from a shared
        /// fragment.
        /// </summary>
        public static readonly MetadataKey PreparerNyTPRIN = new MetadataKey
        {
            Name = PreparerNyTPRINName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerNyTPRINName = "PreparerNyTPRIN";
        
        public static readonly MetadataKey PreparerNyTprinExcl = new MetadataKey
        {
            Name = PreparerNyTprinExclName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerNyTprinExclName = "PreparerNyTprinExcl";
        
        public static readonly MetadataKey PreparerNmCrsId = new MetadataKey
        {
            Name = PreparerNmCrsIdName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerNmCrsIdName = "PreparerNmCrsId";
        
        public static readonly MetadataKey PreparerRepublicId = new MetadataKey
        {
            Name = PreparerRepublicIdName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerRepublicIdName = "PreparerRepublicId";
        
        /// <summary>
        /// PreparerPreparerId is a different key from PreparerId at the end of the class: this one
        /// holds a string and that one a Guid, and their names differ, so the two are not
        /// interchangeable.
        /// </summary>
        public static readonly MetadataKey PreparerPreparerId = new MetadataKey
        {
            Name = PreparerPreparerIdName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerPreparerIdName = "PreparerPreparerId";
        
        public static readonly MetadataKey PreparerFullName = new MetadataKey
        {
            Name = PreparerFullNameName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };
        
        public const string PreparerFullNameName = "PreparerFullName";
        
        /// <summary>
        /// This is the only key with IntrinsicType Guid; every other key is string or bool.
        /// </summary>
        public static readonly MetadataKey PreparerId = new MetadataKey
        {
            Name = PreparerIdName,
            IntrinsicType = typeof(Guid),
            PersistValue = true
        };
        
        public const string PreparerIdName = "PreparerId";
    }
}
