/*
 * Converts a Variant to text, int, double or bool through the value's own Accept method. Each
 * target type uses one static visitor instance, created once and shared by every call. The result
 * comes entirely from that visitor; the nullable return types give it a way to report that no
 * value was obtained. ValueResolverExtensions forwards the same calls so they can be written as
 * methods on the context.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;

public static class ValueResolver {
  static readonly Sollavo.Runtime.Calculation.Values.IRuntimeValueVisitor<IRuntimeValueContext, string> TextResolvingVisitor = new ResolveTextVisitor();
  public static string ResolveText(IRuntimeValueContext context, Variant value) {
    return value.Accept(context, TextResolvingVisitor);
  }

  static readonly Sollavo.Runtime.Calculation.Values.IRuntimeValueVisitor<IRuntimeValueContext, int?> IntValueResolvingVisitor = new ResolveIntVisitor();
  public static int? ResolveInt(IRuntimeValueContext context, Variant value) {
    return value.Accept(context, IntValueResolvingVisitor);
  }

  static readonly Sollavo.Runtime.Calculation.Values.IRuntimeValueVisitor<IRuntimeValueContext, double?> DoubleValueResolvingVisitor = new ResolveDoubleVisitor();
  public static double? ResolveDouble(IRuntimeValueContext context, Variant value) {
    return value.Accept(context, DoubleValueResolvingVisitor);
  }

  /// <summary>
  /// This visitor and the one below differ only in the flag given to ResolveBoolVisitor.
  /// ResolveBool uses false, and ResolveBoolAsNullOnEmpty uses true.
  /// </summary>
  static readonly Sollavo.Runtime.Calculation.Values.IRuntimeValueVisitor<IRuntimeValueContext, bool?> BoolResolvingVisitor = new ResolveBoolVisitor(false);
  public static bool? ResolveBool(IRuntimeValueContext context, Variant value) {
    return value.Accept(context, BoolResolvingVisitor);
  }

  static readonly Sollavo.Runtime.Calculation.Values.IRuntimeValueVisitor<IRuntimeValueContext, bool?> BoolAsNullOnEmptyResolvingVisitor = new ResolveBoolVisitor(true);
  public static bool? ResolveBoolAsNullOnEmpty(IRuntimeValueContext context, Variant value) {
    return value.Accept(context, BoolAsNullOnEmptyResolvingVisitor);
  }
}

/// <summary>
/// The same resolutions as extension methods of the context.
/// </summary>
public static class ValueResolverExtensions {
  /// <summary>
  /// Each extension forwards unchanged to the static method of the same name.
  /// </summary>
  public static string ResolveText(this IRuntimeValueContext context, Variant value) => ValueResolver.ResolveText(context, value);
  public static int? ResolveInt(this IRuntimeValueContext context, Variant value) => ValueResolver.ResolveInt(context, value);
  public static double? ResolveDouble(this IRuntimeValueContext context, Variant value) => ValueResolver.ResolveDouble(context, value);
  public static bool? ResolveBool(this IRuntimeValueContext context, Variant value) => ValueResolver.ResolveBool(context, value);
  public static bool? ResolveBoolAsNullOnEmpty(this IRuntimeValueContext context, Variant value) => ValueResolver.ResolveBoolAsNullOnEmpty(context, value);
}
