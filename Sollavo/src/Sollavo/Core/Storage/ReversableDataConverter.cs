using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;


namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Defines an object that can operate as both a converter and an unconverter, where instances of input are converted to instances of type output, and vice-versa.
    /// </summary>
    /// <typeparam name="TInput">The input type.</typeparam>
    public class ReversableDataConverter<TInput> : IReversableConverter<TInput, TInput>
    {
        /// <summary>
        /// Operations run in the order they were registered.
        /// </summary>
        private readonly List<IOperation<TInput>> _convertOperations = new List<IOperation<TInput>>();
        /// <summary>
        /// Undo operations are held apart and are not derived from the convert list. To reverse a
        /// chain A then B, register the undo of B before the undo of A.
        /// </summary>
        private readonly List<IOperation<TInput>> _reconvertOperations = new List<IOperation<TInput>>();

        /// <summary>
        /// Registers an operation applied by <see cref="Convert"/>.
        /// </summary>
        /// <param name="operation">An operation applied by the converter.</param>
        public void RegisterConverter(IOperation<TInput> operation)
        {
            // Null operations are dropped silently rather than rejected, so a chain never holds a
            // null step.
            if (operation == null) return;
            _convertOperations.Add(operation);
        }

        /// <summary>
        /// Registers an operation that undoes a conversion.
        /// </summary>
        /// <param name="operation">An operation applied by the unconverter.</param>
        public void RegisterUnconverter(IOperation<TInput> operation)
        {
            // Same silent skip as RegisterConverter.
            if (operation == null) return;
            _reconvertOperations.Add(operation);
        }

        /// <summary>
        /// Converts the given input.
        /// </summary>
        /// <param name="input">The value to be converted.</param>
        /// <returns>The value of the input after applying all the operations.</returns>
        public TInput Convert(TInput input)
        {
            return Execute(input, _convertOperations);
        }

        /// <summary>
        /// Undoes the previous conversion(s), if any, using the given input.
        /// </summary>
        /// <param name="input">The value to be unconverted.</param>
        /// <returns>The value of the input after applying all the unconversion operations.</returns>
        public TInput Unconvert(TInput input)
        {
            return Execute(input, _reconvertOperations);
        }

        private static TInput Execute(TInput input, IEnumerable<IOperation<TInput>> operations)
        {
            // Each operation receives the previous operation's output. With no operations the
            // input is returned as is, for example an unchanged byte array.
            return operations == null ? input : operations.Aggregate(input, (current, operation) => operation.Execute(current));
        }
    }
}
