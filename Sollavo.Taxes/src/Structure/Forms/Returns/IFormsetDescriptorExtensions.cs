/*
 * Reads values from a formset descriptor and shapes them into string-keyed dictionaries for form
 * settings. GetSettingsDictionary resolves each caller-chosen property through GetPropertyValue,
 * which looks in the descriptor's dynamic data under the bare name and then under known prefixes.
 * GetAddressSettingsDictionary reads return-header fields from the descriptor's Bag and formats
 * the name and city line through two private helpers.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

#endregion

namespace Sollavo.Taxes.Structure.Forms.Returns
{
	public static class IFormsetDescriptorExtensions
	{
		/// <summary>
		/// Tried in this order after the bare key misses, so "Name" is looked up as
		/// "ReturnHeader_Name" before "Formset_Name".
		/// </summary>
		private static readonly string[] KnownMetadataPrefixes = { "ReturnHeader", "Formset" };

		/// <summary>
		/// Determines if the formset has a billing form specified in the 'Forms' setting.
		/// </summary>
		/// <returns>True if the formset has a billing form specified in the 'Forms' setting, otherwise false.</returns>
		public static bool HasBillingForm( this IFormsetDescriptor descriptor )
		{
			// A null Forms value yields false instead of throwing.
			return ( descriptor.Forms != null && descriptor.Forms.Contains( "BILLING" ) );
		}

		/// <summary>
		/// Item1 of each tuple becomes the output key and Item2 names the property to read.
		/// Unresolved properties are stored as empty strings, and a repeated Item1 makes Add throw.
		/// </summary>
		public static Dictionary< string, object > GetSettingsDictionary( this IFormsetDescriptor descriptor,
			IEnumerable< Tuple< string, string > > settingsKeys )
		{
			var settingsValues = new Dictionary< string, object >();
			foreach( var key in settingsKeys )
			{
				var propertyValue = descriptor.GetPropertyValue( key.Item2 );
				settingsValues.Add( key.Item1, propertyValue ?? string.Empty );
			}

			return settingsValues;
		}

		private static object GetPropertyValue( this IFormsetDescriptor descriptor, string property )
		{
			if( property.StartsWith( "Bag." ) )
			{
				// Replace removes every "Bag." occurrence, not only the leading one.
				property = property.Replace( "Bag.", string.Empty );
			}

			// The cast throws if the descriptor does not also implement
			// IDynamicDescriptor<FormsetId>.
			var dictionary = ( ( IDynamicDescriptor< FormsetId > )descriptor ).Data;
			if( dictionary.ContainsKey( property ) )
			{
				return dictionary[ property ];
			}

			foreach( var prefix in KnownMetadataPrefixes )
			{
				var metadataProperty = $"{prefix}_{property}";
				if( dictionary.ContainsKey( metadataProperty ) )
				{
					return dictionary[ metadataProperty ];
				}
			}

			return null;
		}

		/// <summary>
		/// Blank parts are dropped before joining. For example, ("Ann","Lee","Bob","Lee") gives
		/// "Ann and Bob Lee", while ("Ann","Lee","Bob","Kim") gives "Ann Lee and Bob Kim".
		/// </summary>
		internal static string GetCombinedName(string firstName, string lastName, string spouseFirstName, string spouseLastName)
		{
			if (firstName.IsNullOrWhiteSpace())
			{
				firstName = "";
			}
			if (lastName.IsNullOrWhiteSpace())
			{
				lastName = "";
			}
			spouseFirstName = spouseFirstName.IsNullOrWhiteSpace() ? "" : "and " + spouseFirstName;
			if (spouseLastName.IsNullOrWhiteSpace())
			{
				spouseLastName = "";
			}
			// The last-name comparison ignores case, so "lee" and "Lee" count as a shared surname.
			if (spouseLastName.IsNullOrWhiteSpace() || spouseLastName.EqualsIgnoreCase(lastName))
			{
				return string.Join(" ", new List<string> { firstName, spouseFirstName, lastName }.Where(n => !n.IsNullOrWhiteSpace()));
			}
			else
			{
				return string.Join(" ", new List<string> { firstName, lastName, spouseFirstName, spouseLastName }.Where(n => !n.IsNullOrWhiteSpace()));
			}
		}

		/// <summary>
		/// Separators depend on which neighbours are present: ("Austin","TX","78701") gives
		/// "Austin, TX 78701", and ("Austin","","78701") gives "Austin, 78701".
		/// </summary>
		private static string GetCityStateZip(string city, string state, string zipCode)
		{
			return "" +
				(string.IsNullOrWhiteSpace(city) ? "" : city) +
				(string.IsNullOrWhiteSpace(state) ? "" : (string.IsNullOrWhiteSpace(city) ? "" : ", ") + state) +
				(string.IsNullOrWhiteSpace(zipCode) ? "" : (string.IsNullOrWhiteSpace(state) ? ", " : " ") + zipCode);
		}

		public static Dictionary<string, object> GetAddressSettingsDictionary(this IFormsetDescriptor descriptor)
		{
			var settingsValues = new Dictionary<string, object>();
			var combinedName = GetCombinedName(descriptor.Bag.ReturnHeader_FirstName, descriptor.Bag.ReturnHeader_LastName, descriptor.Bag.ReturnHeader_SpouseFirstName, descriptor.Bag.ReturnHeader_SpouseLastName);
			settingsValues.Add("Name", combinedName);
			// Company is stored under two keys here and under "NOPRINTCompanyName" below.
			settingsValues.Add("Company Name", descriptor.Bag.ReturnHeader_Company);
			settingsValues.Add("Address", descriptor.Bag.ReturnHeader_Address);
			var cityStateZip = GetCityStateZip(descriptor.Bag.ReturnHeader_City, descriptor.Bag.ReturnHeader_State, descriptor.Bag.ReturnHeader_Zip);
			settingsValues.Add("CityStateZip", cityStateZip);
			settingsValues.Add("NOPRINTClientNo", descriptor.Bag.ReturnHeader_ClientNumber);
			settingsValues.Add("NOPRINTCompanyName", descriptor.Bag.ReturnHeader_Company);
			settingsValues.Add("NOPRINTLastName", descriptor.Bag.ReturnHeader_LastName);
			settingsValues.Add("NOPRINTCity", descriptor.Bag.ReturnHeader_City);
			settingsValues.Add("NOPRINTState", descriptor.Bag.ReturnHeader_State);
			settingsValues.Add("NOPRINTZip", descriptor.Bag.ReturnHeader_Zip);

			return settingsValues;
		}
	}
}
