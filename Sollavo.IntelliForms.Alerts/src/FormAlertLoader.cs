/*
 * Opens the form alerts file FAlert.xml, in the Alerts folder under user profiles, for reading.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IFormAlertLoader))]
    public class FormAlertLoader: IFormAlertLoader
    {
        private const string FormAlertsFileName = "FAlert.xml";
        private readonly PathProvider _pathProvider;
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        [ImportingConstructor]
        public FormAlertLoader(PathProvider pathProvider)
        {
            _pathProvider = pathProvider;
        }

        /// <summary>
        /// Logs and returns null when the folder lookup or the open fails, for instance when the
        /// file does not exist yet. A returned stream belongs to the caller, which must dispose it.
        /// </summary>
        public Stream LoadFormAlertFile()
        {
            try
            {
                var path = _pathProvider.GetPath(new PathDescriptor(PathClassifications.UserProfiles, "Alerts"));
                var fullPath = Path.Combine(path.FullName, FormAlertsFileName);
                return File.Open(fullPath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Error when trying to load the form alerts file", ex);
                return null;
            }
        }
    }
}
