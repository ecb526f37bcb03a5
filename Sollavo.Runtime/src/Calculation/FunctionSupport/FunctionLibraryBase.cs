/*
 * Keeps a registry of runtime functions keyed by integer id, with a case-insensitive name-to-id
 * map and an id-to-name map that Add fills together. New ids come from a counter that Add pushes
 * past any explicitly registered id. Subclasses can start the counter elsewhere and swap a
 * function under an existing id without touching names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Calculation.Unparser;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	public class FunctionLibraryBase : IFunctionLibrary
	{
		private readonly IDictionary<string, int> _functionIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		private readonly IDictionary<int, string> _functionNames = new Dictionary<int, string>();
		private readonly IDictionary<int, IRuntimeFunction> _library = new Dictionary<int, IRuntimeFunction>();
		/// <summary>
		/// After any Add, greater than every id registered through Add so far.
		/// </summary>
		private int _nextIdNumber = 1;

		public FunctionLibraryBase()
		{
			_nextIdNumber = 1;
		}

		protected FunctionLibraryBase(int startingIdNum)
		{
			_nextIdNumber = startingIdNum;
		}

		public IRuntimeFunction Lookup(int functionId, bool throwIfNotFound)
		{
			IRuntimeFunction result;

			if (!_library.TryGetValue(functionId, out result) && throwIfNotFound)
				throw new KeyNotFoundException(string.Format("The function {0} was not found in the library.", functionId));

			return result;
		}

		/// <summary>
		/// Example: with the counter at 1, Add(10, ...) moves it to 11, so GetNewFunctionId then
		/// returns 11; Add(5, ...) leaves it alone. A duplicate name throws ArgumentException
		/// before any map changes, though the counter may already have moved.
		/// </summary>
		public IRuntimeFunction Add(int functionId, string canonicalName, IRuntimeFunction function)
		{
			if (functionId >= _nextIdNumber)
			{
				_nextIdNumber = functionId + 1;
			}

			_functionIds.Add(canonicalName, functionId);
			_functionNames.Add(functionId, canonicalName);
			_library.Add(functionId, function);

			return function;
		}

		/// <summary>
		/// When the name is missing and throwIfNotFound is false, this returns null.
		/// </summary>
		public int? GetFunctionId(string functionName, bool throwIfNotFound)
		{
			int functionId;
			var found = _functionIds.TryGetValue(functionName, out functionId);

			var errmsg = string.Format("The function named {0} was not found in the library.", functionName);
			if (throwIfNotFound)
			{
				if (!found)
				{
					throw new KeyNotFoundException(errmsg);
				}
			}
			else
			{
				if (!found)
				{
					return default(int?);
				}
			}

			return functionId;
		}

		public string GetFunctionName(int functionId, bool throwIfNotFound)
		{
			string functionName;
			var found = _functionNames.TryGetValue(functionId, out functionName);

			if (throwIfNotFound)
			{
				if (!found)
				{
					throw new KeyNotFoundException(string.Format("The given function id {0} was not found in the library.", functionId));
				}
			}
			else
			{
				if (!found)
				{
					return "<FunctionNotFoundInLibrary>";
				}
			}

			return functionName;
		}

		/// <summary>
		/// Returns the current counter and then advances it.
		/// </summary>
		public int? GetNewFunctionId()
		{
			return _nextIdNumber++;
		}

		public IEnumerable<Tuple<int, string, IRuntimeFunction>> AllFunctions
		{
			get
			{
				// ReplaceFunctionDefinition may put an id into _library that has no name, so the
				// name is looked up without throwing.
				return _library.Select(f => new Tuple<int, string, IRuntimeFunction>(f.Key, GetFunctionName(f.Key, false), f.Value));
			}
		}

		/// <summary>
		/// Subclasses must override this to support unparsing.
		/// </summary>
		public virtual IFunctionUnparseInfo UnparseInfo(int functionId)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Writes only the function map, adding or replacing; names and the counter stay unchanged,
		/// so the id may have no name.
		/// </summary>
		protected void ReplaceFunctionDefinition(int id, IRuntimeFunction newFunction)
		{
			_library[id] = newFunction;
		}
	}
}
