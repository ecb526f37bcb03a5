/*
 * Registers the research-and-learning services in the Unity container, each with a
 * container-controlled lifetime so every resolve returns one shared instance. It chooses the
 * subscription authorizer implementation from an application setting. It also layers the link
 * builder so that an authorizing builder wraps a plain one.
 */
using Sollavo.IntelliForms.Infrastructure;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.Windows;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class IntelliConnectExtension : IntelliFormsContainerExtension
    {
        protected override void Initialize()
        {
            // The options are read once during initialization and injected as a fixed value into
            // the inner builder.
            var options = ResearchLinkBuilderOptions.FromSettings();

            Container.RegisterType<IResearchLinkSettingsProvider, ResearchLinkSettingsProvider>(new ContainerControlledLifetimeManager());

            // Picks the Scion or the OneId authorizer. Either factory resolves the settings
            // provider lazily, on the first resolve of the authorizer rather than at registration
            // time.
            if (Properties.Settings.Default.UseScionForResearchAndLearning)
            {
                Container.RegisterType<ISubscriptionResearchLinkAuthorizer>(new ContainerControlledLifetimeManager(),
                    new InjectionFactory(c =>
                        ScionSubscriptionResearchLinkAuthorizer.FromSettings(c.Resolve<IResearchLinkSettingsProvider>())));
            }
            else
            {
                Container.RegisterType<ISubscriptionResearchLinkAuthorizer>(new ContainerControlledLifetimeManager(),
                    new InjectionFactory(c =>
                        OneIdSubscriptionResearchLinkAuthorizer.FromSettings(c.Resolve<IResearchLinkSettingsProvider>())));
            }

            Container.RegisterType<ITaxPrepPartnerResolver>(new ContainerControlledLifetimeManager(), new InjectionFactory(c => SmartChartsResolver.FromSettings()));

            // The plain ResearchLinkBuilder is registered under the name "inner". The unnamed
            // default registration wraps it in AuthorizingResearchLinkBuilder together with the
            // authorizer, so resolving IResearchLinkBuilder without a name yields the authorizing
            // wrapper.
            Container.RegisterType<IResearchLinkBuilder, ResearchLinkBuilder>("inner", new ContainerControlledLifetimeManager(), new InjectionConstructor(new InjectionParameter<ResearchLinkBuilderOptions>(options), new ResolvedParameter<ITaxPrepPartnerResolver>()));
            Container.RegisterType<IResearchLinkBuilder, AuthorizingResearchLinkBuilder>(new ContainerControlledLifetimeManager(), new InjectionConstructor(new ResolvedParameter<IResearchLinkBuilder>("inner"), new ResolvedParameter<ISubscriptionResearchLinkAuthorizer>()));
            Container.RegisterType<IResearchLinkPresenter, DefaultExternalBrowserLinkPresenter>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IResearchViewModelFactory, ResearchViewModelFactory>(new ContainerControlledLifetimeManager());
        }
    }
}
