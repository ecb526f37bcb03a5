/*
 * Stands for a sheet by id within its form and hands out child ids for the cells, names and ranges
 * on it, creating each one on request through its providers. Names are matched with ordinal
 * case-insensitive comparison, and ranges by MatrixRange equality. None of these child ids can be
 * renamed or moved, so every change-id and move method throws. It also caches one RangeNode per
 * range, links the range's cells into it when the sheet object is loaded, and reports which cached
 * ranges contain a given cell.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard {

    public class SheetRef :
        OwnedObjectReference<Sheet, SheetRef, string, FormRef>, IObjectReferenceOwner<SheetRef, SheetNamedReferenceRef, string>, IObjectReferenceOwner<SheetRef, MatrixCellRef, MatrixPos>,
        IObjectReferenceOwner<SheetRef, MatrixRangeRef, MatrixRange> {
        private readonly IMatrix<MatrixCellRef> _cellRefs;
        private readonly WeakItemProvider<string, SheetNamedReferenceRef> _namedReferences;
        private readonly WeakItemProvider<MatrixRange, MatrixRangeRef> _rangeRef;
        public SheetRef(FormRef owner, string id) : base(owner, id) {
            _cellRefs = new WeakMatrixCellRefArray(this, 65536, 256);
            // Because the comparison is ordinal and case-insensitive, "Total" and "TOTAL" give the
            // same SheetNamedReferenceRef.
            _namedReferences =
                new WeakItemProvider<string, SheetNamedReferenceRef>(StringComparer.OrdinalIgnoreCase, name => new SheetNamedReferenceRef(this, name), ChangeNamedReferenceId);
            // The rename callbacks passed to both providers throw, so an id change through either
            // provider is rejected.
            _rangeRef=new WeakItemProvider<MatrixRange, MatrixRangeRef>(range=>new MatrixRangeRef(this,range),ChangeRangeReferenceId);
        }

        protected override UniformIdAxis GetUniformIdAxis() {
            return FormsetUniformIdAxis.Sheet;
        }

        public override IUniformId CreateChildId(IUniformIdSegment segment) {
            // Dispatches on the segment's axis and casts its value to that axis's key type.
            // Because createIfNotFound is true, a request for a cell, name or range not seen
            // before creates its child id. Any other axis falls through to the base class.
            switch ((FormsetDomainAxes) segment.Axis.AxisId) {
                case FormsetDomainAxes.Cell:
                    return _cellRefs.GetItem((MatrixPos) segment.Value, true);
                case FormsetDomainAxes.LocalName:
                    return _namedReferences.GetItem((string) segment.Value, true);
                case FormsetDomainAxes.Range:
                    return _rangeRef.GetItem((MatrixRange)segment.Value, true);
                default:
                    return base.CreateChildId(segment);
            }
        }

        public void ChangeOwnedReferenceId(MatrixCellRef reference, MatrixPos newId) {
            throw new NotSupportedException();
        }

        public MatrixCellRef GetChildReference(MatrixPos id, bool createIfNotFound) {
            return _cellRefs.GetItem(id, createIfNotFound);
        }

        public void ChangeOwnedReferenceId(SheetNamedReferenceRef reference, string newId) {
            throw new NotSupportedException();
        }

        private void ChangeRangeReferenceId(MatrixRangeRef arg1, MatrixRange arg2) {
            throw new InvalidOperationException();
        }

        private void ChangeNamedReferenceId(SheetNamedReferenceRef  namedReference, string newId) {
            throw new NotSupportedException();
        }

        public SheetNamedReferenceRef GetChildReference(string id, bool createIfNotFound) {
            return _namedReferences.GetItem(id, createIfNotFound);
        }

        public void ChangeOwnedReferenceId(MatrixRangeRef reference, MatrixRange newId) {
            throw new InvalidOperationException();
        }

        public MatrixRangeRef GetChildReference(MatrixRange id, bool createIfNotFound) {
            return _rangeRef.GetItem(id, createIfNotFound);
        }

        public void MoveChildrenToReference(SheetRef newParent) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Null until the first range node is requested, then created on that first use.
        /// </summary>
        private Dictionary<MatrixRange, RangeNode> _rangeCalcNodes=null;

        /// <summary>
        /// Returns the cached node for pos if there is one. Otherwise it creates the node, caches
        /// it and, when the sheet object is loaded, links the nodes of the range's cells to it. A
        /// node made while no sheet object is loaded is cached without those links.
        /// </summary>
        internal RangeNode MakeRangeNode(CalculationNodeList nodeList, MatrixRange pos) {
            RangeNode node;
            // A dictionary that has just been created is empty, so the lookup is skipped in that
            // branch.
            if (_rangeCalcNodes == null) {
                _rangeCalcNodes = new Dictionary<MatrixRange, RangeNode>();
            } else if (_rangeCalcNodes.TryGetValue(pos, out node)) {
                return node;
            }

            node = new RangeNode(nodeList) {Position = pos};
            _rangeCalcNodes[pos] = node;
            if (HasObject) {
                Object.LinkNodesInRange(pos,nodeList,node.Node);
            }
            return node;
        }

        /// <summary>
        /// Scans every cached range, so the cost grows with the number of range nodes, and it
        /// yields nothing if none were ever made. A cell that lies inside two cached ranges yields
        /// both nodes, in no set order.
        /// </summary>
        internal IEnumerable<RangeNode> RangesThatContainCell(MatrixPos pos) {
            if (_rangeCalcNodes != null) {
                foreach (KeyValuePair<MatrixRange, RangeNode> valueKeyVal in _rangeCalcNodes) {
                    if (valueKeyVal.Key.Contains(pos)) {
                        yield return valueKeyVal.Value;
                    }
                }
            }
        }
    }
}
