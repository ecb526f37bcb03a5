/*
 * Registers the alert download types in the Unity container. The resource provider gets its local
 * cache folder, version file name, resource name, resolved server info and timeout setting. A
 * single shared updater gets that provider and the same resource name.
 */
using System.IO;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Metadata;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Download;
using Unity;
using Unity.Lifetime;

namespace Sollavo.Intelliforms.Alerts
{
    public class AlertsExtension : IntelliFormsContainerExtension
    {
        private const string ApplicationAlertsFileName = "Alert.xml";
        private const string ApplicationAlertsVersionFileName = "AlertVersion.xml";

        protected override void Initialize()
        {
            // Requires IUserProfilesConfiguration to be registered before this extension
            // initializes.
            var path = Container.Resolve<IUserProfilesConfiguration>().Path;
            var folder = "Alerts";

            // The cache folder is the user profiles path, then Alerts, then the product year, so
            // each product year keeps its own downloaded copy.
            var applicationAlertsPath = Path.Combine(path, folder, ApplicationConstants.ProductYear.ToString());

            Container.RegisterType<AlertMessagesResourceProvider>(new Unity.Injection.InjectionConstructor(
                applicationAlertsPath,
                ApplicationAlertsVersionFileName,
                ApplicationAlertsFileName,
                new Unity.Injection.ResolvedParameter<IServerInfo>(),
                Properties.Settings.Default.AlertsTimeout));

            Container.RegisterType<IAlertsMessageUpdater, AlertsMessageUpdater>(new ContainerControlledLifetimeManager(), new Unity.Injection.InjectionConstructor(
                new Unity.Injection.ResolvedParameter<AlertMessagesResourceProvider>(),
                ApplicationAlertsFileName));
        }
    }
}
