/*
 * Makes TypeDescriptor describe a CellPresentationViewModel through a
 * CellPresentationTypeDescriptor built for that exact instance; objectType is ignored.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Supplies a CellPresentationTypeDescriptor for a CellPresentationViewModel
    /// </summary>
    public class CellPresentationViewModelTypeDescriptionProvider : TypeDescriptionProvider {
        public override ICustomTypeDescriptor GetTypeDescriptor(Type? objectType, object? instance) {
            return new CellPresentationTypeDescriptor((CellPresentationViewModel) instance!);
        }
    }
}
