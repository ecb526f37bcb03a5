/*
 * Adds a strongly typed AdaptedObject that hides the base's object-typed property; both are set
 * from the same constructor argument.
 */
namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class DataDescriptorAdapter<TAdapted> : DataDescriptorAdapter
	{
		#region Constructors

		protected DataDescriptorAdapter(TAdapted adaptedObject)
			: base(adaptedObject)
		{
			this.AdaptedObject = adaptedObject;
		}

		#endregion Constructors

		#region Properties

		public new TAdapted AdaptedObject { get; private set; }

		#endregion Properties
	}
}
