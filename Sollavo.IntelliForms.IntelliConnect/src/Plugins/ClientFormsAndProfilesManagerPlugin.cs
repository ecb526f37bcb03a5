/*
 * One class serves both the client forms manager and the profiles manager. It is exported under
 * both contract names, and on start it adds a support menu whose title depends on which host
 * loaded it.
 */
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.ClientForms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using ELDETEC.Integrations.ResearchAndLearning.Windows;

namespace Sollavo.IntelliForms.IntelliConnect.Plugins
{
    [Export("ClientFormsManager", typeof(IPlugin))]
    [Export("ProfilesManager", typeof(IPlugin))]
    class ClientFormsAndProfilesManagerPlugin : IPlugin
    {
        private readonly IntelliConnectCommonUiHelper _uiHelper;

        [ImportingConstructor]
        public ClientFormsAndProfilesManagerPlugin(IResearchViewModelFactory researchViewModelFactory)
        {
            // Unlike the blank forms plugin, this one builds its UI helper from the imported
            // research factory instead of importing the helper.
            _uiHelper = new IntelliConnectCommonUiHelper(researchViewModelFactory);
        }

        public IDisposable Initialize(IPluginHost host)
        {
            var viewModel = host.Resolve<ClientFormsManagerViewModel>();
            var showAsClient = (viewModel != null); // we show as client if model is clientManager
            _uiHelper.AddSupportMenu(host, showAsClient ? "Client Forms Manager" : "Profiles Manager");
            // Nothing is subscribed here, so the host gets an empty disposable to release.
            return Disposable.Empty;
        }
    }
}
