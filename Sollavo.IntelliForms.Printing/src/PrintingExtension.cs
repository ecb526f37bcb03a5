/*
 * Registers printing services in the Unity container when the extension is initialized. It first
 * wraps Json.NET's global default settings so that serializers built from them also get
 * ChangePrinterSettingsConverter, and any earlier settings factory is kept. It then registers one
 * QueueManager instance and a container-controlled PrintHelper built around a lazily created
 * PrintServices. Finally it maps IFormPrinter to PrintHelper and serves IPrintServices from that
 * PrintHelper.
 */
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Printing.Services;
using Sollavo.Runtime.Printing.Services;
using System;
using System.Collections.Generic;
using Unity.Extension;
using Unity.Injection;
using Unity.Lifetime;
using Newtonsoft.Json;
using Unity;

namespace Sollavo.IntelliForms.Printing
{
    public class PrintingExtension : UnityContainerExtension
    {
        protected override void Initialize()
        {
            // The previous factory is captured before it is replaced, so the new lambda can chain
            // to it instead of discarding settings configured elsewhere.
            var defaultSettings = JsonConvert.DefaultSettings;
            JsonConvert.DefaultSettings = () =>
            {
                if (defaultSettings != null)
                {
                    // On each call the converter is appended to the settings that the earlier
                    // factory returns.
                    var settings = defaultSettings();

                    settings.Converters.Add(new ChangePrinterSettingsConverter());
                    return settings;
                }
                else
                {
                    // With no earlier factory, the settings hold only this converter.
                    return new JsonSerializerSettings
                    {
                        Converters = new List<JsonConverter> { new ChangePrinterSettingsConverter() }
                    };
                }
            };

            Container.RegisterInstance<IQueueManager>(new QueueManager());

            // Lazy delays building PrintServices and resolving IPrintPreferences until first use,
            // so IPrintPreferences need not be registered when Initialize runs. The queue manager
            // is handed over as a delegate instead of being resolved here.
            var rawPrintService = new Lazy<IPrintServices>(() =>
                                                   {
                                                       var progressPresenter = new PrintProgressPresenter
                                                           {
                                                               ClosePrintProgressDialogAfterPrinting = true
                                                           };

                                                       return new PrintServices(
                                                           () => Container.Resolve<IQueueManager>(),
                                                           Container.Resolve<IPrintPreferences>(),
                                                           progressPresenter);
                                                   });

            // Container-controlled lifetime gives one PrintHelper per container. Because the
            // factory captures the single rawPrintService Lazy, PrintServices is built at most
            // once.
            Container.RegisterType<PrintHelper>(
                new ContainerControlledLifetimeManager(),
                new InjectionFactory(
                    c =>
                        new PrintHelper(
                            rawPrintService,
                            c.Resolve<Lazy<IMultiYearFormMasterRepository>>(),
                            c.Resolve<Lazy<IPrintPreferences>>(),
                            c.Resolve<IQueueManager>(),
                            c.Resolve<Lazy<Infrastructure.Interfaces.IActiveFormsetViewModelProvider>>(),
                            c.Resolve<IEnumerable<Lazy<IPrintJobProcessor>>>())));

            Container.RegisterType<Infrastructure.Services.IFormPrinter, PrintHelper>();

            // Resolving IPrintServices first resolves the PrintHelper singleton and then returns
            // the PrintServices instance that helper exposes.
            Container.RegisterType<IPrintServices>(
                new ContainerControlledLifetimeManager(),
                new InjectionFactory(c => c.Resolve<PrintHelper>().PrintServices));
        }
    }

}
