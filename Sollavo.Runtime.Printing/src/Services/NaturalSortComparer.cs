/*
 * Compares two strings piece by piece. A run of digits at the same place in both is taken as one
 * number, and any other character is compared by its upper-case invariant form. The constructor
 * flag decides whether the result is negated.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Printing.Services
{
    /// <summary>
    /// Orders strings with their runs of digits compared by number, so "Print2" comes before
    /// "Print10". Text runs compare ordinally, ignoring case. With ascending false the order is
    /// reversed.
    /// </summary>
    public class NaturalSortComparer : IComparer<string>
    {
        private readonly bool _ascending;

        public NaturalSortComparer(bool ascending = true)
        {
            _ascending = ascending;
        }

        public int Compare(string x, string y)
        {
            int result = CompareNatural(x, y);
            // Descending order is the ascending result with its sign flipped, so nulls then sort
            // last.
            return _ascending ? result : -result;
        }

        private static int CompareNatural(string x, string y)
        {
            if (ReferenceEquals(x, y)) return 0;
            // Null sorts before any string, and two nulls are equal through the ReferenceEquals
            // check.
            if (x == null) return -1;
            if (y == null) return 1;

            int ix = 0, iy = 0;
            while (ix < x.Length && iy < y.Length)
            {
                if (char.IsDigit(x[ix]) && char.IsDigit(y[iy]))
                {
                    int startX = ix, startY = iy;
                    while (ix < x.Length && char.IsDigit(x[ix])) ix++;
                    while (iy < y.Length && char.IsDigit(y[iy])) iy++;
                    string numX = x.Substring(startX, ix - startX).TrimStart('0');
                    string numY = y.Substring(startY, iy - startY).TrimStart('0');
                    // Leading zeros are dropped first, so "007" equals "7". Then the longer digit
                    // run is the bigger number: "2" against "10" has fewer digits and compares as
                    // less.
                    if (numX.Length != numY.Length) return numX.Length.CompareTo(numY.Length);
                    int cmp = string.CompareOrdinal(numX, numY);
                    if (cmp != 0) return cmp;
                }
                else
                {
                    int cmp = char.ToUpperInvariant(x[ix]).CompareTo(char.ToUpperInvariant(y[iy]));
                    if (cmp != 0) return cmp;
                    ix++;
                    iy++;
                }
            }
            // When one string runs out, the one with fewer characters left comes first, so "ab"
            // comes before "abc".
            return (x.Length - ix).CompareTo(y.Length - iy);
        }
    }
}
