/*
 * Caches the parsed formula AST of each cell on one sheet, keyed by matrix position, and sits
 * below a FormOptimizationInfo in the uniform-id navigation tree with SheetName as its Id. Cells
 * are added or updated through AddCellInfo, and they are persisted with Write and restored with
 * Read in the same count-prefixed layout. CalculateMatrixMaximums reduces the cached positions to
 * the rightmost cell of each populated row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.IO;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class SheetOptimizationInfo : NavigableChildBase<FormOptimizationInfo, FormMasterId, string>
    {
        public List<AstReference> References;

        /// <summary>
        /// One entry per populated row, holding that row's highest-column cell, ordered from the
        /// highest row down; it stays empty until CalculateMatrixMaximums runs.
        /// </summary>
        public List<MatrixPos> SheetMatrixMaximums;

        /// <summary>
        /// Also serves as the sheet's Id, so it is null until it is assigned.
        /// </summary>
        public string SheetName;

        /// <summary>
        /// Keyed by each cell's Id, so a position holds at most one entry.
        /// </summary>
        private readonly Dictionary<MatrixPos, CellOptimizationInfo> _cells = new Dictionary<MatrixPos, CellOptimizationInfo>();

        public SheetOptimizationInfo(FormOptimizationInfo parent)
            : base(parent)
        {
            References = new List<AstReference>();
            SheetMatrixMaximums = new List<MatrixPos>();
        }

        public IEnumerable<CellOptimizationInfo> CellAstInfo
        {
            get
            {
                return _cells.Values;
            }
        }

        /// <summary>
        /// If the position is already cached, only its AST is replaced, so repeated calls for one
        /// cell never add a second entry.
        /// </summary>
        public void AddCellInfo(MatrixPos id, IAstNode formulaAst)
        {
            CellOptimizationInfo toCache;
            if (_cells.TryGetValue(id, out toCache))
            {
                toCache.FormulaAst = formulaAst;
                return;
            }

            CellOptimizationInfo info = new CellOptimizationInfo(this, id) { FormulaAst = formulaAst };

            _cells.Add(info.Id, info);
        }

        /// <summary>
        /// Returns null, not an exception, when no cell is cached at the position.
        /// </summary>
        public CellOptimizationInfo GetCellInfo(MatrixPos id)
        {
            CellOptimizationInfo info;
            if (_cells.TryGetValue(id, out info))
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// Example: cached cells (row 1, col 2), (1, 5) and (3, 1) group to (1, 5) and (3, 1), and
        /// the result is [(3, 1), (1, 5)]; the list is replaced, not appended to, and an empty
        /// sheet gives an empty list.
        /// </summary>
        public void CalculateMatrixMaximums()
        {
            //Calculate matrix maximums for each row
            IEnumerable<MatrixPos> maxPositions = _cells.Select(kvp => kvp.Key)
                .GroupBy(p => p.Row)
                .Select(g => g.MaxBy(p => p.Column));

            SheetMatrixMaximums = maxPositions.OrderByDescending(p => p.Row).ToList();
        }

        public void Write(BinaryWriter writer)
        {
            // Only cells with non-empty FormulaBytes are written, and the count prefix matches
            // that filtered list, because Read consumes exactly that many records.
            List<CellOptimizationInfo> cellsWithFormulae = _cells.Values.Where(coi => coi.FormulaBytes != null && coi.FormulaBytes.Length > 0).ToList();
            writer.Write7BitEncodedInt(cellsWithFormulae.Count);
            foreach (CellOptimizationInfo cellInfo in cellsWithFormulae)
            {
                cellInfo.Write(writer);
            }
        }

        public void Read(BinaryReader reader)
        {
            // Entries are added to whatever is already cached, and Dictionary.Add throws on a
            // position that is already present.
            int count = reader.Read7BitEncodedInt();
            for (int i = 0; i < count; i++)
            {
                CellOptimizationInfo cellInfo = CellOptimizationInfo.Read(reader, this);
                _cells.Add(cellInfo.Id, cellInfo);
            }
        }

        #region Implementation of IHasUniformId

        public override string Id
        {
            get { return SheetName; }
        }

        #endregion

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            switch ((FormsetDomainAxes)segment.Axis.AxisId)
            {
                case FormsetDomainAxes.Cell:
                    MatrixPos pos = segment.GetValue<MatrixPos>();
                    // This scans the cached cells comparing Position and does not use the
                    // dictionary key; it returns null when no cell matches.
                    return CellAstInfo.FirstOrDefault(coi => coi.Position.Equals(pos));
                case FormsetDomainAxes.LocalName:
                case FormsetDomainAxes.Metadata:
                    throw new NotImplementedException("Metadata Axis not implemented on sheet");
                default:
                    throw new ArgumentOutOfRangeException("segment", "Invalid segment axis");
            }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.Sheet;
        }
    }
}
