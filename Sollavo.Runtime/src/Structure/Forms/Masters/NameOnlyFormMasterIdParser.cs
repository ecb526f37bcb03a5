using System;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    /// <summary>
    /// Keeps only the text before the first '.', for example "FORM.2020.1.3" gives "FORM". The
    /// other fields are set to -1 so the id is not a null id.
    /// </summary>
    public class NameOnlyFormMasterIdParser : IFormMasterIdParser
    {
        public FormMasterId Parse(string s)
        {
            var retVal = new FormMasterId();

            // if there is a year_period_version suffix, its being stripped off and thrown away.
            string[] parts = s.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // Split never returns null; a string made only of dots gives an empty array and throws
            // here.
            if (parts == null || parts.Length < 1)
            {
                throw new ArgumentException("s");
            }

            retVal.Name = parts[0];
            retVal.Year = -1;       // sentinel this so we can return a valid FormMasterId, but not specific
            retVal.Period = -1;     // sentinel this so we can return a valid FormMasterId, but not specific
            retVal.Version = -1;    // sentinel this so we can return a valid FormMasterId, but not specific
            return retVal;
        }
    }
}
