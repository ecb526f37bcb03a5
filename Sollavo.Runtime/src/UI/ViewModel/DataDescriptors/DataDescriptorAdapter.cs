/*
 * Collects data entries, commands and toggle states in three lists, filled through the Add
 * overloads or by merging other hosts. The Data, Commands and States properties expose these lists
 * themselves rather than copies.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public abstract class DataDescriptorAdapter : IDataDescriptorHost
	{
		#region Constructors

		protected DataDescriptorAdapter(object adaptedObject)
		{
			this.AdaptedObject = adaptedObject;
		}

		#endregion Constructors

		#region Properties

		public object AdaptedObject { get; private set; }

		#endregion Properties

		private readonly List<DataDescriptorCommand> _commands = new List<DataDescriptorCommand>();
		private readonly List<DataDescriptor> _data = new List<DataDescriptor>();
		private readonly List<StatefulDataDescriptor> _states = new List<StatefulDataDescriptor>();

		public IEnumerable<DataDescriptor> Data
		{
			get { return this._data; }
		}

		public IEnumerable<DataDescriptorCommand> Commands
		{
			get { return this._commands; }
		}

		public IEnumerable<StatefulDataDescriptor> States
		{
			get { return this._states; }
		}

		/// <summary>
		/// Wraps the value as a fixed DataDescriptor&lt;T&gt;; for a value that must be re-read
		/// when shown, pass a getter-based descriptor to AddData(DataDescriptor) instead.
		/// </summary>
		public void AddData<T>(string description, T details)
		{
			this.AddData(new DataDescriptor<T>(description, details));
		}

		public void AddData(DataDescriptor data)
		{
			this._data.Add(data);
		}

		public void AddCommand(string text, ICommand command)
		{
			this.AddCommand(new DataDescriptorCommand(text, command));
		}

		public void AddCommand(DataDescriptorCommand command)
		{
			this._commands.Add(command);
		}

		public void AddState(string description, Func<bool> stateGetter, ICommand onStateChanged)
		{
			this.AddState(new StatefulDataDescriptor(description, stateGetter, onStateChanged));
		}

		public void AddState(string description, Func<bool> stateGetter, Action onStateChanged, Func<bool> canExecute = null)
		{
			this.AddState(new StatefulDataDescriptor(description, stateGetter, onStateChanged, canExecute));
		}

		public void AddState(StatefulDataDescriptor state)
		{
			this._states.Add(state);
		}

		/// <summary>
		/// Appends the other host's entries after the existing ones, keeping their current order.
		/// Entries the other host gains afterwards are not copied, and merging the same host twice
		/// duplicates its entries.
		/// </summary>
		public void Merge(IDataDescriptorHost other)
		{
			this._data.AddRange(other.Data);
			this._commands.AddRange(other.Commands);
			this._states.AddRange(other.States);
		}
	}
}
