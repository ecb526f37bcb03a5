using System;
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Unparser;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	/// <summary>
	/// Provides script function operations, e.g. "Substring", "Lookup', "SpelloutNumber".
	/// </summary>
	/// <remarks>Script functions are what are invoked when a script calls a function, e.g. "Substring(...)".</remarks>
	public interface IFunctionLibrary
	{
		// There is no way to unregister a function in this interface, so it makes
		//   sense to create and register script functions as atomic singleton concepts,
		//   rather than runtime lazily created and destroyed concepts.

		/// <summary>
		/// Gets the containing runtime function instance given a function id.
		/// </summary>
		/// <param name="functionId"></param>
		/// <returns>The registered function matching the id.</returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">Thrown if the functionId hasn't been registered.</exception>
		IRuntimeFunction Lookup(int functionId, bool throwIfNotFound);

		/// <summary>
		/// Registers the given runtime function into the library at the given function id.
		/// </summary>
		/// <param name="functionId"></param>
		/// <param name="canonicalName"></param>
		/// <param name="function"></param>
		/// <returns>The same function that was passed in.</returns>
		IRuntimeFunction Add(int functionId, string canonicalName, IRuntimeFunction function);

		/// <summary>
		/// Returns the integral function id for the given functionName.
		/// </summary>
		/// <param name="functionName">The case insensitive name of the function</param>
		/// <param name="throwIfNotFound">Throws if true</param>
		/// <returns>Returns null if false is used and the name isn't found.</returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">Thrown if the functionId hasn't been registered and throwIfNotFound is set to true.</exception>
		int? GetFunctionId(string functionName, bool throwIfNotFound);

		/// <summary>
		/// The function name of the given function id.
		/// </summary>
		/// <param name="functionId"></param>
		/// <param name="throwIfNotFound">Throws if true</param>
		/// <returns>Returns "&lt;FunctionNotFoundInLibrary&gt;" if false is used and the id isn't found.</returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">Thrown if the functionId hasn't been registered and throwIfNotFound is set to true.</exception>
		string GetFunctionName(int functionId, bool throwIfNotFound);

		/// <summary>
		/// Request an unused function id number
		/// </summary>
		/// <remarks>Valid range is [1,maxint].  0 is considered an error/not-found value.</remarks>
		int? GetNewFunctionId();

		IEnumerable<Tuple<int, string, IRuntimeFunction>> AllFunctions { get;  }

		/// <summary>
		/// May throw NotSupportedException when an implementation gives no unparse info.
		/// </summary>
		IFunctionUnparseInfo UnparseInfo(int functionId);

	}

	/// <summary>
	/// Convenience overloads that always throw when the name or id is not found.
	/// </summary>
	public static class FunctionLibraryExtensions
	{
		public static int? GetFunctionId(this IFunctionLibrary library, string functionName)
		{
			return library.GetFunctionId(functionName, throwIfNotFound: true);
		}

		public static string GetFunctionName(this IFunctionLibrary library, int id)
		{
			return library.GetFunctionName(id, throwIfNotFound: true);
		}

		public static IRuntimeFunction Lookup(this IFunctionLibrary library, int id)
		{
			return library.Lookup(id, throwIfNotFound: true);
		}

		public static IRuntimeFunction Lookup(this IFunctionLibrary library, string functionName)
		{
			return Lookup(library, functionName, throwIfNotFound: true);
		}

		private static IRuntimeFunction Lookup(this IFunctionLibrary library, string functionName, bool throwIfNotFound)
		{
			var functionId = library.GetFunctionId(functionName, throwIfNotFound);
			// Returns null only when not throwing and the name is unknown.
			if (!(throwIfNotFound || functionId.HasValue))
				return null;

			return library.Lookup(functionId.Value, throwIfNotFound);
		}
	}
}
