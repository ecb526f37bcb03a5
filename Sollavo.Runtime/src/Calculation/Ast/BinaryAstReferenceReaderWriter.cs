/*
 * Serializes AstReference values to a binary stream and reads them back. Write emits the reference
 * kind as a 7-bit encoded integer, then that kind's payload. Explicit kinds add Form and
 * FormOrSheet strings. A cell is a matrix position plus two absolute flags, a range is two cells,
 * and a name is one string. Read switches on the leading kind tag and consumes fields for that
 * kind, so a change to the field order on one side must be made on the other.
 */
using System.IO;
using Sollavo.Core.IO;

using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Ast
{
	public class BinaryAstReferenceReaderWriter : IAstReferenceWriter<BinaryWriter>, IAstReferenceReader<BinaryReader>
	{
		private static CellPosWithAboluteInformation ReadCell(BinaryReader content)
		{
			var pos = content.ReadMatrixPos();
			bool colIsAbs = content.ReadBoolean();
			bool rowIsAbs = content.ReadBoolean();

			return CellPosWithAboluteInformation.Create(pos, colIsAbs, rowIsAbs);
		}

		private static void WriteCell(BinaryWriter content, CellPosWithAboluteInformation pos)
		{
			content.Write(pos.Position);
			content.Write(pos.RowIsAbsolute);
			content.Write(pos.ColumnIsAbsolute);
		}

		public AstReference Read(BinaryReader content)
		{
			// An unknown tag falls through the switch to the exception below, after the tag has
			// already been consumed from the stream.
			var type = (AstReferenceType)content.Read7BitEncodedInt();
			switch (type)
			{
			case AstReferenceType.LocalCell:
				return new AstLocalCellReference { Cell = ReadCell(content) };

			case AstReferenceType.ExplicitCell:
				// Object initializers run left to right, so Form is read before FormOrSheet and
				// the cell comes last, in the same order Write emits them.
				return new AstCellReference { Form = content.ReadString(), FormOrSheet = content.ReadString(), Cell = ReadCell(content) };

			case AstReferenceType.LocalRange:
				return new AstLocalRangeReference { Cell1 = ReadCell(content), Cell2 = ReadCell(content)};

			case AstReferenceType.ExplicitRange:
				return new AstRangeReference { Form = content.ReadString(), FormOrSheet = content.ReadString(), Cell1 = ReadCell(content), Cell2 = ReadCell(content) };

			case AstReferenceType.LocalName:
				return new AstLocalNameReference { Name = content.ReadString() };

			case AstReferenceType.ExplicitName:
				return new AstNameReference { Form = content.ReadString(), FormOrSheet = content.ReadString(), Name = content.ReadString() };
			}
			throw new System.ArgumentOutOfRangeException("referenceType");
		}

		public void Write(BinaryWriter content, AstReference reference)
		{
			var referenceType = reference.ReferenceType;
			// The tag goes first so that Read can choose the kind before reading anything else.
			content.Write7BitEncodedInt((int) referenceType);

			switch (referenceType)
			{
			case AstReferenceType.LocalCell:
				var localCellRef = (AstLocalCellReference)reference;
				WriteCell(content, localCellRef.Cell);
				break;
			case AstReferenceType.ExplicitCell:
				var cellRef = (AstCellReference)reference;
				// Explicit kinds write Form and FormOrSheet before the cell or name, mirroring
				// Read. A null Form (sheet only) is written as empty, which means the same when read.
				content.Write(cellRef.Form ?? string.Empty);
				// FormOrSheet, and Name for name references, are written with no null fallback,
				// and BinaryWriter.Write(string) throws on null.
				content.Write(cellRef.FormOrSheet);
				WriteCell(content, cellRef.Cell);
				break;
			case AstReferenceType.LocalRange:
				var localRangeRef = (AstLocalRangeReference)reference;
				WriteCell(content, localRangeRef.Cell1);
				WriteCell(content, localRangeRef.Cell2);
				break;
			case AstReferenceType.ExplicitRange:
				var rangeRef = (AstRangeReference)reference;
				content.Write(rangeRef.Form ?? string.Empty);
				content.Write(rangeRef.FormOrSheet);
				WriteCell(content, rangeRef.Cell1);
				WriteCell(content, rangeRef.Cell2);
				break;
			case AstReferenceType.LocalName:
				var localNameRef = (AstLocalNameReference)reference;
				content.Write(localNameRef.Name);
				break;
			case AstReferenceType.ExplicitName:
				var nameRef = (AstNameReference)reference;
				content.Write(nameRef.Form ?? string.Empty);
				content.Write(nameRef.FormOrSheet);
				content.Write(nameRef.Name);
				break;
			// A kind without a case here throws after its tag has already been written to the
			// stream.
			default:
				throw new System.ArgumentOutOfRangeException();
			}
		}
	}
}
