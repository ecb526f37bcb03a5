using System;
using System.Collections.Generic;
using System.Globalization;
using Sollavo.Infrastructure.UI;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// Small helpers the Tax Manager's classes call.
    /// </summary>
    public static class TaxManagerExtensions
    {
        /// <summary>
        /// The element's uniform id as a sequence of one, as a cell observable watches it.
        /// </summary>
        public static IEnumerable<IUniformId> Yield(this IHasUniformId element)
        {
            yield return element.UniformId;
        }

        /// <summary>
        /// The value of an export's metadata entry converted to T (an "order" of 1 read as 1.0),
        /// or defaultValue when the entry is missing.
        /// </summary>
        public static T GetValue<T>(this IDictionary<string, object> metadata, string key, T defaultValue)
        {
            if (metadata == null || !metadata.TryGetValue(key, out var value) || value == null) return defaultValue;
            if (value is T typed) return typed;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The element the selected cell stands for: inside an expanded section the element of the
        /// active record, otherwise the selected model cell itself; null with no selection.
        /// </summary>
        public static IRuntimeElement GetProxySelectedActiveModelCell(this SheetViewModel sheet)
        {
            return sheet.SelectedActiveModelElement ?? sheet.SelectedActiveModelCell;
        }

        /// <summary>
        /// A length drawn at the given scale brought back to the sheet's own (unscaled) units.
        /// </summary>
        public static double ToUnscaledValue(this double value, double scaleFactor)
        {
            return ScalingMultiValueConvertrer.ToUnscaledValue(value, scaleFactor);
        }

        /// <summary>
        /// True for the formset of an amended return (one not yet saved as such).
        /// </summary>
        public static bool IsAmended(this IIfFormsetViewModel formsetViewModel)
        {
            var metadata = formsetViewModel?.Formset?.Metadata;
            return metadata != null && metadata.HasValue(FormsetMetadata.UnsavedAmendedReturn) &&
                   metadata.GetValue(FormsetMetadata.UnsavedAmendedReturn).AsBool;
        }
    }
}
