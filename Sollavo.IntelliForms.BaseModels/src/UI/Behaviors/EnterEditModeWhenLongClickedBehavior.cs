/*
 * Attached behavior that puts a FrameworkElement into edit mode on a second left click that comes
 * later than the system double-click time but within 2.5 seconds, provided its DataContext
 * implements IEditableControl, and ends or cancels the edit by keyboard or focus loss. Setting
 * Enable to true hooks the mouse, key and focus handlers through Attach. Loaded and Unloaded
 * repeat Attach and Detach as the element enters and leaves the tree. A static set records which
 * elements have handlers so none are added twice, and every enabled element shares one static
 * last-click record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms.BaseModels.UI.Behaviors
{
  public static class EnterEditModeWhenLongClickedBehavior
  {
    /// <summary>
    /// Returns the system double-click interval in milliseconds, read once into DoubleClickTime.
    /// </summary>
    [DllImport( "user32.dll", ExactSpelling = true, CharSet = CharSet.Auto )]
    public static extern int GetDoubleClickTime();



    public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached( "Enable" , typeof ( bool ) ,
      typeof ( EnterEditModeWhenLongClickedBehavior ) ,
      new FrameworkPropertyMetadata( false , PropertyChangedCallback ) );



    private static void PropertyChangedCallback( DependencyObject dependencyObject ,
                                                 DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
    {
      var element = dependencyObject as FrameworkElement;
      if ( ( object ) element == null )
        return;

      var enabled = ( bool ) dependencyPropertyChangedEventArgs.NewValue;
      // Everything is unhooked first, so setting true twice leaves one subscription of each
      // handler and setting false leaves none.
      element.Loaded -= ElementOnLoaded;
      element.Unloaded -= ElementOnUnloaded;
      Detach( element );

      if ( enabled )
      {
        Attach( element );
        // Loaded and Unloaded stay subscribed while Enable is true, so the input handlers come
        // back when an unloaded element is loaded again.
        element.Loaded += ElementOnLoaded;
        element.Unloaded += ElementOnUnloaded;
      }
    }

    private static void ElementOnUnloaded( object sender , RoutedEventArgs e )
    {
      var element = sender as FrameworkElement;
      if ( ( object ) element == null )
        return;
      Detach( element );
    }

    private static void ElementOnLoaded( object sender , RoutedEventArgs e )
    {
      var element = sender as FrameworkElement;
      if ( ( ( object ) element == null ) || !GetEnable( element ) )
        return;
      Attach( element );
    }

    private static void Attach( FrameworkElement element )
    {
      // HashSet.Add returns false for an element already present, which keeps handlers from being
      // added twice.
      if ( !Registered.Add( element ) )
        return;
      element.MouseLeftButtonDown += ElementMouseLeftButtonDown;
      element.LostFocus += ElementOnLostFocus;
      element.KeyDown += ElementKeyDown;
    }

    private static void Detach( FrameworkElement element )
    {
      // Remove returns false for an element that was never attached, and then nothing is
      // unsubscribed.
      if ( !Registered.Remove( element ) )
        return;
      element.LostFocus -= ElementOnLostFocus;
      element.MouseLeftButtonDown -= ElementMouseLeftButtonDown;
      element.KeyDown -= ElementKeyDown;
    }



    private static void ElementKeyDown( object sender , KeyEventArgs e )
    {
      var element = sender as FrameworkElement;
      if ( ( object ) element == null )
        return;
      // Keys act only when the DataContext implements IEditableControl; e.Handled is not set, so
      // the key keeps routing.
      var editableControl = element.DataContext as IEditableControl;
      if ( editableControl != null )
        switch ( e.Key )
        {
          // Escape cancels, and Return or Tab commits, whether or not an edit is in progress;
          // other keys do nothing.
          case Key.Escape:
            editableControl.CancelEdit();
            break;

          case Key.Return:
          case Key.Tab:
            editableControl.EndEdit();
            break;
        }
    }



    private static void ElementOnLostFocus( object sender , RoutedEventArgs routedEventArgs )
    {
      var element = sender as FrameworkElement;
      if ( ( object ) element == null )
        return;

      var editableControl = element.DataContext as IEditableControl;
      if ( ( editableControl != null ) && editableControl.IsEditing )
        editableControl.EndEdit();
    }



    /// <summary>
    /// Elements that currently have the input handlers; Attach and Detach keep it in step with the
    /// subscriptions.
    /// </summary>
    private static readonly HashSet< FrameworkElement > Registered = new HashSet< FrameworkElement >();

    /// <summary>
    /// Holds the last left click on any enabled element, so a click elsewhere replaces it and both
    /// clicks must hit the same element in a row.
    /// </summary>
    private static Tuple< FrameworkElement , DateTime > _lastClicked;
    private const int MaxDelay = 2500; // 2.5 seconds

    private static readonly int DoubleClickTime = GetDoubleClickTime();

    [SuppressMessage( "ReSharper", "Possibly Local" )]
    private static void ElementMouseLeftButtonDown( object sender , MouseButtonEventArgs e )
    {
      var element = sender as FrameworkElement;
      if ( ( object ) element == null )
        return;

      var now = DateTime.Now;

      if ( _lastClicked != null )
        if ( ( object ) _lastClicked.Item1 == ( object ) element )
        {
          var totalMilliseconds = ( now - _lastClicked.Item2 ).TotalMilliseconds;
          // With a 500 ms double-click time, clicks at 0 and 800 ms start editing; a second click
          // at 300 or 2600 ms does not, and exactly 500 or 2500 fails the strict comparisons.
          if ( ( totalMilliseconds > DoubleClickTime ) && ( totalMilliseconds < MaxDelay ) )
          {
            var editableControl = element.DataContext as IEditableControl;
            if ( editableControl != null )
              editableControl.BeginEdit();
          }
        }

      // Every click updates the record, including one that began editing, so a third click 800 ms
      // later calls BeginEdit again.
      _lastClicked = Tuple.Create( element , now );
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
