/*
 * Adapts a source that can list all of its stored items. Enumeration therefore walks only those
 * stored entries, instead of probing every cell of the range as MatrixAdapterBase does. Sub-range
 * filters use MatrixRange.Contains. Single-cell access and clearing go straight to the source.
 * Items come out in whatever order AllMatrixItems yields them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix
{
    public class EnhancedMatrixAdapter<T> : MatrixAdapterBase<T> where T : class
    {
        private readonly ICanAdaptToValueMatrixEnhanced<T> _inner;

        public EnhancedMatrixAdapter(ICanAdaptToValueMatrixEnhanced<T> inner)
        {
            _inner = inner;
        }

        public override MatrixRange Range
        {
            get { return _inner.MatrixRange; }
        }

        /// <summary>
        /// With Skip, the sparse sequence passes through unchanged. With ReturnNull, it is handed
        /// to FillInTheBlanks with a factory that returns null for each position it asks for,
        /// bounded by range. Because this is an iterator, the switch runs only when the result is
        /// first enumerated, and so does the exception for an unknown value.
        /// </summary>
        private IEnumerable<IItemWithMatrixPos<T>> HandleMissingItems(IEnumerable<IItemWithMatrixPos<T>> src, MatrixRange range, MissingItemHandling missingItemHandling)
        {
            switch (missingItemHandling)
            {
                case MissingItemHandling.Skip:
                    foreach (var item in src)
                        yield return item;
                    break;
                case MissingItemHandling.Create:
                    throw new NotImplementedException();
                case MissingItemHandling.ReturnNull:
                    foreach (var item in src.FillInTheBlanks(range, pos => null))
                        yield return item;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("missingItemHandling");
            }
        }

        public override IEnumerable<IItemWithMatrixPos<T>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return HandleMissingItems(_inner.AllMatrixItems, _inner.MatrixRange, missingItemHandling);
        }

        public override IEnumerable<T> ItemsInRange(MatrixRange subRange)
        {
            // Unlike the positional variants, this always leaves out empty cells and takes no
            // missing-item policy.
            return _inner.AllMatrixItems.Where(x => subRange.Contains(x.Position)).Select(i => i.Item);
        }

        public override IEnumerable<IItemWithMatrixPos<T>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            // The ReturnNull padding covers only subRange, not the whole matrix range.
            return HandleMissingItems(_inner.AllMatrixItems.Where(x => subRange.Contains(x.Position)), subRange, missingItemHandling);
        }

        public override T GetItem(MatrixPos position)
        {
            return _inner.GetItem(position);
        }

        public override T GetOrCreateItem(MatrixPos position, out bool created)
        {
            return _inner.GetOrCreateItem(position, out created);
        }

        protected override void ClearItem(MatrixPos position)
        {
            _inner.ClearItem(position);
        }

        public override void Clear()
        {
            _inner.ClearAllItems();
        }
    }
}
