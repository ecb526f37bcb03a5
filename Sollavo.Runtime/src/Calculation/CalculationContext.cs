using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// The calculation context of a formset: it owns the node list and the engine, and collects
    /// what formulas post while they are evaluated (macros, generated events, feedback values and
    /// commit actions). Recalculate runs the engine, applies feedback and recalculates again until
    /// no feedback is left (at most MaxFeedbackIterations passes), and then fires the posted
    /// events and runs the macros.
    /// </summary>
    public abstract class CalculationContext : ICalculationContext, IRecalcEventContext, IHasCalcEngine
    {
        public const int MaxFeedbackIterations = 100;

        /// <summary>
        /// A macro runs down its column until it ends, bounded so a macro that skips back cannot
        /// loop for ever.
        /// </summary>
        public const int MaxMacroSteps = 10000;

        private readonly ICalculationEngine _engine;
        private readonly Subject<UnusedType> _recalculated = new Subject<UnusedType>();
        private readonly Subject<GenEventData> _genEvent = new Subject<GenEventData>();
        private readonly Subject<MessageBoxRequest> _messageBoxRequest = new Subject<MessageBoxRequest>();
        private readonly Subject<ApplicationDataRequest> _environmentVariableRequest = new Subject<ApplicationDataRequest>();
        private readonly List<IMacroCallContext> _postedMacros = new List<IMacroCallContext>();
        private readonly List<Action> _macroCommitActions = new List<Action>();
        private readonly List<GenEventData> _postedGenEvents = new List<GenEventData>();
        private readonly List<KeyValuePair<IReference, Variant>> _feedback = new List<KeyValuePair<IReference, Variant>>();
        private bool _inRecalculate;
        private bool _recalcRequested;

        protected CalculationContext(ICalculationEngine engine)
        {
            _engine = engine;
            NodeList = new CalculationNodeList();
            EventTracker = new RuntimeEventTracker();
        }

        public ICalculationEngine CalcEngine => _engine;

        public IFormulaEvaluator FormulaEvaluator { get; protected set; }

        public abstract IReferenceResolver ReferenceResolver { get; }

        IReferenceValueResolver ICanResolveReferences.ReferenceResolver => ReferenceResolver;

        public abstract IReferenceCreator ReferenceCreator { get; }

        public abstract IFunctionLibrary FunctionLibrary { get; }

        public CalculationNodeList NodeList { get; set; }

        public IRuntimeEventTracker EventTracker { get; protected set; }

        public IRecalcEventContext RecalcEventContext => this;

        public IActiveViewModelInfoProvider ActiveViewModelInfoProvider { get; set; }

        public IObservable<UnusedType> Recalculated => _recalculated.AsObservable();

        public IObservable<GenEventData> GenEvent => _genEvent.AsObservable();

        public IObservable<MessageBoxRequest> MessageBoxRequest => _messageBoxRequest.AsObservable();

        public IObservable<ApplicationDataRequest> EnvironmentVariableRequest => _environmentVariableRequest.AsObservable();

        public abstract string Unparse(INavigableByUniformId context, IFormula formula);

        public void LinkFormulaPrecedents(CalculationNode currentNode, IFormula formula)
        {
            new RuntimeFormulaPrecedentLinker(this).LinkPrecedents(formula, currentNode);
        }

        #region Recalculation

        public bool IsRecalculating => _inRecalculate || _engine.State.HasFlag(CalcEngineState.Calculating);

        /// <summary>
        /// A request made while a recalculation runs (by a macro, for example) is remembered and
        /// served by one more pass when the running one ends.
        /// </summary>
        public void Recalculate(bool forceFullRecalc = false)
        {
            if (_inRecalculate)
            {
                _recalcRequested = true;
                return;
            }

            _inRecalculate = true;
            try
            {
                bool full = forceFullRecalc;
                do
                {
                    _recalcRequested = false;
                    _engine.Recalculate(this, full);
                    full = false;
                    int iterations = 0;
                    while (HasFeedback() && iterations++ < MaxFeedbackIterations)
                    {
                        ProcessFeedback();
                        _engine.Recalculate(this, false);
                    }
                    FlushFeedBackIterations();

                    if (HasPostRecalcEvents())
                    {
                        FirePostRecalcEvents();
                    }
                }
                while (_recalcRequested);
            }
            finally
            {
                _inRecalculate = false;
            }
            _recalculated.OnNext(UnusedType.Value);
        }

        public void CancelRecalc()
        {
            _engine.CancelRecalc();
        }

        public bool HasPostRecalcEvents()
        {
            return _postedMacros.Count > 0 || _postedGenEvents.Count > 0 || _macroCommitActions.Count > 0;
        }

        /// <summary>
        /// Generated events go out first, then the macros run in the order posted, then the commit
        /// actions that the macros left.
        /// </summary>
        public void FirePostRecalcEvents()
        {
            var genEvents = _postedGenEvents.ToList();
            _postedGenEvents.Clear();
            foreach (var data in genEvents)
            {
                _genEvent.OnNext(data);
            }

            var macros = _postedMacros.ToList();
            _postedMacros.Clear();
            foreach (var macro in macros)
            {
                RunMacro(macro);
            }

            var actions = _macroCommitActions.ToList();
            _macroCommitActions.Clear();
            foreach (var action in actions)
            {
                action();
            }
        }

        public bool HasFeedback()
        {
            return _feedback.Count > 0;
        }

        /// <summary>
        /// Each feedback value is entered into the cell its name resolves to; the next pass
        /// recalculates what depends on it.
        /// </summary>
        public void ProcessFeedback()
        {
            var feedback = _feedback.ToList();
            _feedback.Clear();
            foreach (var pair in feedback)
            {
                if (ReferenceResolver.TryResolveToCellData(pair.Key, out ICellData slot) && slot != null)
                {
                    slot.Value = pair.Value;
                }
            }
        }

        public void FlushFeedBackIterations()
        {
            _feedback.Clear();
        }

        /// <summary>
        /// Queues the macro that starts at the referenced cell; it runs after the next
        /// recalculation.
        /// </summary>
        public void QueueMacroForEvaluation(IReference macroReference)
        {
            if (ReferenceResolver.TryResolveToCellData(macroReference, out ICellData slot) && slot is ICell cell)
            {
                _postedMacros.Add(new SheetMacroCallContext(cell.Sheet, MatrixRange.Create(cell.Position, 1, 1), true));
                _recalcRequested |= _inRecalculate;
            }
        }

        /// <summary>
        /// Runs a sheet macro: the cells from the top-left of its range downwards are evaluated in
        /// macro mode one after another. A macro-control result (MSKIP, MEND) skips that many
        /// further cells, and a count of zero or less ends the macro; so does an empty cell.
        /// </summary>
        protected virtual void RunMacro(IMacroCallContext macroCallContext)
        {
            var sheetMacro = macroCallContext as ISheetMacroCallContext;
            if (sheetMacro == null || sheetMacro.Sheet == null)
            {
                return;
            }

            IFormulaEvaluator evaluator = new MacroCalculationContext(this).FormulaEvaluator;
            NodeList.StartMacroEvaluation();
            try
            {
                MatrixPos pos = sheetMacro.Range.UpperLeftCell;
                for (int step = 0; step < MaxMacroSteps; ++step)
                {
                    if (!sheetMacro.Sheet.SpreadsheetCells.Range.Contains(pos))
                    {
                        break;
                    }
                    ICell cell = sheetMacro.Sheet.SpreadsheetCells.GetItem(pos);
                    if (cell == null || !cell.HasFormula)
                    {
                        break;
                    }

                    IFormula formula = null;
                    var builder = new CalcContextFormulaBuilder(ReferenceCreator, cell.UniformId, FunctionLibrary, f => formula = f);
                    if (!Parser.Parser.Parse(cell.Formset.ParsingHost, cell, builder, cell.Formula) || formula == null)
                    {
                        break;
                    }

                    evaluator.Evaluate(cell, formula, ((IValueSlot)cell).CalculatedValue, null, out Variant result);
                    if (result != null && result.IsAppDefinedValue)
                    {
                        AppDefinedValue control = result.ActualValue<AppDefinedValue>();
                        if (control.AppTypeNum == RuntimeAppDefinedValue.MacroControl)
                        {
                            int skip = control.Value.AsInt32;
                            if (skip <= 0 || skip == int.MaxValue)
                            {
                                break;
                            }
                            pos = MatrixPos.Create(pos.Row + skip + 1, pos.Column);
                            continue;
                        }
                    }
                    pos = pos.Below;
                }
            }
            finally
            {
                NodeList.EndMacroEvaluation();
            }
        }

        #endregion

        #region IRecalcEventContext

        public void PostMacro(IMacroCallContext macroCallContext)
        {
            _postedMacros.Add(macroCallContext);
        }

        public void PostMacroCommitAction(Action action)
        {
            _macroCommitActions.Add(action);
        }

        public void PostGenevent(string eventName, IUniformId functionContext, Variant arg1Value, Variant arg2Value, Variant arg3Value)
        {
            _postedGenEvents.Add(new GenEventData
            {
                Name = eventName,
                Context = functionContext,
                Arg1 = RuntimeValue.FromVariant(arg1Value),
                Arg2 = RuntimeValue.FromVariant(arg2Value),
                Arg3 = RuntimeValue.FromVariant(arg3Value),
            });
        }

        /// <summary>
        /// The name is read as a reference from the calling element; a name that does not parse
        /// cannot take feedback.
        /// </summary>
        public bool AddFeedback(INavigableByUniformId context, string feedbackName, Variant value)
        {
            IReference reference = ParseReference(context, feedbackName, false);
            if (reference == null)
            {
                return false;
            }
            _feedback.Add(new KeyValuePair<IReference, Variant>(reference, value));
            return true;
        }

        /// <summary>
        /// The request goes to whoever listens (the application shows the box and fills in the
        /// result); with no listener the result stays None.
        /// </summary>
        public MessageBoxResult ShowMessageBox(string title, string caption, MessageBoxButton button, MessageBoxImage img)
        {
            var request = new MessageBoxRequest { Title = title, Caption = caption, Button = button, Image = img, Result = MessageBoxResult.None };
            _messageBoxRequest.OnNext(request);
            return request.Result;
        }

        public bool RequestApplicationData(ApplicationDataRequest args)
        {
            _environmentVariableRequest.OnNext(args);
            return args.Handled;
        }

        public abstract void AddIndirectPrecendent(INavigableByUniformId elementContext, IHasCalculationNode hasCalculationNode);

        public abstract void AddIndirectReference(INavigableByUniformId elementContext, IReference reference);

        public abstract IReference ParseReference(INavigableByUniformId elementContext, string referenceString, bool useR1C1Style);

        /// <summary>
        /// The record selected in the active view; 0 when no view is attached.
        /// </summary>
        public int GetViewActiveRecord()
        {
            return ActiveViewModelInfoProvider?.SelectedRecordNum ?? 0;
        }

        #endregion
    }
}
