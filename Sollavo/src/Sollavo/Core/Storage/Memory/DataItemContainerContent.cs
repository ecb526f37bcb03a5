/*
 * Exposes a DataItem as content of a given parent container. Reads and writes pass straight
 * through to the item, and the key is formed from the section key and the item's id.
 */
using System;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Memory
{
    public class DataItemContainerContent : IContainerContent
    {
        #region Fields

        private readonly DataItem _dataItem;
        private readonly IContainer _parent;
        private readonly Variant _sectionKey;

        #endregion Fields

        #region Constructors

        public DataItemContainerContent(IContainer parent, Variant sectionKey, DataItem innerItem)
        {
            _parent = parent;
            _sectionKey = sectionKey;
            _dataItem = innerItem;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The key is rebuilt on every read, so after a DataItem has been re-keyed, its new id
        /// shows up here without any extra step.
        /// </summary>
        public ContainerKey Id => ContainerKey.Create(_sectionKey, _dataItem.Id);
        public IContainer Parent => _parent;

        #endregion Properties

        #region Methods

        public byte[] ReadData()
        {
            return _dataItem.Read();
        }

        public void WriteData(byte[] data)
        {
            _dataItem.Write(data);
        }

        #endregion Methods
    }
}
