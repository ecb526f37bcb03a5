using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Prism.Events;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Event args for a request to duplicate a return. Event handlers are responsible for processing the
    /// request and updating the properties of this object. Sequential handlers should check if Cancel is <c>true</c>
    /// and return if so.
    /// </summary>
    public class DuplicateReturnEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Gets the descriptor of the return to be duplicated (the original return).
        /// </summary>
        public IFormsetDescriptor FormsetDescriptor { get; private set; }

        /// <summary>
        /// Gets or sets the disposable to be done upon complete (or failure) of the duplication, intended
        /// for cleanup of state management, i.e. showing/hiding progress bars/spinners, etc. Typically
        /// the handler of the Started event will add its own IDisposable to this composite disposable.
        /// </summary>
        public CompositeDisposable OnDuplicateComplete { get; private set; }

        /// <summary>
        /// Gets a collection of funcs to be executed as soon as some handler has produced an original
        /// version of the new return. The returned value of each func indicates whether or not to keep the
        /// value of Cancel to execute further handlers, otherwise the current handler is also canceled.
        /// </summary>
        public ICollection<Func<FormsetId, IFormsetData, bool>> ExecuteOnDuplicating { get; private set; }

        /// <summary>
        /// Constructs an instance with the specified descriptor as a starting point. Suitable for
        /// cancelation with no further action.
        /// </summary>
        /// <param name="descriptor">The descriptor to use as a starting point.</param>
        public DuplicateReturnEventArgs(IFormsetDescriptor descriptor)
        {
            // Starts uncancelled so the first handler runs; later handlers should return once any
            // handler sets Cancel.
            Cancel = false;
            // Descriptor of the original return; it is only set here, so handlers cannot replace
            // it.
            FormsetDescriptor = descriptor;
            // Handlers add their cleanup, such as hiding progress, to this composite, and it is
            // disposed once duplication finishes or fails.
            OnDuplicateComplete = new CompositeDisposable();
            // Starts empty; handlers add callbacks that run once a copy of the new return exists,
            // and a callback returning false also cancels the current handler.
            ExecuteOnDuplicating = new List<Func<FormsetId, IFormsetData, bool>>();
        }
    }
}
