/*
 * Resolves a value toward a plain value by dispatching it through a runtime value visitor.
 * References are resolved through the context's reference resolver, and value-array references are
 * replaced by the value they directly reference. Enhanced values are rebuilt after their extra
 * data and wrapped value are visited. Each result is visited again, until a kind this class does
 * not override reaches the base visitor. The "Reflected" marker is stripped from values resolved
 * from references. When it is an enhanced value's extra data, the wrapped value is kept
 * unresolved.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.Reference
{
    /// <summary>
    /// Resolves <see cref="IReference"/> instances to their values.
    /// </summary>
    public class ShallowResolveToValueVisitor :
        RuntimePassthroughVisitor<ICanResolveReferences>
    {
        /// <summary>
        /// Name of the enhanced-data field removed from every value obtained by resolving a
        /// reference.
        /// </summary>
        private static Variant _reflectedFieldName = RuntimeValueProxy.Proxy.CreateValue("Reflected");

        #region Singleton & constructor

        #region private static readonly IRuntimeValueVisitor<Tuple<ICanResolveReferences, Variant>, Variant> Singleton
        /// <summary>
        /// Returns the singleton of the visitor
        /// </summary>
        private static readonly IRuntimeValueVisitor<Tuple<ICanResolveReferences, Variant>, Variant> Singleton =
            new ShallowResolveToValueVisitor();
        #endregion

        #endregion

        #region Static methods

        #region public static Variant Resolve(ICanResolveReferences context, Variant valueToResolve)
        public static Variant Resolve(ICanResolveReferences context, Variant valueToResolve)
        {
            // The tuple carries the context and the starting value; the value is also passed
            // separately as the item being dispatched.
            return (RuntimeValueProxy.Accept(Tuple.Create(context, valueToResolve), valueToResolve, Singleton));
        }
        #endregion

        #endregion

        public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, IReference value)
        {
            Variant retVal;

            if (!context.Item1.ReferenceResolver.TryResolveToValue(value, out retVal))
            {
                // An unresolvable reference becomes the invalid-value runtime error instead of an
                // exception.
                return (RuntimeValueProxy.RuntimeErrorInvalidValue);
            }

            retVal = RemoveEnhancedDataFieldVisitor.RemoveField(context.Item1, retVal, _reflectedFieldName);

            // The resolved value is visited again, so a reference whose value is another reference
            // or an enhanced value is resolved further.
            return (RuntimeValueProxy.Accept(Tuple.Create(context.Item1, retVal), retVal, this));
        }

        public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, IValueArrayRef value)
        {
            Variant directlyReferencedValue = value.GetDirectlyReferencedValue();
            return (RuntimeValueProxy.Accept(Tuple.Create(context.Item1, directlyReferencedValue), directlyReferencedValue, this));
        }

        public override Variant Visit(Tuple<ICanResolveReferences, Variant> context, EnhancedValue value)
        {
            var runtimeValueProxy = RuntimeValueProxy.Proxy;
            var extraData = runtimeValueProxy
                .Accept(Tuple.Create(context.Item1, value.ExtraData), value.ExtraData, this);
            Variant resultValue;
            // Extra data equal to "Reflected" in any letter case leaves the wrapped value exactly
            // as stored. Any other extra data lets the wrapped value be resolved recursively.
            // Either way the result is rewrapped with the resolved extra data.
            if (extraData.IsString && extraData.ActualValue<string>().EqualsIgnoreCase("Reflected"))
            {
                resultValue = value.Value;
            }
            else
            {
                resultValue = runtimeValueProxy
                    .Accept(Tuple.Create(context.Item1, value.Value), value.Value, this);
            }

            return (runtimeValueProxy.CreateValue(EnhancedValue.Create(resultValue, extraData)));
        }
    }
}
