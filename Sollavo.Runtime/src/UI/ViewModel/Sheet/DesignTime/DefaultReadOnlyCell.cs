using System;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
    /// <summary>
    /// This is just a default class for providing <see cref="Runtime.Structure.Forms.ICell"/> implementations for
    /// the purposes of binding some kind of cell properties when nothing is available.
    /// </summary>
    /// <remarks>
    /// All interfaces which might be requested must be implemented.
    /// </remarks>
    public class DefaultReadOnlyCell : ICell
    {
        /// <summary>
        /// A null id, while several other members throw instead; callers may check for null here
        /// but not on the throwing members.
        /// </summary>
        public Runtime.UniformIds.IUniformId UniformId { get { return null; } }

        public IMetadata Metadata { get { return NullMetadata.Singleton; } }

        RuntimeValue IRuntimeElement.EnteredValue
        {
            get { return RuntimeValue.Unset; }
        }

        /// <summary>
        /// The explicit IRuntimeElement members are the single source: the public properties and
        /// the IValueSlot variants all read and write through them.
        /// </summary>
        RuntimeValue IRuntimeElement.CalculatedValue
        {
            get
            {
                return RuntimeValue.Empty;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        RuntimeValue IRuntimeElement.Value
        {
            get
            {
                return RuntimeValue.Empty;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool IsOverridden
        {
            get
            {
                return false;
            }
        }

        public bool IsCalculated
        {
            get
            {
                return false;
            }
        }

        public bool HasFormula
        {
            get
            {
                return false;
            }
        }

        public bool HasStaticValue
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Forwards to the explicit implementation, so reading gives RuntimeValue.Empty and setting
        /// throws NotSupportedException.
        /// </summary>
        public RuntimeValue CalculatedValue
        {
            get
            {
                return ((IRuntimeElement)this).CalculatedValue;
            }
            set
            {
                ((IRuntimeElement)this).CalculatedValue = value;
            }
        }

        public RuntimeValue Value
        {
            get
            {
                return ((IRuntimeElement)this).Value;
            }
            set
            {
                ((IRuntimeElement)this).Value = value;
            }
        }

        public RuntimeValue EnteredValue
        {
            get
            {
                return ((IRuntimeElement)this).EnteredValue;
            }
        }

        /// <summary>
        /// Row and Col are read from this invalid position, and Id returns it too, so all three
        /// agree on MatrixPos.InvalidCell.
        /// </summary>
        public MatrixPos Position
        {
            get
            {
                return MatrixPos.InvalidCell;
            }
        }

        public int Row
        {
            get
            {
                return Position.Row;
            }
        }

        public int Col
        {
            get
            {
                return Position.Column;
            }
        }

        public ISheet Sheet
        {
            get
            {
                return null;
            }
        }

        public string GetCellName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Throws rather than returning null, so code that reads a binding name must not be given
        /// this cell.
        /// </summary>
        public IUniformId DataBindingName
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public void UpdateDataBinding(IUniformId dataBindingName)
        {
            throw new NotSupportedException();
        }

        public string UnparseFormula()
        {
            return string.Empty;
        }

        public void ClearOverride()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unwraps the Variant from the runtime value; the setter passes the Variant on to the
        /// throwing runtime-value setter.
        /// </summary>
        Variant IValueSlot.CalculatedValue { get { return ((IRuntimeElement)this).CalculatedValue.Variant; } set { ((IRuntimeElement)this).CalculatedValue = value; } }

        /// <summary>
        /// Reading gives null, while writing throws like every other setter.
        /// </summary>
        Variant IValueSlot.StaticValue { get { return null; } set { throw new NotSupportedException(); } }

        Variant IValueSlot.Value { get { return ((IRuntimeElement)this).Value.Variant; } set { ((IRuntimeElement)this).Value = value; } }

        Variant IValueSlot.EnteredValue { get { return ((IRuntimeElement)this).EnteredValue.Variant; } }

        public string Formula
        {
            get { return string.Empty; }
            set { throw new NotSupportedException(); }
        }

        public bool HasCustomFormula
        {
            get
            {
                return false;
            }
        }

        public IHasUniformId GetChild(IUniformIdSegment segment)
        {
            throw new NotSupportedException();
        }

        public INavigableByUniformId ParentNavigator
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IFormset Formset
        {
            get
            {
                return null;
            }
        }

        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IActiveFormulaSlot FormulaSlot
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same value as Position, namely MatrixPos.InvalidCell.
        /// </summary>
        public MatrixPos Id
        {
            get
            {
                return this.Position;
            }
        }

        public ISheet Parent
        {
            get
            {
                return null;
            }
        }
    }
}
