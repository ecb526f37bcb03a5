/*
 * Declares a class whose only member is an empty public constructor.
 */
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.BR
{
    public class MyCompanyChangeBR
    {
        public MyCompanyChangeBR()
        {
        }
    }
}
