using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Sollavo.UI.Wpf.DataGrid
{
    /// <summary>
    /// This defines the elements that we can adorn with a Line.
    /// </summary>
    public interface ILineAdornedElement
    {
        /// <summary>
        /// This event is raised whenever the Line of the adorned element changes.
        /// </summary>
        event EventHandler LineChanged;

        /// <summary>
        /// This event is raised whenever the adorned Line is dragged
        /// </summary>
        event EventHandler<EventArgs<bool>> LineDragged;

        /// <summary>
        /// This gets the desired size of the adorned element.
        /// </summary>
        Size DesiredSize { get; }

        /// <summary>
        /// This gets the line used for the adorner.
        /// </summary>
        Line Line { get; }

        /// <summary>
        /// This gets the UI element that is adorned by a Line.
        /// </summary>
        UIElement ReferenceElement { get; }

        /// <summary>
        /// This gets or sets the adorned row's Line border background brush.
        /// </summary>
        Brush LineBackgroundBrush { get; set; }

        /// <summary>
        /// This gets or sets the adorned row's Line border brush.
        /// </summary>
        Brush LineBorderBrush { get; set; }

        /// <summary>
        /// This gets or sets the adorned row's Line grippper thumb brush.
        /// </summary>
        Brush LineGripBrush { get; set; }
    }
}
