/*
 * Replaces every simple reference within a value by its resolved value, and rebuilds app-defined
 * values, enhanced values and lists around their resolved parts. Other reference kinds are
 * returned unchanged as the context's Item2. A simple reference that cannot be resolved becomes
 * the runtime invalid-value error in its place, and the rest of the walk continues.
 * ResolveLambdaArgumentsVisitor hands a value to this visitor once it finds a lambda argument
 * somewhere inside it.
 */
using System;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Calculation.Reference
{
	public class ForceResolveLambdaArgumentsVisitor : RuntimePassthroughVisitor<ICanResolveReferences>
	{
		/// <summary>
		/// No lambda-argument check is made here, so every simple reference is resolved, whatever
		/// it points at.
		/// </summary>
		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, IReference value)
		{
			if (value.ReferenceType != ReferenceType.Simple)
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
			Variant typeValue = RuntimeValueProxy.Accept(Tuple.Create(context.Item1, value.Value), value.Value, this);
			return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(value.AppTypeNum, typeValue));
		}

		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, EnhancedValue value)
		{
			Variant v1 = RuntimeValueProxy.Accept(Tuple.Create(context.Item1, value.Value), value.Value, this);
			// Both the main value and the extra data are walked, so a reference in either part is
			// replaced.
			Variant v2 = RuntimeValueProxy.Accept(Tuple.Create(context.Item1, value.ExtraData), value.ExtraData, this);
			return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(v1, v2));
		}

		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, System.Collections.Generic.IEnumerable<Variant> valueList)
		{
			return RuntimeValueProxy.Proxy.CreateValueFromList(
				valueList.Select(v => RuntimeValueProxy.Accept(Tuple.Create(context.Item1, v), v, this)));
		}
	}
}
