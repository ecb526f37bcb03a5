/*
 * Abstract base that evaluates formula text against named pools of runtime values. While parsing,
 * the parsing host turns each name into an id of the form engine root, pool, item. At evaluation
 * the engine acts as its own resolver: it takes the pool name from the pool ancestor and the item
 * name from the last segment, then looks the item up. A bare name goes to the subclass's
 * DefaultPool and a qualified name to the named pool. The same instance is the root navigator, the
 * id provider, the resolver and the reference id factory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Transformation
{
    public abstract class EvaluationEngine : IReferenceValueResolver, INavigableByUniformId, IHasUniformId, ISupportDelegatedUniformId, ICanResolveReferences
    {
        /// <summary>
        /// One or more letters followed by letters, digits or underscores; "Total_2" matches, while
        /// "2x" and "a+b" do not. ApplyLambda uses this to tell a plain name from formula text.
        /// </summary>
        private static readonly Regex IsSimpleIdentifier = new Regex("^[a-zA-Z]+[_a-zA-Z0-9]*$", RegexOptions.Compiled, Constants.RegexTimeout);

        /// <summary>
        /// Protected so that subclasses can seed pools directly, as TransformationEngine does for
        /// "Rules". SetDataPool stores the caller's dictionary itself, so later edits on either
        /// side are seen by the other.
        /// </summary>
        protected readonly IDictionary<string, IDictionary<string, RuntimeValue>> _dataPools = new Dictionary<string, IDictionary<string, RuntimeValue>>();

        private readonly IParsingHost _parsingHost;
        private readonly IFunctionLibrary _runtimeFunctionLibrary;
        private readonly IReferenceCreator _runtimeReferenceCreator;
        private readonly IAstParser _parser;

        private readonly DelegatedUniformId _uniformId;

        /// <summary>
        /// The parsing host is built last because it takes the parser, library and creator assigned
        /// just before it. Passing this lets the host call back into the engine's reference id
        /// methods while parsing.
        /// </summary>
        protected EvaluationEngine()
        {
            _uniformId = new DelegatedUniformId(this);
            _parser = new FormulaParser();
            _runtimeFunctionLibrary = FunctionLibrary.Default;
            _runtimeReferenceCreator = PortableReferenceCreator.Creator;
            _parsingHost = new EvaluationEngineParsingHost(this, _runtimeFunctionLibrary, _parser, _runtimeReferenceCreator);
        }

        /// <summary>
        /// Bare names in formulas resolve against this pool, and ApplyLambda looks lambdas up in
        /// it; the subclass decides which pool it is.
        /// </summary>
        protected abstract DataPoolWrapper DefaultPool { get; }

        IUniformId IHasUniformId.UniformId
        {
            [DebuggerStepThrough]
            get { return _uniformId; }
        }

        INavigableByUniformId INavigableByUniformId.ParentNavigator
        {
            [DebuggerStepThrough]
            get { return null; } // there is no parent by nature
        }

        public IReferenceValueResolver ReferenceResolver
        {
            [DebuggerStepThrough]
            get { return this; }
        }

        public void SetDataPool(string name, IDictionary<string, RuntimeValue> pool) => _dataPools[name] = pool;

        /// <summary>
        /// An unknown name gives null and no pool is registered, unlike GetOrCreateDataPool.
        /// </summary>
        public IDictionary<string, RuntimeValue> GetDataPool(string name) => _dataPools.TryGetValue(name, out var pool) ? pool : null;

        /// <summary>
        /// A missing pool is registered as an empty dictionary, so later lookups by the same name
        /// find that same instance.
        /// </summary>
        public IDictionary<string, RuntimeValue> GetOrCreateDataPool(string name)
        {
            if (!_dataPools.TryGetValue(name, out var pool))
            {
                pool = new Dictionary<string, RuntimeValue>();
                _dataPools[name] = pool;
            }

            return pool;
        }

        /// <summary>
        /// A null or empty name gives null. Each call makes a new wrapper, but always over the
        /// registered dictionary, so wrappers are not cached and a pool is created on first use.
        /// </summary>
        protected DataPoolWrapper GetPool(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return new DataPoolWrapper(_uniformId, name, GetOrCreateDataPool(name));
        }

        /// <summary>
        /// Evaluates the given formula within the transform engine.
        /// </summary>
        /// <param name="formula">The formula to be evaluated</param>
        /// <returns>RuntimeValue as result</returns>
        public RuntimeValue EvaluateFormula(string formula)
        {
            // The engine is passed for the last two arguments, so names in the formula resolve
            // through this instance's pools. The Variant result is wrapped back into a
            // RuntimeValue.
            return RuntimeValue.FromVariant(Formula.ParseAndEvaluate(formula, _parsingHost, _runtimeFunctionLibrary, _runtimeReferenceCreator, this, this));
        }

        /// <summary>
        /// First looks lambdaOrName up as a key in DefaultPool. If it is absent and looks like a
        /// plain name, the result is an invalid reference; the name is not parsed as a formula. Any
        /// other text is evaluated, and a parse error comes back as the parse-error value. With
        /// cacheFormula set, the evaluated result is stored in DefaultPool under the formula text
        /// itself. The next call with the same text then finds it by key and skips parsing.
        /// </summary>
        protected Variant ApplyLambda(Variant value, string lambdaOrName, bool cacheFormula)
        {
            IRuntimeFunctionContext fc = new FormulaEvaluator(null, this, null);
            if (!DefaultPool.DataPool.TryGetValue(lambdaOrName, out var lambdaRtv))
            {
                if (IsSimpleIdentifier.IsMatch(lambdaOrName))
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;
                }
                lambdaRtv = EvaluateFormula(lambdaOrName);
                if (lambdaRtv.IsError && lambdaRtv.AsError == CalcValueError.ParseError)
                {
                    return RuntimeValueProxy.RuntimeErrorParseError;
                }
                if (cacheFormula)
                {
                    DefaultPool.DataPool[lambdaOrName] = lambdaRtv;
                }
            }

            // The value is passed as the lambda's single argument.
            return LambdaHelper.CallLambda(fc, lambdaRtv.Variant, new[] { value });
        }

        /// <summary>
        /// The reference id must have an ancestor on the simple container axis, which names the
        /// pool. If it has none, the method returns false with an invalid reference. Otherwise the
        /// pool name comes from that ancestor's segment and the item name from the reference's own
        /// segment.
        /// </summary>
        bool IReferenceValueResolver.TryResolveToValue(IReference reference, out Variant result)
        {
            var poolIdentifier = reference.ReferenceUniformId.GetParentId(UniformId.SimpleContainerUniformIdAxis);
            if (poolIdentifier == null)
            {
                result = RuntimeValueProxy.RuntimeErrorInvalidReference;
                return false;
            }

            var poolName = poolIdentifier.Segment.GetValue<string>();
            var itemName = reference.ReferenceUniformId.Segment.GetValue<string>();
            // GetPool creates the pool if it is missing, so a reference to an unknown pool does
            // not fail here.
            if (GetPool(poolName).DataPool.TryGetValue(itemName, out var rtv))
            {
                result = rtv.Variant;
                return true;
            }

            // A missing item still counts as resolved and reads as Unset rather than as an error;
            // a name "Amount" absent from its pool gives Unset and true.
            result = Variant.Unset;
            return true;
        }

        bool IReferenceValueResolver.TryResolveToEnumerable(IReference reference, out IEnumerable<Variant> result)
        {
            throw new NotImplementedException();
        }

        public bool TryResolveToEnumerable(IReference reference, MissingItemHandling missingItemHandling, out IEnumerable<IItemWithMatrixPos<Variant>> result)
        {
            throw new NotImplementedException();
        }

        bool IReferenceValueResolver.TryResolveToMatrix(IReference reference, out Sollavo.Core.Matrix.IMatrix<Variant> result)
        {
            throw new NotImplementedException();
        }

        bool IReferenceValueResolver.TryResolveToCellData(IReference reference, out ICellData slot)
        {
            throw new NotImplementedException();
        }

        public bool TryResolveToCellUniformId(IReference reference, out IUniformId result, bool resolveMatrixRangeToFirstCell)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Any other axis throws. Unlike GetPool, a name with no registered pool gives null and
        /// nothing is created.
        /// </summary>
        IHasUniformId INavigableByUniformId.GetChild(IUniformIdSegment segment)
        {
            if (segment.Axis.AxisId == 2)
            {
                string name = segment.GetValue<string>();
                if (_dataPools.TryGetValue(name, out var pool))
                {
                    return new DataPoolWrapper(_uniformId, name, pool);
                }

                return null;
            }
            throw new InvalidOperationException("Invalid Axis");
        }

        /// <summary>
        /// The engine is a root with no parent, the simple root axis and a fixed value. Pool
        /// wrappers get this id as their owner, so each pool id hangs under it.
        /// </summary>
        IUniformId ISupportDelegatedUniformId.GetUniformIdParent() => null;
        UniformIdAxis ISupportDelegatedUniformId.GetUniformIdAxis() => UniformId.SimpleRootUniformIdAxis;
        object ISupportDelegatedUniformId.GetUniformIdValue() => "TransformationEngine";
        IUniformId ISupportDelegatedUniformId.CreateChildId(IUniformIdSegment segment)
        {
            return _uniformId.CreatePortableId(segment);
        }

        /// <summary>
        /// The context is not used. The item goes under whichever pool DefaultPool is at parse
        /// time, so the same bare name can point at different pools.
        /// </summary>
        public IUniformId CreateReferenceUniformId(INavigableByUniformId context, string name)
        {
            return DefaultPool.CreateChildId(new PortableIdSegment(UniformId.SimpleDataUniformIdAxis, name));
        }

        /// <summary>
        /// The pool is created if it is missing, so an explicit name in an unknown pool still gets
        /// an id.
        /// </summary>
        public IUniformId CreateExplicitReferenceUniformId(INavigableByUniformId context, string poolName, string name)
        {
            return GetPool(poolName).CreateChildId(new PortableIdSegment(UniformId.SimpleDataUniformIdAxis, name));
        }
    }

    /// <summary>
    /// A parsing host that lets the engine build the ids of name references as formulas are parsed.
    /// </summary>
    public class EvaluationEngineParsingHost : ParsingHost
    {
        private readonly EvaluationEngine _engine;

        public EvaluationEngineParsingHost(EvaluationEngine engine, IFunctionLibrary functionLibrary, IAstParser astParser, IReferenceCreator referenceCreator) : base(functionLibrary, astParser, referenceCreator)
        {
            _engine = engine;
        }

        /// <summary>
        /// The AST is cast to the concrete node type that matches its ReferenceType; kinds outside
        /// the listed cases throw.
        /// </summary>
        public override IReference CreateReference(INavigableByUniformId context, AstReference astReference, bool forcePortable)
        {
            switch (astReference.ReferenceType)
            {
                case AstReferenceType.LocalCell:
                    return CreateLocalCellReference(context, (AstLocalCellReference)astReference, forcePortable);
                case AstReferenceType.ExplicitCell:
                    return CreateExplicitCellReference(context, (AstCellReference)astReference, forcePortable);
                case AstReferenceType.LocalRange:
                    return CreateLocalRangeReference(context, (AstLocalRangeReference)astReference, forcePortable);
                case AstReferenceType.ExplicitRange:
                    return CreateExplicitRangeReference(context, (AstRangeReference)astReference, forcePortable);
                case AstReferenceType.LocalName:
                    return CreateLocalNameReference(context, (AstLocalNameReference)astReference, forcePortable);
                case AstReferenceType.ExplicitName:
                    return CreateExplicitNameReference(context, (AstNameReference)astReference, forcePortable);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private IReference CreateExplicitNameReference(INavigableByUniformId context, AstNameReference astReference, bool forcePortable)
        {
            // The FormOrSheet part of the name is used as the pool name; a reference qualified
            // with "Source" to item "Amount" gets an id under the "Source" pool.
            return _referenceCreator.CreateSimpleReference(context.UniformId, _engine.CreateExplicitReferenceUniformId(context, astReference.FormOrSheet, astReference.Name));
        }

        /// <summary>
        /// _lambdaArgumentStack holds the argument list of each enclosing lambda being parsed. A
        /// name found in any of them becomes an argument id instead of a pool item, so lambda
        /// parameters shadow pool items of the same name.
        /// </summary>
        private IReference CreateLocalNameReference(INavigableByUniformId context, AstLocalNameReference astReference, bool forcePortable)
        {
            var nm = astReference.Name;
            if (_lambdaArgumentStack.Count > 0 && _lambdaArgumentStack.Any(args => args.Contains(nm)))
            {
                return PortableReferenceCreator.Creator.CreateSimpleReference(context.UniformId, UniformId.CreateArgumentUniformId(nm));
            }
            return _referenceCreator.CreateSimpleReference(context.UniformId, _engine.CreateReferenceUniformId(context, astReference.Name));
        }

        private IReference CreateExplicitRangeReference(INavigableByUniformId context, AstRangeReference astReference, bool forcePortable)
        {
            throw new NotImplementedException();
        }

        private IReference CreateLocalRangeReference(INavigableByUniformId context, AstLocalRangeReference astReference, bool forcePortable)
        {
            throw new NotImplementedException();
        }

        private IReference CreateExplicitCellReference(INavigableByUniformId context, AstCellReference astReference, bool forcePortable)
        {
            throw new NotImplementedException();
        }

        private IReference CreateLocalCellReference(INavigableByUniformId context, AstLocalCellReference astReference, bool forcePortable)
        {
            throw new NotImplementedException();
        }
    }
}
