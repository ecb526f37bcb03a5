namespace Sollavo.Runtime.Controls
{
	using System;
	using System.Windows.Automation.Peers;

	/// <summary>
	/// Automation peer of a control whose item status (the text UI Automation reads) comes from a
	/// function, so it always tells the control's current state.
	/// </summary>
	/// <typeparam name="T">A framework element</typeparam>
	public class StatusAutomationPeer<T> : FrameworkElementAutomationPeer where T : System.Windows.FrameworkElement
	{
		private readonly Func<string> _statusGetter;

		public StatusAutomationPeer(T owner, Func<string> statusGetter)
			: base(owner)
		{
			_statusGetter = statusGetter;
		}

		protected override string GetItemStatusCore()
		{
			return _statusGetter == null ? string.Empty : _statusGetter();
		}
	}
}
