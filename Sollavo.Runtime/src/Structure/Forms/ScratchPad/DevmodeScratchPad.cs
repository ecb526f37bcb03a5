/*
 * Keeps the scratch cells for one form. Each cell goes on a calculation sheet at the next free
 * position, and additions and removals are announced through ScratchpadEvents. Named scratch cells
 * are also recorded in the form data with flags and their formula, and Init and GetNames read them
 * back from there. Instances come only from Create, whose returned disposable ends both event
 * streams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.ScratchPad
{
   public class DevmodeScratchPad : IScratchPad
   {
      private readonly IList<ICell> _cells = new List<ICell>();
      private readonly IForm _form;
      private readonly ScratchpadEvents _events;
      private readonly Lazy<ISheet> _calcSheet;
      private readonly Lazy<IEnumerator<Runtime.UniformIds.IUniformId>> _nextScratchCellId;
      private ICell _deleteCell = null;

      private DevmodeScratchPad (IForm form, ScratchpadEvents events) {
         _form = form;
         _events = events;
         // pick the ScratchPad sheet - assumed to have a name of calcsheet, otherwise just the first sheet then
         _calcSheet = new Lazy<ISheet> (() => form.Sheets.FirstOrDefault (IsCalcsheet) ?? form.Sheets.First ());
         // The enumerator walks every position of a full sheet in order and filters lazily, so
         // each step checks the sheet at that moment for an existing child. It is advanced once
         // here, so Current already holds the first free id.
         _nextScratchCellId = new Lazy<IEnumerator<Runtime.UniformIds.IUniformId>> (() => {
            var whole = SpreadsheetConstants.FullSheet.Cells.Select (p => CalcSheet.UniformId.CreateChildId (FormsetUniformIdAxis.MatrixCell, p));
            var unused = whole.Where (p => CalcSheet.GetChild (p.Segment) == null);
            var e = unused.GetEnumerator ();
            e.MoveNext ();
            return e;
         });
      }
      private bool IsCalcsheet (ISheet sheet) { return string.Equals (sheet.Name, "calcsheet", StringComparison.InvariantCultureIgnoreCase); }
      #region Public Properties

      public static IDisposable Create (IForm form, out IScratchPad scratchPad) {
         ScratchpadEvents events;
         var ret = ScratchpadEvents.Create (out events);
         scratchPad = new DevmodeScratchPad (form, events);
         return ret;
      }
      public IEnumerable<ICell> Cells { get { return _cells; } }
      public IObservable<ICell> CellAdded { get { return _events.CellAdded; } }
      public IObservable<ICell> CellRemoved { get { return _events.CellRemoved; } }
      private ICell DeleteCell { get { return _deleteCell ?? (_deleteCell = Add (string.Empty)); } }
      public ISheet CalcSheet { get { return _calcSheet.Value; } }
      /// <summary>
      /// Peeks at the next free position without consuming it.
      /// </summary>
      public MatrixPos NextCell { get { return _nextScratchCellId.Value.Current.Segment.GetValue<MatrixPos> (); } }

      /// <summary>
      /// Hands out Current and then advances, so consecutive calls return distinct positions even
      /// before the returned cell is filled.
      /// </summary>
      private Runtime.UniformIds.IUniformId NextCellId () {
         var e = _nextScratchCellId.Value;
         var ret = e.Current;
         e.MoveNext ();
         return ret;
      } 
      #endregion

      #region Private methods

      /// <summary>
      /// Adds to the local list but raises no event. The public Add overloads raise it, and the
      /// named one does so only after naming.
      /// </summary>
      private ICell Create (string formula) {
         var id = NextCellId ();
         var ret = CalcSheet.Cell (id.Segment.GetValue<MatrixPos> ());
         ret.Formula = formula;
         _cells.Add (ret);
         return ret;
      }

      public ICell Add (string formula) {
         var cell = Create (formula);
         _events.Add (cell);
         return cell;
      }

      public ICell Add (string name, string formula) {
         var cell = Create (formula);
         NameCell (cell, name);
         _events.Add (cell);
         return cell;
      }

      /// <summary>
      /// GetOrCreateItem reuses an existing data item of the same name, so naming twice overwrites
      /// its metadata. The formula is read before the reference is attached and written back after
      /// it.
      /// </summary>
      public void NameCell (ICell cell, string name) {
         var formula = cell.Formula;
         bool created;
         var item = _form.Data.Cells.GetOrCreateItem (name, out created);
         item.Metadata [StandardRuntimeMetadata.IsScratchCell] = true;
         item.Metadata [StandardRuntimeMetadata.AlwaysSaveCalcs] = true;
         item.Metadata [StandardRuntimeMetadata.CellCustomFormula] = formula;
         var reference = _form.CreateNamedMatrixCellReference (name, cell.UniformId);
         cell.SetPrimaryNamedReference (reference);
         cell.Formula = formula;
      }

      public void Delete (string name) {
         // The lookup may return null. Removing null from the list does nothing, but the removal
         // event is still raised with that value.
         var cell = _form.GetCellByName (name);
         _cells.Remove (cell);
         _events.Remove (cell);
         // The cell gets the invalid-name error value before its data item is deleted.
         if (cell != null) { cell.Value = RuntimeValue.RuntimeErrorInvalidName; }
         _form.Data.Cells.Delete (name);
      }

      /// <summary>
      /// Leaves the form data untouched, so a named cell removed this way stays persisted and Init
      /// would add it again.
      /// </summary>
      public void Delete (ICell cell) {
         _cells.Remove (cell);
         _events.Remove (cell);
      }

      public void Rename (string original, string current) { throw new NotSupportedException (); } 
      #endregion
      #region Load from calclink

      /// <summary>
      /// Each persisted scratch cell gets a fresh position and is named again, which reuses its
      /// existing data item. Calling Init twice adds the cells a second time.
      /// </summary>
      public void Init () {
         foreach (var persistedCell in GetPersistedCells ()) {
            Add (persistedCell.Id, persistedCell.Metadata [StandardRuntimeMetadata.CellCustomFormula].AsString);
         }
      }
      public IEnumerable<string> GetNames () { return from c in GetPersistedCells () select c.Id; }
      /// <summary>
      /// HasValue is checked first, so items without the flag are never read as booleans.
      /// </summary>
      private IEnumerable<INamedCellData<IFormData, FormKey>> GetPersistedCells () { return from c in _form.Data.Cells.Items where c.Metadata.HasValue (StandardRuntimeMetadata.IsScratchCell) && c.Metadata [StandardRuntimeMetadata.IsScratchCell].AsBool select c; }

      #endregion

      /// <summary>
      /// Changes only the stored formula, not the live cell. An unknown name is ignored.
      /// </summary>
      public void UpdatePersistedFormula (string name, string formula) {
         var meta = _form.Data.Cells.GetItem (name);
         if (meta != null) { meta.Metadata [StandardRuntimeMetadata.CellCustomFormula] = formula; }
      }
   }
}
