/*
 * Wraps a MatrixPos as a uniform id on a given axis; it is a leaf id, because asking it for a
 * child id throws NotSupportedException.
 */
namespace Sollavo.Runtime.Presentation
{
	using Sollavo.Core.Matrix;
	using Sollavo.Runtime.UniformIds;
	using System;

	public class MatrixPosUniformId : UniformIdBase<MatrixPos>
	{
		public MatrixPosUniformId(MatrixPos id, UniformIdAxis axis) : base(id, axis)
		{
		}

		public override IUniformId CreateChildId(IUniformIdSegment segment)
		{
			throw new NotSupportedException();
		}
	}
}
