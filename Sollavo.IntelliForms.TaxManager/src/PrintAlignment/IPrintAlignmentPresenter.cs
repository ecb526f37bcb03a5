using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.TaxManager.PrintAlignment
{
    /// <summary>
    /// The presenter used to handle the print alignment
    /// user interface.
    /// </summary>
    public interface IPrintAlignmentPresenter
    {
        /// <summary>
        /// Makes adjustments to the forms' print alignment
        /// settings as the user indicates.
        /// </summary>
        /// <param name="cancellationToken">
        /// An optional token that can be used to signal a cancellation
        /// request.
        /// </param>
        /// <returns>
        /// A task which completes when the operation is complete.
        /// </returns>
        public Task MakeAdjustmentsAsync(CancellationToken? cancellationToken);

        /// <summary>
        /// Resumes the operation of a previously suspended presenter.
        /// </summary>
        public void Resume();
    }
}
