using System.Linq.Expressions;
using SOLLAVO.Core.Security.BusinessObjects;
namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// One EF context is shared by every caller through Instance.
    /// </summary>
    public class SinglentonContext
    {
        public static EFContext Instance
        {
            get
            {
                 // Created lazily on first use and then reused.
                 if (context == null)
                  context = new EFContext();
                 return context;
            }
        }

        public static EFContext RenewInstance()
        {            
            // Replaces the shared context for all later callers of Instance.
            context = new EFContext();
            return context;
        }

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
