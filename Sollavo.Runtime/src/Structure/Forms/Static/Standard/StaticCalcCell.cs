/*
 * Models one cell of a static calc sheet, keyed by its matrix position. It holds a data binding
 * name, a static value, formula text, a formula object and its own metadata. Every public setter
 * stores its value and then reports the cell's UniformId to the parent sheet. The sheet forwards
 * that report to the owning form's ModelUpdated stream.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;
using System;

namespace Sollavo.Runtime.Structure.Forms.Static.Standard
{
    public class StaticCalcCell : NavigableChildBase<IStaticCalcSheet, string, MatrixPos>, IStaticCalcCell
    {
        private IUniformId _dataBindingName;
        private Variant _staticValue;
        private string _unparsedFormula;
        private IFormula _formula;

        /// <summary>
        /// Each cell owns a separate metadata provider, so metadata is never shared between cells.
        /// </summary>
        readonly IItemProvider<MetadataKey, IMetadataValue> _metadata = new LazyItemProvider<MetadataKey, IMetadataValue, MetadataItemProviderTraits>();

        /// <summary>
        /// The parent is typed as StaticCalcSheet, which guarantees that the cast in
        /// OnChangedNotify succeeds. The position becomes the cell's Id.
        /// </summary>
        public StaticCalcCell(StaticCalcSheet parent, MatrixPos pos) : base(parent)
        {
            Position = pos;
        }

        /// <summary>
        /// Any metadata associated with the cell
        /// </summary>
        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => _metadata;

        /// <summary>
        /// The Position of the cell in its parent sheet 
        /// </summary>
        public MatrixPos Position { get; private set; }


        public IUniformId DataBindingName
        {
            get { return _dataBindingName; }
            // The field is set before the notification, so an observer that reads the cell back
            // sees the new value. The other setters follow the same order.
            set
            {
                _dataBindingName = value;
                OnChangedNotify();
            }
        }

        public IFormula Formula
        {
            get { return _formula; }
            private set
            {
                _formula = value;
                OnChangedNotify();
            }
        }

        /// <summary>
        /// Represents cells with a static value rather than a formula 
        /// </summary>
        public Variant StaticValue
        {
            get { return _staticValue; }
            set
            {
                _staticValue = value;
                OnChangedNotify();
            }
        }

        

        public IAstNode FormulaAst { get { return null; } }

        public string UnparsedFormula
        {
            get { return _unparsedFormula; }
            set
            {
                _unparsedFormula = value;
                OnChangedNotify();
            }
        }

        /// <summary>
        /// True when there is formula text that is not blank or when there is a formula object.
        /// Text of only spaces, such as "   ", counts as no formula.
        /// </summary>
        public bool HasFormula
        {
            get { return !string.IsNullOrWhiteSpace(UnparsedFormula) || Formula != null; }
        }

        public IFormula GetFormula(IFormulaBuilder builder, IConverter<AstReference, IReference> referenceLookup)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Moves the cell, and therefore its Id, without raising a change notification.
        /// </summary>
        public void ChangeKey(MatrixPos newKey)
        {
            Position = newKey;
        }

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            // Cells do not have any child spaces.
            throw new NotSupportedException();
        }

        public override MatrixPos Id
        {
            get { return Position; }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.MatrixCell;
        }

        /// <summary>
        /// Sends this cell's UniformId up to the sheet, which passes it on to the form's watcher.
        /// </summary>
        private void OnChangedNotify()
        {
            ((StaticCalcSheet)Parent).Notify(UniformId);
        }


    }
}
