/*
 * Three XAML markup extensions that gather inline items into a typed collection. They differ only
 * in the generic type they give the base class to create: Collection<T>, List<T> or
 * ObservableCollection<T>.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace Sollavo.UI.Wpf.UI
{
    [ContentProperty("Items")]
	public class CollectionOfTExtension : CollectionOfTExtensionBase<IList>
	{
		protected override System.Type GetCollectionType(System.Type typeArgument)
		{
			// Closes the open generic over TypeArgument; with the default typeof(object), this
			// gives Collection<object>.
			return typeof(Collection<>).MakeGenericType(typeArgument);
		}
	}

	[ContentProperty("Items")]
	public class ListOfTExtension : CollectionOfTExtensionBase<IList>
	{
		protected override System.Type GetCollectionType(System.Type typeArgument)
		{
			return typeof(System.Collections.Generic.List<>).MakeGenericType(typeArgument);
		}
	}

	[ContentProperty("Items")]
	public class ObservableCollectionOfTExtension : CollectionOfTExtensionBase<IList>
	{
		protected override System.Type GetCollectionType(System.Type typeArgument)
		{
			return typeof(System.Collections.ObjectModel.ObservableCollection<>).MakeGenericType(typeArgument);
		}
	}
}
