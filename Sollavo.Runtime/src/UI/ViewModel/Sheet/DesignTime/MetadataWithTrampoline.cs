using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
	/// <summary>
	/// Trampoline pattern for IMetadata for DesignTimeController support
	/// Implemented for DesignTimePlex multiple csv files.
	/// *NOTE* THIS DOES NOT CURRENTLY WORK AS A PATTERN because we don't have a complete method of persisting metadata via the
	/// designer or app. It only works here because the data is not persisted. In the app this does Not save, I debugged it.
	/// 
	/// IMetadata is different because you can't predict the indexes or keys ahead of time to put
	/// a bulk method on IMetadata for a set of write commands. So there is a seperate implementation
	/// </summary>
	internal class MetadataWithTrampoline : TrampolineBase<IMetadata>, IMetadata
	{
		internal MetadataWithTrampoline(Func<IMetadata> factory, IMetadata readOnlyImp) : base(factory, readOnlyImp)
		{
			Inner = new MetadataTrampoline(this);
		}

		public IEnumerator<IMetadataValue> GetEnumerator()
		{
			return Inner.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Clear()
		{
			Inner.Clear();
		}

		public Variant this[MetadataKey key]
		{
			get { return Inner[key]; }
			set { Inner[key] = value; }
		}

		void IMetadata.Add(MetadataKey key, Variant value)
		{
			// Add refuses duplicate keys, then stores through the indexer, so the first Add
			// triggers creation.
			if (HasValue(key))
				throw new InvalidOperationException("The key '{0}' already exists in this metadata.".FormatWith(key.Name));

			this[key] = value;
		}

		public IMetadataValue SetValue(MetadataKey key, Variant value)
		{
			return Inner.SetValue(key, value);
		}

		public IMetadataValue GetMetadataValue(MetadataKey key)
		{
			return Inner.GetMetadataValue(key);
		}

		public Variant GetValue(MetadataKey key)
		{
			return Inner.GetValue(key);
		}

		public bool HasValue(MetadataKey key)
		{
			return Inner.HasValue(key);
		}

		public void DeleteValue(MetadataKey key)
		{
			Inner.DeleteValue(key);
		}

		public event EventHandler<MetadataChangedEventArgs> MetadataChanged
		{
			// Change notifications cannot be subscribed through this proxy; adding or removing a
			// handler throws.
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		protected override void InitializeObject(IMetadata inner)
		{

		}

		#region Private Classes

		private class MetadataTrampoline : TrampolineBaseInner, IMetadata
		{
			public MetadataTrampoline(MetadataWithTrampoline wrapper) : base(wrapper)
			{
			}

			public IEnumerator<IMetadataValue> GetEnumerator()
			{
				return Read.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public void Clear()
			{
				// Clear is routed to Write, so clearing metadata that doesn't exist yet still
				// creates it.
				Write.Clear();
			}

			public Variant this[MetadataKey key]
			{
				get { return Read[key]; }
				set { Write[key] = value; }
			}
			void IMetadata.Add(MetadataKey key, Variant value)
			{
				// The duplicate check reads through Read, so keys in the read-only implementation
				// count as existing.
				if (HasValue(key))
					throw new InvalidOperationException("The key '{0}' already exists in this metadata.".FormatWith(key.Name));

				this[key] = value;
			}

			public IMetadataValue SetValue(MetadataKey key, Variant value)
			{
				return Write.SetValue(key, value);
			}

			public IMetadataValue GetMetadataValue(MetadataKey key)
			{
				return Read.GetMetadataValue(key);
			}

			public Variant GetValue(MetadataKey key)
			{
				return Read.GetValue(key);
			}

			public bool HasValue(MetadataKey key)
			{
				return Read.HasValue(key);
			}

			public void DeleteValue(MetadataKey key)
			{
				Write.DeleteValue(key);
			}

			public event EventHandler<MetadataChangedEventArgs> MetadataChanged
			{
				add { throw new NotImplementedException(); }
				remove { throw new NotImplementedException(); }
			}
		}

		#endregion
	}
}
