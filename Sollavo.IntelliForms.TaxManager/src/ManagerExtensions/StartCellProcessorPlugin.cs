/*
 * When a client is opened, creates a start-cell processor for the opened formset through the
 * injected factory and returns it as the disposable that ends it. The work is synchronous, and the
 * result is wrapped in an already-completed task.
 */
namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions {
    #region Using Directives

    using System;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;
    using BaseModels.Interfaces.Forms;
    using Infrastructure.Interfaces.Processors;

    #endregion

    [Export(typeof (IClientOpenedProcessor))]
    public class StartCellProcessorPlugin : IClientOpenedProcessor {
        #region Fields

        private readonly IIfStartCellProcessorFactory _startCellProcessorFactory;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public StartCellProcessorPlugin(IIfStartCellProcessorFactory startCellProcessorFactory) {
            _startCellProcessorFactory = startCellProcessorFactory;
        }

        #endregion

        #region Interface Implementations

        #region IClientOpenedProcessor

        public Task<IDisposable> ProcessAsync(IIfFormsetViewModel formsetViewModel) {
            // Create runs before Task.FromResult, so an exception from it is thrown straight to
            // the caller rather than returned as a faulted task.
            return Task.FromResult<IDisposable>(_startCellProcessorFactory.Create(formsetViewModel));
        }

        #endregion

        #endregion
    }
}
