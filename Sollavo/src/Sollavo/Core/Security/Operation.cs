/*
 * Models a security operation with a private numeric id and a name, built through a static
 * factory.
 */
namespace SOLLAVO.Core.Security
{
    public class Operation
    {
        private int _IdOperation;
        private string _Name;

        public static Operation GetOperation(string idOperation)
        {
            return new Operation();
        }
    }
}
