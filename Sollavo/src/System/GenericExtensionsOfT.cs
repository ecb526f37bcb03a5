namespace System
{
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Object extension methods.
    /// </summary>
    public static class GenericExtensionsOfT
    {
        /// <summary>
        /// Tests whether an object is not null.
        /// </summary>
        /// <typeparam name="T">A class implementing any <see cref="Type"/>.</typeparam>
        /// <param name="obj">An object instance for this context.</param>
        /// <returns>True if object is not null, else false.</returns>
        public static bool NotNullPredicate<T>(this T? obj)
            where T : class
        {
            // Can be passed as a method group, as in Where(NotNullPredicate), or called on the
            // object itself.
            return obj != null;
        }

        /// <summary>
        /// Tests whether an object is null.
        /// </summary>
        /// <typeparam name="T">A class implementing any <see cref="Type"/> .</typeparam>
        /// <param name="obj">An object instance for this context.</param>
        /// <returns>True if object is null, else false.</returns>
        public static bool IsNullPredicate<T>(T? obj)
            where T : class
        {
            return obj == null;
        }

        /// <summary>
        /// Pipes the target into the action.  Used to avoid anonymous
        /// variables.  In some ways, an alternate form of Let(...).
        /// </summary>
        /// <typeparam name="T">A class implementing any <see cref="Type"/>.</typeparam>
        /// <param name="target">The object being passed into the specified action.</param>
        /// <param name="action">The action to invoke.</param>
        /// <returns>The target instance after the action as been invoked.</returns>
        public static T Tap<T>(this T target, Action<T> action)
        {
            // The action runs only for its side effects, and the same target is returned. A
            // value-type target reaches the action as a copy, so changes the action makes to it
            // are not in the return value.
            action(target);
            return target;
        }

        /// <summary>
        /// Wraps the <see cref="Tap{T}"/> method with null safety.
        /// </summary>
        /// <typeparam name="T">A class implementing any <see cref="Type"/>.</typeparam>
        /// <param name="target">The object being passed into the specified action.</param>
        /// <param name="action">The action to invoke.</param>
        /// <returns>The target instance after the action as been invoked.</returns>
        public static T? TapSafe<T>(this T? target, Action<T> action)
            where T : class
        {
            // A null target skips the action and returns null.
            return target != null
                   ? target.Tap(action)
                   : target;
        }
    }
}
