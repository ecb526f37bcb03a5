/*
 * Splits a cell into a read side and a write side: every query and getter goes to one
 * implementation, and every setter or change goes to another. The outer class implements ICell by
 * forwarding each member to a nested inner object. That inner object sends getters and queries to
 * Read. It sends setters, formula edits, override clearing and data-binding updates to Write.
 * Values move between the RuntimeValue and Variant views of the same slot by taking .Variant one
 * way and casting back the other.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime {
    using System;
    using Sollavo.Core;
    using Sollavo.Core.Collections;
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Calculation.Formulas;
    using Calculation.Values;
    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Runtime.UniformIds;
    using Sollavo.Runtime.Structure.Forms.Active;

    /// <summary>
    /// Public ICell surface that holds no cell state of its own; every member asks Inner, so the
    /// read/write choice is made in one place, CellBaseTrampoline.
    /// </summary>
    public class CellBaseWithTrampoline : TrampolineBase<ICell>, ICell {
        /// <summary>
        /// The factory and read-only implementation go to the base class. Inner is built with this
        /// wrapper so the nested object can reach the base's Read and Write.
        /// </summary>
        public CellBaseWithTrampoline(Func<ICell> factory, ICell readOnlyImp) : base(factory, readOnlyImp) {
            Inner = new CellBaseTrampoline(this);
        }

        public IUniformId UniformId => Inner.UniformId;

        public IMetadata Metadata => Inner.Metadata;

        /// <summary>
        /// The public RuntimeValue properties go through this class's own explicit IRuntimeElement
        /// members, so both the public and the interface views of a value share a single forwarding
        /// path.
        /// </summary>
        public RuntimeValue EnteredValue => ((IRuntimeElement)this).EnteredValue;

        public RuntimeValue CalculatedValue {
	        get => ((IRuntimeElement)this).CalculatedValue;
	        set { ((IRuntimeElement)this).CalculatedValue = value; }
        }

        public RuntimeValue Value {
	        get => ((IRuntimeElement)this).Value;
	        set { ((IRuntimeElement)this).Value = value; }
        }

        /// <summary>
        /// The Variant view asks Inner's IValueSlot implementation, which converts from its
        /// RuntimeValue view rather than storing the value separately.
        /// </summary>
        Variant IValueSlot.CalculatedValue {
	        get => ((IValueSlot)Inner).CalculatedValue;
	        set { ((IValueSlot)Inner).CalculatedValue = value; }
        }

        Variant IValueSlot.StaticValue {
	        get => Inner.StaticValue;
	        set { Inner.StaticValue = value; }
        }

        Variant IValueSlot.Value {
	        get => ((IValueSlot)Inner).Value;
	        set { ((IValueSlot)Inner).Value = value; }
        }

        Variant IValueSlot.EnteredValue => ((IValueSlot)Inner).EnteredValue;

        RuntimeValue IRuntimeElement.EnteredValue => Inner.EnteredValue;

        RuntimeValue IRuntimeElement.CalculatedValue {
            get => Inner.CalculatedValue;
            // The incoming RuntimeValue is rebuilt from its Variant before it reaches Inner, the
            // same conversion the inner class uses for its IValueSlot setters.
            set => Inner.CalculatedValue = (RuntimeValue) value.Variant;
        }

        RuntimeValue IRuntimeElement.Value {
            get => Inner.Value;
            set => Inner.Value = (RuntimeValue) value.Variant;
        }

        public bool IsOverridden => Inner.IsOverridden();

	    public bool IsCalculated => Inner.IsCalculated();

        public bool HasFormula => Inner.HasFormula;

	    public bool HasStaticValue => Inner.HasStaticValue;

        public MatrixPos Position => Inner.Position;

        public int Row => Inner.Row;

        public int Col => Inner.Col;

        public ISheet Sheet => Inner.Sheet;

        public string GetCellName() => Inner.GetCellName();

        public IUniformId DataBindingName => Inner.DataBindingName;

        public void UpdateDataBinding(IUniformId dataBindingName) {
	        Inner.UpdateDataBinding(dataBindingName);
        }

        public string UnparseFormula() => Inner.UnparseFormula();

        public void ClearOverride() { Inner.ClearOverride(); }

        public string Formula {
	        get { return Inner.Formula; }
	        set { Inner.Formula = value; }
        }

        public bool HasCustomFormula => Inner.HasCustomFormula;

        protected override void InitializeObject(ICell inner) {
        }

        public IHasUniformId GetChild(IUniformIdSegment segment) => Inner.GetChild(segment);

        public INavigableByUniformId ParentNavigator => Inner.ParentNavigator;

        public IFormset Formset => Inner.Formset;

        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => Inner.MetadataValues;

        public IActiveFormulaSlot FormulaSlot => ((ICalculatedValueSlot)Inner).FormulaSlot;

        public MatrixPos Id => Inner.Id;

        public ISheet Parent => Inner.Parent;

        /// <summary>
        /// Makes the read/write choice. Getters and queries use Read. Setters, UpdateDataBinding,
        /// ClearOverride and the Formula setter use Write. Metadata gets its own read/write
        /// wrapper.
        /// </summary>
        class CellBaseTrampoline : TrampolineBaseInner, ICell
        {
	        private readonly IMetadata _metadataWithTrampoline;

	        internal CellBaseTrampoline(TrampolineBase<ICell> wrapper)
		        : base(wrapper) {
		        // Write.Metadata sits inside a lambda, so Write is only reached when the metadata
		        // wrapper calls it. Read.Metadata is fetched once, here in the constructor.
		        _metadataWithTrampoline = new MetadataWithTrampoline(() => Write.Metadata, Read.Metadata);
	        }


	        public IUniformId UniformId => Read.UniformId;

	        public IMetadata Metadata => _metadataWithTrampoline;

	        /// <summary>
	        /// The value is re-wrapped from its Variant, so the public property and the
	        /// IRuntimeElement member carry the same underlying value.
	        /// </summary>
	        public RuntimeValue EnteredValue => (RuntimeValue) ((IRuntimeElement)this).EnteredValue.Variant;

	        public RuntimeValue CalculatedValue {
		        get => ((IRuntimeElement)this).CalculatedValue;
		        set { ((IRuntimeElement)this).CalculatedValue = value; }
	        }

	        public RuntimeValue Value {
		        get => ((IRuntimeElement)this).Value;
		        set { ((IRuntimeElement)this).Value = value; }
	        }

	        /// <summary>
	        /// Converts through the RuntimeValue view. As a result, a Variant write ends up as
	        /// Write.CalculatedValue and a read comes from Read.CalculatedValue.
	        /// </summary>
	        Variant IValueSlot.CalculatedValue {
		        get => ((IRuntimeElement)this).CalculatedValue.Variant;
		        set { ((IRuntimeElement)this).CalculatedValue = (RuntimeValue)value; }
	        }

	        /// <summary>
	        /// StaticValue is the one Variant slot that reads and writes Read and Write directly,
	        /// without passing through the RuntimeValue view.
	        /// </summary>
	        Variant IValueSlot.StaticValue {
		        get => Read.StaticValue;
		        set { Write.StaticValue = value; }
	        }

	        Variant IValueSlot.Value {
		        get => ((IRuntimeElement)this).Value.Variant;
		        set { ((IRuntimeElement)this).Value = (RuntimeValue)value; }
	        }

	        Variant IValueSlot.EnteredValue => ((IRuntimeElement)this).EnteredValue.Variant;

	        RuntimeValue IRuntimeElement.EnteredValue => Read.EnteredValue;

	        RuntimeValue IRuntimeElement.CalculatedValue {
		        get => Read.CalculatedValue;
		        set { Write.CalculatedValue = (RuntimeValue)value.Variant; }
	        }

	        RuntimeValue IRuntimeElement.Value {
		        get => Read.Value;
		        set { Write.Value = (RuntimeValue)value.Variant; }
	        }

	        public bool IsOverridden => Read.IsOverridden();

	        public bool IsCalculated => Read.IsCalculated;

	        public bool HasFormula => Read.HasFormula;

	        public bool HasStaticValue => Read.HasStaticValue;

	        public MatrixPos Position => Read.Position;

	        public int Row => Read.Row;

	        public int Col => Read.Col;

	        public ISheet Sheet => Read.Sheet;

	        public string GetCellName() => Read.GetCellName();

	        public IUniformId DataBindingName => Read.DataBindingName;

	        /// <summary>
	        /// A binding change counts as a mutation, so it goes to Write even though
	        /// DataBindingName is read from Read.
	        /// </summary>
	        public void UpdateDataBinding(IUniformId dataBindingName) {
		        Write.UpdateDataBinding(dataBindingName);

	        }
	        public string UnparseFormula() => Read.UnparseFormula();

	        public void ClearOverride() { Write.ClearOverride(); }

	        public string Formula {
		        get { return Read.Formula; }
		        set { Write.Formula = value; }
	        }

	        public bool HasCustomFormula => Read.HasCustomFormula;

	        public IHasUniformId GetChild(IUniformIdSegment segment) => Read.GetChild(segment);

	        public INavigableByUniformId ParentNavigator => Read.ParentNavigator;

	        public IFormset Formset => Read.Formset;

	        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => Read.MetadataValues;

	        /// <summary>
	        /// FormulaSlot is not an ICell member here, so Read is cast to ICalculatedValueSlot to
	        /// reach it.
	        /// </summary>
	        public IActiveFormulaSlot FormulaSlot => ((ICalculatedValueSlot)Read).FormulaSlot;

	        public MatrixPos Id => Read.Id;

	        public ISheet Parent => Read.Parent;
        }
    }
}
