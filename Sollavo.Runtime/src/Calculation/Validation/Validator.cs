/*
 * Builds one default rule engine at type load and four shared input validators on top of it. Each
 * validator pairs a partial rule name with its final rule name, both looked up in that engine.
 * Default maps a variant type to one of these four instances.
 */
using System;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Validation
    {
    using Sollavo.Runtime.Calculation.Values;

    public static class Validator
        {
        /// <summary>
        /// Static fields are initialised before the static constructor runs, so Engine already
        /// exists when the validators below are built.
        /// </summary>
        private static readonly IValidationEngine Engine = ValidationEngine.CreateDefault();

        static Validator()
            {
            // All four validators share the single Engine, so a custom rule set cannot be passed
            // in here.
            DefaultDouble = new InputValidator("PartialDouble", "Double", 0, Engine);
            DefaultInteger = new InputValidator("PartialInteger", "Integer", 0, Engine);
            DefaultString = new InputValidator("PartialText", "Text", 0, Engine);
            DefaultBoolean = new InputValidator("PartialBoolean", "Boolean", 0, Engine);
            }

        /// <summary>
        /// Only the static constructor assigns these, so each property returns the same instance
        /// every time.
        /// </summary>
        public static IInputValidator DefaultDouble { get; private set; }
        public static IInputValidator DefaultInteger { get; private set; }
        public static IInputValidator DefaultString { get; private set; }
        public static IInputValidator DefaultBoolean { get; private set; }

        /// <summary>
        /// Decimal values use the double validators. Any other type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static IInputValidator Default(VariantTypeInfo variantTypeInfo)
            {
            switch (variantTypeInfo.TypeNum)
                {
                // A decimal therefore goes through "PartialDouble" and "Double", and is stored as
                // a double rather than a decimal.
                case VariantTypeInfo.Decimal:
                    return DefaultDouble;
                case VariantTypeInfo.Int32:
                    return DefaultInteger;
                case VariantTypeInfo.String:
                    return DefaultString;
                case VariantTypeInfo.Boolean:
                    return DefaultBoolean;
                default:
                    throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
