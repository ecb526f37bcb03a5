/*
 * A true/false descriptor paired with a command that changes the state. The command is wrapped so
 * that, after it runs, PropertyChanged is raised for Value and bound views re-read the getter. The
 * Action overload builds that command from a callback and an optional can-execute check, and
 * treats a missing check as always enabled.
 */
using System;
using System.Windows.Input;
using Prism.Commands;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class StatefulDataDescriptor : DataDescriptor<bool>
	{
		public ICommand OnStateChanged { get; private set; }

		public StatefulDataDescriptor(string description, Func<bool> stateGetter, ICommand onStateChanged)
			: base(description, stateGetter)
		{
			Action<object> executeMethod = x => { onStateChanged.Execute(x); OnPropertyChanged(nameof(this.Value)); };
			Func<object, bool> canExecuteMethod = x => onStateChanged == null || onStateChanged.CanExecute(x);

			this.OnStateChanged = new DelegateCommand<object>(executeMethod, canExecuteMethod);
		}

		public StatefulDataDescriptor(string description, Func<bool> stateGetter, Action onStateChanged, Func<bool> canExecute = null)
			: this(
				description, 
				stateGetter, 
				new DelegateCommand<object>(_ => onStateChanged?.Invoke(), _ => canExecute == null || canExecute())
				)
		{
		}
	}
}
