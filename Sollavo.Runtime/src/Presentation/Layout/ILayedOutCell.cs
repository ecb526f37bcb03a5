/*
 * A cell after layout: a bound element that can be compared and tested for equality against other
 * bound elements, that carries laid-out text and a sheet-unique id, and that adds its cell
 * presentation and its integer on-screen rectangle.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ILayedOutCell : IBoundElement, IComparable<IBoundElement>, IEquatable<IBoundElement>, ILayedOutText, IHasSheetUniqueId
    {
        ICellPresentation CellPresentation { get; }
        RectInt ScreenLocation { get; }
    }
}
