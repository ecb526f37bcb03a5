using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Sollavo.Runtime.Controls.Design;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Infrastructure.UI
{
    /// <summary>
    /// This class binds an <see cref="ICustomUserElement"/>  or an ObservableCollection of it to a FrameworkElement defines it position,
    /// its width, and its height.
    /// </summary>
    public class DragCanvasElementConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value obtained by the SourceUpdated trigger of the DragCanvasControl to
        /// the observableCollection of FrameworkElement that is bound to the DataContext of the DataTemplate
        /// of the ItemContainerStyle property of the DragCanvasControl.
        /// </summary>
        /// <param name="value">The new value of our ObservableCollection of ICustomUserElement</param>
        /// <param name="parameter">Holds the <see cref="CustomUserElementStyleSelector"/> containing the style resources</param>
        /// <returns>In our case an ObservableCollection of FrameworkElements that will be the source of the
        /// data of the DataTemplate of the DragCanvasControl</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every conversion builds new elements; none are reused from an earlier call.
            var result = new ObservableCollection<FrameworkElement>();

            // Only an ObservableCollection<ICustomUserElement> is converted. Any other value, null
            // included, gives an empty collection.
            if (value is ObservableCollection<ICustomUserElement> userElements)
            {
                foreach (var userElement in userElements)
                {
                    // Elements the factory cannot create are left out.
                    var element = Convert(userElement, parameter);
                    if(element != null) result.Add(element);
                }
            }
            
            return result;
        }
        
        public FrameworkElement Convert( ICustomUserElement v, object parameter)
        {
            var userElement = DragCanvasUIElementFactory.Create(v, parameter as IContainerStyleSelector);
            if (userElement == null)
            {
                return userElement;
            }

            // Left binds two-way through the scaling converter from X and ScaleX. ScaleX is
            // one-way, so only X receives the value written back.
            var positionBindingToModel = new MultiBinding{
                Mode = BindingMode.TwoWay,
                NotifyOnSourceUpdated = true,
                Converter = new ScalingMultiValueConvertrer()};
            positionBindingToModel.Bindings.Add(new Binding{Source = v, Path = new PropertyPath("X"), Mode=BindingMode.TwoWay});
            positionBindingToModel.Bindings.Add(new Binding{Source = v, Path = new PropertyPath("ScaleX"), Mode=BindingMode.OneWay});
            userElement.SetBinding( Canvas.LeftProperty, positionBindingToModel);
            
            // A fresh MultiBinding is needed because a binding that is already in use is sealed
            // and cannot be given more parts.
            positionBindingToModel = new MultiBinding{
                Mode = BindingMode.TwoWay,
                NotifyOnSourceUpdated = true,
                Converter = new ScalingMultiValueConvertrer()};
            positionBindingToModel.Bindings.Add(new Binding{Source = v, Path = new PropertyPath("Y"), Mode=BindingMode.TwoWay});
            positionBindingToModel.Bindings.Add(new Binding{Source = v, Path = new PropertyPath("ScaleY"), Mode=BindingMode.OneWay});
            userElement.SetBinding( Canvas.TopProperty, positionBindingToModel);
            
            // Width and Height write straight back to the model with no scaling.
            userElement.SetBinding( FrameworkElement.WidthProperty, new Binding{Source = v, Path = new PropertyPath("Width"), Mode=BindingMode.TwoWay});
            userElement.SetBinding( FrameworkElement.HeightProperty, new Binding{Source = v, Path = new PropertyPath("Height"), Mode=BindingMode.TwoWay});
            // Copied once, not bound, so later changes on the model do not reach the element.
            userElement.SetValue(DragCanvas.CanBeResizedProperty, v.CanBeResized);
            return userElement;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Nothing is written back through here; position and size go back through each
            // element's own bindings.
            return null;
        }
    }
}
