/*
 * Converts ids to and from text of the form "Name=…,Year=…,Period=…,Version=…". Format writes
 * "null" for a missing period or version, so Name "ABC", Year 2020, no period and Version 3
 * becomes "Name=ABC,Year=2020,Period=null,Version=3". Parse splits the text on commas, then on
 * '=', and sends each value to a setter chosen by its key.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    public class FormMasterIdTranslator : IFormMasterIdFormatter, IFormMasterIdParser
    {
        public static readonly FormMasterIdTranslator Default = new FormMasterIdTranslator();
        private const string IDFormat = "Name={0},Year={1},Period={2},Version={3}";

        public string Format(FormMasterId id)
        {
            return string.Format(IDFormat,
                                 id.Name,
                                 id.Year,
                                 id.Period.HasValue ? id.Period.Value.ToString() : "null",
                                 id.Version.HasValue ? id.Version.Value.ToString() : "null"
                                );
        }

        public FormMasterId Parse(string s)
        {
            var id = new FormMasterId();

            // create a dictionary of property setters
            var setters = new Dictionary<string, Action<string>>
                              {
                                  {"Name", x => id.Name = x},
                                  {"Year", x => id.Year = IntOrDefault(x, 1)},
                                  {"Period", x => id.Period = GetValue(x)},
                                  {"Version", x => id.Version = GetValue(x)}
                              };
            foreach (string kvp in s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] asplits = kvp.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
                // Keys are matched case-sensitively against the four names, and an unknown key
                // throws KeyNotFoundException.
                setters[asplits[0]](asplits[1]);
            }

            // Only Name is required. Period and Version stay null when their pairs are absent.
            if (string.IsNullOrWhiteSpace(id.Name))
            {
                throw new ArgumentException("FormMasterId must contain a name");
            }

            return id;
        }

        private static int IntOrDefault(string value, int defaultInt)
        {
            int? newInt = GetValue(value);
            return newInt.HasValue ? newInt.Value : defaultInt;
        }

        private static int? GetValue(string value)
        {
            // "null" in any letter case means no value. Any other text goes to Convert.ToInt32,
            // which throws FormatException if it is not numeric.
            return string.IsNullOrEmpty(value) || value.Equals("null", StringComparison.OrdinalIgnoreCase) ? null : Convert.ToInt32(value);
        }
    }
}
