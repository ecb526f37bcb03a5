/*
 * Fills a menu, context menu or toolbar with the command views a SollavoCommandManager holds for a
 * scope. The control's concrete type picks the presentation type, and each bind registers both the
 * view list and the control with the manager's scope object for that type. Binding runs when a
 * non-null manager is assigned and again on attach, since the control may not exist when the
 * manager arrives.
 */
namespace Sollavo.Runtime.Windows
{
	using System.Windows;
	using System.Windows.Controls;

	public class PresentationBindingBehavior: Behavior<ItemsControl>
	{
		public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register("Scope", typeof(string), typeof(PresentationBindingBehavior), new FrameworkPropertyMetadata(string.Empty));

		public static readonly DependencyProperty CommandManagerProperty = DependencyProperty.Register("CommandManager", typeof(SollavoCommandManager), typeof(PresentationBindingBehavior), new FrameworkPropertyMetadata(null, OnCommandManagerChanged));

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

		/// <summary>
		/// ContextMenu is tested first, and any other ItemsControl that is not a ToolBar, such as a
		/// Menu or ListBox, counts as Menubar.
		/// </summary>
		private CommandPresentationType PresentationType => this.AssociatedObject is ContextMenu
				? CommandPresentationType.ContextMenu
				: this.AssociatedObject is ToolBar
						? CommandPresentationType.Toolbar
						: CommandPresentationType.Menubar;

		private static void OnCommandManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is PresentationBindingBehavior)) return;
			((PresentationBindingBehavior)d).OnCommandManagerChanged(e);
		}

		/// <summary>
		/// There is no event subscription to move here, so a null manager simply leaves the current
		/// items in place.
		/// </summary>
		private void OnCommandManagerChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is SollavoCommandManager)
			{
				this.BindPresentation(this.Scope);
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			if (this.CommandManager != null)
			{
				this.BindPresentation(this.Scope);
			}
		}

		/// <summary>
		/// Clearing ItemsSource first makes the control drop its generated items even when
		/// EnsurePresentationExists returns the same collection as before. Each call appends new
		/// entries to the type scope, so binding the same scope twice registers it twice.
		/// </summary>
		public void BindPresentation(string scope)
		{
			if (AssociatedObject == null) return;
			AssociatedObject.ItemsSource = null;
			var commandViews = CommandManager.EnsurePresentationExists(scope);
			AssociatedObject.ItemsSource = commandViews;
			var scopeTypePresentation = CommandManager.EnsurePresentationOfPresentationTypeExists(this.PresentationType);
			scopeTypePresentation.AddCommandView(scope, PresentationType, commandViews);
			scopeTypePresentation.AddItemControl(scope, this.AssociatedObject);
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
		}
	}
}
