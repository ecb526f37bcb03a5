/*
 * Holds an identifier and a byte array in memory. Write replaces the stored array reference, and
 * Read returns that same reference, which is null until the first write.
 */
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Memory
{
    public class DataItem : IIdentifiable<Variant>
    {
        #region Fields

        private byte[] _data;

        #endregion Fields

        #region Constructors

        public DataItem(Variant id)
        {
            Id = id;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The setter is internal so that the provider can re-key an item in place during
        /// ChangeKey.
        /// </summary>
        public Variant Id { get; internal set; }

        #endregion Properties

        #region Methods

        public byte[] Read()
        {
            return _data;
        }

        public void Write(byte[] data)
        {
            _data = data;
        }

        #endregion Methods
    }
}
