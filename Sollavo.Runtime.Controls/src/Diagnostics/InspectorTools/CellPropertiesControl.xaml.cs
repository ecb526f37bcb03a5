/*
 * Lists the properties of the ICustomTypeDescriptor bound to TypeDescriptor, grouped by each
 * property's Category. Setting the dependency property runs TypeDescriptorChanged, which calls
 * RefreshSource to rebuild the list's view. A null value leaves the list that was shown before.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools
{
	public partial class CellPropertiesControl : UserControl
    {

        public static readonly DependencyProperty TypeDescriptorProperty = DependencyProperty.Register( "TypeDescriptor", typeof( ICustomTypeDescriptor ), 
            typeof( CellPropertiesControl ), new PropertyMetadata( null, TypeDescriptorChanged ) );


        static void TypeDescriptorChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
        {
            ( ( CellPropertiesControl )obj ).RefreshSource();
        }

        public ICustomTypeDescriptor TypeDescriptor
        {
            get => ( ICustomTypeDescriptor )GetValue( TypeDescriptorProperty );
            set => SetValue( TypeDescriptorProperty, value );
        }

		public CellPropertiesControl()
		{
			// Required to initialize variables
			InitializeComponent();
		}


        void RefreshSource()
        {
            if( TypeDescriptor == null ) return;
            
            // The default view is built over the descriptor's PropertyDescriptorCollection, and
            // the groups are cleared first so a view that was grouped before does not get a second
            // Category grouping.
            var view = CollectionViewSource.GetDefaultView( TypeDescriptor.GetProperties() );

            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add( new PropertyGroupDescription( "Category" ) );

            lstProperties.ItemsSource = view;
        }

	}
}
