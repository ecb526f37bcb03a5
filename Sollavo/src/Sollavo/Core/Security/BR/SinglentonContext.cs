using System.Linq.Expressions;
using SOLLAVO.Core.Security.BusinessObjects;
namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Each thread has its own EF context through Instance, as a context is not thread-safe.
    /// </summary>
    public class SinglentonContext
    {
        public static EFContext Instance
        {
            get
            {
                 // Created lazily on this thread's first use and then reused on it.
                 if (context == null)
                  context = new EFContext();
                 return context;
            }
        }

        public static EFContext RenewInstance()
        {            
            // Replaces this thread's context for its later callers of Instance.
            context = new EFContext();
            return context;
        }

        [System.ThreadStatic]
        private static EFContext context;

        public static EFContext NewInstance
        {
            get
            {
                 // Returns a separate context on every read, never the shared one.
                 return new EFContext();
            }
        }

    }
}
