/*
 * Implements the scratch pad contract with no cells at all. Adds return null, deletes, renames and
 * updates do nothing, and NextCell reports an invalid position. The two event streams still come
 * from a real ScratchpadEvents, so subscribers receive completion when the disposable from Create
 * is disposed, though nothing is ever published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Structure.Forms.ScratchPad
{
   public class NullScratchPad : IScratchPad
   {
      private ScratchpadEvents _events;

      private NullScratchPad (ScratchpadEvents events) { _events = events; }

      public ICell Add (string formula) { return null; }

      public ICell Add (string name, string formula) { return null; }

      public void Init () {}

      public void Delete (string name) { }

      public void Delete (ICell cell) { }

      public void Rename (string original, string current) { }

      public IEnumerable<string> GetNames () { return Enumerable.Empty<string> (); }

      public void NameCell (ICell cell, string name) { }

      public MatrixPos NextCell { get { return MatrixPos.InvalidCell; } }

      public IEnumerable<ICell> Cells { get { return Enumerable.Empty<ICell> (); } }

      public IObservable<ICell> CellAdded { get { return _events.CellAdded; } }

      public IObservable<ICell> CellRemoved { get { return _events.CellRemoved; } }

      /// <summary>
      /// Same shape as DevmodeScratchPad.Create, but needs no form.
      /// </summary>
      public static IDisposable Create (out IScratchPad scratchPad) {
         ScratchpadEvents events;
         var ret = ScratchpadEvents.Create (out events);
         scratchPad = new NullScratchPad (events);
         return ret;
      }

      public void UpdatePersistedFormula (string name, string formula) { }
   }
}
