using System;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Generic static class to create simple item with position structures.
    /// </summary>
    public static class ItemWithMatrixPos
    {
        /// <summary>
        /// Convenience function for creating an instance of ItemWithMatrixPos
        /// without having to specify the type of the item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="position">Position of item.</param>
        /// <param name="item">The item.</param>
        /// <returns>Structure with item and position fields.</returns>
        public static IItemWithMatrixPos<T> Create<T>(MatrixPos position, T item)
        {
            // The returned struct is boxed into the interface, so callers get a copy and the
            // Created flag of this variant always reads false.
            return new ItemWithMatrixPos<T>(position, item);
        }

        /// <summary>
        /// Convenience function for creating an instance of ItemWithMatrixPos
        /// without having to specify the type of the item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="row">Row position of item.</param>
        /// <param name="column">Column position of item.</param>
        /// <param name="item">The item.</param>
        /// <returns>Structure with item and position fields.</returns>
        public static IItemWithMatrixPos<T> Create<T>(int row, int column, T item)
        {
            return new ItemWithMatrixPos<T>(row, column, item);
        }

        /// <summary>
        /// Convenience function for creating an instance of ItemWithMatrixPosAndCreateFlag
        /// without having to specify the type of the item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="position">Position of item.</param>
        /// <param name="item">The item.</param>
        /// <param name="created">True if the <see cref="Item"/> was recently created.</param>
        /// <returns>Structure with item and position fields.</returns>
        public static IItemWithMatrixPos<T> Create<T>(MatrixPos position, T item, bool created)
        {
            // Picks the struct that stores the flag; the two-argument overloads cannot carry it.
            return new ItemWithMatrixPosAndCreateFlag<T>(position, item, created);
        }


        /// <summary>
        /// Convenience function for creating an instance of ItemWithMatrixPosAndCreateFlag
        /// without having to specify the type of the item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="row">Row position of item.</param>
        /// <param name="column">Column position of item.</param>
        /// <param name="item">The item.</param>
        /// <param name="created">True if the <see cref="Item"/> was recently created.</param>
        /// <returns>Structure with item and position fields.</returns>
        public static IItemWithMatrixPos<T> Create<T>(int row, int column, T item, bool created)
        {
            return new ItemWithMatrixPosAndCreateFlag<T>(row, column, item, created);
        }
    }

    /// <summary>
    /// Immutable structure containing an item and position.
    /// </summary>
    /// <typeparam name="TItem">Type of the item.</typeparam>
    [SollavoImmutable]
    public struct ItemWithMatrixPos<TItem> : IItemWithMatrixPos<TItem>
    {
        private readonly TItem _item;
        private readonly MatrixPos _position;

        /// <summary>
        /// The item.
        /// </summary>
        public TItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// Position the item was placed at, as given to the constructor.
        /// </summary>
        public MatrixPos Position
        {
            get { return _position; }
        }

        /// <summary>
        /// True if the <see cref="Item"/> was recently created.
        /// </summary>
        public bool Created
        {
            // This variant has no storage for the flag, so it always reports false; use
            // ItemWithMatrixPosAndCreateFlag when the flag matters.
            get { return false; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="position">Position of item.</param>
        /// <param name="item">The item.</param>
        public ItemWithMatrixPos(MatrixPos position, TItem item)
        {
            _position = position;
            _item = item;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="row">Row position of item.</param>
        /// <param name="column">Column position of item.</param>
        /// <param name="item">The item.</param>
        public ItemWithMatrixPos(int row, int column, TItem item)
        {
            _position = new MatrixPos(row, column);
            _item = item;
        }
    }

    /// <summary>
    /// Immutable structure containing an item and position.
    /// </summary>
    /// <typeparam name="TItem">Type of the item.</typeparam>
    [SollavoImmutable]
    public struct ItemWithMatrixPosAndCreateFlag<TItem> : IItemWithMatrixPos<TItem>
    {
        private readonly TItem _item;
        private readonly MatrixPos _position;

        /// <summary>
        /// Stored as given; this type never changes it after construction.
        /// </summary>
        private readonly bool _created;

        /// <summary>
        /// The item.
        /// </summary>
        public TItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// Position the item was placed at, as given to the constructor.
        /// </summary>
        public MatrixPos Position
        {
            get { return _position; }
        }

        /// <summary>
        /// True if the <see cref="Item"/> was recently created.
        /// </summary>
        public bool Created
        {
            get { return _created; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="position">Position of item.</param>
        /// <param name="item">The item.</param>
        /// <param name="created">True if the <see cref="Item"/> was recently created.</param>
        public ItemWithMatrixPosAndCreateFlag(MatrixPos position, TItem item, bool created)
        {
            _position = position;
            _item = item;
            _created = created;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="row">Row position of item.</param>
        /// <param name="column">Column position of item.</param>
        /// <param name="item">The item.</param>
        /// <param name="created">True if the <see cref="Item"/> was recently created.</param>
        public ItemWithMatrixPosAndCreateFlag(int row, int column, TItem item, bool created)
        {
            _position = new MatrixPos(row, column);
            _item = item;
            _created = created;
        }
    }
}
