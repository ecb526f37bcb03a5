/*
 * Plain holder pairing a drawer's display name with its numeric identifier.
 */
namespace Sollavo.Runtime.Printing.Services
{
     public class DrawerInfo
    {
        public string DrawerName
        {
            get;
            set;
        }
        public int DrawerId
        {
            get;
            set;
        }
    }
}
