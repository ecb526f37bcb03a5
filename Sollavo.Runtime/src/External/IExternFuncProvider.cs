/*
 * Declares providers of external operations, each identified by a string. A provider runs a named
 * operation over a results array, a flags array and named argument arrays, and returns a Variant.
 * A factory, also string-identified, creates providers.
 */
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Reference;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.External
{
	public interface IExternFuncProvider : IIdentifiable<string>
	{
		Variant Execute(string operationName, ICellDataArrayBase resultsArray, IValueArray flagsArray, KeyValuePair<string, ICellDataArrayBase>[] argArrays);
	}

	public interface IExternalFuncProviderFactory : IIdentifiable<string>
	{
		IExternFuncProvider Create();
	}
}
