namespace ELDETEC.Integrations.ResearchAndLearning
{
    /// <summary>
    /// Defines methods that operate on SA settings.
    /// </summary>
    public interface IResearchAndLearningInteractionProvider
    {
        /// <summary>
        /// Gets the current settings instance.
        /// </summary>
        /// <value>
        /// The settings.
        /// </value>
        IResearchAndLearningSettings Settings { get; }

        /// <summary>
        /// Shows the settings dialog.
        /// </summary>
        void ShowSettingsDialog();

        /// <summary>
        /// Gets a value indicating whether the back-end API requires TPP subscription.
        /// </summary>
        bool RequiresTppSubscription { get; }

        /// <summary>
        /// Gets the brand to use in UX.
        /// </summary>
        string Brand { get; }

        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        /// <value>
        /// The client identifier.
        /// </value>
        string ClientId { get; }
    }
}
