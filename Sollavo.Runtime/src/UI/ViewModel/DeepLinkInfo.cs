using System;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// Parses links of the form array:column:row or array:column:row:form, the format Create
    /// produces.
    /// </summary>
    public class DeepLinkInfo
    {
        /// <summary>
        /// The link text is taken from the id's segment value.
        /// </summary>
        public DeepLinkInfo(IUniformId id) : this(id.Segment.Value.ToString())
        {
        }

        public DeepLinkInfo(string deepLink)
        {
            var info = deepLink.Split(Delimiter);
            // Any other part count leaves every property null instead of throwing. A null deepLink
            // still throws on Split.
            if ((info.Length != 3) && (info.Length != 4))
            {
                return;
            }
            ArrayName = info[0];
            Column = info[1];
            RowId = info[2];
            if (info.Length == 4)
            {
                FormName = info[3];
            }
        }

        public string ArrayName { get; private set; }
        public string Column { get; private set; }
        public string RowId { get; private set; }
        public string FormName { get; private set; }

        const char Delimiter = ':';


        /// <param name="formName"> can be null. Form name that goes with the sheet, used when multiple forms use the same sheetview and we want to force navigation to the form </param>
        public static string Create(string arrayName, string columnName, string guid, string formName = null)
        {
            if (formName == null)
            {
                // Example: ("A", "Col", "g1") gives "A:Col:g1". A part that contains ':' would
                // change the part count when the link is parsed back.
                return "{1}{0}{2}{0}{3}".FormatWith(Delimiter, arrayName, columnName, guid);
            }
            else
            {
                return "{1}{0}{2}{0}{3}{0}{4}".FormatWith(Delimiter, arrayName, columnName, guid, formName);
            }
        }
    }
}
