/*
 * Adapts a typed execute delegate and an optional can-execute predicate to SollavoCommand, and
 * lets callers raise CanExecuteChanged through the abstract base.
 */
using System;

namespace Sollavo.Runtime.Windows
{
	public abstract class SollavoDelegateCommand : SollavoCommand
	{
		public abstract void RaiseCanExecuteChanged();
	}

	public class SollavoDelegateCommand<T> : SollavoDelegateCommand where T : class
	{
		public SollavoDelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
		{
			if (executeMethod == null)
			{
				throw new ArgumentNullException("executeMethod", "Method to execute cannot be null.");
			}

			_executeMethod = executeMethod;
			_canExecuteMethod = canExecuteMethod;
		}

		/// <summary>
		/// A parameter that is not a T reaches the delegates as null; with no predicate, the
		/// command can always run.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			return _canExecuteMethod == null || _canExecuteMethod(parameter as T);
		}

		public override void Execute(object parameter)
		{
			_executeMethod(parameter as T);
		}

		public override void RaiseCanExecuteChanged()
		{
			OnCanExecuteChanged();
		}

		private readonly Func<T, bool> _canExecuteMethod;
		private readonly Action<T> _executeMethod;
	}
}
