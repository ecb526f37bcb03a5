using System.Collections;
using System.Collections.Generic;
using Sollavo.Core.Collections;
using System.Linq;

namespace Sollavo.Core.Metadata
{
	/// <summary>
	/// A class to wrap a <see cref="IList{T}"/> where T is of type <see cref="IMetadataValue"/> object so that it can
	/// be used as an <see cref="IMetadata"/> object. Typically it is used to wrap read-only lists when the client wants to
	/// ensure no changes to the underlying list. It is allowable to modify the <see cref="IMetadataValue"/> objects
	/// contained within the list, but not to remove, replace or add to the list.
	/// </summary>
	public class ListMetadata : MetadataBase
	{
		/// <summary>
		/// The list is held by reference, not copied. Changes made here show in the caller's list,
		/// and theirs show here.
		/// </summary>
		private readonly IList<IMetadataValue> _valueList;

		public ListMetadata(IList<IMetadataValue> list)
		{
			_valueList = list;
		}

		public ListMetadata() : this(new List<IMetadataValue>())
		{
			
		}

		public override IEnumerator<IMetadataValue> GetEnumerator()
		{
			return _valueList.GetEnumerator();
		}

		// create the value if not found and createIfNotFound is set.
		protected override IMetadataValue GetMetadataValue(MetadataKey key, bool createIfNotFound)
		{
			// Linear search with ==. If a key appears twice, the first entry wins.
			var mdv = _valueList.Where(item => item.Key == key).FirstOrDefault();
			if (mdv == null && createIfNotFound)
			{
				// Creating a value appends to the wrapped list, so that list must accept Add.
				mdv = CreateMetadataValue(key);
				_valueList.Add(mdv);
			}

			return mdv;
		}

		protected override IMetadataValue CreateMetadataValue(MetadataKey key)
		{
			return new MetadataValue(key);
		}

		protected override void DoDeleteValue(MetadataKey key)
		{
			// Removes only the first entry with this key. A missing key is ignored.
			var mdv = _valueList.Where(item => item.Key == key).FirstOrDefault();
			if (mdv != null)
				_valueList.Remove(mdv);
		}

		public override void Clear()
		{
			// Also empties the caller's list, since it is the same object.
			_valueList.Clear();
		}

		public override bool HasValue(MetadataKey key)
		{
			return _valueList.Where(mdv => mdv.Key == key).Any();
		}
	}
}
