/*
 * Helpers that look inside a runtime element's value for an embedded reflected field and act on
 * what it holds. ResolveEffectiveElementDefaultImpl follows that field to another element. A
 * reference is resolved through the calc model adaptor to a cell, and an array reference is
 * resolved to the item at its referenced position. In every other case the element itself comes
 * back. IsArrayReferenceInBounds returns false only when there is no such field and the value
 * carries a nested enhanced value whose extra data is the string "ReflectedArrayBounds", compared
 * ignoring case.
 */
using System;
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Presentation
{
    public static class CalcModelAdapterHelper
    {
        public static IRuntimeElement ResolveEffectiveElementDefaultImpl(ICalcModelAdaptor calcModelAdapter, IRuntimeElement element)
        {
            var var = GetEnhancedDataFieldVisitor.GetField(RuntimeConstants.ReflectedFieldName, element.Value.Variant);
            if (var == null)
            {
                return element;
            }

            if (var.IsReference())
            {
                var reference = var.ActualValue<Calculation.Reference.IReference>();
                ICell cell;
                // A null return from ResolveActiveModelCell counts as unresolved, so the code
                // falls through and returns the original element instead of wrapping cell.
                if (calcModelAdapter.ResolveActiveModelCell(reference.ReferenceUniformId, out cell) != null)
                {
                    return new RuntimeElementAdapter(cell);
                }
            }
            else if (var.IsArrayRef())
            {
                var arrayReference = var.ActualValue<IValueArrayRef>();
                return new RuntimeElementAdapter(arrayReference.Array.GetItem(arrayReference.ReferencedPosition));
            }

            return element;
        }

        public static bool IsArrayReferenceInBounds(ICalcModelAdaptor calcModelAdapter, IRuntimeElement element)
        {
            if ((GetEnhancedDataFieldVisitor.GetField(RuntimeConstants.ReflectedFieldName, element.Value.Variant) == null) && element.Value.IsEnhancedValue)
            {
                var enhancedValue = element.Value.AsEnhancedValue;
                var extraData = enhancedValue.ExtraData;
                if (extraData.IsEnhancedValue && extraData.AsEnhancedValue.ExtraData.IsString)
                {
                    var boundaryData = extraData.AsEnhancedValue.ExtraData;
                    if (boundaryData.IsString && boundaryData.AsString.EqualsIgnoreCase("ReflectedArrayBounds"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
