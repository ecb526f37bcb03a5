/*
 * Bundles both object conversion directions into one IRuntimeVariantConverter<Object>. A
 * ToObjectConverter turns visited variants into plain objects, and a FromObjectConverter
 * dispatches plain objects back into RuntimeValue results. Each instance keeps one of each for its
 * whole lifetime.
 */
using System;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    //--------------------------------------------------------//
    public class SimpleObjectConverter
    : IRuntimeVariantConverter<Object>
    {
        private readonly IRuntimeVariantVisitor<UnusedType, Object> _toConverter
    = new ToObjectConverter<UnusedType>();
        private readonly IRuntimeValueDispatcher<Object, RuntimeValue> _fromConverter
    = new FromObjectConverter();

        //--------------------------------------------------------//
        public IRuntimeVariantVisitor<UnusedType, Object> ToConverter
        { get { return _toConverter; } }

        //--------------------------------------------------------//
        public IRuntimeValueDispatcher<Object, RuntimeValue> FromConverter
        { get { return _fromConverter; } }
    } // End of class
} // End of namespace
