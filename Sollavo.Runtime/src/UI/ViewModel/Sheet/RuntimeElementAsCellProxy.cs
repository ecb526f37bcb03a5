/*
 * Lets a runtime element taken from a table be used where a cell is expected. Value members,
 * metadata and override state forward to the wrapped element, in both the public and the explicit
 * interface forms. Members tied to a cell's place or identity, such as position, row, column,
 * sheet, uniform id, binding and formula slot, throw NotSupportedException. Formula reads as
 * empty, HasCustomFormula is false and Formset is null. The Variant-typed value slot members
 * convert through the element's RuntimeValue members.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Used when returning element values from a table to enable them to be used as cells
    /// </summary>
    public class RuntimeElementAsCellProxy : ICell
    {
        /// <summary>
        /// Every forwarded read and write goes to this element, and the proxy keeps no value of its
        /// own.
        /// </summary>
        private readonly IRuntimeElement _runtimeElement;

        public RuntimeElementAsCellProxy(IRuntimeElement runtimeElement)
        {
            _runtimeElement = runtimeElement;
        }

        #region RuntimeElement

        public RuntimeValue CalculatedValue
        {
            get => _runtimeElement.CalculatedValue;
            set => _runtimeElement.CalculatedValue = value;
        }

        public RuntimeValue Value
        {
            get => _runtimeElement.Value;
            set => _runtimeElement.Value = value;
        }

        public RuntimeValue EnteredValue => _runtimeElement.EnteredValue;

        /// <summary>
        /// These explicit implementations forward exactly as the public members above do, so both
        /// views of the proxy read and write the same element.
        /// </summary>
        RuntimeValue IRuntimeElement.CalculatedValue
        {
            get => _runtimeElement.CalculatedValue;
            set => _runtimeElement.CalculatedValue = value;
        }

        RuntimeValue IRuntimeElement.Value
        {
            get => _runtimeElement.Value;
            set => _runtimeElement.Value = value;
        }

        RuntimeValue IRuntimeElement.EnteredValue => _runtimeElement.EnteredValue;

        public IUniformId UniformId => throw new System.NotSupportedException();

        public IMetadata Metadata => _runtimeElement.Metadata;

        public bool IsOverridden => _runtimeElement.IsOverridden;

        public bool IsCalculated => _runtimeElement.IsCalculated;

        public bool HasFormula => throw new System.NotSupportedException();

        public bool HasStaticValue => _runtimeElement.HasStaticValue;

        public MatrixPos Position => throw new System.NotSupportedException();

        public int Row => throw new System.NotSupportedException();

        public int Col => throw new System.NotSupportedException();

        public ISheet Sheet => throw new System.NotSupportedException();

        public string Formula
        {
            // Reading gives an empty formula, consistent with HasCustomFormula being false, but
            // assigning one throws.
            get => string.Empty;
            set => throw new System.NotSupportedException();
        }

        public bool HasCustomFormula => false;

        Variant IValueSlot.CalculatedValue
        {
            // Routed through the IRuntimeElement view: reads take the RuntimeValue's Variant, and
            // writes cast the Variant to RuntimeValue before storing it on the element.
            get => ((IRuntimeElement)this).CalculatedValue.Variant;
            set => ((IRuntimeElement)this).CalculatedValue = (RuntimeValue)value;
        }

        Variant IValueSlot.StaticValue
        {
            // Unsupported in both directions, even though HasStaticValue is forwarded from the
            // element.
            get => throw new System.NotSupportedException();
            set => throw new System.NotSupportedException();
        }

        Variant IValueSlot.Value
        {
            get => ((IRuntimeElement)this).Value.Variant;
            set => ((IRuntimeElement)this).Value = (RuntimeValue)value;
        }

        Variant IValueSlot.EnteredValue => ((IRuntimeElement)this).EnteredValue.Variant;

        public string GetCellName()
        {
            throw new System.NotSupportedException();
        }

        public IUniformId DataBindingName => throw new System.NotSupportedException();

        public void UpdateDataBinding(IUniformId dataBindingName)
        {
            throw new System.NotSupportedException();
        }

        public string UnparseFormula()
        {
            throw new System.NotSupportedException();
        }

        #endregion

        public void ClearOverride()
        {
            _runtimeElement.ClearOverride();
        }

        public IHasUniformId GetChild(IUniformIdSegment segment)
        {
            throw new System.NotSupportedException();
        }

        public INavigableByUniformId ParentNavigator => throw new System.NotSupportedException();

        /// <summary>
        /// Returns null instead of throwing, unlike the other structural members.
        /// </summary>
        public IFormset Formset => null;

        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => throw new System.NotSupportedException();

        public IActiveFormulaSlot FormulaSlot => throw new System.NotSupportedException();

        public MatrixPos Id => throw new System.NotSupportedException();

        public ISheet Parent => throw new System.NotSupportedException();
    }
}
