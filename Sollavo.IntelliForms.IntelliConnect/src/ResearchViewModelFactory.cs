/*
 * Creates research view models from the imported link builder, presenter and authorizer. Each one
 * gets a fresh interaction provider built from the preferences and item handler.
 */
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using System;
using System.ComponentModel.Composition;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.Windows;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class ResearchViewModelFactory : IResearchViewModelFactory
    {
        private readonly IPreferenceRepository _preferences;
        private readonly IResearchLinkBuilder builder;
        private readonly IResearchLinkPresenter presenter;
        private readonly ISubscriptionResearchLinkAuthorizer authorizer;
        private readonly IItemHandler _itemHandler;

        [ImportingConstructor]
        public ResearchViewModelFactory(IPreferenceRepository preferences, IItemHandler itemHandler, IResearchLinkBuilder builder, IResearchLinkPresenter presenter, ISubscriptionResearchLinkAuthorizer authorizer)
        {
            this.authorizer = authorizer;
            this.presenter = presenter;
            this.builder = builder;
            _preferences = preferences;
            _itemHandler = itemHandler;
        }

        /// <summary>
        /// Each call returns a new view model with its own interaction provider. The builder,
        /// presenter and authorizer instances are shared by every view model this factory creates,
        /// and the fixed URI is passed as the last argument.
        /// </summary>
        public ResearchAndLearningViewModel Create()
        {
            return new ResearchAndLearningViewModel(builder, presenter, authorizer, new ResearchAndLearningInteractionProvider(_preferences, _itemHandler), new Uri("https://www.research-portal.example/research-upgrade/"));
        }
    }
}
