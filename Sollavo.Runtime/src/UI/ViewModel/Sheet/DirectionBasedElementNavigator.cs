using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// Supports navigation using arrow keys.
	/// The results are similar to those of Excel. The algorithm used is such that there are no gaps when navigating;
	/// If a direction has reached all the elements are skipped.
	/// This in essence can be used in scenarios where the navigable items are not contiguous in structure (as represented using Top, Left, Width, Height).
	/// The idea is to sort the elements in such a way that they are aligned based on top.
	/// </summary>
	/// <example>
	/// If( Elt 1 has Top = 1, Elt 2 has Top =2, Elt 3 has Top =3, Elt 4 has Top =3, Elt 5 has Top =3), though these items cannot be navigated to directly using keystrokes,
	/// they can be got at by clicking one of them (say element 2), then pressing the down arrow key. Using normally we will first go to elt 3, use the right arrow key to get the elt 4 
	/// and then elt 5. To avoid this skipping behavior this custom algorithm is used so that all of these 5 elements can be accessed.
	/// </example>
	public class DirectionBasedElementNavigator : FocusBasedNavigatorBase<SheetViewModelElement>
	{
		private readonly List<SheetViewModelElement> _sortedList;
		/// <summary>
		/// Tops within 5 units of each other count as one row, so an element at Top 100 and one at
		/// Top 104 share a row, while one at Top 105 does not.
		/// </summary>
		private const int fudgeFactor = 5;

		public DirectionBasedElementNavigator(IEnumerable<SheetViewModelElement> navigableItems)
		{
			// Rows come out top to bottom and each row left to right; the arrow lookups that take
			// First or Last of a filtered list depend on this order.
			var preSorted = from item in navigableItems
			                orderby item.Top ascending, item.Left ascending 
			                select item;
			_sortedList = new List<SheetViewModelElement>(preSorted);
		}

		protected override SheetViewModelElement GetLeftItem(SheetViewModelElement activeItem)
		{
			// Left moves to the nearest element to the left in the same row, the one with the
			// largest Left below the active Left.
			var potentialItemsInSameRow = _sortedList.FindAll(item => Math.Abs(item.Top - activeItem.Top) < fudgeFactor && item.Left < activeItem.Left);
			if (potentialItemsInSameRow.Any())
			{
				//since both items are in the same row sorted acc to left should give us the expected results.
				potentialItemsInSameRow.Sort((item1, item2) => item1.Left.CompareTo(item2.Left));
				return potentialItemsInSameRow.Last();
			}
			// With nothing to the left, Left wraps to the rightmost element of the nearest row
			// above.
			var potentialItemsInPreviousRows = _sortedList.FindAll(item => item.Top < activeItem.Top - fudgeFactor);
			if (!potentialItemsInPreviousRows.Any())
			{
				// Returns the active element unchanged when it is already first in reading order.
				return activeItem;
				//already at the first element. even further no effect.
			}
			var previousRow = potentialItemsInPreviousRows.Last().Top;
			var nextRowItems = potentialItemsInPreviousRows.FindAll(item => Math.Abs(item.Top - previousRow) < fudgeFactor);
			nextRowItems.Sort((item1, item2) =>  item1.Left.CompareTo(item2.Left));
			return nextRowItems.Last() ?? activeItem;
		}

		protected override SheetViewModelElement GetRightItem(SheetViewModelElement activeItem)
		{
			// Right takes the nearest element to the right in the same row, the one with the
			// smallest Left above the active Left.
			var potentialItemsInSameRow = _sortedList.FindAll(item => Math.Abs(item.Top - activeItem.Top) < fudgeFactor && item.Left > activeItem.Left);
			if (potentialItemsInSameRow.Any())
			{
				//since both items are in the same row sorted acc to left should give us the expected results.
				potentialItemsInSameRow.Sort((item1, item2) => item1.Left.CompareTo(item2.Left));
				return potentialItemsInSameRow.First();
			}
			// With nothing to the right, Right wraps to the leftmost element of the nearest row
			// below.
			var potentialItemsInNextRows = _sortedList.FindAll(item => item.Top > activeItem.Top + fudgeFactor);
			if (!potentialItemsInNextRows.Any())
			{
				return activeItem;
				//already at the last element. even further no effect.
			}
			var nextRow = potentialItemsInNextRows.First().Top;
			var nextRowItems = potentialItemsInNextRows.FindAll(item => Math.Abs(item.Top - nextRow) < fudgeFactor);
			nextRowItems.Sort((item1, item2) => item1.Left.CompareTo(item2.Left));
			return nextRowItems.First() ?? activeItem;
		}

		protected override SheetViewModelElement GetUpItem(SheetViewModelElement activeItem)
		{
			var potentialItemsInPreviousRows = _sortedList.FindAll(item => item.Top < activeItem.Top - fudgeFactor);
			// Pressing Up in the top row jumps to the first element; this throws if the list is
			// empty.
			if (!potentialItemsInPreviousRows.Any())
				return _sortedList.First();
			// Last of the sorted rows above has the greatest Top, which makes it the row directly
			// above.
			var previousRow = potentialItemsInPreviousRows.Last().Top;
			var previousRowItems = potentialItemsInPreviousRows.FindAll(item => Math.Abs(item.Top - previousRow) < fudgeFactor);
			previousRowItems.Sort((item1, item2) => item1.Left.CompareTo(item2.Left));
			// Prefers an element with exactly the same Left, then the nearest one to the right,
			// then the nearest one to the left.
			var sameColumnItem = previousRowItems.Find(item => item.Left == activeItem.Left);
			if (sameColumnItem != null)
				return sameColumnItem;
			//none exist at the same location. look at the first one right of the current column.
			var maxNotGreaterThanActiveColumn = previousRowItems.Find(item => item.Left > activeItem.Left);
			if (maxNotGreaterThanActiveColumn != null)
				return maxNotGreaterThanActiveColumn;
			//Last element of previous row is less than current left. so take that.
			return previousRowItems.FindLast(item => item.Left < activeItem.Left);
		}

		protected override SheetViewModelElement GetDownItem(SheetViewModelElement activeItem)
		{
			var potentialItemsInNextRows = _sortedList.FindAll(item => item.Top > activeItem.Top + fudgeFactor);
			if (!potentialItemsInNextRows.Any())
				return _sortedList.Last();
			var nextRow = potentialItemsInNextRows.First().Top;
			var nextRowItems = potentialItemsInNextRows.FindAll(item => Math.Abs(item.Top - nextRow) < fudgeFactor);
			nextRowItems.Sort((item1, item2) => item1.Left.CompareTo(item2.Left));
			// Prefers an exact Left match, then the nearest element to the left, then the nearest
			// one to the right, the reverse of Up's fallback order.
			var sameColumnItem = nextRowItems.Find(item => item.Left == activeItem.Left);
			if (sameColumnItem != null)
				return sameColumnItem;
			//none exist at the same location. look at maximum which is not greater than current column.
			var maxNotGreaterThanActiveColumn = nextRowItems.FindLast(item => item.Left < activeItem.Left);
			if (maxNotGreaterThanActiveColumn != null)
				return maxNotGreaterThanActiveColumn;
			//First element of next row is greater than current left. so take that.
			return nextRowItems.Find(item => item.Left > activeItem.Left);
		}
	}
}
