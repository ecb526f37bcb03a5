using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.TaxManager.PrintAlignment
{
    /// <summary>
    /// An object which indicates that it is capable of saving its
    /// print alignment settings out to the form XML tree.
    /// </summary>
    public interface IPrintAlignmentSaver
    {
        /// <summary>
        /// Saves the print alignment data from the form to
        /// the <see cref="IForm"/>'s XML tree, <see cref="IForm.Node"/>.
        /// Note: if no document is present in the instance, then
        /// <see cref="InvalidOperationException"/> should be thrown.
        /// </summary>
        /// <param name="form">The form to save.</param>
        public void Save(IForm form);
    }
}
