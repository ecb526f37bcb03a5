/*
 * Each cell joins a sheet's calculation node to its cell data, metadata and formula. The
 * constructor registers the node, resolves the data binding through UpdateDataBinding, and then
 * installs a formula. That formula comes from the static definition unless user-link or
 * option-box-override metadata replaces it through the Formula setter. Values are read from the
 * cell data, while every write goes through the CalculatedValue wrapper with the sheet's
 * calculation context and node. Metadata is looked up on the cell data first, then in the static
 * definition. Dispose detaches the cell from the calculation graph.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.UniformIds;

using IRuntimeElement = Sollavo.Runtime.Calculation.Values.IRuntimeElement;
using StringExtensions = System.StringExtensions;

namespace Sollavo.Runtime.Structure.Forms
{
	/// <summary>
	/// Models a single cell in a <see cref="Sheet"/>.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay()}")]
	public class MatrixCell : OwnedReferencedObject<MatrixCellRef, MatrixCell, MatrixPos, Sheet>, ICell
	{
		private Sheet _sheet;
		private ICellData _cellData;
		private CalculatedValue _calculatedValue;
		/// <summary>
		/// Metadata from the static definition; it is the fallback layer in MetadataValues and the
		/// source of OtherNames, and it is null when the cell has no static definition.
		/// </summary>
		private IItemProvider<MetadataKey, IMetadataValue> _staticMetadata;
		/// <summary>
		/// Writable layer created only when the cell data's metadata is read-only, so writes land
		/// here instead.
		/// </summary>
		private IItemProvider<MetadataKey, IMetadataValue> _primaryMetadata;
		/// <summary>
		/// Built on the first MetadataValues access and reused after that.
		/// </summary>
		private IItemProvider<MetadataKey, IMetadataValue> _mergedMetadata;
		private IActiveFormulaSlot _formulaSlot;
		private bool _disposed;
		private string _debuggerName;

		public MatrixCell(Sheet sheet, MatrixCellRef reference, IStaticCalcCell staticCalcCell)
			: base(sheet, reference)
		{
			_sheet = sheet;
			_staticMetadata = staticCalcCell == null ? null : staticCalcCell.MetadataValues;

			// The node must exist before UpdateDataBinding reads or sets flags on CalcNode.
			Reference.MakeCalculationNode(_sheet.CalculationContext.NodeList);

			IUniformId dataBindingName = null;
			bool hasFormula = false;
			if (staticCalcCell != null)
			{
				dataBindingName = staticCalcCell.DataBindingName;
				if (staticCalcCell.HasFormula)
				{
					hasFormula = staticCalcCell.HasFormula;
				}
				else
				{
					// A static value is kept only for cells without a formula.
					StaticValue = staticCalcCell.StaticValue;
				}
			}
			// Must run before any MetadataValues read below, because the merged metadata reads
			// _cellData, and before SetFormula, which needs the _calculatedValue created there.
			UpdateDataBinding(dataBindingName);

			IMetadataValue userLink = MetadataValues.GetItem(StandardRuntimeMetadata.UserLink);
			IMetadataValue optionBoxOverride = MetadataValues.GetItem(StandardRuntimeMetadata.OptionBoxOverride);
			IMetadataValue customFormulaExists = MetadataValues.GetItem(StandardRuntimeMetadata.CellCustomFormula);
			IMetadataValue alwaysSaveCalcs = MetadataValues.GetItem(StandardRuntimeMetadata.AlwaysSaveCalcs);
			//used to overwrite Always Save Calcs field on the cellData from the FormDef only
			if(alwaysSaveCalcs != null && alwaysSaveCalcs.Value.AsBool)
				_cellData.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.AlwaysSaveCalcs, out _).Value = true;

			// The static formula is skipped when a user link or option-box override exists,
			// because those replace it through the Formula setter below.
			if (hasFormula && userLink == null && optionBoxOverride == null)
			{
				var context = _sheet.CalculationContext;
				CalcContextFormulaBuilder formulaBuilder = new CalcContextFormulaBuilder(context.ReferenceCreator,
					UniformId, context.FunctionLibrary, false);
				// A formula built directly from the definition is preferred; if none comes back,
				// the stored AST is parsed instead.
				IFormula formula = staticCalcCell.GetFormula(formulaBuilder, _sheet.AstReferenceConverter);

				if (formula != null)
				{
					SetFormula(formula);
				}
				else
				{
					this.SetFormula(staticCalcCell.FormulaAst, Formset.ParsingHost);
				}
			}

			// These three assignments run in order, so the last one present wins; a cell with both
			// custom-formula and user-link metadata ends up with the user-link formula.
			if (customFormulaExists != null)
			{
				Formula = customFormulaExists.Value.AsString;
			}
			if (userLink != null)
			{
				Formula = userLink.Value.AsString;
			}
			if (optionBoxOverride != null)
			{
				if (hasFormula)
				{
					// Recording the definition's formula as the original lets ClearOverride
					// restore it; the setter then stores the override as the custom formula.
					Metadata.SetValue(StandardRuntimeMetadata.CellOriginalFormula, staticCalcCell.UnparsedFormula);
				}
				Formula = optionBoxOverride.Value.AsString;
			}
		}

		public IUniformId DataBindingName { get; private set; }

		/// <summary>
		/// Replaces the cell data only when the name differs (compared by reference) or no cell
		/// data exists yet, and then rebuilds _calculatedValue over it.
		/// </summary>
		public void UpdateDataBinding(IUniformId dataBindingName)
		{
			var dataBindingToCompare = _cellData as IHasUniformId;
			IUniformId dataBinding = null;
			if (dataBindingToCompare != null)
				dataBinding = dataBindingToCompare.UniformId;
			if (dataBindingName == dataBinding && _cellData != null) return;
			DataBindingName = dataBindingName;
			if (dataBindingName == null)
			{
				// An unbound cell gets unlinked data carrying the static metadata.
				_cellData = new UnLinkedCellData(_staticMetadata);
			}
			else
			{
				if (_staticMetadata != null && _staticMetadata.HasItem(StandardRuntimeMetadata.OtherNames))
				{
					_cellData = _sheet.Data.ResolveCellData(dataBindingName);
					if (_cellData == null)
					{
						// OtherNames holds pipe-separated alternatives, each tried as a GlobalName
						// child of the binding's parent; "A|B" tries A, then B, and the first that
						// resolves wins.
						foreach (IUniformId otherName in _staticMetadata.GetItem(StandardRuntimeMetadata.OtherNames).Value.AsString.Split('|')
							.Select(strName => dataBindingName.Parent.CreateChildId(UniformIdAxis.FindByName("GlobalName"), strName)))
						{
							_cellData = _sheet.Data.ResolveCellData(otherName);
							if (_cellData != null) break;
						}
					}
					// Only when the primary name and every alternative fail is the resolve
					// repeated with the true flag.
					if (_cellData == null) _cellData = _sheet.Data.ResolveCellData(dataBindingName, true);
				}
				else
					_cellData = _sheet.Data.ResolveCellData(dataBindingName, true);
				if (_cellData == null)
					throw new CalcRuntimeException("Unable to resolve CellData from DataBinding: {0}", dataBindingName.ToString());
			}

			bool hasStaticValue = false;
			// Only a set, non-Empty static value is pushed into the cell data.
			if (StaticValue != null && StaticValue.IsSet && StaticValue != Variant.Empty)
			{
				hasStaticValue = true;
				_cellData.StaticValue = StaticValue;
			}
			Variant staticCalculatedData = _cellData.Value;
			// Dormant metadata is considered only when the formset makes calcs dormant.
			IMetadataValue dormantCalc = Formset.MakeCalcsDormant ? MetadataValues.GetItem(StandardRuntimeMetadata.DormantCalc) : null;
			if (dormantCalc != null)
			{
				var cellType = (DormantType)dormantCalc.Value.AsInt32;
				var formsetCalcTypes = ((Formset) Formset).ActivatedDormantType;
				bool activatedValue = false;
				// The cell is activated when its type shares a flag bit with the formset's
				// activated types; for example, type 2 against activated 6 gives 2 & 6 = 2, so it
				// is activated, while activated 0 never activates anything.
				if (formsetCalcTypes != 0 && (formsetCalcTypes & cellType) != 0)
				{
					activatedValue = true;
				}
				CalcNode.SetDormantCalc(cellType, activatedValue);
			}
			else
			{
				// Static data counts only when a static value was pushed and the cell data held no
				// usable value of its own.
				if (hasStaticValue && (staticCalculatedData == null || staticCalculatedData.IsUnset || staticCalculatedData.IsEmpty))
				{
					CalcNode.HasStaticData = true;
				}
				else
				{
					CalcNode.HasStaticData = false;
				}
			}

			ICellData oldCellData = _cellData;
			if (_cellData.CalculatedValue.IsCellDataArray())
			{
				var dataBase = _cellData.CalculatedValue.ActualValue<ICellDataArray>();
				// Only arrays not owned by a container are given a separate copy.
				if(dataBase.ContainerUniformId == null)
				{
					if(dataBase.HasOverrides)
					{
						//copy underlying arrays into the new cell data
						//fire this off uniquely so if overrides change, it wont interfere
						var newValueArray = new CalcValueArray(dataBase.NumRows, dataBase.NumCols,
							dataBase.Items.Select(i => i.CalculatedValue), "");
						var newCellDataArray = new CellDataArray(Reference.Node, newValueArray);
						//new cell data to have no overrides
						foreach(var pair in dataBase.ItemsWithPosition())
						{
							if(pair.Item.IsOverridden())
								newCellDataArray.GetItem(pair.Position).Value = pair.Item.EnteredValue;
						}
						//finally set new cell's calculated value
						_cellData.CalculatedValue = RuntimeValueProxy.Proxy.CreateValue((ICellDataArray)newCellDataArray);
					}
					else
					{
						//create new underlying ValueArray to avoid multiple cells resuing the SAME underlying array
						//updating one will update all the others
						var newCellDataArray = new CellDataArray(Reference.Node, dataBase.ValueArray);
						_cellData.CalculatedValue = RuntimeValueProxy.Proxy.CreateValue((ICellDataArray)newCellDataArray);
					}
				}
			}
			//only copy old data if the cell data wasnt explicitly set in the constructor, otherwise it clears it out
			if (oldCellData != null && oldCellData != _cellData) _cellData.CopyFrom(oldCellData);
			// A new wrapper is built over whatever cell data is now current.
			_calculatedValue = new CalculatedValue(_cellData);
		}
		private CalculationNode CalcNode
		{
			// The node is fetched through MakeCalculationNode on every access rather than being
			// stored.
			get { return Reference.MakeCalculationNode(_sheet.CalculationContext.NodeList); }
		}

		public void ClearOverride()
		{
			ValueSlotExtensions.ClearOverride(this);
			if (Metadata.HasValue(StandardRuntimeMetadata.CellOriginalFormula))
				Formula = Metadata.GetValue(StandardRuntimeMetadata.CellOriginalFormula).AsString;
			MetadataValues.Delete(StandardRuntimeMetadata.UserLink);
			MetadataValues.Delete(StandardRuntimeMetadata.OptionBoxOverride);
			MetadataValues.Delete(StandardRuntimeMetadata.IsHardCodedZero);
			MetadataValues.Delete(StandardRuntimeMetadata.HardCodedZeroItemsInArray);
			MetadataValues.Delete(StandardRuntimeMetadata.UserListType);
			MetadataValues.Delete(StandardRuntimeMetadata.UserListData);
			MetadataValues.Delete(StandardRuntimeMetadata.UserListCanPrint);
		}

		public string Formula
		{
			// The getter returns an empty string when the slot holds no formula.
			get { return FormulaSlot.Formula == null ? String.Empty : UnparseFormula(); }
            set
			{
				//if CellOriginalFormula exists and it's same to the value to set, remove CellCustomFormula and CellOriginalFormula
				if (MetadataValues.HasItem(StandardRuntimeMetadata.CellOriginalFormula))
				{
					// The original is already recorded: returning to it clears both markers; any
					// other value replaces only the custom formula.
					if (Metadata.GetValueOrDefault(StandardRuntimeMetadata.CellOriginalFormula, String.Empty).AsString.Equals(value))
					{
						Metadata.DeleteValue(StandardRuntimeMetadata.CellCustomFormula);
						Metadata.DeleteValue(StandardRuntimeMetadata.CellOriginalFormula);
					}
					else
						MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.CellCustomFormula, out _).Value = value;
				}
				else if (!Formula.Equals(value))
				{
					MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.CellOriginalFormula, out _).Value = Formula;
					MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.CellCustomFormula, out _).Value = value;
				}
				this.SetFormula(Formset.ParsingHost, value);
			}
		}

        public bool HasCustomFormula
        {
            // A user link also counts as a custom formula.
            get { return Metadata.HasValue(StandardRuntimeMetadata.CellCustomFormula) || Metadata.HasValue(StandardRuntimeMetadata.UserLink); }
        }

        public bool HasFormula
		{
			// This reads the installed formula on the wrapper, not the formula slot.
			get { return _calculatedValue.Formula != null; }
		}

		public bool IsEligibleViewDef { get; private set; }

		/// <summary>
		/// Callback handed to the slot's formula builder; it resets static data and view
		/// relationships and marks every cell changed before the new formula is installed.
		/// </summary>
		private void OnFormulaBuildFinished(IFormula formula)
		{
			CalcNode.HasStaticData = false;
			CalcNode.ClearAllViewRelationships();
			CalcNode.SetChanged(true, MatrixPos.AnyCell);
			SetFormula(formula);
		}

		private void SetFormula(IFormula formula)
		{
			_calculatedValue.SetFormula(_sheet.CalculationContext, Reference.Node, formula);
			// Eligibility is recomputed whenever the formula changes, including deletion.
			ResolveViewDefEligibility();
		}

		private void ResolveViewDefEligibility()
		{
			IsEligibleViewDef = false;
			IFormula form = _calculatedValue.Formula;
			if (form == null) return;
			// Eligible only when the formula has exactly three components and the third is a
			// ViewDef function call; no formula means not eligible.
			if (form.Components.Count == 3)
			{
				var fnComponent = form.Components[2] as FunctionRuntimeFormulaComponent;
				if (fnComponent != null && fnComponent.FunctionId == FunctionId.ViewDef) IsEligibleViewDef = true;
			}
		}

		protected override void OnReferenceChanged(MatrixCellRef priorReference)
		{
			// A cell's reference is fixed, so any change is rejected.
			throw new InvalidOperationException();
		}

		public IItemProvider<MetadataKey, IMetadataValue> MetadataValues
		{
			get
			{
				// After Dispose this returns null rather than throwing.
				if (_disposed) return null;
				if (_mergedMetadata == null)
				{
					IItemProvider<MetadataKey, IMetadataValue> primaryMetaData = _cellData.MetadataValues;
					IItemProvider<MetadataKey, IMetadataValue> secondaryMetaData = _staticMetadata ?? EmptyItemProvider<MetadataKey, IMetadataValue>.Default;
					// With read-only cell data metadata, lookups check the private writable layer,
					// then the cell data, then the static metadata.
					if (primaryMetaData.IsReadOnly)
					{
						secondaryMetaData = MergedItemProvider.Create(primaryMetaData, secondaryMetaData);
						if (_primaryMetadata == null)
						{
							_primaryMetadata =
								new DictionaryItemProvider<MetadataKey, IMetadataValue>(key => new MetadataValue(key));
						}
						primaryMetaData = _primaryMetadata;
					}
					_mergedMetadata = MergedItemProvider.Create(primaryMetaData, secondaryMetaData);
				}
				return _mergedMetadata;
			}
		}

		public IActiveFormulaSlot FormulaSlot
		{
			get
			{
				// Created once, with a builder that reports finished formulas to
				// OnFormulaBuildFinished.
				if (_formulaSlot != null) return _formulaSlot;
				var context = _sheet.CalculationContext;
				CalcContextFormulaBuilder formulaBuilder = new CalcContextFormulaBuilder(context.ReferenceCreator,
					UniformId, context.FunctionLibrary, OnFormulaBuildFinished);
				_formulaSlot = new MatrixCellFormulaSlot(this, formulaBuilder);
				return _formulaSlot;
			}
		}

		RuntimeValue IRuntimeElement.EnteredValue
		{
			get { return EnteredValue; }
		}
		RuntimeValue IRuntimeElement.CalculatedValue
		{
			get { return CalculatedValue; }
			set { CalculatedValue = value; }
		}
		RuntimeValue IRuntimeElement.Value
		{
			get { return Value; }
			set { Value = value; }
		}
		public bool IsCalculated
		{
			get { return ValueSlotExtensions.IsCalculated(this); }
		}
		public bool IsOverridden
		{
			get { return ValueSlotExtensions.IsOverridden(this); }
		}
		public bool HasStaticValue
		{
			get { return StaticValue != null && StaticValue.IsSet; }
		}
		Variant IValueSlot.CalculatedValue
		{
			get {return _cellData.CalculatedValue; }
			// Reads come straight from the cell data, while writes go through the wrapper so the
			// calculation context sees them.
			set { _calculatedValue.SetCalculatedValue(Owner.CalculationContext, Reference.Node, value); }
		}
		Variant IValueSlot.EnteredValue
		{
			get { return _cellData.EnteredValue; }
		}
		/// <summary>
		/// Filled in the constructor for formula-less cells and copied into the cell data by
		/// UpdateDataBinding.
		/// </summary>
		public Variant StaticValue { get; set; }
		Variant IValueSlot.Value
		{
			get { return _cellData.Value; }
			// Assigning Value stores an entered value, not a calculated one.
			set { _calculatedValue.SetEnteredValue(Owner.CalculationContext, Reference.Node, value); }
		}

		public string UnparseFormula()
		{
			IFormula formula = GetFormula();
			if (formula != null)
			{
				// References are unparsed relative to the parent sheet when one is found,
				// otherwise relative to the cell.
				INavigableByUniformId formRefParser = this.GetParentNavigator(FormsetUniformIdAxis.Sheet) ?? this;
				return Formset.Unparse(formRefParser, formula);
			}
			if (StaticValue != null)
			{
				// Strings are quoted with inner quotes doubled, so ab"c becomes "ab""c".
				if (StaticValue.IsString)
					return "\"{0}\"".FormatWith(StaticValue.AsString.Replace("\"", "\"\""));
				return StaticValue.AsString;
			}
			// Null when there is neither a formula nor a static value.
			return null;
		}

		public ISheet Parent
		{
			get { return _sheet; }
		}

		public MatrixPos Position
		{
			get { return Id; }
		}

		public IFormset Formset
		{
			get { return Parent.Formset; }
		}

		public IFormula GetFormula()
		{
			return _calculatedValue.Formula;
		}

		public void DeleteFormula()
		{
			SetFormula(null);
		}

		public IUpdatableElement CalculationElement
		{
			get { return _calculatedValue; }
		}

		protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// The wrapper is detached and the node removed from the calc list before
					// references are dropped, since both steps need the context and node.
					_calculatedValue.Detach(Owner.CalculationContext, Reference.Node);
					_calculatedValue = null;
					Reference.Node.RemoveFromCalcList();
					_sheet = null;
					_cellData = null;
					_staticMetadata = null;
					_primaryMetadata = null;
					_mergedMetadata = null;
				}
				_disposed = true;
			}
			// The base Dispose runs on every call, even a repeated one.
			base.Dispose(disposing);
		}

		public void DataApplied()
		{
			// The user-link formula is applied first and the option-box override second, so the
			// override wins when both exist.
			var userLink = MetadataValues.GetItem(StandardRuntimeMetadata.UserLink);
			var optionBoxOverride = MetadataValues.GetItem(StandardRuntimeMetadata.OptionBoxOverride);
			if(userLink != null)
				Formula = userLink.Value.AsString;
			if(optionBoxOverride == null)
				return;
			Formula = optionBoxOverride.Value.AsString;
		}

		public int Row { get { return Position.Row; } }
		public int Col { get { return Position.Column; } }
		public ISheet Sheet { get { return Parent; } }

		public string GetCellName()
		{
			var uniformId = DataBindingName;
			// Returns the binding name's segment value, or an empty string when the cell is
			// unbound.
			return uniformId == null ? string.Empty : uniformId.Segment.GetValue<string>();
		}

		public RuntimeValue CalculatedValue
		{
			get { return RuntimeValue.FromVariant(_cellData.CalculatedValue); }
			set { _calculatedValue.SetCalculatedValue(Owner.CalculationContext, Reference.Node, value.Variant); }
		}

		public RuntimeValue Value
		{
			get { return RuntimeValue.FromVariant(_cellData.Value); }
			set { _calculatedValue.SetEnteredValue(Owner.CalculationContext, Reference.Node, value.Variant); }
		}

		public RuntimeValue EnteredValue
		{
			get { return RuntimeValue.FromVariant(_cellData.EnteredValue); }
		}

		public IMetadata Metadata
		{
			// A new adapter is made on each access over the same merged metadata.
			get { return new MetadataAdapter(MetadataValues); }
		}

		private string DebuggerDisplay()
		{
			return string.Format("Cell: {2}, Formula: {0}; Value: {1}", Formula, Value, DebuggerName());
		}
		private string DebuggerName()
		{
			// Cached on first use, so a later binding change is not reflected.
			if (_debuggerName == null)
			{
				string cellName = GetCellName();
				// For example, an unbound cell shows its position followed by ": <unnamed>".
				_debuggerName = string.Format("{0}: {1}", Position, (string.IsNullOrEmpty(cellName) ? "<unnamed>" : cellName));
			}
			return _debuggerName;
		}
	}
}
