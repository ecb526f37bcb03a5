/*
 * Writes each matrix cell of a sheet in the shared cell layout, wrapped in MatrixCell markers, and
 * admits only unmerged cells and merge heads.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Runtime.Structure.Forms.Common;
using System.IO;

namespace Sollavo.Runtime.Presentation.Serialization
{
    public class SpreadsheetCellsRegressionWriter : MatrixItemBinaryWriterBase<IMatrixCellPresentation>
    {
        private readonly UniformIdCacheOld _uniformIdCache;

        public SpreadsheetCellsRegressionWriter(BinaryWriter writer, UniformIdCacheOld uniformIdCache) : base(writer)
        {
            _uniformIdCache = uniformIdCache;
        }

        public override void WriteItem(IMatrixCellPresentation item)
        {
            Writer.WriteDbgStart("MatrixCell");
            SheetPresentationRegressionWriter.WriteCell(Writer, item, _uniformIdCache);
            Writer.WriteDbgEnd();
        }

        /// <summary>
        /// A merged range is thus represented by its head cell alone, because every other cell it
        /// covers returns false here.
        /// </summary>
        public override bool ShouldWriteItem(IMatrixCellPresentation item)
        {
            return !item.IsMerged || item.IsMergedHead;
        }
    }
}
