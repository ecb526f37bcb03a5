using System;
using System.Runtime.InteropServices;

namespace Sollavo.Core.IO.Delphi
{
	/// <summary>
	/// A Delphi callback that sizes a Delphi stream and hands back the address of its memory,
	/// so managed code can copy data straight into it.
	/// </summary>
	public class DephiStreamAllocatorCallback : DelphiProcedureWrapper
	{
		/// <summary>
		/// Delphi's register convention is not available to .NET; the callback is exported with
		/// stdcall.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate IntPtr AllocateStream(IntPtr streamInstance, int size);

		public DephiStreamAllocatorCallback(IntPtr procedure)
			: base(procedure)
		{
		}

		/// <summary>
		/// Asks the stream to hold size bytes and returns where they start.
		/// </summary>
		public IntPtr Execute(IntPtr streamInstance, int size)
		{
			if (HasNullPointer)
				throw new DelphiInteropException("The stream allocator callback is a null pointer.");

			var allocate = Marshal.GetDelegateForFunctionPointer<AllocateStream>(Procedure);
			return allocate(streamInstance, size);
		}
	}
}
