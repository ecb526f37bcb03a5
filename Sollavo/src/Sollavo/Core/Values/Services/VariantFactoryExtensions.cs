/*
 * Builds variants from special codes or from arbitrary objects through an IVariantFactory. Special
 * codes map to the shared Variant instances without touching the factory. Objects are classified
 * by VariantTypeInfo.FromTypeOfObject and cast to the matching type before the factory creates the
 * value. The private overload reports unsupported objects through a flag, and the public one turns
 * that flag into an InvalidCastException.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public static class VariantFactoryExtensions
    {
        /// <summary>
        /// Only the four codes with a shared instance are accepted; any other code throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Variant CreateSpecial(this IVariantFactory factory, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Unset:
                    return Variant.Unset;

                case VariantTypeCode.Empty:
                    return Variant.Empty;

                case VariantTypeCode.StickyEmpty:
                    return Variant.StickyEmpty;

                case VariantTypeCode.FailedMatch:
                    return Variant.FailedMatch;

                default:
                    throw new ArgumentOutOfRangeException("specialType");
            }

        }

        private static Variant CreateFromObject(this IVariantFactory factory, object obj, ref bool gotError)
        {
            // Empty is the fallback: an unusable or app-defined object returns Empty with gotError
            // set, and a type number matching no case returns Empty without an error.
            var result = Variant.Empty;

            // The classification decides the cast, so each case casts obj to the type that matches
            // its type number.
            switch (VariantTypeInfo.FromTypeOfObject<Variant>(obj).TypeNum)
            {
                case VariantTypeInfo.Unusable:
                    gotError = true;
                    break;

                case VariantTypeInfo.Unset:
                    result = Variant.Unset;
                    break;

                case VariantTypeInfo.Empty:
                    result = Variant.Empty;
                    break;

                case VariantTypeInfo.StickyEmpty:
                    result = Variant.StickyEmpty;
                    break;

                case VariantTypeInfo.Double:
                    result = factory.CreateValue((double)obj);
                    break;

                case VariantTypeInfo.Int32:
                    result = factory.CreateValue((int)obj);
                    break;

                case VariantTypeInfo.String:
                    result = factory.CreateValue((string)obj);
                    break;

                case VariantTypeInfo.Boolean:
                    result = factory.CreateValue((bool)obj);
                    break;

                case VariantTypeInfo.Guid:
                    result = factory.CreateValue((Guid)obj);
                    break;

                case VariantTypeInfo.DateTime:
                    result = factory.CreateValue((DateTime)obj);
                    break;

                case VariantTypeInfo.ValueList:
                    result = factory.CreateValueFromList((System.Collections.Generic.IEnumerable<Variant>)obj);
                    break;

                case VariantTypeInfo.ByteArray:
                    result = factory.CreateValue((byte[])obj);
                    break;

                case VariantTypeInfo.Decimal:
                    result = factory.CreateValue((decimal)obj);
                    break;


                case VariantTypeInfo.EnhancedValue:
                    {
                        var discrim = (EnhancedValue) obj;
                        // Enhanced values are rebuilt through Variant.CreateEnhancedValue rather
                        // than through the factory.
                        result = Variant.CreateEnhancedValue(discrim.Value, discrim.ExtraData);
                    }
                    break;

                case VariantTypeInfo.FailedMatch:
                    result = Variant.FailedMatch;
                    break;

                case VariantTypeInfo.AppDefinedValue:
                    // App-defined objects are not converted here and are reported as errors.
                    gotError = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Creates a new variant implied from the specified object.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="obj">The object.</param>
        /// <exception cref="System.InvalidCastException"></exception>
        public static Variant CreateFromObject(this IVariantFactory factory, object obj)
        {
            var gotError = false;
            // The private overload does the work; this wrapper only turns the error flag into an
            // exception.
            var result = factory.CreateFromObject(obj, ref gotError);

            if(gotError)
                throw new InvalidCastException("Cannot create {0} from object of type {1}".FormatWith(typeof(Variant).Name, obj.GetType().Name));

            return result;
        }
    }
}
