/*
 * Sets Data to true on reaching a simple reference whose id segment lies on the argument axis.
 * ResolveLambdaArgumentsVisitor runs it under a deep visitor to find lambda arguments at any
 * depth.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
	public class IsLambdaArgVisitor : RuntimeValueVisitorWithData<UnusedType, bool>
	{
		public override UnusedType Visit(UnusedType context, IReference value)
		{
			if (value.ReferenceType == ReferenceType.Simple && value.ReferenceUniformId.Segment.Axis == UniformId.ArgumentUniformIdAxis)
			{
				// Data is only ever set and never cleared, so a single match keeps the result
				// true.
				Data = true;
			}
			return UnusedType.Value;
		}
	}
}
