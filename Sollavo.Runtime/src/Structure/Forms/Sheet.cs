/*
 * Holds one form sheet at runtime: a lazily filled 65536 by 256 cell matrix, a case-insensitive
 * map of named references, row unique ids and metadata. Cells and named references are built on
 * first lookup by factory callbacks that read the fields _calcCellGetter and _currentRef, which
 * InitializeCells and CreateNamedReference set just before a lookup and reset after it. Each new
 * cell's calculation node is linked to the ranges containing it, and is watched if an observed
 * range covers it. CellCreated swaps the matrix for an observing wrapper while subscribed, and
 * OnMatrixCellValueChanged pushes changes to the observed range sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.UniformIds;
using ISheetData = Sollavo.Runtime.Structure.Forms.Data.ISheetData;

namespace Sollavo.Runtime.Structure.Forms
{
	public class Sheet : OwnedReferencedObject<SheetRef, Sheet, string, Form>,
		ISheet,
		INavigableChild<IForm, FormKey, string>,
		IObjectOwner<SheetNamedReference>,
		IObjectOwner<MatrixCell>,
		IObjectOwner<MatrixRangeOwned>,
		INamedReferenceCreator<ISheetNamedReference>
	{
		private readonly ICalculationContext _calculationContext;
		private readonly ISheetData _data;
		/// <summary>
		/// Underlying store for rows 1 to 65536 and columns 1 to 256, with CreateCell as the
		/// factory for new cells.
		/// </summary>
		private readonly DictionaryMatrix<MatrixCell> _realCells;
		/// <summary>
		/// Holds either _realCells or the observing wrapper installed while CellCreated is watched;
		/// _cellValues keeps the matrix present at construction, _realCells.
		/// </summary>
		private IMatrix<MatrixCell> _cells;
		private readonly ReferencedObjectMap<SheetNamedReferenceRef, SheetNamedReference, string, Sheet, SheetRef> _namedReferences;
		private readonly IMatrix<Variant> _cellValues;
		private readonly UniqueIdSpans _rowAssociationUniqueIds;
		/// <summary>
		/// Source of CellCreated, built with the two methods that install and remove the observing
		/// wrapper.
		/// </summary>
		private readonly RefCountSubject<ICell> _cellCreatedSubject;
		private MatrixObserver<MatrixCell> _cellCreateObserver;
		private IDisposable _cellCreateObserverSubscription;
		/// <summary>
		/// Reference handed to the next SheetNamedReference that CreateNamedRef builds; set only
		/// around a named-reference lookup and null otherwise.
		/// </summary>
		private IReference _currentRef;
		private readonly IConverter<AstReference, IReference> _astReferenceConverter;
		/// <summary>
		/// Supplies the static definition for a cell being created; returns null except during the
		/// cell-creation loop in InitializeCells.
		/// </summary>
		private Func<MatrixPos, IStaticCalcCell> _calcCellGetter = p => null;
		/// <summary>
		/// Converted references keyed by AstReference.CachingIndex; cleared at the end of
		/// InitializeCells and on dispose.
		/// </summary>
		private readonly Dictionary<int, IReference> _referenceCache = new Dictionary<int, IReference>();
		/// <summary>
		/// Tried first when converting an AST reference; the formset's parsing host is the
		/// fallback.
		/// </summary>
		private readonly IParsingHost _parsingHost = new FormsParsingHost(new ActiveModelReferenceCreator(false));
		/// <summary>
		/// Each set's ranges mark new cells as watched and receive value-change notifications for
		/// cells inside them.
		/// </summary>
		private readonly List<ObservedCellSet> _observedCellSets = new List<ObservedCellSet>();

		public Sheet(
			Form owner,
			ICalculationContext calculationContext,
			SheetRef reference
			)
		: base(owner, reference)
		{
			_calculationContext = calculationContext;
			// Persisted sheet data is looked up by this sheet's Id in the owning form's data.
			_data = owner.Data.Sheets.GetItem(Id);
			_astReferenceConverter = new DelegateConverter<AstReference, IReference>(ConvertAstReference);
			_realCells = new DictionaryMatrix<MatrixCell>(new MatrixRange(1, 1, 65536, 256), CreateCell);
			_cells = _realCells;
			// Positions without a cell read as Variant.Empty through GetCellValue.
			_cellValues = new ConvertingMatrixAdapter<MatrixCell, Variant>(_cells, GetCellValue);
			_namedReferences = new ReferencedObjectMap<SheetNamedReferenceRef, SheetNamedReference, string, Sheet, SheetRef>(
				StringComparer.OrdinalIgnoreCase, CreateNamedRef);
			_rowAssociationUniqueIds = new UniqueIdSpans(1, 65536);
			_cellCreatedSubject = new RefCountSubject<ICell>(
				StartWatchingCellCreation,
				StopWatchingCellCreation);
		}

		/// <summary>
		/// Tries the sheet's own parsing host and then the formset's, and caches whatever comes
		/// back under CachingIndex, including null, so a repeated index returns the cached result
		/// without reparsing.
		/// </summary>
		private IReference ConvertAstReference(AstReference arg)
		{
			IReference value;
			if (!_referenceCache.TryGetValue(arg.CachingIndex, out value)) {
				value = _parsingHost.CreateReference(this, arg, false);
				if (value == null) {
					value = Formset.ParsingHost.CreateReference(this, arg, false);
				}
				_referenceCache[arg.CachingIndex] = value;
			}
			return value;
		}

		/// <summary>
		/// With no static sheet, metadata comes only from the stored data; otherwise the static
		/// sheet's values are merged with it. Cells listed by the static sheet are then created
		/// while _calcCellGetter points at it, so each gets its static definition. Named references
		/// are created one by one with _currentRef holding each reference.
		/// </summary>
		public void InitializeCells(IStaticCalcSheet staticSheet)
		{
			if (staticSheet == null) {
				MetadataValues = _data.MetadataValues;
			}
			else {
				// Dictionary.Add throws on a repeated key, so the static metadata must not list
				// the same key twice.
				var userMetadata = new Dictionary<MetadataKey, IMetadataValue>();

				foreach (var metadataValue in staticSheet.MetadataValues.Items) {
					userMetadata.Add(metadataValue.Key, metadataValue);
				}

				var userMetadataValues = ItemProvider.Create(key => (IMetadataValue)new MetadataValue(key)
					, null, null, userMetadata);

				MetadataValues = MergedItemProvider.Create(_data.MetadataValues, userMetadataValues);
			}

			// Runs after MetadataValues is assigned because it writes into it.
			UpdateIsHidden(Reference.Id);

			// Must be set before the GetItem calls below, since CreateCell reads it for every new
			// position.
			_calcCellGetter = p => staticSheet.SpreadsheetCells.GetItem(p);

			if (staticSheet != null) {
				// GetItem is called here only so that CreateCell builds these cells; the returned
				// cells are discarded.
				foreach (var pos in staticSheet.MatrixMaximums) {
					_cells.GetItem(pos);
				}
				foreach (var cell in staticSheet.SpreadsheetCells.ItemsWithPosition()) {
					_cells.GetItem(cell.Position);
				}
			}

			// Cells created from here on get no static definition.
			_calcCellGetter = p => null;

			if (staticSheet != null) {
				foreach (var name in staticSheet.NamedReferences.Items) {
					// CreateNamedRef reads _currentRef, so it must hold this name's reference when
					// GetItem runs.
					_currentRef = name.Reference;
					_namedReferences.GetItem(name.Id);
				}
			}

			_currentRef = null;
			// Drops references converted during initialization.
			_referenceCache.Clear();
		}

		/// <summary>
		/// Each of these four builds a reference through the formset's ReferenceCreator, rooted at
		/// this sheet's UniformId, and registers it under the name through CreateNamedReference.
		/// </summary>
		public ISheetNamedReference CreateNamedMatrixCellReference(string name, IUniformId cell)
		{
			var reference = ReferenceCreator.CreateMatrixCellReference(UniformId, cell, true, true);
			return CreateNamedReference(name, reference);
		}

		public ISheetNamedReference CreateNamedRangeReference(string name, IUniformId sheet, MatrixRange range)
		{
			var reference = ReferenceCreator.CreateRangeReference(UniformId, sheet, range, true, true, true, true);
			return CreateNamedReference(name, reference);
		}

		public ISheetNamedReference CreateNamedIndirectReference(string name, IUniformId uniformId)
		{
			var reference = ReferenceCreator.CreateIndirectReference(UniformId, uniformId);
			return CreateNamedReference(name, reference);
		}

		public ISheetNamedReference CreateNamedSimpleReference(string name, IUniformId uniformId)
		{
			var reference = ReferenceCreator.CreateSimpleReference(UniformId, uniformId);
			return CreateNamedReference(name, reference);
		}

		/// <summary>
		/// Hands the reference to CreateNamedRef through _currentRef, cleared right after; names
		/// match ignoring case.
		/// </summary>
		public ISheetNamedReference CreateNamedReference(string name, IReference reference)
		{
			_currentRef = reference;
			var result = _namedReferences.GetItem(name);
			_currentRef = null;
			return result;
		}

		/// <summary>
		/// When the map reaches this factory outside CreateNamedReference or InitializeCells, for
		/// example from GetNamedReference, _currentRef is null and that null is passed on.
		/// </summary>
		private SheetNamedReference CreateNamedRef(string name)
		{
			var reference = ((IObjectReferenceOwner<SheetRef, SheetNamedReferenceRef, string>)Reference).GetChildReference(name, true);
			return new SheetNamedReference(this, reference, _calculationContext.NodeList, _currentRef);
		}

		public IReferenceCreator ReferenceCreator => Formset.ReferenceCreator;

		public ISheetNamedReference GetNamedReference(string name)
		{
			return _namedReferences.GetItem(name);
		}

		/// <summary>
		/// Adapter for the matrix factory: combines the row context's row number with the column
		/// into a position.
		/// </summary>
		private MatrixCell CreateCell(IMatrixRowContext<ISheet> row, int col)
		{
			var pos = MatrixPos.Create(row.RowNumber, col);
			return CreateCell(pos);
		}

		/// <summary>
		/// Builds the cell and its calculation node, marks the node watched when any observed set
		/// covers the position, and links it with the node of every range containing the position,
		/// as LinkNodesInRange does for cells that already exist.
		/// </summary>
		private MatrixCell CreateCell(MatrixPos pos)
		{
			var staticCell = _calcCellGetter(pos);
			var cellRef = Reference.GetChildReference(pos, true);
			var cell = new MatrixCell(this, cellRef, staticCell);
			var node = cellRef.MakeCalculationNode(CalculationContext.NodeList);
			if (_observedCellSets.Any(x => x.Contains(pos))) {
				node.IsWatched = true;
			}
			foreach (var range in Reference.RangesThatContainCell(pos)) {
				CalculationContext.NodeList.Link(node, range.Node);
			}
			return cell;
		}

		[ReviewDesign("Shouldn't this be loaded from R/O, persisted metadata set by the Form Developers? Or perhaps a process in Monarch?")]
		private void UpdateIsHidden(string id)
		{
			bool dummy;
			MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.IsHidden, out dummy).Value = (Variant)(id == "CalcSheet");
		}

		/// <summary>
		/// Drops the subscription and puts the plain matrix back.
		/// </summary>
		private void StopWatchingCellCreation()
		{
			_cellCreateObserverSubscription?.Dispose();
			_cellCreateObserverSubscription = null;
			_cellCreateObserver = null;
			_cells = _realCells;
		}

		/// <summary>
		/// Later lookups through _cells go via the wrapper, so each cell it adds raises CellAdded
		/// and reaches CellCreated subscribers.
		/// </summary>
		private void StartWatchingCellCreation()
		{
			_cellCreateObserver = _cells.WithObservable();
			_cellCreateObserverSubscription = _cellCreateObserver.ItemsAdded.Subscribe(CellAdded);
			_cells = _cellCreateObserver;
		}

		private void CellAdded(IItemWithMatrixPos<MatrixCell> newCell)
		{
			_cellCreatedSubject.OnNext(newCell.Item);
		}

		/// <summary>
		/// Completes CellCreated and every observed-set stream so subscribers see the end, then
		/// leaves an empty metadata provider.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				_rowAssociationUniqueIds.Clear();
				_cellCreateObserver?.Clear();
				_referenceCache.Clear();
				_realCells.Dispose();
				_namedReferences.Dispose();
				_cellCreateObserverSubscription?.Dispose();
				_cellCreatedSubject.OnCompleted();
				foreach (var observedCellSet in _observedCellSets) {
					observedCellSet.Observable.OnCompleted();
				}
				_observedCellSets.Clear();
				MetadataValues = EmptyItemProvider<MetadataKey, IMetadataValue>.Default;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Cell segments resolve through the matrix, local-name segments through the
		/// named-reference map; any other axis goes to the base class.
		/// </summary>
		public override IHasUniformId GetChild(IUniformIdSegment segment)
		{
			switch ((FormsetDomainAxes)segment.Axis.AxisId) {
				case FormsetDomainAxes.Cell:
					return _cells.GetItem(segment.GetValue<MatrixPos>());
				case FormsetDomainAxes.LocalName:
					return _namedReferences.GetChild(segment);
				default:
					return base.GetChild(segment);
			}
		}

		private Variant GetCellValue(MatrixPos pos, MatrixCell cell)
		{
			if (cell != null) {
				return ((IValueSlot)cell).Value;
			}
			return Variant.Empty;
		}

		public IMatrix<Variant> ResolvedCellValues => _cellValues;

		/// <summary>
		/// Cells with no calculation node are skipped.
		/// </summary>
		internal void LinkNodesInRange(MatrixRange range, CalculationNodeList nodeList, CalculationNode rangeNode)
		{
			foreach (var cell in _cells.ItemsInRange(range)) {
				var cellNode = cell.Reference.Node;
				if (cellNode != null) {
					nodeList.Link(cellNode, rangeNode);
				}
			}
		}

		internal IEnumerable<CalculationNode> Nodes(MatrixRange range)
		{
			return _cells.ItemsInRange(range)
				.Select(c => new {c, n = c.Reference.Node})
				.Where(a => a.n != null)
				.Select(a => a.n);
		}

		public ICalculationContext CalculationContext => _calculationContext;

		public IForm Parent => Owner;

		/// <summary>
		/// Renaming goes through ChangeKey on the form's sheet collection, keyed by the current
		/// name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.Id;
			}
			set
			{
				((ISheetProvider)Parent).Sheets.ChangeKey(Name, value);
			}
		}

		/// <summary>
		/// Always throws InvalidOperationException.
		/// </summary>
		public int Index
		{
			get
			{
				throw new InvalidOperationException("If you've gotten this message from a call in the UI layer, you have probably called the wrong method.");
			}
		}

		protected override void OnReferenceChanged(SheetRef priorReference)
		{ }

		public IItemProvider<MetadataKey, IMetadataValue> MetadataValues { get; private set; }

		public ISheetData Data => _data;

		public IMatrix<ICell> SpreadsheetCells => _cells;
		public IEnumerable<ICell> Cells => SpreadsheetCells.Items;

		public ICell Cell(int row, int col)
		{
			return SpreadsheetCells.GetItem(row, col);
		}

		public ICell Cell(string reference)
		{
			var pos = MatrixPos.Parse(reference);
			return SpreadsheetCells.GetItem(pos.Row, pos.Column);
		}

		public IEnumerable<ICell> GetCells(Func<ICell, bool> filter)
		{
			return Cells.Where(filter);
		}

		public IForm Form => Parent;

		public IEnumerable<ISheetNamedReference> NamedReferences => _namedReferences.Items;

		/// <summary>
		/// Ids come from spans covering rows 1 to 65536.
		/// </summary>
		public int FindOrCreateRowUniqueId(int rowNum)
		{
			return _rowAssociationUniqueIds.GetUniqueId(rowNum);
		}

		/// <summary>
		/// Registers the ranges so that cells created later get watched nodes and every value
		/// change inside them is pushed; cells returned now by GetItem are marked watched at once.
		/// The set stays registered until the sheet is disposed.
		/// </summary>
		public IObservable<ICell> ObserveMatrixCellValues(IEnumerable<MatrixRange> ranges)
		{
			var observedCellSet = new ObservedCellSet();
			observedCellSet.AddRanges(ranges);
			_observedCellSets.Add(observedCellSet);

			foreach (var range in ranges) {
				foreach (var pos in range.Cells) {
					var cell = _cells.GetItem(pos);
					if (cell != null) {
						cell.Reference.Node.IsWatched = true;
					}
				}
			}

			return observedCellSet.Observable;
		}

		public IObservable<ICell> CellCreated => _cellCreatedSubject;

		/// <summary>
		/// Contains is true if any range holds the position, so overlapping ranges still give one
		/// notification per set.
		/// </summary>
		private class ObservedCellSet
		{
			private readonly HashSet<MatrixRange> _ranges = new HashSet<MatrixRange>();
			private readonly Subject<ICell> _observable = new Subject<ICell>();

			public ISubject<ICell> Observable => _observable;

			public void AddRanges(IEnumerable<MatrixRange> ranges)
			{
				_ranges.AddRange(ranges);
			}

			public bool Contains(MatrixPos pos)
			{
				return _ranges.Any(x => x.Contains(pos));
			}
		}

		public void OnOwnedObjectDisposed(MatrixCell obj)
		{ }

		public void OnOwnedObjectDisposed(MatrixRangeOwned obj)
		{ }

		/// <summary>
		/// Only named references are forwarded to their map; disposed cells and ranges are ignored
		/// here.
		/// </summary>
		public void OnOwnedObjectDisposed(SheetNamedReference obj)
		{
			_namedReferences.OnOwnedObjectDisposed(obj);
		}

		public IFormset Formset => Parent.Formset;
		public void OnMatrixCellValueChanged(MatrixCell cell)
		{
			// Loops over a copy so a subscriber may register a new observed set during OnNext
			// without breaking the loop.
			foreach (var observedCellSet in _observedCellSets.ToArray()) {
				if (observedCellSet.Contains(cell.Position)) {
					observedCellSet.Observable.OnNext(cell);
				}
			}
		}

		internal IConverter<AstReference, IReference> AstReferenceConverter => _astReferenceConverter;

		public IMetadata Metadata => new MetadataAdapter(MetadataValues);

		/// <summary>
		/// Returns null when the name does not parse or its reference does not resolve to a cell.
		/// </summary>
		public ICell GetCellByLocalName(string name)
		{
			IReference reference;

			if (!this.ParseReference(name, false, out reference)) {
				return null;
			}

			ICell result;
			if (this.TryResolveToCell(reference, out result)) {
				return result;
			}
			return null;
		}

		public IObservable<ICell> ObserveCellValue(IEnumerable<string> cellNames)
		{
			// Watches this sheet's own names, as the formset watches a form's names; a name whose
			// reference does not resolve to a cell yields null.
			var namedRefs = cellNames.Select(n => Formset.GetSheetNamedReferenceId(Parent.FormKey, Name, n));
			return System.Reactive.Linq.Observable.Select(Formset.ObserveNamedReferences(namedRefs), reference =>
			{
				ICell cell;
				// A reference with no IndirectReference also yields null.
				return reference.IndirectReference != null && this.TryResolveToCell(reference.IndirectReference, out cell) ? cell : null;
			});
		}
	}
}
