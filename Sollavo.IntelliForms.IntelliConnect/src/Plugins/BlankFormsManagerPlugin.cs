/*
 * Hooks the blank forms manager into IntelliConnect. On start it adds a support menu entry and
 * returns a view that shows messages when authentication succeeds or fails.
 */
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.IntelliConnect.UI;
using System;
using System.ComponentModel.Composition;
using ELDETEC.Integrations.ResearchAndLearning.Windows;

namespace Sollavo.IntelliForms.IntelliConnect.Plugins
{
    [Export("BlankFormsManager", typeof(IPlugin))]
    class BlankFormsManagerPlugin : IPlugin
    {
        private readonly IntelliConnectCommonUiHelper _uiHelper;
        private readonly IAuthentication _authentication;
        private readonly PubLookup _pubLookup;

        [ImportingConstructor]
        public BlankFormsManagerPlugin(IAuthentication authentication, PubLookup pubLookup,
            IntelliConnectCommonUiHelper uiHelper)
        {
            _pubLookup = pubLookup;
            _authentication = authentication;
            _uiHelper = uiHelper;
        }

        public IDisposable Initialize(IPluginHost host)
        {
            _uiHelper.AddSupportMenu(host, "Blank Forms Manager");
            // The view subscribes to the authentication events in its constructor. The host owns
            // the returned object and must dispose it to stop those messages.
            return new IntelliConnectAuthenticationView(_authentication, _pubLookup);
        }
    }
}
