/*
 * Derives from InvalidOperationException, so handlers for that type also catch it.
 */
using System;

namespace Sollavo.Core.Matrix
{
    public class MatrixPosOutOfRangeException : InvalidOperationException
    {
        public MatrixPosOutOfRangeException(string s) : base(s)
        {
        }
    }
}
