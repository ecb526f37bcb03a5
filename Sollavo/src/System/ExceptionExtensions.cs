namespace System
{
    using global::Sollavo.Core;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Exception extensions.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Gets inner exception specified by the generic:
        /// e.g. exception.GettInnerExceptionAs&lt;SqLiteException&gt;();
        /// </summary>
        /// <typeparam name="T">Inner Exception Type</typeparam>
        /// <param name="exception">Parent exception</param>
        /// <returns>First Instance of Exception</returns>
        public static T? GetInnerExceptionAs<T>(this Exception exception)
            where T : Exception
        {
            // These fast paths cover the exception itself and its direct inner exception before
            // the full search.
            if (exception is T t)
            {
                return t;
            }

            if (exception.InnerException is T innerException)
            {
                return innerException;
            }

            // The search is breadth-first. An aggregate contributes all of its flattened inner
            // exceptions and any other exception contributes its single inner one, so the match
            // nearest the top is returned.
            var exceptionQueue = new Queue<Exception>();
            exceptionQueue.Enqueue(exception);
            while (exceptionQueue.Count > 0)
            {
                exception = exceptionQueue.Dequeue();
                if (exception is T localException)
                {
                    return localException;
                }

                if (exception is AggregateException aggregateEx)
                {
                    foreach (var innerEx in aggregateEx.Flatten().InnerExceptions)
                    {
                        exceptionQueue.Enqueue(innerEx);
                    }
                }
                else if (exception.InnerException != null)
                {
                    exceptionQueue.Enqueue(exception.InnerException);
                }
            }

            // Null is returned when no exception in the tree is a T.
            return null;
        }

        /// <summary>
        /// Decorate an exception with additional information about the state of the machine, the
        /// current thread, and a hash of the stack.
        /// </summary>
        /// <param name="exception">Exception to decorate.</param>
        /// <returns>Decorated exception, which can be automatically sent.</returns>
        public static Exception DecorateException(this Exception exception)
        {
            var ex = exception;

            // If the data dictionary already has the given value, this exception has already been decorated, so skip it and return.
            var dictionary = ex.Data;
            // The machine-name key marks an exception as already decorated. Returning early
            // matters because Data.Add throws on a duplicate key.
            if (dictionary.Contains("env.machinename"))
            {
                return exception;
            }

            // Get system context information.
            dictionary.Add("env.machinename", EnvironmentEx.GetMachineName());
            dictionary.Add("env.threadidentity", EnvironmentEx.GetThreadIdentity());
            dictionary.Add("env.windowsidentity", EnvironmentEx.GetWindowsIdentity());
            // skipFrames counts from GetAssemblyName's own frame, so 1 names the method that
            // called it; inlining can shift which frame that is.
            dictionary.Add("env.assembly.fullname", GetAssemblyName(1));
            dictionary.Add("env.appdomain.name", AppDomain.CurrentDomain.FriendlyName);
            dictionary.Add("env.managedthreadid", EnvironmentEx.GetManagedThreadId());

            // Add information to every exception in case the top-level one gets wrapped, etc.
            while (ex != null)
            {
                // Every level of the chain gets the hash keys, so they survive if only an inner
                // exception is kept. The values are always computed from the top-level exception.
                var exceptionDictionary = ex.Data;

                // An inner exception that was decorated earlier already carries hashes for itself
                // and its own chain.
                if (exceptionDictionary.Contains("hash.stack"))
                {
                    break;
                }

                // StackTrace is null for an exception that was never thrown; ComputeHash treats
                // null as the empty string.
                exceptionDictionary.Add("hash.stack", ComputeHash(exception.StackTrace));
                exceptionDictionary.Add("hash.message", ComputeHash(exception.Message));
                exceptionDictionary.Add("hash.stack.full", GetFullHash(exception));

                ex = ex.InnerException;
            }

            // The extension method returns the decorated exception to make it easier to rethrow.
            return exception;
        }

        /// <summary>
        /// Gets the name of the method that is assumed to have generated the exception
        /// </summary>
        private static string GetAssemblyName(int skipFrames)
        {
            // This is not guaranteed to be correct because of tail-calling, etc.
            try
            {
                // Any failure, such as no frame at that depth or no method, gives a marker string
                // so that decoration itself never throws from here.
                return new StackFrame(skipFrames).GetMethod().Module.Assembly.FullName;
            }
            catch (Exception)
            {
                return "Error: <ExceptionWhileResolvingAssemblyName>";
            }
        }

        /// <summary>
        /// Concatenates the stack traces down the InnerException chain, without aggregate branches,
        /// so wrapping or rethrowing changes the result.
        /// </summary>
        private static string GetFullHash(Exception ex)
        {
            StringBuilder st = new();

            while (ex != null)
            {
                st.Append(ex.StackTrace);
                ex = ex.InnerException;
            }

            return ComputeHash(st.ToString());
        }

        private static string ComputeHash(string? value)
        {
            // ASCII encoding turns every non-ASCII char into '?', so texts that differ only in
            // such chars hash the same.
            var bytes = Encoding.ASCII.GetBytes(value ?? string.Empty);
            byte[] hash;
            using (var sha1 = new SHA1Managed())
            {
                hash = sha1.ComputeHash(bytes);
            }

            var builder = new StringBuilder();
            foreach (var b in hash)
            {
                // Lowercase hex with two digits per byte, so a 20-byte SHA-1 hash gives 40
                // characters.
                builder.AppendFormat(CultureInfo.InvariantCulture, "{0:x2}", b);
            }

            return builder.ToString();
        }
    }
}
