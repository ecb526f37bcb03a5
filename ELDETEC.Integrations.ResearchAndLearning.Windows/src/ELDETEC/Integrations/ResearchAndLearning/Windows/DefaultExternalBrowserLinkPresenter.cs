using System;
using System.Diagnostics;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public class DefaultExternalBrowserLinkPresenter : IResearchLinkPresenter
    {
        /// <summary>
        /// The URL is handed to the shell, which opens it in the default browser (on .NET the shell
        /// is only used when asked for).
        /// </summary>
        public void Launch(Uri url) => Process.Start(new ProcessStartInfo(url.ToString()) { UseShellExecute = true });
    }
}
