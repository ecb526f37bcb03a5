using System.Windows;
using System.Windows.Media;

namespace Sollavo.Runtime.Controls.Primitives
{
    /// <summary>
    /// Base of the sheet canvas renderables: a dependency object (so subclasses register their own
    /// dependency properties) that draws itself into a DrawingContext unless it is not Visible.
    /// </summary>
    public abstract class RenderableObject : DependencyObject, IRenderable
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            "Visibility", typeof(Visibility), typeof(RenderableObject), new UIPropertyMetadata(Visibility.Visible));

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public abstract void Render(DrawingContext dc);
    }
}
