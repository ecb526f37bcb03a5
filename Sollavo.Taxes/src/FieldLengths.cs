/*
 * Holds fixed character counts for common name, identifier, address and contact fields. They are
 * static readonly values, which callers read at run time instead of having them copied in at
 * compile time as constants would be.
 */
namespace Sollavo.Taxes
{
    public static class FieldLengths
    {
        public static readonly int Name = 50;
        public static readonly int EIN = 11;
        public static readonly int NMCRSID = 11;
        public static readonly int CareOfName = 30;
        public static readonly int Address = 50;
        public static readonly int City = 30;
        public static readonly int State = 2;
        public static readonly int Zip = 10;
        public static readonly int Phone = 20;
        public static readonly int Fax = 20;
        public static readonly int Email = 50;
        public static readonly int StateId = 17;
        public static readonly int PreparerId = 11;
        public static readonly int FullName = 35;
    }


}
