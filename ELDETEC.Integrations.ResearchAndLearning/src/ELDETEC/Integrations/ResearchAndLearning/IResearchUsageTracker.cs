namespace ELDETEC.Integrations.ResearchAndLearning
{
    using System.Threading.Tasks;

    /// <summary>
    /// Defines methods that track usage of features within pieces that leverage SA.
    /// </summary>
    public interface IResearchUsageTracker
    {
        /// <summary>
        /// Tracks usage of the specified feature.
        /// </summary>
        /// <param name="feature">The feature.</param>
        Task TrackUsageAsync(string feature);
    }
}
