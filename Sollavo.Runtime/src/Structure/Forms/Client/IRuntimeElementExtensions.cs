/*
 * Helpers answer questions about a runtime element from flags stored in its metadata.
 */
using System.Windows.Media.TextFormatting;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public static class IRuntimeElementExtensions
    {
        public static bool HasNote(this IRuntimeElement cell)
        {
            // A null element or null metadata counts as having no flag, so the query helpers never
            // throw on it.
            if (cell == null || cell.Metadata == null)
                return false;
            return cell.Metadata.HasValue(StandardRuntimeMetadata.NotesData);
        }

        public static bool IsCustomUserList(this IRuntimeElement cell)
        {
            if (cell == null || cell.Metadata == null)
                return false;
            return cell.Metadata.HasValue(StandardRuntimeMetadata.UserListData);
        }

        public static bool IsCustomized(this IRuntimeElement cell)
        {
            if (cell == null || cell.Metadata == null)
                return false;
            // An element whose metadata has no IsCustomized entry counts as not customised.
            return cell.Metadata.GetValueOrDefault(StandardRuntimeMetadata.IsCustomized, (Variant)false).AsBool;
        }

        public static void SetCustomized(this IRuntimeElement cell, bool isCustomized)
        {
            // Unlike the query helpers, this has no null guard, so the element and its metadata
            // must both exist.
            cell.Metadata.SetValue(StandardRuntimeMetadata.IsCustomized, isCustomized);
        }

        public static bool IsHardCodedZero(this IRuntimeElement cell)
        {
            if (cell == null || cell.Metadata == null)
                return false;
            // Defaults to false when the IsHardCodedZero entry is absent.
            return cell.Metadata.GetValueOrDefault(StandardRuntimeMetadata.IsHardCodedZero, (Variant)false).AsBool;
        }
    }
}
