/*
 * Builds the blank-forms Forms and View menus and the default toolbar, and wires each entry to
 * commands on one view model resolved from the host. Menu groups and toolbar groups are first
 * registered as empty entries at their paths, and items are then added under those paths. Within
 * each level, the numeric argument orders entries. Open Forms is reached from the menu, from
 * Ctrl+O and from the toolbar, and only its CommandParameter ("Menu", "Keyboard", "Toolbar") tells
 * the callers apart. There is nothing to tear down, so it returns Disposable.Empty.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;


namespace Sollavo.IntelliForms.BlankForms
{
	[Export("BlankFormsManager", typeof(IPlugin))]
	public class BlankFormsManagerPlugin : IPlugin
	{
		#region IPlugin Members

		/// <summary>
		/// Creates all the menu and toolbar items associated with the BlankFormsManagerPlugin.
		/// </summary>
		public IDisposable Initialize(IPluginHost host)
		{
			// Every menu, key and toolbar entry below binds to this single instance, so they all
			// act on the same form selections.
			var blankFormsManagerViewModel = host.Resolve<BlankFormsManagerViewModel>();

			//1.1
			host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "_Forms", "Forms");

			// Open Selected Forms
			// 1.1		
						host.AddMenuItem(new PluginCommand { Caption = "_Open Selected Forms", Command = blankFormsManagerViewModel.OpenFormsCommand,
							CommandParameter = "Menu", InputGesture = "Ctrl+O" },
							1, "TopMenu", "_Forms", "Forms", "_Open Selected Forms");

			// The key binding is registered separately from the menu item's "Ctrl+O" InputGesture
			// text, and passes "Keyboard" so the command sees a different source than the menu's
			// "Menu".
			host.AddKeyBinding(new PluginCommand()
			{
				Command = blankFormsManagerViewModel.OpenFormsCommand,
				CommandParameter = "Keyboard",
				ShortcutKey = new KeyGesture(Key.O, ModifierKeys.Control),
			});

			// 1.2		Open Instruction or Publication
			host.AddMenuItem(new PluginCommand { Caption = "Open _Instruction or Publication", CommandParameter = "Menu" }
				.BindCommand(blankFormsManagerViewModel, m => m.OpenInstructionsCommand),
				2, "TopMenu", "_Forms", "Forms", "Open _Instruction or Publication");

			//2.1
			host.AddMenuItem(new PluginCommand(), 4, "TopMenu", "_Forms", "SelectedForms");

			// Clear All Form Selections
			// 2.2
			host.AddMenuItem(new PluginCommand { Caption = "Clear All Form _Selections", CommandParameter = "Menu" }
				.BindCommand(blankFormsManagerViewModel, m => m.ClearAllCommand),
				5, "TopMenu", "_Forms", "SelectedForms", "Clear All Form _Selections");

			//3.1
			host.AddMenuItem(new PluginCommand(), 5, "TopMenu", "_Forms", "App");

			// Exit
			// 3.2		
			host.AddMenuItem(new PluginCommand { Caption = "E_xit", Command = blankFormsManagerViewModel.ExitCommand,
							CommandParameter = "Menu" },
				8, "TopMenu", "_Forms", "App", "E_xit");

			// Choose State
			host.AddMenuItem(new PluginCommand { Caption = "_Choose State", CommandParameter = "Menu" }
				.BindCommand(blankFormsManagerViewModel, m => m.ChooseStateCommand),
				1, "TopMenu", "_View", "_Choose State");

			// Add toolbar groups
			host.AddToolbarItem(null, 1.0, "default", "forms");			// Forms toolbar items
			// A null command registers a toolbar group rather than a button, and orders 1.0 and
			// 2.0 place "forms" before "app".
			host.AddToolbarItem(null, 2.0, "default", "app");			// Application toolbar items

			// Toolbar Action Items
			// Open Forms
			var openFormsCommand = new PluginCommand {
				Caption = "Open Forms", Command = blankFormsManagerViewModel.OpenFormsCommand, CommandParameter = "Toolbar",
				InputGesture = "Ctrl+O", ToolTip = "Open Selected Forms" };
			// The pack URI loads the icon from the BaseModels assembly's resources, not from this
			// assembly.
			openFormsCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/open_forms_32x32.png");
			
			// The toolbar path is "default" > "forms" > "Open Forms", and order 1 puts it first in
			// that group.
			host.AddToolbarItem(openFormsCommand,
				1, "default", "forms", "Open Forms");

			// Clear All
			var clearAllCommand = new PluginCommand { Caption = "Clear All", CommandParameter = "Toolbar", ToolTip = "Clear All Form Selections" }
				.BindCommand(blankFormsManagerViewModel, m => m.ClearAllCommand);
			clearAllCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/page_white.png");
			
			// Order 2 places Clear All after Open Forms in the forms group.
			host.AddToolbarItem(clearAllCommand,
				2, "default", "forms", "Clear All");

			// Instructions
			var instructionsCommand = new PluginCommand { Caption = "Instructions", CommandParameter = "Toolbar", InputGesture = "F3",
				ToolTip = "Open Instructions" }
				.BindCommand(blankFormsManagerViewModel, m => m.OpenInstructionsCommand);
			// This entry binds OpenInstructionsCommand, the same command as the menu's "Open
			// Instruction or Publication", but passes "Toolbar" as its parameter.
			instructionsCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Instructions.png");

			// The path key "Open Instructions" differs from the caption "Instructions". Order 7
			// places the item within the app group.
			host.AddToolbarItem(instructionsCommand,
				7, "default", "app", "Open Instructions");

			return Disposable.Empty;
		}
		#endregion
	}
}
