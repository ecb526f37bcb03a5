/*
 * Pairs a matrix cell's visible-cell layout info with its presentation object. Both are fixed at
 * construction and exposed read-only, so callers can pass them around together.
 */
using Sollavo.Core.Layout;
using System.Diagnostics;

namespace Sollavo.Runtime.Presentation.Layout
{
  [DebuggerDisplay("MatrixCellPresentationCellInfo({Presentation.CellPosition})")]
  public class MatrixCellPresentationCellInfo
  {
    private readonly IMatrixCellPresentation _cellPresentation;
    private readonly VisibleCellInfo _layout;

    public MatrixCellPresentationCellInfo(VisibleCellInfo cellInfo, IMatrixCellPresentation cellPresentation)
    {
      _layout = cellInfo;
      _cellPresentation = cellPresentation;
    }

    public IMatrixCellPresentation Presentation { get { return _cellPresentation; } }
    public VisibleCellInfo Layout { get { return _layout; } }
  }
}
