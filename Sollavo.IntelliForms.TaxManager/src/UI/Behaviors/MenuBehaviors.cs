/*
 * Adds attached properties to WPF menu items. One scrolls an opened submenu back to its first
 * entry. Three others push placement, maximum height and width onto the item's template popup. The
 * popup settings wait for the item's Loaded event when the template's popup part can't be found
 * yet.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Sollavo.IntelliForms.TaxManager.UI.Behaviors
{
	public static class MenuBehaviors
	{
		/// <summary>
		/// When set to true, each opening of this item's submenu scrolls its first entry into view.
		/// </summary>
		public static readonly DependencyProperty AlwaysStartAtTopProperty =
			DependencyProperty.RegisterAttached("AlwaysStartAtTop", typeof(bool),
				typeof(MenuBehaviors), new UIPropertyMetadata(false, AlwaysStartAtTopChanged));

		public static bool GetAlwaysStartAtTop(DependencyObject target)
		{
			return (bool)target.GetValue(AlwaysStartAtTopProperty);
		}

		public static void SetAlwaysStartAtTop(DependencyObject target, bool value)
		{
			target.SetValue(AlwaysStartAtTopProperty, value);
		}

		/// <summary>
		/// WPF calls this only when the value actually changes, so the handler is added or removed
		/// at most once per transition.
		/// </summary>
		private static void AlwaysStartAtTopChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var menu = sender as MenuItem;
			if (menu == null)
			{
				return;
			}

			if ((bool)e.NewValue)
			{
				menu.SubmenuOpened += SubmenuOpened;
			}
			else
			{
				menu.SubmenuOpened -= SubmenuOpened;
			}
		}

		private static void SubmenuOpened(object sender, RoutedEventArgs e)
		{
			var menu = sender as MenuItem;
			if (menu == null)
			{
				return;
			}

			// Null when the submenu has no items or its first container hasn't been generated, in
			// which case nothing scrolls.
			var item = menu.ItemContainerGenerator.ContainerFromIndex(0) as MenuItem;

			if (item == null)
			{
				return;
			}

			item.BringIntoView();
			// Marking the event handled stops the bubbling SubmenuOpened from reaching handlers on
			// ancestor menu items.
			e.Handled = true;
		}

		/// <summary>
		/// The default reuses Popup's own placement default, so an unset value matches an untouched
		/// popup.
		/// </summary>
		public static readonly DependencyProperty OverridePopupPlacementProperty =
			DependencyProperty.RegisterAttached("OverridePopupPlacement",
			typeof(PlacementMode), typeof(MenuBehaviors),
			new PropertyMetadata(Popup.PlacementProperty.DefaultMetadata.DefaultValue, OverridenPopupPropertiesChanged));

		public static PlacementMode GetOverridePopupPlacement(DependencyObject target)
		{
			return (PlacementMode)target.GetValue(OverridePopupPlacementProperty);
		}

		public static void SetOverridePopupPlacement(DependencyObject target, PlacementMode value)
		{
			target.SetValue(OverridePopupPlacementProperty, value);
		}

		/// <summary>
		/// Defaults to FrameworkElement's MaxHeight default, which is positive infinity.
		/// </summary>
		public static readonly DependencyProperty OverridePopupMaxHeightProperty = DependencyProperty.RegisterAttached(
			"OverridePopupMaxHeight", typeof(double), typeof(MenuBehaviors),
			new PropertyMetadata(FrameworkElement.MaxHeightProperty.DefaultMetadata.DefaultValue,
				OverridenPopupPropertiesChanged));

		public static double GetOverridePopupMaxHeight(DependencyObject target)
		{
			return (double)target.GetValue(OverridePopupMaxHeightProperty);
		}

		public static void SetOverridePopupMaxHeight(DependencyObject target, double value)
		{
			target.SetValue(OverridePopupMaxHeightProperty, value);
		}

		/// <summary>
		/// Defaults to FrameworkElement's Width default, which is NaN, meaning automatic width.
		/// </summary>
		public static readonly DependencyProperty OverridePopupWidthProperty = DependencyProperty.RegisterAttached(
			"OverridePopupWidth", typeof(double), typeof(MenuBehaviors),
			new PropertyMetadata(FrameworkElement.WidthProperty.DefaultMetadata.DefaultValue, OverridenPopupPropertiesChanged));

		public static double GetOverridePopupWidth(DependencyObject target)
		{
			return (double)target.GetValue(OverridePopupWidthProperty);
		}

		public static void SetOverridePopupWidth(DependencyObject target, double value)
		{
			target.SetValue(OverridePopupWidthProperty, value);
		}
	
		private static void OverridenPopupPropertiesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not MenuItem menuItem)
			{
				return;
			}

			// Before the template is applied the popup part can't be found, so the change is
			// deferred to Loaded.
			if (menuItem.Template is null || menuItem.Template.FindName("PART_Popup", menuItem) is null)
			{
				RoutedEventHandler handler = null;
				// The handler unsubscribes itself so it runs once. Each change made before loading
				// adds its own handler with its own event args, so all of them are applied on
				// Loaded.
				handler = (_, _) =>
				{
					menuItem.Loaded -= handler;
					SetOverriddenPopupProperties(menuItem, e);
				};
				menuItem.Loaded += handler;
			}
			else
			{
				SetOverriddenPopupProperties(menuItem, e);
			}
		}

		private static void SetOverriddenPopupProperties(MenuItem menuItem, DependencyPropertyChangedEventArgs e)
		{
			var popup = menuItem.Template.FindName("PART_Popup", menuItem) as Popup;
			if (popup is not null)
			{
				if (e.Property == OverridePopupMaxHeightProperty)
				{
					// A maximum height of zero is ignored, leaving the popup's current value in
					// place.
					if ((double)e.NewValue == 0)
					{
						return;
					}

					popup.MaxHeight = (double)e.NewValue;
				}
				else if (e.Property == OverridePopupPlacementProperty)
				{
					popup.Placement = (PlacementMode)e.NewValue;
				}
				else if (e.Property == OverridePopupWidthProperty)
				{
					popup.Width = (double)e.NewValue;
				}
				else
				{
					// Reached only if this callback is registered on a property other than the
					// three declared here.
					throw new ArgumentException("Unknown DependencyProperty '{0}'".FormatWith(e.Property.Name));
				}
			}
		}
	}
}
