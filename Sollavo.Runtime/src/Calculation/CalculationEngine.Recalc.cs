using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// Recalculates the nodes of one formset. Precedent links are rebuilt where flagged, nodes are
    /// sorted so precedents come before dependents, and then each dirty node is updated in that
    /// order; a node whose value changed dirties its direct dependents, which come later.
    /// </summary>
    public class CalculationEngine : ICalculationEngine
    {
        private static readonly ILog Log = LogFactory.Create(LogTypes.Tech);

        private readonly IUniformId _owner;
        private readonly Subject<UnusedType> _recalculated = new Subject<UnusedType>();
        private volatile bool _cancelRequested;

        public CalculationEngine(IUniformId owner)
        {
            _owner = owner;
            State = CalcEngineState.Idle;
        }

        public CalcEngineState State { get; private set; }

        public bool DisableInputOptimizations => Properties.Settings.Default.DisableInputOptimizations;

        public IObservable<UnusedType> Recalculated => _recalculated;

        public void Recalculate(ICalculationContext coreContext, bool forceFullRecalc)
        {
            _cancelRequested = false;
            ClearTimings();
            State = CalcEngineState.Calculating | (forceFullRecalc ? CalcEngineState.FullRecalc : CalcEngineState.Idle);
            try
            {
                CalculationNodeList nodeList = coreContext.NodeList;
                if (forceFullRecalc)
                {
                    nodeList.SetAllDirty();
                }
                if (nodeList.NeedToRebuildPrecedents)
                {
                    nodeList.RebuildPrecedents(coreContext);
                    nodeList.NeedToSort = true;
                }
                if (nodeList.NeedToSort)
                {
                    nodeList.SortDependencies();
                }

                // Nodes changed by input since the last pass dirty what depends on them.
                var participants = nodeList.CalcParticipants.ToList();
                foreach (CalculationNode node in participants)
                {
                    if (node.IsChanged)
                    {
                        node.MarkDependentsDirty();
                    }
                }

                foreach (CalculationNode node in participants)
                {
                    if (_cancelRequested)
                    {
                        break;
                    }
                    if (!node.IsDirty && !node.IsAlwaysCalculated)
                    {
                        continue;
                    }
                    node.PreUpdate();
                    ICalculationElement element = node.CalcElement;
                    if (element != null && element.IsUpdatable)
                    {
                        var started = Stopwatch.GetTimestamp();
                        element.UpdatableElement.Update(coreContext, node, element.FunctionContext);
                        AddTiming(element.FunctionContext, Stopwatch.GetTimestamp() - started);
                    }
                    if (node.PostUpdate())
                    {
                        nodeList.NeedToSort = true;
                    }
                    if (node.IsChanged)
                    {
                        node.MarkDependentsDirty();
                    }
                }

                nodeList.ClearChanged();
                nodeList.NeedsRecalc = _cancelRequested;
            }
            catch (Exception e)
            {
                Log.ErrorException("Recalculation of " + _owner + " failed", e);
                throw;
            }
            finally
            {
                State = CalcEngineState.Idle;
            }
            _recalculated.OnNext(UnusedType.Value);
        }

        /// <summary>
        /// The model is not thread-safe, so the recalculation runs on the caller's thread; the
        /// callback follows when it is done.
        /// </summary>
        public void BackgroundRecalculate(ICalculationContext coreContext, bool forceFullRecalc, Action callback)
        {
            Recalculate(coreContext, forceFullRecalc);
            callback?.Invoke();
        }

        public void CancelRecalc()
        {
            _cancelRequested = true;
        }

        public bool IsCircular(CalculationNode el)
        {
            return el != null && el.IsCircularFeedbackPoint;
        }

        /// <summary>
        /// Time spent updating each element in the last recalculation, in stopwatch ticks. Shared by
        /// all engines; the elements' cells are only named when the times are read.
        /// </summary>
        private static readonly Dictionary<INavigableByUniformId, long> Timings = new Dictionary<INavigableByUniformId, long>();

        private static void AddTiming(INavigableByUniformId element, long ticks)
        {
            if (element == null)
                return;

            lock (Timings)
            {
                Timings.TryGetValue(element, out var total);
                Timings[element] = total + ticks;
            }
        }

        /// <summary>
        /// The per-cell times of the last recalculation, in whole milliseconds.
        /// </summary>
        public static IDictionary<Tuple<string, int, string, MatrixPos>, long> GetTimings()
        {
            lock (Timings)
            {
                // Keyed by form name, form instance, sheet name and cell position.
                return Timings.Where(pair => pair.Key.UniformId != null)
                    .GroupBy(pair =>
                    {
                        var id = pair.Key.UniformId;
                        var formKey = id.GetFormKey();
                        return Tuple.Create(formKey.Name, formKey.InstanceId, id.GetSheetName(), id.GetCellPosition());
                    })
                    .ToDictionary(group => group.Key, group => group.Sum(pair => pair.Value) * 1000 / Stopwatch.Frequency);
            }
        }

        public static void ClearTimings()
        {
            lock (Timings)
            {
                Timings.Clear();
            }
        }
    }
}
