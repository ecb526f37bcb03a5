/*
 * Extends the packed writer so that reference values are written as a Reference type marker
 * followed by the reference encoded by a UniformIdCacheOld. PackedBinaryVariantReader reads them
 * back through its reference delegate, which has to match this encoding.
 */
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Common;
using JetBrains.Annotations;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization {
	public class RuntimePackedWriterSupportingReferences : RuntimePackedWriterVisitor {
		private readonly UniformIdCacheOld _uniformIdCache;

		public RuntimePackedWriterSupportingReferences([NotNull] UniformIdCacheOld uniformIdCache)
			: base(false) {
			_uniformIdCache = uniformIdCache;
		}

		public override int Visit(BinaryWriter writer, IReference value) {
			return writer.WritePackedValueType(PackedValueType.Reference)
			       + _uniformIdCache.WriteReference(writer, value, true);
		}
	}
}
