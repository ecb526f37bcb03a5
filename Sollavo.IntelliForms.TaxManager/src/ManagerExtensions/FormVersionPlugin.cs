/*
 * Adds a Version item to the Tax Manager context menu whose caption follows the active form. The
 * caption is shown as "Form Version = n" when the form's master id has a version and is cleared
 * otherwise. The item sets no Command, only its caption and parameter. Disposing the returned
 * subscription stops the caption updates.
 */
using System;
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("TaxManager", typeof(IPlugin))]
	public class FormVersionPlugin : IPlugin
	{
		public IDisposable Initialize(IPluginHost host)
		{
			var taxManager = host.Resolve<TaxManagerViewModel>();

			var command = new PluginCommand
			{
				CommandParameter = "Contextmenu"
			};
			host.AddMenuItem(command, 4, "TaxManagerContextMenu", "Miscellaneous", "Version");

			var disposable = taxManager.FormsetViewModel.ActiveFormViewChanged.Subscribe(f =>
			{
				// A null form clears the caption.
				if (f == null) { command.Caption = null; return; }

				var formVersion = f.Form.MasterId.Version;
				// Without a version the caption is cleared.
				if (formVersion.HasValue)
				{
					// For example, a Version of 3 produces "Form Version = 3".
					command.Caption = "Form Version = {0}".FormatWith(formVersion.Value);
				}
				else
				{
					command.Caption = null;
				}
			});

			return disposable;
		}
	}
}
