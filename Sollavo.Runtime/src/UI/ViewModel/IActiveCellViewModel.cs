/*
 * Declares the view model of the active cell: its view location, the underlying cell and its
 * presentation, the formatted text and validity, with property change notification for bindings.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UniformIds;
using System;
using System.ComponentModel;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Calculation.Ast;

namespace Sollavo.Runtime.UI.ViewModel
{
    public interface IActiveCellViewModel : IRuntimeElement, IHasMetadata, INotifyPropertyChanged
    {
        IUniformId ViewLocation { get; }
        ICell Cell { get; }
        ICellPresentation Presentation { get; }

        String FormattedText { get; }
        bool IsValid { get; }
    }
}
