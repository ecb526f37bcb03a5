/*
 * Declares the settable caption, tooltip, gesture text, command, parameter, image and shortcut key
 * that describe one plugin command for a host's menus and toolbars.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System.Windows;
    using System.Windows.Input;

    public interface IPluginCommand
    {
        string Caption { get; set; }
        string ToolTip { get; set; }
        string InputGesture { get; set; }
        ICommand Command { get; set; }
        string CommandParameter { get; set; }
        UIElement Image { get; set; }
        KeyGesture ShortcutKey { get; set; }
    }
}
