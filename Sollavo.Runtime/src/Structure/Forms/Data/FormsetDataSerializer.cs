/*
 * Turns formset data into bytes and back through the packed binary stream extensions, with
 * encryption on by default. Serialization never includes calculated values, because WriteToStream
 * is called with its default.
 */
using System.IO;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Security;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	[DataSerializer(typeof(IFormsetData))]
	public class FormsetDataSerializer : EncryptingDataSerializer
	{
		private readonly IFormsetDataFactory _dataFactory;

		public FormsetDataSerializer(ICipherKeyProvider keyProvider, IFormsetDataFactory dataFactory, bool isEncrypted = true)
		{
			this._dataFactory = dataFactory;
			this.KeyProvider = keyProvider;
            this.IsEncrypted = isEncrypted;
		}

        protected override object DeserializeInternal(byte[] bytes, string id = null)
		{
			// The formset is created with an empty id and then filled from the stream.
			// ReadFromStream clears its modified flag at the end.
			var formset = this._dataFactory.Create(string.Empty);
			using (var ms = new MemoryStream(bytes))
			{
				formset.ReadFromStream(ms);
			}

			return formset;
		}

		protected override byte[] SerializeInternal(object obj)
		{
			var formset = (IFormsetData) obj;
			using (var ms = new MemoryStream())
			{
				formset.WriteToStream(ms);
				return ms.GetBytes();
			}
		}
	}
}
