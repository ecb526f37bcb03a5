/*
 * Accepts any text for any cell, so no key input is rejected.
 */
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class DefaultKeyProcessingServices : IKeyProcessingServices
    {
        public bool IsValid(ICell cell, string text)
        {
            return true;
        }
    }
}
