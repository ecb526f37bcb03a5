namespace System
{
    using System.Security;
    using System.Security.Principal;
    using System.Threading;

    /// <summary>
    /// Implements common EnvironmentEx type behavoirs, except with more permissive argument types.
    /// </summary>
    /// <remarks>
    /// There are a few utilities that throw SEcurityExceptions in partially trusted scenarios.  
    /// </remarks>
    public static class EnvironmentEx
    {
        /// <summary>
        /// Retreives the current machine or "Permission Denied" if user lacks acces.
        /// </summary>
        /// <returns>string</returns>
        public static string GetMachineName()
        {
            // Under partial trust these properties can throw SecurityException; a fixed
            // placeholder is returned so that diagnostic code does not fail while it gathers
            // context.
            try
            {
                return Environment.MachineName;
            }
            catch (SecurityException)
            {
                return "Permission Denied";
            }
        }

        /// <summary>
        /// Gets the identity of the current thread's principal.
        /// </summary>
        /// <returns>Identity, or "Permission Denied"</returns>
        public static string GetThreadIdentity()
        {
            try
            {
                // Only SecurityException is caught here; any other exception propagates to the
                // caller.
                return Thread.CurrentPrincipal.Identity.Name;
            }
            catch (SecurityException)
            {
                return "Permission Denied";
            }
        }

        /// <summary>
        /// Gets the current Thread's managed ID or -1 if permission denied.
        /// </summary>
        /// <returns>int</returns>
        public static int GetManagedThreadId()
        {
            try
            {
                return Thread.CurrentThread.ManagedThreadId;
            }
            catch (SecurityException)
            {
                // Real managed thread ids are positive, so -1 marks the denied case without
                // ambiguity.
                return -1;
            }
        }

        /// <summary>
        /// Gets the name of the interactive user or compnale servic identity
        /// </summary>
        public static string GetWindowsIdentity()
        {
            try
            {
                var ident = WindowsIdentity.GetCurrent();
                // A null identity gets its own marker so it is not confused with the
                // permission-denied text.
                return ident == null ? "<UnknownIdentity>" : ident.Name;
            }
            catch (SecurityException)
            {
                return "Permission Denied";
            }
        }
    }
}
