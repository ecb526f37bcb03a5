/*
 * Reads a form's note index to find the cells that have notes, and builds a named-reference id for
 * a cell through the form's formset.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Notes
{
    public static class IFormExtensions
    {
        public static IEnumerable<ICell> GetNotes(this IForm form, bool onlyPermanentNotes = false)
        {
            if (form == null)
                return Enumerable.Empty<ICell>();

            if (!form.HasNoteMetadata())
                return Enumerable.Empty<ICell>();
            
            var formNote = form.GetOrCreateFormNote();
            if (formNote == null || formNote.Ids.Count() == 0)
                return Enumerable.Empty<ICell>();

            var notes = formNote.Ids.SelectNonNull(id => form.Cell(id));
            // The unfiltered result stays lazy. The permanent-only branch loads each cell's note,
            // keeps the cells whose note exists and is flagged permanent, and materializes them
            // into a list.
            return onlyPermanentNotes 
                            ? notes.Where(cell => ((IHasMetadata)cell).HasNoteMetadata())
                                    .Select(cell => new { cell, note = ((IHasMetadata)cell).GetOrCreateNote() })
                                    .Where(a => a.note != null && a.note.IsPermanent)
                                    .Select(a => a.cell)
                                    .ToList() 
                            : notes;
        }

        public static IUniformId GetGlobalNameUniformIdForCell(this IForm form, ICell cell)
        {
            // Looks the id up by the form key and the cell's name, so the result depends on the
            // formset's named references rather than on the cell object itself.
            return form.Formset.GetFormNamedReferenceId(form.FormKey, cell.GetCellName());
        }
    }
}
