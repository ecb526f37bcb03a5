/*
 * Translates comma-separated form type codes into FormEntityType values through a fixed code
 * table. It returns either one value per code or all of them OR-combined into a single value.
 * Codes missing from the table map to FormEntityType.None.
 */
using Sollavo.Runtime.Structure.Forms.Client;
using System;
using System.Collections.Generic;

namespace Sollavo.Taxes
{
    public static class FormEntityTypeHelper
    {
        public static FormEntityType GetEntityTypeFromFormType(string codeList)
        {
            FormEntityType entityType = FormEntityType.None;

            // "01,2S" yields Individual | S_Corp, while an empty list leaves None.
            foreach (var type in GetEntityTypesFromFormType(codeList))
            {
                entityType |= type;
            }

            return entityType;
        }

        public static IEnumerable<FormEntityType> GetEntityTypesFromFormType(string codeList)
        {
            // Empty entries from ",," are dropped, but spaces are not trimmed, so " 02" is
            // unknown. Because this is an iterator, a null codeList throws only when enumeration
            // starts.
            foreach (var code in codeList.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return GetEntityTypeFromCode(code);
            }
        }

        public static FormEntityType GetEntityTypeFromCode(string formType)
        {
            FormEntityType formEntity;

            // Lookup is exact and case-sensitive, so "2s" does not match "2S".
            if (!_entityCodeTranslator.TryGetValue(formType, out formEntity))
            {
                formEntity = FormEntityType.None;
            }

            return formEntity;
        }


		private static Dictionary<string, FormEntityType> _entityCodeTranslator = new Dictionary<string, FormEntityType>
		{
			{ "01", FormEntityType.Individual },
			{ "02", FormEntityType.Corporate },
			{ "2S", FormEntityType.S_Corp },
			{ "2C", FormEntityType.C_Corp },
			{ "03", FormEntityType.Partnership },
			{ "04", FormEntityType.Fiduciary },
			{ "05", FormEntityType.SalesAndUse },
			{ "06", FormEntityType.Applications },
			{ "07", FormEntityType.Payroll },
			{ "08", FormEntityType.Benefit },
			{ "09", FormEntityType.Estate },
			{ "10", FormEntityType.Gift },
			{ "11", FormEntityType.NonProfit },
			{ "13", FormEntityType.WhereToFile },
			{ "17", FormEntityType.Spanish },
            { "23", FormEntityType.Miscellaneous },
			{"32", FormEntityType.PracticeAids },
			{"99", FormEntityType.UserAdded }
		};
	}
}
