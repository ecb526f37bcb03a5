namespace Sollavo.Runtime.Calculation.Functions
{
	using System;
	using System.Linq;
	using Sollavo.Core;
	using Sollavo.Core.Matrix;
	using Sollavo.Core.Values;
	using Sollavo.Runtime.Calculation.Reference;
	using Sollavo.Runtime.Calculation.Values;
	using Sollavo.Runtime.Calculation.Values.Arrays;
	using Sollavo.Runtime.Calculation.FunctionSupport;
	using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
	using Sollavo.Runtime.Structure.Forms;
	using Sollavo.Runtime.Structure.Forms.Common;

	using FunctionArguments = Sollavo.Runtime.Calculation.FunctionSupport.FunctionArguments<Sollavo.Core.Values.Variant>;

	#region  AGGREGAGTION

	#region COUNT

	/// <summary>
	/// Implements the COUNT function.
	/// </summary>
	/// 
	[FunctionMetadata(0)]
	public class RuntimeFunctionCount : DoubleAggregatorBase, IRuntimeFunction
	{
		/// <summary>
		/// COUNT(value?) - Returns the number of non-Null arguments that can be converted to numeric values.
		/// (Doesn't count the values Empty, string, boolean, Error or Null).
		/// NB: Doesn't walk down cell references, but does pay attention to the type
		/// of values in the cells.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="state"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		/// 
		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, bool value)
		{
			// Only direct boolean arguments are counted. Booleans inside a range are skipped.
			if (!state.InRange)
				state.Count += 1;

			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, string value)
		{
			// A direct string argument makes the whole COUNT an invalid value. Strings inside a
			// range are ignored.
			if (!state.InRange)
				return state.InvalidValue();

			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, CalcValueError value)
		{
			// Errors reached through a range are not passed to the base visitor.
			if (!state.InRange)
				base.Visit(context, state, value);

			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, double value)
		{
			// Numbers count whether they come directly or from a range.
			state.Count += 1;
			return state.Create(this);
		}

		#region public methods

		public override Variant GetResult(IRuntimeFunctionContext context, DoubleAggregatorState state)
		{
			return RuntimeValueProxy.Create(state.Count);
		}

		#endregion
	}

	#endregion

	#region COUNTA

	/// <summary>
	/// Implements the COUNTA function.
	/// </summary>
	/// 
	[FunctionMetadata(169)]
	public class RuntimeFunctionCounta : CurryingVisitorResolvedValue<int>, IRuntimeFunction
	{
		public RuntimeFunctionCounta() : base()
		{
			// Lets ranges be walked cell by cell, so each non-empty cell adds one.
			this.CellRangeVisitAllowed = true;
		}

		/// <summary>
		/// COUNTA(value1?, value2?, ...) - Returns the count of non-empty cells to which the arguments refer. Error values and text are counted.
		/// 
		/// This is implemented as a curryingFunction (which handles the walking of references) plus a VisitCurryValue
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		/// 
		public override CurryState<int> VisitSpecial(IRuntimeFunctionContext context, int state, VariantTypeCode specialType)
		{
			// Empty and Unset are the only values not counted. The state passes through unchanged.
			if ((specialType == VariantTypeCode.Empty) || (specialType == VariantTypeCode.Unset))
				return state.Create(this);

			return base.VisitSpecial(context, state, specialType);
		}

		// Accepted things
		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, double value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, int value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, string value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, bool value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, Guid value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, DateTime value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, decimal value)
		{
			return (state+1).Create(this);
		}

		/// <summary>
		/// An array value adds one, whatever its size.
		/// </summary>
		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, IValueArray value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, ICellDataArray value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, AppDefinedValue value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, EnhancedValue value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, byte[] value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, RuntimeLambda value)
		{
			return (state+1).Create(this);
		}

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, CalcValueError value)
		{
			return (state+1).Create(this);
		}

		#region public methods

		public override Variant GetResult(IRuntimeFunctionContext context, int state)
		{
			return RuntimeValueProxy.Create(state);
		}

		#endregion
	}

	#endregion
	#region MAX

	/// <summary>
	/// Implements the MAX function.
	/// </summary>
	/// 
	[FunctionMetadata(7)]
	public class RuntimeFunctionMax : DoubleAggregatorBase, IRuntimeFunction
	{
		// As well as the cells in a range, we must count other arguments even if they are
		// out-of-range (we had to visit them to get the count!)
		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, CalcValueError value)
		{
			CurryState<DoubleAggregatorState> result = base.Visit(context, state, value);
			// For direct arguments the next visitor is set back to this aggregator, so the
			// arguments after an error are still visited.
			if (!state.InRange)
				result.NextVisitor = this;

			return result;
		}

		// Bools are treated like numbers which are zero for FALSE and 1 for TRUE
		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, bool value)
		{
			if (!state.InRange)
			{
				// The first direct boolean seeds the value. Booleans reached through a range are
				// skipped.
				if (state.Count == 0)
				{
					state.Value = value ? 1 : 0;
				}
				state.Count += 1;
				state.Value = System.Math.Max(state.Value, value ? 1 : 0);
			}

			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, string value)
		{
			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, double value)
		{
			// The first number seeds the value so a default of 0 cannot win: MAX(-5, -3) gives -3,
			// not 0.
			if (state.Count == 0)
			{
				state.Value = value;
			}
			else
			{
				state.Value = System.Math.Max(value, state.Value);
			}
			state.Count += 1;
			return state.Create(this);
		}

		#region public methods

		public override Variant GetResult(IRuntimeFunctionContext context, DoubleAggregatorState state)
		{
			// With no numbers counted the result is integer 0, not an error.
			if (state.Count == 0)
				return Variant.ZeroInt32;

			return RuntimeValueProxy.Create(state.Value);
		}

		#endregion
	}

	#endregion

	#region MIN

	/// <summary>
	/// Implements the MIN function.
	/// </summary>
	/// 
	[FunctionMetadata(6)]
	public class RuntimeFunctionMin : DoubleAggregatorBase, IRuntimeFunction
	{
		// As well as the cells in a range, we must count other arguments even if they are
		// out-of-range (we had to visit them to get the count!)
		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, CalcValueError value)
		{
			CurryState<DoubleAggregatorState> result = base.Visit(context, state, value);
			if (!state.InRange)
				result.NextVisitor = this;

			return result;
		}

		// The Excel 'MIN' function ignores the non-numeric entities.
		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, bool value)
		{
			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, string value)
		{
			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, double value)
		{
			// The first number seeds the value so a default of 0 cannot win: MIN(5, 7) gives 5,
			// not 0.
			if (state.Count == 0)
			{
				state.Value = value;
			}
			else
			{
				state.Value = System.Math.Min(value, state.Value);
			}
			state.Count += 1;
			return state.Create(this);
		}

		public override CurryState<DoubleAggregatorState> VisitSpecial(IRuntimeFunctionContext context, DoubleAggregatorState state, VariantTypeCode specialType)
		{
			if (specialType == VariantTypeCode.Unset
				|| specialType == VariantTypeCode.Empty
				|| specialType == VariantTypeCode.Unset)
			{

				// Padding values outside a range are visited as the largest double,
				// so they never lower the MIN result.
				return state.InRange 
					? state.Create(this)
					: Visit(context, state, double.MaxValue);
			}
			
			// Other special types keep the base handling.
			return base.VisitSpecial(context, state, specialType); // Delegate to Base class

		}

		#region public methods

		public override Variant GetResult(IRuntimeFunctionContext context, DoubleAggregatorState state)
		{
			// A result still at double.MaxValue is reported as 0, the same as when nothing was
			// counted, so padding alone yields 0.
			if (state.Count == 0 || state.Value == double.MaxValue)
				return Variant.ZeroInt32;

			return RuntimeValueProxy.Create(state.Value);
		}

		#endregion
	}

	#endregion

	#region STDEV

	/// <summary>
	/// Implements the STDEV function.
	/// </summary>
	/// 
	[FunctionMetadata(12)]
	public class RuntimeFunctionStdev : IRuntimeFunction
	{
		/// <summary>
		/// STDEV(value1?, value2?, ...value30?) - Returns the standard deviation of the numbers in the arguments.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments arguments)
		{
			// Validate the number of parameters
			if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
			{
				// STDEV accepts 1 to 30 arguments. Outside that range an event is recorded and the
				// invalid-value error is returned.
				context.RecordErrorEvent("wrong number of arguments to function STDEV");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments arguments)
		{
			return RuntimeValueProxy.HandleNotImplemented("STDEV not implemented");
		}
	}

	#endregion
	#endregion

	#region RuntimeFunctionGetValue

	/// <summary>
	/// ACTIVEWB() - Returns the name of the workbook that is active in the spreadsheet.
	/// </summary>
	/// <param name="arguments"></param>
	/// <returns></returns>
	///
	[FunctionMetadata(494)]
	public class RuntimeFunctionActivewb : RuntimeFunctionGetWBName, IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments arguments)
		{
			// One flag collects both a wrong argument count and a failed conversion, so a single
			// check decides on the error result.
			bool argUnknown = false;

			// Validate the number of parameters
			if (arguments.NumArguments > 1)
			{
				context.RecordErrorEvent("wrong number of arguments to function ACTIVEWB");
				argUnknown = true;
			}

			// The optional argument defaults to false when omitted.
			bool value = (arguments.NumArguments > 0)
				? context.ResolveAndConvertToBool(arguments.Arg0, ref argUnknown)
				: false;

			if (argUnknown)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, value);
		}

		/// <summary>
		/// Here argUnknown carries the converted argument value, not the error flag.
		/// </summary>
		public Variant Implementation(IRuntimeFunctionContext context, bool argUnknown)
		{
			string objectClass = "FormsetVar." + "ActiveForm";
			// Get the current workbook name.
			return GetValue(context, objectClass, argUnknown);
		}
	}
	#endregion
	#region ASC

	/// <summary>
	/// ASC function implementation.
	/// </summary> 
	[FunctionMetadata(214)]
	public class RuntimeFunctionAsc : IRuntimeFunction
	{
		/// <summary>
		/// ASC(text) - Returns the text as given; no width conversion is performed.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments arguments)
		{
			// A wrong count and a failed string conversion both set this flag. Either one gives
			// the invalid-value error.
			bool argUnknown = false;

			// Validate the number of parameters
			if (arguments.NumArguments != 1)
			{
				context.RecordErrorEvent("wrong number of arguments to function ASC");
				argUnknown = true;
			}

			// With no argument the text stays null, but the flag is already set, so the null is
			// never used.
			string argtext = (arguments.NumArguments > 0)
				? context.ResolveAndConvertToString(arguments.Arg0, ref argUnknown)
				: null;

			if (argUnknown)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var result = Implementation(argtext);
			return context.CreateValue(result);
		}

		public string Implementation(string argtext)
		{
			// The text is returned unchanged.
			return argtext;
		}
	}

	#endregion
	#region CELL

	/// <summary>
	/// CELL function.
	/// </summary> 
	[FunctionMetadata(125)]
	public class RuntimeFunctionCell : CurryTextSpecial<string, Variant>, IRuntimeFunction
	{
		public RuntimeFunctionCell() : base(
			CurryArgument.Assign1Of2,
			CurryResult.InvalidValue,
			new CurryCellReference(Implementation)
			)
		{ }

		private static Tuple<string, Variant> Implementation(IRuntimeFunctionContext context
			, Tuple<string, Variant> state
			, ISheet sheet, MatrixRange matrixRange)
		{
			// For a multi-cell range only the upper-left cell is reported.
			MatrixPos pos = matrixRange.UpperLeftCell;

			string infoType = state.Item1; // string

			// A null or empty info type gives the invalid-value error.
			if (string.IsNullOrEmpty(infoType))
				return Tuple.Create(infoType, RuntimeValueProxy.RuntimeErrorInvalidValue);

			// Info types match without regard to case. FILENAME gives the table name in brackets
			// followed by the sheet name, e.g. "[Orders]Sheet1".
			if (infoType.EqualsIgnoreCase("FILENAME"))
			{
				FormKey key = sheet.Parent.Id;
				var data = $"[{key.TableName}]{sheet.Name}";
				return Tuple.Create(infoType, RuntimeValueProxy.Create(data));
			}
			else if (infoType.EqualsIgnoreCase("ROW"))
			{
				return Tuple.Create(infoType, RuntimeValueProxy.Create(pos.Row));
			}
			else if (infoType.EqualsIgnoreCase("COL"))
			{
				return Tuple.Create(infoType, RuntimeValueProxy.Create(pos.Column));
			}
			else
			{
				return Tuple.Create(infoType, RuntimeValueProxy.RuntimeErrorInvalidValue);
			}

		}

		/// <summary>
		/// The final result of CELL is the second item of the tuple.
		/// </summary>
		private class CurryCellReference : CurryRange<string, Variant>
		{
			public CurryCellReference(Func<IRuntimeFunctionContext, Tuple<string, Variant>, ISheet, MatrixRange, Tuple<string, Variant>> processArgument)
				: base(processArgument, CurryResult.InvalidValue, CurryVisitor.CalculatedReturn<Tuple<string, Variant>>((c, t) => t.Item2)   // if this is the last argument then return the second value in the tuple.
				)
			{ }

			/// <summary>
			/// A cell with no stored data still answers ROW, COL and FILENAME. It is handled as a
			/// one-cell range, and visiting then continues with the next visitor.
			/// </summary>
			protected override CurryState<Tuple<string, Variant>> VisitMissingMatrixCell(IRuntimeFunctionContext context, Tuple<string, Variant> state, ISheet sheet, MatrixPos pos)
			{
				return RuntimeFunctionCell.Implementation(context, state, sheet, pos.AsRange()).Create(this.NextVisitor);
			}
		}

	}

	#endregion
	#region CHAR

	/// <summary>
	/// CHAR function.
	/// </summary> 
	[FunctionMetadata(111)]
	public class RuntimeFunctionChar : CurryInt<int>, IRuntimeFunction
	{
		public RuntimeFunctionChar() : base(CurryArgument.Assign
			, CurryResult.InvalidValue
			, CurryVisitor.CalculatedReturn<int>(Implementation)
			)
		{ }

		private static Variant Implementation(IRuntimeFunctionContext context, int state)
		{

			int argCount = state; // number

			// Check the argument range
			if (argCount < 1 || argCount > 255) 
			{
				context.RecordErrorEvent("The value {0} passed to CHAR is out of the valid range of 1..255.", argCount);
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			// The cast takes the number as a UTF-16 code unit, so CHAR(65) gives "A", and 128..255
			// map to the matching Latin-1 characters rather than a code page.
			string result = ((char)argCount).ToString();
			return context.CreateValue(result);
		}
	}

	#endregion
}
