/*
 * Lets a style or template set a whole InputBindingCollection on an element, whose own read-only
 * InputBindings property cannot be set from them. On each change the element's bindings are
 * cleared and replaced with the new collection's contents.
 */
namespace Sollavo.Runtime.Printing.UI.Controls
{
  using System.Windows;
  using System.Windows.Input;

  public class PrintableItemTreeInputBindingsAttachedProperty
  {
    public static readonly DependencyProperty InputBindingsProperty =
             DependencyProperty.RegisterAttached(
                 "InputBindings", typeof(InputBindingCollection),
                 typeof(PrintableItemTreeInputBindingsAttachedProperty),
                 new FrameworkPropertyMetadata(new InputBindingCollection(), (sender, e) =>
                 {
                   var element = sender as UIElement;
                   if (element == null)
                   {
                     return;
                   }

                   element.InputBindings.Clear();
                   element.InputBindings.AddRange((InputBindingCollection)e.NewValue);
                 }));

    public static InputBindingCollection GetInputBindings(UIElement element)
    {
      return (InputBindingCollection)element.GetValue(InputBindingsProperty);
    }

    public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings)
    {
      element.SetValue(InputBindingsProperty, inputBindings);
    }
  }
}
