using System;

namespace Sollavo.IntelliForms.Preferences
{
    /// <summary>
    /// Allows the custom loading of UI controls for custom PreferenceEditors
    /// </summary>
    public interface ICustomPreferenceEditorFactory
    {
        /// <summary>
        /// Creates the specified editor type.
        /// </summary>
        /// <param name="editorType">Type of the editor.</param>
        object Create(Type editorType);
    }
}
