/*
 * Declares a container that holds three collections: data descriptors, commands and stateful
 * descriptors. Each collection is filled through Add overloads that take either a ready object or
 * the parts to build one from, and Merge takes another host of the same shape.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public interface IDataDescriptorHost
	{
		IEnumerable<DataDescriptor> Data { get; }
		IEnumerable<DataDescriptorCommand> Commands { get; }
		IEnumerable<StatefulDataDescriptor> States { get; }

		void AddData<T>(string description, T details);
		void AddData(DataDescriptor data);
		void AddCommand(string text, ICommand command);
		void AddCommand(DataDescriptorCommand command);
		void AddState(string description, Func<bool> stateGetter, ICommand onStateChanged);
		/// <summary>
		/// The state change handler comes either as an ICommand or as an Action, and with the
		/// Action an optional canExecute predicate may be passed; it defaults to null.
		/// </summary>
		void AddState(string description, Func<bool> stateGetter, Action onStateChanged, Func<bool> canExecute = null);
		void AddState(StatefulDataDescriptor state);
		void Merge(IDataDescriptorHost other);
	}
}
