namespace Sollavo.Runtime.Calculation.Values.Services
{
  using Sollavo.Core.Values;
  using Sollavo.Runtime.Calculation.Values.Arrays;

  /// <summary>
  /// The array kinds and lambdas of the duplicator.
  /// </summary>
  public partial class ValueDuplicator
  {
    public Variant Visit(ValueDuplicatorContext context, IValueArray value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(DuplicateArray(context, value));
    }

    /// <summary>
    /// An array reference is duplicated as the value it refers to.
    /// </summary>
    public Variant Visit(ValueDuplicatorContext context, IValueArrayRef value)
    {
      return DuplicateValue(value.GetDirectlyReferencedValue());
    }

    /// <summary>
    /// A lambda holds only its formula, which no duplication changes, so it is shared.
    /// </summary>
    public Variant Visit(ValueDuplicatorContext context, RuntimeLambda value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    private IValueArray DuplicateArray(ICellDataArray source)
    {
      return DuplicateArray(Context, source.ValueArray);
    }
  }
}
