using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// Chaining of <see cref="Result{T}"/> values, as the functions that resolve several arguments
    /// one after the other use it.
    /// </summary>
    public static class ResultExtensions
    {
        /// <summary>
        /// Runs the next step on the value of a success; a failure is passed on with its reason.
        /// </summary>
        public static Result<TOut> Bind<T, TOut>(this Result<T> result, Func<T, Result<TOut>> next)
        {
            if (result.IsFailure)
            {
                return Result.Failure<TOut>(result.Exception, result.Reason);
            }

            return next(result.Value);
        }

        /// <summary>
        /// One result for a whole sequence: the values of all of them when each one succeeded,
        /// otherwise the first failure.
        /// </summary>
        public static Result<IEnumerable<T>> ToResult<T>(this IEnumerable<Result<T>> results)
        {
            var values = new List<T>();
            foreach (var result in results)
            {
                if (result.IsFailure)
                {
                    return Result.Failure<IEnumerable<T>>(result.Exception, result.Reason);
                }

                values.Add(result.Value);
            }

            return Result.Success<IEnumerable<T>>(values);
        }
    }

    /// <summary>
    /// Helpers on sequences of numbers taken from several ranges at once.
    /// </summary>
    public static class DoubleSequenceExtensions
    {
        /// <summary>
        /// Turns a sequence of rows into a sequence of columns: the n-th output holds the n-th item
        /// of each input, in input order. A shorter input has nothing in the columns past its end.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Transpose<T>(this IEnumerable<IEnumerable<T>> rows)
        {
            var lists = rows.Select(r => r.ToList()).ToList();
            var count = lists.Count == 0 ? 0 : lists.Max(l => l.Count);
            for (var i = 0; i < count; i++)
            {
                var index = i;
                yield return lists.Where(l => index < l.Count).Select(l => l[index]).ToList();
            }
        }

        /// <summary>
        /// The product of all the numbers; 1 for an empty sequence.
        /// </summary>
        public static double Product(this IEnumerable<double> values)
        {
            return values.Aggregate(1.0, (product, value) => product * value);
        }
    }
}
