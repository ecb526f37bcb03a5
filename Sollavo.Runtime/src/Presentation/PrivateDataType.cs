/*
 * Kinds of private data, from None (0) through General, IDNum, Date and AcctNum (4).
 */
namespace Sollavo.Runtime.Presentation
{

    public enum PrivateDataType
    {
        None = 0,
        General = 1,
        IDNum = 2,
        Date = 3,
        AcctNum = 4
    }

}
