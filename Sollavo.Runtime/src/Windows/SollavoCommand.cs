/*
 * Abstract base for commands that carry an id, a resource key, a default caption and an optional
 * inner ICommand; subclasses supply Execute. Constructors chain from the id-only form upward, and
 * only the parameterless one sets every string to empty.
 */
namespace Sollavo.Runtime.Windows
{
	using Sollavo.Core;
	using System;
	using System.Windows.Input;

	public abstract class SollavoCommand : ICommand, IIdentifiable<string>
	{
		protected SollavoCommand()
		{
			Id = string.Empty;
			ResourceKey = string.Empty;
			DefaultCaption = string.Empty;
		}

		/// <summary>
		/// The id-only chain leaves ResourceKey and DefaultCaption null unless a longer overload
		/// sets them.
		/// </summary>
		protected SollavoCommand(string id)
		{
			Id = id;
		}

		protected SollavoCommand(string id, string resourceKey) : this(id)
		{
			ResourceKey = resourceKey;
		}

		protected SollavoCommand(string id, string resourceKey, string defaultCaption) : this(id, resourceKey)
		{
			DefaultCaption = defaultCaption;
		}

		protected SollavoCommand(string id, string resourceKey, string defaultCaption, ICommand command) : this(id, resourceKey, defaultCaption)
		{
			Command = command;
		}

		public string Id { get; set; }

		public string ResourceKey { get; set; }

		public string DefaultCaption { get; set; }

		public ICommand Command { get; set; }

		/// <summary>
		/// By default a command is enabled only with a non-null parameter, so a button with no
		/// CommandParameter stays disabled unless a subclass overrides this.
		/// </summary>
		public virtual bool CanExecute(object parameter)
		{
			return parameter != null;
		}

		public abstract void Execute(object parameter);

		#region IIdentifiable

		string IIdentifiable<string>.Id => this.Id;

		#endregion

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Subclasses call this so bound controls re-query CanExecute.
		/// </summary>
		protected virtual void OnCanExecuteChanged()
		{
			if (CanExecuteChanged != null)
			{
				CanExecuteChanged(this, new EventArgs());
			}
		}
	}
}
