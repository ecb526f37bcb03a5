/*
 * Resolves references inside a runtime value at any depth, building on the shallow resolver so
 * that app-defined values and lists are rebuilt with each inner value resolved. Resolve starts the
 * walk with a shared instance, and each nested Accept call pairs the context's resolver with the
 * inner value being visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Reference
{
	public class DeepResolveToValueVisitor : ShallowResolveToValueVisitor
	{
		public static Variant Resolve(ICanResolveReferences context, Variant valueToResolve)
		{
			return RuntimeValueProxy.Accept(Tuple.Create(context, valueToResolve), valueToResolve, _singleton);
		}
		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, AppDefinedValue value)
		{
			// The wrapped value is visited by this same visitor, so nested values are resolved
			// before the app type number is put back.
			Variant typeValue = RuntimeValueProxy.Accept(Tuple.Create(context.Item1, value.Value), value.Value, this);
			return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(value.AppTypeNum, typeValue));
		}
		public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, IEnumerable<Variant> valueList)
		{
			var typeServices = RuntimeValueProxy.Proxy;
			// Each element gets its own context tuple holding that element, because the visitors
			// here read the value being visited from Item2.
			return typeServices.CreateValueFromList(
				valueList.Select(v => typeServices.Accept(Tuple.Create(context.Item1, v), v, this)));
		}
		private static readonly IRuntimeValueVisitor<Tuple<ICanResolveReferences, Variant>, Variant> _singleton = new DeepResolveToValueVisitor();
	}
}
