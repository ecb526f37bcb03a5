using System;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core;

namespace Sollavo.Runtime.Diagnostics
{
	/// <summary>
	/// Serialization indicator for a logging record.
	/// </summary>
	[Serializable]
	public enum RuntimeLogRecordType : int
	{
		/// <summary>
		/// Indicates the start of a loop.
		/// </summary>
		LoopStart,

		/// <summary>
		/// Provides a summary for a loop.
		/// </summary>
		LoopSummary,

		/// <summary>
		/// This records the beginning of a log scope.
		/// </summary>
		ScopeStart,

		/// <summary>
		/// This records the end of a log scope. A thread may have many different scopes in different positions in the callstack.
		/// </summary>
		ScopeEnd,

		/// <summary>
		/// This records the beginning of a node scope
		/// </summary>
		NodeScopeStart,

		/// <summary>
		/// Default record type, it doesn't know how to log anything but contains a message in string form.
		/// </summary>
		Message
	}

	/// <summary>
	/// Any logging system that processes RuntimeLogRecord should implement this interface.
	/// </summary>
	public interface IRecordProcessor
	{
		/// <summary>
		/// Process the RuntimeLogRecord.
		/// </summary>
		/// <param name="record"></param>
		void Process(RuntimeLogRecordBase record);
	}

}
