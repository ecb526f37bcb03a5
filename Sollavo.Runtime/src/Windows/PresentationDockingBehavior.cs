/*
 * On attach, hands a ToolBarTray to ToolbarManager, wrapped in an adapter, to be placed on the
 * chosen side; other elements are ignored.
 */
namespace Sollavo.Runtime.Windows
{
	using System.Windows;
	using System.Windows.Controls;

	public class PresentationDockingBehavior: Behavior<FrameworkElement>
	{
		/// <summary>
		/// Defaults to Top and is read only at attach time, so later changes do not re-register the
		/// tray.
		/// </summary>
		public static readonly DependencyProperty DockProperty = DependencyProperty.Register("Dock", typeof(Dock), typeof(PresentationDockingBehavior), new FrameworkPropertyMetadata(Dock.Top));

		public Dock Dock
		{
			get { return (Dock)GetValue(DockProperty); }
			set { SetValue(DockProperty, value); }
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			var element = this.AssociatedObject as ToolBarTray;
			if (element != null)
			{
				ToolbarManager.Register(new ToolbarTrayAdapter(element), this.Dock);
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
		}
	}
}
