/*
 * Keeps an element's input bindings in step with the bindings a SollavoCommandManager holds for
 * one named scope. Assigning a manager moves the BucketInputBindingsUpdated subscription from the
 * old manager to the new one and copies that scope's bindings onto the element. OnAttached copies
 * them again, because a manager set before attachment finds no element yet. Later update events
 * re-copy only when the event names this behavior's scope. Detaching drops the subscription.
 */
namespace Sollavo.Runtime.Windows
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;

	public class InputBindingBehavior: Behavior<FrameworkElement>
	{
		public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register("Scope", typeof(string), typeof(InputBindingBehavior), new FrameworkPropertyMetadata(string.Empty));

		public static readonly DependencyProperty CommandManagerProperty = DependencyProperty.Register("CommandManager", typeof(SollavoCommandManager), typeof(InputBindingBehavior), new FrameworkPropertyMetadata(null, OnCommandManagerChanged));

		public string Scope
		{
			get { return (string)GetValue(ScopeProperty); }
			set { SetValue(ScopeProperty, value); }
		}

		public SollavoCommandManager CommandManager
		{
			get { return (SollavoCommandManager)GetValue(CommandManagerProperty); }
			set { SetValue(CommandManagerProperty, value); }
		}

		private static void OnCommandManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is InputBindingBehavior)) return;
			((InputBindingBehavior)d).OnCommandManagerChanged(e);
		}

		/// <summary>
		/// Setting the manager to null only unsubscribes, so the element keeps whatever bindings it
		/// last received.
		/// </summary>
		private void OnCommandManagerChanged(DependencyPropertyChangedEventArgs e)
		{
			var oldValue = e.OldValue as SollavoCommandManager;
			var newValue = e.NewValue as SollavoCommandManager;
			if (oldValue != null)
			{
				oldValue.BucketInputBindingsUpdated -= CommandManagerBucketInputBindingsUpdated;
			}
			if (newValue != null)
			{
				newValue.BucketInputBindingsUpdated += CommandManagerBucketInputBindingsUpdated;
				BindInputs();
			}
		}

		/// <summary>
		/// The subscription was already made when the manager was set, so only the copy is repeated
		/// here.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			if (CommandManager != null)
			{
				BindInputs();
			}
		}

		/// <summary>
		/// Clearing first drops bindings from an earlier scope or manager; if the scope has no
		/// entry, TryGetValue leaves the list null and the element ends up with no bindings.
		/// </summary>
		private void BindInputs()
		{
			if (AssociatedObject == null) return;
			AssociatedObject.InputBindings.Clear();
			IEnumerable<InputBinding> inputBindings;
			// The lookup uses the dictionary's own key comparison, which may differ from the
			// case-insensitive match in the event handler.
			CommandManager.InputBindings.TryGetValue(Scope, out inputBindings);
			if (inputBindings != null)
			{
				AssociatedObject.InputBindings.AddRange(inputBindings.ToArray());
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			if (CommandManager != null)
			{
				CommandManager.BucketInputBindingsUpdated -= CommandManagerBucketInputBindingsUpdated;
			}
		}

		/// <summary>
		/// The scope match ignores case under the invariant culture, so an update for "Main" also
		/// refreshes a behavior whose Scope is "main".
		/// </summary>
		private void CommandManagerBucketInputBindingsUpdated(object sender, RoutedEventArgs e)
		{
			var args = e as ValueRoutedEventArgs<string>;
			if (string.Compare(args.Value, Scope, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				BindInputs();
			}
		}
	}
}
