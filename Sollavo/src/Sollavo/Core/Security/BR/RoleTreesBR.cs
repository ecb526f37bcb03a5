/*
 * Declares a ServiceBase subclass that adds nothing but an empty constructor.
 */
namespace SOLLAVO.Core.Security.BR
{
    public class RoleTreesBR : SOLLAVO.Core.BR.ServiceBase
    {
        public RoleTreesBR()
        {
        }
    }
}
