/*
 * MEF-exported global plugin that wires update commands into a host's menus, status bar and
 * toolbar. Initialize builds a form-update command and a program-update command, places them under
 * Support > Updates, and adds a last-updated status bar label for every host except TaxManager.
 * Only BlankFormsManager and ClientFormsManager hosts also get two toolbar buttons. Their images
 * track the periodic checker's status streams. The program-update command checks the
 * DisableProgramUpdates preference and either runs the application update or shows a message based
 * on the last application status seen.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Data;
using Prism.Commands;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Update.Interfaces;

namespace Sollavo.IntelliForms.Update.Plugins
{
   [SuppressMessage("ReSharper", "UnusedMember.Global")]
   [System.ComponentModel.Composition.Export("GlobalPlugins", typeof(IPlugin))]
   internal class UpdatePlugin : IPlugin
   {
      private readonly IPeriodicUpdateChecker _periodicUpdateChecker;
      private readonly IUpdater _updater;
      private readonly IPreferenceRepository _preferenceRepository;
      /// <summary>
      /// Set only by the OnApplicationUpdateChecked subscription, which is made for just the two
      /// toolbar hosts; in any other host it stays UpToDate, so with updates disabled ProgramUpdate
      /// always shows the up-to-date message.
      /// </summary>
      private UpdateStatus _programUpdateStatus = UpdateStatus.UpToDate;

      [System.ComponentModel.Composition.ImportingConstructor]
      public UpdatePlugin(IPeriodicUpdateChecker periodicUpdateChecker, IUpdater updater, IPreferenceRepository preferenceRepository)
      {
         _periodicUpdateChecker = periodicUpdateChecker;
         _updater = updater;
         _preferenceRepository = preferenceRepository;
      }

      /// <summary>
      /// Both exits return Disposable.Empty, so the status subscriptions made below are not
      /// released through the returned handle.
      /// </summary>
      public IDisposable Initialize(IPluginHost host)
      {
         // The parameter labels the caller for the metric, "Menu" or "Toolbar"; null becomes
         // "Unspecified", e.g. "Toolbar - Form Updates".
         var updateFormsCommand = new DelegateCommand<string>(async source =>
         {
            // Because the metric is disposed only after the awaited update returns, it spans the
            // whole update.
            using(new MenuUsageMetric($"{source ?? "Unspecified"} - Form Updates", host.ContractName))
            {
               var status = await _updater.UpdateFormsAsync();
               // A true result from UpdateFormsAsync is reported as UpToDate, false as
               // UpdateAvailable.
               _periodicUpdateChecker.FireFormUpdateStatus(status ? UpdateStatus.UpToDate : UpdateStatus.UpdateAvailable);
            }
         });

         var updateProgramCommand = new DelegateCommand<string>(async source =>
         {
            using(new MenuUsageMetric($"{source ?? "Unspecified"} - Program Updates", host.ContractName))
            {
               await ProgramUpdate();
            }
         });

         // The trailing strings are each item's menu path; the first two items carry no command
         // and only form the Updates and Check for Updates levels that the two command items sit
         // under.
         host.AddMenuItem(new PluginCommand(), 5, "TopMenu", "_Support", "Updates");
         host.AddMenuItem(new PluginCommand { Caption = "_Check for Updates" }, 10, "TopMenu", "_Support", "Updates", "_Check for Updates");
         host.AddMenuItem(new PluginCommand { Caption = "_Program Updates", Command = updateProgramCommand, CommandParameter = "Menu" }, 10.1, "TopMenu", "_Support", "Updates", "_Check for Updates", "_Program Updates");
         host.AddMenuItem(new PluginCommand { Caption = "_Form Updates", Command = updateFormsCommand, CommandParameter = "Menu" }, 10.2, "TopMenu", "_Support", "Updates", "_Check for Updates", "_Form Updates");

         // The label binds to the preference repository's LastSuccesfulUpdate property and formats
         // it with the short date and time pattern "g".
         if(host.ContractName != "TaxManager")
         {
            var lastUpdate = new TextBlock
                             {
                                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                                Margin = new System.Windows.Thickness(5, 7, 10, 7)
                             };

            lastUpdate.SetBinding(TextBlock.TextProperty, new Binding
                                                          {
                                                             Source = _preferenceRepository,
                                                             Path = new System.Windows.PropertyPath("LastSuccesfulUpdate"),
                                                             StringFormat = "Last updated : {0:g}"
                                                          });

            host.AddUiElement("StatusBar", lastUpdate);
         }

         // Every host other than these two stops here without toolbar buttons or status
         // subscriptions.
         if(host.ContractName != "BlankFormsManager" && host.ContractName != "ClientFormsManager")
         {
            return Disposable.Empty;
         }

         // Post-increment below puts the program button first: BlankFormsManager gets slots 3 and
         // 4, ClientFormsManager 9 and 10.
         var position = host.ContractName == "BlankFormsManager" ? 3 : 9;

         var updateProgramToolbarCommand = new PluginCommand { Caption = "Program", Command = updateProgramCommand, CommandParameter = "Toolbar", ToolTip = "Update Program" }.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Program_update_32.png");
         host.AddToolbarItem(updateProgramToolbarCommand, position++, new[] { "default", "app", "Update Program" });

         var updateFormsToolbarCommand = new PluginCommand { Caption = "Forms", Command = updateFormsCommand, CommandParameter = "Toolbar", ToolTip = "Update Forms" }.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Form_update_green.png");
         host.AddToolbarItem(updateFormsToolbarCommand, position, new[] { "default", "app", "Update Forms" });

         // Captures the synchronization context current while Initialize runs, so image changes
         // are posted to that context; the green image means up to date.
         _periodicUpdateChecker.OnFormUpdateChecked.ObserveOn(SynchronizationContext.Current)
                               .Subscribe(status => updateFormsToolbarCommand.SetImageFromPackUri(status == UpdateStatus.UpToDate ? "/Sollavo.IntelliForms.BaseModels;component/Images/Form_update_green.png" : "/Sollavo.IntelliForms.BaseModels;component/Images/Form_update.png"));

         _periodicUpdateChecker.OnApplicationUpdateChecked.ObserveOn(SynchronizationContext.Current)
                               .Subscribe(status =>
                                          {
                                             // Stored so that ProgramUpdate can choose its message
                                             // when program updates are disabled.
                                             _programUpdateStatus = status;
                                             updateProgramToolbarCommand.SetImageFromPackUri(status == UpdateStatus.UpToDate ? "/Sollavo.IntelliForms.BaseModels;component/Images/Program_update_32.png" : "/Sollavo.IntelliForms.BaseModels;component/Images/Program_update_red_32.png");
                                          });

         return Disposable.Empty;
      }

      /// <summary>
      /// With DisableProgramUpdates true, no update runs and only a message box appears; otherwise
      /// the work passes to UpdateApplicationAsync.
      /// </summary>
      private async System.Threading.Tasks.Task ProgramUpdate()
      {
         var disableProgramUpdates = _preferenceRepository.GetValue<bool>(UpdateMetadataKeys.DisableProgramUpdates);
         if(disableProgramUpdates)
         {
            if(_programUpdateStatus == UpdateStatus.UpToDate)
            {
               ShowProgramUpToDate();
            }
            else if(_programUpdateStatus == UpdateStatus.UpdateAvailable)
            {
               ShowProgramUpDateNeedsAdministrator();
            }

            return;
         }

         await _updater.UpdateApplicationAsync();
      }

      private static void ShowProgramUpToDate()
      {
         SimpleMessageBox.Show("The program is up-to-date.", "Program Update", SimpleMessageBox.SimpleMessageBoxButtons.Ok, SimpleMessageBox.SimpleMessageBoxIcon.Information, null, "");
      }

      private static void ShowProgramUpDateNeedsAdministrator()
      {
         SimpleMessageBox.Show("A program update is available, please contact your Administator.", "Program Update", SimpleMessageBox.SimpleMessageBoxButtons.Ok, SimpleMessageBox.SimpleMessageBoxIcon.Information, null, "");
      }
   }
}
