using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	/// <summary>
	/// A window onto an argument array, from CurrentArgument for NumArguments items. Pop and push
	/// move the window without copying. No bounds checks are made, so indexing past the array
	/// throws and indexing past the window reads beyond it.
	/// </summary>
	public class FunctionArguments<T>
	{
		public int NumArguments;
		protected int CurrentArgument;
		protected T[] Arguments;

		/// <summary>
		/// Sets up for an InitArgs() call later.
		/// </summary>
		public FunctionArguments()
		{ }

		/// <summary>
		/// Initializes the FunctionArguments using the given arguments array, starting at index 0 and going through .Length.
		/// </summary>
		/// <param name="arguments"></param>
		public FunctionArguments(IEnumerable<T> arguments)
		{
			// This copies the sequence, unlike the array constructor, which keeps the caller's
			// array. Changes to that array show through.
			Arguments = arguments.ToArray();
			NumArguments = Arguments.Length;
		}

		/// <summary>
		/// Initializes the FunctionArguments using the given arguments array, starting at index 0 and going through .Length.
		/// </summary>
		/// <param name="arguments"></param>
		public FunctionArguments(T[] arguments)
		{
			NumArguments = arguments.Length;
			Arguments = arguments;
		}

		/// <summary>
		/// Initializes the FunctionArguments using a portion of the given arguments array.
		/// </summary>
		/// <param name="arguments">The list of arguments, a subset of which will be used here.</param>
		/// <param name="first">The starting index of the subset.</param>
		/// <param name="numArguments">The number of arguments in the subset.</param>
		public FunctionArguments(T[] arguments, int first, int numArguments)
		{
			CurrentArgument = first;
			NumArguments = numArguments;
			Arguments = arguments;
		}

		/// <summary>
		/// Initializes the FunctionArguments using the given arguments array, starting at index 0 and going through .Length.
		/// </summary>
		/// <param name="arguments"></param>
		public void InitArgs(IEnumerable<T> arguments)
		{
			var argList = arguments.ToArray();

			InitArgs(argList, 0, argList.Length);
		}

		/// <summary>
		/// Initializes the FunctionArguments using the given arguments array, starting at index 0 and going through .Length.
		/// </summary>
		/// <param name="arguments"></param>
		public void InitArgs(T[] arguments)
		{
			CurrentArgument = 0;
			NumArguments = arguments.Length;
			Arguments = arguments;
		}

		/// <summary>
		/// Initializes the FunctionArguments using a portion of the given arguments array.
		/// </summary>
		/// <param name="arguments">The list of arguments, a subset of which will be used here.</param>
		/// <param name="first">The starting index of the subset.</param>
		/// <param name="numArguments">The number of arguments in the subset.</param>
		public void InitArgs(T[] arguments, int first, int numArguments)
		{
			CurrentArgument = first;
			NumArguments = numArguments;
			Arguments = arguments;
		}

		#region Arg properties: counted from the front of the initialized section.

		/// <summary>
		/// The index counts from the window start, not from the start of the array.
		/// </summary>
		[DebuggerStepThrough]
		public T Arg(int idx)
		{
			return Arguments[CurrentArgument + idx];
		}


		public T Arg0
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument];
			}
		}


		public T Arg1
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 1];
			}
		}


		public T Arg2
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 2];
			}
		}


		public T Arg3
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 3];
			}
		}


		public T Arg4
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 4];
			}
		}


		public T Arg5
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 5];
			}
		}


		public T Arg6
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 6];
			}
		}


		public T Arg7
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 7];
			}
		}


		public T Arg8
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 8];
			}
		}


		public T Arg9
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 9];
			}
		}


		public T Arg10
		{
			[DebuggerStepThrough]
			get
			{
				return Arguments[CurrentArgument + 10];
			}
		}

		#endregion


		/// <summary>
		/// Extracts the first ordinal ("unnamed") argument.  Similar to popping a stack, this eliminates access to the unnamed argument, and counts every other argument's access index from the front of the argument list.
		/// </summary>
		[DebuggerStepThrough]
		public T PopArg()
		{
			NumArguments--;
			return Arguments[CurrentArgument++];
		}

		/// <summary>
		/// Extracts the last argument, eliminating access to it.
		/// </summary>
		[DebuggerStepThrough]
		public T PopBackArg()
		{
			NumArguments--;
			return Arguments[CurrentArgument + NumArguments];
		}

		/// <summary>
		/// Increments the arg count, and decrements the current argument start location, making room for another arg at the beginning of the initialized list.
		/// </summary>
		public void PushArg()
		{
			NumArguments++;
			CurrentArgument--;
		}

		/// <summary>
		/// Number of arguments remaining.
		/// </summary>
		public int ArgsRemaining
		{
			[DebuggerStepThrough]
			get
			{
				return NumArguments;
			}
		}

		/// <summary>
		/// If false, that means the function is finished with all its arguments and can now return.
		/// </summary>
		public bool HasArgsRemaining
		{
			[DebuggerStepThrough]
			get
			{
				return NumArguments > 0;
			}
		}

		/// <summary>
		/// Returns a copy of the remaining arguments.
		/// </summary>
		public T[] ToArray()
		{
			// The window is copied, so changing the result does not touch Arguments.
			var arguments = new T[NumArguments];
			Array.Copy(Arguments, CurrentArgument, arguments, 0, NumArguments);
			return arguments;
		}

		public TOut[] ToArray<TOut>(Func<T, TOut> convert)
		{
			var arguments = new TOut[NumArguments];
			for (var i = 0; i < NumArguments; i++)
			{
				arguments[i] = convert(Arguments[CurrentArgument + i]);
			}
			return arguments;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();

			sb.Append('[');

			for (var i = 0; i < NumArguments; i++)
			{
				sb.Append(Arguments[CurrentArgument + i].ToString());
				if (i < NumArguments - 1)
					sb.Append(", ");
			}

			sb.Append(']');

			return sb.ToString();
		}
	}
}
