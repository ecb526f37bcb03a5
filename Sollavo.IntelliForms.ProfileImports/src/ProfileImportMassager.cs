/*
 * Normalizes imported profile rows in place. Each string value is matched by its key's name
 * against known fields, and the matching values are split, reformatted or copied into related
 * keys. Full names split into last, first and middle parts, and combined addresses split into
 * street and apartment. Digit-only SSN and FEIN values gain dashes, dates are reformatted, and
 * flag fields become "X" or empty. The list overload simply applies the single-row overload to
 * each row, and values that are not strings are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Sollavo.Metadata;
using Sollavo.Core;

namespace Sollavo.IntelliForms.ProfileImports
{
	//Trimming comma seperated values
	public class ProfileImportMassager
	{
		public static void Massage(IList<IMetadata> rows)
		{
			// Iterates a ToList copy of the list, so the loop does not run over the caller's
			// collection directly.
			foreach (var v in rows.ToList())
			{
				Massage(v);
			}
		}

		public static void Massage(IMetadata row)
		{
			// The profile type is read once per row and is only consulted by the
			// individual-address branch.
			dynamic profileType = row[ProfileDescriptor.ProfileTypeKey];

			foreach (var kvp in row)
			{
				var s = kvp.Value as string;
				if (s != null)
				{
					// Branches are exclusive, so only the first key-name match in this chain is
					// applied to a value.
					if (kvp.Key.Name == DorlaliaPreparerProfileImportMetadata.NameKey.Name)
					{
						// Space-separated name, last word is the last name: "John Q Public" gives
						// last Public, first John, middle Q; a single word sets only the last
						// name. Split always returns at least one element, so the last name is set
						// even for empty input.
						var nameParts = s.Split(' ');
						if (nameParts.Any())
						{
							row.SetValue(DorlaliaPreparerProfileImportMetadata.LastNameKey, nameParts.Last());
						}
						if (nameParts.Length > 1)
						{
							row.SetValue(DorlaliaPreparerProfileImportMetadata.FirstNameKey, nameParts.First());
						}
						if (nameParts.Length > 2)
						{
							row.SetValue(DorlaliaPreparerProfileImportMetadata.MiddleInitialKey, nameParts.ElementAt(1));
						}
					}
					else if (kvp.Key.Name == DorlaliaIndBusProfileImportMetadata.NameKey.Name)
					{
						// Comma form "Last, Given Middle": "Public, John Q" gives last "Public",
						// first "John", middle "Q". The last name part is not trimmed.
						var nameParts = s.Split(',');
						if (nameParts.Any())
						{
							row.SetValue(DorlaliaIndBusProfileImportMetadata.LastNameKey, nameParts.First());
						}
						if (nameParts.Length > 1)
						{
							var givenNames = nameParts.ElementAt(1).Trim().Split(' ');
							if (givenNames.Any())
							{
								row.SetValue(DorlaliaIndBusProfileImportMetadata.FirstNameKey, givenNames.First());
							}
							if (givenNames.Length > 1)
							{
								row.SetValue(DorlaliaIndBusProfileImportMetadata.MiddleInitialKey, givenNames.ElementAt(1));
							}
						}
					}
					else if (kvp.Key.Name == DorlaliaIndBusProfileImportMetadata.SpouseNameKey.Name)
					{
						// Same comma parsing as the primary name, written into the spouse keys.
						var nameParts = s.Split(',');
						if (nameParts.Any())
						{
							row.SetValue(DorlaliaIndBusProfileImportMetadata.SpouseLastNameKey, nameParts.First());
						}
						if (nameParts.Length > 1)
						{
							var givenNames = nameParts.ElementAt(1).Trim().Split(' ');
							if (givenNames.Any())
							{
								row.SetValue(DorlaliaIndBusProfileImportMetadata.SpouseFirstNameKey, givenNames.First());
							}
							if (givenNames.Length > 1)
							{
								row.SetValue(DorlaliaIndBusProfileImportMetadata.SpouseMiddleInitialKey, givenNames.ElementAt(1));
							}
						}
					}
					//If Address
					else if (profileType == ProfileTypes.Individual && kvp.Key.Name == DorlaliaIndBusProfileImportMetadata.AddressKey.Name)
					{
						// Overwrites the address with the text before the first comma and stores
						// the trimmed text after the last comma as the apartment: "A, B" gives
						// address "A" and apartment "B".
						var addressParts = s.Split(',');
						if (addressParts.Any())
						{
							row.SetValue(DorlaliaIndBusProfileImportMetadata.AddressKey, addressParts.First());
						}
						if (addressParts.Length >= 2)
						{
							row.SetValue(DorlaliaIndBusProfileImportMetadata.ApartmentNumberKey, addressParts.Last().Trim());
						}
					}
					else if (kvp.Key.Name == DorlaliaIndBusProfileImportMetadata.OrganizationStateKey.Name)
					{
						// An empty organization state falls back to the row's state value, or to
						// an empty string when that is absent.
						if (s.IsNullOrEmpty())
						{
							string val = row.HasValue(DorlaliaIndBusProfileImportMetadata.StateKey) ? row.GetValue(DorlaliaIndBusProfileImportMetadata.StateKey) : "";
							row.SetValue(DorlaliaIndBusProfileImportMetadata.OrganizationStateKey, val);
						}
					}
					else if ((kvp.Key.Name == SuperFormsIndividualMetadata.AddressKey.Name) || (kvp.Key.Name == SuperFormsIndividualMetadata.AddressKey.Name))
					{
						var addressParts = s.Split(',');
						if (addressParts.Any())
						{
							row.SetValue(SuperFormsIndividualMetadata.AddressKey, addressParts.First());
						}
						if (addressParts.Length >= 2)
						{
							row.SetValue(SuperFormsIndividualMetadata.ApartmentNumberKey, addressParts.Last().Trim());
						}
					}
					else if (kvp.Key.Name == SuperFormsIndividualMetadata.SsnKey.Name ||
						kvp.Key.Name == SuperFormsIndividualMetadata.SpouseSsnKey.Name ||
						kvp.Key.Name == SuperFormsBusinessMetadata.DecedentsSsnKey.Name)
					{
						// Only exactly nine digits are reformatted: "123456789" becomes
						// "123-45-6789"; any other text is left unchanged.
						var regex = new Regex("^(\\d\\d\\d)(\\d\\d)(\\d\\d\\d\\d)$", RegexOptions.None, Constants.RegexTimeout);
						var groups = regex.Match(s);

						if (groups.Success)
						{
							row.SetValue(kvp.Key, "{0}-{1}-{2}".FormatWith(groups.Groups[1], groups.Groups[2], groups.Groups[3]));
						}
					}
					else if (kvp.Key.Name == SuperFormsBusinessMetadata.FeinKey.Name ||
						kvp.Key.Name == SuperFormsPreparerMetadata.FeinKey.Name ||
						kvp.Key.Name == DorlaliaIndBusProfileImportMetadata.FeinKey.Name)
					{
						// Nine digits split two and seven: "123456789" becomes "12-3456789"; other
						// text is left unchanged.
						var regex = new Regex("^(\\d\\d)(\\d\\d\\d\\d\\d\\d\\d)$", RegexOptions.None, Constants.RegexTimeout);
						var groups = regex.Match(s);

						if (groups.Success)
						{
							row.SetValue(kvp.Key, "{0}-{1}".FormatWith(groups.Groups[1], groups.Groups[2]));
						}
					}
					else if
					(
						kvp.Key.Name == SuperFormsIndividualMetadata.SpouseBlindKey.Name ||
						kvp.Key.Name == SuperFormsIndividualMetadata.SpouseAge65OrOlderKey.Name ||
						kvp.Key.Name == SuperFormsIndividualMetadata.BlindKey.Name ||
						kvp.Key.Name == SuperFormsIndividualMetadata.Age65OrOlderKey.Name
					)
					{
						// Any non-empty value becomes "X"; an empty value stays empty.
						if (row.GetValue<string>(kvp.Key).Length > 0)
						{
							row.SetValue(kvp.Key, "X");
						}
					}
					//If Date
					else if (kvp.Key.Name == SuperFormsBusinessMetadata.DateStartedKey.Name ||
						kvp.Key.Name == SuperFormsBusinessMetadata.DecedentsDateOfDeathKey.Name ||
						kvp.Key.Name == LegacyIfBusinessProfileImportMetadata.DateStartedKey.Name ||
						kvp.Key.Name == LegacyIfBusinessProfileImportMetadata.DecedentsDateOfDeathKey.Name ||
						kvp.Key.Name == DorlaliaIndBusProfileImportMetadata.BusinessStartDateKey.Name
					)
					{
						DateTime d;
						// Parsed with the current culture and rewritten as month-day-year; a
						// result of 12-30-1899 is stored as empty, and unparseable text is kept as
						// is.
						if (DateTime.TryParse(s, out d))
						{
							var formatted = d.ToString("MM-dd-yyyy");
							row.SetValue(kvp.Key, formatted == "12-30-1899" ? "" : formatted);
						}
					}
					//If Address2
					else if (kvp.Key.Name == SuperFormsBusinessMetadata.AddressLine2Key.Name)
					{
						if (!s.IsNullOrEmpty())
						{
							string val = row.HasValue(SuperFormsBusinessMetadata.AddressLine1Key) ? row.GetValue(SuperFormsBusinessMetadata.AddressLine1Key) + ", " : "";
							row.SetValue(SuperFormsBusinessMetadata.AddressLine1Key, val + s);
						}
					}
					else if (kvp.Key.Name == LegacyIfBusinessProfileImportMetadata.ShowFiduciaryKey.Name ||
						kvp.Key.Name == LegacyIfBusinessProfileImportMetadata.ShowPlanKey.Name ||
						kvp.Key.Name == LegacyIfPreparerProfileImportMetadata.SelfEmployedKey.Name ||
						kvp.Key.Name == LegacyIfIndividualProfileImportMetadata.Age65OrOlderKey.Name ||
						kvp.Key.Name == LegacyIfIndividualProfileImportMetadata.BlindKey.Name ||
						kvp.Key.Name == LegacyIfIndividualProfileImportMetadata.SpouseAge65OrOlderKey.Name ||
						kvp.Key.Name == LegacyIfIndividualProfileImportMetadata.SpouseBlindKey.Name)
					{
						// Case-insensitive "true" becomes "X"; every other value becomes empty.
						var val = row.GetValue<string>(kvp.Key).ToUpper() == "TRUE" ? "X" : "";
						row.SetValue(kvp.Key, val);
					}
				}
			}
		}
	}
}
