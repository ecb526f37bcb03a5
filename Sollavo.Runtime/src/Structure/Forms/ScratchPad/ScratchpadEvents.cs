/*
 * Owns the added and removed cell streams that link a scratch pad to its subscribers, built on two
 * Rx subjects. Create hands back a disposable that completes and then disposes both subjects. Add
 * or Remove called after that throw ObjectDisposedException.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Structure.Forms.ScratchPad
{
   public class ScratchpadEvents
   {
      private readonly Subject<ICell> _cellAdded = new Subject<ICell> ();
      private readonly Subject<ICell> _cellRemoved = new Subject<ICell> ();

      private ScratchpadEvents () { }

      public static IDisposable Create (out ScratchpadEvents events) {
         events = new ScratchpadEvents ();
         // A lambda can't capture an out parameter, so it captures this local copy instead.
         var spe = events;
         return Disposable.Create (() => Dispose (spe));
      }

      private static void Dispose (ScratchpadEvents events) {
         events._cellAdded.OnCompleted ();
         events._cellAdded.Dispose ();
         events._cellRemoved.OnCompleted ();
         events._cellRemoved.Dispose ();
      }

      public IObservable<ICell> CellAdded { get { return _cellAdded; } }
      public IObservable<ICell> CellRemoved { get { return _cellRemoved; } }

      public void Add (ICell cell) { _cellAdded.OnNext (cell); }

      public void Remove (ICell cell) { _cellRemoved.OnNext (cell); }
   }
}
