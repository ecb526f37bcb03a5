/*
 * Attached behavior that, each time a Selector becomes visible, moves keyboard focus into the
 * container of its selected item, or of its first item when nothing is selected. If the item
 * containers are not generated yet, the Selector is parked in a static map keyed by its
 * ItemContainerGenerator. The work resumes from that generator's StatusChanged event once
 * containers exist. On the first focus with items, the current item is moved to the first one,
 * tracked by a private attached flag. The focus call itself is queued on the dispatcher and lands
 * on the first focusable element inside the container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Sollavo.Core.Extensions;
using Sollavo.IntelliForms.BaseModels.Properties;

namespace Sollavo.IntelliForms.BaseModels.UI.Behaviors
{
  public static class FocusSelectorWhenVisibleBehavior
  {
    public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached( "Enable" , typeof ( bool ) ,
      typeof ( FocusSelectorWhenVisibleBehavior ) ,
      new FrameworkPropertyMetadata( false , PropertyChangedCallback ) );



    private static void PropertyChangedCallback( DependencyObject dependencyObject ,
                                                 DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
    {
      var element = dependencyObject as Selector;
      if ( ( object ) element == null )
        return;

      var enabled = ( bool ) dependencyPropertyChangedEventArgs.NewValue;
      // Removed before re-adding, so repeated true values keep a single subscription.
      element.IsVisibleChanged -= ElementOnIsVisibleChanged;

      if ( enabled )
      {
        element.IsVisibleChanged += ElementOnIsVisibleChanged;
        // A selector that is already visible gets focus at once, since no IsVisibleChanged would
        // follow.
        if ( element.IsVisible )
          RequestFocus( element );
      }
    }



    private static void ElementOnIsVisibleChanged( object sender , DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
    {
      var element = sender as Selector;
      if ( ( object ) element == null )
        return;
      // Only the change to visible triggers focus; the handler stays and runs on every showing.
      if ( !element.IsVisible )
        return;

      RequestFocus( element );
    }



    /// <summary>
    /// Selectors waiting for their containers, keyed by generator because StatusChanged reports the
    /// generator as sender.
    /// </summary>
    private static readonly Dictionary< ItemContainerGenerator, Selector > Map =
      new Dictionary< ItemContainerGenerator, Selector >();

    private static void RequestFocus( Selector element )
    {
      if ( element.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated )
      {
        // A selector that is already waiting is not subscribed a second time.
        if ( Map.ContainsKey( element.ItemContainerGenerator ) )
          return;

        Map.Add( element.ItemContainerGenerator , element );
        element.ItemContainerGenerator.StatusChanged += ItemContainerGeneratorOnStatusChanged;
      }
      else
      {
        // Containers exist now, so any earlier wait is cancelled before focusing directly.
        if ( Map.ContainsKey( element.ItemContainerGenerator ) )
        {
          Map.Remove( element.ItemContainerGenerator );
          element.ItemContainerGenerator.StatusChanged -= ItemContainerGeneratorOnStatusChanged;
        }

        ItemContainerGeneratorOnStatusChanged( element );
      }
    }



    private static void ItemContainerGeneratorOnStatusChanged( [UsedImplicitly] object sender , [UsedImplicitly] EventArgs eventArgs )
    {
      var generator = ( ItemContainerGenerator ) sender;
      // Intermediate statuses are ignored, and the subscription stays until ContainersGenerated.
      if ( generator.Status != GeneratorStatus.ContainersGenerated )
        return;
      if ( !Map.TryGetValue( generator , out var element ) )
        return;

      // Unsubscribed and removed before focusing, so each wait ends after one successful
      // generation.
      generator.StatusChanged -= ItemContainerGeneratorOnStatusChanged;
      Map.Remove( generator );

      ItemContainerGeneratorOnStatusChanged( element );
    }



    /// <summary>
    /// Per-selector flag so the current item is moved to the first only once; later showings keep
    /// whatever was selected.
    /// </summary>
    private static readonly DependencyProperty WasFirstItemSelectedProperty = DependencyProperty.RegisterAttached( "WasFirstItemSelected" , typeof ( bool ) ,
      typeof ( FocusSelectorWhenVisibleBehavior ) ,
      new FrameworkPropertyMetadata( false ) );


    private static void ItemContainerGeneratorOnStatusChanged( Selector element )
    {
      if ( element.Items.IsEmpty )
        return;

      if ( !( bool ) element.GetValue( WasFirstItemSelectedProperty ) )
      {
        element.Items.MoveCurrentToFirst();

        element.SetValue( WasFirstItemSelectedProperty , true );
      }

      // Falls back to the first item when SelectedItem is null; Items is known to be non-empty
      // here.
      var container = ( UIElement ) element.ItemContainerGenerator.ContainerFromItem( element.SelectedItem ?? element.Items[ 0 ] );
      // When no container exists for that item, the selector itself gets focus.
      if ( ( object ) container == null )
        element.Dispatcher.BeginInvoke( new System.Action( () => element.Focus() ) );
      else
        container.Dispatcher.BeginInvoke( new System.Action( () =>
        {
         // Hack to work around bug in Keyboard.Focus() method
         var property = typeof ( InputManager ).GetProperty( "MostRecentInputDevice" );
         if ( property != null ) property.SetValue( InputManager.Current , Keyboard.PrimaryDevice );

         var child = FindFirstFocusableChild( container as FrameworkElement );
         // With no focusable descendant, focus goes to the selector.
         Keyboard.Focus( child ?? element );
       } ) );
    }



    /// <summary>
    /// Depth-first search in visual-tree order that returns the first Focusable element, the root
    /// included; a child that is not a FrameworkElement becomes null, and its subtree is not
    /// searched.
    /// </summary>
    [SuppressMessage("ReSharper", "Possibly Local")]
    private static FrameworkElement FindFirstFocusableChild( FrameworkElement root )
    {
      if ( root == null )
        return null;
      if ( root.Focusable )
        return root;

      var count = VisualTreeHelper.GetChildrenCount( root );

      for ( var i = 0; i < count; i++ )
      {
        var child = VisualTreeHelper.GetChild( root , i ) as FrameworkElement;

        var focusableChild = FindFirstFocusableChild( child );
        if ( focusableChild != null )
          return focusableChild;
      }
      return null;
    }



    public static void SetEnable( Selector element , bool value )
    {
      element.SetValue( EnableProperty , value );
    }

    public static bool GetEnable( Selector element )
    {
      return ( bool ) element.GetValue( EnableProperty );
    }
  }
}
