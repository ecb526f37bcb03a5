namespace Sollavo.UI.Wpf
{
    using System.ComponentModel;

    /// <summary>
    /// This defines an object that exposes its properties as editable.
    /// </summary>
    public interface IEditablePropertiesObject : IEditableObject
    {
        /// <summary>
        /// This indicates that a specific property will begin having its value edited.
        /// </summary>
        /// <param name="property">The property that will begin being edited.</param>
        void BeginPropertyEdit(string property);

        /// <summary>
        /// This indicates that a specific property is no longer being edited.
        /// </summary>
        /// <param name="property">The property that will stop being edited.</param>
        void EndPropertyEdit(string property);
    }
}
