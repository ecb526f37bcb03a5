using System;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Constains our new navigation types.
    /// </summary>
    public static class LorviLinNavigationTypes
    {
        /// <summary>
        /// The required navigation context
        /// </summary>
        public static NavigatorType Required = new NavigatorType { Id = new Guid("{E979230D-DC82-4A28-9074-AB250E0803C4}"), Name = "Required" };
        /// <summary>
        /// The arrowkey navigation context.
        /// </summary>
        public static NavigatorType ArrowKey = new NavigatorType { Id = new Guid("{95450466-82E3-11DF-B2DC-8FB6DFD72085}"), Name = "ArrowKey" };
    }
}
