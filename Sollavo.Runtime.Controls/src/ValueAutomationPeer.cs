namespace Sollavo.Runtime.Controls
{
	using System;
	using System.Linq;
	using System.Windows.Automation.Peers;
	using System.Windows.Automation.Provider;

	/// <summary>
	/// Provides automaton functionality to a UI Control
	/// </summary>
	/// <typeparam name="T">A framework element</typeparam>
	public class ValueAutomationPeer<T> : StatusAutomationPeer<T>, IValueProvider where T : System.Windows.FrameworkElement
	{
		#region Private Fields

		Action<string> _valueSetter;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueAutomationPeer&lt;T&gt;" /> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="statusGetter">The status getter.</param>
		/// <param name="valueSetter">The value setter.</param>
		public ValueAutomationPeer(T owner, Func<string> statusGetter, Action<string> valueSetter)
			: base(owner, statusGetter)
		{
			this._valueSetter = valueSetter;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether [this instance is read only].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is read only]; otherwise, <c>false</c>.
		/// </value>
		public bool IsReadOnly
		{
			// Always writable, so UI Automation clients may call SetValue.
			get { return false; }
		}

		/// <summary>
		/// Sets the provider's value from a string
		/// </summary>
		/// <param name="value">The new value</param>
		public void SetValue(string value)
		{
			// valueSetter must be non-null, because it is called directly.
			this._valueSetter(value);
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>
		/// The value.
		/// </value>
		public string Value
		{
			// Value reports the same text as the peer's item status.
			get { return this.GetItemStatusCore(); }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Runtime type information for the specified 
		/// existing UIElement that is associated with this AutomationPeer.
		/// </summary>
		/// <param name="patternInterface">Enumeration specifying the requested pattern.</param>
		/// <returns>
		/// Returns null if a peer does not exist for the specified pattern.
		/// </returns>
		public override object GetPattern(System.Windows.Automation.Peers.PatternInterface patternInterface)
		{
			// This peer serves the Value pattern itself. All other patterns go to the base peer.
			if (patternInterface == PatternInterface.Value)
			{
				return this;
			}

			return base.GetPattern(patternInterface);
		}

		#endregion
	}
}
