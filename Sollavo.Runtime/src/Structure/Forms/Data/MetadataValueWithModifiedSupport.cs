/*
 * A metadata value that reports changes to its owner by setting the owner's modified flag when the
 * value or the key changes.
 */
using System.Diagnostics;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	[DebuggerDisplay("{Value}", Name = "{Id}")]
	public class MetadataValueWithModifiedSupport : IMetadataValue, ISupportsKeyChange<MetadataKey>
	{
		readonly IHasModifiedFlag _owner;

		public MetadataValueWithModifiedSupport(IHasModifiedFlag owner, MetadataKey key)
		{
			_owner = owner;
			Key = key;
		}

		private Variant _value = Variant.Unset;

		public Variant Value
		{
			get { return _value; }
			set
			{
				// The owner is marked only by a real change, and only while it is still
				// unmodified. For example, setting the same value again leaves a clean owner
				// clean.
				if (!_owner.Modified && !_value.Equals(value))
				{
					_owner.SetModified();
				}
				_value = value;
			}
		}

		public MetadataKey Id
		{
			get { return Key; }
		}

		public MetadataKey Key { get; private set; }

		public void ChangeKey(MetadataKey newKey)
		{
			// A differing key marks the owner whether or not it is already modified.
			if (newKey != Key)
			{
				_owner.SetModified();
			}
			Key = newKey;
		}
	}
}
