/*
 * Reads packed binary values through an IVariantReader, using the array creator for array values.
 * Reference values are not decoded here: when they are met, the unpacker calls
 * HandleSpecialValueTypes, which passes the reader to a delegate supplied by the caller. That
 * delegate must read the same bytes that the writer emitted after the Reference marker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using JetBrains.Annotations;


namespace Sollavo.Runtime.Structure.Forms.Data.Serialization {
	public class PackedBinaryVariantReader : IVariantReader {
		private readonly BinaryReader _reader;
		private readonly IArrayCreator			_arrayCreator;
		private readonly Func<BinaryReader, IReference>	_loadPackedReference;

		public PackedBinaryVariantReader([NotNull] BinaryReader reader)
			: this(reader, new ArrayCreator(), null) {
		}

		/// <summary>
		/// Constructors without a delegate leave it null, so they only suit data that holds no
		/// references.
		/// </summary>
		public PackedBinaryVariantReader([NotNull] Stream readStream)
			: this(readStream, new ArrayCreator(), null) {
		}

		public PackedBinaryVariantReader([NotNull] BinaryReader reader,
			[NotNull] Func<BinaryReader, IReference> loadPackedReference)
			: this(reader, new ArrayCreator(), loadPackedReference) {
		}

		public PackedBinaryVariantReader([NotNull] Stream readStream,
			[NotNull] Func<BinaryReader, IReference> loadPackedReference)
			: this(readStream, new ArrayCreator(), loadPackedReference) {
		}

		public PackedBinaryVariantReader([NotNull] BinaryReader reader, [NotNull] IArrayCreator arrayCreator,
			Func<BinaryReader, IReference> loadPackedReference) {
			_reader					= reader;
			_loadPackedReference	= loadPackedReference;
			_arrayCreator			= arrayCreator;
		}

		public PackedBinaryVariantReader([CanBeNull] Stream readStream, [NotNull] IArrayCreator arrayCreator,
			Func<BinaryReader, IReference> loadPackedReference) {
			// A stream is wrapped in a NoCloseBinaryReader. A null stream leaves the reader unset,
			// so Reader returns null.
			if (readStream != null)
				_reader = new NoCloseBinaryReader(readStream);

			_arrayCreator			= arrayCreator;
			_loadPackedReference	= loadPackedReference;
		}

		public BinaryReader Reader {
			get { return _reader; }
		}

		public int FormatVersion { get; set; }

		public int ReadInt() {
			return (int)_reader.Read7BitEncodedUInt();
		}

		public string ReadString() {
			return _reader.ReadNullableString();
		}

		public Variant ReadVariant() {
			// Value types that the unpacker does not decode itself are handed to
			// HandleSpecialValueTypes together with the same BinaryReader.
			return _reader.UnpackRuntimeValue(_arrayCreator, HandleSpecialValueTypes);
		}

		public IEnumerable<Variant> ReadAll() {
			throw new NotImplementedException();
		}

		private Variant HandleSpecialValueTypes(BinaryReader reader, PackedValueType valueType) {
			if (valueType == PackedValueType.Reference)
				return LoadPackedReference(reader);

			// Any special type other than Reference is rejected, so new packed types need a case
			// added here.
			throw new ArgumentOutOfRangeException("valueType");
		}

		private Variant LoadPackedReference(BinaryReader reader) {
			IReference reference = _loadPackedReference(reader);
			// The loaded reference is wrapped as a Variant through the runtime value proxy, so
			// callers get the same type as for any other value.
			return RuntimeValueProxy.Proxy.CreateValue(reference);
		}
	}
}
