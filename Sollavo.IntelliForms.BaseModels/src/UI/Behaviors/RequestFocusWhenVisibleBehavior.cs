/*
 * Attached behavior that gives an element focus the first time it is visible after Enable becomes
 * true, and selects all text first when the element is a TextBox. If the element is already
 * visible, focus is requested at once; otherwise a one-shot IsVisibleChanged handler waits for it
 * to appear and then removes itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.IntelliForms.BaseModels.UI.Behaviors
{
  public static class RequestFocusWhenVisibleBehavior
  {
    public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached( "Enable" , typeof ( bool ) ,
      typeof ( RequestFocusWhenVisibleBehavior ) ,
      new FrameworkPropertyMetadata( false , PropertyChangedCallback ) );



    private static void PropertyChangedCallback( DependencyObject dependencyObject ,
                                                 DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
    {
      var element = dependencyObject as FrameworkElement;
      if ( ( object ) element == null )
        return;

      // Visible and enabled focuses immediately with no subscription; any other case drops an old
      // handler and subscribes only when enabled, so setting false cancels a pending wait.
      if ( element.IsVisible && ( bool ) dependencyPropertyChangedEventArgs.NewValue )
      {
        RequestFocus( element );
      }
      else
      {
        var enabled = ( bool ) dependencyPropertyChangedEventArgs.NewValue;
        element.IsVisibleChanged -= ElementOnIsVisibleChanged;

        if ( enabled )
        {
          element.IsVisibleChanged += ElementOnIsVisibleChanged;
        }
      }
    }



    private static void ElementOnIsVisibleChanged( object sender , DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
    {
      var element = sender as FrameworkElement;
      if ( ( object ) element == null )
        return;
      if ( !element.IsVisible )
        return;

      // Unsubscribing here makes the behavior fire once, so hiding and showing the element again
      // will not refocus it.
      element.IsVisibleChanged -= ElementOnIsVisibleChanged;

      RequestFocus( element );
    }



    private static void RequestFocus( FrameworkElement element )
    {
      var elementAsTextBox = element as TextBox;
      if ( (object) elementAsTextBox != null )
        elementAsTextBox.SelectAll();

      // Focus is queued on the dispatcher rather than set inside the property change or visibility
      // event.
      element.Dispatcher.BeginInvoke( new System.Action( () => element.Focus() ) );
    }



    public static void SetEnable( UIElement element , bool value )
    {
      element.SetValue( EnableProperty , value );
    }

    public static bool GetEnable( UIElement element )
    {
      return ( bool ) element.GetValue( EnableProperty );
    }
  }
}
