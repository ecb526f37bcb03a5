/*
 * Holds attachment data writes and metadata edits in memory, either over an existing attachment
 * or, for a new one, by id alone. Reads prefer the local buffer, then the inner attachment, then
 * an empty array. The result is returned as a copy unless it is null. Metadata is a copy of the
 * inner attachment's entries. The first change event sets a flag and unsubscribes. Reset discards
 * local state and rebinds to another inner attachment.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Core.Metadata;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class MemoryAttachmentDecorator : IAttachment
    {

		public MemoryAttachmentDecorator(IAttachment inner)
		{
			if (inner == null) throw new ArgumentNullException("inner", "inner is null.");
			Reset(inner);
		}

		/// <summary>
		/// No inner attachment exists here, so reads return an empty array until WriteData is
		/// called.
		/// </summary>
		public MemoryAttachmentDecorator(Variant id)
		{
			if (id == null) throw new ArgumentNullException("id","id is null.");

			Id = id;
			Metadata = new DictionaryMetadata();
			Metadata.MetadataChanged += MetadataChanged;
		}

		public void Reset(IAttachment inner)
		{
			// When inner is null, Id and Metadata keep their previous values and only the local
			// state is cleared.
			_localBuffer = null;
			_metadataHasChanged = false;

			Inner = inner;
			if (inner != null) 
			{
				Id = inner.Id;
				// this is a shallow copy of the attachment's metadata, changes will need to be saved
				Metadata = new DictionaryMetadata(inner.Metadata.ToDictionary(v => v.Key));
				Metadata.MetadataChanged += MetadataChanged;
			}
		}

		private static readonly byte[] EmptyBuffer = new byte[0];

		private byte[] _localBuffer;
		private bool _metadataHasChanged;

		private void MetadataChanged(object sender, MetadataChangedEventArgs e)
		{
			// Once the flag is set it stays true until Reset, so further change events need no
			// handling.
			Metadata.MetadataChanged -= MetadataChanged;
			_metadataHasChanged = true;
		}

		public IAttachment Inner
		{
			get;
			private set;
		}

		public bool HasBeenWritten
		{
			get { return _localBuffer != null; }
		}

		public bool MetadataHasChanged
		{
			get { return _metadataHasChanged; }
		}

		public bool IsModified
		{
			get { return HasBeenWritten || MetadataHasChanged; }
		}

		public byte[] ReadData()
		{
			byte[] buffer = EmptyBuffer;

			if (_localBuffer != null)
			{
				buffer = _localBuffer;
			}
			else if (Inner != null)
			{
				buffer = Inner.ReadData();
			}
			// A null from the inner attachment is passed through rather than copied.
			if (buffer == null) return null;
			return buffer.ToArray();
		}

		public void WriteData(byte[] data)
		{
			// The array is stored by reference; passing null makes HasBeenWritten false again, so
			// reads fall back to the inner attachment.
			_localBuffer = data;
		}

		public Variant Id { get; internal set; }

		public IMetadata Metadata { get; private set; }
		public void SaveMetadata()
		{
			// Only forwards the call; the local metadata copy is not pushed into the inner
			// attachment here.
			if (Inner != null)
				Inner.SaveMetadata();
		}
	}
}
