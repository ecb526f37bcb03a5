/*
 * Base for XAML markup extensions that gather child items into a generic collection whose element
 * type is TypeArgument. Items is created on first access through the derived GetCollectionType.
 * Changing TypeArgument later rebuilds the collection with the new type and copies the existing
 * items into it.
 */
using System;
using System.Collections;
using System.Windows.Markup;

namespace Sollavo.UI.Wpf.UI
{
    public abstract class CollectionOfTExtensionBase<CollectionType> : MarkupExtension
		where CollectionType : class
	{
		protected CollectionType _items;
		private Type _typeArgument;

		public CollectionOfTExtensionBase(Type typeArgument)
		{
			_typeArgument = typeArgument;
		}

		public CollectionOfTExtensionBase()
			: this(typeof(object))
		{
		}

		public CollectionType Items
		{
			get
			{
				if (_items == null)
				{
					var collectionType = GetCollectionType(TypeArgument);
					// The cast with as gives null if the created type does not implement
					// CollectionType.
					_items = Activator.CreateInstance(collectionType) as CollectionType;
				}

				return _items;
			}
		}

		public Type TypeArgument
		{
			get { return _typeArgument; }
			set
			{
				_typeArgument = value;

				// Clearing _items before copying makes the Items getter inside CopyItems build a
				// fresh collection of the new type.
				if (_items != null)
				{
					var items = _items;
					_items = null;
					CopyItems(items);
				}
			}
		}

		protected abstract System.Type GetCollectionType(System.Type typeArgument);

		protected virtual void CopyItems(object oldItems)
		{
			var sourceList = oldItems as IList;
			var targetList = Items as IList;

			for (var i = 0; i < sourceList.Count; i++)
			{
				targetList.Add(sourceList[i]);
			}
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Returns the field, not Items, so the result is null if Items was never read.
			return _items;
		}
	}
}
