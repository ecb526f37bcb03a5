namespace ELDETEC.Integrations.ResearchAndLearning
{
    /// <summary>
    /// Defines methods that provide the current tax prep partner mode.
    /// </summary>
    public interface ITppModeProvider
    {
        /// <summary>
        /// Gets the TPP mode.
        /// </summary>
        /// <returns>The TPP mode.</returns>
        string GetTppMode();
    }
}
