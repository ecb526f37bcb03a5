/*
 * Provides a growable stack of evaluation items whose checks throw InvalidOperationException when
 * more items are asked for than it holds.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Formulas.Evaluation
{
    /// <summary>
    /// Array-backed evaluation stack; AsArguments exposes the top items in push order without
    /// popping them.
    /// </summary>
    public class FormulaEvaluationStack<TStackItem> : IFormulaEvaluationStack<TStackItem>
    {
        /// <summary>
        /// The stack starts with room for 16 items and doubles when full, so the 17th push grows it
        /// to 32.
        /// </summary>
        private TStackItem[] _items = new TStackItem[16];
        private int _count;

        public bool Empty
        {
            get { return _count == 0; }
        }

        public TStackItem Pop()
        {
            if (_count == 0)
            {
                throw new InvalidOperationException("The evaluation stack is empty.");
            }
            TStackItem item = _items[--_count];
            // The vacated slot is reset so the stack keeps no reference to a popped item.
            _items[_count] = default(TStackItem);
            return item;
        }

        public void Push(TStackItem v)
        {
            if (_count == _items.Length)
            {
                Array.Resize(ref _items, _items.Length * 2);
            }
            _items[_count++] = v;
        }

        public void PopMultiple(int count)
        {
            // The check runs before any slot is cleared, so a failing call leaves the stack
            // unchanged; a zero or negative count clears nothing.
            if (count > _count)
            {
                throw new InvalidOperationException("The evaluation stack holds fewer items than requested.");
            }
            for (int i = 0; i < count; ++i)
            {
                _items[--_count] = default(TStackItem);
            }
        }

        public IList<TStackItem> Peek(int count)
        {
            if (count > _count)
            {
                throw new InvalidOperationException("The evaluation stack holds fewer items than requested.");
            }
            var result = new TStackItem[count];
            // The top items are copied into a new array, bottom first: with items a, b, c and a
            // count of 2, the result is b, c.
            Array.Copy(_items, _count - count, result, 0, count);
            return result;
        }

        public FunctionArguments<TStackItem> AsArguments(int count)
        {
            if (count > _count)
            {
                throw new InvalidOperationException("The evaluation stack holds fewer items than requested.");
            }
            // The arguments are given the backing array with a start index; with 5 items and a
            // count of 2, they start at index 3.
            return new FunctionArguments<TStackItem>(_items, _count - count, count);
        }
    }

    /// <summary>
    /// Thrown while evaluating a formula; FormulaEvaluator turns it into an invalid-value error.
    /// </summary>
    public class FormulaEvaluationException : Exception
    {
        public FormulaEvaluationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
