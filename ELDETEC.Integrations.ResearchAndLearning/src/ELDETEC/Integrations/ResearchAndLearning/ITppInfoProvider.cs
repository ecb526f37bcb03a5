namespace ELDETEC.Integrations.ResearchAndLearning
{
    /// <summary>
    /// Defines methods that retrieve info about TPP link information.
    /// </summary>
    public interface ITppInfoProvider
    {
        /// <summary>
        /// Gets the name of the form.
        /// </summary>
        string FormName { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets the line number.
        /// </summary>
        string LineNumber { get; }

        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Gets the pub identifier.
        /// </summary>
        string PubId { get; }

        /// <summary>
        /// Gets the year.
        /// </summary>
        string Year { get; }
    }
}
