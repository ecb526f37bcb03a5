/*
 * Orders printable cycle instances by Instance first and, within one instance, by print area
 * through the inherited print-area comparer, keeping each instance's areas together.
 */
using System;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.IntelliForms.Printing.Cycling
{
  public class CollateCycleInstanceOrganizer : CycleOrganizerBase
  {
    private static readonly Func<PrintableCycleInstance, PrintableCycleInstance, int> _comparer = (x, y) =>
    {
      if (x.Instance != y.Instance)
        return x.Instance.CompareTo(y.Instance);
      return _printAreaComparer.Compare(x.PrintArea, y.PrintArea);
    };

    public override Func<PrintableCycleInstance, PrintableCycleInstance, int> Comparer
    {
      get
      {
        return _comparer;
      }
    }
  }
}
