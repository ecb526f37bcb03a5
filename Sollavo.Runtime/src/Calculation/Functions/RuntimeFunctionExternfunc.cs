/*
 * Calls a function in an external provider over tabular data. Five fixed arguments are popped in
 * order (provider, library, function name, header list, kernel array), and each remaining argument
 * becomes a name/data pair. The provider's Execute runs only when the prior result is a table
 * whose column names equal the header. Otherwise an empty table with those columns is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.External;
using Sollavo.Runtime.Structure.Forms.Active;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata( 1037 )]
	public class RuntimeFunctionExternfunc : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			// The limit of 32 covers the five fixed arguments plus the named data arguments.
			if (arguments.NumArguments < 1 || arguments.NumArguments > 32)
			{
				context.RecordErrorEvent("wrong number of arguments to function ExternFunc");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments );
		}
		public Variant Implementation( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			var providerName = ValueResolver.ResolveText( context, arguments.PopArg() );
			var library = ValueResolver.ResolveText( context, arguments.PopArg() );
			var functionName = ValueResolver.ResolveText( context, arguments.PopArg() );
			var header = ResolveTextList.ResolveExcludeEmpty( context, arguments.PopArg() );
			var kernel = ResolveArrayVisitor.Resolve( context, arguments.PopArg() );
			// The provider name may be empty, but at least one data argument must follow the five
			// fixed ones.
			if (string.IsNullOrEmpty(library) || string.IsNullOrEmpty(functionName) || kernel == null || header == null || !arguments.HasArgsRemaining)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			var args = arguments.ToArray().Select( a => KeyValuePair.Create( ResolveReferenceName.Resolve( context, a ), (ICellDataArrayBase)ResolveCellDataArrayVisitor.Resolve( context, a ) ) ).ToArray();
			// If any data argument lacks a reference name or cell data, the whole call is invalid.
			if (args.Any( p => string.IsNullOrEmpty( p.Key ) || null == p.Value ))
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			var extFunc = context.GetExternFuncProvider( library, providerName );
			if (null == extFunc)
				return RuntimeValueProxy.RuntimeErrorInvalidName;

			ICellDataArrayBase priorData = null;
			if (context.PriorFormulaValue.IsCellDataArray())
				priorData = context.PriorFormulaValue.ActualValue<ICellDataArrayBase>();

			var firstData = args[0].Value;
			// The columns must match the header in both content and order; any difference discards
			// the prior table.
			if (priorData != null &&  
				!priorData.ColumnNames.SequenceEqual( header ))
			{
				priorData = null;
			}
			if (priorData == null)
			{
				// The row count comes from the first data argument: 10 rows with header A, B gives
				// a 10 by 2 table of empty strings, with columns named starting from index 1.
				var newData = new CalcValueArray( firstData.NumRows, header.Count, string.Empty );
				for (int i = 0, n = header.Count; i<n; ++i )
				{
					newData.SetColumnName( i + 1, header[i] );
				}
				context.SetDirty();
				return RuntimeValueProxy.Proxy.CreateValue( newData );
			}
			return extFunc.Execute( functionName, priorData, kernel, args );
		}
	}
}
