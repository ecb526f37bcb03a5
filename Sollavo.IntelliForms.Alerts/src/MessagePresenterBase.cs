/*
 * Builds and shows a modal WPF alert dialog, wires special button actions, and returns the user's
 * "don't show again" choice. Each caption becomes a button. A "_Print" button prints the alert
 * text on a letter-size page, and the button whose caption matches buttonLink opens the link. Both
 * handlers close the dialog. Other buttons are added without extra handlers here. The print
 * services are lazy, so they are created only when printing is first used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using Sollavo.Intelliforms.Alerts.UI;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Intelliforms.Alerts
{
    public abstract class MessagePresenterBase
    {
        private readonly Lazy<IPrintServices> _printServices;

        /// <summary>
        /// The services stay wrapped in Lazy; Value is touched only inside the print handler.
        /// </summary>
        protected MessagePresenterBase(Lazy<IPrintServices> printServices)
        {
            _printServices = printServices;
        }

        /// <summary>
        /// buttons must hold at least one caption, since buttons[0] is read and an empty list
        /// throws before the dialog is built.
        /// </summary>
        protected async Task<bool> BuildAndShowAlertDialog(string text, List<string> buttons, string caption, bool dontShowAgainVisible, string link, string buttonLink, bool dontShowAgain)
        {
            // dontShowAgain seeds the checkbox state, and dontShowAgainVisible decides whether the
            // dialog offers it at all.
            var vm = new AlertMessageBoxViewModel(text, dontShowAgainVisible)
            {
                DontShowAgain = dontShowAgain
            };
            var dlg = new AlertMessageBox(vm)
            {
                Title = caption,
                Owner = Application.Current.GetCurrentActiveWindow()
            };
            foreach (var button in ButtonBuilder.Build(buttons, buttons[0], null))
            {
                // The print check comes first, so a buttonLink of "_Print" would still get the
                // print behaviour and not the link.
                if (button.Content.ToString() == "_Print")
                {
                    button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
                    {
                        var pageSize = PageMediaSizeName.NorthAmericaLetter.GetPageSize();
                        // The margin is half an inch converted to WPF units, applied around the
                        // wrapped text.
                        var textBlock = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(Dimension.FromInches(0.5).WpfUnits) }; // 0.5" margins
                        var printableItems = new List<IPrintableItemBase>();
                        // The text block is arranged at the full letter page size before it is
                        // wrapped as a printable visual.
                        textBlock.Arrange(new Rect(0, 0, pageSize.Width, pageSize.Height));
                        var visual = new PrintableVisual("Page", textBlock, false, "", FormAgencyLevel.None);
                        printableItems.Add(visual);

                        var job = new PrintJob
                        {
                            DocumentPaginator = new PrintableItemPaginator(printableItems, "Form Alert"),
                            RequiresSynchronousWrite = false,
                            TitleOfPrintJob = "Form Alert",
                            PrintJobName = "FormAlert",
                            PrintDevice = _printServices.Value.GetApplicationDevice()
                        };
                        _printServices.Value.PrintJob(job, null);
                        // The event is marked handled and the dialog closed after the job is
                        // handed off, so one click prints once and dismisses the alert.
                        e.Handled = true;
                        dlg.Close();
                    }));
                }
                else if (button.Content.ToString() == buttonLink)
                {
                    button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
                    {
                        // An empty or null link still closes the dialog, but opens nothing.
                        if (!string.IsNullOrEmpty(link))
                        {
                            ProcessHelper.Start(link);
                        }
                        e.Handled = true;
                        dlg.Close();
                    }));
                }
                dlg.PrimaryButtons.Add(button);
            }
            // Yielding lets queued dispatcher work run before ShowDialog starts its modal loop.
            await Dispatcher.Yield();
            dlg.ShowDialog();
            // DontShowAgain is read only after ShowDialog returns, so any change made while the
            // dialog was open is included.
            return vm.DontShowAgain;
        }
    }
}
