/*
 * Compares form keys with FormKey's own == and GetHashCode, so two keys match when their table
 * names are equal ignoring case.
 */
using System.Collections.Generic;
namespace Sollavo.Runtime.Structure.Forms.Common
{
  public class DefaultFormKeyComparer : IEqualityComparer<FormKey>
  {
    public static readonly IEqualityComparer<FormKey> Instance = new DefaultFormKeyComparer();


    public bool Equals( FormKey x, FormKey y )
    {
      return x == y;
    }

    public int GetHashCode( FormKey obj )
    {
      return obj.GetHashCode();
    }
  }
}
