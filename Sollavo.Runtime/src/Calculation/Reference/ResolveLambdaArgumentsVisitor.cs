/*
 * Resolves the references in a value only when that value contains a lambda argument reference;
 * otherwise the value is returned unchanged as the context's Item2. NeedsResolve runs
 * IsLambdaArgVisitor under a RuntimeDeepVisitor to search the value at any depth. When an
 * app-defined value, enhanced value or list contains such an argument, the whole value goes to
 * ForceResolveLambdaArgumentsVisitor. That visitor then resolves every simple reference inside,
 * not only the argument ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Calculation.Reference
{
	public class ResolveLambdaArgumentsVisitor : RuntimePassthroughVisitor<ICanResolveReferences>
	{
		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, IReference value)
		{
			// A top-level simple reference is resolved only when it is itself a lambda argument.
			// If it cannot be resolved, it becomes the invalid-value error.
			if (value.ReferenceType != ReferenceType.Simple || !NeedsResolve(context.Item2))
			{
				return context.Item2;
			}
			Variant result;
			if (!context.Item1.ReferenceResolver.TryResolveToValue(value, out result))
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return result;
		}
		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, AppDefinedValue value)
		{
			// Forcing starts from Item2, the whole value, so ForceResolveLambdaArgumentsVisitor
			// rebuilds it with the same app type number.
			return NeedsResolve(value.Value) ? RuntimeValueProxy.Accept(context, context.Item2,
				new ForceResolveLambdaArgumentsVisitor()) : context.Item2;
		}

		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, EnhancedValue value)
		{
			return NeedsResolve(value.Value) || NeedsResolve(value.ExtraData) ?
				RuntimeValueProxy.Accept(context, context.Item2, new ForceResolveLambdaArgumentsVisitor()) : context.Item2;
		}

		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, IEnumerable<Variant> valueList)
		{
			return valueList.Any(NeedsResolve) ?
				RuntimeValueProxy.Accept(context, context.Item2, new ForceResolveLambdaArgumentsVisitor()) : context.Item2;
		}

		private static bool NeedsResolve(Variant value)
		{
			// New visitors are created on every call, because IsLambdaArgVisitor keeps its result
			// in Data and never clears it.
			RuntimeDeepVisitor<UnusedType> deepVisitor = new RuntimeDeepVisitor<UnusedType>(UnusedType.Value);
			IsLambdaArgVisitor visitor = new IsLambdaArgVisitor();
			RuntimeValueProxy.Accept(visitor, value, deepVisitor);
			return visitor.Data;
		}
	}
}
