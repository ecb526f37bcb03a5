using System.Windows;

using Sollavo.Runtime.Controls.Design;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Infrastructure.UI
{
    /// <summary>
    /// This StyleSelector chooses the style to apply to the DataTemplate of the DragCanvasControl.
    /// </summary>
    public class CustomUserElementStyleSelector : DependencyObject, IContainerStyleSelector
    {
        public ResourceDictionary Resources
        {
            get { return GetValue(ResourcesProperty) as ResourceDictionary; }
            set { SetValue(ResourcesProperty, value); }
        }

        public static readonly DependencyProperty ResourcesProperty =
            DependencyProperty.Register("Resources", typeof(ResourceDictionary), typeof(CustomUserElementStyleSelector), new FrameworkPropertyMetadata(null));

        public Style SelectStyle(object item)
        {
            var element = item as ICustomUserElement;

            // No style is chosen when no resources are set or the item is not an
            // ICustomUserElement.
            if (Resources == null || element == null)
            {
                return null;
            }

            return Resources[GetResourceName(element.Type)] as Style;
        }
        /// <summary>
        /// Types other than plain text (Standard) and image (Graphic) map to the empty key, so the lookup finds a style
        /// only if the dictionary holds one under that key.
        /// </summary>
        private static string GetResourceName(CellPresentationType type)
        {
            switch (type)
            {
                case CellPresentationType.Standard:
                    return "CustomUserElementTextTemplateStyle";
                case CellPresentationType.Graphic:
                    return "CustomUserElementImageTemplateStyle";
            }
            return string.Empty;
        }
    }
}
