/*
 * Also passes verification and the UsesArrayRefs flag through to the wrapped array, besides what
 * the summary lists.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values
{
	/// <summary>
	/// An array that wraps another array and reports the wrapped array's
	/// container id, version and row ids.
	/// </summary>
	public abstract class VersionedDerivedArray : DerivedArrayBase
	{
		private readonly IValueArray _inner;

		protected VersionedDerivedArray(IValueArray inner)
		{
			_inner = inner;
		}

		public override IUniformId ContainerUniformId => _inner.ContainerUniformId;

		public override long Version => _inner.Version;

		public override bool Verify(Core.Matrix.MatrixPos pos, bool isZeroSignificant)
		{
			return _inner.Verify(pos, isZeroSignificant);
		}

		public override bool ArrayEquals(IValueArray other)
		{
		    // The subclass is ignored: two derived arrays are equal when their wrapped arrays are,
		    // and a non-derived array never is.
		    return other is VersionedDerivedArray otherArray && _inner.ArrayEquals(otherArray._inner);
		}

		public override Core.Values.Variant GetRowId(int row)
		{
			return _inner.GetRowId(row);
		}

        public override bool UsesArrayRefs => _inner.UsesArrayRefs;
	}
}
