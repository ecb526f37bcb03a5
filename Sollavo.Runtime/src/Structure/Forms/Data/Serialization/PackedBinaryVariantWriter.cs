/*
 * Implements IVariantWriter over a BinaryWriter, with compact ints, nullable strings, and variants
 * serialized by a packed writer visitor. The constructor chosen sets which visitor is used: one
 * that supports references through a uniform id cache, a plain one without array calcs, or one
 * built from a stream with optional array-calc saving and formset data. SaveNextArrayCalcs
 * forwards to the visitor, so it affects the next variant written through WriteVariant.
 */
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class PackedBinaryVariantWriter : IVariantWriter
	{
		private readonly BinaryWriter _writer;

		/// <summary>
		/// The visitor holds serialization state across WriteVariant calls, such as the request
		/// from SaveNextArrayCalcs.
		/// </summary>
		private readonly RuntimePackedWriterVisitor _packedWriter;

		public PackedBinaryVariantWriter(BinaryWriter writer, UniformIdCacheOld uniformIdCache)
		{
			_writer = writer;

			_packedWriter = new RuntimePackedWriterSupportingReferences(uniformIdCache);
		}

		public PackedBinaryVariantWriter(BinaryWriter writer)
		{
			_writer = writer;

			_packedWriter = new RuntimePackedWriterVisitor(false);
		}

		public PackedBinaryVariantWriter(Stream writeStream, bool saveArrayCalcs = false, IFormsetData formsetData = null)
		{
			// With a null stream, both the writer and the visitor stay null, so every write method
			// would then fail.
			if (writeStream != null)
			{
				_writer = new NoCloseBinaryWriter(writeStream);

				_packedWriter = new RuntimePackedWriterVisitor(saveArrayCalcs, formsetData);
			}
		}

		public void SaveNextArrayCalcs()
		{
			_packedWriter.SaveNextArrayCalcs();
		}

		public BinaryWriter Writer { get { return _writer; } }

		public void Write(int value)
		{
			// The cast keeps the bits, so negative values, such as the int.MinValue used for
			// absent periods, are written as large unsigned values.
			_writer.Write7BitEncodedUInt((uint)value);
		}

		public void Write(string value)
		{
			_writer.WriteStringOrNull(value);
		}

		public void WriteVariant(Variant value)
		{
			// Each variant is dispatched through RuntimeValueProxy to the packed visitor, which
			// writes it to the same BinaryWriter.
			RuntimeValueProxy.Accept(_writer, value, _packedWriter);
		}

		public void WriteAll(System.Collections.Generic.IEnumerable<Variant> values)
		{
			values.ForEach(WriteVariant);
		}

		/// <summary>
		/// Writes nothing; no debug markers enter the packed stream.
		/// </summary>
		public void WriteDbgStart(string recordName)
		{
		}

		public void WriteDbgEnd()
		{
		}
	}
}
