using System.Threading.Tasks;

namespace ELDETEC.Integrations.ResearchAndLearning
{
    /// <summary>
    /// Defines methods that resolve a Tax Prep Partner link.
    /// </summary>
    public interface ITaxPrepPartnerResolver
    {
        /// <summary>
        /// Resolves the tax prep partner URL.
        /// </summary>
        /// <param name="taxYear">The tax year.</param>
        /// <param name="productId">The 1040 product identifier.</param>
        /// <param name="form">The form.</param>
        /// <param name="line">The line.</param>
        /// <returns>A resolved URI.</returns>
        Task<TaxPrepPartnerResolveResult> ResolveAsync(int taxYear, string productId, string form, string line);
    }
}
