using Sollavo.Core;
using System;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// The common base class used to create service results.
    /// </summary>
    /// <typeparam name="TId">The type of the identifier of the backup item relating to the result.</typeparam>
    /// <typeparam name="TValue">The type of the value of the result.</typeparam>
    public class ResultBase<TId, TValue> : IResult<TId, TValue> where TId : IComparable<TId>, IEquatable<TId>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultBase{TId,TValue}"/> class.
        /// </summary>
        /// <param name="id">The identifier of the backup item relating to the result.</param>
        /// <param name="result">The result or exception thrown when performing an action on the item.</param>
        public ResultBase(TId id, Result<TValue> result)
        {
            Id = id;
            Result = result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultBase{TId,TValue}"/> class.
        /// </summary>
        /// <param name="id">The identifier of the backup item relating to the result.</param>
        /// <param name="name">The name of the backup item relating to the result.</param>
        /// <param name="result">The result or exception thrown when performing an action on the item.</param>
        public ResultBase(TId id, string name, Result<TValue> result) : this(id, result)
        {
            // Name is only set by this constructor. Results built with the shorter constructor
            // keep a null Name.
            Name = name;
        }

        /// <summary>
        /// Gets the identity of the data.
        /// </summary>
        /// <value>The identity of the data.</value>
        public TId Id { get; private set; }

        /// <summary>
        /// Gets the result of the service action on the specified data item.
        /// </summary>
        /// <value>The result of the service action on the specified data item.</value>
        public Result<TValue> Result { get; private set; }

        /// <summary>
        /// Gets the name of the data.
        /// </summary>
        /// <value>The name of the data.</value>
        public string Name { get; private set; }
    }
}
