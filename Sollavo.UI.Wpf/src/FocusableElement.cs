using System;

namespace Sollavo.UI.Wpf
{
    /// <summary>
    /// Describes the element that should take keyboard focus when key events reach a window
    /// whose focus sits nowhere in particular (see FocusableElementManager).
    /// </summary>
    public class FocusableElement
    {
        /// <summary>
        /// Gives the element focus; true when it took it.
        /// </summary>
        public Func<bool> Focus { get; set; }

        /// <summary>
        /// True once the element can take focus.
        /// </summary>
        public Func<bool> IsLoaded { get; set; }

        /// <summary>
        /// Focus anywhere inside an element of this type is already where it should be.
        /// </summary>
        public Type ParentType { get; set; }

        /// <summary>
        /// Focus inside an element of one of these types is left alone.
        /// </summary>
        public Type[] ExcludedTypes { get; set; }
    }
}
