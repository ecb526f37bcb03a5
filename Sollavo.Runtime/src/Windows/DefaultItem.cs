/*
 * Holds two values of any types. Only the first is displayed, through its ToString, and a null
 * first value displays as an empty string.
 */
namespace Sollavo.Runtime.Windows
{
  public class DefaultItem<TSource1, TSource2>
  {
    public DefaultItem(TSource1 src1, TSource2 src2)
    {
      this.Source1 = src1;
      this.Source2 = src2;
    }

    public TSource1 Source1 { get; protected set; }
    public TSource2 Source2 { get; protected set; }

    public override string ToString()
    {
      if (Source1 == null)
      {
        return string.Empty;
      }
      return this.Source1.ToString();
    }
  }
}
