/*
 * Copies runtime values into a destination described by a ValueDuplicatorContext. DuplicateValue
 * dispatches on the value's kind through the visitor interface. Scalars are re-created through the
 * value proxy and special markers map to their shared instances. Lists, enhanced values and
 * app-defined values are rebuilt by duplicating their parts recursively. References and arrays are
 * rebound to the destination, so the context's reference creator and id navigator must be set
 * before such values are duplicated.
 */
namespace Sollavo.Runtime.Calculation.Values.Services
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Sollavo.Core.Values;
  using Sollavo.Runtime.Calculation.Reference;
  using Sollavo.Runtime.Calculation.Values.Arrays;
  using Sollavo.Runtime.Calculation.Values;
  using Sollavo.Runtime.UniformIds;

  public partial class ValueDuplicator : IValueDuplicator<Variant, Variant>, IRuntimeValueVisitor<ValueDuplicatorContext, Variant>
  {
    /// <summary>
    /// Set by the constructor; callers fill in its destination properties before calling
    /// DuplicateValue, and nested duplications reuse this same context.
    /// </summary>
    public ValueDuplicatorContext Context { get; private set; }

    public ValueDuplicator()
    {
      Context = new ValueDuplicatorContext();
    }

    public Variant DuplicateValue(Variant sourceValue)
    {
      return sourceValue.Accept(Context, this);
    }

    #region *** Value Type Visits ***
    public Variant Visit(ValueDuplicatorContext context, double value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, int value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, string value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, bool value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, Guid value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, DateTime value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, CalcValueError value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    /// <summary>
    /// Any type code other than the four markers handled here throws ArgumentOutOfRangeException.
    /// </summary>
    public Variant VisitSpecial(ValueDuplicatorContext context, VariantTypeCode typeCode)
    {
      switch (typeCode)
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
          throw new ArgumentOutOfRangeException("typeCode");
      }
    }

    public Variant Visit(ValueDuplicatorContext context, IReference value)
    {
      // Throws InvalidOperationException when no reference creator is set; the new reference is
      // created relative to the destination navigator's uniform id.
      if (context.DstReferenceCreator == null)
      {
        throw new InvalidOperationException("Destination Reference Default must be provide in order to duplicate references");
      }

      var newRef = context.DstReferenceCreator.DuplicateReference(context.DstIdNavigator.UniformId, value);
      return RuntimeValueProxy.Proxy.CreateValue(newRef);
    }

    public Variant Visit(ValueDuplicatorContext context, IEnumerable<Variant> valueList)
    {
      // Each element is duplicated by the same rules, so nested lists, references and arrays are
      // handled recursively.
      return RuntimeValueProxy.Proxy.CreateValueFromList(valueList.Select(DuplicateValue));
    }

    public Variant Visit(ValueDuplicatorContext context, EnhancedValue value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(DuplicateValue(value.Value), DuplicateValue(value.ExtraData)));
    }

    public Variant Visit(ValueDuplicatorContext context, AppDefinedValue value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(value.AppTypeNum, DuplicateValue(value.Value)));
    }

    public Variant Visit(ValueDuplicatorContext context, byte[] value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, decimal value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(value);
    }

    public Variant Visit(ValueDuplicatorContext context, ICellDataArray value)
    {
      return RuntimeValueProxy.Proxy.CreateValue(DuplicateArray(value));
    }
    #endregion

    /// <summary>
    /// Maps the source array to the destination by uniform id: that id is looked up first, and only
    /// when it is absent is a new array created in the destination parent under the source id's
    /// Segment.
    /// </summary>
    private IValueArray DuplicateArray(ValueDuplicatorContext context, IValueArray source)
    {
      if (context.DstIdNavigator == null)
      {
        throw new InvalidOperationException("Destination ID Navigator must be provided to duplicate arrays");
      }

      // An array already present at that id is returned as is, so an array reached twice is not
      // created twice and its contents are not copied again.
      var existingDest = context.DstIdNavigator.ResolveId(source.ContainerUniformId);
      if (existingDest != null)
      {
        return (IValueArray)existingDest;
      }

      // A source array must sit inside a container; its parent id is resolved in the destination
      // to find where to create the copy.
      var destParentId = source.ContainerUniformId.Parent;
      if (destParentId == null)
      {
        throw new InvalidOperationException("Attempt to duplicate an array that is not contained");
      }

      var destParentHost = context.DstIdNavigator.ResolveId(destParentId) as IArrayContainer;
      if (destParentHost == null)
      {
        throw new InvalidCastException("Array host does not implement IArrayContainer!");
      }

      var newArray = destParentHost.CreateArray(source.ContainerUniformId.Segment);
      DuplicateArrayContents(newArray, source);

      return newArray;
    }

    private void DuplicateArrayContents(IValueArray dest, IValueArray source)
    {
      // Sizes the destination from the source's row count and column names, then copies every cell
      // of the source range, duplicating each value recursively.
      dest.Initialize(source.NumRows, source.ColumnNames);
      foreach (var pos in source.Range.Cells)
      {
        var dupedValue = DuplicateValue(source.GetItem(pos));
        dest.SetItem(pos, dupedValue);
      }
    }
  }
}
