/*
 * Base window for dialogs with an optional content icon and two bindable button lists, which start
 * empty for subclasses to fill. The static constructor sets the default style key, colours, no
 * resizing and no taskbar entry for every instance. Owner comes from the argument only when that
 * window is loaded; the parameterless constructor instead picks the application's main window when
 * it is active. A Closing handler can pass an opt-out checkbox state to DisableDialogAction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf;

namespace Sollavo.IntelliForms.BaseModels.UI
{
	public class StandardDialog : Window
	{
		/// <summary>
		/// Registered with a null default; the instance constructor assigns new lists to
		/// PrimaryButtons and SecondaryButtons.
		/// </summary>
		public static readonly DependencyProperty ContentIconProperty = DependencyProperty.Register("ContentIcon", typeof(FrameworkElement), typeof(StandardDialog), new UIPropertyMetadata(null));
		public static readonly DependencyProperty PrimaryButtonsProperty = DependencyProperty.Register("PrimaryButtons", typeof(List<ButtonBase>), typeof(StandardDialog), new UIPropertyMetadata(null));
		public static readonly DependencyProperty SecondaryButtonsProperty = DependencyProperty.Register("SecondaryButtons", typeof(List<ButtonBase>), typeof(StandardDialog), new UIPropertyMetadata(null));

		static StandardDialog()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(typeof(StandardDialog)));
			BackgroundProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(SystemColors.WindowBrush));
			BorderBrushProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(SystemColors.ControlLightBrush));

			ResizeModeProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(ResizeMode.NoResize));
			ShowInTaskbarProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(false));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardDialog"/> class.
		/// </summary>
		public StandardDialog(Window owner)
		{

			// The given window becomes owner only when it is already loaded; if setting Owner
			// throws, the dialog stays without owner.
			try
			{
				if (owner != null && owner.IsLoaded)
				{
					Owner = owner;
				}
			}
			catch (Exception)
			{
				Owner = null;
			};
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			WindowStyle = WindowStyle.ToolWindow;

			PrimaryButtons = new List<ButtonBase>();
			SecondaryButtons = new List<ButtonBase>();

			// An icon set before loading is kept; otherwise the owner's icon is copied, and
			// without an owner nothing changes.
			Loaded += (s, e) =>
				{
					if (null == Owner)
					{
						return;
					}

					if (Icon == null)
					{
						Icon = Owner.Icon;
					}
				};

			// Runs only for a result of true with an action set; the child CheckBox named
			// DisableDialogCheckBox is looked up by name, an unknown check state counts as false,
			// and if no such box exists the action is not called.
			Closing += (s, e) =>
				{
					if (DialogResult != true || DisableDialogAction == null)
					{
						return;
					}

					var checkbox = this.FindChild<CheckBox>("DisableDialogCheckBox");
					if (checkbox != null)
					{
						DisableDialogAction((bool)(checkbox.IsChecked ?? false));
					}
				};

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardDialog"/> class.
		/// </summary>
		public StandardDialog()
			: this(null)
		{
			// Runs after this(null), which set no owner; the main window becomes owner only if it
			// is active and is not this dialog, otherwise Owner is null.
			if (Application.Current != null && Application.Current.MainWindow != this && Application.Current.MainWindow.IsActive)
			{
				Owner = Application.Current.MainWindow;
			}
			else
			{
				Owner = null;
			}
		}

		public FrameworkElement ContentIcon
		{
			get { return (FrameworkElement)GetValue(ContentIconProperty); }
			set { SetValue(ContentIconProperty, value); }
		}

		public List<ButtonBase> PrimaryButtons
		{
			get { return (List<ButtonBase>)GetValue(PrimaryButtonsProperty); }
			set { SetValue(PrimaryButtonsProperty, value); }
		}

		public List<ButtonBase> SecondaryButtons
		{
			get { return (List<ButtonBase>)GetValue(SecondaryButtonsProperty); }
			set { SetValue(SecondaryButtonsProperty, value); }
		}

		public Action<bool> DisableDialogAction { get; set; }
		/// <summary>
		/// Derived on each read from DisableDialogAction, with no change notification.
		/// </summary>
		public bool DisplayDialogDisableOption => DisableDialogAction != null;
	}
}
