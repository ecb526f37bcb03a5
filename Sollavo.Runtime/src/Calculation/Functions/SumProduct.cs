/*
 * Implements a set of spreadsheet runtime functions in two styles. Classes that implement
 * IRuntimeFunction directly check the argument count in Call and then pass the raw arguments to
 * Implementation. The others derive from currying visitor bases: Visit overloads fold each
 * argument's value into a state object, and GetResult turns the final state into a Variant. Two
 * classes keep a CharacterSubstitutionMap field. One is per instance and is reset on every call;
 * the other is static and shared by all instances.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
#region SUMPRODUCT

/// <summary>
/// Returns the sum of products of corresponding ranges.
/// </summary>
[FunctionMetadata(228)]
public class RuntimeFunctionSumproduct : IRuntimeFunction
{
	/// <summary>
	/// Only 1 to 30 arguments are accepted. Any other count records an error event and returns the
	/// invalid-value error without evaluating any argument.
	/// </summary>
	public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
		{
			context.RecordErrorEvent("wrong number of arguments to function SUMPRODUCT");
			return (RuntimeValueProxy.RuntimeErrorInvalidValue);
		}
		return (Implementation(context, arguments));
	}

	/// <summary>
	/// Select is deferred, so context.ResolveAndConvertToDouble runs only when the sequence is
	/// enumerated later, during the Transpose/Aggregate step in Implementation, not inside this
	/// Success wrapper.
	/// </summary>
	private static Result<IEnumerable<double>> ResolveAndConvertToDouble(IRuntimeFunctionContext context, IEnumerable<Variant> values)
	{
		return Result.Success(values.Select(cv => context.ResolveAndConvertToDouble(cv)));
	}

	/// <summary>
	/// A plain number or string argument becomes a failure here rather than being treated as a
	/// one-cell range, so the whole SUMPRODUCT then returns an error.
	/// </summary>
	private static Result<Variant> IsEnumerable(IRuntimeFunctionContext context, Variant value)
	{
		return (value.IsEnumerableReference() 
			? Result.Success(value) 
			: Result.Failure<Variant>("TValue is not an Enumerable Range"));
	}

	/// <summary>
	/// Returns true only when every argument resolves to a matrix range and all ranges share one
	/// shape. For example, two ranges of 2 columns by 3 rows give one distinct (Cols, Rows) pair
	/// and pass. A 2x3 range with a 1x3 range gives two pairs and fails. Any argument that cannot
	/// be resolved makes the result false.
	/// </summary>
	private static bool VerifyRangesAreSameSize(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		var array = arguments.ToArray();
		var dims = array
			.Take(arguments.NumArguments)
			.Select((cv, i) => i)
			.Select(index =>
			{
				// Each index gets its own error flag, so one unresolvable argument fails only its
				// own Result, which ToResult then turns into an overall failure.
				var hasError = false;
				var reference = context.ExtractMatrixRangeReferenceArgument(arguments.NumArguments, array, index, ref hasError);
				return hasError
					? (Result<MatrixRange>)Result.Failure<MatrixRange>("Unable to resolve to an IMatrixRangeReference.")
					: Result.Success(reference.Range);
			})
			.ToResult();
		if (dims.IsFailure)
			return false;
		return dims.Value.Select(mr => new { Cols = mr.NumCols, Rows = mr.NumRows })
					.Distinct()
					.Count() == 1;
	}

	/// <summary>
	/// Checks the shapes first, then runs each argument through a chain of Bind calls: enumerable
	/// check, resolve to values, convert to doubles. A failure at any step short-circuits that
	/// argument, and ToResult fails the whole list. On success, Aggregate starts at 0.0 and adds
	/// the Product of each sequence produced by Transpose.
	/// </summary>
	public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		var answer = 0.0;
			
		var hasError = false;
		if (!VerifyRangesAreSameSize(context, arguments))
			return RuntimeValueProxy.Proxy.CreateValue(CalcValueError.InvalidValue);

		var multlist = arguments
			.ToArray()
			.Take(arguments.NumArguments)
			.Select(range => IsEnumerable(context, range))
			.Select(cv => cv.Bind(value => context.ResolveToEnumerable(value)))
			.Select(rangeCalcValue => rangeCalcValue.Bind(values => ResolveAndConvertToDouble(context, values)))
			.ToResult();
		
		// Both failure paths, the shape mismatch and a failed conversion chain, end in the same
		// invalid-value result.
		if(multlist.IsFailure)
			hasError = true;
		
		if (!hasError)
			answer = multlist.Value.Transpose().Aggregate(0.0, (isum, tomultiply) => isum + tomultiply.Product());
		
		if (hasError)
			return RuntimeValueProxy.Proxy.CreateValue(CalcValueError.InvalidValue);
		return (RuntimeValueProxy.Proxy.CreateValue(answer));
	}
}
#endregion

#region SUMSQ

/// <summary>
/// Returns the sum of squares of entries
/// </summary>
[FunctionMetadata(321)]
public class RuntimeFunctionSumsq : DoubleAggregatorBase, IRuntimeFunction
{
	/// <summary>
	/// An error value reaches the base handling only while state.InRange is set. Otherwise the
	/// error is dropped and the state is passed on unchanged.
	/// </summary>
	public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, CalcValueError value)
		=> (state.InRange
			? base.Visit(context, state, value)
			: CurryState.Create(state, this)
		);

	/// <summary>
	/// Booleans add nothing to the sum of squares; they are skipped rather than treated as an
	/// error.
	/// </summary>
	public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, bool value)
	{
		state.Value += 0;
		return (CurryState.Create(state, this));
	}

	public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, string value)
	{
		state.Value += 0;
		return (CurryState.Create(state, this));
	}

	/// <summary>
	/// Squaring removes the sign: the values 3 and -4 add 9 and 16, giving a total of 25.
	/// </summary>
	public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, double value)
	{
		state.Value += value * value;
		return (CurryState.Create(state, this));
	}

	public override Variant GetResult(IRuntimeFunctionContext context, DoubleAggregatorState state)
	{
		return RuntimeValueProxy.Create(state.Value);
	}
}

#endregion

#region TAN

/// <summary>
/// Returns the tangent of an angle.
/// </summary>
[FunctionMetadata(17)]
public class RuntimeFunctionTan : CurryDoubleUnary, IRuntimeFunction
{
	/// <summary>
	/// The base class applies Implementation to the single numeric argument.
	/// </summary>
	public RuntimeFunctionTan() : base(Implementation) { }

	/// <summary>
	/// Positive and negative infinity both collapse to NaN, and finite results pass through
	/// unchanged.
	/// </summary>
	private static double Implementation(double argnumber)
	{
		var result = Math.Tan(argnumber);
		// Excel fails if the result is close to NaN or Infinity
		return ((double.IsNaN(result) || double.IsInfinity(result)) ? double.NaN : result);
	}
}
#endregion

#region TANH

/// <summary>
/// Returns the hyperbolic tangent of a number.
/// </summary>
[FunctionMetadata(231)]
public class RuntimeFunctionTanh : CurryDoubleUnary, IRuntimeFunction
{
	public RuntimeFunctionTanh() : base(Implementation) { }

	/// <summary>
	/// For finite input the result lies between -1 and 1, so in practice only a NaN input triggers
	/// the NaN branch.
	/// </summary>
	private static double Implementation(double argnumber)
	{
		var result = Math.Tanh(argnumber);
		// Excel fails if the result is close to NaN or Infinity
		return ((double.IsNaN(result) || double.IsInfinity(result)) ? double.NaN : result);
	}
}
#endregion

#region TRUNC

/// <summary>
/// Returns a number truncated to a specific number of digits.
/// </summary>
[FunctionMetadata(197)]
public class RuntimeFunctionTrunc : CurryDouble<Tuple<double, int>>, IRuntimeFunction
{
	/// <summary>
	/// The first argument is stored as a double in Item1 (Assign1Of2), and then _arg2Visitor reads
	/// the second argument as an int into Item2. Static field initializers run before any
	/// constructor, so _arg2Visitor is already set when it is passed to the base.
	/// </summary>
	public RuntimeFunctionTrunc() : base(CurryArgument.Assign1Of2, CurryResult.InvalidValue, _arg2Visitor) { }

	/// <summary>
	/// Both the direct path and the calculated-return path of the second stage end in the same
	/// Implementation.
	/// </summary>
	private static readonly ICurryingVisitor<Tuple<double, int>> _arg2Visitor = new CurryInt<Tuple<double, int>>(CurryArgument.Assign2Of2, Implementation, CurryVisitor<Tuple<double, int>>.CalculatedReturn(Implementation));
	/// <summary>
	/// The number and the digit count are handed unchanged to ExcelMathHelpers.Trunc, which applies
	/// the truncation rule.
	/// </summary>
	private static Variant Implementation(IRuntimeFunctionContext context, Tuple<double, int> state)
	{
		return (RuntimeValueProxy.Create(FunctionSupport.ExcelMathHelpers.Trunc(state.Item1, state.Item2)));
	}
}

#endregion

#region Unary Plus

/// <summary>
/// Unary plus.
/// </summary>
[FunctionMetadata(1016)]
public class RuntimeFunctionUnaryplus : IRuntimeFunction
{
	/// <summary>
	/// Exactly one argument is required.
	/// </summary>
	public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		if (arguments.NumArguments != 1)
		{
			context.RecordErrorEvent("wrong number of arguments to function UnaryPlus");
			return (RuntimeValueProxy.RuntimeErrorInvalidValue);
		}
		return (Implementation(context, arguments.Arg0));
	}

	/// <summary>
	/// The argument is returned as it is, with no numeric conversion, so text or an error value
	/// passes straight through.
	/// </summary>
	public Variant Implementation(IRuntimeFunctionContext context, Variant Arg) => Arg;
}
#endregion

#region ASCME

/// <summary>
/// Returns a corresponding value using a character substitution table.  Allows callers to substitute character values on a case-insensitive basis.
/// </summary>
/// <remarks>Any character not contained in the table will be returned as is.</remarks>
[FunctionMetadata(439)]
public class RuntimeFunctionAscme : IRuntimeFunction
{
	/// <summary>
	/// State set by SetSubstitutions is read by MapToIntegers later in the same call. Because the
	/// map belongs to the instance, Implementation resets it before each use.
	/// </summary>
	private readonly CharacterSubstitutionMap _map = new CharacterSubstitutionMap(excludeMu: false);
	public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		if (arguments.NumArguments < 1 || arguments.NumArguments > 3)
		{
			context.RecordErrorEvent("wrong number of arguments to function ASCME");
			return (RuntimeValueProxy.RuntimeErrorInvalidValue);
		}
		return (Implementation(context, arguments));
	}

	/// <summary>
	/// Argument 0 is the text (default empty), argument 1 is an optional substitution range, and
	/// argument 2 is the case flag (default true). Each character becomes an integer, and the
	/// integers are joined as decimal text with no separator: if characters map to 65 and 66, the
	/// result is "6566". An error in any argument still runs the mapping but returns the
	/// invalid-value error.
	/// </summary>
	public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		var hasError = false;

		var toTransform = context.ExtractArgument(arguments, 0, ref hasError, defaultValue: string.Empty);
		var transformationTable = context.ExtractRangeArgument(arguments, 1, ref hasError);
		var ignoreCase = context.ExtractArgument(arguments, 2, ref hasError, defaultValue: true);

		// Clears substitutions left over from a previous call. Without this, a call with no table
		// would still use an earlier table.
		_map.ResetMap();
		if(transformationTable != null)
			_map.SetSubstitutions(transformationTable, ref hasError);
		var transformed = String.Join(string.Empty, _map.MapToIntegers(toTransform, ignoreCase).Select(i => i.ToString()));
		return (!hasError 
			? RuntimeValueProxy.Proxy.CreateValue(transformed)
			: RuntimeValueProxy.RuntimeErrorInvalidValue);
	}
}
#endregion

#region COLUMN

/// <summary>
/// Returns the column number of a reference.  COLUMN returns zero if user does not specify an argument or specifies an empty string as an argument.
/// </summary>
[FunctionMetadata(9)]
public class RuntimeFunctionColumn : CurryingVisitorUnresolvedReferenceBase<int>, IRuntimeFunction
{
	/// <summary>
	/// An indirect reference is resolved and visited again as its target. A missing target becomes
	/// the invalid-name error.
	/// </summary>
	protected override CurryState<int> VisitIndirectReference(IRuntimeFunctionContext context, int state, IHasIndirectReference hasIndirectReference)
	{
		var reference = hasIndirectReference.IndirectReference;
		return ((reference != null)
			? Visit(context, state, reference)
			: Visit(context, state, CalcValueError.InvalidName));
	}
	/// <summary>
	/// A reference that is neither a matrix cell nor a matrix range yields the invalid-value error.
	/// </summary>
	protected override CurryState<int> VisitSimpleReference(IRuntimeFunctionContext context, int state, IReference value)
		=> CurryState.InvalidValue(0);
	/// <summary>
	/// For a multi-cell range, only the column of Cell1 is returned.
	/// </summary>
	protected override CurryState<int> VisitMatrixRangeReference(IRuntimeFunctionContext context, int state, IMatrixRangeReference matrixRangeReference)
		=> ((matrixRangeReference != null)
			? CurryState.SimpleReturn( matrixRangeReference.Range.Cell1.Column ) 
			: CurryState.InvalidValue(0));
	protected override CurryState<int> VisitMatrixCellReference(IRuntimeFunctionContext context, int state, IMatrixCellReference matrixCellReference)
		=> ((matrixCellReference != null)
			? CurryState.SimpleReturn( matrixCellReference.Position.Column ) 
			: CurryState.InvalidValue(0));

	/// <summary>
	/// A state of 0 means no reference supplied a column, so the column of the formula's own matrix
	/// cell is used instead. That cell is found by walking up the current UniformId to its
	/// MatrixCell parent.
	/// </summary>
	public override Variant GetResult(IRuntimeFunctionContext context, int state)
	{
		//execute it in same context as formula
		if (state == 0)
		{
			//needs to know where the cell is and the domain so it can operate on it
			var formulaUniformid = context.FunctionContext.UniformId.GetParentId(FormsetUniformIdAxis.MatrixCell);
			if (formulaUniformid == null) //if it's not a matrix cell then return an error
				return RuntimeValueProxy.Create(CalcValueError.InvalidValue);
				
			return RuntimeValueProxy.Create(formulaUniformid.Segment.GetValue<MatrixPos>().Column);
		}
		return RuntimeValueProxy.Create(state);
	}
}
#endregion

#region DEACC

/// <summary>
/// Given text with accents, returns the corresponding text without the accents (if there are no accented characters, it just returns the same text).
/// </summary>
[FunctionMetadata(448)]
public class RuntimeFunctionDeacc : CurryText<string>, IRuntimeFunction
{
	/// <summary>
	/// Unlike ASCME, this map is static, built with excludeMu set to true, and never reset. Only
	/// MapToString is used on it.
	/// </summary>
	private static readonly CharacterSubstitutionMap _map = new CharacterSubstitutionMap(excludeMu: true);
	/// <summary>
	/// Each text argument goes through ProcessText, other argument kinds give the invalid-value
	/// error, and SimpleReturn returns the resulting string state.
	/// </summary>
	public RuntimeFunctionDeacc()
		: base(ProcessText, CurryResult.InvalidValue, CurryVisitor<string>.SimpleReturn)
	{
	}

	/// <summary>
	/// The incoming state is ignored, so the result depends only on the current text value.
	/// </summary>
	static public string ProcessText(IRuntimeFunctionContext context, string state, string value)
	{
		return ( _map.MapToString(value) );
}
}
#endregion
	
#region ROW

/// <summary>
/// Returns the row number of a matrix or MatrixCell.  ROW returns zero if user does not specify an argument or specifies an empty string as an argument.
/// </summary>
[FunctionMetadata(8)]
public class RuntimeFunctionRow : CurryingVisitorUnresolvedReferenceBase<int>, IRuntimeFunction
{
	/// <summary>
	/// Works like COLUMN, except that a missing indirect target becomes the invalid-reference
	/// error.
	/// </summary>
	protected override CurryState<int> VisitIndirectReference(IRuntimeFunctionContext context, int state, IHasIndirectReference hasIndirectReference)
	{
		var reference = hasIndirectReference.IndirectReference;
		return ((reference != null)
			? Visit(context, state, reference)
			: Visit(context, state, CalcValueError.InvalidReference));
	}
	/// <summary>
	/// Every scalar, list or byte-array argument ends with the invalid-reference error and state 0.
	/// Only references can supply a row.
	/// </summary>
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, string value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, int value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, double value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, bool value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, Guid value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, DateTime value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, EnhancedValue value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, AppDefinedValue value) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, IEnumerable<Variant> valueList) => CurryState.InvalidReference(0);
	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, byte[] value) => CurryState.InvalidReference(0);

	public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, decimal value) => CurryState.InvalidReference(0);
	protected override CurryState<int> VisitSimpleReference(IRuntimeFunctionContext context, int state, IReference value)
		=> CurryState.InvalidReference(0);
	/// <summary>
	/// For a multi-cell range, only the row of Cell1 is returned.
	/// </summary>
	protected override CurryState<int> VisitMatrixRangeReference(IRuntimeFunctionContext context, int state, IMatrixRangeReference matrixRangeReference)
		=> ((matrixRangeReference != null)
			? CurryState.SimpleReturn( matrixRangeReference.Range.Cell1.Row ) 
			: CurryState.InvalidReference(0));
	protected override CurryState<int> VisitMatrixCellReference(IRuntimeFunctionContext context, int state, IMatrixCellReference matrixCellReference)
		=> ((matrixCellReference != null)
			? CurryState.SimpleReturn( matrixCellReference.Position.Row ) 
			: CurryState.InvalidReference(0));

	/// <summary>
	/// Falls back to the formula's own cell when the state is 0, as COLUMN does. When there is no
	/// MatrixCell parent, the error returned is invalid-reference rather than invalid-value.
	/// </summary>
	public override Variant GetResult(IRuntimeFunctionContext context, int state)
	{
		if (state == 0)
		{
			var formulaUniformid = context.FunctionContext.UniformId.GetParentId(FormsetUniformIdAxis.MatrixCell);
			if (formulaUniformid == null) //if it's not a matrix cell then return an error
				return RuntimeValueProxy.Create(CalcValueError.InvalidReference);
				
			return RuntimeValueProxy.Create(formulaUniformid.Segment.GetValue<MatrixPos>().Row);
		}
		return (RuntimeValueProxy.Create(state));
	}
}
#endregion

#region ADDRESS

/// <summary>
/// Returns a reference as text to a single cell in a worksheet.
/// </summary>
[FunctionMetadata(219)]
public class RuntimeFunctionAddress : IRuntimeFunction
{
	/// <summary>
	/// Accepts 2 to 5 arguments; any other count records an error event and returns the
	/// invalid-value error.
	/// </summary>
	public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		if (arguments.NumArguments < 2 || arguments.NumArguments > 5)
		{
			context.RecordErrorEvent("wrong number of arguments to function ADDRESS");
			return (RuntimeValueProxy.RuntimeErrorInvalidValue);
		}
		return (Implementation(context, arguments));
	}

	public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
	{
		return RuntimeValueProxy.HandleNotImplemented("ADDRESS not implemented");
	}
}
#endregion
}
