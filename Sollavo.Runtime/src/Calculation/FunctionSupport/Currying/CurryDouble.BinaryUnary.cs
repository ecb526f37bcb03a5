/*
 * Supplies numeric visitors that curry one or two double arguments into a function result and map
 * non-finite results to error visitors. A binary function is evaluated in two steps. The first
 * visitor stores the first argument as the state and hands control to an Arg2Visitor. That visitor
 * applies the delegate to the stored value and the second argument. Unary visitors apply their
 * delegate to the single argument directly. After each evaluation the returned state names the
 * visitor that produces the final result: DivideByZero for an infinite result, InvalidNumber for
 * NaN, and SimpleReturn otherwise.
 */
using System;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// Fixes the curried state to a three-element tuple and forwards all three delegates unchanged
    /// to the tuple-based base class.
    /// </summary>
    public class CurryDouble<T1, T2, T3> : CurryDouble<Tuple<T1, T2, T3>>
    {
        public CurryDouble(Func<IRuntimeFunctionContext, Tuple<T1, T2, T3>, double, Tuple<T1, T2, T3>> processArgument, 
            Func<IRuntimeFunctionContext, Tuple<T1, T2, T3>, Sollavo.Core.Values.Variant> returnResult, 
            ICurryingVisitor<Tuple<T1, T2, T3>> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }
    }

    /// <summary>
    /// Second step of a binary call: the state holds the first argument and the visited value is
    /// the second.
    /// </summary>
    internal class Arg2Visitor : CurryingVisitorResolvedDouble<double>
    {
        private readonly Func<double, double, double> _function;

        public Arg2Visitor(Func<double, double, double> function)
        {
            _function = function;
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
        {
            // For a division delegate, 1 and 0 give Infinity and switch to DivideByZero, 0 and 0
            // give NaN and switch to InvalidNumber, and 6 and 3 give 2 and switch to SimpleReturn.
            var result = _function(state, value);

            if (double.IsInfinity(result))
            {
                return new CurryState<double>(result, CurryVisitor<double>.DivideByZero);
            }

            if (double.IsNaN(result))
            {
                return new CurryState<double>(result, CurryVisitor<double>.InvalidNumber);
            }

            return new CurryState<double>(result, CurryVisitor<double>.SimpleReturn);
        }
    }

    /// <summary>
    /// Used by the special binary visitor for its second step.
    /// </summary>
    internal class Arg2VisitorSpecial : Arg2Visitor
    {
        public Arg2VisitorSpecial(Func<double, double, double> function)
            : base(function)
        {
        }

        /// <summary>
        /// Any error arriving as the second argument is replaced by InvalidValue before the default
        /// error handling, so the original error code is not passed on.
        /// </summary>
        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, CalcValueError value)
        {
            return base.Visit(context, state, CalcValueError.InvalidValue);
        }
    }

    public class CurryDoubleBinary : CurryingVisitorResolvedDouble<double>
    {
        private readonly Arg2Visitor _visitArg2;

        protected CurryDoubleBinary()
        {
        }

        protected CurryDoubleBinary(Func<double, double, double> function)
        {
            _visitArg2 = new Arg2Visitor(function);
        }

        /// <summary>
        /// The first argument is kept unchanged as the state, and control passes to the Arg2Visitor
        /// built from the delegate, which consumes the next argument.
        /// </summary>
        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
        {
            return new CurryState<double>(value, _visitArg2);
        }
    }

    public class CurryDoubleBinarySpecial : CurryingVisitorResolvedDouble<double>
    {
        private readonly Arg2VisitorSpecial _visitArg2Special;
        protected CurryDoubleBinarySpecial(Func<double, double, double> function)
        {
            _visitArg2Special = new Arg2VisitorSpecial(function);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
        {
            return new CurryState<double>(value, _visitArg2Special);
        }

        /// <summary>
        /// An error in the first argument is reported as InvalidValue rather than as the incoming
        /// error.
        /// </summary>
        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, CalcValueError value)
        {
            return base.Visit(context, state, CalcValueError.InvalidValue);
        }
    }

    public class CurryDoubleUnary : CurryingVisitorResolvedDouble<double>
    {
        private readonly Func<double, double> _function;

        public CurryDoubleUnary(Func<double, double> function)
        {
            _function = function;
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
        {
            // Applies the delegate to the argument alone and ignores the incoming state; the same
            // infinity and NaN checks as the binary case pick the next visitor.
            var result = _function(value);
            
            if (double.IsInfinity(result))
            {
                return new CurryState<double>(result, CurryVisitor<double>.DivideByZero);
            }

            if (double.IsNaN(result))
            {
                return new CurryState<double>(result, CurryVisitor<double>.InvalidNumber);
            }

            return new CurryState<double>(result, CurryVisitor<double>.SimpleReturn);
        }
    }

    public class CurryDoubleUnaryIntReturn : CurryingVisitorResolvedDouble<int>
    {
        private readonly Func<double, int> _function;

        public CurryDoubleUnaryIntReturn(Func<double, int> function)
        {
            _function = function;
        }

        public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, double value)
        {
            // The incoming int state is ignored; the delegate's int result becomes the new state.
            var result = _function(value);

            if (double.IsInfinity(result))
            {
                return new CurryState<int>(result, CurryVisitor<int>.DivideByZero);
            }

            if (double.IsNaN(result))
            {
                return new CurryState<int>(result, CurryVisitor<int>.InvalidNumber);
            }

            return new CurryState<int>(result, CurryVisitor<int>.SimpleReturn);
        }
    }
}
