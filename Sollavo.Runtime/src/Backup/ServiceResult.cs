using Sollavo.Core;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// Provides the result and any exception thrown in performing a backup or restoral action on an item.
    /// </summary>
    /// <typeparam name="TId">The type of the data identifier.</typeparam>
    /// <typeparam name="TValue">The type of the data returned.</typeparam>
    public class ServiceResult<TId, TValue> : ResultBase<TId, TValue> where TId : System.IComparable<TId>, System.IEquatable<TId>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceResult{TId, TValue}"/> class.
        /// </summary>
        /// <param name="id">The identity of the data.</param>
        /// <param name="action">The <see cref="ServiceAction"/> performed to backup the data.</param>
        /// <param name="result">The result of the service action on the specified data item.</param>
        public ServiceResult(TId id, ServiceAction action, Result<TValue> result)
            : this(id, string.Empty, action, result) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceResult{TId, TValue}"/> class.
        /// </summary>
        /// <param name="id">The identity of the data.</param>
        /// <param name="action">The <see cref="ServiceAction"/> performed to backup the data.</param>
        /// <param name="result">The result of the service action on the specified data item.</param>
        /// <param name="name">The name of the data backup.</param>
        public ServiceResult(TId id, string name, ServiceAction action, Result<TValue> result)
            : base(id, name, result)
        {
            // ServiceResult always passes a name through this base constructor. The shorter
            // overload passes string.Empty, so Name is never null for service results.
            Action = action;
        }

        /// <summary>
        /// Gets the <see cref="ServiceAction"/> performed.
        /// </summary>
        /// <value>The <see cref="ServiceAction"/> performed.</value>
        public ServiceAction Action { get; private set;}
    }
}
