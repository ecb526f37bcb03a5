/*
 * Reads and sets per-cell flags, which are kept either on the cell's bound element or as metadata
 * on the bound cell at a table element's row and column. Each check asks the bound element first
 * and falls back to the table metadata. A cell whose bound element is not a table element never
 * matches table metadata.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public static partial class CellElementExtensions
    {
        public static bool IsCustomized(this CellElement cell)
        {
            var boundElement = cell.BoundElement;
            if (boundElement != null && boundElement.IsCustomized())
            {
                return true;
            }
            
            return cell.IsMetadataMatch(StandardRuntimeMetadata.CustomizedItemsInArray);
        }
 
        public static bool IsMetadataMatch(this CellElement cell, MetadataKey key)
        {
            // Only table elements carry a position for the array-level metadata lookup; any other
            // bound element, or none, gives false.
            var tableElement = cell.BoundElement as ITableElement;
            return tableElement != null && cell.BoundCell.IsMetadataMatch(
                key, tableElement.Pos.Row,
                tableElement.Pos.Column);
        }

        /// <summary>
        /// Returns true if the cell is either a:
        /// (1) Active cell, and is an "orphan" - has lost it's home (i.e. attached metadata)
        /// (2) Has the metadata that says it's an option box override.            
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public static bool IsOptionBoxOverride(this CellElement cell)
        {
            // A cell that the helper reports as invalid on its sheet counts as an override even
            // without the metadata key.
            return CellMetadataHelper.IsInvalid(cell.Sheet, cell) ||
                   IsMetadataMatch(cell, StandardRuntimeMetadata.OptionBoxOverride);
        }

        public static void SetIsOptionBoxOverride(this IRuntimeElement cell, bool isOptionBoxOverride)
        {
            // A null element is left alone.
            if (cell == null) return;

            if (isOptionBoxOverride)
            {
                // Stores the key with an empty value to set the flag; clearing the flag deletes
                // the key.
                cell.Metadata.SetValue(StandardRuntimeMetadata.OptionBoxOverride, string.Empty);
            }
            else
            {
                cell.Metadata.DeleteValue(StandardRuntimeMetadata.OptionBoxOverride);
            }
        }

        public static bool IsHardCodedZero(this CellElement cell)
        {
            var boundElement = cell.BoundElement;
            if (boundElement != null && boundElement.IsHardCodedZero())
            {
                return true;
            }

            return cell.IsMetadataMatch(StandardRuntimeMetadata.HardCodedZeroItemsInArray);
        }


    }
}
