/*
 * An Equals rule preset to compare against true; Value remains settable.
 */
using System.Linq.Expressions;
using System.Windows;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    public class IsTrue : Equals
    {
        public IsTrue()
        {
            Value = true;
        }
    }
}
