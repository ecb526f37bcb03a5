/*
 * Read-only switches for which print dialog buttons, options and tabs show, and whether duplex and
 * watermarks are supported.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    public interface IPrintUiConfiguration
    {
        bool ShowPreferencesButton { get; }
        bool ShowPrintPacketsButton { get; }
        bool ShowRememberSelections { get; }
        bool DuplexSupported { get; }
        bool WatermarkSupported { get; }
        bool ShowPreparerTab { get; }
    }
}
