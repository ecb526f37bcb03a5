using System;
using System.Diagnostics;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public class DefaultExternalBrowserLinkPresenter : IResearchLinkPresenter
    {
        /// <summary>
        /// The URL is handed to the shell, which opens it in the default browser.
        /// </summary>
        public void Launch(Uri url) => Process.Start(url.ToString());
    }
}
