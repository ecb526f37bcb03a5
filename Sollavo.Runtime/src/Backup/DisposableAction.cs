using System;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// A convenience wrapper around <see cref="IDisposable"/> to execute an action upon disposal.
    /// </summary>
    internal class DisposableAction : IDisposable
    {
        /// <summary>
        /// The <see cref="Action"/> to perform when <see cref="Dispose"/> is called.
        /// </summary>
        private readonly Action _a;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisposableAction"/> class.
        /// </summary>
        /// <param name="a">The <see cref="Action"/> to perform when <see cref="Dispose"/> is called.</param>
        internal DisposableAction(Action a)
        {
            // A null action is accepted here; Dispose then throws NullReferenceException, because
            // nothing checks it.
            _a = a;
        }

        /// <summary>
        /// Performs the <see cref="Action"/> passed into the constructor.
        /// </summary>
        public void Dispose()
        {
            // Each Dispose call runs the action again. Nothing guards against a second call, so
            // the action must tolerate being repeated.
            _a();
        }
    }
}
