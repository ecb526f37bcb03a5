using System;

namespace Sollavo.Core.Functional
{
    /// <summary>
    /// Partial application helpers that fix the trailing arguments of an Action and leave the first
    /// one open.
    /// </summary>
    public static class CurryEx
    {
        /// <summary>
        /// Partial application (currying) is the process of preloading a function with some, but not all of its arguments.
        /// The result of a partial application is a new function with fewer arguments, whose behavior is determined by the 
        /// fixed values of the arguments that were partially applied.
        /// </summary>
        /// <typeparam name="T">Type of function argument</typeparam>
        /// <typeparam name="T2">Type of 2nd function argument.</typeparam>
        /// <param name="action">The action/function/procedure to apply the curry to.</param>
        /// <param name="arg2">The 2nd argument to the source function.</param>
        public static Action<T> Curry <T, T2>(Action<T, T2> action, T2 arg2)
        {
            // arg2 is captured once when Curry runs, and every call passes that same value. A null
            // action fails only when the result is invoked. Curry((int a, string b) => ...,
            // "x")(5) calls action(5, "x").
            return arg => action.Invoke(arg, arg2);
        }

        /// <summary>
        /// Partial application (currying) is the process of preloading a function with some, but not all of its arguments.
        /// The result of a partial application is a new function with fewer arguments, whose behavior is determined by the 
        /// fixed values of the arguments that were partially applied.
        /// </summary>
        /// <typeparam name="T">Type of function argument</typeparam>
        /// <typeparam name="T2">Type of 2nd function argument.</typeparam>
        /// <typeparam name="T3">Type of 3rd function argument</typeparam>
        /// <param name="action">The action/function/procedure to apply the curry to.</param>
        /// <param name="arg2">The 2nd argument to the source function.</param>
        /// <param name="arg3">The third argument to the source function.</param>
        public static Action<T> Curry<T, T2, T3>(Action<T, T2, T3> action, T2 arg2, T3 arg3)
        {
            // Same as the two-argument form with two fixed values: Curry(f, 2, 3)(1) calls f(1, 2,
            // 3).
            return arg => action.Invoke(arg, arg2, arg3);
        }
    }
}
