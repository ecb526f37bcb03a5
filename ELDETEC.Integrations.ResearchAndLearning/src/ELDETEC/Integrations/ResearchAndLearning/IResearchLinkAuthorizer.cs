namespace ELDETEC.Integrations.ResearchAndLearning
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines methods that ping BRASAREN to preauthorize/check that an SA session is still valid.
    /// </summary>
    public interface IResearchLinkAuthorizer
    {
        /// <summary>
        /// Pre-authorizes access to an BRASAREN publication.
        /// </summary>
        /// <param name="pubIds">The publication ids.</param>
        /// <returns>
        /// A success/failure flag.
        /// </returns>
        Task<bool> PreAuthorizeAccessToPubIdAsync(params int[] pubIds);

        /// <summary>
        /// Injects a session identifier into a raw URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>
        /// An updated URL.
        /// </returns>
        Task<Uri> DecorateUrlAsync(Uri url);
    }
}
