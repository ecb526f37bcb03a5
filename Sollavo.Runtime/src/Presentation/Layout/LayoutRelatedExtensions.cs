using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation.Layout
{
	public static class LayoutRelatedExtensions
  {
    /// <summary>
    /// The visible positioned cols.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <returns>An enumerator that allows foreach to be used to process visible positioned cols in this collection.</returns>
    public static IList<PositionedColumn> VisiblePositionedCols(this ISheetLayout sheet)
    {
      MatrixRange range = sheet.VisibleRange;
      // Visible columns are 1-based and the list is 0-based, so columns 3 to 7 give SubList(2, 5).
      return sheet.PositionedCols.SubList(range.Cell1.Column - 1, range.NumCols);
    }

    public static IList<PositionedRow> VisiblePositionedRows(this ISheetLayout sheet)
    {
      MatrixRange range = sheet.VisibleRange;
      return sheet.PositionedRows.SubList(range.Cell1.Row - 1, range.NumRows);
    }

    /// <summary>
    /// Scrolls so that the range lies inside the inner 90% of the viewport, moving in steps of 5%
    /// of its size.
    /// </summary>
    public static void MakeRangeVisible( this ISheetLayout sheetLayout, MatrixRange range )
    {
      var vp = sheetLayout.ViewportMapping.ModelViewport;
      // A viewport height of 200 gives a step of 10 and an inner area 180 high that starts 10
      // below Top.
      Dimension v = vp.Height*.05;
      Dimension h = vp.Width*.05;
      Dimension left = vp.Left + h;
      Dimension top = vp.Top + v;
      Dimension width = vp.Width - h*2;
      Dimension height = vp.Height - v*2;
      RectDimension currVP = new RectDimension( left, top, width, height );
      RectDimension area = sheetLayout.MatrixRangeToModelDimensions( range );
      if ( currVP.Contains( area ) )
      {
        return;
      }
      // Moving down comes before moving up, so a range taller than the inner area ends with its
      // top edge in view. The same holds for left over right.
      while (area.ExtendsBelow(currVP))
      {
        currVP.Top += v;
      }
      while ( area.ExtendsAbove( currVP ) )
      {
				// Note that GetCell will subtract a row or column when ExtendsAbove or ExtendsToLeft are true
				// But, normally, these will only be true by the amount required to fit the range in view.
				// This method does NOT allow for this to degenerate into affecting another pane.
				currVP.Top -= v;
      }
      while ( area.ExtendsToRight( currVP ) )
      {
        currVP.Left += h;
      }
      while ( area.ExtendsToLeft( currVP ) )
      {
        currVP.Left -= h;
      }
      // Undo the margin offset to turn the inner area back into the viewport origin, then clamp it
      // at zero.
      currVP.Left -= h;
      currVP.Top -= v;
      if ( currVP.Left < Dimension.Zero )
        currVP.Left = Dimension.Zero;
      if ( currVP.Top < Dimension.Zero )
        currVP.Top = Dimension.Zero;

      sheetLayout.MoveModelViewport(currVP.Left,currVP.Top);
    }
    
    /// <summary>
    /// Determines the next visible cell location relative to the active cell in a specified direction 
    /// (not the column number + 1, or the row number + 1, but the next visible cell depending on wether 
    /// there are invisible sheets).
    /// </summary>
    /// <param name="pos">The cell position.</param>
    /// <param name="direction">The direction to evaluate.</param>
    /// <returns>The next visible cell position, in a specified direction, based on the cell position.</returns>
    public static MatrixPos GetNextVisiblePosInDirection( this ISheetLayout sheetLayout, MatrixPos pos, MatrixDirection direction )
    {
      // Returns the neighbouring position, skipping hidden positioned columns or rows. The
      // viewport shifts by one when the result leaves the visible range.
      MatrixRange visibleRange = sheetLayout.VisibleRange;
      MatrixPos loc = pos;
      bool newMove = false;

      switch ( direction )
      {
        case MatrixDirection.Left:
        {
          // Reversing finds the nearest visible column at or left of the target first. With none
          // found, the plain neighbour is used even if it is hidden.
          MatrixPos lloc = pos.ToLeft;

          // Find the last visible sheet up to lloc, moving backward and starting from lloc, iterating by one until we hit the start of the matrix range
          PositionedColumn pc = sheetLayout.PositionedCols.SubList( visibleRange.Cell1.Column - 1, lloc.Column ).Reverse().Where( pc_ => pc_.ColumnNumber <= lloc.Column && pc_.IsVisible ).FirstOrDefault();
          
          // if no positioned cols we'll wind up having to move to the furtherest left col/row
          loc = (pc == null) ? lloc : MatrixPos.Create( lloc.Row, pc.ColumnNumber );

          // Scrolls only when the target is outside the visible range and the range shifted by one
          // is still valid.
          newMove = !loc.IsInRange( visibleRange );
          visibleRange = visibleRange.Offset( 0, -1 );
          newMove = newMove && visibleRange.Invalid == false;
          break;
        }
        case MatrixDirection.Right:
        {
          // Searches forward from the target for the first visible column at or to its right.
          MatrixPos rloc = pos.ToRight;

          // Find the first visible sheet in visible range moving forward starting from rloc, iterating by one until the visible range is exhausted.
          PositionedColumn pc = sheetLayout.PositionedCols.SubList( rloc.Column - 1, visibleRange.NumCols ).Where( pc_ => pc_.ColumnNumber >= rloc.Column && pc_.IsVisible ).FirstOrDefault();
          
          // if no positioned cols we'll wind up having to move to the furthest right col/row
          loc = (pc == null) ? rloc : MatrixPos.Create( rloc.Row, pc.ColumnNumber );
          newMove = !loc.IsInRange( visibleRange );
          visibleRange = visibleRange.Offset( 0, 1 );
          newMove = newMove && visibleRange.Invalid == false;
          break;
        }
        case MatrixDirection.Up:
        {
          MatrixPos aloc = pos.Above;

          // Find the last visible sheet up to aloc, moving backward starting from aloc, iterating by one until we hit the start of the matrix range
          PositionedRow pr = sheetLayout.PositionedRows.SubList( visibleRange.Cell1.Row - 1, aloc.Row ).Reverse().Where( pr_ => pr_.RowNumber <= aloc.Row && pr_.IsVisible ).FirstOrDefault();
          
          // if no positioned cols we'll wind up having to move to the furtherest left col/row
          loc = (pr == null) ? aloc : MatrixPos.Create( pr.RowNumber, aloc.Column );

          newMove = !loc.IsInRange( visibleRange );
          visibleRange = visibleRange.Offset( -1, 0 );
          newMove = newMove && visibleRange.Invalid == false;
          break;
        }
        case MatrixDirection.Down:
        {
          MatrixPos dloc = pos.Below;
          
          // Find the first visible sheet in visible range moving forward starting from dloc, iterating by one until the visible range is exhausted.
          PositionedRow pr = sheetLayout.PositionedRows.SubList( dloc.Row - 1, visibleRange.NumRows).Where( pr_ => pr_.RowNumber >= dloc.Row && pr_.IsVisible ).FirstOrDefault();
          
          // if no positioned cols we'll wind up having to move to the furthest right col/row
          loc = (pr == null) ? dloc : MatrixPos.Create( pr.RowNumber, dloc.Column );

          newMove = !loc.IsInRange( visibleRange );

          visibleRange = visibleRange.Offset( 1, 0 );
          newMove = newMove && visibleRange.Invalid == false;
          break;
        }
      }
      if ( newMove )
      {
        // The returned position is the same whether or not the viewport moved.
        sheetLayout.MoveModelViewport( visibleRange.UpperLeftCell );
      }
      return loc;
    }

	}
}
