/*
 * Orders printable cycle instances by print area, then by Instance, so each area's instances sit
 * together, e.g. A1, A2, B1, B2.
 */
using System;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.IntelliForms.Printing.Cycling
{
  public class CollatePageOrganizer : CycleOrganizerBase
  {
    private static readonly Func<PrintableCycleInstance, PrintableCycleInstance, int> _comparer = (x, y) =>
    {
      if (x.PrintArea.Id != y.PrintArea.Id)
      {
        int result = _printAreaComparer.Compare(x.PrintArea, y.PrintArea);
        // When the comparer ties two distinct areas, their Ids decide, so the two areas never
        // interleave.
        return result != 0 ? result : x.PrintArea.Id.CompareTo(y.PrintArea.Id);
      }
      return x.Instance.CompareTo(y.Instance);
    };

    public override Func<PrintableCycleInstance, PrintableCycleInstance, int> Comparer
    {
      get { return _comparer; }
    }
  }
}
