/*
 * Registers one "Add New Forms" command for an opened client return and exposes it three ways: as
 * a menu item, as a Ctrl+F key binding and as a toolbar button. Each entry point passes its own
 * parameter, which ends up in the usage metric label. When run, the command builds a
 * form-selection view limited to the return's year. It disables each form that already exists in
 * the open formset or in the client's stored repository when its master forbids duplication. It
 * then shows a modal dialog and hands the chosen ids to the item handler for opening in that
 * client.
 */
namespace Sollavo.IntelliForms.BlankForms
{
    using BaseModels.Extensions;
    using BaseModels.Interfaces;
    using BaseModels.Interfaces.Forms;
    using BaseModels.Plugins;
    using BaseModels.Utils;
    using Core.Diagnostics.Metrics.EventMetrics;
    using Forms;
    using Forms.Storage;
    using Infrastructure.Interfaces;
    using Microsoft.Xaml.Behaviors;
    using Prism.Commands;
    using Runtime.Structure.Forms;
    using Runtime.Structure.Forms.Client;
    using Runtime.Structure.Forms.Masters;
    using Runtime.UI.ViewModel;
    using Runtime.Windows;
    using Sollavo.Taxes.Structure.Forms.Masters;
    using Sollavo.UI.Wpf.UI;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Windows;
    using System.Windows.Input;
    using UI;

    [Export("TaxManager", typeof(IPlugin))]
    internal class AddFormsPlugin : IPlugin
    {
        /// <summary>
        /// Resolved only when a selection is actually opened, through Value inside
        /// OpenSelectedForms.
        /// </summary>
        private readonly Lazy<IItemHandler> _itemHandler;
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly IMultiYearFormMasterRepository _formMasterRepository;

        [ImportingConstructor]
        public AddFormsPlugin(Lazy<IItemHandler> itemHandler,
            IRepositoryResolver repositoryResolver,
            IMultiYearFormMasterRepository formMasterRepository)
        {
            _itemHandler = itemHandler;
            _repositoryResolver = repositoryResolver;
            _formMasterRepository = formMasterRepository;
        }

        /// <inheritdoc />
        public IDisposable Initialize(IPluginHost host)
        {
            // Only hosts that describe an opened client get the command; any other host gets
            // nothing registered.
            if (!(host is IOpenedClientInfo formClientInfoProvider))
                return Disposable.Empty;

            // Runs once per invocation; param is "Menu", "Keyboard" or "Toolbar" from the
            // registrations below, or null, which the metric reports as Unspecified.
            var addNewFormsCommand = new DelegateCommand<string>(async param =>
            {
                using var metric = new MenuUsageMetric($"{param ?? UsageMetricResources.Unspecified} - Save Client", "Tax Manager");
                using var getSelectFormsView = host.Resolve<SelectFormsViewModel>();

                getSelectFormsView.ShowYearFilter = false;
                // The year filter is hidden and the list is restricted to the return's own year,
                // so only that year's forms are offered.
                getSelectFormsView.LimitYears(new[] { formClientInfoProvider.Year });

                var items = getSelectFormsView.Items;

                // Takes the first client repository the observable yields and waits for it.
                var clientRepository = await _repositoryResolver.ClientRepository.FirstAsync();
                var formRepository = formClientInfoProvider.ClientName == null ? null : await clientRepository.Items.GetItemAsync(formClientInfoProvider.ClientName);
                // A client with no stored repository (or no name, a return never saved) yields an
                // empty descriptor list, so only forms already in the open formset are checked.
                var clientForms = formRepository?.DescriptorsAsync.ToEnumerable() ?? Enumerable.Empty<IFormDescriptor>();

                // This cast assumes the host also implements IIfFormsetViewModelWrapper; any other
                // host throws InvalidCastException here.
                var formsetViewModel = ((IIfFormsetViewModelWrapper)formClientInfoProvider).FormsetViewModel;
                var forms = formsetViewModel.Formset.Forms;

                foreach (var model in items)
                {
                    // A match needs both the master name and the year to be equal, so a 2022 copy
                    // of a form does not block its 2023 version.
                    bool hasSameForm = forms.Any(d => d.MasterId.Name.Equals(model.Item.MasterId.Name)
                                                      && d.MasterId.Year.Equals(model.Item.MasterId.Year));
                    bool inClientFormRepository = clientForms.Any(d =>
                    {
                        // Stored descriptors carry their master id as a value under FormMasterKey
                        // instead of a MasterId property.
                        var formMasterKey = d.GetValue<FormMasterId>(FormDescriptor.FormMasterKey);
                        return formMasterKey.Name.Equals(model.Item.MasterId.Name)
                               && formMasterKey.Year.Equals(model.Item.MasterId.Year);
                    });

                    // A form found in neither place stays selectable. A form found in either is
                    // disabled only if its master descriptor says 2D duplication must be
                    // prevented.
                    if (!inClientFormRepository && !hasSameForm)
                        continue;
                    var formMasterDescriptor = _formMasterRepository.GetDescriptorByName(model.Item.MasterId.Year, model.Item.MasterId.Name);
                    if (formMasterDescriptor.ShouldPrevent2DFormDuplication())
                        model.IsEnabled = false;
                }

                // Disposed together with the select-forms view when the command body ends, after
                // the modal dialog has returned.
                using var viewModel = new AddFormsDialogViewModel(getSelectFormsView);

                var dialog = new AddFormsDialog(viewModel)
                {
                    Owner = Application.Current.GetCurrentActiveWindow(),
                };

                viewModel.OpenSelectedForms = async ids =>
                {
                    // The dialog is closed before opening starts, so the modal ShowDialog call
                    // returns while the forms load.
                    dialog.Close();
                    try
                    {
                        await _itemHandler.Value.OpenAsync(ids, formClientInfoProvider.UniqueId);
                    }
                    catch (OpenException ex)
                    {
                        // A failure flagged NoForms is dropped silently; any other OpenException
                        // is shown as a warning with its own caption and message.
                        if (!ex.NoForms)
                        {
                            SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(), ex.Caption, ex.Message, SollavoDialogIcons.Warning);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancel was pressed during the loading indicator
                    }
                };
                viewModel.Cancel = dialog.Close;

                // Fills the title template from the XAML with the client name and year.
                dialog.Title = dialog.Title.FormatWith(formClientInfoProvider.ClientName, formClientInfoProvider.Year);
                dialog.ShowDialog();
            });

            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Add New Forms...",
                InputGesture = "Ctrl+F",
                Command = addNewFormsCommand,
                CommandParameter = "Menu"
            }, 1.0, "TopMenu", "_Forms", "Forms", "_Add New Forms...");

            host.AddKeyBinding(new PluginCommand
            {
                Command = addNewFormsCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.F, ModifierKeys.Control)
            });

            var addFormsPluginCommand = new PluginCommand()
            {
                Caption = "Add Forms",
                ToolTip = "Add New Forms",
                Command = addNewFormsCommand,
                CommandParameter = "Toolbar",
            };
            addFormsPluginCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Add_new_forms.png");

            host.AddToolbarItem(addFormsPluginCommand, 2.0, "default", "operations", "Add Forms");

            // Nothing is torn down through the returned handle.
            return Disposable.Empty;
        }
    }
}
