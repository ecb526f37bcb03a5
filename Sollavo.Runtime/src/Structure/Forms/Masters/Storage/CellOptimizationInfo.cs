/*
 * Holds one cell's precompiled formula within a sheet's optimization info, keyed by matrix
 * position as its uniform-id child. Write emits the position, the byte length and the formula
 * bytes. Read consumes the same three items in the same order and leaves FormulaAst unset. Cells
 * have no children, so GetChild throws.
 */
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class CellOptimizationInfo : NavigableChildBase<SheetOptimizationInfo, string, MatrixPos>
    {
        public IAstNode FormulaAst;
        public byte[] FormulaBytes;
        public MatrixPos Position;

        public CellOptimizationInfo(SheetOptimizationInfo parent, MatrixPos position)
            : base(parent)
        {
            Position = position;
        }

        public override MatrixPos Id
        {
            get { return Position; }
        }

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            throw new System.NotSupportedException();
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.MatrixCell;
        }

        public void Write(BinaryWriter writer)
        {
            // A cell without formula bytes writes nothing, not even its position, so it never
            // reaches a reader.
            if (FormulaBytes == null || FormulaBytes.Length == 0)
            {
                return;
            }
            
            writer.Write(Position);
            writer.Write7BitEncodedInt(FormulaBytes.Length);
            writer.Write(FormulaBytes);
        }

        public static CellOptimizationInfo Read(BinaryReader reader,  SheetOptimizationInfo sheetOptimizationInfo)
        {
            MatrixPos pos = reader.ReadMatrixPos();
            int formulaLen = reader.Read7BitEncodedInt();
            // BinaryReader.ReadBytes returns a shorter array at end of stream instead of throwing,
            // so a truncated stream gives a cell with fewer bytes than formulaLen.
            byte[] formulaBytes = reader.ReadBytes(formulaLen);
            return new CellOptimizationInfo(sheetOptimizationInfo, pos)
                       {
                           FormulaBytes = formulaBytes
                       };
        }
    }
}
