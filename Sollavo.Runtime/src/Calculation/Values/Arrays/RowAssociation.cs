/*
 * Immutable pair of an array unique id and a row number, with an optional associated array.
 * Equality and hashing use the id and row only, so two associations for the same id and row are
 * equal whatever array they carry. RowId asks the associated array for the row's GUID when that
 * array is a DataArrayBase.
 */
using Sollavo.Core.Collections;
using System;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class RowAssociation : IEquatable<RowAssociation>
    {
        private readonly string _array;
        private readonly int _row;

        /// <summary>
        /// Empty array id and no associated array, keeping only the row number.
        /// </summary>
        public static RowAssociation NullRowAssociation(int rowNum) => new RowAssociation("", rowNum, null);

        public RowAssociation(string array, int row, IValueArray associatedArray)
        {
            _array = array;
            _row = row;
            AssociatedArray = associatedArray;
        }

        public string ArrayUniqueId => _array;

        public IValueArray AssociatedArray { get; private set; }

        public int RowUniqueId => _row;

        /// <summary>
        /// For id "Orders" and row 3 this gives "Orders:3".
        /// </summary>
        public string Description => ArrayUniqueId + ":" + RowUniqueId;

        public Guid RowId
        {
            get
            {
                // Any other associated array, including null, gives Guid.Empty.
                if (AssociatedArray is DataArrayBase dataArrayBase)
                    return dataArrayBase.GetRowId(RowUniqueId).AsGuid;
                return Guid.Empty;
            }
        }

        #region Value Equality

        /// <summary>
        /// AssociatedArray is not compared.
        /// </summary>
        public bool Equals(RowAssociation other)
        {
            var result =
                other._row == _row &&
                other._array == _array;
            return result;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields that Equals compares, so equal associations hash
            // alike.
            return (int)Hashing.CombineHashWithLow24Bits(
                Hashing.BeginHashWithString(_array),
                _row);
        }

        #endregion
    }
}
